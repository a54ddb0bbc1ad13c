/*
 * Inserts or updates one row of [HEALTH].[COMM].[POPEDOM_ITEMS] from a Popedom. Both methods build
 * a fresh set of ten parameters through popedomParameters and pass the SQL to ExecSqlReInt with
 * the same "16" argument. The INSERT names every column, while the UPDATE takes its SET list from
 * popedomColumns and matches on POPEDOM_ITEM_ID.
 */
using System.Data;
using System.Data.SqlClient;
using DORDATIXModel;

namespace JALVOLOR.COMM
{
    /// <summary>
    /// 权限的插入和修改
    /// </summary>
    public partial class PopedomDALMSSQL
    {
        /// <summary>
        /// Holds the nine writable columns but not POPEDOM_ITEM_ID, which the UPDATE uses as its
        /// key. A new column must be added here, to the INSERT text and to popedomParameters, with
        /// the same parameter name in all three.
        /// </summary>
        private const string popedomColumns = "POPEDOM_NAME=@POPEDOM_NAME,SYSTEM_ID=@SYSTEM_ID,PARENT_ID=@PARENT_ID,POPEDOM_IMG=@POPEDOM_IMG,FLAG_INVALID=@FLAG_INVALID,POPEDOM_ACTION=@POPEDOM_ACTION,DHTMLX_TYPE=@DHTMLX_TYPE,POPEDOM_URL=@POPEDOM_URL,ORDER_NO=@ORDER_NO";

        /// <summary>
        /// 插入一个新的权限，POPEDOM_ITEM_ID由调用者给出
        /// </summary>
        public bool InsertPopedom(Popedom popedom)
        {
            string strSql = "INSERT INTO [HEALTH].[COMM].[POPEDOM_ITEMS] (POPEDOM_ITEM_ID,POPEDOM_NAME,SYSTEM_ID,PARENT_ID,POPEDOM_IMG,FLAG_INVALID,POPEDOM_ACTION,DHTMLX_TYPE,POPEDOM_URL,ORDER_NO) " +
                "VALUES (@POPEDOM_ITEM_ID,@POPEDOM_NAME,@SYSTEM_ID,@PARENT_ID,@POPEDOM_IMG,@FLAG_INVALID,@POPEDOM_ACTION,@DHTMLX_TYPE,@POPEDOM_URL,@ORDER_NO)";
            return ExecSqlReInt(strSql, popedomParameters(popedom), "16");
        }

        /// <summary>
        /// 按POPEDOM_ITEM_ID修改一个权限
        /// </summary>
        public bool UpdatePopedom(Popedom popedom)
        {
            string strSql = "UPDATE [HEALTH].[COMM].[POPEDOM_ITEMS] SET " + popedomColumns + " WHERE POPEDOM_ITEM_ID=@POPEDOM_ITEM_ID";
            return ExecSqlReInt(strSql, popedomParameters(popedom), "16");
        }

        private static SqlParameter[] popedomParameters(Popedom popedom)
        {
            // A new array is built on every call, so no SqlParameter is shared between two
            // commands. The VarChar parameters have no size set, so SqlClient takes the size from
            // the value.
            SqlParameter[] parameters = {
                                            new SqlParameter("@POPEDOM_ITEM_ID", SqlDbType.Decimal),
                                            new SqlParameter("@POPEDOM_NAME", SqlDbType.VarChar),
                                            new SqlParameter("@SYSTEM_ID", SqlDbType.Decimal),
                                            new SqlParameter("@PARENT_ID", SqlDbType.Decimal),
                                            new SqlParameter("@POPEDOM_IMG", SqlDbType.VarChar),
                                            new SqlParameter("@FLAG_INVALID", SqlDbType.Bit),
                                            new SqlParameter("@POPEDOM_ACTION", SqlDbType.VarChar),
                                            new SqlParameter("@DHTMLX_TYPE", SqlDbType.VarChar),
                                            new SqlParameter("@POPEDOM_URL", SqlDbType.VarChar),
                                            new SqlParameter("@ORDER_NO", SqlDbType.Int)
                                        };
            // Values go in by index, so their order must follow the array above. A null string
            // leaves its parameter without a value, which SqlClient does not send, so the
            // statement fails for that missing parameter.
            parameters[0].Value = popedom.PopedomItemId;
            parameters[1].Value = popedom.PopedomName;
            parameters[2].Value = popedom.SystemId;
            parameters[3].Value = popedom.ParentId;
            parameters[4].Value = popedom.PopedomImg;
            parameters[5].Value = popedom.IsInvalid;
            parameters[6].Value = popedom.PopedomAction;
            parameters[7].Value = popedom.DhtmlxType;
            parameters[8].Value = popedom.PopedomURL;
            parameters[9].Value = popedom.OrderNo;
            return parameters;
        }
    }
}
