/*
 * InStoreMainModel and InStoreDetailModel are property-only classes that both carry a decimal
 * InStorageId and an int FirmId of the same types. Amounts, prices and quantities are decimal, so
 * sums and products stay exact in base ten, where double would round. The DateTime fields are not
 * nullable and read DateTime.MinValue until set.
 */
using System;

namespace DORDATIXModel.YK
{
    public class InStoreMainModel
    {
        public string BuyerId { get; set; }

        public DateTime CreateTime { get; set; }

        public string DeptId { get; set; }

        public int DrugTallyId { get; set; }

        public string DrugType { get; set; }

        public decimal Due { get; set; }

        public int FirmId { get; set; }

        public string HospitalId { get; set; }

        public int InStorageClassId { get; set; }

        public string InStorageCode { get; set; }

        public decimal InStorageId { get; set; }

        public bool IsAbatement { get; set; }

        public bool IsInvalid { get; set; }

        public bool IsSettleAccounts { get; set; }

        public bool IsTally { get; set; }

        public bool IsToOfficial { get; set; }

        public string Memo { get; set; }

        public string OperatorId { get; set; }

        public string ProcurementId { get; set; }

        public string ReceiverId { get; set; }

        public string SettleAccountsOperatorId { get; set; }

        public string Source { get; set; }

        public decimal Surcharge { get; set; }

        public string TallyOperatorId { get; set; }

        /// <summary>
        /// TallyTime and ToOfficialTime hold DateTime.MinValue until assigned, whatever IsTally or
        /// IsToOfficial say; nothing here keeps a flag and its time in step.
        /// </summary>
        public DateTime TallyTime { get; set; }

        public decimal TmpInStorageId { get; set; }

        public string ToOfficialOperatorId { get; set; }

        public DateTime ToOfficialTime { get; set; }
    }

    public class InStoreDetailModel
    {
        /// <summary>
        /// AbatementFromId is decimal, the same type as DetailId and InStorageId.
        /// </summary>
        public decimal AbatementFromId { get; set; }

        public decimal AmountPerPackage { get; set; }

        public string ApprovalNo { get; set; }

        public string BatchNumber { get; set; }

        public decimal CurStockDetail { get; set; }

        public decimal CurStockFirm { get; set; }

        public decimal CurStockSpec { get; set; }

        public decimal DetailId { get; set; }

        public decimal Discount { get; set; }

        public decimal DrugId { get; set; }

        public int DrugShelfId { get; set; }

        /// <summary>
        /// ExpireDate cannot be null; an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime ExpireDate { get; set; }

        public int FirmId { get; set; }

        public decimal InStorageId { get; set; }

        public string InvalidCode { get; set; }

        public int OrderNo { get; set; }

        public string PackageSpec { get; set; }

        public int PackageUnitId { get; set; }

        public int ProducingAreaId { get; set; }

        public decimal PurchasePrice { get; set; }

        /// <summary>
        /// Purchaseprice2 and Retailprice2 are separate decimal fields beside PurchasePrice and
        /// RetailPrice; nothing here derives one from the other.
        /// </summary>
        public decimal Purchaseprice2 { get; set; }

        public decimal Quantity { get; set; }

        public decimal RetailPrice { get; set; }

        public decimal Retailprice2 { get; set; }

        public decimal SubPackage1 { get; set; }

        public decimal SubPackage2 { get; set; }

        public string SubPackageSpec1 { get; set; }

        public string SubPackageSpec2 { get; set; }

        public int SubPackageUnitsId1 { get; set; }

        public int SubPackageUnitsId2 { get; set; }

        public decimal TradePrice { get; set; }
    }
}
