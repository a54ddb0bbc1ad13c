/*
 * Reads and writes system user records in SQL Server. It maps rows of the USERINFO_VIEW view and
 * the USERS_SYS table to SystemUser models, or returns DataSets that serve as doctor and operator
 * lookup lists. Each query method builds a parameterized statement, takes an MSSQLHelper from the
 * inherited getHelper and runs it. When the database call throws, the method logs the error, calls
 * FailTran and returns null or false instead of rethrowing. The reader-based and write methods
 * close the helper only when the inherited isTran flag is false, so a helper in use by a
 * transaction is not closed by them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using ZYUtilTools;
using DORDATIXModel;
using System.Data;

namespace JALVOLOR.COMM
{
    /// <summary>
    /// Data access class for system users. It inherits getHelper, isTran and FailTran from
    /// AbstractDALMSSQL and declares no fields, so instances differ only by the transfer passed to
    /// the base constructor.
    /// </summary>
    internal class SystemUserDALMSSQL
        : AbstractDALMSSQL, ISystemUserDAL
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public SystemUserDALMSSQL()
            : base()
        {
        }

        /// <summary>
        /// 有参构造函数
        /// </summary>
        /// <param name="transfer">事务</param>
        public SystemUserDALMSSQL(ITransfer transfer)
            : base(transfer)
        {
        }

        #endregion

        #region ISystemUserDAL 成员

        /// <summary>
        /// Looks up one user by USER_SYS_ID and returns a SystemUser. It returns null both when no
        /// row matches and when the query fails, so callers cannot tell these apart. Only the first
        /// matching row is read. BLACK_PIC, RED_PIC, START_TIME and STOP_TIME are selected but not
        /// copied here; SelectSystemUserByIdWithFullInfo fills them.
        /// </summary>
        public SystemUser SelectSystemUserById(string systemUserId)
        {
            #region SQL

            // The view column is spelled UESR_NAME, and the reader below indexes it by that exact
            // spelling, so the two must change together.
            string strSql = @" SELECT  USER_ID, USER_CODE, UESR_NAME, PASSWORD, FLAG_INVALID, INPUT_CODE, FULL_CODE, USER_CLASS_ID," +
            " BLACK_PIC, RED_PIC, ORDER_NO, " +
            " USER_SYS_ID, DEPT_ID, FLAG_SYSINVALID, FLAG_PRESCRIBE, FLAG_ANESTHESIA, FLAG_BLOOD, FLAG_EXPENSIVE_MED, FLAG_POISON_MED, " +
            "  FLAG_OPERATION, START_TIME, STOP_TIME, ROLE_ID,FLAG_REGISTER,HOSPITAL_ID FROM " +
            " [HEALTH].[COMM].USERINFO_VIEW WHERE USER_SYS_ID = @usersysid";
            #endregion

            SqlParameter[] parameters = new SqlParameter[]{
                new SqlParameter("@usersysid",SqlDbType.VarChar)
            };
            parameters[0].Value = systemUserId;
            SystemUser model = new SystemUser();
            SqlDataReader reader = null;
            MSSQLHelper helper = getHelper();
            try
            {
                // ExecSqlReDr hands back an open SqlDataReader, which is why every return path
                // below closes and disposes the reader before leaving.
                reader = helper.ExecSqlReDr(strSql, parameters);
            }
            catch (Exception e)
            {
                // On failure the error is logged under a fixed code and FailTran marks the
                // transaction as failed. The helper is closed only when this instance is not
                // inside a transaction, and null is returned.
                if(reader!=null&&!reader.IsClosed) 
                {
                    reader.Close();
                    reader.Dispose();
                }                 
                ErrorLog.AddErrorLog("29", e, "SystemUserDALMSSQL");
                base.FailTran();
                if (!base.isTran)
                {
                    helper.Close();
                }
                return null;
            }
            // No matching row: the reader is released and null is returned, the same value used
            // for a query failure.
            if (!reader.Read())
            {
                reader.Close();
                reader.Dispose();
                if (!base.isTran)
                {
                    helper.Close();
                }
                return null;
            }
            // String columns go through ToString, so a DBNull becomes an empty string. The Convert
            // calls for flags and integers throw on DBNull, and because they run after the try
            // block, that exception is not logged here but reaches the caller.
            model.UserId = reader["USER_ID"].ToString();
            model.UserCode = reader["USER_CODE"].ToString();
            model.UserName = reader["UESR_NAME"].ToString();
            model.Password = reader["PASSWORD"].ToString();
            model.IsInvalid = Convert.ToBoolean(reader["FLAG_INVALID"]);
            model.InputCode = reader["INPUT_CODE"].ToString();
            model.FullCode = reader["FULL_CODE"].ToString();
            model.UserClassId = Convert.ToInt32(reader["USER_CLASS_ID"]);
            model.OrderNo = Convert.ToInt32(reader["ORDER_NO"]);
            model.UserSysId = reader["USER_SYS_ID"].ToString();
            // The selected DEPT_ID column is not read; every model returned by this method carries
            // DeptId "0".
            model.DeptId = "0"; //如果存在其他表，需从新从DB中取值
            model.IsSysInvalid = Convert.ToBoolean(reader["FLAG_SYSINVALID"]);
            model.IsPrescribe = Convert.ToBoolean(reader["FLAG_PRESCRIBE"]);
            model.IsAnesthesia = Convert.ToBoolean(reader["FLAG_ANESTHESIA"]);
            model.IsBlood = Convert.ToBoolean(reader["FLAG_BLOOD"]);
            model.IsExpensiveMed = Convert.ToBoolean(reader["FLAG_EXPENSIVE_MED"]);
            model.IsPoisonMed = Convert.ToBoolean(reader["FLAG_POISON_MED"]);
            model.IsOperation = Convert.ToBoolean(reader["FLAG_OPERATION"]);
            model.RoleId = Convert.ToInt32(reader["ROLE_ID"]);
            model.IsRegister = Convert.ToBoolean(reader["FLAG_REGISTER"]);
            model.HospitalId = reader["HOSPITAL_ID"].ToString();
            // The reader is released first, then the helper is closed only outside a transaction,
            // mirroring the early-return paths above.
            reader.Close();
            reader.Dispose();
            if (!isTran)
            {
                helper.Close();
            }
            return model;
        }

        /// <summary>
        /// Same lookup as SelectSystemUserById, but it also copies the two picture columns and
        /// START_TIME/STOP_TIME into the model. It still returns null for both no row and a failed
        /// query.
        /// </summary>
        public SystemUser SelectSystemUserByIdWithFullInfo(string systemUserId)
        {
            #region SQL
            string strSql = @" SELECT  USER_ID, USER_CODE, UESR_NAME, PASSWORD, FLAG_INVALID, INPUT_CODE, FULL_CODE, USER_CLASS_ID," +
            " BLACK_PIC, RED_PIC, ORDER_NO, " +
            " USER_SYS_ID, DEPT_ID, FLAG_SYSINVALID, FLAG_PRESCRIBE, FLAG_ANESTHESIA, FLAG_BLOOD, FLAG_EXPENSIVE_MED, FLAG_POISON_MED, " +
            "  FLAG_OPERATION, START_TIME, STOP_TIME, ROLE_ID,FLAG_REGISTER,HOSPITAL_ID FROM " +
            " [HEALTH].[COMM].USERINFO_VIEW WHERE USER_SYS_ID = @usersysid";
            #endregion

            SqlParameter[] parameters = new SqlParameter[] { 
                new SqlParameter("@usersysid",SqlDbType.VarChar)
            };
            parameters[0].Value = systemUserId;
            SystemUser model = new SystemUser();
            SqlDataReader reader = null;
            MSSQLHelper helper = getHelper();
            try
            {
                reader = helper.ExecSqlReDr(strSql, parameters);
            }
            catch (Exception e)
            {
                if(reader!=null&&!reader.IsClosed)
                {
                    reader.Close();
                    reader.Dispose();
                }
                // Uses its own fixed log code, distinct from the one in SelectSystemUserById.
                ErrorLog.AddErrorLog("23", e, "SystemUserDALMSSQL");
                base.FailTran();
                if (!isTran)
                {
                    helper.Close();
                }
                return null;
            }
            if (!reader.Read())
            {
                reader.Close();
                reader.Dispose();
                if (!isTran)
                {
                    helper.Close();
                }
                return null;
            }
            model.UserId = reader["USER_ID"].ToString();
            model.UserCode = reader["USER_CODE"].ToString();
            model.UserName = reader["UESR_NAME"].ToString();
            model.Password = reader["PASSWORD"].ToString();
            model.IsInvalid = Convert.ToBoolean(reader["FLAG_INVALID"]);
            model.InputCode = reader["INPUT_CODE"].ToString();
            model.FullCode = reader["FULL_CODE"].ToString();
            model.UserClassId = Convert.ToInt32(reader["USER_CLASS_ID"]);
            // The picture columns may be null. Each one is cast to byte[] only when it is not
            // DBNull; otherwise BlackPic or RedPic is left unset instead of throwing.
            if (reader["BLACK_PIC"] != DBNull.Value)
            {
                model.BlackPic = (byte[])reader["BLACK_PIC"];
            }
            if (reader["RED_PIC"] != DBNull.Value)
            {
                model.RedPic = (byte[])reader["RED_PIC"];
            }
            model.OrderNo = Convert.ToInt32(reader["ORDER_NO"]);
            model.UserSysId = reader["USER_SYS_ID"].ToString();
            model.DeptId = "0"; //如果存在其他表，需从新从DB中取值
            model.IsSysInvalid = Convert.ToBoolean(reader["FLAG_SYSINVALID"]);
            model.IsPrescribe = Convert.ToBoolean(reader["FLAG_PRESCRIBE"]);
            model.IsAnesthesia = Convert.ToBoolean(reader["FLAG_ANESTHESIA"]);
            model.IsBlood = Convert.ToBoolean(reader["FLAG_BLOOD"]);
            model.IsExpensiveMed = Convert.ToBoolean(reader["FLAG_EXPENSIVE_MED"]);
            model.IsPoisonMed = Convert.ToBoolean(reader["FLAG_POISON_MED"]);
            model.IsOperation = Convert.ToBoolean(reader["FLAG_OPERATION"]);
            // Unlike the pictures, START_TIME and STOP_TIME have no DBNull check, so a null in
            // either makes Convert.ToDateTime throw.
            model.StartTime = Convert.ToDateTime(reader["START_TIME"]);
            model.StopTime = Convert.ToDateTime(reader["STOP_TIME"]);
            model.RoleId = Convert.ToInt32(reader["ROLE_ID"]);
            model.IsRegister = Convert.ToBoolean(reader["FLAG_REGISTER"]);
            model.HospitalId = reader["HOSPITAL_ID"].ToString();
            reader.Close();
            reader.Dispose();
            if (!isTran)
            {
                helper.Close();
            }
            return model;
        }

        /// <summary>
        /// Returns every view row whose USER_ID matches, one SystemUser per row, so one USER_ID can
        /// yield several USER_SYS_ID records. It returns an empty list when nothing matches and
        /// null only when the query itself throws. Picture columns are not selected.
        /// </summary>
        public System.Collections.Generic.IList<SystemUser> SelectSystemUserByUserId(string UserId)
        {
            // 4 is only the starting capacity; the list grows as more rows are added.
            IList<SystemUser> retMe = new List<SystemUser>(4);
            #region SQL

            string strSql = @" SELECT  USER_ID, USER_CODE, UESR_NAME, PASSWORD, FLAG_INVALID, INPUT_CODE, FULL_CODE, USER_CLASS_ID," +
            " ORDER_NO, " +
            " USER_SYS_ID, DEPT_ID, FLAG_SYSINVALID, FLAG_PRESCRIBE, FLAG_ANESTHESIA, FLAG_BLOOD, FLAG_EXPENSIVE_MED, FLAG_POISON_MED, " +
            "  FLAG_OPERATION, START_TIME, STOP_TIME, ROLE_ID,FLAG_REGISTER,HOSPITAL_ID  FROM " +
            " [HEALTH].[COMM].USERINFO_VIEW WHERE USER_ID = @userid";
            #endregion
            SqlParameter[] parameters = new SqlParameter[] { 
            new SqlParameter("userid",SqlDbType.VarChar)
        };
            parameters[0].Value = UserId;
            SqlDataReader dr = null;
            MSSQLHelper helper = getHelper();
            try
            {
                dr = helper.ExecSqlReDr(strSql, parameters);
            }
            catch (Exception e)
            {
                if(dr!=null&&!dr.IsClosed)
                {
                    dr.Close();
                    dr.Dispose();
                }
                ErrorLog.AddErrorLog("24", e, "SystemUserDALMSSQL");
                base.FailTran();
                if (!isTran)
                {
                    helper.Close();
                }
                return null;
            }
            // Each row builds a fresh SystemUser with the same mapping as
            // SelectSystemUserByIdWithFullInfo minus the pictures, and DeptId again fixed to "0".
            while (dr.Read())
            {
                SystemUser model = new SystemUser();
                model.UserId = dr["USER_ID"].ToString();
                model.UserCode = dr["USER_CODE"].ToString();
                model.UserName = dr["UESR_NAME"].ToString();
                model.Password = dr["PASSWORD"].ToString();
                model.IsInvalid = Convert.ToBoolean(dr["FLAG_INVALID"]);
                model.InputCode = dr["INPUT_CODE"].ToString();
                model.FullCode = dr["FULL_CODE"].ToString();
                model.UserClassId = Convert.ToInt32(dr["USER_CLASS_ID"]);
                model.OrderNo = Convert.ToInt32(dr["ORDER_NO"]);
                model.UserSysId = dr["USER_SYS_ID"].ToString();
                model.DeptId = "0"; //如果存在其他表，需从新从DB中取值
                model.IsSysInvalid = Convert.ToBoolean(dr["FLAG_SYSINVALID"]);
                model.IsPrescribe = Convert.ToBoolean(dr["FLAG_PRESCRIBE"]);
                model.IsAnesthesia = Convert.ToBoolean(dr["FLAG_ANESTHESIA"]);
                model.IsBlood = Convert.ToBoolean(dr["FLAG_BLOOD"]);
                model.IsExpensiveMed = Convert.ToBoolean(dr["FLAG_EXPENSIVE_MED"]);
                model.IsPoisonMed = Convert.ToBoolean(dr["FLAG_POISON_MED"]);
                model.IsOperation = Convert.ToBoolean(dr["FLAG_OPERATION"]);
                model.StartTime = Convert.ToDateTime(dr["START_TIME"]);
                model.StopTime = Convert.ToDateTime(dr["STOP_TIME"]);
                model.RoleId = Convert.ToInt32(dr["ROLE_ID"]);
                model.IsRegister = Convert.ToBoolean(dr["FLAG_REGISTER"]);
                model.HospitalId = dr["HOSPITAL_ID"].ToString();
                retMe.Add(model);
            }
            // The reader is closed once after the loop, whether zero or many rows were read.
            dr.Close();
            dr.Dispose();
            if (!isTran)
            {
                helper.Close();
            }
            return retMe;
        }

        /// <summary>
        /// Returns the USERS_SYS rows for a USER_ID as a DataSet with all table columns. It reads
        /// the table directly rather than the view and keeps only rows whose FLAG_INVALID is 0.
        /// </summary>
        public DataSet SelectSystemUserDsByUserId(string UserId)
        {
            string strSql = " select * from [HEALTH].[COMM].USERS_SYS where USER_ID = @USER_ID and FLAG_INVALID=0";
            SqlParameter[] parameters = { 
            new SqlParameter("@USER_ID",SqlDbType.VarChar,30)
        };
            parameters[0].Value = UserId;
            MSSQLHelper helper = getHelper();
            DataSet ret = null;
            try
            {
                // ExecSqlReDs returns a DataSet, so this method has no reader to close.
                ret = helper.ExecSqlReDs(strSql, parameters);
            }
            catch (Exception ex)
            {
                FailTran();
                ErrorLog.AddErrorLog("", ex, "");
                return null;
            }
            return ret;
        }

        /// <summary>
        /// Creates a new USERS_SYS row for model and returns true unless the insert throws. The new
        /// USER_SYS_ID is written into model.UserSysId before the insert runs, so the caller's
        /// model carries that id even when the insert then fails.
        /// </summary>
        public Boolean InsertNewSystemUser(SystemUser model)
        {
            // The serial DAL comes from the ClassBuilder factory. GetNewSerial is asked for the
            // next value keyed by "USER_SYS_ID", and the result is turned into a string for the
            // VarChar key column.
            ICreateSerial serialDal = ClassBuilder.GetInstance().Factory.GetDALInstance<ICreateSerial>();
            string sysUserId = serialDal.GetNewSerial("USER_SYS_ID").ToString();

            model.UserSysId = sysUserId;

            #region SQL
            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO [HEALTH].[COMM].[USERS_SYS] (");
            strSql.Append(
                "[USER_SYS_ID],[USER_ID],[DEPT_ID],[FLAG_INVALID],[FLAG_PRESCRIBE],[FLAG_ANESTHESIA],[FLAG_BLOOD]," +
                "[FLAG_EXPENSIVE_MED],[FLAG_POISON_MED],[FLAG_OPERATION],[START_TIME],[STOP_TIME],[ROLE_ID],[FLAG_REGISTER],[HOSPITAL_ID]");
            strSql.Append(") VALUES (");
            strSql.Append("@USER_SYS_ID,@USER_ID,@DEPT_ID,@FLAG_INVALID,@FLAG_PRESCRIBE,@FLAG_ANESTHESIA,@FLAG_BLOOD," +
             "@FLAG_EXPENSIVE_MED,@FLAG_POISON_MED,@FLAG_OPERATION,@START_TIME,@STOP_TIME,@ROLE_ID,@FLAG_REGISTER,@HOSPITAL_ID)");
            #endregion

            // Values are assigned below by array index while the SQL binds by name. Reordering
            // this array without changing the index assignments would put values into the wrong
            // columns.
            SqlParameter[] parameters = { 
                new SqlParameter("@USER_SYS_ID",SqlDbType.VarChar),
                new SqlParameter("@USER_ID",SqlDbType.VarChar),
                new SqlParameter("@DEPT_ID",SqlDbType.VarChar),
                new SqlParameter("@FLAG_INVALID",SqlDbType.Bit),
                new SqlParameter("@FLAG_PRESCRIBE",SqlDbType.Bit),
                new SqlParameter("@FLAG_ANESTHESIA",SqlDbType.Bit),
                new SqlParameter("@FLAG_BLOOD",SqlDbType.Bit),
                new SqlParameter("@FLAG_EXPENSIVE_MED",SqlDbType.Bit),
                new SqlParameter("@FLAG_POISON_MED",SqlDbType.Bit),
                new SqlParameter("@FLAG_OPERATION",SqlDbType.Bit),
                new SqlParameter("@START_TIME",SqlDbType.DateTime),
                new SqlParameter("@STOP_TIME",SqlDbType.DateTime),
                new SqlParameter("@ROLE_ID",SqlDbType.Int),
                new SqlParameter("@FLAG_REGISTER",SqlDbType.Bit),
                new SqlParameter("@HOSPITAL_ID",SqlDbType.VarChar)
            };
            parameters[0].Value = model.UserSysId;
            parameters[1].Value = model.UserId;
            // DEPT_ID is always stored as "0", whatever model.DeptId holds, which matches the "0"
            // the read methods put back.
            parameters[2].Value = "0";
            parameters[3].Value = model.IsInvalid;
            parameters[4].Value = model.IsPrescribe;
            parameters[5].Value = model.IsAnesthesia;
            parameters[6].Value = model.IsBlood;
            parameters[7].Value = model.IsExpensiveMed;
            parameters[8].Value = model.IsPoisonMed;
            parameters[9].Value = model.IsOperation;
            parameters[10].Value = model.StartTime;
            parameters[11].Value = model.StopTime;
            parameters[12].Value = model.RoleId;
            parameters[13].Value = model.IsRegister;
            parameters[14].Value = model.HospitalId;
            MSSQLHelper helper = base.getHelper();
            Boolean result = true;
            // ExecSqlReInt's return value is not checked, so true means only that no exception was
            // thrown.
            try
            {
                helper.ExecSqlReInt(strSql.ToString(), parameters);
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog("25", e, "");
                base.FailTran();
                result = false;
            }
            finally
            {
                // The finally block runs on both success and failure, closing the helper only when
                // no transaction is active.
                if (!base.isTran)
                {
                    helper.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Overwrites every listed column of the USERS_SYS row whose USER_SYS_ID equals
        /// model.UserSysId. The affected-row count is not checked, so an id that matches no row
        /// still returns true; false means the statement threw.
        /// </summary>
        public Boolean UpdateSystemUser(SystemUser model)
        {
            #region SQL
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE  [HEALTH].[COMM].[USERS_SYS] SET ");
            strSql.Append(" [USER_ID]=@USER_ID,");
            strSql.Append(" [DEPT_ID]=@DEPT_ID,");
            strSql.Append(" [FLAG_INVALID]=@FLAG_INVALID,");
            strSql.Append(" [FLAG_PRESCRIBE]=@FLAG_PRESCRIBE,");
            strSql.Append(" [FLAG_ANESTHESIA]=@FLAG_ANESTHESIA,");
            strSql.Append(" [FLAG_BLOOD]=@FLAG_BLOOD,");
            strSql.Append(" [FLAG_EXPENSIVE_MED]=@FLAG_EXPENSIVE_MED,");
            strSql.Append(" [FLAG_POISON_MED]=@FLAG_POISON_MED,");
            strSql.Append(" [FLAG_OPERATION]=@FLAG_OPERATION,");
            strSql.Append(" [START_TIME]=@START_TIME,");
            strSql.Append(" [STOP_TIME]=@STOP_TIME,");
            strSql.Append(" [ROLE_ID]=@ROLE_ID,");
            strSql.Append(" [FLAG_REGISTER]=@FLAG_REGISTER,");
            strSql.Append(" [HOSPITAL_ID]=@HOSPITAL_ID ");
            strSql.Append(" WHERE  ");
            // USER_SYS_ID is the only key in the WHERE clause and is not in the SET list, so this
            // method cannot change it.
            strSql.Append("USER_SYS_ID=@USER_SYS_ID");
            #endregion

            SqlParameter[] parameters = { 
                new SqlParameter("@USER_SYS_ID",SqlDbType.VarChar),
                new SqlParameter("@USER_ID",SqlDbType.VarChar),
                new SqlParameter("@DEPT_ID",SqlDbType.VarChar),
                new SqlParameter("@FLAG_INVALID",SqlDbType.Bit),
                new SqlParameter("@FLAG_PRESCRIBE",SqlDbType.Bit),
                new SqlParameter("@FLAG_ANESTHESIA",SqlDbType.Bit),
                new SqlParameter("@FLAG_BLOOD",SqlDbType.Bit),
                new SqlParameter("@FLAG_EXPENSIVE_MED",SqlDbType.Bit),
                new SqlParameter("@FLAG_POISON_MED",SqlDbType.Bit),
                new SqlParameter("@FLAG_OPERATION",SqlDbType.Bit),
                new SqlParameter("@START_TIME",SqlDbType.DateTime),
                new SqlParameter("@STOP_TIME",SqlDbType.DateTime),
                new SqlParameter("@ROLE_ID",SqlDbType.Int),
                new SqlParameter("@FLAG_REGISTER",SqlDbType.Bit),
                new SqlParameter("@HOSPITAL_ID",SqlDbType.VarChar)
            };
            parameters[0].Value = model.UserSysId;
            parameters[1].Value = model.UserId;
            // DEPT_ID is reset on every update. Here it is passed as the int 0 to a VarChar
            // parameter, while the insert passes the string "0".
            parameters[2].Value = 0;
            parameters[3].Value = model.IsInvalid;
            parameters[4].Value = model.IsPrescribe;
            parameters[5].Value = model.IsAnesthesia;
            parameters[6].Value = model.IsBlood;
            parameters[7].Value = model.IsExpensiveMed;
            parameters[8].Value = model.IsPoisonMed;
            parameters[9].Value = model.IsOperation;
            parameters[10].Value = model.StartTime;
            parameters[11].Value = model.StopTime;
            parameters[12].Value = model.RoleId;
            parameters[13].Value = model.IsRegister;
            parameters[14].Value = model.HospitalId;
            MSSQLHelper helper = base.getHelper();
            Boolean result = true;
            try
            {
                helper.ExecSqlReInt(strSql.ToString(), parameters);
            }
            catch (Exception e)
            {
                // As in the insert, the exception is logged under a fixed code, FailTran is called
                // and false is returned. The finally block still handles closing.
                ErrorLog.AddErrorLog("26", e, "");
                base.FailTran();
                result = false;
            }
            finally
            {
                if (!base.isTran)
                {
                    helper.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// 根据职工名的输入码获取注册医生
        /// </summary>
        /// <param name="InputCode">职工名的输入码</param>
        /// <returns></returns>
        public DataSet SelectRegisterDoctorByInputCode(string InputCode)
        {
            // Builds a doctor lookup list. It keeps users with FLAG_INVALID and FLAG_SYSINVALID
            // both 0 and FLAG_REGISTER=1, joins DEPTS for the department name, and sorts by
            // ORDER_NO. The code is matched as a prefix of INPUT_CODE, USER_CODE or FULL_CODE:
            // input "zs" matches an INPUT_CODE of "zsan". Columns come back under Chinese aliases,
            // so callers must read them by those names.
            string strSql = @"SELECT A.INPUT_CODE AS 拼音,A.UESR_NAME AS 医生,B.DEPT_NAME AS 部门,A.USER_CODE AS 职工号,A.USER_SYS_ID AS 职工系统ID,B.DEPT_ID AS 部门ID " +
                                " FROM " +
                                " [HEALTH].[COMM].USERINFO_VIEW AS A INNER JOIN" +
                                " [HEALTH].[COMM].DEPTS AS B " +
                                " ON A.DEPT_ID=B.DEPT_ID " +
                                " WHERE A.FLAG_INVALID=0 AND FLAG_SYSINVALID=0 AND A.FLAG_REGISTER=1" +
                                " AND  (A.INPUT_CODE LIKE @InputCode + '%' OR USER_CODE LIKE @InputCode + '%' OR A.FULL_CODE LIKE @InputCode + '%')  ORDER BY A.ORDER_NO";
            SqlParameter[] parameters = { 
                new SqlParameter("@InputCode",SqlDbType.VarChar)
            };
            // A null code becomes an empty string. The pattern is then just '%', which matches
            // every user that passes the flag filters.
            parameters[0].Value = InputCode ?? "";
            DataSet ret = null;
            MSSQLHelper helper = getHelper();
            try
            {
                ret = helper.ExecSqlReDs(strSql, parameters);
            }
            catch (Exception e)
            {
                // On failure the error is logged under a fixed code, FailTran is called, the
                // helper is closed and null is returned. A DataSet is returned only when the query
                // completes.
                if(ret!=null)
                {
                    ret.Dispose();
                }
                ErrorLog.AddErrorLog("27", e, "SystemUserDALMSSQL");
                FailTran();
                helper.Close();
                return null;
            }
            return ret;
        }

        #endregion

        /// <summary>
        /// 克隆自身
        /// </summary>
        /// <param name="transfer">DAL事务</param>
        /// <returns>克隆DAL</returns>
        public override IDAL Clone(ITransfer transfer)
        {
            // Returns a new instance bound to the given transfer. Nothing is copied from this one,
            // since the class keeps no state of its own.
            return new SystemUserDALMSSQL(transfer);
        }

        public override object Clone()
        {
            // The parameterless Clone returns a new instance built without a transfer.
            return new SystemUserDALMSSQL();
        }

        /// <summary>
        /// 根据职工名的输入码获取开药医生
        /// </summary>
        /// <param name="InputCode">职工名的输入码</param>
        /// <returns></returns>
        public DataSet SelectPrescribeDoctorByInputCode(string InputCode)
        {
          
            // Same shape as the register-doctor lookup, but it selects prescribers (FLAG_PRESCRIBE
            // > 0), returns USER_ID instead of USER_CODE, and sorts by INPUT_CODE rather than
            // ORDER_NO.
            string strSql = @"SELECT A.INPUT_CODE AS 拼音,A.UESR_NAME AS 医生,B.DEPT_NAME AS 部门,A.USER_ID AS 职工ID,A.USER_SYS_ID AS 职工系统ID,B.DEPT_ID AS 部门ID" +
                            " FROM " +
                            " [HEALTH].[COMM].USERINFO_VIEW AS A INNER JOIN" +
                            " [HEALTH].[COMM].DEPTS AS B  ON A.DEPT_ID=B.DEPT_ID WHERE A.FLAG_INVALID=0 AND FLAG_SYSINVALID=0 AND FLAG_PRESCRIBE >0 " +
                            " AND  (A.INPUT_CODE LIKE @InputCode + '%' OR USER_CODE LIKE @InputCode + '%' OR A.FULL_CODE LIKE @InputCode + '%')  ORDER BY A.INPUT_CODE";
            SqlParameter[] parameters = { 
                new SqlParameter("@InputCode",SqlDbType.VarChar)
            };
            // Null input is treated as an empty string, giving the pattern '%' and so returning
            // every valid prescriber.
            parameters[0].Value = InputCode ?? "";
            DataSet ret = null;
            MSSQLHelper helper = getHelper();
            try
            {
                ret = helper.ExecSqlReDs(strSql, parameters);
            }
            catch (Exception e)
            {
                if(ret!=null)
                {
                    ret.Dispose();
                }  
                ErrorLog.AddErrorLog("28", e, "SystemUserDALMSSQL");
                FailTran();
                helper.Close();
                return null;
            }
            return ret;
        }

        public DataSet SelectPrescribeDoctorByInputCodeDeptID(string inputCode, string deptID)
        {
            // Adds B.DEPT_ID=@deptID to the prescriber lookup. Every other filter, the returned
            // columns and the INPUT_CODE ordering match SelectPrescribeDoctorByInputCode.
            string strSql = @"SELECT A.INPUT_CODE AS 拼音,A.UESR_NAME AS 医生,B.DEPT_NAME AS 部门,A.USER_ID AS 职工ID,A.USER_SYS_ID AS 职工系统ID,B.DEPT_ID AS 部门ID" +
                          " FROM " +
                          " [HEALTH].[COMM].USERINFO_VIEW AS A INNER JOIN" +
                          " [HEALTH].[COMM].DEPTS AS B  ON A.DEPT_ID=B.DEPT_ID WHERE A.FLAG_INVALID=0 AND FLAG_SYSINVALID=0 AND FLAG_PRESCRIBE >0 " +
                          " AND  (A.INPUT_CODE LIKE @inputCode + '%' OR USER_CODE LIKE @inputCode + '%' OR A.FULL_CODE LIKE @inputCode + '%') AND B.DEPT_ID=@deptID" +
                          "  ORDER BY A.INPUT_CODE";
            //拼音有重复，通过部门过滤
            SqlParameter[] parameters = { 
                new SqlParameter("@inputCode",SqlDbType.VarChar),
                new SqlParameter("@deptID",SqlDbType.VarChar)
            };
            parameters[0].Value = inputCode ?? "";
            // deptID is compared with = rather than LIKE, so it must equal DEPT_ID exactly; only
            // the input code is a prefix match.
            parameters[1].Value = deptID ?? "";
            DataSet ret = null;
            MSSQLHelper helper = getHelper();
            try
            {
                ret = helper.ExecSqlReDs(strSql, parameters);
            }
            catch (Exception e)
            {
                if (ret != null)
                {
                    ret.Dispose();
                } 
                ErrorLog.AddErrorLog("", e, "SystemUserDALMSSQL");
                FailTran();
                helper.Close();
                return null;
            }
            return ret;
        }

        /// <summary>
        /// 查找药剂操作员
        /// </summary>
        /// <param name="inputCode"></param>
        /// <returns></returns>
        public DataSet SelectDrugOperator(string inputCode)
        {
            // Single quotes are removed before the search, so "o'b" is searched as "ob". A null
            // inputCode throws NullReferenceException here, before the try block.
            inputCode = inputCode.Replace("'", "");
            // Keeps users whose DEPT_ID appears in DRUG_STORE_DEPTS and whose FLAG_INVALID is 0,
            // matching the code as a prefix of INPUT_CODE only. FLAG_SYSINVALID is not tested, and
            // with no ORDER BY the row order is left to the server.
            string strSql = "SELECT INPUT_CODE,USER_SYS_ID,UESR_NAME FROM [HEALTH].[COMM].[USERINFO_VIEW] WHERE DEPT_ID IN (SELECT DEPT_ID FROM [HEALTH].[COMM].[DRUG_STORE_DEPTS])"
                          + " AND FLAG_INVALID=0 AND INPUT_CODE LIKE @inputCode + '%'";
            SqlParameter[] parameters = { 
                new SqlParameter("@inputCode",SqlDbType.VarChar)
            };
            parameters[0].Value = inputCode;
            DataSet ret = null;
            MSSQLHelper helper = getHelper();
            try
            {
                ret = helper.ExecSqlReDs(strSql, parameters);
            }
            catch (Exception e)
            {
                if(ret!=null)
                {
                    ret.Dispose();
                } 
                // Same failure handling as the doctor lookups: log under a fixed code, FailTran,
                // close the helper, return null.
                ErrorLog.AddErrorLog("266", e, "SystemUserDALMSSQL");
                FailTran();
                helper.Close();
                return null;
            }
            return ret;
        }
    }
}
