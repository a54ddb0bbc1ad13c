/*
 * Reads and writes health service personnel rows in the HEALTH.BASE.HSERVICE_PERSONAL table of SQL
 * Server, with every value passed through named SqlParameters. Each method builds its SQL, gets a
 * helper from base.getHelper() and runs it through ExecSqlReInt, ExecSqlReDr or ExecSqlReDs.
 * Insert, update, delete and the model lookup close the helper only when isTran is false; when it
 * is true they leave it open. On failure, errors go to ErrorLog and the method returns a sentinel
 * instead of throwing: "0", false, null or 0. Delete is a soft delete, so rows only change state
 * and are never removed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Text;
using DORDATIXModel.BASE;

namespace JALVOLOR.BASE
{
    /// <summary>
    /// HServicePersonal数据访问类MSSQL实现.
    /// </summary>
    public class HServicePersonalDALMSSQL : AbstractDALMSSQL, IHServicePersonalDAL
    {
        /// <summary>
        /// Parameterless constructor; Clone() uses it to build a copy with no transfer.
        /// </summary>
        public HServicePersonalDALMSSQL()
            : base()
        {
        }
        /// <summary>
        /// Passes the transfer to the base class; Clone(transfer) uses this constructor so the new
        /// instance gets the same transfer.
        /// </summary>
        public HServicePersonalDALMSSQL(ZYUtilTools.ITransfer transfer)
            : base(transfer)
        {
        }
        #region 基本方法
        /// <summary>
        /// 插入健康服务人员
        /// </summary>
        /// <param name="model">HServicePersonalModel</param>
        /// <returns>返回插入记录ID</returns>
        public string InsertHServicePersonal(DORDATIXModel.BASE.HServicePersonalModel model)
        {
            // The new key comes from a serial generator before any SQL runs, so the ID is set on
            // the model even if the INSERT later fails.
            ICreateSerial iSerial = ClassBuilder.GetInstance().Factory.GetDALInstance<ICreateSerial>();
            // Uses the serial named HSERVICE_PERSONAL_ID; the value is converted to a string
            // because the ID column is bound as VarChar.
            string id = iSerial.GetNewSerial("HSERVICE_PERSONAL_ID").ToString();
            // Writes the ID back into the caller's model, so the caller can read it without using
            // the return value.
            model.HservicePersonalId = id;
            StringBuilder strSql = new StringBuilder();
            // Uses a three-part name (database, schema, table), so the statement does not depend
            // on the connection's default database.
            strSql.Append("INSERT INTO [HEALTH].[BASE].[HSERVICE_PERSONAL] (");
            strSql.Append("[HSERVICE_PERSONAL_ID],[HSERVICE_PERSONAL_CODE],[HSERVICE_PERSONAL_NAME],[ORGANIZATION_ID],[INPUT_CODE],[INPUT_ALIAS_CODE],[FULL_CODE],[FULL_ALIAS_CODE],[FLAG_INVALID],[ORDER_NO],[CONTACT_NUMBER],[EMAIL],[LADDRESS_PROVINCE],[LADDRESS_CITY],[LADDRESS_COUNTY],[LADDRESS_STREET],[LADDRESS_NEIGHBORHOOD],[LADDRESS_BUILDING],[ADDRESS_DETAILS],[NATIONALITY],[LNATIONAL],[ZIPCODE],[SEARCH_ADDRLEVEL]");
            strSql.Append(") VALUES (");
            strSql.Append("@HSERVICE_PERSONAL_ID,@HSERVICE_PERSONAL_CODE,@HSERVICE_PERSONAL_NAME,@ORGANIZATION_ID,@INPUT_CODE,@INPUT_ALIAS_CODE,@FULL_CODE,@FULL_ALIAS_CODE,@FLAG_INVALID,@ORDER_NO,@CONTACT_NUMBER,@EMAIL,@LADDRESS_PROVINCE,@LADDRESS_CITY,@LADDRESS_COUNTY,@LADDRESS_STREET,@LADDRESS_NEIGHBORHOOD,@LADDRESS_BUILDING,@ADDRESS_DETAILS,@NATIONALITY,@LNATIONAL,@ZIPCODE,@SEARCH_ADDRLEVEL)");
            // The array order matches the assignments below, index by index; SqlClient binds by
            // parameter name, so only the names must match the SQL text.
            SqlParameter[] param = {
					new SqlParameter("@HSERVICE_PERSONAL_ID",SqlDbType.VarChar),
					new SqlParameter("@HSERVICE_PERSONAL_CODE",SqlDbType.VarChar),
					new SqlParameter("@HSERVICE_PERSONAL_NAME",SqlDbType.VarChar),
					new SqlParameter("@ORGANIZATION_ID",SqlDbType.VarChar),
					new SqlParameter("@INPUT_CODE",SqlDbType.VarChar),
					new SqlParameter("@INPUT_ALIAS_CODE",SqlDbType.VarChar),
					new SqlParameter("@FULL_CODE",SqlDbType.VarChar),
					new SqlParameter("@FULL_ALIAS_CODE",SqlDbType.VarChar),
					new SqlParameter("@FLAG_INVALID",SqlDbType.Bit),
					new SqlParameter("@ORDER_NO",SqlDbType.Int),
					new SqlParameter("@CONTACT_NUMBER",SqlDbType.VarChar),
					new SqlParameter("@EMAIL",SqlDbType.VarChar),
					new SqlParameter("@LADDRESS_PROVINCE",SqlDbType.VarChar),
					new SqlParameter("@LADDRESS_CITY",SqlDbType.VarChar),
					new SqlParameter("@LADDRESS_COUNTY",SqlDbType.VarChar),
					new SqlParameter("@LADDRESS_STREET",SqlDbType.VarChar),
					new SqlParameter("@LADDRESS_NEIGHBORHOOD",SqlDbType.VarChar),
					new SqlParameter("@LADDRESS_BUILDING",SqlDbType.VarChar),
					new SqlParameter("@ADDRESS_DETAILS",SqlDbType.VarChar),
					new SqlParameter("@NATIONALITY",SqlDbType.VarChar),
					new SqlParameter("@LNATIONAL",SqlDbType.VarChar),
					new SqlParameter("@ZIPCODE",SqlDbType.Char),
					new SqlParameter("@SEARCH_ADDRLEVEL",SqlDbType.Char)};
            param[0].Value = model.HservicePersonalId;
            param[1].Value = model.HservicePersonalCode;
            param[2].Value = model.HservicePersonalName;
            param[3].Value = model.OrganizationId;
            param[4].Value = model.InputCode;
            param[5].Value = model.InputAliasCode;
            param[6].Value = model.FullCode;
            param[7].Value = model.FullAliasCode;
            // IsInvalid maps to the Bit column FLAG_INVALID; true marks the person invalid, the
            // same flag that DeleteHServicePersonalMain sets.
            param[8].Value = model.IsInvalid;
            param[9].Value = model.OrderNo;
            param[10].Value = model.ContactNumber;
            param[11].Value = model.Email;
            param[12].Value = model.LaddressProvince;
            param[13].Value = model.LaddressCity;
            param[14].Value = model.LaddressCounty;
            param[15].Value = model.LaddressStreet;
            param[16].Value = model.LaddressNeighborhood;
            param[17].Value = model.LaddressBuilding;
            param[18].Value = model.AddressDetails;
            param[19].Value = model.Nationality;
            param[20].Value = model.Lnational;
            // ZIPCODE and SEARCH_ADDRLEVEL are bound as fixed-length Char, while every other text
            // column is VarChar.
            param[21].Value = model.Zipcode;
            param[22].Value = model.SearchAddrlevel;
            ZYUtilTools.MSSQLHelper helper = base.getHelper();
            // The result starts as the new ID and is replaced by "0" only if the INSERT throws.
            // Callers must compare with "0" to detect failure.
            string result = id;
            try
            {
                // The affected-row count is ignored; success means only that no exception was
                // thrown.
                helper.ExecSqlReInt(strSql.ToString(), param);
            }
            catch (Exception ex)
            {
                // Logs first, then calls FailTran, so the error is recorded even when this call is
                // part of a larger transaction.
                ErrorLog.AddErrorLog("1", ex, "");
                base.FailTran();
                result = "0";
            }
            finally
            {
                // Within a transaction the helper is not closed here, so later calls on the same
                // transfer can keep using it.
                if (this.isTran == false)
                {
                    helper.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// 通过ID查询健康服务人员信息
        /// </summary>
        /// <param name="id">健康服务人员ID</param>
        public DORDATIXModel.BASE.HServicePersonalModel SelectHServicePersonalById(string id)
        {
            StringBuilder strSql = new StringBuilder();
            // TOP 1 limits the result to one row even if the ID were duplicated.
            strSql.Append("SELECT  TOP 1 HSERVICE_PERSONAL_ID,HSERVICE_PERSONAL_CODE,HSERVICE_PERSONAL_NAME,ORGANIZATION_ID,INPUT_CODE,INPUT_ALIAS_CODE,FULL_CODE,FULL_ALIAS_CODE,FLAG_INVALID,ORDER_NO,CONTACT_NUMBER,EMAIL,LADDRESS_PROVINCE,LADDRESS_CITY,LADDRESS_COUNTY,LADDRESS_STREET,LADDRESS_NEIGHBORHOOD,LADDRESS_BUILDING,ADDRESS_DETAILS,NATIONALITY,LNATIONAL,ZIPCODE,SEARCH_ADDRLEVEL  FROM [HEALTH].[BASE].[HSERVICE_PERSONAL] ");
            strSql.Append(" WHERE HSERVICE_PERSONAL_ID=@HSERVICE_PERSONAL_ID ");
            SqlParameter[] param = {
					new SqlParameter("@HSERVICE_PERSONAL_ID",SqlDbType.VarChar)			};
            param[0].Value = id;
            ZYUtilTools.MSSQLHelper helper = base.getHelper();
            // The model is created before the query runs. If no row matches, the caller gets this
            // empty model, not null; null means the query itself failed.
            DORDATIXModel.BASE.HServicePersonalModel model = new HServicePersonalModel();
            SqlDataReader reader = null;
            try
            {
                // ExecSqlReDr returns a live data reader, so the reader must be read and closed
                // before the helper is closed below.
                reader = helper.ExecSqlReDr(strSql.ToString(), param);
            }
            catch (Exception ex)
            {
                // On failure the transaction is failed first, then any open reader is released,
                // then the method returns null without closing the helper.
                base.FailTran();
                if (reader != null && reader.IsClosed == false)
                {
                    reader.Close();
                    reader.Dispose();
                }
                ErrorLog.AddErrorLog("", ex, "");
                return null;
            }

            // Only the first row is read. Columns are looked up by name, so a change to the column
            // order in the SELECT does not affect the mapping.
            if (reader.Read())
            {
                // A DBNull column becomes an empty string through ToString, so string fields come
                // back as "" rather than null.
                model.HservicePersonalId = reader["HSERVICE_PERSONAL_ID"].ToString();
                model.HservicePersonalCode = reader["HSERVICE_PERSONAL_CODE"].ToString();
                model.HservicePersonalName = reader["HSERVICE_PERSONAL_NAME"].ToString();
                model.OrganizationId = reader["ORGANIZATION_ID"].ToString();
                model.InputCode = reader["INPUT_CODE"].ToString();
                model.InputAliasCode = reader["INPUT_ALIAS_CODE"].ToString();
                model.FullCode = reader["FULL_CODE"].ToString();
                model.FullAliasCode = reader["FULL_ALIAS_CODE"].ToString();
                // FLAG_INVALID and ORDER_NO go through Convert instead of ToString, because the
                // model holds them as bool and int.
                model.IsInvalid = Convert.ToBoolean(reader["FLAG_INVALID"]);
                model.OrderNo = Convert.ToInt32(reader["ORDER_NO"]);
                model.ContactNumber = reader["CONTACT_NUMBER"].ToString();
                model.Email = reader["EMAIL"].ToString();
                model.LaddressProvince = reader["LADDRESS_PROVINCE"].ToString();
                model.LaddressCity = reader["LADDRESS_CITY"].ToString();
                model.LaddressCounty = reader["LADDRESS_COUNTY"].ToString();
                model.LaddressStreet = reader["LADDRESS_STREET"].ToString();
                model.LaddressNeighborhood = reader["LADDRESS_NEIGHBORHOOD"].ToString();
                model.LaddressBuilding = reader["LADDRESS_BUILDING"].ToString();
                model.AddressDetails = reader["ADDRESS_DETAILS"].ToString();
                model.Nationality = reader["NATIONALITY"].ToString();
                model.Lnational = reader["LNATIONAL"].ToString();
                model.Zipcode = reader["ZIPCODE"].ToString();
                model.SearchAddrlevel = reader["SEARCH_ADDRLEVEL"].ToString();
            }
            // The reader is closed before the helper. Inside a transaction only the reader is
            // released and the helper stays open.
            reader.Close();
            reader.Dispose();
            if (this.isTran == false)
            {
                helper.Close();
            }
            return model;
        }

        /// <summary>
        /// 更新健康服务人员信息
        /// </summary>
        /// <param name="model">HServicePersonalModel</param>
        public bool UpdateHServicePersonal(DORDATIXModel.BASE.HServicePersonalModel model)
        {

            StringBuilder strSql = new StringBuilder();
            // Every column except the key is overwritten from the model, so a field left unset in
            // the model also replaces the stored value.
            strSql.Append("UPDATE  [HEALTH].[BASE].[HSERVICE_PERSONAL] SET ");
            strSql.Append(" [HSERVICE_PERSONAL_CODE]=@HSERVICE_PERSONAL_CODE,");
            strSql.Append(" [HSERVICE_PERSONAL_NAME]=@HSERVICE_PERSONAL_NAME,");
            strSql.Append(" [ORGANIZATION_ID]=@ORGANIZATION_ID,");
            strSql.Append(" [INPUT_CODE]=@INPUT_CODE,");
            strSql.Append(" [INPUT_ALIAS_CODE]=@INPUT_ALIAS_CODE,");
            strSql.Append(" [FULL_CODE]=@FULL_CODE,");
            strSql.Append(" [FULL_ALIAS_CODE]=@FULL_ALIAS_CODE,");
            strSql.Append(" [FLAG_INVALID]=@FLAG_INVALID,");
            strSql.Append(" [ORDER_NO]=@ORDER_NO,");
            strSql.Append(" [CONTACT_NUMBER]=@CONTACT_NUMBER,");
            strSql.Append(" [EMAIL]=@EMAIL,");
            strSql.Append(" [LADDRESS_PROVINCE]=@LADDRESS_PROVINCE,");
            strSql.Append(" [LADDRESS_CITY]=@LADDRESS_CITY,");
            strSql.Append(" [LADDRESS_COUNTY]=@LADDRESS_COUNTY,");
            strSql.Append(" [LADDRESS_STREET]=@LADDRESS_STREET,");
            strSql.Append(" [LADDRESS_NEIGHBORHOOD]=@LADDRESS_NEIGHBORHOOD,");
            strSql.Append(" [LADDRESS_BUILDING]=@LADDRESS_BUILDING,");
            strSql.Append(" [ADDRESS_DETAILS]=@ADDRESS_DETAILS,");
            strSql.Append(" [NATIONALITY]=@NATIONALITY,");
            strSql.Append(" [LNATIONAL]=@LNATIONAL,");
            strSql.Append(" [ZIPCODE]=@ZIPCODE,");
            strSql.Append(" [SEARCH_ADDRLEVEL]=@SEARCH_ADDRLEVEL ");
            strSql.Append(" WHERE  ");
            // The key is only used in the WHERE clause and is never updated; if no row has this
            // ID, nothing changes.
            strSql.Append("HSERVICE_PERSONAL_ID=@HSERVICE_PERSONAL_ID");
            SqlParameter[] param = {
									new SqlParameter("@HSERVICE_PERSONAL_ID",SqlDbType.VarChar),
									new SqlParameter("@HSERVICE_PERSONAL_CODE",SqlDbType.VarChar),
									new SqlParameter("@HSERVICE_PERSONAL_NAME",SqlDbType.VarChar),
									new SqlParameter("@ORGANIZATION_ID",SqlDbType.VarChar),
									new SqlParameter("@INPUT_CODE",SqlDbType.VarChar),
									new SqlParameter("@INPUT_ALIAS_CODE",SqlDbType.VarChar),
									new SqlParameter("@FULL_CODE",SqlDbType.VarChar),
									new SqlParameter("@FULL_ALIAS_CODE",SqlDbType.VarChar),
									new SqlParameter("@FLAG_INVALID",SqlDbType.Bit),
									new SqlParameter("@ORDER_NO",SqlDbType.Int),
									new SqlParameter("@CONTACT_NUMBER",SqlDbType.VarChar),
									new SqlParameter("@EMAIL",SqlDbType.VarChar),
									new SqlParameter("@LADDRESS_PROVINCE",SqlDbType.VarChar),
									new SqlParameter("@LADDRESS_CITY",SqlDbType.VarChar),
									new SqlParameter("@LADDRESS_COUNTY",SqlDbType.VarChar),
									new SqlParameter("@LADDRESS_STREET",SqlDbType.VarChar),
									new SqlParameter("@LADDRESS_NEIGHBORHOOD",SqlDbType.VarChar),
									new SqlParameter("@LADDRESS_BUILDING",SqlDbType.VarChar),
									new SqlParameter("@ADDRESS_DETAILS",SqlDbType.VarChar),
									new SqlParameter("@NATIONALITY",SqlDbType.VarChar),
									new SqlParameter("@LNATIONAL",SqlDbType.VarChar),
									new SqlParameter("@ZIPCODE",SqlDbType.Char),
									new SqlParameter("@SEARCH_ADDRLEVEL",SqlDbType.Char)};
            // The key is at index 0 even though it appears last in the SQL; name binding makes the
            // position irrelevant.
            param[0].Value = model.HservicePersonalId;
            param[1].Value = model.HservicePersonalCode;
            param[2].Value = model.HservicePersonalName;
            param[3].Value = model.OrganizationId;
            param[4].Value = model.InputCode;
            param[5].Value = model.InputAliasCode;
            param[6].Value = model.FullCode;
            param[7].Value = model.FullAliasCode;
            param[8].Value = model.IsInvalid;
            param[9].Value = model.OrderNo;
            param[10].Value = model.ContactNumber;
            param[11].Value = model.Email;
            param[12].Value = model.LaddressProvince;
            param[13].Value = model.LaddressCity;
            param[14].Value = model.LaddressCounty;
            param[15].Value = model.LaddressStreet;
            param[16].Value = model.LaddressNeighborhood;
            param[17].Value = model.LaddressBuilding;
            param[18].Value = model.AddressDetails;
            param[19].Value = model.Nationality;
            param[20].Value = model.Lnational;
            param[21].Value = model.Zipcode;
            param[22].Value = model.SearchAddrlevel;
            ZYUtilTools.MSSQLHelper helper = base.getHelper();
            // true means only that no exception was raised; an ID that matches no row still
            // returns true.
            bool result = true;
            try
            {
                helper.ExecSqlReInt(strSql.ToString(), param);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog("1", ex, "");
                base.FailTran();
                result = false;
            }
            finally
            {
                if (this.isTran == false)
                {
                    helper.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// 删除健康服务人员信息
        /// </summary>
        public bool DeleteHServicePersonalMain(string hspId)
        {
            bool flag = true;
            // A soft delete: the row stays and only FLAG_INVALID is set to 1. The input-code
            // searches then exclude it, but GetDsHSPersonsalByOGZID and SelectNumByCode still see
            // it.
            string sql = "UPDATE [HEALTH].[BASE].[HSERVICE_PERSONAL] SET FLAG_INVALID=1 WHERE HSERVICE_PERSONAL_ID = @HSERVICE_PERSONAL_ID";
            SqlParameter[] p = new SqlParameter[]{
                new SqlParameter("@HSERVICE_PERSONAL_ID",SqlDbType.VarChar)
                
            };
            p[0].Value = hspId;
            ZYUtilTools.MSSQLHelper helper = getHelper();
            try
            {
                // The affected-row count is ignored, so deleting an unknown ID still returns true.
                helper.ExecSqlReInt(sql, p);
            }
            catch (Exception ex)
            {
                // Logs the error and fails the transaction, then reports false through flag.
                ErrorLog.AddErrorLog("", ex, "");
                base.FailTran();
                flag = false;
            }
            finally
            {
                // Same rule as insert and update: the helper is closed only outside a transaction.
                if (this.isTran == false)
                {
                    helper.Close();
                }
            }
            return flag;
        }

        #endregion

        /// <summary>
        /// 根据组织机构ID取服务人员集合
        /// </summary>
        public DataSet GetDsHSPersonsalByOGZID(string ogzid)
        {
            StringBuilder strSql = new StringBuilder();
            // Selects every column with no FLAG_INVALID filter, so rows marked invalid are
            // returned as well.
            strSql.Append("SELECT HSERVICE_PERSONAL_ID,HSERVICE_PERSONAL_CODE,HSERVICE_PERSONAL_NAME,ORGANIZATION_ID,INPUT_CODE,INPUT_ALIAS_CODE,FULL_CODE,FULL_ALIAS_CODE,FLAG_INVALID,ORDER_NO,CONTACT_NUMBER,EMAIL,LADDRESS_PROVINCE,LADDRESS_CITY,LADDRESS_COUNTY,LADDRESS_STREET,LADDRESS_NEIGHBORHOOD,LADDRESS_BUILDING,ADDRESS_DETAILS,NATIONALITY,LNATIONAL,ZIPCODE,SEARCH_ADDRLEVEL  FROM [HEALTH].[BASE].[HSERVICE_PERSONAL] ");
            // Sorted by ORDER_NO, the same sort key the input-code searches use.
            strSql.Append(" WHERE ORGANIZATION_ID=@ORGANIZATION_ID ORDER BY ORDER_NO");
            SqlParameter[] param = 
            {
				new SqlParameter("@ORGANIZATION_ID",SqlDbType.VarChar)			
			};

            param[0].Value = ogzid;
            ZYUtilTools.MSSQLHelper helper = getHelper();
            try
            {
                // Returns the helper's DataSet directly. This method neither closes the helper nor
                // calls FailTran.
                DataSet ds = helper.ExecSqlReDs(strSql.ToString(), param);
                return ds;

            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog("", ex, "");
                // null means failure; an organization with no personnel gives a DataSet with an
                // empty table instead.
                return null;
            }
        }

        /// <summary>
        /// 通过ID查询健康服务人员信息
        /// </summary>
        /// <param name="id">健康服务人员ID</param>
        /// <returns>数据集</returns>
        public DataSet GetDsHServicePersonalById(string id)
        {
            StringBuilder strSql = new StringBuilder();
            // Same query as SelectHServicePersonalById, but it returns the raw DataSet. Callers
            // check Tables[0].Rows.Count instead of getting an empty model.
            strSql.Append("SELECT  TOP 1 HSERVICE_PERSONAL_ID,HSERVICE_PERSONAL_CODE,HSERVICE_PERSONAL_NAME,ORGANIZATION_ID,INPUT_CODE,INPUT_ALIAS_CODE,FULL_CODE,FULL_ALIAS_CODE,FLAG_INVALID,ORDER_NO,CONTACT_NUMBER,EMAIL,LADDRESS_PROVINCE,LADDRESS_CITY,LADDRESS_COUNTY,LADDRESS_STREET,LADDRESS_NEIGHBORHOOD,LADDRESS_BUILDING,ADDRESS_DETAILS,NATIONALITY,LNATIONAL,ZIPCODE,SEARCH_ADDRLEVEL  FROM [HEALTH].[BASE].[HSERVICE_PERSONAL] ");
            strSql.Append(" WHERE HSERVICE_PERSONAL_ID=@HSERVICE_PERSONAL_ID ");
            SqlParameter[] param = {
									new SqlParameter("@HSERVICE_PERSONAL_ID",SqlDbType.VarChar)			};

            param[0].Value = id;
            ZYUtilTools.MSSQLHelper helper = getHelper();
            try
            {
                DataSet ds = helper.ExecSqlReDs(strSql.ToString(), param);
                return ds;

            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog("", ex, "");
                // Returns null on failure, and the error is only logged; FailTran is not called
                // here.
                return null;
            }
        }

        /// <summary>
        /// Counts rows that have the given personnel code, including rows marked invalid. For
        /// example, if code A01 is on one active row and one soft-deleted row, the result is 2.
        /// </summary>
        public int SelectNumByCode(string hspcode)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("Select count(*) FROM [HEALTH].[base].[hservice_personal] ");
            strSql.Append(" WHERE HSERVICE_PERSONAL_CODE=@HSERVICE_PERSONAL_CODE ");

            SqlParameter[] param = {
									new SqlParameter("@HSERVICE_PERSONAL_CODE",SqlDbType.VarChar)			};

            param[0].Value = hspcode;
            ZYUtilTools.MSSQLHelper helper = getHelper();
            try
            {
                DataSet ds = helper.ExecSqlReDs(strSql.ToString(), param);
                // COUNT(*) without GROUP BY always returns one row; this guard only covers an
                // unexpected empty table.
                if (ds.Tables[0].Rows.Count == 0) return 0;
                // The scalar is read as cell [0][0] and parsed from its string form.
                return int.Parse(ds.Tables[0].Rows[0][0].ToString());

            }
            catch (Exception ex)
            {
                // Failure returns 0, the same value as "no match", so a caller checking uniqueness
                // cannot tell an error from a free code.
                base.FailTran();
                ErrorLog.AddErrorLog("", ex, "");
                return 0;
            }
        }


        /// <summary>
        /// 通过输入码查询健康服务人员信息
        /// </summary>
        /// <param name="InputCode">健康服务人员输入码</param>
        public DataSet SelectHServicePersonalByInputCode(string InputCode)
        {
            // A new, empty DataSet so the catch has something to dispose; a successful query
            // replaces it.
            DataSet ds = new DataSet();
            // InputCode must not be null, because Replace runs before the try. Apostrophes are
            // removed, so input O'Neil is searched as ONeil.
            InputCode = InputCode.Replace("'", "");
            // Prefix match on either the input code or the name, limited to rows with
            // FLAG_INVALID=0. For example, input zh matches an input code zhangsan. An empty input
            // becomes LIKE '%' and returns every valid row. The % and _ characters in the input
            // are not escaped and act as wildcards. The columns are returned under the Chinese
            // alias headings written in the SELECT, so callers must read them by those aliases.
            string sql = "SELECT HSERVICE_PERSONAL_ID AS 系统编号,INPUT_CODE AS 拼音,HSERVICE_PERSONAL_NAME AS 姓名 FROM  [HEALTH].[BASE].[HSERVICE_PERSONAL] WHERE FLAG_INVALID=0 AND (INPUT_CODE LIKE @INPUT_CODE + '%' OR HSERVICE_PERSONAL_NAME LIKE @INPUT_CODE + '%') ORDER BY ORDER_NO ";
            SqlParameter[] param = {
									new SqlParameter("@INPUT_CODE",SqlDbType.VarChar)			};
            param[0].Value = InputCode;
            ZYUtilTools.MSSQLHelper helper = getHelper();
            try
            {
                ds = helper.ExecSqlReDs(sql, param);
            }
            catch (Exception ex)
            {
                // If the query threw, ds is still the initial empty set; it is disposed and null
                // is returned.
                if (ds != null)
                {
                    ds.Dispose();
                }
                ErrorLog.AddErrorLog("", ex, "");
                return null;
            }
            // The helper is not closed on this path.
            return ds;
        }

        /// <summary>
        /// 通过输入码查询健康服务人员信息
        /// </summary>
        /// <param name="InputCode">健康服务人员输入码</param>
        public DataSet SelectHServicePersonalByInputCode(string InputCode, string OrganizationId)
        {
            DataSet ds = new DataSet();
            // Same apostrophe removal as the one-argument overload; InputCode must not be null
            // here either.
            InputCode = InputCode.Replace("'", "");
            // Same prefix search, limited to one organization.
            string sql = "SELECT HSERVICE_PERSONAL_ID AS 系统编号,INPUT_CODE AS 拼音,HSERVICE_PERSONAL_NAME AS 姓名 FROM  [HEALTH].[BASE].[HSERVICE_PERSONAL] " +
                "WHERE FLAG_INVALID=0 AND ORGANIZATION_ID=@ORGANIZATION_ID AND " +
                " (INPUT_CODE LIKE @INPUT_CODE + '%' OR HSERVICE_PERSONAL_NAME LIKE @INPUT_CODE + '%') ORDER BY ORDER_NO ";
            SqlParameter[] param = {
									new SqlParameter("@ORGANIZATION_ID",SqlDbType.VarChar),
									new SqlParameter("@INPUT_CODE",SqlDbType.VarChar)			};
            // A null OrganizationId becomes "", which matches only rows whose ORGANIZATION_ID is
            // an empty string, not every organization.
            param[0].Value = OrganizationId ?? "";
            // @INPUT_CODE appears twice in the SQL but needs only one parameter, because SQL
            // Server resolves both uses by name.
            param[1].Value = InputCode;
            ZYUtilTools.MSSQLHelper helper = getHelper();
            try
            {
                ds = helper.ExecSqlReDs(sql, param);
            }
            catch (Exception ex)
            {
                // The catch disposes the unused initial DataSet and returns null, so null always
                // means the query failed.
                if (ds != null)
                {
                    ds.Dispose();
                }
                ErrorLog.AddErrorLog("", ex, "");
                return null;
            }
            return ds;
        }
        #region IDAL 成员

        /// <summary>
        /// Creates a new instance bound to the given transfer instead of copying fields, so the
        /// clone has no state from this one.
        /// </summary>
        public override JALVOLOR.IDAL Clone(ZYUtilTools.ITransfer transfer)
        {
            return new HServicePersonalDALMSSQL(transfer);
        }

        #endregion

        #region ICloneable 成员

        /// <summary>
        /// Returns a fresh instance with no transfer, built by the parameterless constructor.
        /// </summary>
        public override object Clone()
        {
            return new HServicePersonalDALMSSQL();
        }

        #endregion
    }
}
