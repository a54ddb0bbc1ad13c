/*
 * Reads and changes rows of the MENULIST table through one MSSQLHelper per instance, built from a
 * connection string decrypted from configuration. Each method opens that helper, runs one
 * parameterized statement and closes it, so concurrent calls on one instance would share and close
 * the same connection. The write methods each wrap their statement in their own transaction and
 * report success as a bool, while the read lets exceptions reach the caller.
 */
using System;
using System.Data;
using System.Collections.Generic;
using ZYUtilTools;
using System.Data.SqlClient;
using DORDATIXModel;

namespace JALVOLOR.UserMange
{
    /// <summary>
    /// 数据访问类:菜单表
    /// </summary>
    public class MenuDAL
    {
        #region 构造

        /// <summary>
        /// Read on every access: the AppSettings value under "HISDBStr" is passed through
        /// Encrypt.Decrypt, so the configuration must hold it in the form Decrypt accepts. The
        /// helper field below calls this when a MenuDAL is constructed, so a bad setting shows up
        /// at construction.
        /// </summary>
        private static string emrDBStr
        {
            get
            {
                return Encrypt.Decrypt(System.Configuration.ConfigurationManager.AppSettings["HISDBStr"]);
            }
        }

        /// <summary>
        /// 菜单
        /// </summary>
        private MSSQLHelper helper = new MSSQLHelper(emrDBStr);

        #endregion

        #region Public methods

        /// <summary>
        /// Returns every menu column for the page code; an exception from the query reaches the
        /// caller.
        /// </summary>
        public DataSet GetDsByPageCode(string pageCode)
        {
            DataSet ds = new DataSet();
            string sqlStr = @"SELECT * FROM [BRARIBEX].[BRARIBEX].[MENULIST] WHERE PAGECODE=@PAGECODE";
            SqlParameter[] paras = new SqlParameter[] 
                                       {
                                           new SqlParameter("@PAGECODE",SqlDbType.VarChar,50)
                                       };
            paras[0].Value = pageCode;
            // Open sits outside the try, so if opening fails nothing is closed. Once the helper is
            // open, the finally closes it whether the query succeeds or throws.
            helper.Open();
            try
            {
                ds = helper.ExecSqlReDs(sqlStr, paras);
            }
            finally
            {
                helper.Close();
            }

            return ds;
        }

        /// <summary>
        /// 菜单插入
        /// </summary>
        /// <param name="qMenu">菜单</param>
        /// <returns>成功与否</returns>
        public bool Insert(QMenu qMenu)
        {
            bool status = true;
            string sqlStr = @"INSERT INTO [BRARIBEX].[BRARIBEX].[MENULIST] (MENUTITLE,MENUURL,MENUTARGET,PARENTMENU,ORDERINDEX,PAGECODE) VALUES (@MENUTITLE,@MENUURL,@MENUTARGET,@PARENTMENU,@ORDERINDEX,@PAGECODE)";
            SqlParameter[] paras = new SqlParameter[] 
                                       {
                                           new SqlParameter("@MENUTITLE",SqlDbType.VarChar,50),
                                           new SqlParameter("@MENUURL",SqlDbType.VarChar,50),
                                           new SqlParameter("@MENUTARGET",SqlDbType.VarChar,50),
                                           new SqlParameter("@PARENTMENU",SqlDbType.Decimal,18),
                                           new SqlParameter("@ORDERINDEX",SqlDbType.Int),
                                           new SqlParameter("@PAGECODE",SqlDbType.VarChar,50),
                                       };
            // Values are copied from the QMenu in the same order as the parameter array above;
            // ParentMenu goes in as Decimal and OrderIndex as Int.
            paras[0].Value = qMenu.MenuTitle;
            paras[1].Value = qMenu.MenuUrl;
            paras[2].Value = qMenu.MenuTarget;
            paras[3].Value = qMenu.ParentMenu;
            paras[4].Value = qMenu.OrderIndex;
            paras[5].Value = qMenu.PageCode;
            // Open and BeginTran sit outside the try, so a failure there reaches the caller as an
            // exception instead of returning false.
            helper.Open();
            helper.BeginTran();
            int rows = 0;
            try
            {
                rows = helper.ExecSqlReInt(sqlStr, paras);
                // The commit runs only after the statement succeeds. An exception from either one
                // is caught, rolled back and turned into false.
                helper.CommitTran();
            }
            catch (Exception)
            {
                status = false;
                helper.RollbackTran();
            }
            // An insert that reports zero affected rows also counts as failure, even though its
            // transaction was committed.
            if (rows == 0)
            {
                status = false;
            }
            // Close is not in a finally, but the catch above handles exceptions from the
            // statement, so this line is still reached on those failures.
            helper.Close();

            return status;
        }

        /// <summary>
        /// 菜单修改
        /// </summary>
        /// <param name="qMenu">菜单</param>
        /// <returns>成功与否</returns>
        public bool Update(QMenu qMenu)
        {
            bool status = true;
            string sqlStr = @"UPDATE [BRARIBEX].[BRARIBEX].[MENULIST] SET MENUTITLE=@MENUTITLE,MENUURL=@MENUURL,MENUTARGET=@MENUTARGET,PARENTMENU=@PARENTMENU,ORDERINDEX=@ORDERINDEX,PAGECODE=@PAGECODE WHERE MENUCODE=@MENUCODE";
            SqlParameter[] paras = new SqlParameter[] 
                                       {
                                           new SqlParameter("@MENUTITLE",SqlDbType.VarChar,50),
                                           new SqlParameter("@MENUURL",SqlDbType.VarChar,50),
                                           new SqlParameter("@MENUTARGET",SqlDbType.VarChar,50),
                                           new SqlParameter("@PARENTMENU",SqlDbType.Decimal,18),
                                           new SqlParameter("@ORDERINDEX",SqlDbType.Int),
                                           new SqlParameter("@PAGECODE",SqlDbType.VarChar,50),
                                           new SqlParameter("@MENUCODE",SqlDbType.Decimal,18)
                                       };
            paras[0].Value = qMenu.MenuTitle;
            paras[1].Value = qMenu.MenuUrl;
            paras[2].Value = qMenu.MenuTarget;
            paras[3].Value = qMenu.ParentMenu;
            paras[4].Value = qMenu.OrderIndex;
            paras[5].Value = qMenu.PageCode;
            // MENUCODE picks the row to change, and every other column is overwritten with the
            // QMenu's values.
            paras[6].Value = qMenu.MenuCode;
            helper.Open();
            helper.BeginTran();
            int rows = 0;
            try
            {
                rows = helper.ExecSqlReInt(sqlStr, paras);
                helper.CommitTran();
            }
            catch (Exception)
            {
                status = false;
                helper.RollbackTran();
            }
            // A MENUCODE that matches no row returns false with nothing changed, the same result
            // as a failed statement.
            if (rows == 0)
            {
                status = false;
            }
            helper.Close();

            return status;
        }

        /// <summary>
        /// 菜单删除
        /// </summary>
        /// <param name="menuCode">菜单编码</param>
        /// <returns>成功与否</returns>
        public bool Delete(decimal menuCode)
        {
            bool status = true;
            string sqlStr = @"DELETE FROM [BRARIBEX].[BRARIBEX].[MENULIST] WHERE MENUCODE=@MENUCODE";
            SqlParameter[] paras = new SqlParameter[] 
                                       {
                                           new SqlParameter("@MENUCODE",SqlDbType.Decimal,18)
                                       };
            paras[0].Value = menuCode;
            helper.Open();
            helper.BeginTran();
            int rows = 0;
            try
            {
                rows = helper.ExecSqlReInt(sqlStr, paras);
                helper.CommitTran();
            }
            catch (Exception)
            {
                status = false;
                helper.RollbackTran();
            }
            if (rows == 0)
            {
                // The same zero-rows rule applies: deleting a code that does not exist returns
                // false.
                status = false;
            }
            helper.Close();

            return status;
        }

        /// <summary>
        /// 插入菜单
        /// </summary>
        /// <param name="qMenuList">菜单</param>
        /// <returns>成功与否</returns>
        public bool InsertMenuList(List<QMenu> qMenuList)
        {
            throw new DllNotFoundException();
        }

        #endregion
    }
}
