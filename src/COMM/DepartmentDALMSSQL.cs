/*
 * Reads and writes department records in the DEPTS table on SQL Server, plus lookups in the
 * pharmacy, drug-store, user and hospital tables. It does this through an MSSQLHelper taken from
 * the inherited getHelper. Each method builds parameterized SQL and runs it through ExecSqlReInt,
 * ExecSqlReDr or ExecSqlReDs, then maps the result to a Department, a DataSet, a dictionary or a
 * count. Most methods catch exceptions, log them through ErrorLog under a short code, often call
 * FailTran, and return false, null or 0 instead of throwing. The inherited isTran flag decides
 * whether a method closes the helper itself, so a caller inside a transaction keeps one helper
 * across several calls. SelectDepartmentByCode resolves a code to an ID and then calls
 * SelectDepartmentById, so a lookup by code costs two queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZYUtilTools;
using DORDATIXModel;
using System.Data.SqlClient;
using System.Data;

namespace JALVOLOR.COMM
{
    /// <summary>
    /// 部门
    /// </summary>
    public class DepartmentDALMSSQL : AbstractDALMSSQL, IDepartmentDAL
    {
        /// <summary>
        /// 无参构造
        /// </summary>
        public DepartmentDALMSSQL()
        {
        }

        /// <summary>
        /// 带中间件构造函数
        /// </summary>
        /// <param name="transfer">中间件</param>
        public DepartmentDALMSSQL(ITransfer transfer)
            : base(transfer)
        {
        }

        #region IDepartmentDAL 成员

        /// <summary>
        /// 新增科室
        /// </summary>
        /// <param name="deptartment">科室模型类</param>
        /// <returns>成功或失败</returns>
        public bool InsertDepartment(Department deptartment)
        {
            // The new ID comes from the serial service under the key "DEPT_ID" and is written onto
            // the passed-in object before the insert runs, so the caller sees the new DeptId even
            // when the insert then fails.
            ICreateSerial m_Serial = (ClassBuilder.GetInstance().Factory.GetDALInstance<ICreateSerial>());
            string uuid = m_Serial.GetNewSerial("DEPT_ID").ToString();
            deptartment.DeptId = uuid;

            MSSQLHelper helper = getHelper();
            StringBuilder strSql = new StringBuilder();
            // The column list, the VALUES placeholders, the parameters array and the index
            // assignments below must all keep the same order, because the values are set by array
            // position and not by name.
            strSql.Append("INSERT INTO  [HEALTH].[COMM].[DEPTS](");
            strSql.Append("DEPT_ID,DEPT_CODE,DEPT_NAME,DEPT_ALIAS,HOSPITAL_ID,PARENT_DEPT_ID,ACCOUNT_DEPT_ID,INPUT_CODE,INPUT_ALIAS_CODE,FULL_CODE,FULL_ALIAS_CODE,FLAG_INVALID,START_TIME,STOP_TIME,DEPT_CLASS_ID,ORDER_NO,FLAG_REGISTER)");
            strSql.Append(" VALUES (");
            strSql.Append("@DEPT_ID,@DEPT_CODE,@DEPT_NAME,@DEPT_ALIAS,@HOSPITAL_ID,@PARENT_DEPT_ID,@ACCOUNT_DEPT_ID,@INPUT_CODE,@INPUT_ALIAS_CODE,@FULL_CODE,@FULL_ALIAS_CODE,@FLAG_INVALID,@START_TIME,@STOP_TIME,@DEPT_CLASS_ID,@ORDER_NO,@FLAG_REGISTER)");

            // Unlike UpdateDepartment, these parameters declare no size, so string values are sent
            // at whatever length the model holds.
            SqlParameter[] parameters = {
					new SqlParameter("@DEPT_ID", SqlDbType.VarChar),			
					new SqlParameter("@DEPT_CODE", SqlDbType.VarChar),					
					new SqlParameter("@DEPT_NAME", SqlDbType.VarChar),					
					new SqlParameter("@DEPT_ALIAS", SqlDbType.VarChar),					
                    new SqlParameter("@HOSPITAL_ID",SqlDbType.VarChar),    
                    new SqlParameter("@PARENT_DEPT_ID",SqlDbType.VarChar),
                    new SqlParameter("@ACCOUNT_DEPT_ID",SqlDbType.VarChar), 
					new SqlParameter("@INPUT_CODE", SqlDbType.VarChar),					
					new SqlParameter("@INPUT_ALIAS_CODE", SqlDbType.VarChar),
					new SqlParameter("@FULL_CODE", SqlDbType.VarChar),						
					new SqlParameter("@FULL_ALIAS_CODE", SqlDbType.VarChar),					
					new SqlParameter("@FLAG_INVALID", SqlDbType.Bit),		
					new SqlParameter("@START_TIME", SqlDbType.DateTime),	
					new SqlParameter("@STOP_TIME", SqlDbType.DateTime),		
                    new SqlParameter("@DEPT_CLASS_ID",SqlDbType.Int),    
                    new SqlParameter("@ORDER_NO",SqlDbType.Int),
                    new SqlParameter("@FLAG_REGISTER",SqlDbType.Bit)};
            parameters[0].Value = deptartment.DeptId;
            parameters[1].Value = deptartment.DeptCode;
            parameters[2].Value = deptartment.DeptName;
            parameters[3].Value = deptartment.DeptAlias;
            parameters[4].Value = deptartment.HospitalId;
            parameters[5].Value = deptartment.ParentDeptId;
            parameters[6].Value = deptartment.AccountDeptId;
            parameters[7].Value = deptartment.InputCode;
            parameters[8].Value = deptartment.InputAliasCode;
            parameters[9].Value = deptartment.FullCode;
            parameters[10].Value = deptartment.FullAliasCode;
            parameters[11].Value = deptartment.IsInvalid;
            // START_TIME and STOP_TIME ignore the model's StartTime and StopTime. A new department
            // always starts at the current time and stops exactly ten years later, for example on
            // the same calendar day ten years on.
            parameters[12].Value = DateTime.Now;
            parameters[13].Value = DateTime.Now.AddYears(10);
            parameters[14].Value = deptartment.DeptClassId;
            parameters[15].Value = deptartment.OrderNo;
            parameters[16].Value = deptartment.IsRegister;
            // Success only means that no exception was thrown, because the value returned by
            // ExecSqlReInt is not used.
            bool result = true;
            try
            {
                helper.ExecSqlReInt(strSql.ToString(), parameters);
            }
            catch (Exception er)
            {
                result =  false;
                // Code "10" marks this insert in the error log, and FailTran then reports the
                // failure to the inherited transaction handling.
                ErrorLog.AddErrorLog("10", er, "DepartmentMSSQL");
                this.FailTran();
            }
            finally
            {
                // Close is skipped while isTran is set, which leaves the helper for the caller's
                // later statements in the same transaction.
                if (!isTran)
                    helper.Close();
            }
            return result;
        }

        /// <summary>
        /// 根据科室ID获取科室实体
        /// </summary>
        /// <param name="id">科室id</param>
        /// <returns>科室实体</returns>
        public Department SelectDepartmentById(string id)
        {
            StringBuilder strSql = new StringBuilder();
            // TOP 1 maps at most one row, so if DEPT_ID were duplicated only one of the matches
            // would be returned. This query has no FLAG_INVALID filter, so soft-deleted
            // departments are still found by ID.
            strSql.Append("SELECT  TOP 1 DEPT_ID,DEPT_CODE,DEPT_NAME,DEPT_ALIAS,HOSPITAL_ID,PARENT_DEPT_ID,ACCOUNT_DEPT_ID,INPUT_CODE,INPUT_ALIAS_CODE,FULL_CODE,FULL_ALIAS_CODE,FLAG_INVALID,START_TIME,STOP_TIME,DEPT_CLASS_ID,ORDER_NO,FLAG_REGISTER FROM  [HEALTH].[COMM].[DEPTS] ");
            strSql.Append(" WHERE DEPT_ID=@DEPT_ID ");
            SqlParameter[] parameters = { new SqlParameter("@DEPT_ID", SqlDbType.VarChar)};
            parameters[0].Value = id;

            Department dept = null;
            MSSQLHelper helper = getHelper();
            SqlDataReader dr = null;
            try
            {
                dr = helper.ExecSqlReDr(strSql.ToString(), parameters);
                // When no row matches, dept stays null and the method returns null, just as it
                // does after an error.
                if (dr.Read())
                {
                    dept = new Department();
                    // ToString on a DBNull value gives an empty string, so NULL text columns
                    // arrive in the model as "" and not as null.
                    dept.DeptId = dr["DEPT_ID"].ToString();
                    dept.DeptCode = dr["DEPT_CODE"].ToString();
                    dept.DeptName = dr["DEPT_NAME"].ToString();
                    dept.DeptAlias = dr["DEPT_ALIAS"].ToString();
                    dept.HospitalId = dr["HOSPITAL_ID"].ToString();
                    dept.ParentDeptId = dr["PARENT_DEPT_ID"].ToString();
                    dept.AccountDeptId = dr["ACCOUNT_DEPT_ID"].ToString();
                    dept.InputCode = dr["INPUT_CODE"].ToString();
                    dept.InputAliasCode = dr["INPUT_ALIAS_CODE"].ToString();
                    dept.FullCode = dr["FULL_CODE"].ToString();
                    dept.FullAliasCode = dr["FULL_ALIAS_CODE"].ToString();
                    // The bit column is turned into the text "True" or "False" and parsed back. A
                    // NULL becomes "", and Convert.ToBoolean and Convert.ToInt32 throw on "",
                    // which sends the whole read to the catch below.
                    dept.IsInvalid = Convert.ToBoolean(dr["FLAG_INVALID"].ToString());
                    dept.DeptClassId = Convert.ToInt32(dr["DEPT_CLASS_ID"].ToString());
                    dept.OrderNo = Convert.ToInt32(dr["ORDER_NO"].ToString());
                    // NULL dates also show up as "" and are skipped, so StartTime and StopTime
                    // keep whatever value a new Department has.
                    if (dr["START_TIME"].ToString() != "")
                    {
                        dept.StartTime = Convert.ToDateTime(dr["START_TIME"]);
                    }
                    if (dr["STOP_TIME"].ToString() != "")
                    {
                        dept.StopTime = Convert.ToDateTime(dr["STOP_TIME"]);
                    }
                    // FLAG_REGISTER is converted straight from the column value. A DBNull here
                    // throws InvalidCastException, which is also caught and turns the result into
                    // null.
                    dept.IsRegister = Convert.ToBoolean(dr["FLAG_REGISTER"]);
                    
                }
            }
            catch (Exception er)
            {
                // Any failure, including a conversion error on a row that was found, closes the
                // reader, logs code "11:" plus the requested id, and returns null. The finally
                // block still runs after that return.
                this.FailTran();
                if (dr != null && !dr.IsClosed)
                {
                    dr.Close(); dr.Dispose();
                }
                ErrorLog.AddErrorLog("11:"+id, er, "DepartmentMSSQL");
                return null;
            }
            finally
            {
                // This is the normal path's cleanup: the reader is closed before the helper,
                // because the helper is only closed outside a transaction.
                if (dr != null)
                {
                    dr.Close(); dr.Dispose();
                }
                if (!isTran)
                    helper.Close();
            }
            return dept;
        }

        /// <summary>
        /// 根据科室代码获取科室信息
        /// </summary>
        /// <param name="code">科室代码</param>
        /// <returns>科室信息</returns>
        public Department SelectDepartmentByCode(string code)
        {
            // Only valid rows (FLAG_INVALID = 0) can match. Only the ID is read here, and the full
            // entity is loaded by the second query at the end of the method.
            string strSql = "SELECT DEPT_ID FROM  [HEALTH].[COMM].[DEPTS] WHERE DEPT_CODE = @CODE AND FLAG_INVALID = 0";
            
            SqlParameter[] parameter = { new SqlParameter("@CODE",SqlDbType.VarChar)};
            parameter[0].Value = code;

            MSSQLHelper helper = getHelper();
            SqlDataReader dr = null;
            string str = "";
            try
            {
                dr = helper.ExecSqlReDr(strSql, parameter);
                // Only the first row is read. If two valid departments shared a code, the query
                // has no ORDER BY, so which one wins is not fixed.
                if (dr.Read())
                {
                    str = dr["DEPT_ID"].ToString();
                }
                // The reader is closed here on success, so the finally block only needs to deal
                // with the helper.
                dr.Close(); dr.Dispose();
            }
            catch (Exception er)
            {
                if (dr != null && !dr.IsClosed)
                {
                    dr.Close(); dr.Dispose();
                }
                ErrorLog.AddErrorLog("12:"+code, er, "DepartmentMSSQL");
                // After an error str is still "", so the check below returns null, and the caller
                // cannot tell a failure from a code that does not exist.
                FailTran();
            }
            finally
            {
                if (!isTran)
                {
                    helper.Close();
                }
            }
            
            // An empty ID means not found, failed, or a NULL DEPT_ID, and all three give null.
            // Otherwise the found ID is passed to SelectDepartmentById, which opens its own helper
            // through getHelper.
            if (str == "")
                return null;

            return SelectDepartmentById(str);
        }

        /// <summary>
        /// 修改指定科室实体
        /// </summary>
        /// <param name="deptartment">科室实体类</param>
        /// <returns>成功或失败</returns>
        public bool UpdateDepartment(Department deptartment)
        {
            // Every column except DEPT_ID is overwritten from the model, including START_TIME and
            // STOP_TIME, which the insert sets by itself. The caller should therefore pass a fully
            // populated Department, such as one read by SelectDepartmentById.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE [HEALTH].[COMM].[DEPTS] SET ");
            strSql.Append("DEPT_CODE=@DEPT_CODE,");
            strSql.Append("DEPT_NAME=@DEPT_NAME,");
            strSql.Append("DEPT_ALIAS=@DEPT_ALIAS,");
            strSql.Append("HOSPITAL_ID=@HOSPITAL_ID,");
            strSql.Append("PARENT_DEPT_ID=@PARENT_DEPT_ID,");
            strSql.Append("ACCOUNT_DEPT_ID=@ACCOUNT_DEPT_ID,");
            strSql.Append("INPUT_CODE=@INPUT_CODE,");
            strSql.Append("INPUT_ALIAS_CODE=@INPUT_ALIAS_CODE,");
            strSql.Append("FULL_CODE=@FULL_CODE,");
            strSql.Append("FULL_ALIAS_CODE=@FULL_ALIAS_CODE,");
            strSql.Append("FLAG_INVALID=@FLAG_INVALID,");
            strSql.Append("START_TIME=@START_TIME,");
            strSql.Append("STOP_TIME=@STOP_TIME,");
            strSql.Append("DEPT_CLASS_ID=@DEPT_CLASS_ID,");
            strSql.Append("ORDER_NO=@ORDER_NO,");
            strSql.Append("FLAG_REGISTER=@FLAG_REGISTER ");
            strSql.Append(" WHERE DEPT_ID=@DEPT_ID ");
            // These parameters declare sizes, and ADO.NET cuts string values to the declared size.
            // For example, a 12-character DeptCode is stored as its first 10 characters, and
            // FullCode is cut at 200.
            SqlParameter[] parameters = {
					new SqlParameter("@DEPT_ID", SqlDbType.VarChar,10),			
					new SqlParameter("@DEPT_CODE", SqlDbType.VarChar,10),					
					new SqlParameter("@DEPT_NAME", SqlDbType.VarChar,50),					
					new SqlParameter("@DEPT_ALIAS", SqlDbType.VarChar,50),					
					new SqlParameter("@HOSPITAL_ID", SqlDbType.VarChar,10),					
					new SqlParameter("@PARENT_DEPT_ID", SqlDbType.VarChar,50),					
					new SqlParameter("@ACCOUNT_DEPT_ID", SqlDbType.VarChar,50),					
					new SqlParameter("@INPUT_CODE", SqlDbType.VarChar,50),					
					new SqlParameter("@INPUT_ALIAS_CODE", SqlDbType.VarChar,50),					
					new SqlParameter("@FULL_CODE", SqlDbType.VarChar,200),					
					new SqlParameter("@FULL_ALIAS_CODE", SqlDbType.VarChar,200),					
					new SqlParameter("@FLAG_INVALID", SqlDbType.Bit,1),					
					new SqlParameter("@START_TIME", SqlDbType.DateTime),					
					new SqlParameter("@STOP_TIME", SqlDbType.DateTime),					
					new SqlParameter("@DEPT_CLASS_ID", SqlDbType.Int,4),					
					new SqlParameter("@ORDER_NO", SqlDbType.Int,4),
                    new SqlParameter("@FLAG_REGISTER", SqlDbType.Bit)
                    };
            parameters[0].Value = deptartment.DeptId;
            parameters[1].Value = deptartment.DeptCode;
            parameters[2].Value = deptartment.DeptName;
            parameters[3].Value = deptartment.DeptAlias;
            parameters[4].Value = deptartment.HospitalId;
            parameters[5].Value = deptartment.ParentDeptId;
            parameters[6].Value = deptartment.AccountDeptId;
            parameters[7].Value = deptartment.InputCode;
            parameters[8].Value = deptartment.InputAliasCode;
            parameters[9].Value = deptartment.FullCode;
            parameters[10].Value = deptartment.FullAliasCode;
            parameters[11].Value = deptartment.IsInvalid;
            parameters[12].Value = deptartment.StartTime;
            // Here the model's dates are written as given, so a Department whose dates were never
            // loaded will overwrite the stored START_TIME and STOP_TIME.
            parameters[13].Value = deptartment.StopTime;
            parameters[14].Value = deptartment.DeptClassId;
            parameters[15].Value = deptartment.OrderNo;
            parameters[16].Value = deptartment.IsRegister;
            
            MSSQLHelper helper = getHelper();
            bool result = true;
            try
            {
                // The WHERE clause matches on DEPT_ID only, and the affected-row count is not
                // checked, so an ID that matches nothing still returns true.
                helper.ExecSqlReInt(strSql.ToString(), parameters);
            }
            catch (Exception er)
            {
                result =  false;
                ErrorLog.AddErrorLog("13", er, "DepartmentMSSQL");
                FailTran();
            }
            finally
            {
                if (!isTran)
                    helper.Close();
            }
            return result;
        }
        /// <summary>
        /// 根据系统用户实体编号查找部门实体
        /// </summary>
        /// <param name="ID">用户编号</param>
        /// <returns>部门实体</returns>
        public Department SelectDepartmentBySystemUserID(int ID)
        {
            // The join on DEPT_ID finds the department of one row in USERS_SYS. Only DeptId and
            // DeptName are filled, and every other field of the returned Department keeps its
            // default.
            SqlDataReader dr = null;
            Department dept = null;
            string sql="SELECT A.DEPT_ID,DEPT_NAME FROM  [HEALTH].[COMM].[DEPTS] AS A INNER JOIN  [HEALTH].[COMM].[USERS_SYS] AS B ON A.DEPT_ID=B.DEPT_ID WHERE B.USER_SYS_ID=@ID";
            SqlParameter[] sqlParam = { new SqlParameter("@ID", System.Data.SqlDbType.VarChar) };
            sqlParam[0].Value = ID;
            MSSQLHelper helper=this.getHelper();
            try
            {
                // Only the execute call is inside the try. Exceptions thrown later by Read or by
                // the column access reach the caller and are not logged here.
                dr = helper.ExecSqlReDr(sql,sqlParam);
            }
            catch (Exception er)
            {
                if (dr != null && !dr.IsClosed)
                {
                    dr.Close(); 
                    dr.Dispose();
                }
                ErrorLog.AddErrorLog("14", er, "DepartmentMSSQL");
                return null;
            }
            // Only the first row is used. A user with no matching department, or no such user,
            // gives null.
            if (dr.Read())
            {
                dept = new Department();
                dept.DeptId = dr["DEPT_ID"].ToString();
                dept.DeptName = dr["DEPT_NAME"].ToString();
            }

            dr.Close();
            dr.Dispose();

            return dept;
        }

        /// <summary>
        /// 获取需要挂号科室列表
        /// </summary>
        /// <param name="InputCode">输入码</param>
        /// <returns>需要挂号科室列表</returns>
        public System.Data.DataSet SelectRegisterDepartmentByInputCode(string InputCode)
        {
            System.Data.DataSet ds = null;
            // Single quotes are stripped, and "%" is appended below, which turns the input into a
            // prefix match. For example, "nk" becomes "nk%" and matches departments whose
            // INPUT_CODE or DEPT_NAME starts with "nk". A null InputCode throws here, before the
            // try.
            InputCode = InputCode.Replace("'", "");
            // Only valid departments with FLAG_REGISTER=1 are listed, in ORDER_NO order. The
            // columns are renamed to the aliases in the query, so callers must read them by those
            // alias names.
            string str = "SELECT INPUT_CODE AS 拼音,DEPT_ID AS ID,DEPT_NAME AS 科室 FROM  [HEALTH].[COMM].[DEPTS] " +
                "WHERE FLAG_INVALID=0 AND (INPUT_CODE LIKE @INPUT_CODE OR DEPT_NAME LIKE @INPUT_CODE) AND FLAG_REGISTER=1  ORDER BY ORDER_NO ";
            SqlParameter[] parameters = { new SqlParameter("@INPUT_CODE", SqlDbType.VarChar) };
            parameters[0].Value = InputCode + "%";
            MSSQLHelper helper = this.getHelper();
            try
            {
                // On failure the error is logged as "15" and null is returned. Unlike most methods
                // here, this one does not call FailTran.
                ds = helper.ExecSqlReDs(str, parameters);
            }
            catch (Exception er)
            {
                if (ds != null)
                {
                    ds.Dispose();
                }
                ErrorLog.AddErrorLog("15", er, "DepartmentMSSQL");
                return null;
            }
            return ds;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns>克隆后的对象</returns>
        public override IDAL Clone(ITransfer transfer)
        {
            // This builds a new instance bound to the given transfer through the base constructor.
            // The parameterless Clone below builds one with no transfer.
            return new DepartmentDALMSSQL(transfer);
        }

        /// <summary>
        /// 克隆不带私有属性
        /// </summary>
        /// <returns>克隆</returns>
        public override object Clone()
        {
            return new DepartmentDALMSSQL();
        }
        /// <summary>
        /// 查询药房药库
        /// </summary>
        /// <param name="input">输入码</param>
        /// <returns>药房药库</returns>
        public DataSet SelectDrugStoreDepts(string input)
        {
            // This uses the same quote stripping and prefix match as
            // SelectRegisterDepartmentByInputCode, but only on INPUT_CODE, not on the name. Both
            // the drug-store row and the department row must be valid, and the results follow the
            // drug-store table's ORDER_NO.
            input = input.Replace("'", "");
            string strSql = "SELECT A.DEPT_ID,B.DEPT_NAME,B.INPUT_CODE FROM "
                            + "[HEALTH].[COMM].[DRUG_STORE_DEPTS] AS A INNER JOIN [HEALTH].[COMM].[DEPTS] AS B "
                            + "ON A.DEPT_ID=B.DEPT_ID WHERE A.FLAG_INVALID=0 AND B.FLAG_INVALID=0 "
                            +"AND B.INPUT_CODE LIKE @INPUT_CODE ORDER BY A.ORDER_NO ASC";
            SqlParameter[] parameters = { new SqlParameter("@INPUT_CODE", SqlDbType.VarChar) };
            parameters[0].Value = input + "%";
            MSSQLHelper helper = this.getHelper();
            DataSet ds = null;
            try
            {
                ds = helper.ExecSqlReDs(strSql, parameters);
            }
            catch (Exception er)
            {
                this.FailTran();
                // The failure is logged with code "37" and an empty source name, and the method
                // returns null without closing the helper.
                ErrorLog.AddErrorLog("37", er, "");
                return null;
            }
            return ds;
        }

        /// <summary>
        /// 查询所有的出库科室
        /// </summary>
        /// <returns>出库科室</returns>
        public DataSet SelectOutStorageDept()
        {
            DataSet ds = null;
            // Only the PHARMACY_DEPTS row is checked for validity, so departments soft-deleted in
            // DEPTS still appear.
            string strSql = "SELECT A.DEPT_ID,DEPT_NAME,INPUT_CODE,DEPT_ALIAS,INPUT_ALIAS_CODE,DEPT_CODE"
                            + " FROM [HEALTH].[COMM].[PHARMACY_DEPTS] A,[HEALTH].[COMM].[DEPTS] B WHERE A.FLAG_INVALID='0' AND A.DEPT_ID=B.DEPT_ID";
            MSSQLHelper helper = this.getHelper();
            try
            {
                // No parameters are needed. FLAG_INVALID is compared with the literal '0', which
                // SQL Server converts for the comparison. On error the result is null.
                ds = helper.ExecSqlReDs(strSql);
            }
            catch (Exception er)
            {
                ErrorLog.AddErrorLog("423", er, "");
                ds = null;
            }
            finally
            {
                if (!isTran)
                {
                    helper.Close();
                }
            }
            return ds;
        }

        /// <summary>
        /// 按科室ID获取相应的药房药库科室入库信息
        /// </summary>
        /// <param name="deptId">科室ID</param>
        /// <returns>药房药库科室</returns>
        public DataSet SelectStorageDepts(string deptId)
        {
            DataSet ds = null;
            StringBuilder builder = new StringBuilder();
            // The subquery finds the hospital of the given department and lists every drug-store
            // department of that hospital, with no FLAG_INVALID filter. For an unknown deptId the
            // subquery gives NULL, and comparing with NULL matches nothing, so the DataSet comes
            // back empty, not null.
            builder.Append("SELECT A.[DEPT_ID],B.[DEPT_NAME],B.[INPUT_CODE] FROM [HEALTH].[COMM].[DRUG_STORE_DEPTS] A ,[HEALTH].[COMM].[DEPTS] B WHERE A.[DEPT_ID]=B.[DEPT_ID] ");
            builder.Append("AND B.HOSPITAL_ID=(SELECT HOSPITAL_ID FROM [HEALTH].[COMM].[DEPTS] WHERE [DEPT_ID]=@DEPT_ID)");

            SqlParameter[] parameters = { 
                                            new SqlParameter("@DEPT_ID",SqlDbType.VarChar)
                                        };
            parameters[0].Value = deptId;

            MSSQLHelper helper = this.getHelper();
            try
            {
                // If the subquery returned more than one row, SQL Server would raise an error,
                // which is caught and turns the result into null.
                ds = helper.ExecSqlReDs(builder.ToString(), parameters);
            }
            catch (Exception ex)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("", ex, "DepartmentDALMSSQL");
                ds = null;
            }
            finally
            {
                if (!isTran)
                {
                    helper.Close();
                }
            }
            return ds;
        }
        /// <summary>
        /// 根据科室Id查询药房药库科室
        /// </summary>
        /// <param name="deptId">科室Id</param>
        /// <returns>药房药库科室</returns>
        public DataSet SelectPharmacyDeptsByDeptId(string deptId)
        {
            DataSet ds = null;
            // This returns at most one row and does not filter on FLAG_INVALID. Callers read
            // FLAG_INVALID from the returned row themselves, and a department that is not a
            // pharmacy department gives an empty table.
            string strSql = "SELECT  TOP 1 DEPT_ID,FLAG_INVALID,START_TIME,STOP_TIME,ORDER_NO FROM" +
                            " [HEALTH].[COMM].[PHARMACY_DEPTS] WHERE DEPT_ID=@DEPT_ID";
            SqlParameter[] parameters = { new SqlParameter("@DEPT_ID", SqlDbType.VarChar) };
            parameters[0].Value = deptId;
            MSSQLHelper helper = this.getHelper();
            try
            {
                ds = helper.ExecSqlReDs(strSql, parameters);
            }
            catch (Exception er)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("406", er, "DepartmentDALMSSQL");
                return null;
            }
            return ds;
        }
        
        /// <summary>
        /// 根据科室Id获取药库药剂科室
        /// </summary>
        /// <param name="deptId">科室Id</param>
        /// <returns>药库药剂科室</returns>
        public DataSet SelectDrugStoreDeptByDeptId(string deptId)
        {
            DataSet ds = null;
            // This is the same single-row lookup against DRUG_STORE_DEPTS. An empty table means
            // the department is not a drug-store department.
            string strSql = "SELECT  TOP 1 DEPT_ID,FLAG_INVALID,START_TIME,STOP_TIME,ORDER_NO FROM [HEALTH].[COMM].[DRUG_STORE_DEPTS]" +
                            "  WHERE DEPT_ID=@DEPT_ID";
            SqlParameter[] parameters = { new SqlParameter("@DEPT_ID", SqlDbType.VarChar) };
            parameters[0].Value = deptId;
            MSSQLHelper helper = this.getHelper();
            try
            {
                ds = helper.ExecSqlReDs(strSql, parameters);
            }
            catch (Exception er)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("407", er, "DepartmentDALMSSQL");
                return null;
            }
            return ds;
        }
        /// <summary>
        /// 查询科室主表
        /// </summary>
        /// <returns>科室主表数据</returns>
        public DataSet SelectDeptMain()
        {
            DataSet ds = null;
            // This reads the whole DEPTS table, including soft-deleted rows, with no ordering and
            // no filters.
            string strSql = "SELECT DEPT_ID,DEPT_CODE,DEPT_NAME,DEPT_ALIAS,HOSPITAL_ID,PARENT_DEPT_ID,ACCOUNT_DEPT_ID,"
                            +"INPUT_CODE,INPUT_ALIAS_CODE,FULL_CODE,FULL_ALIAS_CODE,FLAG_INVALID,START_TIME,STOP_TIME,"
                            +"DEPT_CLASS_ID,ORDER_NO,FLAG_REGISTER FROM [HEALTH].[COMM].[DEPTS]";
            MSSQLHelper helper = this.getHelper();
            try
            {
                ds = helper.ExecSqlReDs(strSql);
            }
            catch (Exception er)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("407", er, "DepartmentDALMSSQL");
                return null;
            }
            return ds;
        }
        /// <summary>
        /// 逻辑删除科室
        /// </summary>
        /// <param name="deptId">科室ID</param>
        /// <returns>成功或失败</returns>
        public Boolean DeleteDeptMain(string deptId)
        {
            bool result = true;
            // This is a soft delete. The row stays and only FLAG_INVALID is set to 1. After that,
            // SelectDepartmentByCode, SelectRegisterDepartmentByInputCode, SelectDrugStoreDepts
            // and SelectDeptAll no longer return it, while SelectDepartmentById and SelectDeptMain
            // still do.
            string sql = "UPDATE [HEALTH].[COMM].[DEPTS] SET FLAG_INVALID=1 WHERE DEPT_ID=@DEPT_ID";
            SqlParameter[] parameters = { new SqlParameter("@DEPT_ID", System.Data.SqlDbType.VarChar) };
            parameters[0].Value = deptId;
            MSSQLHelper helper = this.getHelper();
            try
            {
                helper.ExecSqlReInt(sql, parameters);
            }
            catch (Exception er)
            {
                ErrorLog.AddErrorLog("", er, "DepartmentDALMSSQL");
                FailTran();
                result = false;
            }
            // This returns true whenever no exception occurred, even if no row had the given ID.
            // The helper is not closed in this method.
            return result;
        }

        /// <summary>
        /// 获取医院ID
        /// </summary>
        /// <returns>医院ID</returns>
        public Dictionary<string,string>SelectHosIdList()
        {
            // This maps HOSPITAL_ID to HOSPITAL_NAME by column position 0 and 1. There is no try
            // block, so database errors reach the caller directly.
            Dictionary<string,string> list = new Dictionary<string,string>();
            string sql="SELECT  HOSPITAL_ID, HOSPITAL_NAME FROM [HEALTH].[COMM].[HOSPITALS]";
            MSSQLHelper helper=this.getHelper();
            // A repeated HOSPITAL_ID makes Dictionary.Add throw ArgumentException.
            SqlDataReader dr = helper.ExecSqlReDr(sql);
            while (dr.Read())
            {
                list.Add(dr[0].ToString(), dr[1].ToString());
            }
            dr.Close();
            // The reader is closed first, and the helper only outside a transaction, which matches
            // the other methods.
            if (!isTran)
            {
                helper.Close();
            }
            return list;
        }

        /// <summary>
        /// 获取医院个数
        /// </summary>
        /// <returns>医院个数</returns>
        public int SelectHosCount()
        {
            // COUNT returns one row even for an empty table, so a working query yields that count,
            // for example 0 when no hospitals exist.
            string sql = "SELECT COUNT(HOSPITAL_ID) FROM [HEALTH].[COMM].[HOSPITALS]";
            SqlDataReader dr = null;
            MSSQLHelper helper = this.getHelper();
            try
            {
                // A failure while executing returns 0 without logging, so 0 can mean either "no
                // hospitals" or "query failed".
                dr = helper.ExecSqlReDr(sql);
            }
            catch
            {
                if (dr != null && !dr.IsClosed)
                {
                    dr.Close();
                    dr.Dispose();
                }
                return 0;
            }
            try
            {
                // The count is read as text and parsed. A parse error is not caught, but the
                // finally block below still closes the reader before it propagates.
                if (dr.Read())
                { return int.Parse(dr[0].ToString()); }
                else
                {
                    return 0;
                }
            }
            finally
            {
                // This finally runs after either return above, so the reader and, outside a
                // transaction, the helper are closed on every path past the execute.
                dr.Close();
                if (!isTran)
                {
                    helper.Close();
                }
            }
        }

        /// <summary>
        /// 查询所有的科室 
        /// 住院医生站专用
        /// </summary>
        /// <param name="model">科室模型</param>
        /// <returns>所有科室</returns>
        public DataSet SelectDeptAll(Department model)
        {
            DataSet ds = null;
            StringBuilder sb = new StringBuilder();
            // The input is wrapped in "%" on both sides, so it matches anywhere in INPUT_CODE. For
            // example, "ab" becomes "%ab%". A null InputCode concatenates as "", which gives "%%"
            // and matches every non-null INPUT_CODE, while rows with a NULL INPUT_CODE never
            // match.
            sb.Append("SELECT [DEPT_ID],[DEPT_CODE],[DEPT_NAME],[DEPT_ALIAS] FROM [HEALTH].[COMM].[DEPTS] WHERE [INPUT_CODE] LIKE @INPUT_CODE ");
            sb.Append("AND [FLAG_INVALID]=0 ");

            IList<IDataParameter> list = new List<IDataParameter>();
            SqlParameter param = new SqlParameter("@INPUT_CODE",SqlDbType.VarChar);
            param.Value="%"+model.InputCode+"%";
            list.Add(param);
            // The hospital filter is appended only when the inherited isCloud flag is set.
            // Otherwise departments of every hospital are returned.
            if (isCloud)
            {
                sb.Append("AND [HOSPITAL_ID]=@HOSPITAL_ID ");
                param = new SqlParameter("@HOSPITAL_ID", SqlDbType.VarChar);
                param.Value = model.HospitalId;
                list.Add(param);
            }
            // ORDER BY must stay last, after the optional hospital clause, because the SQL is
            // built by appending in sequence.
            sb.Append("ORDER BY ORDER_NO");

            MSSQLHelper helper = this.getHelper();
            try
            {
                // This uses the helper's list-of-parameters overload, because the number of
                // parameters depends on isCloud.
                ds = helper.ExecSqlReDs(sb.ToString(),list);
            }
            catch (Exception er)
            {
                this.FailTran();
                ds = null;
                ErrorLog.AddErrorLog("", er, "DepartmentDALMSSQL");
            }
            finally
            {
                if (!isTran)
                {
                    helper.Close();
                }
            }
            return ds;
        }
        #endregion
    }
}
