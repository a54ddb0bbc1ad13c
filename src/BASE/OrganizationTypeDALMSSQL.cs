/*
 * Reads and writes the organization type dictionary table [HEALTH].[BASE].[ORGANIZATIONTYPE]
 * through MSSQLHelper. It covers a single-row insert, lookup and update, a soft delete that sets
 * FLAG_INVALID, and several DataSet searches. Each method builds parameterized SQL and gets its
 * helper from getHelper. On failure it logs through ErrorLog and returns "0", null, false or 0
 * instead of throwing. The insert, id lookup, update and delete also call FailTran on error and
 * close the helper only when isTran is false, so an instance bound to a transfer can run several
 * of them on one helper. New ids come from an ICreateSerial obtained through ClassBuilder's
 * factory.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZYUtilTools;
using System.Data.SqlClient;
using System.Data;
using DORDATIXModel.BASE;
using JALVOLOR;

namespace JALVOLOR.BASE
{
    /// <summary>
    /// OrganizationTypeDALMSSQL-MSSQLServer 对OrganizationType的处理
    /// </summary>
    public class OrganizationTypeDALMSSQL : AbstractDALMSSQL, IOrganizationTypeDAL
    {
        /// <summary>
        /// 构造方法1
        /// </summary>
        public OrganizationTypeDALMSSQL()
            : base()
        {

        }
        /// <summary>
        /// 构造方法2
        /// </summary>
        /// <param name="transfer"></param>
        public OrganizationTypeDALMSSQL(ITransfer transfer)
            : base(transfer)
        {

        }

        #region IOrganizationTypeDAL 成员
        /// <summary>
        /// 新增机构类型字典
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string InsertOrganizationType(OrganizationTypeModel model)
        {
            // GetNewSerial runs outside the try, so its exception reaches the caller. No extra
            // argument is passed, and in CreateSerialMSSQL that takes the serial on its own
            // connection and transaction, separate from this instance's.
            ICreateSerial serial = ClassBuilder.GetInstance().Factory.GetDALInstance<ICreateSerial>();
            string id = serial.GetNewSerial("ORGANIZATIONTYPE_ID").ToString();
            // The id is written into the caller's model before the INSERT runs. The model
            // therefore keeps it even when the INSERT fails and the method returns "0".
            model.OrganizationtypeId = id;

            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO [HEALTH].[BASE].[ORGANIZATIONTYPE] (");
            strSql.Append("[ORGANIZATIONTYPE_ID],[ORGANIZATIONTYPE_CODE],[ORGANIZATIONTYPE_NAME],[PRE_ORGANIZATIONTYPE_ID],[ORGANIZATIONTYPE_CLASS],[ORGANIZATIONTYPE_CLASS_NAME],[INPUT_CODE],[INPUT_ALIAS_CODE],[FULL_CODE],[FULL_ALIAS_CODE],[FLAG_INVALID],[ORDER_NO]");
            strSql.Append(") VALUES (");
            strSql.Append("@ORGANIZATIONTYPE_ID,@ORGANIZATIONTYPE_CODE,@ORGANIZATIONTYPE_NAME,@PRE_ORGANIZATIONTYPE_ID,@ORGANIZATIONTYPE_CLASS,@ORGANIZATIONTYPE_CLASS_NAME,@INPUT_CODE,@INPUT_ALIAS_CODE,@FULL_CODE,@FULL_ALIAS_CODE,@FLAG_INVALID,@ORDER_NO)");

            // The index assignments below must stay aligned with this array: index 0 is the id, 4
            // the Char class, 10 the Bit flag taken from IsInvalid, and 11 the Int ORDER_NO.
            SqlParameter[] parameters = {
					new SqlParameter("@ORGANIZATIONTYPE_ID", SqlDbType.VarChar),
					new SqlParameter("@ORGANIZATIONTYPE_CODE", SqlDbType.VarChar),
					new SqlParameter("@ORGANIZATIONTYPE_NAME", SqlDbType.VarChar),
					new SqlParameter("@PRE_ORGANIZATIONTYPE_ID", SqlDbType.VarChar),
					new SqlParameter("@ORGANIZATIONTYPE_CLASS", SqlDbType.Char),
					new SqlParameter("@ORGANIZATIONTYPE_CLASS_NAME", SqlDbType.VarChar),
					new SqlParameter("@INPUT_CODE", SqlDbType.VarChar),
					new SqlParameter("@INPUT_ALIAS_CODE", SqlDbType.VarChar),
					new SqlParameter("@FULL_CODE", SqlDbType.VarChar),
					new SqlParameter("@FULL_ALIAS_CODE", SqlDbType.VarChar),
					new SqlParameter("@FLAG_INVALID", SqlDbType.Bit),
					new SqlParameter("@ORDER_NO", SqlDbType.Int)};
            parameters[0].Value = model.OrganizationtypeId;
            parameters[1].Value = model.OrganizationtypeCode;
            parameters[2].Value = model.OrganizationtypeName;
            parameters[3].Value = model.PreOrganizationtypeId;
            parameters[4].Value = model.OrganizationtypeClass;
            parameters[5].Value = model.OrganizationtypeClassName;
            parameters[6].Value = model.InputCode;
            parameters[7].Value = model.InputAliasCode;
            parameters[8].Value = model.FullCode;
            parameters[9].Value = model.FullAliasCode;
            parameters[10].Value = model.IsInvalid;
            parameters[11].Value = model.OrderNo;
            MSSQLHelper helper = getHelper();
            // Success is judged only by the absence of an exception, since the count from
            // ExecSqlReInt is not checked. The result is the new id, or "0" after an error.
            string result = id;
            try
            {
                helper.ExecSqlReInt(strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog("1", ex, "");
                FailTran();
                result = "0";
            }
            finally
            {
                // While isTran is true the helper is not closed here, so later calls on the same
                // instance can keep using it.
                if (!isTran)
                {
                    helper.Close();
                }
            }
            return result;
        }
        /// <summary>
        /// 根据ID查询机构类型字典
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public OrganizationTypeModel SelectOrganizationTypeById(string id)
        {
            StringBuilder strSql = new StringBuilder();
            // TOP 1 with the id filter yields at most one row. There is no FLAG_INVALID filter, so
            // rows marked invalid by DeleteOrganizationTypeMain are still returned.
            strSql.Append("SELECT  TOP 1 ORGANIZATIONTYPE_ID,ORGANIZATIONTYPE_CODE,ORGANIZATIONTYPE_NAME,PRE_ORGANIZATIONTYPE_ID,ORGANIZATIONTYPE_CLASS,ORGANIZATIONTYPE_CLASS_NAME,INPUT_CODE,INPUT_ALIAS_CODE,FULL_CODE,FULL_ALIAS_CODE,FLAG_INVALID,ORDER_NO FROM [HEALTH].[BASE].[ORGANIZATIONTYPE] ");
            strSql.Append(" WHERE ORGANIZATIONTYPE_ID=@ORGANIZATIONTYPE_ID ");
            //执行sql
            MSSQLHelper helper = getHelper();
            SqlParameter[] parameters = {
					new SqlParameter("@ORGANIZATIONTYPE_ID", SqlDbType.VarChar)			};
            parameters[0].Value = id;
            OrganizationTypeModel model = null;
            SqlDataReader dr = null;
            // Only the query is guarded. On error FailTran is called and null is returned, the
            // same value a missing id produces.
            try
            {
                dr = helper.ExecSqlReDr(strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                FailTran();
                if (dr != null && !dr.IsClosed)
                {
                    dr.Close(); dr.Dispose();
                }
                ErrorLog.AddErrorLog("", ex, "");
                return null;
            }
            // No row leaves model null. NULL string columns become empty strings through
            // DBNull.ToString, while the Convert calls for FLAG_INVALID and ORDER_NO need non-NULL
            // values.
            if (dr.Read())
            {
                model = new OrganizationTypeModel();
                model.OrganizationtypeId = dr["ORGANIZATIONTYPE_ID"].ToString();
                model.OrganizationtypeCode = dr["ORGANIZATIONTYPE_CODE"].ToString();
                model.OrganizationtypeName = dr["ORGANIZATIONTYPE_NAME"].ToString();
                model.PreOrganizationtypeId = dr["PRE_ORGANIZATIONTYPE_ID"].ToString();
                model.OrganizationtypeClass = dr["ORGANIZATIONTYPE_CLASS"].ToString();
                model.OrganizationtypeClassName = dr["ORGANIZATIONTYPE_CLASS_NAME"].ToString();
                model.InputCode = dr["INPUT_CODE"].ToString();
                model.InputAliasCode = dr["INPUT_ALIAS_CODE"].ToString();
                model.FullCode = dr["FULL_CODE"].ToString();
                model.FullAliasCode = dr["FULL_ALIAS_CODE"].ToString();
                model.IsInvalid = Convert.ToBoolean(dr["FLAG_INVALID"]);
                model.OrderNo = Convert.ToInt32(dr["ORDER_NO"]);
            }
            // The reader is closed before the helper, and the helper only outside a transaction,
            // the same rule the write methods follow.
            dr.Close(); dr.Dispose();
            if (!isTran)
            {
                helper.Close();
            }
            return model;
        }
        /// <summary>
        /// 更新机构类型字典
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateOrganizationType(OrganizationTypeModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // Every non-key column is overwritten from the model, so the caller must supply the
            // whole record, not only changed fields. The row is matched by OrganizationtypeId.
            strSql.Append("UPDATE  [HEALTH].[BASE].[Organizationtype] SET ");
            strSql.Append(" [ORGANIZATIONTYPE_CODE]=@ORGANIZATIONTYPE_CODE,");
            strSql.Append(" [ORGANIZATIONTYPE_NAME]=@ORGANIZATIONTYPE_NAME,");
            strSql.Append(" [PRE_ORGANIZATIONTYPE_ID]=@PRE_ORGANIZATIONTYPE_ID,");
            strSql.Append(" [ORGANIZATIONTYPE_CLASS]=@ORGANIZATIONTYPE_CLASS,");
            strSql.Append(" [ORGANIZATIONTYPE_CLASS_NAME]=@ORGANIZATIONTYPE_CLASS_NAME,");
            strSql.Append(" [INPUT_CODE]=@INPUT_CODE,");
            strSql.Append(" [INPUT_ALIAS_CODE]=@INPUT_ALIAS_CODE,");
            strSql.Append(" [FULL_CODE]=@FULL_CODE,");
            strSql.Append(" [FULL_ALIAS_CODE]=@FULL_ALIAS_CODE,");
            strSql.Append(" [FLAG_INVALID]=@FLAG_INVALID,");
            strSql.Append(" [ORDER_NO]=@ORDER_NO ");
            strSql.Append(" WHERE  ");
            strSql.Append("ORGANIZATIONTYPE_ID=@ORGANIZATIONTYPE_ID");
            SqlParameter[] parameters = {
					new SqlParameter("@ORGANIZATIONTYPE_ID", SqlDbType.VarChar),
					new SqlParameter("@ORGANIZATIONTYPE_CODE", SqlDbType.VarChar),
					new SqlParameter("@ORGANIZATIONTYPE_NAME", SqlDbType.VarChar),
					new SqlParameter("@PRE_ORGANIZATIONTYPE_ID", SqlDbType.VarChar),
					new SqlParameter("@ORGANIZATIONTYPE_CLASS", SqlDbType.Char),
					new SqlParameter("@ORGANIZATIONTYPE_CLASS_NAME", SqlDbType.VarChar),
					new SqlParameter("@INPUT_CODE", SqlDbType.VarChar),
					new SqlParameter("@INPUT_ALIAS_CODE", SqlDbType.VarChar),
					new SqlParameter("@FULL_CODE", SqlDbType.VarChar),
					new SqlParameter("@FULL_ALIAS_CODE", SqlDbType.VarChar),
					new SqlParameter("@FLAG_INVALID", SqlDbType.Bit),
					new SqlParameter("@ORDER_NO", SqlDbType.Int)};
            parameters[0].Value = model.OrganizationtypeId;
            parameters[1].Value = model.OrganizationtypeCode;
            parameters[2].Value = model.OrganizationtypeName;
            parameters[3].Value = model.PreOrganizationtypeId;
            parameters[4].Value = model.OrganizationtypeClass;
            parameters[5].Value = model.OrganizationtypeClassName;
            parameters[6].Value = model.InputCode;
            parameters[7].Value = model.InputAliasCode;
            parameters[8].Value = model.FullCode;
            parameters[9].Value = model.FullAliasCode;
            parameters[10].Value = model.IsInvalid;
            parameters[11].Value = model.OrderNo;
            MSSQLHelper helper = getHelper();
            // Stays true even when no row has the id, because the affected count is not examined.
            // It is false only after an exception.
            bool result = true;
            try
            {
                helper.ExecSqlReInt(strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog("1", ex, "");
                FailTran();
                result = false;
            }
            finally
            {
                if (!isTran)
                {
                    helper.Close();
                }
            }
            return result;
        }
        /// <summary>
        /// 删除机构类型字典
        /// </summary>
        /// <param name="ogzTypeId"></param>
        /// <returns></returns>
        public bool DeleteOrganizationTypeMain(string ogzTypeId)
        {
            // Marks rows invalid instead of deleting them, so they drop out of the FLAG_INVALID=0
            // searches but SelectOrganizationTypeById still finds them. A null argument makes
            // Split throw before the try.
            bool returnVal = true;
            //SQL拼接
            string[] cardIdArr = ogzTypeId.Split(',');
            StringBuilder sbCardIds = new StringBuilder();
            List<SqlParameter> paramList = new List<SqlParameter>();
            // Each non-empty piece gets a parameter named from the current list size, so skipped
            // pieces leave no gaps. For example, "5,,7" gives @ID0='5', @ID1='7' and the list
            // "@ID0,@ID1". Pieces are not trimmed, so "5, 7" sends " 7" with its space.
            foreach (string cardId in cardIdArr)
            {
                if (!String.IsNullOrEmpty(cardId))
                {
                    string paramName = "@ID" + paramList.Count;
                    sbCardIds.Append(paramName + ",");
                    SqlParameter param = new SqlParameter(paramName, SqlDbType.VarChar);
                    param.Value = cardId;
                    paramList.Add(param);
                }
            }
            string cardIds = sbCardIds.ToString();
            // Removes the comma the loop leaves after the last name. With no non-empty id the text
            // ends in "IN ()", which SQL Server rejects, so the call returns false.
            if (cardIds.EndsWith(","))
            {
                cardIds = cardIds.Remove(cardIds.Length - 1);
            }

            // Only generated parameter names are concatenated into the SQL; the id values travel
            // as parameters.
            string deleteSql = @"UPDATE [HEALTH].[BASE].[ORGANIZATIONTYPE] SET FLAG_INVALID=1 WHERE ORGANIZATIONTYPE_ID IN (" +
                cardIds + ")";

            MSSQLHelper helper = getHelper();
            try
            {
                helper.ExecSqlReInt(deleteSql, paramList.ToArray());
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog("", ex, "");
                FailTran();
                returnVal = false;
            }
            finally
            {
                if (!isTran)
                {
                    helper.Close();
                }
            }
            return returnVal;
        }

        #endregion
        /// <summary>
        /// 克隆
        /// </summary>
        /// <param name="transfer"></param>
        /// <returns></returns>
        public override IDAL Clone(ITransfer transfer)
        {
            // Returns a new instance bound to the given transfer; nothing from this instance is
            // passed on.
            return new OrganizationTypeDALMSSQL(transfer);
        }
        /// <summary>
        /// 克隆OrganizationTypeDALMSSQL对象
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Returns a new instance built with the parameterless constructor, without a transfer.
            return new OrganizationTypeDALMSSQL();
        }

        #region IOrganizationTypeDAL 成员


        /// <summary>
        /// Prefix search for a lookup list. It returns valid rows whose INPUT_CODE or name starts
        /// with the text, ordered by ORDER_NO, with columns aliased ID, 拼音 and 机构名称.
        /// </summary>
        public System.Data.DataSet SelectOrganizationTypeByInputCode(string InputCode)
        {
            DataSet ds = null;

            // Single quotes are removed before matching, although the value still goes in as a
            // parameter. A null argument throws here, outside the try.
            InputCode = InputCode.Replace("'", "");

            string strSql = @"SELECT ORGANIZATIONTYPE_ID AS ID,INPUT_CODE AS 拼音,ORGANIZATIONTYPE_NAME AS 机构名称 FROM  [health].[base].[organizationtype] WHERE FLAG_INVALID=0 AND (INPUT_CODE LIKE @InputCode OR ORGANIZATIONTYPE_NAME LIKE @InputCode) ORDER BY ORDER_NO ";
            SqlParameter[] parameters = {
					new SqlParameter("@InputCode", SqlDbType.VarChar)};
            // Appends % for a prefix match, so "zl" becomes "zl%". A % or _ typed by the user
            // keeps its LIKE meaning.
            parameters[0].Value = InputCode + "%";


            MSSQLHelper helper = getHelper();
            //执行sql   
            try
            {
                ds = helper.ExecSqlReDs(strSql, parameters);
            }
            catch (Exception ex)
            {
                if (ds != null)
                {
                    ds.Dispose();
                }
                ErrorLog.AddErrorLog("", ex, "");
                return null;
            }
            return ds;
        }
        /// <summary>
        /// 通过编码查询ogztype数量
        /// </summary>
        /// <param name="ogztypecode"></param>
        /// <returns></returns>
        public int SelectNumByCode(string ogztypecode)
        {
            //SQL语句
            StringBuilder strSql = new StringBuilder();
            // Counts rows with the code whatever their FLAG_INVALID, so an invalidated type still
            // counts toward the total.
            strSql.Append("Select count(*) FROM [HEALTH].[base].[organizationtype] ");
            strSql.Append(" WHERE ORGANIZATIONTYPE_CODE=@ORGANIZATIONTYPE_CODE ");
            //参数
            SqlParameter[] parameters = {
					new SqlParameter("@ORGANIZATIONTYPE_CODE", SqlDbType.VarChar)};
            parameters[0].Value = ogztypecode;
            //执行sql
            MSSQLHelper helper = getHelper();
            try
            {
                DataSet ds = helper.ExecSqlReDs(strSql.ToString(), parameters);
               
                {
                    // COUNT(*) returns one row, and the empty-table check falls back to 0. Errors
                    // also return 0, so the result cannot tell a failure from an unused code.
                    if(ds.Tables[0].Rows.Count==0)
                        return 0;
                    return int.Parse(ds.Tables[0].Rows[0][0].ToString());
                }
               
            }
            catch (Exception ex)
            {
                FailTran();
                ErrorLog.AddErrorLog("", ex, "");
                return 0;
            }
        }

        public System.Data.DataSet SelectOrganizationReDsByName(string Oname)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT  ORGANIZATIONTYPE_ID,ORGANIZATIONTYPE_CODE,ORGANIZATIONTYPE_NAME,PRE_ORGANIZATIONTYPE_ID,ORGANIZATIONTYPE_CLASS,ORGANIZATIONTYPE_CLASS_NAME,INPUT_CODE,INPUT_ALIAS_CODE,FULL_CODE,FULL_ALIAS_CODE,FLAG_INVALID,ORDER_NO FROM [HEALTH].[BASE].[ORGANIZATIONTYPE] ");
            strSql.Append(" WHERE FLAG_INVALID=0 and ORGANIZATIONTYPE_NAME like @Oname ");
            SqlParameter[] parameters = {
					new SqlParameter("@Oname", SqlDbType.VarChar)};
            // Wraps the name for a contains match, so "clinic" becomes "%clinic%". A null name
            // gives "%%", which matches every valid row whose name is not NULL.
            parameters[0].Value = "%" + Oname + "%";
            //执行sql
            MSSQLHelper helper = getHelper();
            try
            {
                return helper.ExecSqlReDs(strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {

                ErrorLog.AddErrorLog("", ex, "");
                return null;
            }
        }

        public System.Data.DataSet SelectOrganizationReDs()
        {
            StringBuilder strSql = new StringBuilder();
            // Returns all valid rows with no parameters and no ORDER BY, so row order is whatever
            // the server returns.
            strSql.Append("SELECT   ORGANIZATIONTYPE_ID,ORGANIZATIONTYPE_CODE,ORGANIZATIONTYPE_NAME,PRE_ORGANIZATIONTYPE_ID,ORGANIZATIONTYPE_CLASS,ORGANIZATIONTYPE_CLASS_NAME,INPUT_CODE,INPUT_ALIAS_CODE,FULL_CODE,FULL_ALIAS_CODE,FLAG_INVALID,ORDER_NO FROM [HEALTH].[BASE].[ORGANIZATIONTYPE] where  FLAG_INVALID=0");
            //执行sql
            MSSQLHelper helper = getHelper();
            try
            {
                return helper.ExecSqlReDs(strSql.ToString());
            }
            catch (Exception ex)
            {

                ErrorLog.AddErrorLog("", ex, "");
                return null;
            }
        }

        public System.Data.DataSet SelectOrganizationReDsByCode(string Code)
        {
            StringBuilder strSql = new StringBuilder();
            // Exact code match limited to valid rows, unlike SelectNumByCode, which also counts
            // invalidated rows with the code.
            strSql.Append("SELECT  ORGANIZATIONTYPE_ID,ORGANIZATIONTYPE_CODE,ORGANIZATIONTYPE_NAME,PRE_ORGANIZATIONTYPE_ID,ORGANIZATIONTYPE_CLASS,ORGANIZATIONTYPE_CLASS_NAME,INPUT_CODE,INPUT_ALIAS_CODE,FULL_CODE,FULL_ALIAS_CODE,FLAG_INVALID,ORDER_NO FROM [HEALTH].[BASE].[ORGANIZATIONTYPE] ");
            strSql.Append(" WHERE FLAG_INVALID=0 and ORGANIZATIONTYPE_CODE = @Code");
            SqlParameter[] parameters = {
					new SqlParameter("@Code", SqlDbType.VarChar)};
            parameters[0].Value = Code;
            //执行sql
            MSSQLHelper helper = getHelper();
            try
            {
                return helper.ExecSqlReDs(strSql.ToString(),parameters);
            }
            catch (Exception ex)
            {

                ErrorLog.AddErrorLog("", ex, "");
                return null;
            }
        }
        #endregion
    }
}
