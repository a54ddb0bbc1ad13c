/*
 * Reads and changes role data in the HEALTH.COMM tables ROLES, ROLES_VS_SYS and
 * ROLEVSMENU_VS_MENULIST, and lists systems and menus, using one helper built from the decrypted
 * HISDBStr app setting. The class holds state: callers first set properties such as RoleId,
 * RoleName and RoleVsSysId, and then call an insert, update or delete method that reads them.
 * Write methods catch every exception and report it as false, or as 0 for InsertRoleVsSys; only
 * InsertRoleVsSys logs the error. InsertRoleVsSys returns the new ROLES_VS_SYS identity, the kind
 * of value that RoleVsSysId then carries into InsertRoleVsMenuList and updateRole.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using ZYUtilTools;
using DORDATIXModel;
using JALVOLOR;

namespace JALVOLOR.UserMange
{
    /// <summary>
    /// 数据访问类:RoleMaintainDAL
    /// </summary>
    public class RoleMaintainDAL
    {
        /// <summary>
        /// Created with each instance from the HISDBStr setting after Encrypt.Decrypt; every method
        /// in this class runs its SQL through it.
        /// </summary>
        private ZYUtilTools.MSSQLHelper SqlHelper = new MSSQLHelper(Encrypt.Decrypt(System.Configuration.ConfigurationManager.AppSettings["HISDBStr"]));
        private string Id;
        private string Name;
        private string GropId;
        private string Type;
        private string SysId;
        private string VsSysId;
        private string menuListCode;
        public string MenuListCode
        {
            get { return menuListCode; }
            set { menuListCode = value; }
        }
        public string RoleId
        {
            get { return Id; }
            set { Id = value; }
        }
        public string RoleName
        {
            get { return Name; }
            set { Name = value; }
        }
        public string RoleGropId
        {
            get { return GropId; }
            set { GropId = value; }
        }
        public string RoleType
        {
            get { return Type; }
            set { Type = value; }
        }
        public string RoleSysId
        {
            get { return SysId; }
            set { SysId = value; }
        }
        public string RoleVsSysId
        {
            get { return VsSysId; }
            set { VsSysId = value; }
        }
        #region SelectMethod
        public DataSet SelectRoleReDs()
        {
            // Because of the LEFT JOIN, a role linked to two systems appears in two rows, and a
            // role with no link appears once with NULL SYS_ID and ROLE_SYS_ID.
            return SqlHelper.ExecSqlReDs("SELECT COMM.ROLES.ROLE_ID,COMM.ROLES.ROLE_NAME,COMM.ROLES.ROLE_TYPE,COMM.ROLES.ROLE_GROUP_ID,COMM.ROLES_VS_SYS.SYS_ID,COMM.ROLES_VS_SYS.ROLE_SYS_ID  FROM [HEALTH].[COMM].ROLES LEFT JOIN [HEALTH].[COMM].ROLES_VS_SYS ON COMM.ROLES.ROLE_ID = COMM.ROLES_VS_SYS.ROLE_ID");
        }
        public DataSet SelectSysReDs()
        {
            return SqlHelper.ExecSqlReDs("SELECT SYS_ID, SYS_NAME FROM [HEALTH].[COMM].SYSTEMS");
        }
        public DataSet SelecMenuListReDs()
        {
            return SqlHelper.ExecSqlReDs("SELECT [MENUCODE] ,[MENUTITLE] FROM [HEALTH].[COMM].[MENULIST]");
        }
        #endregion

        #region InsertMethod
        /// <summary>
        /// Reads RoleId, RoleName, RoleType and RoleGropId, so they must be set before the call.
        /// </summary>
        public bool InsertRole()
        {
            bool isDone = true;
            StringBuilder strPrcCommand = new StringBuilder();
            strPrcCommand.Append("INSERT INTO [HEALTH].[COMM].[ROLES] (");
            strPrcCommand.Append("[ROLE_ID],[ROLE_NAME],[ROLE_TYPE],[ROLE_GROUP_ID]");
            strPrcCommand.Append(") VALUES (");
            strPrcCommand.Append("@ROLE_ID,@ROLE_NAME,@ROLE_TYPE,@ROLE_GROUP_ID)");
            // ROLE_ID and ROLE_GROUP_ID are sent as Int from string properties; a non-numeric
            // value fails at execution inside the try and returns false.
            SqlParameter[] parameters ={
					new SqlParameter("@ROLE_ID", SqlDbType.Int),
					new SqlParameter("@ROLE_NAME", SqlDbType.VarChar),
                    new SqlParameter("@ROLE_TYPE", SqlDbType.VarChar),
					new SqlParameter("@ROLE_GROUP_ID", SqlDbType.Int)
                    };
            parameters[0].Value = RoleId;
            parameters[1].Value = RoleName;
            parameters[2].Value = RoleType;
            parameters[3].Value = RoleGropId;
            try
            {
                SqlHelper.ExecSqlReInt(strPrcCommand.ToString(), parameters);
            }
            catch
            {
                // The exception is dropped without logging, so false is the only sign of failure.
                isDone = false;
            }
            return isDone;
        }
        public decimal InsertRoleVsSys()
        {
            StringBuilder strPrcCommand = new StringBuilder();
            strPrcCommand.Append("INSERT INTO [HEALTH].[COMM].[ROLES_VS_SYS] (");
            strPrcCommand.Append("[ROLE_ID],[SYS_ID]");
            strPrcCommand.Append(") VALUES (");
            strPrcCommand.Append("@ROLE_ID,@SYS_ID) ");
            // The SELECT runs in the same batch right after the insert, so @@IDENTITY returns the
            // identity value that this insert just created.
            strPrcCommand.Append("SELECT @@IDENTITY AS newIDValue");
            SqlParameter[] parameters ={
					new SqlParameter("@ROLE_ID", SqlDbType.Int),
					new SqlParameter("@SYS_ID", SqlDbType.Int)
                    };
            parameters[0].Value = RoleId;
            parameters[1].Value = SysId;
            decimal insertId = 0;
            try
            {
                // The new id is the first column of the first row of the first table.
                insertId = Convert.ToDecimal(SqlHelper.ExecSqlReDs(strPrcCommand.ToString(), parameters).Tables[0].Rows[0][0]);
            }
            catch(Exception e)
            {
                ErrorLog.AddErrorLog("1",e,"");
                // 0 stands for failure, since a successful insert returns the new identity
                // instead.
                insertId = 0;
            }
            return insertId;
        }
        public bool InsertRoleVsMenuList()
        {
            bool isDone = true;
            StringBuilder strPrcCommand = new StringBuilder();
            strPrcCommand.Append("INSERT INTO [HEALTH].[COMM].[ROLEVSMENU_VS_MENULIST] (");
            strPrcCommand.Append("[ROLEVSSYS_ID],[MENUCODE]");
            strPrcCommand.Append(") VALUES (");
            // @ROLE_ID fills ROLEVSSYS_ID and @SYS_ID fills MENUCODE, taken from RoleVsSysId and
            // MenuListCode below.
            strPrcCommand.Append("@ROLE_ID,@SYS_ID)");
            SqlParameter[] parameters ={
					new SqlParameter("@ROLE_ID", SqlDbType.Int),
					new SqlParameter("@SYS_ID", SqlDbType.Int)
                    };
            // Both are sent as Int, so RoleVsSysId and MenuListCode must hold numeric strings or
            // the call returns false.
            parameters[0].Value = RoleVsSysId;
            parameters[1].Value = MenuListCode;
            try
            {
                SqlHelper.ExecSqlReInt(strPrcCommand.ToString(), parameters);
            }
            catch
            {
                isDone = false;
            }
            return isDone;
        }
        #endregion

        #region UpdateMethod
        public bool updateRole()
        {
            StringBuilder strPrcCommand = new StringBuilder();
            strPrcCommand.Append("UPDATE  [HEALTH].[COMM].[ROLES] SET ");
            strPrcCommand.Append(" [ROLE_NAME]=@ROLE_NAME," );
            strPrcCommand.Append(" [ROLE_TYPE]=@ROLE_TYPE," );
            strPrcCommand.Append(" [ROLE_GROUP_ID]=@ROLE_GROUP_ID " );
            strPrcCommand.Append(" WHERE  ");
            strPrcCommand.Append("ROLE_ID=@ROLE_ID");
            SqlParameter[] parameters ={   
					                    new SqlParameter("@ROLE_ID", SqlDbType.Int),
					                    new SqlParameter("@ROLE_NAME", SqlDbType.VarChar),
                                        new SqlParameter("@ROLE_TYPE", SqlDbType.VarChar),
					                    new SqlParameter("@ROLE_GROUP_ID", SqlDbType.Int)
                                  }; 
            parameters[0].Value = RoleId;
            parameters[1].Value = RoleName;
            parameters[2].Value = RoleType;
            parameters[3].Value = RoleGropId;
            // The second statement moves one ROLES_VS_SYS link, chosen by RoleVsSysId, to the
            // system in RoleSysId.
            StringBuilder strPrcCommand2 = new StringBuilder();
            strPrcCommand2.Append("UPDATE  [HEALTH].[COMM].[ROLES_VS_SYS] SET ");
            strPrcCommand2.Append(" [SYS_ID]=@SYS_ID " );
            strPrcCommand2.Append(" WHERE  ");
            strPrcCommand2.Append("ROLE_SYS_ID=@ROLE_SYS_ID");
            SqlParameter[] parameters2 ={   
					                    new SqlParameter("@ROLE_SYS_ID", SqlDbType.Decimal),
					                    new SqlParameter("@SYS_ID", SqlDbType.Decimal)
                                  }; 
            // These values travel as Decimal, so RoleVsSysId and RoleSysId must parse as numbers.
            parameters2[0].Value = RoleVsSysId;
            parameters2[1].Value = RoleSysId;
            try
            {
                // The statements run in order; if the second throws, the result is false even
                // though the ROLES update has already run.
                SqlHelper.ExecSqlReInt(strPrcCommand.ToString(), parameters);
                SqlHelper.ExecSqlReInt(strPrcCommand2.ToString(), parameters2);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region DeleteMethod
        /// <summary>
        /// Removes only the ROLES row for RoleId; system and menu links have their own delete
        /// methods.
        /// </summary>
        public bool DeleteRole()
        {
            StringBuilder strPrcCommand = new StringBuilder();
            strPrcCommand.Append("DELETE  FROM [HEALTH].[COMM].[ROLES] ");
            strPrcCommand.Append(" WHERE  ");
            strPrcCommand.Append("ROLE_ID=@ROLE_ID");
            SqlParameter[] parameters ={   
					                    new SqlParameter("@ROLE_ID", SqlDbType.Int)
                                  }; 
            parameters[0].Value = RoleId;
            try
            {
                SqlHelper.ExecSqlReInt(strPrcCommand.ToString(), parameters);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Removes every system link of RoleId at once, not just one ROLE_SYS_ID.
        /// </summary>
        public bool DeleteRoleVsSys()
        {
            StringBuilder strPrcCommand = new StringBuilder();
            strPrcCommand.Append("DELETE  FROM [HEALTH].[COMM].[ROLES_VS_SYS] ");
            strPrcCommand.Append(" WHERE  ");
            strPrcCommand.Append("ROLE_ID=@ROLE_ID");
            SqlParameter[] parameters ={   
					                    new SqlParameter("@ROLE_ID", SqlDbType.Int)
                                  };
            parameters[0].Value = RoleId;
            try
            {
                SqlHelper.ExecSqlReInt(strPrcCommand.ToString(), parameters);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// The row is chosen by the argument, not by a property; inside this method, the
        /// parameter's name hides the RoleSysId property.
        /// </summary>
        public bool DeleteRoleSysVsMenuList(string RoleSysId)
        {
            StringBuilder strPrcCommand = new StringBuilder();
            strPrcCommand.Append("DELETE  FROM [HEALTH].[COMM].[ROLEVSMENU_VS_MENULIST] ");
            strPrcCommand.Append(" WHERE  ");
            strPrcCommand.Append("ROLEVSSYS_ID=@ROLEVSSYS_ID");
            SqlParameter[] parameters ={   
					                    new SqlParameter("@ROLEVSSYS_ID", SqlDbType.Int)
                                  };
            // Sent as Int, so the argument must be a numeric string or the method returns false.
            parameters[0].Value = RoleSysId;
            try
            {
                SqlHelper.ExecSqlReInt(strPrcCommand.ToString(), parameters);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
