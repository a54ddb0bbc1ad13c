/*
 * Reads and updates rows of the SYSTEMS table and the ROLES_VS_SYS role-to-system link table on
 * SQL Server. It maps reader rows into SystemModel objects, and it also offers a row count and a
 * paged query through a stored procedure. Every method gets its MSSQLHelper from getHelper and
 * runs one statement. On an exception it calls FailTran, logs through ErrorLog and returns null,
 * false or 0. Readers are closed by hand once their rows are read, and the helper is closed only
 * when isTran is false, so inside a transaction the same helper stays open across calls.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORDATIXModel.BrariBex;
using ZYUtilTools;
using DORDATIXModel;

namespace JALVOLOR.BrariBex
{
    /// <summary>
    /// SystemDALMSSQL DAL实现类，系统Systems表的SQLSERVER数据访问类。
    /// </summary>
    public class SystemDALMSSQL : AbstractDALMSSQL, ISystemDAL, ICloneable
    {
        
        #region 构造函数

        /// <summary>
        /// 无事务构造函数.
        /// </summary>
        public SystemDALMSSQL() : base() 
        {

        }

        /// <summary>
        /// 有事务构造函数.
        /// </summary>
        /// <param name="transfer">上层传来的数据库控制参数.</param>
        public SystemDALMSSQL(ITransfer transfer) : base(transfer) 
        {}

        #endregion

        /// <summary>
        /// 根据ID查询系统信息。
        /// </summary>
        /// <param name="sysId">系统ID。</param>
        /// <returns>成功则返回系统模型信息，否则返回null。</returns>
        public SystemModel SelectSystemModelById(decimal sysId)
        {
            // The query selects by the numeric key with TOP 1, so at most one row is mapped. When
            // no row matches, systemModel stays null, the same result a failed query gives.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT  TOP 1 SYS_ID,SYS_NAME,SYS_VERSION,SYS_URL,FLAG_INVALID,START_TIME,STOP_TIME,SYS_MEMO,ORDER_NO FROM [HEALTH].[COMM].[SYSTEMS] ");
            strSql.Append(" WHERE SYS_ID=@SYS_ID ");
            
            SqlParameter[] parameters = {
					new SqlParameter("@SYS_ID", SqlDbType.Decimal)
			};
            parameters[0].Value = sysId;

            SystemModel systemModel = null;
            MSSQLHelper helper = getHelper();
            SqlDataReader reader = null;
            try
            {
                // Only the execution sits inside the try. The column conversions below run outside
                // it, so a conversion error reaches the caller without FailTran or a log entry.
                // For example, Convert.ToDateTime on a DBNull START_TIME or STOP_TIME throws
                // InvalidCastException.
                reader = helper.ExecSqlReDr(strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                FailTran();
                if ((reader != null) && !reader.IsClosed)
                {
                    reader.Close();
                    reader.Dispose();
                }
                // The log message joins a fixed tag with the requested id, so the failing lookup
                // can be told apart in the log; the class name is passed as the source.
                ErrorLog.AddErrorLog("98:" + sysId.ToString(), ex, "systemDalMSSQL");
                return null;
            }
            if (reader.Read())
            {
                systemModel = new SystemModel();
                systemModel.SysId = Convert.ToDecimal(reader["SYS_ID"]);
                systemModel.SysName = reader["SYS_NAME"].ToString();
                systemModel.SysVersion = reader["SYS_VERSION"].ToString();
                systemModel.SysUrl = reader["SYS_URL"].ToString();
                systemModel.IsInvalid = Convert.ToBoolean(reader["FLAG_INVALID"]);
                systemModel.StartTime = Convert.ToDateTime(reader["START_TIME"]);
                systemModel.StopTime = Convert.ToDateTime(reader["STOP_TIME"]);
                systemModel.SysMemo = reader["SYS_MEMO"].ToString();
                systemModel.OrderNo = Convert.ToInt32(reader["ORDER_NO"]);
            }
            // The reader is always closed here once mapping is done. The helper is then closed
            // only outside a transaction; when isTran is true it is left open for later calls.
            reader.Close();
            reader.Dispose();
            if (!isTran)
            {
                helper.Close();
            }

            return systemModel;
        }

        /// <summary>
        /// 根据ID列表查询相应的系统对象。
        /// </summary>
        /// <param name="sysIds">系统ID列表。</param>
        /// <returns>成功则返回系统对象列表，否则返回空。</returns>
        public IList<SystemModel> SelectSystemModelsByIds(IList<decimal> sysIds)
        {
            // The ids are joined into one text list and placed directly inside IN ( ). The list is
            // built before the empty check below, but the query never runs for an empty list.
            string strIds = StringHelper.GetStrJoinFromList(sysIds, ",");
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT  SYS_ID,SYS_NAME,SYS_VERSION,SYS_URL,FLAG_INVALID,START_TIME,STOP_TIME,SYS_MEMO,ORDER_NO FROM [HEALTH].[COMM].[SYSTEMS] ");
            strSql.Append(" WHERE SYS_ID IN (" + strIds + ") ");

            IList<SystemModel> systemModels = new List<SystemModel>();
            // An empty id list returns an empty list without touching the database, while a failed
            // query returns null, so callers can tell "nothing asked for" from an error.
            if (sysIds.Count == 0)
            {
                return systemModels;
            }
            MSSQLHelper helper = getHelper();
            SqlDataReader reader = null;
            try
            {
                reader = helper.ExecSqlReDr(strSql.ToString());
            }
            catch (Exception ex)
            {
                FailTran();
                if ((reader != null) && !reader.IsClosed)
                {
                    reader.Close();
                    reader.Dispose();
                }
                ErrorLog.AddErrorLog("95:", ex, "systemDalMSSQL");
                return null;
            }
            // The query has no ORDER BY, so rows arrive in whatever order SQL Server returns them.
            // Ids with no matching row add nothing, and an id repeated in the input does not
            // repeat a row.
            while (reader.Read())
            {
                SystemModel systemModel = new SystemModel();
                systemModel.SysId = Convert.ToDecimal(reader["SYS_ID"]);
                systemModel.SysName = reader["SYS_NAME"].ToString();
                systemModel.SysVersion = reader["SYS_VERSION"].ToString();
                systemModel.SysUrl = reader["SYS_URL"].ToString();
                systemModel.IsInvalid = Convert.ToBoolean(reader["FLAG_INVALID"]);
                systemModel.StartTime = Convert.ToDateTime(reader["START_TIME"]);
                systemModel.StopTime = Convert.ToDateTime(reader["STOP_TIME"]);
                systemModel.SysMemo = reader["SYS_MEMO"].ToString();
                systemModel.OrderNo = Convert.ToInt32(reader["ORDER_NO"]);
                systemModels.Add(systemModel);
            }
            reader.Close();
            reader.Dispose();
            if (!isTran)
            {
                helper.Close();
            }
            return systemModels;
        }

        /// <summary>
        /// 更新系统信息。
        /// </summary>
        /// <param name="systemModel">修改后的系统信息对象.</param>
        /// <returns>成功返回true，失败返回false.</returns>
        public bool UpdateSystem(SystemModel systemModel)
        {
            // Only version, URL, invalid flag, start and stop times and order number are written.
            // SYS_NAME and SYS_MEMO keep their stored values whatever the model holds.
            SystemModel sm = systemModel;
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE SYSTEMS SET "); 
            strSql.Append("SYS_VERSION=@SYS_VERSION,");
            strSql.Append("SYS_URL=@SYS_URL,");
            strSql.Append("FLAG_INVALID=@FLAG_INVALID,"); 
            strSql.Append("START_TIME=@START_TIME,"); 
            strSql.Append("STOP_TIME=@STOP_TIME,"); 
            strSql.Append("ORDER_NO=@ORDER_NO");
            strSql.Append(" WHERE SYS_ID=@SYS_ID ");
            
            // Parameters are bound to the SQL by name. The array order only has to agree with the
            // index-based assignments below: 0 is SYS_ID, 1 SYS_VERSION, through 6 for ORDER_NO.
            SqlParameter[] parameters = { 
					new SqlParameter("@SYS_ID", SqlDbType.Decimal,5),
					new SqlParameter("@SYS_VERSION", SqlDbType.VarChar,50),        
					new SqlParameter("@SYS_URL", SqlDbType.VarChar,300),   
					new SqlParameter("@FLAG_INVALID", SqlDbType.Bit,1), 
                    new SqlParameter("@START_TIME", SqlDbType.DateTime),
                    new SqlParameter("@STOP_TIME", SqlDbType.DateTime),
                    new SqlParameter("@ORDER_NO", SqlDbType.Int,4)
			};
            parameters[0].Value = sm.SysId;
            parameters[1].Value = sm.SysVersion;
            parameters[2].Value = sm.SysUrl;
            parameters[3].Value = sm.IsInvalid;
            parameters[4].Value = sm.StartTime;
            parameters[5].Value = sm.StopTime;
            parameters[6].Value = sm.OrderNo;

            MSSQLHelper helper = getHelper();
            bool isSuccessed = true;
            try
            {
                // Whatever ExecSqlReInt returns is discarded, so true means only that no exception
                // was raised. An update whose SYS_ID matches no row still reports success.
                helper.ExecSqlReInt(strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                isSuccessed = false;
                ErrorLog.AddErrorLog("96", ex, "SystemDALMSSQL");
                FailTran();
            }
            finally
            {
                // The finally runs on both success and failure, but it closes the helper only
                // outside a transaction.
                if (!isTran)
                {
                    helper.Close();
                }
            }
            return isSuccessed;
        }

        /// <summary>
        /// 根据用户角色ID查询“角色系统关系ID”和“系统信息”的对照关系，用于向客户端提供通过“角色系统关系ID”就可以查询到“系统信息”的功能。
        /// </summary>
        /// <param name="roleId">用户角色ID。</param>
        /// <returns>成功则返回字典列表，Key为“角色系统关系ID”，Value为“系统信息”，失败返回null。</returns>
        public Dictionary<decimal, SystemModel> SelectRoleSysIdAndSystemsByRoleId(int roleId)
        {
            // The integer roleId is concatenated into the text; for roleId 5 the clause reads
            // WHERE ROLE_ID = 5.
            string strSql = "SELECT ROLE_SYS_ID,SYS_ID FROM  [HEALTH].[COMM].ROLES_VS_SYS WHERE ROLE_ID = " + roleId;
            MSSQLHelper helper = getHelper();
            SqlDataReader reader = null;
            decimal SysId = 0;
            Dictionary<decimal, SystemModel> dic = new Dictionary<decimal, SystemModel>();
            try
            {
                reader = helper.ExecSqlReDr(strSql);  
            }
            catch (Exception ex)
            {
                FailTran();
                if ((reader != null) && !reader.IsClosed)
                {
                    reader.Close();
                    reader.Dispose();
                }
                ErrorLog.AddErrorLog("97:" + roleId.ToString(), ex, "systemDalMSSQL");
                return null;
            }

            while (reader.Read())
            {
                SysId = Convert.ToDecimal(reader["SYS_ID"]);
                // Each link row triggers a separate SelectSystemModelById query while this reader
                // is still open. The value stored is null when no SYSTEMS row matches or that
                // lookup fails. Dictionary.Add throws ArgumentException if the same ROLE_SYS_ID
                // appears twice, and that exception is not caught here.
                dic.Add(Convert.ToDecimal(reader["ROLE_SYS_ID"]), SelectSystemModelById(SysId));
            }
            reader.Close();
            reader.Dispose();
            if (!isTran)
            {
                helper.Close();
            }

            return dic;
        }
        /// <summary>
        /// 插入用户角色ID和“系统信息”的对照关系，用于向客户端提供通过“角色ID”和“系统信息”就可以查询到“角色系统关系ID”的功能。
        /// </summary>
        /// <param name="roleSystem">角色系统关系。</param>
        /// <returns>成功为true,失败为false。</returns>
        public bool InsertRelationshipRoleSystem(RoleSystem roleSystem)
        {
            // ROLE_SYS_ID is not in the column list and no new id is returned, so callers learn
            // only whether the insert raised an exception.
            string strSql = "INSERT INTO [HEALTH].[COMM].[ROLES_VS_SYS] ([ROLE_ID],[SYS_ID]) VALUES (@ROLE_ID,@SYS_ID)";
            SqlParameter[] parameters = {
					new SqlParameter("@ROLE_ID", SqlDbType.Int,4),
					new SqlParameter("@SYS_ID", SqlDbType.Decimal,5)
			};
            parameters[0].Value = roleSystem.RoleId;
            parameters[1].Value = roleSystem.SysId;
            // The last argument is the tag written to the error log if the insert fails.
            return execRelationshipRoleSystem(strSql, parameters, "97");
        }
        /// <summary>
        /// 删除用户角色ID和“系统信息”的对照关系
        /// </summary>
        /// <param name="roleSysid">角色系统关系ID。</param>
        /// <returns>成功为true,失败为false。</returns>
        public bool DeleteRelationshipRoleSystem(decimal roleSysid)
        {
            string strSql = "DELETE FROM [HEALTH].[COMM].[ROLES_VS_SYS] WHERE ROLE_SYS_ID=@ROLE_SYS_ID";
            SqlParameter[] parameters = { new SqlParameter("@ROLE_SYS_ID", SqlDbType.Decimal,5) };
            parameters[0].Value = roleSysid;
            return execRelationshipRoleSystem(strSql, parameters, "98");
        }

        /// <summary>
        /// Insert and delete both use this method. It runs a non-query statement; on any exception
        /// it logs errorId, calls FailTran and returns false. In finally it closes the helper when
        /// not in a transaction.
        /// </summary>
        private bool execRelationshipRoleSystem(string strSql, SqlParameter[] parameters, string errorId)
        {
            MSSQLHelper helper = getHelper();
            bool isSuccessed = true;
            try
            {
                helper.ExecSqlReInt(strSql, parameters);
            }
            catch (Exception ex)
            {
                isSuccessed = false;
                ErrorLog.AddErrorLog(errorId, ex, "SystemDALMSSQL");
                FailTran();
            }
            finally
            {
                if (!isTran)
                {
                    helper.Close();
                }
            }
            return isSuccessed;
        }


        /// <summary>
        /// 克隆自身的实现
        /// </summary>
        public override IDAL Clone(ITransfer transfer)
        {
            // Creates a new instance bound to the given transfer rather than copying fields from
            // this one.
            return new SystemDALMSSQL(transfer);
        }
        
        /// <summary>
        /// 返回没有控制参数的自身的克隆
        /// </summary>
        public override object Clone()
        {
            // The parameterless clone is built without a transfer, so it starts outside any
            // transaction.
            return new SystemDALMSSQL();
        }


        #region Number

        /// <summary>
        /// 查询系统配置表SYSTEMS行数
        /// </summary>
        /// <returns> 成功返回行数</returns>
        public int GetSystemRowsCount()
        {
            int result = 0;
            StringBuilder strSql = new StringBuilder();
            // WITH(NOLOCK) reads without waiting on locks, so the count can include rows from
            // transactions that have not committed.
            strSql.Append("SELECT COUNT(0) FROM [HEALTH].[COMM].SYSTEMS WITH(NOLOCK)  ");
            MSSQLHelper helper = getHelper();

            SqlDataReader reader = null;
            try
            {
                reader = helper.ExecSqlReDr(strSql.ToString());
            }
            catch (Exception ex)
            {
                FailTran();
                if ((reader != null) && !reader.IsClosed)
                {
                    reader.Close();
                    reader.Dispose();
                }
                ErrorLog.AddErrorLog("98: GetSystemRowsCount", ex, "systemDalMSSQL");
                // Failure returns 0, the same value an empty table gives, so callers cannot tell
                // the two apart.
                return 0;
            }
            if (reader.Read())
            {
                // COUNT returns a single row with a single column, read here by position.
                result = Convert.ToInt32(reader[0]);
            }
            reader.Close();
            reader.Dispose();
            if (!isTran)
            {
                helper.Close();
            }
            return result;
        }

        /// <summary>
        /// 根据条件分页查询系统信息
        /// </summary>
        /// <param name="strCondition">查询条件</param>
        /// <param name="intPageSize">每页行数</param>
        /// <param name="intPageIndex">页码</param>
        /// <returns>DataSet</returns>
        public DataSet GetSystemsDataSetByPage(string strCondition, int intPageSize, int intPageIndex)
        {
            DataSet dataSet = null;
            MSSQLHelper helper = getHelper();
            // Names and values are two parallel arrays matched by position: @Condition gets
            // strCondition, @PageSize gets intPageSize and @PageIndex gets intPageIndex. How the
            // condition text and page numbers are interpreted is left to the stored procedure.
            string[] paraNames = new string[] { "@Condition", "@PageSize" , "@PageIndex"};
            object[] paraValues = new object[] { strCondition, intPageSize,intPageIndex };
            try
            {
                dataSet = helper.ExecProc_ReDs("[HEALTH].[DBO].[BRARIBEX_DICT_GetSystemsInfor]", paraNames, paraValues);
            }
            catch (Exception ex)
            {
                FailTran();
                ErrorLog.AddErrorLog("263", ex, "");
                // Returns null on failure; otherwise the DataSet from the procedure is returned as
                // is.
                return null;
            }
            return dataSet;
        }

        #endregion
    }
}
