/*
 * Reads and writes stock-in bill headers in the IN_STORAGE_MAIN table, and looks up networked
 * order data in separate order tables. Each method builds its SQL text, binds typed SqlParameters,
 * and runs it through the helper returned by getHelper(). InsterBill and UpdateBill share
 * billParameters, so its parameter names must match the placeholders in both statements. Every
 * method calls FailTran when an exception is caught. On success it closes the helper only when
 * isTran is false, so calls made under a shared transfer keep one connection open until the owner
 * finishes.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using ZYUtilTools;
using DORDATIXModel.YK;

namespace JALVOLOR.YK
{
    /// <summary>
    /// 入库单管理表数据层
    /// </summary>
    public class InStoreMainDALMSSQL : AbstractDALMSSQL, IInStoreMainDAL
    {
        /// <summary>
        /// 无参构造
        /// </summary>
        public InStoreMainDALMSSQL()
        {
 
        }
        /// <summary>
        /// 带事务的构造方法
        /// </summary>
        /// <param name="transfer"></param>
        public InStoreMainDALMSSQL(ITransfer transfer)
            : base(transfer)
        {
 
        }

        /// <summary>
        /// 克隆一个数据层对象
        /// </summary>
        /// <param name="transfer">事务</param>
        /// <returns></returns>
        public override IDAL Clone(ITransfer transfer)
        {
            // Builds a new instance bound to the given transfer, so the copy takes part in that
            // transaction through the transfer constructor.
            return new InStoreMainDALMSSQL(transfer);
        }

        /// <summary>
        /// 克隆一个数据层对象
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Builds a new instance through the parameterless constructor, with no transfer
            // attached.
            return new InStoreMainDALMSSQL();
        }

        /// <summary>
        /// 查询所有单据
        /// </summary>
        /// <returns></returns>
        public DataSet GetAllBill()
        {
            InStoreMainModel model = new InStoreMainModel();
            //存放查询sql
            StringBuilder strSql = new StringBuilder();
            // There is no WHERE clause, so every header row in the table is returned. The column
            // list is the same 28 columns used by the other queries and by billParameters.
            strSql.Append("SELECT  IN_STORAGE_ID,IN_STORAGE_CODE,IN_STORAGE_CLASS_ID,DEPT_ID,DRUG_TYPE,FIRM_ID,RECEIVER_ID,PROCUREMENT_ID,BUYER_ID,CREATE_TIME,SOURCE,SURCHARGE,DUE,FLAG_TALLY,FLAG_SETTLE_ACCOUNTS,SETTLE_ACCOUNTS_OPERATOR_ID,DRUG_TALLY_ID,MEMO,OPERATOR_ID,TALLY_OPERATOR_ID,FLAG_INVALID,TALLY_TIME,FLAG_ABATEMENT,HOSPITAL_ID,FLAG_TO_OFFICIAL,TO_OFFICIAL_TIME,TO_OFFICIAL_OPERATOR_ID,TMP_IN_STORAGE_ID FROM [YP].[DRUG].[IN_STORAGE_MAIN] ");
            //sql语句参数，该例无参数
            MSSQLHelper helper = getHelper();
            // Stays null until ExecSqlReDs succeeds. A failure returns null directly from the
            // catch block.
            DataSet ds = null;
            try
            {
                //连接数据库，执行sql，并返回数据集
                ds = helper.ExecSqlReDs(strSql.ToString());
            }
            catch (Exception ex)
            {
                //如果出现操作异常，执行失败的事物的操作，并返回空值给逻辑层
                this.FailTran();
                return null;
            }
            //如果该操作有事务依赖，则不关闭连接
            if (!this.isTran)
            {
                // Closes the connection only outside a transaction. Inside one, the caller that
                // owns the transfer must keep it open for the statements that follow.
                helper.Close();
            }
            // The caller gets null only when an exception occurred. An empty table still produces
            // a DataSet.
            return ds;
        }
        /// <summary>
        /// 通过Id获取单据对像
        /// </summary>
        /// <param name="id">源单编号</param>
        /// <returns></returns>
        public InStoreMainModel GetBillById(string id)
        {
            //实例化入库单管理对像
            InStoreMainModel model = new InStoreMainModel();
            //存放查询sql
            StringBuilder strSql = new StringBuilder();
            // TOP 1 limits the result to one row even if the id were matched more than once.
            strSql.Append("SELECT  TOP 1 IN_STORAGE_ID,IN_STORAGE_CODE,IN_STORAGE_CLASS_ID,DEPT_ID,DRUG_TYPE,FIRM_ID,RECEIVER_ID,PROCUREMENT_ID,BUYER_ID,CREATE_TIME,SOURCE,SURCHARGE,DUE,FLAG_TALLY,FLAG_SETTLE_ACCOUNTS,SETTLE_ACCOUNTS_OPERATOR_ID,DRUG_TALLY_ID,MEMO,OPERATOR_ID,TALLY_OPERATOR_ID,FLAG_INVALID,TALLY_TIME,FLAG_ABATEMENT,HOSPITAL_ID,FLAG_TO_OFFICIAL,TO_OFFICIAL_TIME,TO_OFFICIAL_OPERATOR_ID,TMP_IN_STORAGE_ID FROM [YP].[DRUG].[IN_STORAGE_MAIN] ");
            // The id is bound as VarChar. SQL Server converts it to the key column's type for the
            // comparison, and text that cannot be converted raises an error from the server.
            strSql.Append(" where IN_STORAGE_ID=@IN_STORAGE_ID ");
            //传入参数 = 源单编号
            SqlParameter[] par ={	
                                    new SqlParameter("@IN_STORAGE_ID",SqlDbType.VarChar)
			                    };
            //添加参数
            par[0].Value = id;
            // The reader is opened through the same helper, so it must be closed before
            // helper.Close is reached.
            MSSQLHelper helper = getHelper();
            SqlDataReader reader = null;
            try
            {
                //连接数据库，执行sql和参数，并返回datareader
                reader = helper.ExecSqlReDr(strSql.ToString(), par);
            }
            catch (Exception ex)
            {
                //如果出现操作异常，执行失败的事物的操作，并返回空值给逻辑层
                this.FailTran();
                // Closes the reader only if one was obtained before the exception.
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                    reader.Dispose();
                }
                // Null is the failure signal. A successful lookup that finds no row does not
                // return null (see the return below).
                return null;
            }
            //读取查询结果
            if (reader.Read())
            {
                //给入库单管理实体赋值
                model.InStorageId = Convert.ToDecimal(reader["IN_STORAGE_ID"]);
                // Each field is read by column name, so the order of the SELECT list does not
                // matter here. Columns converted with Convert.ToInt32, ToDecimal, ToDateTime or
                // ToBoolean must not be NULL, because Convert throws InvalidCastException for
                // DBNull.Value.
                model.InStorageCode = reader["IN_STORAGE_CODE"].ToString();
                // The numeric columns are converted to the model's own types. IN_STORAGE_CLASS_ID
                // becomes an int, while IN_STORAGE_ID and TMP_IN_STORAGE_ID become decimals.
                model.InStorageClassId = Convert.ToInt32(reader["IN_STORAGE_CLASS_ID"]);
                model.DeptId = reader["DEPT_ID"].ToString();
                model.DrugType = reader["DRUG_TYPE"].ToString();
                model.FirmId = Convert.ToInt32(reader["FIRM_ID"]);
                model.ReceiverId = reader["RECEIVER_ID"].ToString();
                model.ProcurementId = reader["PROCUREMENT_ID"].ToString();
                model.BuyerId = reader["BUYER_ID"].ToString();
                // CREATE_TIME, TALLY_TIME and TO_OFFICIAL_TIME are all converted with
                // Convert.ToDateTime, so each of them needs a value in the row.
                model.CreateTime = Convert.ToDateTime(reader["CREATE_TIME"]);
                model.Source = reader["SOURCE"].ToString();
                model.Surcharge = Convert.ToDecimal(reader["SURCHARGE"]);
                model.Due = Convert.ToDecimal(reader["DUE"]);
                // The FLAG_ columns are bit columns, and Convert.ToBoolean maps 1 to true and 0 to
                // false.
                model.IsTally = Convert.ToBoolean(reader["FLAG_TALLY"]);
                model.IsSettleAccounts = Convert.ToBoolean(reader["FLAG_SETTLE_ACCOUNTS"]);
                model.SettleAccountsOperatorId = reader["SETTLE_ACCOUNTS_OPERATOR_ID"].ToString();
                model.DrugTallyId = Convert.ToInt32(reader["DRUG_TALLY_ID"]);
                model.Memo = reader["MEMO"].ToString();
                model.OperatorId = reader["OPERATOR_ID"].ToString();
                model.TallyOperatorId = reader["TALLY_OPERATOR_ID"].ToString();
                model.IsInvalid = Convert.ToBoolean(reader["FLAG_INVALID"]);
                model.TallyTime = Convert.ToDateTime(reader["TALLY_TIME"]);
                model.IsAbatement = Convert.ToBoolean(reader["FLAG_ABATEMENT"]);
                model.HospitalId = reader["HOSPITAL_ID"].ToString();
                model.IsToOfficial = Convert.ToBoolean(reader["FLAG_TO_OFFICIAL"]);
                model.ToOfficialTime = Convert.ToDateTime(reader["TO_OFFICIAL_TIME"]);
                model.ToOfficialOperatorId = reader["TO_OFFICIAL_OPERATOR_ID"].ToString();
                // Last of the 28 mapped columns. Any column added to the SELECT must also be
                // mapped here, or its value is not copied onto the model.
                model.TmpInStorageId = Convert.ToDecimal(reader["TMP_IN_STORAGE_ID"]);
            }
            // The reader is closed before the connection. An open SqlDataReader keeps its
            // connection busy, so closing in this order frees it first.
            reader.Close();
            reader.Dispose();
            //如果该操作有事务依赖，则不关闭连接
            if (!this.isTran)
            {
                helper.Close();
            }
            // If reader.Read() found no row, this is the freshly constructed model with default
            // property values. Callers must check the fields, not null, to detect "not found".
            return model;
        }
        /// <summary>
        /// 添加单据
        /// </summary>
        /// <param name="model">入库单管理实体类</param>
        /// <returns></returns>
        public bool InsterBill(InStoreMainModel model)
        {
            //将sql存入Stringbuilder中
            StringBuilder strSql = new StringBuilder();
            // The 28-column list and the 28 placeholders below must stay in the same order. Values
            // are bound by placeholder name, though, so each name must exist in billParameters.
            strSql.Append("INSERT INTO [YP].[DRUG].[IN_STORAGE_MAIN] (");
            strSql.Append("[IN_STORAGE_ID],[IN_STORAGE_CODE],[IN_STORAGE_CLASS_ID],[DEPT_ID],[DRUG_TYPE],[FIRM_ID],[RECEIVER_ID],[PROCUREMENT_ID],[BUYER_ID],[CREATE_TIME],[SOURCE],[SURCHARGE],[DUE],[FLAG_TALLY],[FLAG_SETTLE_ACCOUNTS],[SETTLE_ACCOUNTS_OPERATOR_ID],[DRUG_TALLY_ID],[MEMO],[OPERATOR_ID],[TALLY_OPERATOR_ID],[FLAG_INVALID],[TALLY_TIME],[FLAG_ABATEMENT],[HOSPITAL_ID],[FLAG_TO_OFFICIAL],[TO_OFFICIAL_TIME],[TO_OFFICIAL_OPERATOR_ID],[TMP_IN_STORAGE_ID]");
            strSql.Append(") VALUES (");
            // Each placeholder name must equal a parameter name created in billParameters. If a
            // name is missing, the statement fails and the method returns false.
            strSql.Append("@IN_STORAGE_ID,@IN_STORAGE_CODE,@IN_STORAGE_CLASS_ID,@DEPT_ID,@DRUG_TYPE,@FIRM_ID,@RECEIVER_ID,@PROCUREMENT_ID,@BUYER_ID,@CREATE_TIME,@SOURCE,@SURCHARGE,@DUE,@FLAG_TALLY,@FLAG_SETTLE_ACCOUNTS,@SETTLE_ACCOUNTS_OPERATOR_ID,@DRUG_TALLY_ID,@MEMO,@OPERATOR_ID,@TALLY_OPERATOR_ID,@FLAG_INVALID,@TALLY_TIME,@FLAG_ABATEMENT,@HOSPITAL_ID,@FLAG_TO_OFFICIAL,@TO_OFFICIAL_TIME,@TO_OFFICIAL_OPERATOR_ID,@TMP_IN_STORAGE_ID)");
            //给参数赋值
            SqlParameter[] par = billParameters(model);

            // The helper is obtained after the parameters are built, so a failure in
            // billParameters happens before any connection is requested.
            MSSQLHelper helper = getHelper();
            bool flag = true;
            try
            {
                // The integer result is ignored. Success means only that no exception was thrown,
                // not that a particular number of rows changed.
                helper.ExecSqlReInt(strSql.ToString(), par);
            }
            catch (Exception ex)
            {
                //如果出现操作异常，执行失败的事物的操作，并返回false给逻辑层
                this.FailTran();
                // A false return tells the caller the insert did not happen. FailTran has already
                // been called at this point.
                flag = false;
            }
            finally
            {
                //如果该操作有事务依赖，则不关闭连接
                if (!this.isTran)
                {
                    // The finally block runs on both success and failure, so outside a transaction
                    // the connection is always closed before returning.
                    helper.Close();
                }
            }
            // True when the statement executed without an exception.
            return flag;
        }

        /// <summary>
        /// 更新单据
        /// </summary>
        /// <param name="model">单据模式</param>
        /// <returns>是否成功</returns>
        public bool UpdateBill(InStoreMainModel model)
        {
            // Updates every column except the key, which only appears in the WHERE clause.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE [YP].[DRUG].[IN_STORAGE_MAIN] SET ");
            strSql.Append("[IN_STORAGE_CODE]=@IN_STORAGE_CODE,[IN_STORAGE_CLASS_ID]=@IN_STORAGE_CLASS_ID,[DEPT_ID]=@DEPT_ID,[DRUG_TYPE]=@DRUG_TYPE,[FIRM_ID]=@FIRM_ID,[RECEIVER_ID]=@RECEIVER_ID,[PROCUREMENT_ID]=@PROCUREMENT_ID,[BUYER_ID]=@BUYER_ID,[CREATE_TIME]=@CREATE_TIME,[SOURCE]=@SOURCE,[SURCHARGE]=@SURCHARGE,[DUE]=@DUE,[FLAG_TALLY]=@FLAG_TALLY,[FLAG_SETTLE_ACCOUNTS]=@FLAG_SETTLE_ACCOUNTS,[SETTLE_ACCOUNTS_OPERATOR_ID]=@SETTLE_ACCOUNTS_OPERATOR_ID,[DRUG_TALLY_ID]=@DRUG_TALLY_ID,[MEMO]=@MEMO,[OPERATOR_ID]=@OPERATOR_ID,[TALLY_OPERATOR_ID]=@TALLY_OPERATOR_ID,[FLAG_INVALID]=@FLAG_INVALID,[TALLY_TIME]=@TALLY_TIME,[FLAG_ABATEMENT]=@FLAG_ABATEMENT,[HOSPITAL_ID]=@HOSPITAL_ID,[FLAG_TO_OFFICIAL]=@FLAG_TO_OFFICIAL,[TO_OFFICIAL_TIME]=@TO_OFFICIAL_TIME,[TO_OFFICIAL_OPERATOR_ID]=@TO_OFFICIAL_OPERATOR_ID,[TMP_IN_STORAGE_ID]=@TMP_IN_STORAGE_ID");
            // IN_STORAGE_ID picks the row. If no row has that id, zero rows change and the method
            // still returns true.
            strSql.Append(" WHERE [IN_STORAGE_ID]=@IN_STORAGE_ID");
            // Reuses the insert parameter set. par[0] (@IN_STORAGE_ID) serves only the WHERE
            // clause, and the other 27 feed the SET list.
            SqlParameter[] par = billParameters(model);

            MSSQLHelper helper = getHelper();
            bool flag = true;
            try
            {
                // Any row count, including zero, counts as success. Only an exception produces
                // false.
                helper.ExecSqlReInt(strSql.ToString(), par);
            }
            catch (Exception ex)
            {
                // Reports the failure to the base class before false is returned.
                this.FailTran();
                flag = false;
            }
            finally
            {
                if (!this.isTran)
                {
                    // Closed in finally, so this runs after both outcomes whenever no transaction
                    // is active.
                    helper.Close();
                }
            }
            return flag;
        }

        /// <summary>
        /// 单据的参数，插入和更新共用
        /// </summary>
        private static SqlParameter[] billParameters(InStoreMainModel model)
        {
            // The array index is the link between each name and its value below. For example,
            // index 12 is @DUE and receives model.Due. Reordering this list without reordering the
            // assignments would bind values under the wrong names.
            SqlParameter[] par ={	
			    new SqlParameter("@IN_STORAGE_ID",SqlDbType.Decimal),
				new SqlParameter("@IN_STORAGE_CODE",SqlDbType.VarChar),
				new SqlParameter("@IN_STORAGE_CLASS_ID",SqlDbType.Int),
				new SqlParameter("@DEPT_ID",SqlDbType.VarChar),
				new SqlParameter("@DRUG_TYPE",SqlDbType.VarChar),
				new SqlParameter("@FIRM_ID",SqlDbType.Int),
				new SqlParameter("@RECEIVER_ID",SqlDbType.VarChar),
				new SqlParameter("@PROCUREMENT_ID",SqlDbType.VarChar),
				new SqlParameter("@BUYER_ID",SqlDbType.VarChar),
				new SqlParameter("@CREATE_TIME",SqlDbType.DateTime),
				new SqlParameter("@SOURCE",SqlDbType.VarChar),
				new SqlParameter("@SURCHARGE",SqlDbType.Decimal),
				new SqlParameter("@DUE",SqlDbType.Decimal),
				new SqlParameter("@FLAG_TALLY",SqlDbType.Bit),
				new SqlParameter("@FLAG_SETTLE_ACCOUNTS",SqlDbType.Bit),
				new SqlParameter("@SETTLE_ACCOUNTS_OPERATOR_ID",SqlDbType.VarChar),
				new SqlParameter("@DRUG_TALLY_ID",SqlDbType.Int),
				new SqlParameter("@MEMO",SqlDbType.VarChar),
				new SqlParameter("@OPERATOR_ID",SqlDbType.VarChar),
				new SqlParameter("@TALLY_OPERATOR_ID",SqlDbType.VarChar),
				new SqlParameter("@FLAG_INVALID",SqlDbType.Bit),
				new SqlParameter("@TALLY_TIME",SqlDbType.DateTime),
				new SqlParameter("@FLAG_ABATEMENT",SqlDbType.Bit),
				new SqlParameter("@HOSPITAL_ID",SqlDbType.VarChar),
				new SqlParameter("@FLAG_TO_OFFICIAL",SqlDbType.Bit),
				new SqlParameter("@TO_OFFICIAL_TIME",SqlDbType.DateTime),
				new SqlParameter("@TO_OFFICIAL_OPERATOR_ID",SqlDbType.VarChar),
				new SqlParameter("@TMP_IN_STORAGE_ID",SqlDbType.Decimal)};

            // Assignments follow the declaration order index by index, from 0 to 27. Each
            // SqlDbType above fixes how the boxed model value is sent to the server.
            par[0].Value = model.InStorageId ;
			par[1].Value = model.InStorageCode ;
			par[2].Value = model.InStorageClassId ;
			par[3].Value = model.DeptId ;
			par[4].Value = model.DrugType ;
			par[5].Value = model.FirmId ;
			par[6].Value = model.ReceiverId ;
			par[7].Value = model.ProcurementId ;
			par[8].Value = model.BuyerId ;
			par[9].Value = model.CreateTime ;
			par[10].Value = model.Source ;
			par[11].Value = model.Surcharge ;
			par[12].Value = model.Due ;
			par[13].Value = model.IsTally ;
			par[14].Value = model.IsSettleAccounts ;
			par[15].Value = model.SettleAccountsOperatorId ;
			par[16].Value = model.DrugTallyId ;
			par[17].Value = model.Memo ;
			par[18].Value = model.OperatorId ;
			par[19].Value = model.TallyOperatorId ;
			par[20].Value = model.IsInvalid ;
			par[21].Value = model.TallyTime ;
			par[22].Value = model.IsAbatement ;
			par[23].Value = model.HospitalId ;
			par[24].Value = model.IsToOfficial ;
			par[25].Value = model.ToOfficialTime ;
			par[26].Value = model.ToOfficialOperatorId ;
			par[27].Value = model.TmpInStorageId ;
            // A new array is built on every call, so the insert and update paths never share
            // SqlParameter objects.
            return par;
        }

        /// <summary>
        /// 删除单据
        /// </summary>
        /// <param name="id">单据号</param>
        /// <returns></returns>
        public bool DeleteBill(string id)
        {
            //存放删除sql
            StringBuilder strSql = new StringBuilder();
            // Removes the header row whose key matches. Deleting an id that does not exist still
            // returns true, because no exception is thrown.
            strSql.Append("DELETE FROM [YP].[DRUG].[IN_STORAGE_MAIN] ");
            // As in GetBillById, the key is compared against a VarChar parameter that the server
            // converts.
            strSql.Append(" WHERE IN_STORAGE_ID=@IN_STORAGE_ID "); 
            //传入参数 = 源单编号
            SqlParameter[] par ={	
                                    new SqlParameter("@IN_STORAGE_ID",SqlDbType.VarChar)
			                    };
            //添加参数
            par[0].Value = id;
            MSSQLHelper helper = getHelper();
            bool flag = true;
            try
            {
                // The affected-row count is not used.
                helper.ExecSqlReInt(strSql.ToString(), par);
            }
            catch (Exception ex)
            {
                //如果出现操作异常，执行失败的事物的操作，并返回false给逻辑层
                this.FailTran();
                flag = false;
            }
            finally
            {
                //如果该操作有事务依赖，则不关闭连接
                if (!this.isTran)
                {
                    helper.Close();
                }
            }
            // True means the DELETE ran without error, whether or not a row was removed.
            return flag;
        }
        /// <summary>
        /// 查询联网订单明细金额
        /// </summary>
        /// <returns></returns>
        public DataSet GetAllBillOnLIne(string id)
        {
            
            //存放查询sql
            StringBuilder strSql = new StringBuilder();
            // Returns one unnamed column per matching item row, holding that row's line amount.
            // For example, unit_price 2.5 with receive_qty 4 gives 10. The rows are not summed
            // here, so a total must be added up by the caller.
            strSql.Append("select (unit_price*receive_qty) from test.dbo.API_TRA_ORDER_ITEM b where did=@DID ");
            SqlParameter[] par ={	
                                    new SqlParameter("@DID",SqlDbType.VarChar)
			                    };
            // A null id is sent as an empty string rather than left unset, so the parameter always
            // carries a value.
            par[0].Value = id ?? string.Empty;
            MSSQLHelper helper = getHelper();
            DataSet ds = null;
            try
            {
                //连接数据库，执行sql和参数，并返回数据集
                ds = helper.ExecSqlReDs(strSql.ToString(), par);
            }
            catch (Exception ex)
            {
                //如果出现操作异常，执行失败的事物的操作，并返回空值给逻辑层
                this.FailTran();
                return null;
            }
            //如果该操作有事务依赖，则不关闭连接
            if (!this.isTran)
            {
                helper.Close();
            }
            return ds;
        }

        #region 联网用户
        /// <summary>
        /// Returns the hospital's MED_ORG_CODE only when that code also appears as BUYER_ORG_CODE
        /// on at least one order item row. Otherwise it returns an empty string.
        /// </summary>
        public string GetBuyOrgCode(string HospitalId)
        {
            StringBuilder strSql = new StringBuilder();
            // The inner join emits one row per matching order item, so the same code can repeat.
            // The embedded line breaks are only whitespace inside the SQL.
            strSql.Append(" select MED_ORG_CODE from  ypcg.dbo.DRUG_HOSPTIAL_DY b\r\n      inner join [test].[dbo].[API_TRA_ORDER_ITEM] a\r\n      on a.BUYER_ORG_CODE=b.MED_ORG_CODE\r\n      where b.HOSPITAL_ID=@HOSPITAL_ID");
            SqlParameter[] par ={	
                                    new SqlParameter("@HOSPITAL_ID",SqlDbType.VarChar)
			                    };
            // A null HospitalId is replaced so the parameter is never null.
            par[0].Value = HospitalId ?? string.Empty;
            MSSQLHelper helper = getHelper();
            DataSet ds = null;
            // This starting value is what the caller receives when nothing matches or the query
            // fails.
            string MED_ORG_CODE = "";
            try
            {
                //连接数据库，执行sql和参数，并返回数据集
                ds = helper.ExecSqlReDs(strSql.ToString(), par);
                // Checks for a DataSet and at least one row before indexing, so an empty result
                // leaves the default in place.
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    // Only the first row's first column is used. Duplicates produced by the join
                    // have the same value anyway.
                    MED_ORG_CODE = ds.Tables[0].Rows[0][0].ToString();
                 
                }
            }
            catch (Exception ex)
            {
                //如果出现操作异常，执行失败的事物的操作，并返回结果给逻辑层
                this.FailTran();
                // On failure the method still returns a string, the default, instead of null.
                return MED_ORG_CODE;
            }
            //如果该操作有事务依赖，则不关闭连接
            if (!this.isTran)
            {
                helper.Close();
            }
            // Returns the code found, or the default when no row matched.
            return MED_ORG_CODE;
        }

        #endregion
        #region 查询联网订单
        /// <summary>
        /// 查询联网订单
        /// </summary>
        public DataSet GetOrderIdByOrgCode(string buy_org_code)
        {
           

            //存放查询sql
            StringBuilder strSql = new StringBuilder();
            // Selects order_id from item-level rows without DISTINCT, so an order with several
            // items for this buyer appears several times.
            strSql.Append("  select  order_id from [test].[dbo].[API_TRA_ORDER_ITEM] a where BUYER_ORG_CODE=@BUYER_ORG_CODE and order_state='6' ");
            SqlParameter[] par ={	
                                    new SqlParameter("@BUYER_ORG_CODE",SqlDbType.VarChar)
			                    };
            // A null org code is sent as an empty string so the parameter is always bound.
            par[0].Value = buy_org_code ?? string.Empty;
            MSSQLHelper helper = getHelper();
            DataSet ds = null;
            try
            {
                //连接数据库，执行sql和参数，并返回数据集
                ds = helper.ExecSqlReDs(strSql.ToString(), par);
            }
            catch (Exception ex)
            {
                //如果出现操作异常，执行失败的事物的操作，并返回空值给逻辑层
                this.FailTran();
                return null;
            }
            //如果该操作有事务依赖，则不关闭连接
            if (!this.isTran)
            {
                helper.Close();
            }
            // Contains one order_id per matching item row. Null only if the query threw.
            return ds;
        }
        #endregion
        /// <summary>
        /// 根据条件查询单据
        /// </summary>
        /// <returns></returns>
        public DataSet GetAllBill(string Order_status, string BTime,string ETime)
        {
            InStoreMainModel model = new InStoreMainModel();
            //存放查询sql
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT  IN_STORAGE_ID,IN_STORAGE_CODE,IN_STORAGE_CLASS_ID,DEPT_ID,DRUG_TYPE,FIRM_ID,RECEIVER_ID,PROCUREMENT_ID,BUYER_ID,CREATE_TIME,SOURCE,SURCHARGE,DUE,FLAG_TALLY,FLAG_SETTLE_ACCOUNTS,SETTLE_ACCOUNTS_OPERATOR_ID,DRUG_TALLY_ID,MEMO,OPERATOR_ID,TALLY_OPERATOR_ID,FLAG_INVALID,TALLY_TIME,FLAG_ABATEMENT,HOSPITAL_ID,FLAG_TO_OFFICIAL,TO_OFFICIAL_TIME,TO_OFFICIAL_OPERATOR_ID,TMP_IN_STORAGE_ID FROM [YP].[DRUG].[IN_STORAGE_MAIN] ");
            // BETWEEN includes both ends, so a row created exactly at @ETime is returned.
            strSql.Append("     WHERE HOSPITAL_ID=@HOSPITAL_ID AND CREATE_TIME BETWEEN @BTime AND @ETime ");
            MSSQLHelper helper = getHelper();
            DataSet ds = null;

            // Three parameters match the three placeholders above. The hospital filter uses the
            // value assigned to par[0] below.
            SqlParameter[] par ={	
                                    new SqlParameter("@HOSPITAL_ID",SqlDbType.VarChar),
			                         new SqlParameter("@BTime",SqlDbType.DateTime),
                                    new SqlParameter("@ETime",SqlDbType.DateTime)
			                    };
            //添加参数
            par[0].Value = "1";
            // The time strings are passed to DateTime parameters. ADO.NET converts them when the
            // command runs, and text that cannot be converted raises an exception that the catch
            // turns into a null return.
            par[1].Value = BTime;
            par[2].Value = ETime;
            try
            {
                //连接数据库，执行sql和参数，并返回数据集
                ds = helper.ExecSqlReDs(strSql.ToString(),par);
            }
            catch (Exception ex)
            {
                //如果出现操作异常，执行失败的事物的操作，并返回空值给逻辑层
                this.FailTran();
                // Null means failure. A range with no bills still yields a DataSet with an empty
                // table.
                return null;
            }
            //如果该操作有事务依赖，则不关闭连接
            if (!this.isTran)
            {
                helper.Close();
            }
            // The rows have the same 28 columns as the unfiltered GetAllBill, limited by hospital
            // and creation time.
            return ds;
        }
    }
}
