/*
 * Holds the fields of one menu entry and loads a page's menu entries through MenuDAL.
 * GetMenuListByPageCode asks MenuDAL for a DataSet and turns each row of its first table into a
 * new QMenu. The column values are copied, and the requested page code is set on each entry. Rows
 * keep the order in which the DataSet returns them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORDATIXModel.BASE;
using ZYUtilTools;

namespace JALVOLOR.UserMange
{
    /// <summary>
    /// 菜单数据访问类
    /// </summary>
    public class QMenu
    {
        #region 属性
        /// <summary>
        /// 菜单代码
        /// </summary>
        public decimal MenuCode;
        /// <summary>
        /// 菜单标题
        /// </summary>
        public string MenuTitle;
        /// <summary>
        /// 菜单URL
        /// </summary>
        public string MenuUrl;
        /// <summary>
        /// 菜单打开方式
        /// </summary>
        public string MenuTarget;
        /// <summary>
        /// 父级菜单代码
        /// </summary>
        public decimal ParentMenu;
        /// <summary>
        /// 菜单排序
        /// </summary>
        public int OrderIndex;
        /// <summary>
        /// 模块代码
        /// </summary>
        public string PageCode;

        /// <summary>
        /// Every QMenu creates its own MenuDAL, including each entry built inside
        /// GetMenuListByPageCode.
        /// </summary>
        private MenuDAL menuDal = new MenuDAL();
        #endregion
        #region 构造函数
        /// <summary>
        /// 构线函数
        /// </summary>
        public QMenu()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="menuCode">菜单代码</param>
        /// <param name="menuTitle">菜单标题</param>
        /// <param name="menuUrl">菜单URL</param>
        /// <param name="menuTarget">菜单打开方式</param>
        /// <param name="parentMenu">父级菜单代码</param>
        /// <param name="orderIndex">菜单排序</param>
        /// <param name="pageCode">功能模块代码</param>
        public QMenu(decimal menuCode, string menuTitle, string menuUrl, string menuTarget, decimal parentMenu, int orderIndex, string pageCode)
        {
            MenuCode = menuCode;
            MenuTitle = menuTitle;
            MenuUrl = menuUrl;
            MenuTarget = menuTarget;
            ParentMenu = parentMenu;
            OrderIndex = orderIndex;
            PageCode = pageCode;
        }
        #endregion
        #region 方法
        #region 获取菜单列表
        /// <summary>
        /// 获取菜单列表
        /// </summary>
        /// <param name="pageCode">页面编码</param>
        /// <returns>菜单列表</returns>
        public List<QMenu> GetMenuListByPageCode(string pageCode)
        {
            List<QMenu> lstMenus = new List<QMenu>();
            // The DataSet must be non-null and contain at least one table. Otherwise the loop
            // condition below throws.
            DataSet dsMenus = menuDal.GetDsByPageCode(pageCode);
            // The index is advanced at the end of the body rather than in the loop header.
            for (int i = 0; i < dsMenus.Tables[0].Rows.Count; )
            {
                QMenu m = new QMenu();
                // Convert.ToDecimal and ToInt32 throw on DBNull. MENUCODE, PARENTMENU and
                // ORDERINDEX must therefore hold values, while null text columns become empty
                // strings.
                m.MenuCode = Convert.ToDecimal(dsMenus.Tables[0].Rows[i]["MENUCODE"]);
                m.MenuTitle = dsMenus.Tables[0].Rows[i]["MENUTITLE"].ToString();
                m.MenuUrl = dsMenus.Tables[0].Rows[i]["MENUURL"].ToString();
                m.MenuTarget = dsMenus.Tables[0].Rows[i]["MENUTARGET"].ToString();
                m.ParentMenu = Convert.ToDecimal(dsMenus.Tables[0].Rows[i]["PARENTMENU"]);
                m.OrderIndex = Convert.ToInt32(dsMenus.Tables[0].Rows[i]["ORDERINDEX"]);
                // PageCode comes from the argument, not from a column of the row.
                m.PageCode = pageCode;
                lstMenus.Add(m);
                i = i + 1;
            }
            return lstMenus;
        }
        #endregion
        #endregion
    }
}
