/*
 * Builds HTML menu fragments from the menu tables. Each method runs one parameterised query for
 * the children of a parent menu, appends one list item per row, and returns the markup, or an
 * empty string after logging and FailTran if the query fails. Two of the methods keep only the
 * items granted to the current role and system, whose ids are read from the request cookies
 * "RoleId" and "SysId", so they need a live HttpContext. Row values are appended to the markup as
 * stored, and the helper is closed only when no transaction is open.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using ZYUtilTools;
using System.Web;

namespace JALVOLOR.COMM
{
    public class MenuListMSSQLDAL : AbstractDALMSSQL, IMenuListDAL
    {
        public MenuListMSSQLDAL()
            : base()
        {
        }

        public MenuListMSSQLDAL(ZYUtilTools.ITransfer transfer)
            : base(transfer)
        {
        }

        /// <summary>
        /// Lists the Menu rows whose PID equals MenuId as links of the form MenuURL?ID. For
        /// example, URL "a.aspx", ID 5 and name "Home" give "&lt;li&gt;&lt;a
        /// href='a.aspx?5'&gt;Home&lt;/a&gt;&lt;/li&gt;". No rows gives "&lt;ul&gt;&lt;/ul&gt;".
        /// </summary>
        public string SelectLeftMenuByIdBK(string MenuId)
        {
            StringBuilder sbr = new StringBuilder();
            sbr.Append("SELECT ID,MenuName,MenuURL FROM Menu WHERE PID=@MenuId");

            StringBuilder sbrHtml = new StringBuilder();
            sbrHtml.Append("<ul>");

            SqlParameter[] parameters = { new SqlParameter("@MenuId", SqlDbType.Decimal, 9) };

            // Convert.ToInt32 runs outside the try, so a non-numeric MenuId throws instead of
            // returning "".
            parameters[0].Value = Convert.ToInt32(MenuId);
            MSSQLHelper helper = this.getHelper();

            try
            {
                DataView dv = helper.ExecSqlReDs(sbr.ToString(), parameters).Tables[0].DefaultView;
                foreach (DataRowView drv in dv)
                {
                    sbrHtml.Append("<li><a href='");
                    sbrHtml.Append(drv["MenuURL"].ToString() + "?");
                    sbrHtml.Append(drv["ID"].ToString());
                    sbrHtml.Append("'>");
                    sbrHtml.Append(drv["MenuName"].ToString());
                    sbrHtml.Append("</a></li>");
                }
                sbrHtml.Append("</ul>");
                return sbrHtml.ToString();
            }
            catch (Exception e) 
            {
                ErrorLog.AddErrorLog("110", e, "");
                base.FailTran();
                return "";
            }
            finally
            {
                if (!this.isTran)
                {
                    helper.Close();
                }
            }
        }

        /// <summary>
        /// 根据菜单编码获取其所有子菜单
        /// </summary>
        /// <param name="MenuId"></param>
        /// <returns></returns>
        public string SelectLeftMenuById(string MenuId,string BaseUrl,string ItemUrl)
        {
            StringBuilder sbr = new StringBuilder();
            sbr.Append("SELECT [MENUCODE],[MENUTITLE],[MENUURL],[MENUTARGET],[PARENTMENU],[ORDERINDEX],[PAGECODE] FROM [HEALTH].[COMM].[MENULIST] WHERE PARENTMENU=@MenuId ");
            sbr.Append("AND MENUCODE IN (");
            // The nested queries keep a menu only if its MENUCODE is linked, through
            // ROLEVSMENU_VS_MENULIST, to a ROLES_VS_SYS row that matches both the role and the
            // system. Results follow ORDERINDEX.
            sbr.Append("SELECT [MENUCODE]  FROM [HEALTH].[COMM].[ROLEVSMENU_VS_MENULIST] WHERE ROLEVSSYS_ID IN (SELECT ROLE_SYS_ID FROM [HEALTH].[COMM].[ROLES_VS_SYS] WHERE ROLE_ID=@RoleId AND SYS_ID=@SysId ");
            sbr.Append("");
            sbr.Append("))  ORDER BY ORDERINDEX");

            MSSQLHelper helper = this.getHelper();
            StringBuilder sbrHtml = new StringBuilder();
            sbrHtml.Append("<TABLE class=alpha><TBODY><TR><TD class=menu id=menubar vAlign=top>");
            SqlParameter[] parameters = { new SqlParameter("@MenuId", SqlDbType.Decimal, 9), new SqlParameter("@RoleId", SqlDbType.Int),
                                          new SqlParameter("@SysId", SqlDbType.Decimal, 7) };
            
            parameters[0].Value = Convert.ToInt32(MenuId);
            // Both cookies are read before the try, so a missing RoleId or SysId cookie, or a
            // non-numeric value, throws to the caller rather than producing "".
            parameters[1].Value = Convert.ToInt32(HttpContext.Current.Request.Cookies["RoleId"].Value);
            parameters[2].Value = Convert.ToDecimal(HttpContext.Current.Request.Cookies["SysId"].Value);
            try
            {
                DataTable dt = helper.ExecSqlReDs(sbr.ToString(), parameters).Tables[0];
                foreach (DataRow dr in dt.Rows)
                {
                    sbrHtml.Append("<LI><A href=\"");
                    sbrHtml.Append(dr["MENUURL"].ToString());
                    // MENUURL is joined to the parameter with '&', not '?', so the link is only a
                    // valid query when the stored URL already has one. For example, "p.aspx?x=1"
                    // with BaseUrl "7" gives href "p.aspx?x=1&userSysId=7", opened in the target
                    // named main.
                    sbrHtml.Append("&userSysId=");
                    sbrHtml.Append(BaseUrl);
                    sbrHtml.Append("\" target=\"main\">");
                    sbrHtml.Append(dr["MENUTITLE"].ToString());
                    sbrHtml.Append("</A></LI>");
                }
                // Items are written straight into the cell, and the table is closed even when no
                // rows came back.
                sbrHtml.Append("</TD></TR></TBODY></TABLE>");
                return sbrHtml.ToString();
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog("", e, "");
                base.FailTran();
                return "";
            }
            finally
            {
                if (!this.isTran)
                {
                    helper.Close();
                }
            }
        }

        public string SelectLeftMenuById2(string MenuId, string BaseUrl, string ItemUrl)
        {
            StringBuilder sbr = new StringBuilder();
            sbr.Append("SELECT [MENUCODE],[MENUTITLE],[MENUURL],[MENUTARGET],[PARENTMENU],[ORDERINDEX],[PAGECODE] FROM [HEALTH].[COMM].[MENULIST] WHERE PARENTMENU=@MenuId ");
            sbr.Append("AND MENUCODE IN (");
            // In this variant, permission comes from ROLEVSSYS_VS_POPEDOM, whose POPEDOM_ITEM_ID
            // values are matched against MENUCODE, still restricted to the role and system pair
            // from the cookies.
            sbr.Append("SELECT [POPEDOM_ITEM_ID] FROM [HEALTH].[COMM].[ROLEVSSYS_VS_POPEDOM] WHERE ROLEVSSYS_ID IN (");
            sbr.Append("SELECT [ROLE_SYS_ID] FROM [HEALTH].[COMM].[ROLES_VS_SYS] WHERE  ROLE_ID=@RoleId AND SYS_ID=@SysId");
            sbr.Append("))  ORDER BY ORDERINDEX");

            MSSQLHelper helper = this.getHelper();
            StringBuilder sbrHtml = new StringBuilder();
            sbrHtml.Append("<ul class=\"subMenuSelect\">");
            SqlParameter[] parameters = { new SqlParameter("@MenuId", SqlDbType.Decimal, 9), new SqlParameter("@RoleId", SqlDbType.Int),
                                          new SqlParameter("@SysId", SqlDbType.Decimal, 7) };

            parameters[0].Value = Convert.ToInt32(MenuId);
            parameters[1].Value = Convert.ToInt32(HttpContext.Current.Request.Cookies["RoleId"].Value);
            parameters[2].Value = Convert.ToDecimal(HttpContext.Current.Request.Cookies["SysId"].Value);
            try
            {
                DataView dv = helper.ExecSqlReDs(sbr.ToString(), parameters).Tables[0].DefaultView;
                foreach (DataRowView drv in dv)
                {
                    sbrHtml.Append("<li><a href='");
                    // Links take the form MENUURL?ID=MENUCODE, for example "m.aspx?ID=12", inside
                    // a ul with class subMenuSelect.
                    sbrHtml.Append(drv["MENUURL"].ToString() + "?ID=");
                    sbrHtml.Append(drv["MENUCODE"].ToString());
                    sbrHtml.Append("' target='main'>");
                    sbrHtml.Append(drv["MENUTITLE"].ToString());
                    sbrHtml.Append("</a></li>");
                }
                sbrHtml.Append("</ul>");
                return sbrHtml.ToString();
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog("", e, "");
                base.FailTran();
                return "";
            }
            finally
            {
                if (!this.isTran)
                {
                    helper.Close();
                }
            }
        }

        #region IDAL 成员

        /// <summary>
        /// Returns a new instance bound to the given transfer; the parameterless Clone returns one
        /// built without a transfer.
        /// </summary>
        public override IDAL Clone(ZYUtilTools.ITransfer transfer)
        {
            return new MenuListMSSQLDAL(transfer);
        }

        public override object Clone()
        {
            return new MenuListMSSQLDAL();
        }

        #endregion
    }
}
