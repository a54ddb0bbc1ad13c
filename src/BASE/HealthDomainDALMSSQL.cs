/*
 * Reads health-domain module rows from the HEALTH database: the child modules of a parent, the
 * modules that carry a link, the modules that name a table, and how many rows one record has in a
 * given table. Each query gets a helper from the base class and runs inside a try. On failure it
 * calls FailTran, logs the exception and returns null, "" or 0 instead of throwing. The helper is
 * closed only when isTran is false. Table names supplied by callers pass through QuoteName before
 * they are joined into SQL.
 */
using System;
using System.Data;
using System.Text;
using ZYUtilTools;
using System.Data.SqlClient;
namespace JALVOLOR.BASE
{
    /// <summary>
    /// 数据访问类:HealthDomainDALMSSQL
    /// </summary>
    public class HealthDomainDALMSSQL : AbstractDALMSSQL, IHealthDomainDAL
    {
         public HealthDomainDALMSSQL()
		{}
		 public HealthDomainDALMSSQL(ITransfer transfer ):base(transfer)
		{}




        /// <summary>
        ///克隆对象 Clone 
        /// </summary>
		public override IDAL Clone(ITransfer transfer)
		{
			// Builds a fresh instance bound to the given transfer instead of copying this one, so
			// no state carries over.
			return new HealthDomainDALMSSQL(transfer);
		}
         /**/
        /// <summary>
        ///克隆对象 Clone 
        /// </summary>
		public override Object Clone()
		{
			return new HealthDomainDALMSSQL();
		}
        /// <summary>
        /// 根据父ID查询下一级健康模块
        /// </summary>
        /// <param name="prentId"></param>
        /// <returns></returns>
        public DataSet selectHealthDomMainByPrentId(decimal prentId)
        {           
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT   HDOMAIN_ID,HDOMAIN_URL,IS_FLAG,HDOMAIN_PARAM,HDOMAIN_NAME,IS_VISIBLE,HDOMAIN_ID,HDOMAIN_TYPE,PRE_HDOMAIN_ID,HDOMAIN_CODE FROM [HEALTH].[BASE].[HEALTHDOMAIN] ");
            // Only rows under the given parent that are unflagged (IS_FLAG=0) and visible
            // (IS_VISIBLE=1) are returned.
            sb.Append(" WHERE PRE_HDOMAIN_ID=@PRE_HDOMAIN_ID and IS_FLAG=0 and IS_VISIBLE=1");
            SqlParameter[] paras = new SqlParameter[]
                                       {
                                           new SqlParameter("@PRE_HDOMAIN_ID",SqlDbType.Decimal),
                                       };
            paras[0].Value = prentId;
            MSSQLHelper helper = getHelper();
            DataSet ds;
            try
            {
                ds = helper.ExecSqlReDs(sb.ToString(), paras);
            }
            catch (Exception e1)
            {
                // The exception is swallowed: the transaction is marked failed, the error is
                // logged and null is returned, so callers must check for null before reading
                // Tables[0].
                this.FailTran();
                ErrorLog.AddErrorLog("", e1, "");
                if (!this.isTran)
                {
                    helper.Close();
                }
                return null;
            }
            if (!this.isTran )
            {
                helper.Close();                       
            }
            return ds;
        }
        /// <summary>
        /// 查询所有带链接的健康模块
        /// </summary>
        /// <param name="HrCode"></param>
        /// <returns></returns>
        public DataSet selectAllHealthDomMain(string HrCode)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT   HDOMAIN_ID,HDOMAIN_URL,IS_FLAG,HDOMAIN_PARAM,HDOMAIN_NAME,IS_VISIBLE,HDOMAIN_ID,HDOMAIN_TYPE,PRE_HDOMAIN_ID,HDOMAIN_CODE FROM [HEALTH].[BASE].[HEALTHDOMAIN] ");
            sb.Append(" WHERE  IS_FLAG=0 and IS_VISIBLE=1 and HDOMAIN_URL<>''" );     
            MSSQLHelper helper = getHelper();
            DataSet ds;
            try
            {
                ds = helper.ExecSqlReDs(sb.ToString());
            }
            catch (Exception e1)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("", e1, "");
                return null;
            }
            if (!this.isTran)
            {
                helper.Close();
            }
            // Rows of type "3" have their stored HDOMAIN_URL replaced with the EMR_URL looked up
            // for HrCode, and other rows keep theirs. Each such row runs its own selectHISUrl
            // query with the same HrCode, so two type-3 rows cost two round trips and get the same
            // value.
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                if (ds.Tables[0].Rows[i]["HDOMAIN_TYPE"].ToString() == "3")
                {
                    ds.Tables[0].Rows[i]["HDOMAIN_URL"] = selectHISUrl(HrCode);
                }

            }
            return ds;
        }
        public string selectHISUrl(string HrCode)
        {
            string sql = "select EMR_URL from ZYDATACACHE.EMR.EXCHANGE_HEALTH_EMR where HRECORD_CODE=@HRECORD_CODE";
            SqlParameter[] paras = new SqlParameter[]
                                       {
                                           new SqlParameter("@HRECORD_CODE",SqlDbType.VarChar),
                                       };
            paras[0].Value = HrCode;
            MSSQLHelper helper = getHelper();
            string strUrl="";
            try
            {
                strUrl = helper.ExecSqlReString(sql.ToString(), paras);
            }
            catch (Exception e1)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("", e1, "");
                // A failed lookup returns the empty string, which the caller above then writes
                // into HDOMAIN_URL, so that row gets a blank link and no error.
                return "";
            }
            if (!this.isTran)
            {
                helper.Close();
            }
            return strUrl;
        }
        /// <summary>
        /// 查询所有废弃健康模块模块
        /// </summary>
        /// <returns></returns>
        public DataSet selectAbandonedItem()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT   HDOMAIN_ID,HDOMAIN_URL,IS_FLAG,HDOMAIN_PARAM,HDOMAIN_NAME,IS_VISIBLE,HDOMAIN_ID,HDOMAIN_TYPE,PRE_HDOMAIN_ID,HDOMAIN_CODE,HDOMAIN_TABLENAME FROM [HEALTH].[BASE].[HEALTHDOMAIN] ");
            sb.Append(" WHERE  IS_FLAG=0 and IS_VISIBLE=1 and HDOMAIN_TABLENAME<>''");
            MSSQLHelper helper = getHelper();
            DataSet ds;
            try
            {
                ds = helper.ExecSqlReDs(sb.ToString());
            }
            catch (Exception e1)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("", e1, "");
                return null;
            }
            if (!this.isTran)
            {
                helper.Close();
            }
            return ds;
        }
        /// <summary>
        /// 查询一个病历下面的一个模块下的信息的数目 
        /// </summary>
        /// <param name="HrId">病历ID</param>
        /// <param name="TableName">需要查询的表名</param>
        /// <param name="flage">9为病案首页,直接返回1;0按HRECORD_ID查询;3按HRECORD_CODE查询;2按PAT_CODE查询</param>
        /// <returns>查询出来的信息数目</returns>
        public int selectRoecordCountByHrId(string HrId, string TableName, int flage)
        {
            StringBuilder sb = new StringBuilder();
            // A table name cannot be a SQL parameter, so it is bracket-quoted into the text. For
            // "HEALTH.HEALTH.HRECORD" with flage 0 the final text is "SELECT   Count(*) FROM
            // [HEALTH].[HEALTH].[HRECORD] WHERE HRECORD_ID=@HRECORD_ID".
            sb.Append("SELECT   Count(*) FROM  " + QuoteName(TableName));
            // Flag 9 returns 1 before any database work.
            if (flage == 9)//如果参数为9直接设置数量是1,其实是病案首页
            {
                return 1;
            }
            // Flags 0, 3 and 2 choose how the record id is matched: directly on HRECORD_ID,
            // through that record's HRECORD_CODE, or by comparing PAT_CODE with the same
            // HRECORD_CODE. Any other value adds no WHERE clause, so the whole table is counted.
            if (flage == 0)
            {
                sb.Append(" WHERE HRECORD_ID=@HRECORD_ID");
            }
            else if (flage == 3)
            {
                sb.Append(" where HRECORD_CODE =(select HRECORD_CODE from HEALTH.HEALTH.HRECORD where HRECORD_ID=@HRECORD_ID)");
            }
            else if (flage == 2)
            {
                sb.Append(" where PAT_CODE =(select HRECORD_CODE from HEALTH.HEALTH.HRECORD where HRECORD_ID=@HRECORD_ID)");
            }

            SqlParameter[] paras = new SqlParameter[]
                                       {
                                           new SqlParameter("@HRECORD_ID",SqlDbType.VarChar),
                                       };
            paras[0].Value = HrId;
            MSSQLHelper helper = getHelper();
            int i = 0;
            try
            {
                // The count comes back as text and is parsed. A parse failure lands in the catch
                // just like a query failure, so a return of 0 can mean either no rows or an error.
                i = int.Parse(helper.ExecSqlReString(sb.ToString(), paras));
            }
            catch (Exception e1)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("", e1, "");
                if (!this.isTran)
                {
                    helper.Close();
                }
                return 0;
            }
            if (!this.isTran)
            {
                helper.Close();
            }
            return i;
        }

        /// <summary>
        /// Turns a dotted name into bracket-quoted parts: "BASE.T]X" becomes "[BASE].[T]]X]", and
        /// an already quoted "[BASE]" is unwrapped and rewrapped rather than bracketed twice. Null
        /// or empty input comes back unchanged, and an empty segment stays empty, so "a..b" gives
        /// "[a]..[b]".
        /// </summary>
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
                    // Undoes the doubled brackets inside an existing quote first, so the escaping
                    // on the next line does not double them again.
                    p = p.Substring(1, p.Length - 2).Replace("]]", "]");
                }
                parts[k] = p.Length == 0 ? "" : "[" + p.Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }
        

    }
}
