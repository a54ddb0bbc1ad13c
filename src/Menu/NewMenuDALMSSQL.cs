/*
 * Data access for the HR.DICT.BASEVALUE table and its BASEVALUES_VALUES child rows, plus a listing
 * of HEALTH.BASE.ICARDCLASS. Every method gets a helper from getHelper and runs one statement.
 * List queries return a DataSet, SelectMenu maps one row into a BaseValueModel, and insert, update
 * and delete return a bool. On an exception each method calls FailTran and returns null or false
 * instead of rethrowing. SelectMenu and the write methods close the helper only when isTran is
 * false, so a running transaction keeps its connection for later calls.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;

using ZYUtilTools;
using DORDATIXModel.Menu;

namespace JALVOLOR.Menu
{
    /// <summary>
    /// 菜单管理DAL的SQLSERVER实现
    /// </summary>
    public class NewMenuDALMSSQL : AbstractDALMSSQL, INewMenuDAL
    {
        #region 构造

        /// <summary>
        /// 无状态构造
        /// </summary>
        public NewMenuDALMSSQL()
            : base()
        {
        }

        /// <summary>
        /// 可有状态构造
        /// </summary>
        /// <param name="transfer"></param>
        public NewMenuDALMSSQL(ITransfer transfer)
            : base(transfer)
        {
        }

        #endregion



        #region IDAL Members

        /// <summary>
        /// 克隆方法
        /// </summary>
        /// <param name="transfer"></param>
        /// <returns></returns>
        public override IDAL Clone(ITransfer transfer)
        {
            // Returns a new instance bound to the given transfer.
            NewMenuDALMSSQL impl = new NewMenuDALMSSQL(transfer);
            return impl;
        }

        /// <summary>
        /// 克隆方法
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Returns a new instance with no transfer.
            NewMenuDALMSSQL impl = new NewMenuDALMSSQL();
            return impl;
        }
        #endregion
        #region 卡片管理
        /// <summary>
        /// 查询卡片类别
        /// </summary>
        /// <returns></returns>
        public DataSet SelectAllCard()
        {
            // Reads every card class row, with no filter.
            StringBuilder StrSql = new StringBuilder();
            StrSql.Append(@"select ICARDCLASS_ID,ICARDCLASS_CODE,ICARDCLASS_NAME,CARDTYPE,DLLNAME,ISREAD,ISFLAG,NOTE from HEALTH.BASE.ICARDCLASS");
            MSSQLHelper oh = getHelper();
            try
            {
                // Exceptions become a null result after FailTran and a log entry, so callers must
                // check for null.
                DataSet ds = oh.ExecSqlReDs(StrSql.ToString());
                return ds;
            }
            catch (Exception ex)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("", ex, "");


                return null;
            }
        }
        #endregion

        #region 菜单管理

        /// <summary>
        /// 查询所有菜单
        /// </summary>
        /// <returns></returns>
        public DataSet SelectAllMenu()
        {
            StringBuilder StrSql = new StringBuilder();
            // The WHERE clause tests only the BASEVALUE side. Menus with no child row still
            // appear, with null BV_VALUES and PARENT_ID, and a menu with several child rows
            // appears once per child.
            StrSql.Append(@"  select M.BV_ID,BV_NAME,A.BV_VALUES,A.PARENT_ID from [HR].[DICT].[BASEVALUE] M
  left join [HR].[DICT].[BASEVALUES_VALUES] A
  on m.BV_ID=A.BV_ID
  where m.FLAG_INVALID=0  ");
            MSSQLHelper oh = getHelper();
            try
            {
                DataSet ds = oh.ExecSqlReDs(StrSql.ToString());
                return ds;
            }
            catch (Exception ex)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("", ex, "");


                return null;
            }
        }
        /// <summary>
        /// 取菜单信息
        /// </summary>
        /// <param name="id"></param>
        public DORDATIXModel.Menu.BaseValueModel SelectMenu(string id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT  TOP 1 BV_ID,BV_CODE,BV_NAME,FULL_CODE,BV_CLASS,ORDER_NO,IS_DEFAULT,FLAG_INVALID,ORGANIZATION_ID FROM [HR].[DICT].[BASEVALUE] ");
            strSql.Append(" WHERE BV_ID=@BV_ID ");
            SqlParameter[] parameters = {					
										new SqlParameter("@BV_ID", SqlDbType.Decimal)
									};
            // The string id goes into a Decimal parameter, so it has to hold a number.
            parameters[0].Value = id;
            MSSQLHelper oh = getHelper();
            // The model is created before the query. If no row matches, this default-valued model
            // is returned, and null means only that the query failed.
            DORDATIXModel.Menu.BaseValueModel model = new DORDATIXModel.Menu.BaseValueModel();
            SqlDataReader dr = null;
            try
            {
                dr = oh.ExecSqlReDr(strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("", ex, "");
                if (dr != null && !dr.IsClosed)
                {
                    dr.Close();
                    dr.Dispose();
                }
                // The connection is closed only outside a transaction. Inside one, it stays open
                // for the following statements.
                if (!this.isTran)
                {
                    oh.Close();
                }
                return null;
            }
            // At most one row is expected because of TOP 1.
            if (dr.Read())
            {
                // Convert.ToDecimal, ToInt32 and ToBoolean throw on DBNull. BV_ID, ORDER_NO,
                // IS_DEFAULT and FLAG_INVALID must therefore be non-null for this mapping to
                // succeed.
                model.BvId = Convert.ToDecimal(dr["BV_ID"]);
                model.BvCode = dr["BV_CODE"].ToString();
                model.BvName = dr["BV_NAME"].ToString();
                model.FullCode = dr["FULL_CODE"].ToString();
                model.BvClass = dr["BV_CLASS"].ToString();
                model.OrderNo = Convert.ToInt32(dr["ORDER_NO"]);
                model.IsDefault = Convert.ToBoolean(dr["IS_DEFAULT"]);
                model.IsInvalid = Convert.ToBoolean(dr["FLAG_INVALID"]);
                model.OrganizationId = dr["ORGANIZATION_ID"].ToString();

            }
            dr.Close();
            dr.Dispose();
            if (!this.isTran)
            {
                oh.Close();
            }

            return model;
        }
        /// <summary>
        /// 新增菜单
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool InsertMenu(DORDATIXModel.Menu.BaseValueModel model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO [HR].[DICT].[BASEVALUE] (");
            strSql.Append("[BV_ID],[BV_CODE],[BV_NAME],[FULL_CODE],[BV_CLASS],[ORDER_NO],[IS_DEFAULT],[FLAG_INVALID],[ORGANIZATION_ID]");
            strSql.Append(") VALUES (");
            // The new ID is one more than the current maximum: with a maximum of 120, the row gets
            // 121. On an empty table the first row gets 1.
            strSql.Append("(select (isnull(max(bv_id),0)+1) from [HR].[DICT].[BASEVALUE]),@BV_CODE,@BV_NAME,@FULL_CODE,@BV_CLASS,@ORDER_NO,@IS_DEFAULT,@FLAG_INVALID,@ORGANIZATION_ID)");
            SqlParameter[] parameters = {					
										new SqlParameter("@BV_ID", SqlDbType.Decimal),
										new SqlParameter("@BV_CODE", SqlDbType.VarChar),
										new SqlParameter("@BV_NAME", SqlDbType.VarChar),
										new SqlParameter("@FULL_CODE", SqlDbType.VarChar),
										new SqlParameter("@BV_CLASS", SqlDbType.VarChar),
										new SqlParameter("@ORDER_NO", SqlDbType.Int),
										new SqlParameter("@IS_DEFAULT", SqlDbType.Bit),
										new SqlParameter("@FLAG_INVALID", SqlDbType.Bit),
										new SqlParameter("@ORGANIZATION_ID", SqlDbType.VarChar)};
            parameters[0].Value = model.BvId;
            parameters[1].Value = model.BvCode;
            parameters[2].Value = model.BvName;
            parameters[3].Value = model.FullCode;
            parameters[4].Value = model.BvClass;
            parameters[5].Value = model.OrderNo;
            parameters[6].Value = model.IsDefault;
            parameters[7].Value = model.IsInvalid;
            parameters[8].Value = model.OrganizationId;
            MSSQLHelper oh = getHelper();
            bool returnValue = true;

            // The value returned by ExecSqlReInt is not read. A true result means only that no
            // exception was thrown.
            try
            {
                oh.ExecSqlReInt(strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                // Any exception marks the transaction as failed and turns into false.
                this.FailTran();
                returnValue = false;

            }
            finally
            {
                // Runs after both success and failure, so outside a transaction the helper is
                // always closed.
                if (!this.isTran)
                {
                    oh.Close();
                }
            }

            return returnValue;
        }
        /// <summary>
        /// 更新菜单
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateMenu(DORDATIXModel.Menu.BaseValueModel model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE  [HR].[DICT].[BASEVALUE] SET ");
            strSql.Append(" [BV_CODE]=@BV_CODE,");
            strSql.Append(" [BV_NAME]=@BV_NAME,");
            strSql.Append(" [FULL_CODE]=@FULL_CODE,");
            strSql.Append(" [BV_CLASS]=@BV_CLASS,");
            strSql.Append(" [ORDER_NO]=@ORDER_NO,");
            strSql.Append(" [IS_DEFAULT]=@IS_DEFAULT,");
            strSql.Append(" [FLAG_INVALID]=@FLAG_INVALID,");
            strSql.Append(" [ORGANIZATION_ID]=@ORGANIZATION_ID ");
            strSql.Append(" WHERE  ");
            // BV_ID only selects the row and is never changed. Every other column is overwritten,
            // so the model must carry all fields, not just the changed ones.
            strSql.Append("BV_ID=@BV_ID");
            SqlParameter[] parameters = {					
										new SqlParameter("@BV_ID", SqlDbType.Decimal),
										new SqlParameter("@BV_CODE", SqlDbType.VarChar),
										new SqlParameter("@BV_NAME", SqlDbType.VarChar),
										new SqlParameter("@FULL_CODE", SqlDbType.VarChar),
										new SqlParameter("@BV_CLASS", SqlDbType.VarChar),
										new SqlParameter("@ORDER_NO", SqlDbType.Int),
										new SqlParameter("@IS_DEFAULT", SqlDbType.Bit),
										new SqlParameter("@FLAG_INVALID", SqlDbType.Bit),
										new SqlParameter("@ORGANIZATION_ID", SqlDbType.VarChar)};
            parameters[0].Value = model.BvId;
            parameters[1].Value = model.BvCode;
            parameters[2].Value = model.BvName;
            parameters[3].Value = model.FullCode;
            parameters[4].Value = model.BvClass;
            parameters[5].Value = model.OrderNo;
            parameters[6].Value = model.IsDefault;
            parameters[7].Value = model.IsInvalid;
            parameters[8].Value = model.OrganizationId;
            MSSQLHelper oh = getHelper();
            bool returnValue = true;

            try
            {
                // As with insert, true means no exception was thrown, whatever number of rows was
                // affected.
                oh.ExecSqlReInt(strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("", ex, "");
                returnValue = false;

            }
            finally
            {
                if (!this.isTran)
                {
                    oh.Close();
                }
            }

            return returnValue;
        }
        /// <summary>
        /// 删除菜单
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool DeleteMenu(string id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from [HR].[DICT].[BASEVALUE] ");
            strSql.Append(" WHERE  ");
            strSql.Append("BV_ID=@BV_ID");
            SqlParameter[] parameters = {					
										new SqlParameter("@BV_ID", SqlDbType.Decimal)
									};
            // Only the BASEVALUE row is deleted; this statement does not touch rows in
            // BASEVALUES_VALUES.
            parameters[0].Value = id;
            MSSQLHelper oh = getHelper();
            bool returnValue = true;

            try
            {
                oh.ExecSqlReInt(strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                this.FailTran();
                returnValue = false;

            }
            finally
            {
                if (!this.isTran)
                {
                    oh.Close();
                }
            }

            return returnValue;
        }
        /// <summary>
        /// 查询菜单树
        /// </summary>
        /// <returns></returns>
        public DataSet SelelctMenuTree(string prientid)
        {
            StringBuilder StrSql = new StringBuilder();
            // Because the filter is on A.PARENT_ID, a menu without a child row can never match. In
            // effect, only menus with a child under that parent are returned.
            StrSql.Append(@"   select M.BV_ID,BV_NAME,A.BV_VALUES,A.PARENT_ID from [HR].[DICT].[BASEVALUE] M
  left join [HR].[DICT].[BASEVALUES_VALUES] A
  on m.BV_ID=A.BV_ID
  where A.PARENT_ID=@PARENT_ID and m.FLAG_INVALID=0 ");
            SqlParameter[] parameters = { new SqlParameter("@PARENT_ID", SqlDbType.VarChar)

									};
            // The parent id is compared as text.
            parameters[0].Value = prientid;
            MSSQLHelper oh = getHelper();
            try
            {
                DataSet ds = oh.ExecSqlReDs(StrSql.ToString(), parameters);
                return ds;
            }
            catch (Exception ex)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("", ex, "");


                return null;
            }
        }

        /// <summary>
        /// 查询业务数据
        /// </summary>
        /// <returns></returns>
        public DataSet SelectDictByType(string classType, string orginrid)
        {
            StringBuilder StrSql = new StringBuilder();
            StrSql.Append(@"   SELECT [BV_ID],[BV_CODE],[BV_NAME]
      FROM [HR].[DICT].[BASEVALUE] where BV_CLASS=@BV_CLASS  and FLAG_INVALID=0 ");
            SqlParameter[] parameters = { new SqlParameter("@BV_CLASS", SqlDbType.VarChar) };
            // A null classType is sent as DBNull. Under the default ANSI_NULLS behaviour, BV_CLASS
            // = NULL is never true, so that call returns an empty table.
            parameters[0].Value = (object)classType ?? DBNull.Value;
            MSSQLHelper oh = getHelper();
            try
            {
                DataSet ds = oh.ExecSqlReDs(StrSql.ToString(), parameters);
                return ds;
            }
            catch (Exception ex)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("", ex, "");


                return null;

            }
        }
        #endregion
    }
}
