/*
 * Reads and writes organization rows through MSSQLHelper using parameterized SQL. New ids come
 * from a serial generator, and deleting sets FLAG_INVALID=1 instead of removing rows. List and
 * search queries hide flagged rows, while lookups by id or code still see them, so a deleted
 * organization can still be resolved by its id. Exceptions from the database call are logged
 * through ErrorLog and turned into sentinel results (null, "0", false, 0 or an empty string)
 * rather than rethrown. The write methods and the scalar and reader lookups also call
 * base.FailTran() on failure, while the DataSet list queries only log.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Collections.Generic;
using JALVOLOR.BASE;
using DORDATIXModel.BASE;
using ZYUtilTools;
namespace JALVOLOR.BASE
{
    /// <summary>
    /// Data access for rows of [health].[base].[organization]. Each method gets its helper from
    /// getHelper(), and closes it only when isTran is false, so a caller's transaction keeps its
    /// connection across calls.
    /// </summary>
    public class OrganizationDALMSSQL : AbstractDALMSSQL, IOrganizationDAL
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public OrganizationDALMSSQL()
        {
        }

        /// <summary>
        /// 构造函数(带环境信息对象)
        /// </summary>
        public OrganizationDALMSSQL(ITransfer transfer)
            : base(transfer)
        {
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string InsertOrganization(OrganizationModel model)
        {
            //生成编号
            ICreateSerial _ICreateSerial = ClassBuilder.GetInstance().Factory.GetDALInstance<ICreateSerial>();
            // The id comes from the serial generator keyed "ORGANIZATION_ID", not from the
            // database, so the new row's key is known before the INSERT runs and is what the
            // method returns on success.
            string id = _ICreateSerial.GetNewSerial("ORGANIZATION_ID").ToString();//获取ID
            // The caller's model is changed here, before the insert runs; if the insert later
            // fails, the model keeps this id even though the method returns "0".
            model.OrganizationId = id;

            StringBuilder strSql = new StringBuilder();
            // The column list and the VALUES list are in the same order and each placeholder is
            // bound by name, so adding a column means adding it to both lists and to the parameter
            // array below.
            strSql.Append("INSERT INTO [health].[base].[organization] (");
            strSql.Append("[ORGANIZATION_ID],[ORGANIZATION_CODE],[ORGANIZATION_NAME],[PRE_ORGANIZATION_ID],[ORGANIZATIONTYPE_ID],[INPUT_CODE],[INPUT_ALIAS_CODE],[FULL_CODE],[FULL_ALIAS_CODE],[FLAG_INVALID],[ORDER_NO],[CONTACT_NUMBER],[EMAIL],[LADDRESS_PROVINCE],[LADDRESS_CITY],[LADDRESS_COUNTY],[LADDRESS_STREET],[LADDRESS_NEIGHBORHOOD],[LADDRESS_BUILDING],[ADDRESS_DETAILS],[ZIPCODE]");
            strSql.Append(") VALUES (");
            strSql.Append("@ORGANIZATION_ID,@ORGANIZATION_CODE,@ORGANIZATION_NAME,@PRE_ORGANIZATION_ID,@ORGANIZATIONTYPE_ID,@INPUT_CODE,@INPUT_ALIAS_CODE,@FULL_CODE,@FULL_ALIAS_CODE,@FLAG_INVALID,@ORDER_NO,@CONTACT_NUMBER,@EMAIL,@LADDRESS_PROVINCE,@LADDRESS_CITY,@LADDRESS_COUNTY,@LADDRESS_STREET,@LADDRESS_NEIGHBORHOOD,@LADDRESS_BUILDING,@ADDRESS_DETAILS,@ZIPCODE)");
            // Values are assigned by index below, so each entry's position here must match the
            // index used in those assignments; the declared types (Bit for the flag, Int for
            // ORDER_NO, Char for ZIPCODE) set how ADO.NET sends each value.
            SqlParameter[] parameters = new SqlParameter[]{
           new SqlParameter("@ORGANIZATION_ID",SqlDbType.VarChar)
           ,new SqlParameter("@ORGANIZATION_CODE",SqlDbType.VarChar)
           ,new SqlParameter("@ORGANIZATION_NAME",SqlDbType.VarChar)
           ,new SqlParameter("@PRE_ORGANIZATION_ID",SqlDbType.VarChar)
           ,new SqlParameter("@ORGANIZATIONTYPE_ID",SqlDbType.VarChar)
           ,new SqlParameter("@INPUT_CODE",SqlDbType.VarChar)
           ,new SqlParameter("@INPUT_ALIAS_CODE",SqlDbType.VarChar)
           ,new SqlParameter("@FULL_CODE",SqlDbType.VarChar)
           ,new SqlParameter("@FULL_ALIAS_CODE",SqlDbType.VarChar)
           ,new SqlParameter("@FLAG_INVALID",SqlDbType.Bit)
           ,new SqlParameter("@ORDER_NO",SqlDbType.Int)
           ,new SqlParameter("@CONTACT_NUMBER",SqlDbType.VarChar)
           ,new SqlParameter("@EMAIL",SqlDbType.VarChar)
           ,new SqlParameter("@LADDRESS_PROVINCE",SqlDbType.VarChar)
           ,new SqlParameter("@LADDRESS_CITY",SqlDbType.VarChar)
           ,new SqlParameter("@LADDRESS_COUNTY",SqlDbType.VarChar)
           ,new SqlParameter("@LADDRESS_STREET",SqlDbType.VarChar)
           ,new SqlParameter("@LADDRESS_NEIGHBORHOOD",SqlDbType.VarChar)
           ,new SqlParameter("@LADDRESS_BUILDING",SqlDbType.VarChar)
           ,new SqlParameter("@ADDRESS_DETAILS",SqlDbType.VarChar)
           ,new SqlParameter("@ZIPCODE",SqlDbType.Char)
            };



            parameters[0].Value = model.OrganizationId;
            parameters[1].Value = model.OrganizationCode;
            parameters[2].Value = model.OrganizationName;
            parameters[3].Value = model.PreOrganizationId;
            parameters[4].Value = model.OrganizationtypeId;
            parameters[5].Value = model.InputCode;
            parameters[6].Value = model.InputAliasCode;
            parameters[7].Value = model.FullCode;
            parameters[8].Value = model.FullAliasCode;
            // IsInvalid is stored as FLAG_INVALID, so inserting with true creates a row that every
            // list and search query in this class already hides.
            parameters[9].Value = model.IsInvalid;
            parameters[10].Value = model.OrderNo;
            parameters[11].Value = model.ContactNumber;
            parameters[12].Value = model.Email;
            parameters[13].Value = model.LaddressProvince;
            parameters[14].Value = model.LaddressCity;
            parameters[15].Value = model.LaddressCounty;
            parameters[16].Value = model.LaddressStreet;
            parameters[17].Value = model.LaddressNeighborhood;
            parameters[18].Value = model.LaddressBuilding;
            parameters[19].Value = model.AddressDetails;
            parameters[20].Value = model.Zipcode;

            MSSQLHelper helper = getHelper();
            // ret starts as the new id and is replaced by "0" only in the catch below.
            string ret = id;
            try
            {

                // The affected-row count is ignored, so success here means only that no exception
                // was thrown.
                helper.ExecSqlReInt(strSql.ToString(), parameters);
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog("1", e, "");
                base.FailTran();
                // "0" is the failure sentinel, so callers must compare the result with "0" rather
                // than test for null or empty.
                ret = "0";
            }
            finally
            {
                if (!isTran)
                {
                    helper.Close();
                }
            }
            return ret;
        }

        /// <summary>
        /// 根据姓名查询返还SQL
        /// </summary>
        /// <param name="Oname"></param>
        /// <returns></returns>
        public DataSet SelectOrganizationReDsByName(string Oname)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(
              "SELECT  ORGANIZATION_ID,ORGANIZATION_CODE,ORGANIZATION_NAME,PRE_ORGANIZATION_ID,ORGANIZATIONTYPE_ID,INPUT_CODE,INPUT_ALIAS_CODE,FULL_CODE,FULL_ALIAS_CODE,FLAG_INVALID,ORDER_NO,CONTACT_NUMBER,EMAIL,LADDRESS_PROVINCE,LADDRESS_CITY,LADDRESS_COUNTY,LADDRESS_STREET,LADDRESS_NEIGHBORHOOD,LADDRESS_BUILDING,ADDRESS_DETAILS,ZIPCODE FROM [health].[base].[organization] ");
            // The name is matched as a substring, so Oname "center" becomes the pattern
            // '%center%'; characters such as %, _ and [ inside Oname keep their LIKE meaning,
            // because only the surrounding wildcards are added.
            strSql.Append(" WHERE  FLAG_INVALID=0 and ORGANIZATION_NAME like '%' + @Oname + '%' ");
            SqlParameter[] parameters = new SqlParameter[]{
				new SqlParameter("@Oname", SqlDbType.VarChar)};
            // A null name becomes "", giving the pattern '%%', which returns every non-flagged
            // organization whose name is not NULL.
            parameters[0].Value = Oname ?? "";
            MSSQLHelper helper = getHelper();
            try
            {
                DataSet ds = helper.ExecSqlReDs(strSql.ToString(), parameters);
                return ds;
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog("", e, "");
                // Any failure gives null, not an empty DataSet, so callers must null-check before
                // reading Tables[0].
                return null;
            }
        }


        /// <summary>
        /// 根据工号查询返还SQL
        /// </summary>
        /// <param name="HrID"></param>
        /// <returns></returns>
        public DataSet SelectOrganizationReDsByHrCode(string HrID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(
              "SELECT  ORGANIZATION_ID,ORGANIZATION_CODE,ORGANIZATION_NAME,PRE_ORGANIZATION_ID,ORGANIZATIONTYPE_ID,INPUT_CODE,INPUT_ALIAS_CODE,FULL_CODE,FULL_ALIAS_CODE,FLAG_INVALID,ORDER_NO,CONTACT_NUMBER,EMAIL,LADDRESS_PROVINCE,LADDRESS_CITY,LADDRESS_COUNTY,LADDRESS_STREET,LADDRESS_NEIGHBORHOOD,LADDRESS_BUILDING,ADDRESS_DETAILS,ZIPCODE FROM [health].[base].[organization] ");
            // HrID is compared for exact equality with ORGANIZATION_CODE, with no wildcards, and
            // flagged rows are excluded.
            strSql.Append(" WHERE  FLAG_INVALID=0 and ORGANIZATION_CODE = @HrID ");

            SqlParameter[] parameters = new SqlParameter[]{
				new SqlParameter("@HrID", SqlDbType.VarChar)};
            parameters[0].Value = HrID;

            MSSQLHelper helper = getHelper();
            try
            {
                DataSet ds = helper.ExecSqlReDs(strSql.ToString(), parameters);
                return ds;
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog("", e, "");
                // Same null-on-error result as the name search.
                return null;
            }
        }

        /// <summary>
        /// 查询返还SQL
        /// </summary>
        /// <returns></returns>
        public DataSet SelectOrganizationReDs()
        {
            StringBuilder strSql = new StringBuilder();
            // Returns every non-flagged row with no ORDER BY, so callers must not rely on the row
            // order.
            strSql.Append(
              "SELECT  ORGANIZATION_ID,ORGANIZATION_CODE,ORGANIZATION_NAME,PRE_ORGANIZATION_ID,ORGANIZATIONTYPE_ID,INPUT_CODE,INPUT_ALIAS_CODE,FULL_CODE,FULL_ALIAS_CODE,FLAG_INVALID,ORDER_NO,CONTACT_NUMBER,EMAIL,LADDRESS_PROVINCE,LADDRESS_CITY,LADDRESS_COUNTY,LADDRESS_STREET,LADDRESS_NEIGHBORHOOD,LADDRESS_BUILDING,ADDRESS_DETAILS,ZIPCODE FROM [health].[base].[organization] where  FLAG_INVALID=0");
            MSSQLHelper helper = getHelper();
            try
            {
                // Uses the helper overload without parameters because this query has none.
                DataSet ds = helper.ExecSqlReDs(strSql.ToString());
                return ds;
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog("", e, "");
                return null;
            }
        }

        /// <summary>
        /// 根据组织机构编码查询返回数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public OrganizationModel SelectOrganizationById(string id)
        {
            StringBuilder strSql = new StringBuilder();
            // TOP 1 with no ORDER BY assumes ORGANIZATION_ID identifies one row, and if several
            // matched, which one comes back is unspecified. There is no FLAG_INVALID filter, so
            // flagged rows are still found here.
            strSql.Append("SELECT  TOP 1 ORGANIZATION_ID,ORGANIZATION_CODE,ORGANIZATION_NAME,PRE_ORGANIZATION_ID,ORGANIZATIONTYPE_ID,INPUT_CODE,INPUT_ALIAS_CODE,FULL_CODE,FULL_ALIAS_CODE,FLAG_INVALID,ORDER_NO,CONTACT_NUMBER,EMAIL,LADDRESS_PROVINCE,LADDRESS_CITY,LADDRESS_COUNTY,LADDRESS_STREET,LADDRESS_NEIGHBORHOOD,LADDRESS_BUILDING,ADDRESS_DETAILS,ZIPCODE FROM [health].[base].[organization] ");
            strSql.Append(" WHERE ORGANIZATION_ID=@ORGANIZATION_ID ");
            SqlParameter[] parameters = new SqlParameter[]{
					new SqlParameter("@ORGANIZATION_ID", SqlDbType.VarChar)};
            parameters[0].Value = id;
            MSSQLHelper helper = getHelper();
            OrganizationModel model = null;
            SqlDataReader sr = null;
            try
            {
                // Only the execute call is inside the try; reading and mapping below run outside
                // it, so an exception there reaches the caller instead of the log.
                sr = helper.ExecSqlReDr(strSql.ToString(), parameters);
            }
            catch (Exception e)
            {
                base.FailTran();
                if ((sr != null) && (!sr.IsClosed))
                {
                    sr.Close();
                    sr.Dispose();
                }
                ErrorLog.AddErrorLog("", e, "");
                return null;
            }
            // When no row matches, model stays null, which is this method's not-found result.
            if (sr.Read())
            {
                model = new OrganizationModel();
                // ToString on a database NULL gives "", so nullable text columns arrive as empty
                // strings, not null.
                model.OrganizationId = sr["ORGANIZATION_ID"].ToString();
                model.OrganizationCode = sr["ORGANIZATION_CODE"].ToString();
                model.OrganizationName = sr["ORGANIZATION_NAME"].ToString();
                model.PreOrganizationId = sr["PRE_ORGANIZATION_ID"].ToString();
                model.OrganizationtypeId = sr["ORGANIZATIONTYPE_ID"].ToString();
                model.InputCode = sr["INPUT_CODE"].ToString();
                model.InputAliasCode = sr["INPUT_ALIAS_CODE"].ToString();
                model.FullCode = sr["FULL_CODE"].ToString();
                model.FullAliasCode = sr["FULL_ALIAS_CODE"].ToString();
                // Convert.ToBoolean and Convert.ToInt32 throw on DBNull, so FLAG_INVALID and
                // ORDER_NO must hold values for a row to be mapped.
                model.IsInvalid = Convert.ToBoolean(sr["FLAG_INVALID"]);
                model.OrderNo = Convert.ToInt32(sr["ORDER_NO"]);
                model.ContactNumber = sr["CONTACT_NUMBER"].ToString();
                model.Email = sr["EMAIL"].ToString();
                model.LaddressProvince = sr["LADDRESS_PROVINCE"].ToString();
                model.LaddressCity = sr["LADDRESS_CITY"].ToString();
                model.LaddressCounty = sr["LADDRESS_COUNTY"].ToString();
                model.LaddressStreet = sr["LADDRESS_STREET"].ToString();
                model.LaddressNeighborhood = sr["LADDRESS_NEIGHBORHOOD"].ToString();
                model.LaddressBuilding = sr["LADDRESS_BUILDING"].ToString();
                model.AddressDetails = sr["ADDRESS_DETAILS"].ToString();
                model.Zipcode = sr["ZIPCODE"].ToString();
            }
            // The reader is closed on both the found and not-found paths, before the helper is
            // released.
            sr.Close();
            sr.Dispose();
            if (!isTran)
            {
                helper.Close();
            }
            return model;
        }

        /// <summary>
        /// 根据组织机构编码查询返回数据集
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataSet GetDsOrganizationById(string id)
        {
            StringBuilder strSql = new StringBuilder();
            // Same TOP 1 lookup as SelectOrganizationById, but the row stays in a DataSet:
            // Tables[0] has zero or one row, and NULL columns stay DBNull instead of becoming "".
            strSql.Append("SELECT  TOP 1 ORGANIZATION_ID,ORGANIZATION_CODE,ORGANIZATION_NAME,PRE_ORGANIZATION_ID,ORGANIZATIONTYPE_ID,INPUT_CODE,INPUT_ALIAS_CODE,FULL_CODE,FULL_ALIAS_CODE,FLAG_INVALID,ORDER_NO,CONTACT_NUMBER,EMAIL,LADDRESS_PROVINCE,LADDRESS_CITY,LADDRESS_COUNTY,LADDRESS_STREET,LADDRESS_NEIGHBORHOOD,LADDRESS_BUILDING,ADDRESS_DETAILS,ZIPCODE FROM [health].[base].[organization] ");
            strSql.Append(" WHERE ORGANIZATION_ID=@ORGANIZATION_ID");
            SqlParameter[] parameters = new SqlParameter[]{
					new SqlParameter("@ORGANIZATION_ID", SqlDbType.VarChar)};
            parameters[0].Value = id;

            MSSQLHelper helper = getHelper();
            try
            {
                DataSet ds = helper.ExecSqlReDs(strSql.ToString(), parameters);
                return ds;
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog("", e, "");
                // null on failure, as in the other DataSet queries.
                return null;
            }
        }

        /// <summary>
        /// 根据数据更新
        /// </summary>
        /// <returns></returns>
        public bool UpdateOrganization(OrganizationModel model)
        {
            // Every column except ORGANIZATION_ID is overwritten from the model, so any field left
            // unset on the model is written as it stands; for a partial change, load the current
            // row first, for example with SelectOrganizationById.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE  [health].[base].[organization] SET ");
            strSql.Append(" [ORGANIZATION_CODE]=@ORGANIZATION_CODE,");
            strSql.Append(" [ORGANIZATION_NAME]=@ORGANIZATION_NAME,");
            strSql.Append(" [PRE_ORGANIZATION_ID]=@PRE_ORGANIZATION_ID,");
            strSql.Append(" [ORGANIZATIONTYPE_ID]=@ORGANIZATIONTYPE_ID,");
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
            strSql.Append(" [ZIPCODE]=@ZIPCODE ");
            strSql.Append(" WHERE  ");
            strSql.Append("ORGANIZATION_ID=@ORGANIZATION_ID");
            // Index 0 is the key used only in the WHERE clause; indexes 1 to 20 follow the order
            // of the SET list.
            SqlParameter[] parameters = new SqlParameter[]{
           new SqlParameter("@ORGANIZATION_ID",SqlDbType.VarChar)
           ,new SqlParameter("@ORGANIZATION_CODE",SqlDbType.VarChar)
           ,new SqlParameter("@ORGANIZATION_NAME",SqlDbType.VarChar)
           ,new SqlParameter("@PRE_ORGANIZATION_ID",SqlDbType.VarChar)
           ,new SqlParameter("@ORGANIZATIONTYPE_ID",SqlDbType.VarChar)
           ,new SqlParameter("@INPUT_CODE",SqlDbType.VarChar)
           ,new SqlParameter("@INPUT_ALIAS_CODE",SqlDbType.VarChar)
           ,new SqlParameter("@FULL_CODE",SqlDbType.VarChar)
           ,new SqlParameter("@FULL_ALIAS_CODE",SqlDbType.VarChar)
           ,new SqlParameter("@FLAG_INVALID",SqlDbType.Bit)
           ,new SqlParameter("@ORDER_NO",SqlDbType.Int)
           ,new SqlParameter("@CONTACT_NUMBER",SqlDbType.VarChar)
           ,new SqlParameter("@EMAIL",SqlDbType.VarChar)
           ,new SqlParameter("@LADDRESS_PROVINCE",SqlDbType.VarChar)
           ,new SqlParameter("@LADDRESS_CITY",SqlDbType.VarChar)
           ,new SqlParameter("@LADDRESS_COUNTY",SqlDbType.VarChar)
           ,new SqlParameter("@LADDRESS_STREET",SqlDbType.VarChar)
           ,new SqlParameter("@LADDRESS_NEIGHBORHOOD",SqlDbType.VarChar)
           ,new SqlParameter("@LADDRESS_BUILDING",SqlDbType.VarChar)
           ,new SqlParameter("@ADDRESS_DETAILS",SqlDbType.VarChar)
           ,new SqlParameter("@ZIPCODE",SqlDbType.Char)
            };



            parameters[0].Value = model.OrganizationId;
            parameters[1].Value = model.OrganizationCode;
            parameters[2].Value = model.OrganizationName;
            parameters[3].Value = model.PreOrganizationId;
            parameters[4].Value = model.OrganizationtypeId;
            parameters[5].Value = model.InputCode;
            parameters[6].Value = model.InputAliasCode;
            parameters[7].Value = model.FullCode;
            parameters[8].Value = model.FullAliasCode;
            // Setting IsInvalid to true here has the same effect on this one row as
            // DeleteOrganizationMain.
            parameters[9].Value = model.IsInvalid;
            parameters[10].Value = model.OrderNo;
            parameters[11].Value = model.ContactNumber;
            parameters[12].Value = model.Email;
            parameters[13].Value = model.LaddressProvince;
            parameters[14].Value = model.LaddressCity;
            parameters[15].Value = model.LaddressCounty;
            parameters[16].Value = model.LaddressStreet;
            parameters[17].Value = model.LaddressNeighborhood;
            parameters[18].Value = model.LaddressBuilding;
            parameters[19].Value = model.AddressDetails;
            parameters[20].Value = model.Zipcode;

            MSSQLHelper helper = getHelper();
            bool ret = true;
            try
            {
                // The row count is discarded, so ret stays true whenever no exception occurs, even
                // when no row has this ORGANIZATION_ID.
                helper.ExecSqlReInt(strSql.ToString(), parameters);
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog("1", e, "");
                base.FailTran();
                ret = false;
            }
            finally
            {
                if (!isTran)
                {
                    helper.Close();
                }
            }
            return ret;
        }

        /// <summary>
        /// Sets FLAG_INVALID=1 for each organization in a comma-separated id list; the rows stay in
        /// the table and keep answering lookups by id and code.
        /// </summary>
        public bool DeleteOrganizationMain(string ogzId)
        {
            bool isSuccess = true;
            // Splits on commas only and does not trim, so "A, B" looks up " B" with its leading
            // space; ogzId must not be null, since Split runs outside the try.
            string[] aid = ogzId.Split(',');
            StringBuilder sbId = new StringBuilder();
            List<SqlParameter> idParameters = new List<SqlParameter>();
            foreach (string _id in aid)
            {
                // Empty pieces from doubled or trailing commas are skipped. For example, "A,,B,"
                // splits into A, "", B, "" and binds @ID0=A and @ID1=B.
                if (!string.IsNullOrEmpty(_id))
                {
                    // Names come from the running parameter count, so they stay consecutive (@ID0,
                    // @ID1, ...) even when empty pieces are skipped.
                    string paramName = "@ID" + idParameters.Count;
                    sbId.Append(paramName + ",");
                    SqlParameter idParameter = new SqlParameter(paramName, SqlDbType.VarChar);
                    idParameter.Value = _id;
                    idParameters.Add(idParameter);
                }
            }
            string tempId = sbId.ToString();
            // Drops the comma after the last name, turning "@ID0,@ID1," into "@ID0,@ID1".
            if (tempId.EndsWith(","))
            {
                tempId = tempId.Remove(tempId.Length - 1);
            }
            // Only the generated parameter names are joined into the SQL text; the id values
            // travel as parameters. If no non-empty id was given, the list is empty, "IN ()" is
            // not valid SQL, and the call ends in the catch with false.
            string strSql = "UPDATE [HEALTH].[BASE].[Organization] SET FLAG_INVALID=1 WHERE ORGANIZATION_ID IN (" + tempId + ")";
            MSSQLHelper helper = getHelper();
            bool ret;
            try
            {
                // True only when at least one row changed, so a list of unknown ids returns false.
                ret = helper.ExecSqlReInt(strSql, idParameters.ToArray()) > 0;
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog("", e, "");
                FailTran();
                isSuccess = false;
                ret = isSuccess;
            }
            finally
            {
                if (!isTran)
                {
                    helper.Close();
                }
            }
            return ret;
        }


        /// <summary>
        /// 根据拼音简码查询(左匹配)
        /// </summary>
        /// <param name="InputCode"></param>
        /// <returns></returns>
        public DataSet SelectOrganizationByInputCode(string InputCode)
        {
            DataSet dsRoom = new DataSet();
            // Single quotes are removed before the value is bound; InputCode must not be null,
            // since Replace runs outside the try.
            InputCode = InputCode.Replace("'", "");

            // A row matches when INPUT_CODE starts with the input or ORGANIZATION_NAME contains
            // it, so "zy" gives INPUT_CODE LIKE 'zy%' OR ORGANIZATION_NAME LIKE '%zy%'. The result
            // columns are renamed ID, 拼音 and 机构名称, so callers must read them by these aliases, and
            // rows come back in ORDER_NO order.
            string sqlStr = "SELECT ORGANIZATION_ID AS ID,INPUT_CODE AS 拼音,ORGANIZATION_NAME AS 机构名称 FROM  [health].[base].[organization] " +
                "WHERE FLAG_INVALID=0 AND (INPUT_CODE LIKE @INPUTCODE + '%' OR ORGANIZATION_NAME LIKE '%' + @INPUTCODE + '%') " +
                "ORDER BY ORDER_NO ";
            SqlParameter[] parameters = new SqlParameter[]{
					new SqlParameter("@INPUTCODE", SqlDbType.VarChar)};
            // An input that is empty after stripping gives the patterns '%' and '%%', which return
            // every non-flagged organization whose code or name is not NULL.
            parameters[0].Value = InputCode;
            MSSQLHelper helper = getHelper();
            try
            {
                // The DataSet created above is replaced by the helper's result; on failure, that
                // initial empty DataSet is disposed and null is returned.
                dsRoom = helper.ExecSqlReDs(sqlStr, parameters);
            }
            catch (Exception e)
            {
                if (dsRoom != null)
                {
                    dsRoom.Dispose();
                }
                ErrorLog.AddErrorLog("", e, "");
                return null;
            }
            return dsRoom;
        }

        /// <summary>
        /// 根据拼音简码查询(左匹配)
        /// </summary>
        /// <param name="InputCode"></param>
        ///<param name="typeid"></param>
        /// <returns></returns>
        public DataSet SelectOrganizationByInputCode(string InputCode, string typeid)
        {
            DataSet dsRoom = new DataSet();
            // Same quote stripping and non-null precondition as the one-argument overload.
            InputCode = InputCode.Replace("'", "");

            // Same matching as the one-argument overload, narrowed to rows with an exact
            // ORGANIZATIONTYPE_ID.
            string sqlStr = "SELECT ORGANIZATION_ID AS ID,INPUT_CODE AS 拼音,ORGANIZATION_NAME AS 机构名称 FROM  [health].[base].[organization] " +
                "WHERE FLAG_INVALID=0 AND ORGANIZATIONTYPE_ID=@TYPEID AND (INPUT_CODE LIKE @INPUTCODE + '%' OR ORGANIZATION_NAME LIKE '%' + @INPUTCODE + '%') " +
                "ORDER BY ORDER_NO ";
            SqlParameter[] parameters = new SqlParameter[]{
					new SqlParameter("@TYPEID", SqlDbType.VarChar),
					new SqlParameter("@INPUTCODE", SqlDbType.VarChar)};
            // A null typeid becomes "", which matches only rows whose type id equals an empty
            // string, not rows of every type.
            parameters[0].Value = typeid ?? "";
            parameters[1].Value = InputCode;
            MSSQLHelper helper = getHelper();
            try
            {
                dsRoom = helper.ExecSqlReDs(sqlStr, parameters);
            }
            catch (Exception e)
            {
                if (dsRoom != null)
                {
                    dsRoom.Dispose();
                }
                ErrorLog.AddErrorLog("", e, "");
                return null;
            }
            return dsRoom;
        }

        /// <summary>
        /// 根据上级机构id查询
        /// </summary>
        /// <param name="pid"></param>
        /// <returns></returns>
        public DataSet SelectOrganizationByPreId(string pid)
        {
            DataSet dsRoom = null;

            // Returns only direct children (one level down), non-flagged and ordered by ORDER_NO,
            // with just the id and name columns; to walk a tree, call again with each child's
            // ORGANIZATION_ID.
            string sqlStr = "SELECT ORGANIZATION_ID,ORGANIZATION_NAME FROM  [health].[base].[organization] WHERE FLAG_INVALID=0 AND PRE_ORGANIZATION_ID=@PRE_ORGANIZATION_ID ORDER BY ORDER_NO";
            SqlParameter[] parameters = new SqlParameter[]{
					new SqlParameter("@PRE_ORGANIZATION_ID", SqlDbType.VarChar)};
            // A null pid becomes "", and rows whose PRE_ORGANIZATION_ID is NULL do not match it,
            // because NULL never equals a value in SQL.
            parameters[0].Value = pid ?? "";
            MSSQLHelper helper = getHelper();
            try
            {
                dsRoom = helper.ExecSqlReDs(sqlStr, parameters);
            }
            catch (Exception e)
            {
                if (dsRoom != null)
                {
                    dsRoom.Dispose();
                }
                ErrorLog.AddErrorLog("", e, "");
                return null;
            }
            return dsRoom;
        }
        /// <summary>
        /// 根据ogzCode判断是否存在该机构
        /// </summary>
        /// <param name="ogzcode"></param>
        /// <returns></returns>
        public int SelectNumByCode(string ogzcode)
        {
            StringBuilder strSql = new StringBuilder();
            // Counts rows regardless of FLAG_INVALID, so a flagged organization still counts its
            // code as taken.
            strSql.Append("Select count(*) FROM [HEALTH].[base].[organization] ");
            strSql.Append(" WHERE ORGANIZATION_CODE=@ORGANIZATION_CODE ");
            SqlParameter[] parameters = new SqlParameter[]{
					new SqlParameter("@ORGANIZATION_CODE", SqlDbType.VarChar)
                                          };
            parameters[0].Value = ogzcode;
            MSSQLHelper helper = getHelper();
            try
            {
                DataSet ds = helper.ExecSqlReDs(strSql.ToString(), parameters);
                // COUNT(*) yields one row; the zero-row check guards the indexing below.
                if (ds.Tables[0].Rows.Count == 0)
                    return 0;
                return int.Parse(ds.Tables[0].Rows[0][0].ToString());
            }
            catch (Exception e)
            {
                base.FailTran();
                ErrorLog.AddErrorLog("", e, "");
                // An error also returns 0, so 0 means either that no row has this code or that the
                // query failed.
                return 0;
            }
        }
        /// <summary>
        /// 查询科室名称
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string SelectOrganizationNameById(string id)
        {
            StringBuilder strSql = new StringBuilder();
            // There is no FLAG_INVALID filter and no TOP, so names of flagged organizations are
            // still returned, and when several rows match, the first row of the result is used.
            strSql.Append("SELECT ORGANIZATION_NAME FROM [HEALTH].[BASE].[ORGANIZATION] ");
            strSql.Append(" WHERE ORGANIZATION_ID=@ORGANIZATION_ID ");
            SqlParameter[] parameters = new SqlParameter[]{
					new SqlParameter("@ORGANIZATION_ID", SqlDbType.VarChar)
                                        };
            parameters[0].Value = id;
            MSSQLHelper helper = getHelper();
            try
            {
                DataSet ds = helper.ExecSqlReDs(strSql.ToString(), parameters);
                // "" is returned for a missing row and, in the catch, for a failure alike.
                if (ds.Tables[0].Rows.Count == 0)
                    return "";
                return ds.Tables[0].Rows[0][0].ToString();
            }
            catch (Exception e)
            {
                base.FailTran();
                ErrorLog.AddErrorLog("", e, "");
                return "";
            }
        }



        #region IDAL 成员

        /// <summary>
        /// Builds a fresh instance over the given transfer; nothing from this instance is carried
        /// over.
        /// </summary>
        public override IDAL Clone(ITransfer transfer)
        {
            return new OrganizationDALMSSQL(transfer);
        }

        #endregion

        #region ICloneable 成员

        public override object Clone()
        {
            // The parameterless clone uses the constructor that takes no transfer.
            return new OrganizationDALMSSQL();
        }

        #endregion
    }
}
