/*
 * Reads and writes the ADDRESSES dictionary table in schema DICT of the COMM database. The
 * constructor hands the table and column names to the generic integer-id dictionary base, which
 * serves prefix searches through the overridden SelectDictsByInputWithThreeCols; the other methods
 * run their own SQL against the same table. Both inserts take a new ADDRESS_ID from the
 * ICreateSerial DAL before writing. One insert leaves INPUT_CODE and FULL_CODE to database
 * functions, while the other stores the values supplied by the caller. On failure, methods call
 * FailTran, log, and report 0, -1, false or null depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DORDATIXModel;
using ZYUtilTools;
using System.Data;
using System.Data.SqlClient;
using DORDATIXModel.DICT;

namespace JALVOLOR.DICT
{
    public class AddressDALMSSQL : AbstractDictDALIntIdMSSQL, IAddressDAL
    {
        #region 构造函数
        /// <summary>
        /// Fixes the table description: ADDRESSES, id ADDRESS_ID, name ADDRESS_NAME, input code
        /// INPUT_CODE, schema DICT.
        /// </summary>
        public AddressDALMSSQL(ZYUtilTools.ITransfer transfer)
            : base(transfer, "ADDRESSES", "ADDRESS_ID", "ADDRESS_NAME", "INPUT_CODE", "DICT")
        { }

        /// <summary>
        /// Chains to the main constructor with a null transfer, so both constructors get the same
        /// table description.
        /// </summary>
        public AddressDALMSSQL() : this(null) { }

        #endregion

        #region IDAL 成员

        public override IDAL Clone(ZYUtilTools.ITransfer transfer)
        {
            return new AddressDALMSSQL(transfer);
        }

        public override object Clone()
        {
            return new AddressDALMSSQL();
        }

        #endregion
        /// <summary>
        /// Builds the same text as the base method, except that rows are sorted by ORDER_NO rather
        /// than by input code, so prefix results keep the stored display order.
        /// </summary>
        protected override DataSet SelectDictsByInputWithThreeCols(string input, string condition)
        {
            StringBuilder sbr = new StringBuilder();
            sbr.Append("SELECT ");
            sbr.Append(this.TableData.IdColName);
            sbr.Append(",");
            sbr.Append(this.TableData.NameColName);
            sbr.Append(",");
            sbr.Append(this.TableData.InputColName);
            sbr.Append(" FROM [COMM].[");
            sbr.Append(this.TableData.SchemaName);
            sbr.Append("].");
            sbr.Append(this.TableData.TableName);
            sbr.Append("  WHERE ");

            if (input == "")
            {
                sbr.Append("1=1");
            }
            else
            {
                sbr.Append(this.TableData.InputColName);
                sbr.Append(" LIKE @INPUT + '%'");
            }
            if (condition != "")
            {
                sbr.Append(" AND ");
                sbr.Append(condition);
            }
            sbr.Append(" ORDER BY ORDER_NO ASC");

            SqlParameter[] parameters = { new SqlParameter("@INPUT", SqlDbType.VarChar) };
            parameters[0].Value = input ?? "";

            MSSQLHelper helper = this.getHelper();
            DataSet result = null;
            try
            {
                result = helper.ExecSqlReDs(sbr.ToString(), parameters);
            }
            catch (Exception e)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("37", e, "");
                return null;
            }


            return result;
        }
        /// <summary>
        /// 1 根据地址名称获取地址编码
        /// 2 返回0-数据库没有该地址 > 0 --则返回地址编码
        /// </summary>
        /// <param name="AdressText">地址文本值</param>
        /// <returns>返回0-数据库没有该地址 > 0 --则返回地址编码</returns>
        public int SelectAddress(string AdressText)
        {
            DataSet ds = null;
            StringBuilder sbr = new StringBuilder();
            sbr.Append(" SELECT top 1 ADDRESS_ID FROM comm.DICT.ADDRESSES ");
            // Stored names are trimmed on both sides before the comparison, so a stored value with
            // surrounding spaces still matches the bare name passed in.
            sbr.Append(" where rtrim(ltrim(ADDRESS_NAME)) = @ADDRESS_NAME ");
            SqlParameter[] parameters ={
                                      new SqlParameter("@ADDRESS_NAME",SqlDbType.VarChar)
                                      };
            parameters[0].Value = AdressText;
            MSSQLHelper dbHelper = this.getHelper();
            try
            {
                ds = dbHelper.ExecSqlReDs(sbr.ToString(), parameters);
            }
            catch (Exception e)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("", e, "");
                return 0;
            }
            // Returns 0 when nothing matches or the query failed; otherwise it returns the
            // ADDRESS_ID of the single row read by TOP 1.
            if (ds == null || ds.Tables[0].Rows.Count == 0)
                return 0;
            else
                return Convert.ToInt32(ds.Tables[0].Rows[0][0].ToString());
        }
        
        /// <summary>
        /// 根据地址名称首拼获取地址信息
        /// </summary>
        /// <param name="InputCode"></param>
        /// <returns></returns>
        public List<Address> SelectAddressListByPY(string InputCode)
        {
            List<Address> addressList = new List<Address>();
            // Single quotes are removed before binding, so "o'b" searches for the prefix "ob"; a
            // null InputCode throws here.
            InputCode = InputCode.Replace("'","");
            string sql = "SELECT ADDRESS_ID,ADDRESS_NAME FROM [COMM].[DICT].[ADDRESSES] WHERE INPUT_CODE LIKE @INPUT_CODE + '%' AND FLAG_INVALID=0 ORDER BY INPUT_CODE ";
            SqlParameter[] parameters = { new SqlParameter("@INPUT_CODE", SqlDbType.VarChar) };
            parameters[0].Value = InputCode;
            MSSQLHelper helper = this.getHelper();
            // There is no catch here, so a query error reaches the caller. Only rows with
            // FLAG_INVALID=0 are returned, ordered by INPUT_CODE.
            SqlDataReader dr = helper.ExecSqlReDr(sql, parameters);
            while (dr.Read())
            {
                Address ad = new Address();
                ad.AddressId = Convert.ToInt32(dr["ADDRESS_ID"]);
                ad.AddressName = dr["ADDRESS_NAME"].ToString();
                addressList.Add(ad);                
            }
            dr.Close();
            return addressList;
        }

        public int InsertAddress(string address)
        {
            ICreateSerial sl = ClassBuilder.GetInstance().Factory.GetDALInstance<ICreateSerial>();

            // The serial is requested before the insert runs, so it is taken whether or not the
            // insert succeeds.
            int serial = Convert.ToInt32(sl.GetNewSerial("ADDRESS_ID"));
            string sql = "INSERT INTO [COMM].[DICT].ADDRESSES(ADDRESS_ID,ADDRESS_NAME,INPUT_CODE,FULL_CODE,ORDER_NO,FLAG_INVALID)" +
                    " VALUES (@id,@address,dbo.FUN_GETPY(@address),dbo.FUN_GETFULLPY(@address),(SELECT ISNULL(MAX(ORDER_NO),0)+1 FROM [COMM].[DICT].ADDRESSES),0)";
            SqlParameter[] parameters = { new SqlParameter("@id", SqlDbType.Int),
                                          new SqlParameter("@address", SqlDbType.VarChar)};
            parameters[0].Value = serial;
            parameters[1].Value = address;
            MSSQLHelper helper = this.getHelper();
            try
            {
                helper.ExecSqlReInt(sql, parameters);
            }
            catch (Exception e)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("41", e, "AddressDALMSSQL");
                // Returns the new ADDRESS_ID on success and -1 on failure.
                serial = -1;
            }
            return serial;
        }
        /// <summary>
        /// 添加地址
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public bool InsertAddress(Address address)
        {
            ICreateSerial sl = ClassBuilder.GetInstance().Factory.GetDALInstance<ICreateSerial>();
            int serial = Convert.ToInt32(sl.GetNewSerial("ADDRESS_ID"));

            // The new id is written into the caller's object before the insert, so it stays set
            // even when false is returned.
            address.AddressId = serial;
            StringBuilder sbr = new StringBuilder();
            sbr.Append("INSERT INTO [COMM].[DICT].ADDRESSES(");
            sbr.Append("ADDRESS_ID,ADDRESS_NAME,INPUT_CODE,FULL_CODE,ORDER_NO,FLAG_INVALID)");
            sbr.Append(" VALUES (");
            sbr.Append("@ADDRESS_ID,@ADDRESS_NAME,@INPUT_CODE,@FULL_CODE,@ORDER_NO,@FLAG_INVALID)");
            SqlParameter[] parameters = {
                    new SqlParameter("@ADDRESS_ID", SqlDbType.Int,4),
                    new SqlParameter("@ADDRESS_NAME", SqlDbType.VarChar,50),
                    new SqlParameter("@INPUT_CODE", SqlDbType.VarChar,50),
                    new SqlParameter("@FULL_CODE", SqlDbType.VarChar,200),
                    new SqlParameter("@ORDER_NO", SqlDbType.Int,4),
                    new SqlParameter("@FLAG_INVALID", SqlDbType.Bit,1)                 
              };
            parameters[0].Value = address.AddressId;
            parameters[1].Value = address.AddressName;
            // Unlike the string overload, the codes, order number and invalid flag are stored
            // exactly as the caller supplied them.
            parameters[2].Value = address.InputCode;
            parameters[3].Value = address.FullCode;
            parameters[4].Value = address.OrderNo;
            parameters[5].Value = address.IsInvalid;
            MSSQLHelper helper = this.getHelper();
            try
            {
                helper.ExecSqlReInt(sbr.ToString(), parameters);
                return true;
            }
            catch (Exception e)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("40", e, "AddressDALMSSQL");
                return false;
            }
        }

        protected override AbstractDictIntId GetNewModelInstance()
        {
            throw new NotImplementedException();
        }
    }
}
