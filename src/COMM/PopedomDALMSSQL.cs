/*
 * Reads permission ("popedom") items from the COMM tables and AUTHORITY_VIEW of the HEALTH
 * database on SQL Server. The lookups by id and by role work MSSQLHelper directly, copy columns
 * into Popedom objects and close the reader themselves. After logging, they return null if
 * anything throws. The authority methods build parameterised queries, run them through the base
 * ExecSqlReDr and ExecSqlReDs wrappers, and turn a null result into an exception. Connection
 * handling follows the base class: a helper shared through the transfer stays open, and a private
 * one is closed after reading.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using DORDATIXModel;
using ZYUtilTools;
using System.Data;

namespace JALVOLOR.COMM
{
    public partial class PopedomDALMSSQL : AbstractDALMSSQL,IPopedomDAL
    {
        /// <summary>
        /// Builds an instance in non-transaction mode, so each query opens and closes its own
        /// helper.
        /// </summary>
        public PopedomDALMSSQL()
        {

        }
        /// <summary>
        /// Joins the given transfer, so queries share its helper and report failures to it.
        /// </summary>
        public PopedomDALMSSQL(ITransfer transfer)
            : base(transfer)
        { }

        /// <summary>
        /// When no row matches, the result is a new Popedom with default property values, not null.
        /// Null comes only from an exception, which is logged under id "19". The int id is sent as
        /// a Decimal parameter.
        /// </summary>
        public Popedom SelectPopedomById(int popedomid)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT  TOP 1 POPEDOM_ITEM_ID,POPEDOM_NAME,SYSTEM_ID,PARENT_ID,POPEDOM_IMG,FLAG_INVALID,POPEDOM_ACTION,DHTMLX_TYPE,POPEDOM_URL,ORDER_NO FROM  [HEALTH].[COMM].[POPEDOM_ITEMS] ");
            strSql.Append(" WHERE POPEDOM_ITEM_ID=@POPEDOM_ITEM_ID ");

            SqlParameter[] parameters ={
                                      new SqlParameter("@POPEDOM_ITEM_ID",SqlDbType.Decimal)
                                  };
            parameters[0].Value = popedomid;

            MSSQLHelper sqlHelper = getHelper();
            SqlDataReader sqlReader = null;
            Popedom popedom = new Popedom();
            try
            {
                sqlReader = sqlHelper.ExecSqlReDr(strSql.ToString(), parameters);
                // Only the first row is read; TOP 1 already limits the result to one row.
                if (sqlReader.Read())
                {
                    // Convert.ToDecimal, ToInt32 and ToBoolean throw on DBNull, so a NULL in a
                    // numeric or flag column ends in the catch and a null result. A NULL text
                    // column only becomes an empty string through ToString.
                    popedom.PopedomItemId = Convert.ToDecimal(sqlReader["POPEDOM_ITEM_ID"]);
                    popedom.PopedomName = sqlReader["POPEDOM_NAME"].ToString();
                    popedom.SystemId = Convert.ToDecimal(sqlReader["SYSTEM_ID"]);
                    popedom.ParentId = Convert.ToDecimal( sqlReader["PARENT_ID"]);
                    popedom.PopedomImg = sqlReader["POPEDOM_IMG"].ToString();
                    popedom.IsInvalid = Convert.ToBoolean(sqlReader["FLAG_INVALID"]);
                    popedom.PopedomAction = sqlReader["POPEDOM_ACTION"].ToString();
                    popedom.DhtmlxType = sqlReader["DHTMLX_TYPE"].ToString();
                    popedom.PopedomURL = sqlReader["POPEDOM_URL"].ToString();
                    popedom.OrderNo = Convert.ToInt32(sqlReader["ORDER_NO"]);
                }
                // The reader is closed before the helper; in transaction mode the helper is left
                // open for the transfer.
                sqlReader.Close();
                sqlReader.Dispose();
                if(!isTran)
                {
                   sqlHelper.Close();
                }
            }
            catch (Exception e)
            {
                // Marks the transfer failed so other work in the same unit can see it before the
                // null result is returned.
                FailTran();
                if (sqlReader != null && !sqlReader.IsClosed)
                {
                    sqlReader.Close();
                    sqlReader.Dispose();                  
                }
                ErrorLog.AddErrorLog("19", e,string.Empty);
                popedom = null;
            }
            return popedom;
        }

        /// <summary>
        /// 获取具体角色的权限列表
        /// </summary>
        /// <param name="roleid"></param>
        /// <param name="systemid"></param>
        /// <returns></returns>
        public IList<Popedom> SelectPopedom(int roleid,string systemid)
        {
            // Joins the role-to-system link, its permission link table and POPEDOM_ITEMS to list
            // the valid items of one role in one system. Rows are ordered by PARENT_ID then
            // ORDER_NO, so children of one parent come out together in display order. No rows
            // gives an empty list; an error gives null after logging under "17".
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT C.POPEDOM_ITEM_ID,C.POPEDOM_NAME,");
            strSql.Append("c.SYSTEM_ID,");
            strSql.Append("c.POPEDOM_IMG,");
            strSql.Append("c.PARENT_ID,");
            strSql.Append("c.POPEDOM_ACTION,");
            strSql.Append("c.DHTMLX_TYPE, ");
            strSql.Append("c.POPEDOM_URL ");

            strSql.Append("FROM  [HEALTH].[COMM].ROLES_VS_SYS  AS A,[HEALTH].[COMM].[ROLEVSSYS_VS_POPEDOM] AS B,[HEALTH].[COMM].[POPEDOM_ITEMS] AS C ");
            strSql.Append("WHERE ");
            strSql.Append("a.ROLE_ID=@ROLEID ");
            strSql.Append("AND a.SYS_ID=@SYSTEMID ");
            strSql.Append("AND c.FLAG_INVALID=0 ");
            // The joins are written as WHERE equalities over a comma-separated FROM list, so a
            // role-system link without permission rows contributes nothing.
            strSql.Append("AND a.ROLE_SYS_ID=b.ROLEVSSYS_ID ");
            strSql.Append("AND b.POPEDOM_ITEM_ID=c.POPEDOM_ITEM_ID ");
            strSql.Append("ORDER BY c.PARENT_ID,c.ORDER_NO ");

            SqlParameter[] parameters = {
                                            new SqlParameter("@ROLEID", SqlDbType.Decimal),
                                            new SqlParameter("@SYSTEMID", SqlDbType.VarChar)
                                        };
            parameters[0].Value = roleid;
            parameters[1].Value = systemid;
            MSSQLHelper sqlHelper = getHelper();
            SqlDataReader sqlReader = null;
            IList<Popedom> list = new List<Popedom>();

            try
            {
                sqlReader = sqlHelper.ExecSqlReDr(strSql.ToString(), parameters);
                while (sqlReader.Read())
                {
                    Popedom popedom = new Popedom();
                    // Going through ToString first turns a NULL into "", and Convert.ToDecimal("")
                    // throws FormatException, which makes the whole call return null. FLAG_INVALID
                    // and ORDER_NO are not read here, so those properties keep their defaults.
                    popedom.PopedomItemId = Convert.ToDecimal(sqlReader["POPEDOM_ITEM_ID"].ToString());
                    popedom.PopedomName = sqlReader["POPEDOM_NAME"].ToString();
                    popedom.SystemId = Convert.ToDecimal(sqlReader["SYSTEM_ID"].ToString());
                    popedom.ParentId = Convert.ToDecimal(sqlReader["PARENT_ID"].ToString());
                    popedom.PopedomImg = sqlReader["POPEDOM_IMG"].ToString();
                    popedom.PopedomAction = sqlReader["POPEDOM_ACTION"].ToString();
                    popedom.DhtmlxType = sqlReader["DHTMLX_TYPE"].ToString();
                    popedom.PopedomURL = sqlReader["POPEDOM_URL"].ToString();
                    list.Add(popedom);
                }
                sqlReader.Close();
                sqlReader.Dispose();
                if (!isTran)
                {
                    sqlHelper.Close();
                }
            }
            catch (Exception e)
            {
                FailTran();
                if (sqlReader != null && !sqlReader.IsClosed)
                {
                    sqlReader.Close();
                    sqlReader.Dispose();
                }
                ErrorLog.AddErrorLog("17", e, string.Empty);
                // One bad row discards the rows already read; the caller gets null, not a partial
                // list.
                list = null;
            }

            return list;
        }

        /// <summary>
        /// 获取快捷菜单（带条件）
        /// </summary>
        /// <param name="roleid"></param>
        /// <param name="systemid"></param>
        /// <returns></returns>
        public IList<Popedom> SelectFastPopedom(int roleid, string systemid)
        {
            // Same query and mapping as SelectPopedom, except that only items with FLAG_FASTMENU=1
            // are kept. Failures are logged under "18".
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT C.POPEDOM_ITEM_ID,C.POPEDOM_NAME,");
            strSql.Append("C.SYSTEM_ID,");
            strSql.Append("C.POPEDOM_IMG,");
            strSql.Append("C.PARENT_ID,");
            strSql.Append("C.POPEDOM_ACTION,");
            strSql.Append("C.DHTMLX_TYPE, ");
            strSql.Append("C.POPEDOM_URL ");

            strSql.Append("FROM  [HEALTH].[COMM].ROLES_VS_SYS  AS A, [HEALTH].[COMM].[ROLEVSSYS_VS_POPEDOM] AS B,[HEALTH].[COMM].POPEDOM_ITEMS AS C ");
            // This quick-menu filter is the only condition that differs from SelectPopedom.
            strSql.Append("WHERE C.FLAG_FASTMENU=1 AND ");
            strSql.Append("A.ROLE_ID=@ROLEID ");
            strSql.Append("AND A.SYS_ID=@SYSTEMID ");
            strSql.Append("AND C.FLAG_INVALID=0 ");
            strSql.Append("AND A.ROLE_SYS_ID=B.ROLEVSSYS_ID ");
            strSql.Append("AND B.POPEDOM_ITEM_ID=C.POPEDOM_ITEM_ID ");
            strSql.Append("ORDER BY C.PARENT_ID,C.ORDER_NO ");

            SqlParameter[] parameters = {
                                            new SqlParameter("@ROLEID", SqlDbType.Decimal),
                                            new SqlParameter("@SYSTEMID", SqlDbType.VarChar)
                                        };
            parameters[0].Value = roleid;
            parameters[1].Value = systemid;
            MSSQLHelper sqlHelper = getHelper();
            SqlDataReader sqlReader = null;
            IList<Popedom> list = new List<Popedom>();

            try
            {
                sqlReader = sqlHelper.ExecSqlReDr(strSql.ToString(), parameters);
                while (sqlReader.Read())
                {
                    Popedom popedom = new Popedom();
                    popedom.PopedomItemId = Convert.ToDecimal(sqlReader["POPEDOM_ITEM_ID"].ToString());
                    popedom.PopedomName = sqlReader["POPEDOM_NAME"].ToString();
                    popedom.SystemId = Convert.ToDecimal(sqlReader["SYSTEM_ID"].ToString());
                    popedom.ParentId = Convert.ToDecimal(sqlReader["PARENT_ID"].ToString());
                    popedom.PopedomImg = sqlReader["POPEDOM_IMG"].ToString();
                    popedom.PopedomAction = sqlReader["POPEDOM_ACTION"].ToString();
                    popedom.DhtmlxType = sqlReader["DHTMLX_TYPE"].ToString();
                    popedom.PopedomURL = sqlReader["POPEDOM_URL"].ToString();
                    list.Add(popedom);
                }
                sqlReader.Close();
                sqlReader.Dispose();
                if (!isTran)
                {
                    sqlHelper.Close();
                }
            }
            catch (Exception e)
            {
                FailTran();
                if (sqlReader != null && !sqlReader.IsClosed)
                {
                    sqlReader.Close();
                    sqlReader.Dispose();                    
                }
                ErrorLog.AddErrorLog("18", e, string.Empty);
                list = null;
            }

            return list;
        }
        #region ICloneable 成员

        /// <summary>
        /// Binds the new instance to the given transfer; the factory calls this when the caller
        /// supplies one.
        /// </summary>
        public override IDAL Clone(ITransfer transfer)
        {
            return new PopedomDALMSSQL(transfer);
        }

        /// <summary>
        /// Unbound instance that manages its own connection for each query.
        /// </summary>
        public override object Clone()
        {
            return new PopedomDALMSSQL();
        }

        #endregion

        #region IPopedomDAL 成员


        /// <summary>
        /// 根据指定权限列表获取用户拥有的权限列表
        /// </summary>
        /// <param name="userSysId"></param>
        /// <param name="popedomIdArray"></param>
        /// <returns></returns>
        public decimal[] SelectAuthorityByIds(string userSysId, decimal[] popedomIdArray)
        {
            // Makes one Decimal parameter per id and puts their names into an IN list. For
            // example, ids {3, 7} give "IN (@POPEDOM_ID0,@POPEDOM_ID1)" plus @USER_SYS_ID. A null
            // or empty array gives "IN ()", which SQL Server rejects, so the base returns null and
            // this method throws.
            List<SqlParameter> parames = new List<SqlParameter>();
            SqlParameter userParam = new SqlParameter("@USER_SYS_ID", SqlDbType.VarChar);
            userParam.Value = userSysId;
            parames.Add(userParam);

            List<string> idNames = new List<string>();
            if (popedomIdArray != null)
            {
                for (int i = 0; i < popedomIdArray.Length; i++)
                {
                    string idName = "@POPEDOM_ID" + i;
                    SqlParameter idParam = new SqlParameter(idName, SqlDbType.Decimal);
                    idParam.Value = popedomIdArray[i];
                    parames.Add(idParam);
                    idNames.Add(idName);
                }
            }

            string strIds = string.Join(",", idNames.ToArray());

            string strSQL = "SELECT POPEDOM_ITEM_ID FROM COMM.AUTHORITY_VIEW WHERE USER_SYS_ID = @USER_SYS_ID " +
                "AND FLAG_INVALID = 0 AND POPEDOM_ITEM_ID IN (" + strIds + ")";

            // The base returns null for a logged failure and for zero rows alike, so a user who
            // holds none of the requested items also reaches the exception below, not an empty
            // array.
            SqlDataReader reader = ExecSqlReDr(strSQL, parames.ToArray(), string.Empty);

            if (reader == null)
            {
                throw new Exception("获取权限时出错!");
            }

            // 16 is only the initial capacity; the list grows as rows are read.
            List<decimal> intAuthorityId = new List<decimal>(16);

            while (reader.Read())
            {
                intAuthorityId.Add(Convert.ToDecimal(reader["POPEDOM_ITEM_ID"]));
            }
            reader.Close();

            return intAuthorityId.ToArray();
        }

        /// <summary>
        /// 根据条件选择权限
        /// </summary>
        /// <param name="userSysId"></param>
        /// <param name="systemId"></param>
        /// <param name="isMenu"></param>
        /// <param name="isButton"></param>
        /// <returns></returns>
        public decimal[] SelectAuthorityWithCondtions(string userSysId, decimal systemId, bool isButton, bool isMenu)
        {
            // FLAG_MENU and FLAG_BUTTON must equal the given flags exactly. For example,
            // isButton=false and isMenu=true keep only rows that are menus and not buttons. The
            // signature puts isButton before isMenu, so positional callers must keep that order.
            string strSQL = "SELECT POPEDOM_ITEM_ID FROM COMM.AUTHORITY_VIEW WHERE USER_SYS_ID = @USER_SYS_ID " +
                "AND FLAG_INVALID = 0 AND SYSTEM_ID = @SYSTEM_ID AND FLAG_MENU = @ISMENU AND FLAG_BUTTON = @ISBUTTON ";

            SqlParameter[] parames = 
            {
                new SqlParameter("@USER_SYS_ID", SqlDbType.VarChar), 
                new SqlParameter("@SYSTEM_ID", SqlDbType.Decimal), 
                new SqlParameter("@ISMENU", SqlDbType.Bit),
                new SqlParameter("@ISBUTTON", SqlDbType.Bit)
            };

            parames[0].Value = userSysId;
            parames[1].Value = systemId;
            // Each bool travels as a Bit parameter, matching the flag columns compared in the
            // query.
            parames[2].Value = isMenu;
            parames[3].Value = isButton;

            // As in SelectAuthorityByIds, zero matching rows gives null here and so throws, the
            // same as a database error.
            SqlDataReader reader = ExecSqlReDr(strSQL, parames, string.Empty);

            if (reader == null)
            {
                throw new Exception("获取权限时出错!");
            }

            List<decimal> intAuthorityId = new List<decimal>(16); 

            while (reader.Read())
            {
                intAuthorityId.Add(Convert.ToDecimal(reader["POPEDOM_ITEM_ID"]));
            }
            reader.Close();

            return intAuthorityId.ToArray();
        }

        /// <summary>
        /// 根据父级权限获取子权限DATASET
        /// </summary>
        /// <param name="userSysId"></param>
        /// <param name="systemId"></param>
        /// <param name="parantValue"></param>
        /// <returns></returns>
        public DataSet SelectAuthorityWithCondtions(string userSysId, decimal systemId,int parantValue)
        {
            // The filter keeps rows whose integer PARENT_ID has every bit of parantValue set. With
            // parantValue 4 (binary 100), parents 4, 5, 6 and 12 pass, while 3 and 8 fail.
            // parantValue 0 lets every row through. Unlike the other authority queries, this one
            // has no FLAG_INVALID condition.
            string strSQL = "SELECT POPEDOM_ITEM_ID,POPEDOM_NAME,MEMO,POPEDOM_IMG FROM "+
                            "[HEALTH].[COMM].[AUTHORITY_VIEW] WHERE USER_SYS_ID = @USER_SYS_ID " +
                            "AND SYSTEM_ID = @SYSTEM_ID AND CAST(PARENT_ID AS INT) & @PARENT_VALUE = @PARENT_VALUE ";

            SqlParameter[] parames = 
            {
                new SqlParameter("@USER_SYS_ID", SqlDbType.VarChar),
                new SqlParameter("@SYSTEM_ID", SqlDbType.Decimal),
                new SqlParameter("@PARENT_VALUE", SqlDbType.Int)
            };

            parames[0].Value = userSysId;
            parames[1].Value = systemId;
            parames[2].Value = parantValue;

            // The base returns null here after a logged failure; this method turns that into an
            // exception.
            DataSet ds = ExecSqlReDs(strSQL, parames, string.Empty);

            if (ds == null)
            {
                throw new Exception("获取权限时出错!");
            }

            return ds;
        }
        #endregion
    }
}
