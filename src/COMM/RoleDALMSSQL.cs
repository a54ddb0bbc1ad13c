/*
 * Reads and writes rows of the ROLES table in SQL Server for the Role model: one role by id, all
 * roles as a DataSet, and insert and update of a single role. Each method gets an MSSQLHelper from
 * getHelper and runs one parameterised statement. On an exception it logs through ErrorLog, calls
 * FailTran, and returns null or false instead of throwing. The inherited isTran flag decides who
 * closes the connection: SelectRoleById, InsertNewRole and UpdateRole close the helper themselves
 * unless isTran is set.
 */
using System;
using System.Text;
using ZYUtilTools;
using DORDATIXModel;
using System.Data;
using System.Data.SqlClient;

namespace JALVOLOR.COMM
{
    public class RoleDALMSSQL : AbstractDALMSSQL, IRoleDAL
    {
        public RoleDALMSSQL()
            : base()
        {
        }

        /// <summary>
        /// Passes the transfer to the base class; Clone(ITransfer) builds its instances through
        /// this constructor.
        /// </summary>
        public RoleDALMSSQL(ITransfer transfer)
            : base(transfer)
        {
        }

        #region IRoleDAL 成员

        public Role SelectRoleById(int roleId)
        {
            Role role = null;
            StringBuilder sbSql = new StringBuilder();
            // TOP 1 keeps at most one row, so if ROLE_ID were repeated only the first row the
            // server returns would be mapped.
            sbSql.Append("SELECT  TOP 1 ROLE_ID,ROLE_NAME,ROLE_TYPE,ROLE_GROUP_ID FROM [HEALTH].[COMM].[ROLES] ");
            sbSql.Append(" WHERE ROLE_ID=@ROLE_ID ");
            SqlParameter[] parms = new SqlParameter[]{
                new SqlParameter("@ROLE_ID",SqlDbType.Int)
            };
            parms[0].Value = roleId;
            MSSQLHelper helper = this.getHelper();
            SqlDataReader reader = null;

            try
            {
                // Only the execute call is guarded. If it throws, reader is still null, the error
                // is logged, the helper is closed outside a transaction, and null is returned.
                reader = helper.ExecSqlReDr(sbSql.ToString(), parms);
            }
            catch (Exception e)
            {
                this.FailTran();
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                    reader.Dispose();
                }
                ErrorLog.AddErrorLog("22", e, this.GetType().FullName);
                if (!isTran)
                {
                    helper.Close();
                }
                return null;
            }
            // When no row matches, role stays null, so callers get null both for an unknown id and
            // for a failed query.
            if (reader.Read())
            {
                role = new Role();
                // These reads sit outside the try. A failed conversion here, such as a DBNull
                // ROLE_GROUP_ID, therefore reaches the caller instead of being logged.
                role.RoleId = Convert.ToInt32(reader["ROLE_ID"]);
                role.RoleName = reader["ROLE_NAME"].ToString();
                role.RoleType = reader["ROLE_TYPE"].ToString();
                role.RoleGroupId = Convert.ToInt32(reader["ROLE_GROUP_ID"]);
            }
            // The reader is closed before the helper, and the helper stays open while isTran is
            // set.
            reader.Close();
            reader.Dispose();
            if (!isTran)
            {
                helper.Close();
            }
            return role;


        }

        public DataSet SelectRoleInfo()
        {
            // Reads every role with no filter or ordering and returns the helper's DataSet
            // unchanged.
            string sql = @" SELECT ROLE_ID, ROLE_NAME, ROLE_TYPE, ROLE_GROUP_ID FROM [HEALTH].[COMM].ROLES ";
            MSSQLHelper helper = this.getHelper();
            DataSet ds = null;
            try
            {
                ds = helper.ExecSqlReDs(sql);
            }
            catch (Exception e)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("22", e, this.GetType().FullName);
                // Returns null on failure, so callers can tell a failed read from an empty table.
                return null;
            }
            return ds;
        }

        public bool InsertNewRole(DORDATIXModel.Role role)
        {
            Role Role = role;
            StringBuilder sbSql = new StringBuilder();
            // ROLE_ID comes from the model, not from the database, so the caller chooses the id.
            sbSql.Append("INSERT INTO [HEALTH].[COMM].[ROLES] (");
            sbSql.Append("[ROLE_ID],[ROLE_NAME],[ROLE_TYPE],[ROLE_GROUP_ID]");
            sbSql.Append(") VALUES (");
            sbSql.Append("@ROLE_ID,@ROLE_NAME,@ROLE_TYPE,@ROLE_GROUP_ID)");
            SqlParameter[] parms = new SqlParameter[]{
                new SqlParameter("@ROLE_ID",SqlDbType.Int),
                new SqlParameter("@ROLE_NAME",SqlDbType.VarChar),
                new SqlParameter("@ROLE_TYPE",SqlDbType.VarChar),
                new SqlParameter("@ROLE_GROUP_ID",SqlDbType.Int),
                
            };
            parms[0].Value = Role.RoleId;
            parms[1].Value = Role.RoleName;
            parms[2].Value = Role.RoleType;
            parms[3].Value = Role.RoleGroupId;
            MSSQLHelper helper = this.getHelper();
            bool isSuccess = true;
            try
            {
                // The returned count is ignored: success means only that no exception was thrown.
                helper.ExecSqlReInt(sbSql.ToString(), parms);
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog("20", e, this.GetType().FullName);
                this.FailTran();
                isSuccess = false;
            }
            finally
            {
                if (!isTran)
                {
                    helper.Close();
                }
            }
            return isSuccess;
        }

        public bool UpdateRole(DORDATIXModel.Role role)
        {
            Role Role = role;
            StringBuilder sbSql = new StringBuilder();
            // ROLE_ID only locates the row and is never changed. If no row matches, the method
            // still returns true because the affected count is not checked.
            sbSql.Append("UPDATE  [HEALTH].[COMM].[ROLES] SET ");
            sbSql.Append(" [ROLE_NAME]=@ROLE_NAME,");
            sbSql.Append(" [ROLE_TYPE]=@ROLE_TYPE,");
            sbSql.Append(" [ROLE_GROUP_ID]=@ROLE_GROUP_ID ");
            sbSql.Append(" WHERE  ");
            sbSql.Append("ROLE_ID=@ROLE_ID");
            SqlParameter[] parms = new SqlParameter[]{
                new SqlParameter("@ROLE_ID",SqlDbType.Int),
                new SqlParameter("@ROLE_NAME",SqlDbType.VarChar),
                new SqlParameter("@ROLE_TYPE",SqlDbType.VarChar),
                new SqlParameter("@ROLE_GROUP_ID",SqlDbType.Int),
                
            };
            parms[0].Value = Role.RoleId;
            parms[1].Value = Role.RoleName;
            parms[2].Value = Role.RoleType;
            parms[3].Value = Role.RoleGroupId;
            MSSQLHelper helper = this.getHelper();
            bool isSuccess = true;
            try
            {
                helper.ExecSqlReInt(sbSql.ToString(), parms);
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog("20", e, this.GetType().FullName);
                this.FailTran();
                isSuccess = false;
            }
            finally
            {
                if (!isTran)
                {
                    helper.Close();
                }
            }
            return isSuccess;
        }
        #endregion


        #region IDAL 成员
        /// <summary>
        /// Returns a new instance bound to the given transfer; nothing from this instance is
        /// carried over.
        /// </summary>
        public override IDAL Clone(ITransfer transfer)
        {
            return new RoleDALMSSQL(transfer);
        }

        /// <summary>
        /// ICloneable form that returns a fresh instance built through the parameterless
        /// constructor.
        /// </summary>
        public override object Clone()
        {
            return new RoleDALMSSQL();
        }
        #endregion
    }
}
