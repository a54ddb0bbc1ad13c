/*
 * Fetches chart statistics by calling stored procedures in the HEALTH database and returns each
 * procedure's DataSet. The procedures are filtered by a date range and by the county, street and
 * neighborhood of an address. Every method builds a name array and a value array in the same order
 * and passes both, with the procedure name, to ExecProc_ReDs. Failures are not thrown: FailTran is
 * called, the exception is logged with the same id string in every method, and null is returned.
 * The date filters arrive as strings and are passed on unchanged.
 */
using System;
using System.Data;
using ZYUtilTools ;

namespace JALVOLOR.Chart
{
    /// <summary>
    /// 数据访问类:ChartDALMSSQL
    /// </summary>
    public class ChartDALMSSQL : AbstractDALMSSQL, IChartDAL
    {
        #region 构造及克隆
        public ChartDALMSSQL()
		{}
        /// <summary>
        /// Clone(transfer) uses this constructor to hand the transfer to the base class.
        /// </summary>
        public ChartDALMSSQL(ITransfer transfer)
            : base(transfer)
        { }

        public DataSet GetHRecordBaseInformation(string strBeginDate, string strEndDate, string strLAddressCounty, string strLAddressStreet, string strLAddressNeighborhood)
        {
            DataSet ds = null;
            MSSQLHelper helper = getHelper();
            // These five names pair by position with the five values on the next line, so
            // reordering one array without the other would send a value under the wrong parameter
            // name, for example the end date as @BeginDate.
            string[] sParamName = new string[] { "@BeginDate", "@EndDate", "@LAddressCounty", "@LAddressStreet", "@LAddressNeighborhood" }; ;
            object[] sParamVal = new object[] { strBeginDate, strEndDate, strLAddressCounty, strLAddressStreet, strLAddressNeighborhood };
            try
            {

                ds = helper.ExecProc_ReDs("[HEALTH].[HEALTH].[QUERY_CHART_HRECORDBASEINFORMATION]", sParamName, sParamVal);
            }
            catch (Exception e1)
            {
                // The exception stops here, so callers get null and must check for it before
                // binding a chart.
                this.FailTran();
                ErrorLog.AddErrorLog("263", e1, "");
                return null;
            }
            return ds;
        }

        public DataSet GetHRecordBaseClass(string strBeginDate, string strEndDate, string strLAddressCounty, string strLAddressStreet, string strLAddressNeighborhood)
        {
            DataSet ds = null;
            MSSQLHelper helper = getHelper();
            string[] sParamName = new string[] { "@BeginDate", "@EndDate", "@LAddressCounty", "@LAddressStreet", "@LAddressNeighborhood" }; ;
            object[] sParamVal = new object[] { strBeginDate, strEndDate, strLAddressCounty, strLAddressStreet, strLAddressNeighborhood };
            try
            {
                // Takes the same five filters in the same order as GetHRecordBaseInformation; only
                // the procedure called differs.
                ds = helper.ExecProc_ReDs("[HEALTH].[HEALTH].[QUERY_CHART_HRECORDBASECLASS]", sParamName, sParamVal);
            }
            catch (Exception e1)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("263", e1, "");
                return null;
            }
            return ds;
        }

        public DataSet GetHRecordAgeClass(string strBeginDate, string strEndDate, string strLAddressCounty, string strLAddressStreet, string strLAddressNeighborhood)
        {
            DataSet ds = null;
            MSSQLHelper helper = getHelper();
            string[] sParamName = new string[] { "@BeginDate", "@EndDate", "@LAddressCounty", "@LAddressStreet", "@LAddressNeighborhood" }; ;
            object[] sParamVal = new object[] { strBeginDate, strEndDate, strLAddressCounty, strLAddressStreet, strLAddressNeighborhood };
            try
            {
                // Same filter arrays as above; the age grouping is whatever this procedure
                // returns.
                ds = helper.ExecProc_ReDs("[HEALTH].[HEALTH].[QUERY_CHART_HRECORDAGECLASS]", sParamName, sParamVal);
            }
            catch (Exception e1)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("263", e1, "");
                return null;
            }
            return ds;
        }

        public DataSet GetHRecordPopulationClass(string strBeginDate, string strEndDate, string strLAddressCounty, string strLAddressStreet, string strLAddressNeighborhood)
        {
            DataSet ds = null;
            MSSQLHelper helper = getHelper();
            string[] sParamName = new string[] { "@BeginDate", "@EndDate", "@LAddressCounty", "@LAddressStreet", "@LAddressNeighborhood" }; ;
            object[] sParamVal = new object[] { strBeginDate, strEndDate, strLAddressCounty, strLAddressStreet, strLAddressNeighborhood };
            try
            {
                // Same filter arrays again; only the procedure name changes.
                ds = helper.ExecProc_ReDs("[HEALTH].[HEALTH].[QUERY_CHART_HRECORDPOPULATIONCLASS]", sParamName, sParamVal);
            }
            catch (Exception e1)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("263", e1, "");
                return null;
            }
            return ds;
        }

        public DataSet GetHRecordHypertension(string strBeginDate, string strEndDate, string strLAddressCounty, string strLAddressStreet, string strLAddressNeighborhood)
        {
            DataSet ds = null;
            MSSQLHelper helper = getHelper();
            string[] sParamName = new string[] { "@BeginDate", "@EndDate", "@LAddressCounty", "@LAddressStreet", "@LAddressNeighborhood" }; ;
            object[] sParamVal = new object[] { strBeginDate, strEndDate, strLAddressCounty, strLAddressStreet, strLAddressNeighborhood };
            try
            {
                // Runs the hypertension statistics procedure with the shared five filters.
                ds = helper.ExecProc_ReDs("[HEALTH].[HEALTH].[QUERY_HighBlood_PressureRegistrationStatistics]", sParamName, sParamVal);
            }
            catch (Exception e1)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("263", e1, "");
                return null;
            }
            return ds;
        }

        public DataSet GetHRecordDiabetes(string strBeginDate, string strEndDate, string strLAddressCounty, string strLAddressStreet, string strLAddressNeighborhood)
        {
            DataSet ds = null;
            MSSQLHelper helper = getHelper();
            string[] sParamName = new string[] { "@BeginDate", "@EndDate", "@LAddressCounty", "@LAddressStreet", "@LAddressNeighborhood" }; ;
            object[] sParamVal = new object[] { strBeginDate, strEndDate, strLAddressCounty, strLAddressStreet, strLAddressNeighborhood };
            try
            {
                // The procedure name contains a space, and the square brackets keep it a single
                // identifier in the call.
                ds = helper.ExecProc_ReDs("[HEALTH].[HEALTH].[QUERY_Diabetes _PressureRegistrationStatistics]", sParamName, sParamVal);
            }
            catch (Exception e1)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("263", e1, "");
                return null;
            }
            return ds;
        }

        public DataSet GetHRecordCrowdClassVisitTimes(string strBeginDate, string strEndDate, string strCrowdClass, string strLAddressCounty, string strLAddressStreet, string strLAddressNeighborhood)
        {
            DataSet ds = null;
            MSSQLHelper helper = getHelper();
            // @CrowdClass sits third, between the dates and the address parts, matching where
            // strCrowdClass sits in the value array. This is the only method here that takes a
            // crowd class.
            string[] sParamName = new string[] { "@BeginDate", "@EndDate", "@CrowdClass", "@LAddressCounty", "@LAddressStreet", "@LAddressNeighborhood" }; ;
            object[] sParamVal = new object[] { strBeginDate, strEndDate, strCrowdClass, strLAddressCounty, strLAddressStreet, strLAddressNeighborhood };
            try
            {
                ds = helper.ExecProc_ReDs("[HEALTH].[HEALTH].[QUERY_CrowdClassification_VISITTIMES]", sParamName, sParamVal);
            }
            catch (Exception e1)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("263", e1, "");
                return null;
            }
            return ds;
        }

        public DataSet GetChronicTypeStatistics(string strBeginDate, string strEndDate, string strLAddressCounty, string strLAddressStreet, string strLAddressNeighborhood, string strChronicType)
        {
            DataSet ds = null;
            MSSQLHelper helper = getHelper();
            // Here the extra filter, @ChronicType, goes last in both arrays, after the address
            // parts, unlike @CrowdClass above.
            string[] sParamName = new string[] { "@BeginDate", "@EndDate", "@LAddressCounty", "@LAddressStreet", "@LAddressNeighborhood", "@ChronicType" }; ;
            object[] sParamVal = new object[] { strBeginDate, strEndDate, strLAddressCounty, strLAddressStreet, strLAddressNeighborhood, strChronicType };
            try
            {
                ds = helper.ExecProc_ReDs("[HEALTH].[HEALTH].[QUERY_ChronicTypeStatistics]", sParamName, sParamVal);
            }
            catch (Exception e1)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("263", e1, "");
                return null;
            }
            return ds;
        }
        public DataSet GetHRecordQualifiedRate(string strBeginDate, string strEndDate, string strLAddressCounty, string strLAddressStreet, string strLAddressNeighborhood)
        {
            DataSet ds = null;
            MSSQLHelper helper = getHelper();
            string[] sParamName = new string[] { "@BeginDate", "@EndDate", "@LAddressCounty", "@LAddressStreet", "@LAddressNeighborhood" }; ;
            object[] sParamVal = new object[] { strBeginDate, strEndDate, strLAddressCounty, strLAddressStreet, strLAddressNeighborhood };
            try
            {

                // Same five filters as the first method, passed to the qualified-rate procedure.
                ds = helper.ExecProc_ReDs("[HEALTH].[HEALTH].[QUERY_HRECORD_QualifiedRate]", sParamName, sParamVal);
            }
            catch (Exception e1)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("263", e1, "");
                return null;
            }
            return ds;
        }

        /// <summary>
        ///克隆对象 Clone 
        /// </summary>
        public override IDAL Clone(ITransfer transfer)
		{
			// Returns a new instance bound to the given transfer, with no state copied from this
			// one.
			return new ChartDALMSSQL(transfer);
		}

		/// <summary>
		///克隆对象 Clone 
		/// </summary>
		public override Object Clone()
		{
			// Returns a new instance with no transfer.
			return new ChartDALMSSQL();
		}
		#endregion
		
    }
}
