/*
 * Reads permission items from the POPEDOM_ITEMS table as DataSets. One query returns the root
 * items of a system and the other returns the direct children of one item, so a caller can walk
 * the tree one level at a time. Both methods follow the same pattern: parameterised SQL run
 * through the helper from getHelper, FailTran and logging on any query error followed by a null
 * return, and a finally block that closes the helper only when the object is not inside a
 * transaction, so a shared transactional connection stays open for later calls.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using ZYUtilTools;

namespace JALVOLOR.COMM
{
    /// <summary>
    /// Implements IHealthDomainDAL on top of the shared MSSQL DAL base, whose helper, transaction
    /// flag and FailTran every query here relies on.
    /// </summary>
    public class HealthDomainDALMSSQL : AbstractDALMSSQL, JALVOLOR.COMM.IHealthDomainDAL
    {
        #region 构造函数
        public HealthDomainDALMSSQL()
            : base()
        { }

        public HealthDomainDALMSSQL(ZYUtilTools.ITransfer transfer) : base(transfer) { }

        #endregion


        #region IDAL 成员

        /// <summary>
        /// Returns a new instance bound to the given transfer; the parameterless Clone below
        /// returns one built without a transfer.
        /// </summary>
        public override IDAL Clone(ZYUtilTools.ITransfer transfer)
        {
            return new HealthDomainDALMSSQL(transfer);
        }

        public override object Clone()
        {
            return new HealthDomainDALMSSQL();
        }

        #endregion


        #region IHealthDomainDAL 成员

        public System.Data.DataSet SelectMainDomainBySysId(string SysId)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT [POPEDOM_ITEM_ID],[POPEDOM_NAME],[SYSTEM_ID],[PARENT_ID],[POPEDOM_IMG],");
            sql.Append("[POPEDOM_ACTION],[DHTMLX_TYPE],[POPEDOM_URL],[FLAG_FASTMENU]");
            // PARENT_ID=0 marks the root level; to descend, pass a returned POPEDOM_ITEM_ID to
            // SelectSubDomainByParentId.
            sql.Append("FROM [HEALTH].[COMM].[POPEDOM_ITEMS] WHERE SYSTEM_ID=@SysId AND PARENT_ID=0");
            SqlParameter[] parameters = { new SqlParameter("@SysId", SqlDbType.VarChar) };
            
            parameters[0].Value = SysId;
            MSSQLHelper helper = this.getHelper();
            try
            {
                return helper.ExecSqlReDs(sql.ToString(), parameters);
            }
            catch (Exception e)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("", e, "");
                return null;
            }
            finally
            {
                // Inside a transaction the helper is left open so later calls in the same
                // transaction can keep using its connection.
                if (!this.isTran)
                {
                    helper.Close();
                }
            }
        }

        public System.Data.DataSet SelectSubDomainByParentId(string ParentId)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT [POPEDOM_ITEM_ID],[POPEDOM_NAME],[SYSTEM_ID],[PARENT_ID],[POPEDOM_IMG],");
            sql.Append("[POPEDOM_ACTION],[DHTMLX_TYPE],[POPEDOM_URL],[FLAG_FASTMENU]");
            sql.Append("FROM [HEALTH].[COMM].[POPEDOM_ITEMS] WHERE  PARENT_ID=@ParentId");
            SqlParameter[] parameters = { new SqlParameter("@ParentId", SqlDbType.Decimal, 18) };            
            // The conversion runs before the try, so a non-numeric ParentId throws FormatException
            // to the caller instead of returning null; a null ParentId converts to 0 and yields
            // the root items of every system.
            parameters[0].Value = Convert.ToDecimal(ParentId);
            MSSQLHelper helper = this.getHelper();
            try
            {
                return helper.ExecSqlReDs(sql.ToString(), parameters);
            }
            catch (Exception e)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("", e, "");
                return null;
            }
            finally
            {
                if (!this.isTran)
                {
                    helper.Close();
                }
            }
        }

        #endregion
    }
}
