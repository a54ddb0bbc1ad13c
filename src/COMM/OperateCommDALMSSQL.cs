/*
 * Soft-deletes rows in a caller-named table by setting ISFLAG to 1 where a caller-named key column
 * equals a decimal value, and reports whether any row changed. Both names are bracket-quoted by a
 * private QuoteName with the same rules as the one in HealthDomainDALMSSQL.
 */
using System;
using ZYUtilTools ;
using System.Data.SqlClient;
using System.Text;

namespace JALVOLOR.COMM
{
	/// <summary>
	/// OperateCommDALMSSQL
	/// </summary>
	public class OperateCommDALMSSQL:AbstractDALMSSQL,IOperateCommDAL
	{
		#region 构造及克隆
		public OperateCommDALMSSQL(){}		
		public OperateCommDALMSSQL(  ITransfer transfer ):base(transfer)
		{}
		#endregion
		
		#region 克隆

		/// <summary>
		///克隆对象 Clone 
		/// </summary>
		public override IDAL Clone(ITransfer transfer)
		{
			return new OperateCommDALMSSQL(transfer);
		}

		/// <summary>
		///克隆对象 Clone 
		/// </summary>
		public override Object Clone() 
		{
			return new OperateCommDALMSSQL();
		}
		#endregion

		#region 方法组

        public bool DeleteInfo(string KeyName, string TableName, decimal KeyValue)
        {
            StringBuilder sb = new StringBuilder();
            // Rows are marked rather than removed. For TableName "BASE.T", KeyName "ID" and
            // KeyValue 5 the text becomes "UPDATE [BASE].[T] SET ISFLAG=1  WHERE [ID]=5".
            sb.Append("UPDATE " + QuoteName(TableName) + " SET ISFLAG=1 ");
            sb.Append(" WHERE " + QuoteName(KeyName) + "=" + KeyValue);
            MSSQLHelper helper = getHelper();

            try
            {
                int i = helper.ExecSqlReInt(sb.ToString());
                // True means at least one row was updated. A key that matches nothing returns
                // false, the same as a failure.
                return i > 0;
            }
            catch (Exception e1)
            {
                this.FailTran(); 
                ErrorLog.AddErrorLog("", e1, "");
                return false;
            }
            finally
            {
                // Runs after either return and closes the helper only outside a transaction.
                if (!isTran)
                {
                    helper.Close();
                }
            }
        }

        private static string QuoteName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            string[] parts = name.Split('.');
            for (int k = 0; k < parts.Length; k++)
            {
                string p = parts[k].Trim();
                if (p.Length >= 2 && p.StartsWith("[") && p.EndsWith("]"))
                {
                    p = p.Substring(1, p.Length - 2).Replace("]]", "]");
                }
                parts[k] = p.Length == 0 ? "" : "[" + p.Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }


		#endregion
	}
}
