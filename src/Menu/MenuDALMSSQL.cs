/*
 * Reads the whole HEALTH.BASE.ICARDCLASS table as a DataSet through MSSQLHelper, logging and
 * returning null if the query fails.
 */
using System;
using System.Linq;
using System.Text;
using ZYUtilTools;
using System.Data.SqlClient;
using System.Data;

namespace JALVOLOR.Menu
{
    public class MenuDALMSSQL : AbstractDALMSSQL, IMenuDAL
    {
        public MenuDALMSSQL()
        {
        }
        public MenuDALMSSQL(ITransfer transfer)
            : base(transfer)
        { }

        /// <summary>
        /// Returns a fresh instance over the given transfer, with no state copied from this one.
        /// </summary>
        public override IDAL Clone(ITransfer transfer)
        {
            return new MenuDALMSSQL(transfer);
        }

        public override object Clone()
        {
            return new MenuDALMSSQL();
        }
        /// <summary>
        /// 查询所有卡片
        /// </summary>
        /// <returns></returns>
        public DataSet SelectAllCard()
        {
            StringBuilder strSql = new StringBuilder();
            // Selects every row with no filter or ORDER BY, so callers must not rely on the row
            // order.
            strSql.Append("select ICARDCLASS_ID,ICARDCLASS_CODE,ICARDCLASS_NAME,CARDTYPE,DLLNAME,ISREAD,ISFLAG,NOTE from HEALTH.BASE.ICARDCLASS");
            MSSQLHelper helper = getHelper();
            try
            {
                DataSet ds = helper.ExecSqlReDs(strSql.ToString());
                return ds;
            }
            catch (Exception e)
            {
                // After the failure hook and logging, null is returned, so callers must null-check
                // the result before use.
                base.FailTran();
                ErrorLog.AddErrorLog("", e, "");
                return null;
            }
        }

    }
}
