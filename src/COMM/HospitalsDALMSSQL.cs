/*
 * Reads and writes rows of the HEALTH.COMM.HOSPITALS table with parameterized SQL, run through an
 * MSSQLHelper that the base class's getHelper() supplies. The write methods return true or false.
 * On a failure they log through ErrorLog and call FailTran. The lookups return null, or 0 for the
 * count, when the query throws. Each method closes the helper itself only when isTran is false.
 * The two Clone overloads give ClassBuilder new instances, and the ITransfer one passes that
 * transfer to the base constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using ZYUtilTools;
using DORDATIXModel;

namespace JALVOLOR.COMM
{
    /// <summary>
    /// 数据访问类:HospitalsDALMSSQL
    /// </summary>
    public class HospitalsDALMSSQL : AbstractDALMSSQL,IHospitalsDAL,IDAL,ICloneable
    {
        #region 构造函数和克隆方法
        /// <summary>
        /// Unbound instance, which the parameterless Clone() returns.
        /// </summary>
        public HospitalsDALMSSQL()
            : base()
        {
        }

        public HospitalsDALMSSQL(ITransfer transfer)
            : base(transfer)
        {

        }

        /// <summary>
        /// ClassBuilder.GetClass&lt;T&gt;(transfer) calls this overload on a stored entry when
        /// transfer is not null, so the copy it returns shares that transfer.
        /// </summary>
        public override IDAL Clone(ITransfer transfer)
        {
            return new HospitalsDALMSSQL(transfer);
        }

        /// <summary>
        /// Used by ClassBuilder.GetClass&lt;T&gt;() and by GetClass&lt;T&gt;(null); the copy gets
        /// no transfer.
        /// </summary>
        public override object Clone()
        {
            return new HospitalsDALMSSQL();
        }
        #endregion

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool InsertHospital(DORDATIXModel.Hospitals model)
        {
            // START_TIME and STOP_TIME are not in the column list, so this statement never sets
            // them and their values come from the database side.
            StringBuilder strPrcCommand = new StringBuilder();
            strPrcCommand.Append("INSERT INTO [HEALTH].[COMM].[HOSPITALS] (");
            strPrcCommand.Append("[HOSPITAL_ID],[HOSPITAL_CODE],[HOSPITAL_NAME],[HOSPITAL_ALIAS],[INPUT_CODE],[INPUT_ALIAS_CODE],[FULL_CODE],[FULL_ALIAS_CODE],[FLAG_INVALID],[BEF_HOSPITAL_ID]");
            strPrcCommand.Append(") VALUES (");
            strPrcCommand.Append("@HOSPITAL_ID,@HOSPITAL_CODE,@HOSPITAL_NAME,@HOSPITAL_ALIAS,@INPUT_CODE,@INPUT_ALIAS_CODE,@FULL_CODE,@FULL_ALIAS_CODE,@FLAG_INVALID,@BEF_HOSPITAL_ID)");

            // Each parameter's position must match the index used in the assignments below,
            // because values are set by index, not by name.
            SqlParameter[] parameters ={
					            new SqlParameter("@HOSPITAL_ID", SqlDbType.VarChar),
					            new SqlParameter("@HOSPITAL_CODE", SqlDbType.VarChar),
					            new SqlParameter("@HOSPITAL_NAME", SqlDbType.VarChar),
					            new SqlParameter("@HOSPITAL_ALIAS", SqlDbType.VarChar),
					            new SqlParameter("@INPUT_CODE", SqlDbType.VarChar),
					            new SqlParameter("@INPUT_ALIAS_CODE", SqlDbType.VarChar),
					            new SqlParameter("@FULL_CODE", SqlDbType.VarChar),
					            new SqlParameter("@FULL_ALIAS_CODE", SqlDbType.VarChar),
					            new SqlParameter("@FLAG_INVALID", SqlDbType.Bit),
					            new SqlParameter("@BEF_HOSPITAL_ID", SqlDbType.VarChar)
                                  };

            parameters[0].Value = model.HospitalId;
            parameters[1].Value = model.HospitalCode;
            parameters[2].Value = model.HospitalName;
            parameters[3].Value = model.HospitalAlias;
            parameters[4].Value = model.InputCode;
            parameters[5].Value = model.InputAliasCode;
            parameters[6].Value = model.FullCode;
            parameters[7].Value = model.FullAliasCode;
            // IsInvalid is a bool sent as a Bit, so true is stored as 1.
            parameters[8].Value = model.IsInvalid;
            parameters[9].Value = model.BefHospitalId;
            
            MSSQLHelper sqlHelper = this.getHelper();

            // Only an exception turns this false; the count that ExecSqlReInt returns is not
            // checked here.
            bool isSuccess = true;
            try
            {               
                sqlHelper.ExecSqlReInt(strPrcCommand.ToString(), parameters);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog("319", ex, "");
                this.FailTran();//通知DAL层事务回滚
                isSuccess = false;
            }
            finally
            {
                // Inside a transaction (isTran true) the helper is not closed here, so later calls
                // on the same transfer can keep using it.
                if (!this.isTran)
                {
                    sqlHelper.Close();
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// 修改一条数据
        /// </summary>
        public bool UpdateHospital(DORDATIXModel.Hospitals model)
        {
            // Every column except HOSPITAL_ID, START_TIME and STOP_TIME is overwritten, so a null
            // model field writes NULL over the stored value.
            StringBuilder strPrcCommand = new StringBuilder();
            strPrcCommand.Append("UPDATE  [HEALTH].[COMM].[HOSPITALS] SET ");
            strPrcCommand.Append(" [HOSPITAL_CODE]=@HOSPITAL_CODE,");
            strPrcCommand.Append(" [HOSPITAL_NAME]=@HOSPITAL_NAME,");
            strPrcCommand.Append(" [HOSPITAL_ALIAS]=@HOSPITAL_ALIAS,");
            strPrcCommand.Append(" [INPUT_CODE]=@INPUT_CODE,");
            strPrcCommand.Append(" [INPUT_ALIAS_CODE]=@INPUT_ALIAS_CODE,");
            strPrcCommand.Append(" [FULL_CODE]=@FULL_CODE,");
            strPrcCommand.Append(" [FULL_ALIAS_CODE]=@FULL_ALIAS_CODE,");
            strPrcCommand.Append(" [FLAG_INVALID]=@FLAG_INVALID,");
            strPrcCommand.Append(" [BEF_HOSPITAL_ID]=@BEF_HOSPITAL_ID");
            strPrcCommand.Append(" WHERE  ");
            strPrcCommand.Append("HOSPITAL_ID=@HOSPITAL_ID");

            // Same layout as the insert: index 0, @HOSPITAL_ID, is used only by the WHERE clause.
            SqlParameter[] parameters ={    	
					            new SqlParameter("@HOSPITAL_ID", SqlDbType.VarChar),
					            new SqlParameter("@HOSPITAL_CODE", SqlDbType.VarChar),
					            new SqlParameter("@HOSPITAL_NAME", SqlDbType.VarChar),
					            new SqlParameter("@HOSPITAL_ALIAS", SqlDbType.VarChar),
					            new SqlParameter("@INPUT_CODE", SqlDbType.VarChar),
					            new SqlParameter("@INPUT_ALIAS_CODE", SqlDbType.VarChar),
					            new SqlParameter("@FULL_CODE", SqlDbType.VarChar),
					            new SqlParameter("@FULL_ALIAS_CODE", SqlDbType.VarChar),
					            new SqlParameter("@FLAG_INVALID", SqlDbType.Bit),
					            new SqlParameter("@BEF_HOSPITAL_ID", SqlDbType.VarChar)
                                  }; 
            
            parameters[0].Value = model.HospitalId;
            parameters[1].Value = model.HospitalCode;
            parameters[2].Value = model.HospitalName;
            parameters[3].Value = model.HospitalAlias;
            parameters[4].Value = model.InputCode;
            parameters[5].Value = model.InputAliasCode;
            parameters[6].Value = model.FullCode;
            parameters[7].Value = model.FullAliasCode;
            parameters[8].Value = model.IsInvalid;
            parameters[9].Value = model.BefHospitalId;

            MSSQLHelper sqlHelper = this.getHelper();

            bool isSuccess = true;
            try
            {                
                // The affected-row count is not checked, so an id that matches no row still gives
                // true.
                sqlHelper.ExecSqlReInt(strPrcCommand.ToString(), parameters);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog("319", ex, "");
                this.FailTran();//通知DAL层事务回滚
                isSuccess = false;
            }
            finally
            {
                if (!this.isTran)
                {
                    sqlHelper.Close();
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool DeleteHospital(string HospitalId)
        {
            StringBuilder strPrcCommand = new StringBuilder();
            // A delete is a soft delete: the row stays, and FLAG_INVALID is set to 1.
            strPrcCommand.Append("UPDATE [HEALTH].[COMM].[HOSPITALS] SET FLAG_INVALID=1  WHERE HOSPITAL_ID = @HOSPITAL_ID");
            SqlParameter[] parameters ={   
					               new SqlParameter("@HOSPITAL_ID", SqlDbType.VarChar)
                                  }; 
            parameters[0].Value = HospitalId;

            MSSQLHelper sqlHelper = this.getHelper();

            bool isSuccess = true;
            try
            {                
                sqlHelper.ExecSqlReInt(strPrcCommand.ToString(), parameters);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog("409", ex, "");
                this.FailTran();//通知DAL层事务回滚
                isSuccess = false;
            }
            finally
            {
                if (!this.isTran)
                {
                    sqlHelper.Close();
                }
            }
            return isSuccess;
        }
        
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet SelectHospital()
        {
            StringBuilder strPrcCommand = new StringBuilder();
            // No FLAG_INVALID filter, so soft-deleted hospitals are returned as well.
            strPrcCommand.Append("SELECT  HOSPITAL_ID, HOSPITAL_CODE, HOSPITAL_NAME, HOSPITAL_ALIAS, INPUT_CODE, INPUT_ALIAS_CODE, FULL_CODE, FULL_ALIAS_CODE, FLAG_INVALID, START_TIME, STOP_TIME, BEF_HOSPITAL_ID FROM [HEALTH].[COMM].[HOSPITALS]");

            DataSet ds= new DataSet();
            MSSQLHelper sqlHelper = this.getHelper();
            try
            {
                // On failure FailTran is called and null is returned, so callers must check for
                // null before reading ds.Tables.
                ds = sqlHelper.ExecSqlReDs(strPrcCommand.ToString());
            }
            catch (Exception ex)
            {
                this.FailTran();//通知DAL层事务回滚
                ErrorLog.AddErrorLog("", ex, "");
                return null;
            }
            return ds;
        }
    
        /// <summary>
        /// 按照医院ID获得一个对象实体
        /// </summary>
        public DORDATIXModel.Hospitals SelectHospital(string hospitalId)
        { 
            StringBuilder strPrcCommand = new StringBuilder();
            // TOP 1 limits the result to one row even if several rows share the HOSPITAL_ID.
            strPrcCommand.Append("SELECT  TOP 1 HOSPITAL_ID,HOSPITAL_CODE,HOSPITAL_NAME,HOSPITAL_ALIAS,INPUT_CODE,INPUT_ALIAS_CODE,FULL_CODE,FULL_ALIAS_CODE,FLAG_INVALID,START_TIME,STOP_TIME,BEF_HOSPITAL_ID FROM [HEALTH].[COMM].[HOSPITALS] ");
            strPrcCommand.Append(" WHERE HOSPITAL_ID=@HOSPITAL_ID ");

            SqlParameter[] parameters ={   
					               new SqlParameter("@HOSPITAL_ID", SqlDbType.VarChar)
                                  };
            parameters[0].Value = hospitalId;

            MSSQLHelper sqlHelper = this.getHelper();
            SqlDataReader dataReader = null;

            DORDATIXModel.Hospitals hospitalsModel = null;
            try
            {
                // Opening the reader in its own try lets a query failure return null before any
                // row is read.
                dataReader = sqlHelper.ExecSqlReDr(strPrcCommand.ToString(),parameters);
            }
            catch (Exception ex)
            {
                this.FailTran();//通知DAL层事务回滚
                if (dataReader != null && !dataReader.IsClosed)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                }
                ErrorLog.AddErrorLog("", ex, "");
                return null;
            }
            try
            {
                // No matching row leaves hospitalsModel null, and that null is the result.
                if (dataReader.Read())
                {
					hospitalsModel=new DORDATIXModel.Hospitals();
					// A NULL text column gives an empty string here, because DBNull.ToString()
					// returns String.Empty.
					hospitalsModel.HospitalId=dataReader["HOSPITAL_ID"].ToString();
					hospitalsModel.HospitalCode=dataReader["HOSPITAL_CODE"].ToString();
					hospitalsModel.HospitalName=dataReader["HOSPITAL_NAME"].ToString();
					hospitalsModel.HospitalAlias=dataReader["HOSPITAL_ALIAS"].ToString();
					hospitalsModel.InputCode=dataReader["INPUT_CODE"].ToString();
					hospitalsModel.InputAliasCode=dataReader["INPUT_ALIAS_CODE"].ToString();
					hospitalsModel.FullCode=dataReader["FULL_CODE"].ToString();
					hospitalsModel.FullAliasCode=dataReader["FULL_ALIAS_CODE"].ToString();
					hospitalsModel.IsInvalid=Convert.ToBoolean(dataReader["FLAG_INVALID"]);
					// A NULL START_TIME or STOP_TIME makes Convert.ToDateTime throw to the caller.
					hospitalsModel.StartTime=Convert.ToDateTime(dataReader["START_TIME"]);
					hospitalsModel.StopTime=Convert.ToDateTime(dataReader["STOP_TIME"]);
					hospitalsModel.BefHospitalId=dataReader["BEF_HOSPITAL_ID"].ToString();
                }
            }
            finally
            {
                // The reader is closed even when a conversion above throws; the helper is closed
                // as well when not in a transaction.
                dataReader.Close();
                dataReader.Dispose();
                if (!this.isTran)
                {
                    sqlHelper.Close();
                }
            }
			return hospitalsModel;
        }

        /// <summary>
        /// 按照拼音简码获得数据列表
        /// </summary>
        public DataSet SelectHospitalByPYInput(string input)
        {
            
            // A null input throws here, outside the try, so the exception reaches the caller
            // instead of giving null.
            input = input.Replace("'", "");

            DataSet ds = null;
            MSSQLHelper sqlHelper = this.getHelper();
            IList<DORDATIXModel.Hospitals> list = new List<DORDATIXModel.Hospitals>();
            
            // Only three columns come back, ordered by HOSPITAL_ID, and invalid rows are included.
            string strPrcCommand = " SELECT HOSPITAL_ID,HOSPITAL_CODE,HOSPITAL_NAME FROM [HEALTH].[COMM].[HOSPITALS] " + 
            " WHERE 1=1 AND INPUT_CODE LIKE @INPUT_CODE ORDER BY HOSPITAL_ID";
            SqlParameter[] parameters ={   
					               new SqlParameter("@INPUT_CODE", SqlDbType.VarChar)
                                  };
            // This is a prefix match: input "ab" becomes "ab%" and matches any INPUT_CODE that
            // starts with ab. A % or _ in the input still acts as a wildcard.
            parameters[0].Value = input + "%";

            MSSQLHelper sqlHelper1 = this.getHelper();

            try
            {
                // A failure is logged under this class's name and returns null.
                ds = sqlHelper1.ExecSqlReDs(strPrcCommand, parameters);
            }
            catch (Exception ex)
            {
                if (ds != null) ds.Dispose();
                ErrorLog.AddErrorLog("15", ex, "HospitalsDALMSSQL");
                return null;
            }
            return ds;
        }

        /// <summary>
        /// 获取医院的个数
        /// </summary>
        /// <returns></returns>
        public int SelectHospitalCountBetweenMinMax(string pBefHospitalID, string pMinHospitalID, string pMaxHospitalID)
        {
            // All three arguments must be non-null, since Replace or Length is called on each; an
            // empty string turns off that filter.
            pMinHospitalID = pMinHospitalID.Replace("'", "");
            pMaxHospitalID = pMaxHospitalID.Replace("'", "");

            // "WHERE 1=1" lets each filter below start with AND. For example, min "A1", max "",
            // bef "X" gives "... WHERE 1=1 AND HOSPITAL_ID >= @MIN_HOSPITAL_ID AND BEF_HOSPITAL_ID
            // = @BEF_HOSPITAL_ID" with two parameters.
            string cmd = "SELECT COUNT(HOSPITAL_ID) FROM [HEALTH].[COMM].[HOSPITALS] WHERE 1=1 ";
            List<SqlParameter> parameters = new List<SqlParameter>();
            if (pMinHospitalID.Length > 0)
            {
                cmd = cmd + " AND HOSPITAL_ID >= @MIN_HOSPITAL_ID";
                parameters.Add(new SqlParameter("@MIN_HOSPITAL_ID", SqlDbType.VarChar) { Value = pMinHospitalID });
            }
            if (pMaxHospitalID.Length > 0)
            {
                cmd = cmd + " AND HOSPITAL_ID <= @MAX_HOSPITAL_ID";
                parameters.Add(new SqlParameter("@MAX_HOSPITAL_ID", SqlDbType.VarChar) { Value = pMaxHospitalID });
            }
            if (pBefHospitalID.Length > 0)
            {
                cmd = cmd + " AND BEF_HOSPITAL_ID = @BEF_HOSPITAL_ID";
                parameters.Add(new SqlParameter("@BEF_HOSPITAL_ID", SqlDbType.VarChar) { Value = pBefHospitalID });
            }

            SqlDataReader dataReader = null;
            MSSQLHelper sqlHelper = this.getHelper();
            try
            {
                dataReader = sqlHelper.ExecSqlReDr(cmd, parameters.ToArray());
            }
            catch (Exception ex)
            {
                if (dataReader != null && !dataReader.IsClosed)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                }
                // A failed query is reported as a count of 0, the same as no matching rows; the
                // error log tells them apart.
                this.FailTran();
                ErrorLog.AddErrorLog("", ex, "HospitalsDALMSSQL");
                return 0;
            }

            try
            {
                if (dataReader.Read())
                {
                    // COUNT yields one row, so its text is parsed back to int.
                    return int.Parse(dataReader[0].ToString());
                }
                else
                {
                    return 0;
                }
            }
            finally
            {
                // This finally runs after the return value above has been computed, so the reader
                // is released on both paths.
                dataReader.Close();
                if (!this.isTran)
                {
                    sqlHelper.Close();
                }
            }
        }

        #region 分页
        /// <summary>
        /// 根据条件,分页取得医院列表 
        /// </summary>
        public DataSet GetHospitalsDataSetByPage(string strCondition, int intPageSize, int intPageIndex)
        {
            // Paging is done by the stored procedure; names and values are paired by array
            // position, so the two arrays must stay in the same order.
            DataSet ds = null;
            MSSQLHelper sqlHelper = this.getHelper();

            string[] strSQLParaNames = new string[]
            {         "@Condition",
                      "@PageSize",
                      "@PageIndex" };

            object[] objSQLParaValues = new object[]
            {         strCondition,
                      intPageSize,
                      intPageIndex};

            try
            {
                ds = sqlHelper.ExecProc_ReDs("[COMM].[DBO].[COMM_DICT_GetHospitalInfor]", strSQLParaNames, objSQLParaValues);
            }
            catch (Exception ex)
            {
                // A failure calls FailTran, logs and returns null.
                this.FailTran();//通知DAL层事务回滚
                ErrorLog.AddErrorLog("263", ex, "");
                return null;
            }
            return ds;
        }
        #endregion
    }
}
