/*
 * Reads and writes rows of the YP.DRUG.IN_STORAGE_DETAIL table for the IInStoreDetailDAL contract,
 * one method per operation. Every method builds its SQL text, takes a helper from getHelper(),
 * runs the command inside try, and on any exception calls FailTran and reports failure: null for
 * reads, false for writes. The helper is closed at the end of each call only when isTran is false,
 * so with isTran true the connection is left open for later calls. InsterBill and UpdateBill share
 * billParameters, so the column list, the placeholders and that method must stay in step.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using ZYUtilTools;
using static ZYUtilTools.StringHelper;
using DORDATIXModel;
using DORDATIXModel.BASE;
using DORDATIXModel.YK;
using JALVOLOR;
using JALVOLOR.BASE;
using JALVOLOR.COMM;
using JALVOLOR.YK;

namespace JALVOLOR.YK
{
    public partial class InStoreDetailDALMSSQL : AbstractDALMSSQL, IInStoreDetailDAL
    {

        /// <summary>
        /// Creates an instance with no transfer; isTran then decides whether each
        /// method closes its own helper connection after use.
        /// </summary>
        public InStoreDetailDALMSSQL()
        {
        }

        /// <summary>
        /// Passes the transfer to the base class; Clone(ITransfer) uses this constructor.
        /// </summary>
        public InStoreDetailDALMSSQL(ITransfer transfer)
            : base(transfer)
        {
        }
        /// <summary>
        ///  克隆
        /// </summary>
        /// <param name="transfer">传输器</param>
        /// <returns>复制品</returns>
        public override IDAL Clone(ITransfer transfer)
        {
            // The copy gets the supplied transfer, not the one this instance holds.
            return new InStoreDetailDALMSSQL(transfer);
        }
        /// <summary>
        ///  克隆
        /// </summary>
        /// <returns>复制品</returns>
        public override object Clone()
        {
            // The parameterless clone builds a new instance through the empty constructor, so it
            // carries no transfer.
            return new InStoreDetailDALMSSQL();
        }

        /// <summary>
        /// 查询所有单据
        /// </summary>
        /// <returns>所有单据</returns>
        public DataSet GetAllBill()
        {
            // There is no WHERE clause, so every detail row in the table is returned in a single
            // DataSet.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT  " +
                                    "DETAIL_ID,DRUG_ID,IN_STORAGE_ID,BATCH_NUMBER,PACKAGE_SPEC,EXPIRE_DATE,PURCHASE_PRICE,TRADE_PRICE,RETAIL_PRICE,PRODUCING_AREA_ID,FIRM_ID,INVALID_CODE,QUANTITY,ORDER_NO,DISCOUNT,PACKAGE_UNIT_ID,SUB_PACKAGE_1,SUB_PACKAGE_UNITS_ID_1,SUB_PACKAGE_SPEC_1,SUB_PACKAGE_2,SUB_PACKAGE_UNITS_ID_2,SUB_PACKAGE_SPEC_2,DRUG_SHELF_ID,APPROVAL_NO,AMOUNT_PER_PACKAGE,ABATEMENT_FROM_ID,PurchasePrice2,RetailPrice2,CUR_STOCK_DETAIL,CUR_STOCK_FIRM,CUR_STOCK_SPEC " +
                                    "FROM [YP].[DRUG].[IN_STORAGE_DETAIL] ");

            // The helper comes from the base class; whether it is closed below depends on isTran.
            MSSQLHelper helper = getHelper();
            DataSet ds = null;
            try
            {
                // Only the execution is guarded; callers must treat a null result as a failed
                // query, not as an empty table.
                ds = helper.ExecSqlReDs(strSql.ToString());
            }
            catch (Exception)
            {
                // FailTran runs before any cleanup, on every failure path in this class.
                FailTran();
                if (!isTran)
                {
                    helper.Close();
                }
                // On failure this returns null rather than an empty DataSet.
                return null;
            }
            // On success the helper is closed here unless isTran is set; the DataSet is already
            // filled, so closing does not affect it.
            if (!isTran)
            {
                helper.Close();
            }
            return ds;
        }

        /// <summary>
        /// 获得单据的详细信息
        /// </summary>
        /// <param name="id">单据的ID DETAIL_ID</param>
        /// <returns>返回单据的详细信息</returns>
        public InStoreDetailModel GetBillById(string id)
        {
            InStoreDetailModel model = new InStoreDetailModel();
            StringBuilder strSql = new StringBuilder();
            // TOP 1 limits the result to one row, and only that first row is read below.
            strSql.Append("SELECT  TOP 1 " +
                                    "DETAIL_ID,DRUG_ID,IN_STORAGE_ID,BATCH_NUMBER,PACKAGE_SPEC,EXPIRE_DATE,PURCHASE_PRICE,TRADE_PRICE,RETAIL_PRICE,PRODUCING_AREA_ID,FIRM_ID,INVALID_CODE,QUANTITY,ORDER_NO,DISCOUNT,PACKAGE_UNIT_ID,SUB_PACKAGE_1,SUB_PACKAGE_UNITS_ID_1,SUB_PACKAGE_SPEC_1,SUB_PACKAGE_2,SUB_PACKAGE_UNITS_ID_2,SUB_PACKAGE_SPEC_2,DRUG_SHELF_ID,APPROVAL_NO,AMOUNT_PER_PACKAGE,ABATEMENT_FROM_ID,PurchasePrice2,RetailPrice2,CUR_STOCK_DETAIL,CUR_STOCK_FIRM,CUR_STOCK_SPEC " +
                                    "FROM [YP].[DRUG].[IN_STORAGE_DETAIL] ");
            // The id is bound as a parameter rather than joined into the SQL string.
            strSql.Append(" where DETAIL_ID=@DETAIL_ID ");
            SqlParameter[] parameters ={
					new SqlParameter("@DETAIL_ID", SqlDbType.VarChar)};
            // The id arrives as a string and is sent as VarChar, while billParameters sends
            // DETAIL_ID as Decimal.
            parameters[0].Value = id;

            MSSQLHelper helper = getHelper();
            SqlDataReader sdr = null;
            try
            {
                sdr = helper.ExecSqlReDr(strSql.ToString(), parameters);
            }
            catch (Exception)
            {
                // The reader is closed only if one was returned before the throw.
                FailTran();
                // If ExecSqlReDr threw, sdr is still null, so this branch closes a reader only
                // when one was actually assigned.
                if (sdr != null && !sdr.IsClosed)
                {
                    sdr.Close();
                    sdr.Dispose();
                }
                if (!isTran)
                {
                    helper.Close();
                }
                return null;
            }

            // When no row matches, Read returns false and the method returns a new model whose
            // properties keep their default values, not null. A caller can tell "not found" from a
            // failed query only by checking the model's fields.
            if (sdr.Read())
            {
                // These conversions run outside the try block. A DBNull in any numeric or date
                // column makes Convert throw, and that exception reaches the caller instead of
                // producing the null return.
                model.DetailId = Convert.ToDecimal(sdr["DETAIL_ID"]);
                model.DrugId = Convert.ToDecimal(sdr["DRUG_ID"]);
                model.InStorageId = Convert.ToDecimal(sdr["IN_STORAGE_ID"]);
                model.BatchNumber = sdr["BATCH_NUMBER"].ToString();
                model.PackageSpec=sdr["PACKAGE_SPEC"].ToString();
                model.ExpireDate = Convert.ToDateTime(sdr["EXPIRE_DATE"]);
                model.PurchasePrice = Convert.ToDecimal(sdr["PURCHASE_PRICE"]);
                model.TradePrice = Convert.ToDecimal(sdr["TRADE_PRICE"]);
                model.RetailPrice = Convert.ToDecimal(sdr["RETAIL_PRICE"]);
                // PRODUCING_AREA_ID, FIRM_ID, ORDER_NO, the unit ids and DRUG_SHELF_ID are read as
                // Int32, matching their Int parameters in billParameters. All other numeric
                // columns are read as decimal.
                model.ProducingAreaId = Convert.ToInt32(sdr["PRODUCING_AREA_ID"]);
                model.FirmId = Convert.ToInt32(sdr["FIRM_ID"]);
                model.InvalidCode = sdr["INVALID_CODE"].ToString();
                model.Quantity = Convert.ToDecimal(sdr["QUANTITY"]);
                model.OrderNo  = Convert.ToInt32(sdr["ORDER_NO"]);
                model.Discount = Convert.ToDecimal(sdr["DISCOUNT"]);
                model.PackageUnitId = Convert.ToInt32(sdr["PACKAGE_UNIT_ID"]);
                model.SubPackage1 = Convert.ToDecimal(sdr["SUB_PACKAGE_1"]);
                model.SubPackageUnitsId1 = Convert.ToInt32(sdr["SUB_PACKAGE_UNITS_ID_1"]);
                model.SubPackageSpec1 = sdr["SUB_PACKAGE_SPEC_1"].ToString();
                model.SubPackage2 = Convert.ToDecimal(sdr["SUB_PACKAGE_2"]);
                model.SubPackageUnitsId2 = Convert.ToInt32(sdr["SUB_PACKAGE_UNITS_ID_2"]);
                model.SubPackageSpec2 = sdr["SUB_PACKAGE_SPEC_2"].ToString();
                model.DrugShelfId = Convert.ToInt32 (sdr["DRUG_SHELF_ID"]);
                model.ApprovalNo = sdr["APPROVAL_NO"].ToString();
                model.AmountPerPackage = Convert.ToDecimal(sdr["AMOUNT_PER_PACKAGE"]);
                model.AbatementFromId = Convert.ToDecimal(sdr["ABATEMENT_FROM_ID"]);
                model.Purchaseprice2 = Convert.ToDecimal(sdr["PurchasePrice2"]);
                model.Retailprice2 = Convert.ToDecimal(sdr["RetailPrice2"]);
                model.CurStockDetail = Convert.ToDecimal(sdr["CUR_STOCK_DETAIL"]);
                model.CurStockFirm = Convert.ToDecimal(sdr["CUR_STOCK_FIRM"]);
                model.CurStockSpec = Convert.ToDecimal(sdr["CUR_STOCK_SPEC"]);
            }
            // The reader is closed before the helper; with isTran true only the reader is released
            // here.
            sdr.Close();
            sdr.Dispose();
            if (!isTran)
            {
                helper.Close();
            }
            // This is the same model instance created at the top, filled only if a row was read.
            return model;
        }
        /// <summary>
        /// 插入单据
        /// </summary>
        /// <param name="model">单据模式</param>
        /// <returns>是否成功</returns>
        public bool InsterBill(InStoreDetailModel model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO [YP].[DRUG].[IN_STORAGE_DETAIL] (");
            strSql.Append("[DETAIL_ID],[DRUG_ID],[IN_STORAGE_ID],[BATCH_NUMBER],[PACKAGE_SPEC],[EXPIRE_DATE],[PURCHASE_PRICE],[TRADE_PRICE],[RETAIL_PRICE],[PRODUCING_AREA_ID],[FIRM_ID],[INVALID_CODE],[QUANTITY],[ORDER_NO],[DISCOUNT],[PACKAGE_UNIT_ID],[SUB_PACKAGE_1],[SUB_PACKAGE_UNITS_ID_1],[SUB_PACKAGE_SPEC_1],[SUB_PACKAGE_2],[SUB_PACKAGE_UNITS_ID_2],[SUB_PACKAGE_SPEC_2],[DRUG_SHELF_ID],[APPROVAL_NO],[AMOUNT_PER_PACKAGE],[ABATEMENT_FROM_ID],[PurchasePrice2],[RetailPrice2],[CUR_STOCK_DETAIL],[CUR_STOCK_FIRM],[CUR_STOCK_SPEC]");
            strSql.Append(") VALUES (");
            strSql.Append("@DETAIL_ID,@DRUG_ID,@IN_STORAGE_ID,@BATCH_NUMBER,@PACKAGE_SPEC,@EXPIRE_DATE,@PURCHASE_PRICE,@TRADE_PRICE,@RETAIL_PRICE,@PRODUCING_AREA_ID,@FIRM_ID,@INVALID_CODE,@QUANTITY,@ORDER_NO,@DISCOUNT,@PACKAGE_UNIT_ID,@SUB_PACKAGE_1,@SUB_PACKAGE_UNITS_ID_1,@SUB_PACKAGE_SPEC_1,@SUB_PACKAGE_2,@SUB_PACKAGE_UNITS_ID_2,@SUB_PACKAGE_SPEC_2,@DRUG_SHELF_ID,@APPROVAL_NO,@AMOUNT_PER_PACKAGE,@ABATEMENT_FROM_ID,@PurchasePrice2,@RetailPrice2,@CUR_STOCK_DETAIL,@CUR_STOCK_FIRM,@CUR_STOCK_SPEC)");
            // DETAIL_ID is taken from model.DetailId, so the caller must supply the key; nothing
            // here generates it.
            SqlParameter[] parameters = billParameters(model);

            MSSQLHelper helper = getHelper();
            // The result starts as true and becomes false only if an exception is thrown. The
            // affected-row count from ExecSqlReInt is discarded.
            bool result = true;
            try
            {
                // Any command error, such as a duplicate DETAIL_ID, is caught below and reported
                // as false.
                helper.ExecSqlReInt(strSql.ToString(), parameters);
            }
            catch (Exception)
            {
                FailTran();
                result = false;
            }
            finally
            {
                // The finally block closes the helper on both success and failure when isTran is
                // false.
                if (!isTran)
                {
                    helper.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// 更新单据
        /// </summary>
        /// <param name="model">单据模式</param>
        /// <returns>是否成功</returns>
        public bool UpdateBill(InStoreDetailModel model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE [YP].[DRUG].[IN_STORAGE_DETAIL] SET ");
            // Every column except DETAIL_ID is overwritten. A model loaded by GetBillById and then
            // partly changed therefore writes all of its fields back.
            strSql.Append("[DRUG_ID]=@DRUG_ID,[IN_STORAGE_ID]=@IN_STORAGE_ID,[BATCH_NUMBER]=@BATCH_NUMBER,[PACKAGE_SPEC]=@PACKAGE_SPEC,[EXPIRE_DATE]=@EXPIRE_DATE,[PURCHASE_PRICE]=@PURCHASE_PRICE,[TRADE_PRICE]=@TRADE_PRICE,[RETAIL_PRICE]=@RETAIL_PRICE,[PRODUCING_AREA_ID]=@PRODUCING_AREA_ID,[FIRM_ID]=@FIRM_ID,[INVALID_CODE]=@INVALID_CODE,[QUANTITY]=@QUANTITY,[ORDER_NO]=@ORDER_NO,[DISCOUNT]=@DISCOUNT,[PACKAGE_UNIT_ID]=@PACKAGE_UNIT_ID,[SUB_PACKAGE_1]=@SUB_PACKAGE_1,[SUB_PACKAGE_UNITS_ID_1]=@SUB_PACKAGE_UNITS_ID_1,[SUB_PACKAGE_SPEC_1]=@SUB_PACKAGE_SPEC_1,[SUB_PACKAGE_2]=@SUB_PACKAGE_2,[SUB_PACKAGE_UNITS_ID_2]=@SUB_PACKAGE_UNITS_ID_2,[SUB_PACKAGE_SPEC_2]=@SUB_PACKAGE_SPEC_2,[DRUG_SHELF_ID]=@DRUG_SHELF_ID,[APPROVAL_NO]=@APPROVAL_NO,[AMOUNT_PER_PACKAGE]=@AMOUNT_PER_PACKAGE,[ABATEMENT_FROM_ID]=@ABATEMENT_FROM_ID,[PurchasePrice2]=@PurchasePrice2,[RetailPrice2]=@RetailPrice2,[CUR_STOCK_DETAIL]=@CUR_STOCK_DETAIL,[CUR_STOCK_FIRM]=@CUR_STOCK_FIRM,[CUR_STOCK_SPEC]=@CUR_STOCK_SPEC");
            // If no row has this DETAIL_ID, the UPDATE affects zero rows, but the method still
            // returns true because the row count is not checked.
            strSql.Append(" WHERE [DETAIL_ID]=@DETAIL_ID");
            // The same parameter set as the insert is used. SqlClient binds parameters by name, so
            // @DETAIL_ID can be used only in the WHERE clause.
            SqlParameter[] parameters = billParameters(model);

            MSSQLHelper helper = getHelper();
            bool result = true;
            try
            {
                helper.ExecSqlReInt(strSql.ToString(), parameters);
            }
            catch (Exception)
            {
                FailTran();
                result = false;
            }
            finally
            {
                if (!isTran)
                {
                    helper.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// 单据的参数，插入和更新共用
        /// </summary>
        private static SqlParameter[] billParameters(InStoreDetailModel model)
        {
            // A fresh array is built on each call, because a SqlParameter can belong to only one
            // command's parameter collection at a time. Index i in this array must match
            // parameters[i] in the assignments below; adding a column means adding it here, in
            // both SQL strings and in the assignments.
            SqlParameter[] parameters ={
					new SqlParameter("@DETAIL_ID", SqlDbType.Decimal),
					new SqlParameter("@DRUG_ID", SqlDbType.Decimal),
					new SqlParameter("@IN_STORAGE_ID", SqlDbType.Decimal),
					new SqlParameter("@BATCH_NUMBER", SqlDbType.VarChar),
					new SqlParameter("@PACKAGE_SPEC", SqlDbType.VarChar),
					new SqlParameter("@EXPIRE_DATE", SqlDbType.DateTime),
					new SqlParameter("@PURCHASE_PRICE", SqlDbType.Decimal),
					new SqlParameter("@TRADE_PRICE", SqlDbType.Decimal),
					new SqlParameter("@RETAIL_PRICE", SqlDbType.Decimal),
					new SqlParameter("@PRODUCING_AREA_ID", SqlDbType.Int),
					new SqlParameter("@FIRM_ID", SqlDbType.Int),
					new SqlParameter("@INVALID_CODE", SqlDbType.VarChar),
					new SqlParameter("@QUANTITY", SqlDbType.Decimal),
					new SqlParameter("@ORDER_NO", SqlDbType.Int),
					new SqlParameter("@DISCOUNT", SqlDbType.Decimal),
					new SqlParameter("@PACKAGE_UNIT_ID", SqlDbType.Int),
					new SqlParameter("@SUB_PACKAGE_1", SqlDbType.Decimal),
					new SqlParameter("@SUB_PACKAGE_UNITS_ID_1", SqlDbType.Int),
					new SqlParameter("@SUB_PACKAGE_SPEC_1", SqlDbType.VarChar),
					new SqlParameter("@SUB_PACKAGE_2", SqlDbType.Decimal),
					new SqlParameter("@SUB_PACKAGE_UNITS_ID_2", SqlDbType.Int),
					new SqlParameter("@SUB_PACKAGE_SPEC_2", SqlDbType.VarChar),
					new SqlParameter("@DRUG_SHELF_ID", SqlDbType.Int),
					new SqlParameter("@APPROVAL_NO", SqlDbType.VarChar),
					new SqlParameter("@AMOUNT_PER_PACKAGE", SqlDbType.Decimal),
					new SqlParameter("@ABATEMENT_FROM_ID", SqlDbType.Decimal),
					new SqlParameter("@PurchasePrice2", SqlDbType.Decimal),
					new SqlParameter("@RetailPrice2", SqlDbType.Decimal),
					new SqlParameter("@CUR_STOCK_DETAIL", SqlDbType.Decimal),
					new SqlParameter("@CUR_STOCK_FIRM", SqlDbType.Decimal),
					new SqlParameter("@CUR_STOCK_SPEC", SqlDbType.Decimal)};
            // Each value is copied from the model property whose column shares its position.
            parameters[0].Value = model.DetailId;
            parameters[1].Value = model.DrugId;
            parameters[2].Value = model.InStorageId;
            // The string fields (BatchNumber, PackageSpec, InvalidCode, the two spec fields and
            // ApprovalNo) are assigned as they are. A C# null Value makes SqlClient treat the
            // parameter as not supplied, so the command fails and the caller gets false.
            parameters[3].Value = model.BatchNumber;
            parameters[4].Value = model.PackageSpec;
            parameters[5].Value = model.ExpireDate;
            parameters[6].Value = model.PurchasePrice;
            parameters[7].Value = model.TradePrice;
            parameters[8].Value = model.RetailPrice;
            parameters[9].Value = model.ProducingAreaId;
            parameters[10].Value = model.FirmId;
            parameters[11].Value = model.InvalidCode;
            parameters[12].Value = model.Quantity;
            parameters[13].Value = model.OrderNo ;
            parameters[14].Value = model.Discount;
            parameters[15].Value = model.PackageUnitId;
            parameters[16].Value = model.SubPackage1;
            parameters[17].Value = model.SubPackageUnitsId1;
            parameters[18].Value = model.SubPackageSpec1;
            parameters[19].Value = model.SubPackage2;
            parameters[20].Value = model.SubPackageUnitsId2;
            parameters[21].Value = model.SubPackageSpec2;
            parameters[22].Value = model.DrugShelfId;
            parameters[23].Value = model.ApprovalNo;
            parameters[24].Value = model.AmountPerPackage;
            parameters[25].Value = model.AbatementFromId;
            parameters[26].Value = model.Purchaseprice2;
            parameters[27].Value = model.Retailprice2;
            parameters[28].Value = model.CurStockDetail;
            parameters[29].Value = model.CurStockFirm;
            parameters[30].Value = model.CurStockSpec;
            return parameters;
        }

        /// <summary>
        /// 删除单据
        /// </summary>
        /// <param name="id">单据ID</param>
        /// <returns>是否成功</returns>
        public bool DeleteBill(string id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("DELETE FROM [YP].[DRUG].[IN_STORAGE_DETAIL] ");
            strSql.Append(" WHERE DETAIL_ID=@DETAIL_ID ");
            // As in GetBillById, the key is sent as VarChar from the string id.
            SqlParameter[] parameters ={
					new SqlParameter("@DETAIL_ID", SqlDbType.VarChar)};
            parameters[0].Value = id;

            MSSQLHelper helper = getHelper();
            bool result = true;
            try
            {
                // Deleting an id that matches no row is not an error, so the method returns true.
                helper.ExecSqlReInt(strSql.ToString(), parameters);
            }
            catch (Exception)
            {
                FailTran();
                result = false;
            }
            finally
            {
                if (!isTran)
                {
                    helper.Close();
                }
            }
            // A false result only means an exception was caught; by then FailTran has run and,
            // outside a transaction, the helper is closed.
            return result;

        }


    }
}
