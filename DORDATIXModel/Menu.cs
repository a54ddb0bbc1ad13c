/*
 * BaseValueModel holds only properties: BvId is decimal, OrganizationId is a string, and IsDefault
 * and IsInvalid are false until set.
 */
namespace DORDATIXModel.Menu
{
    public class BaseValueModel
    {
        public string BvClass { get; set; }

        public string BvCode { get; set; }

        public decimal BvId { get; set; }

        public string BvName { get; set; }

        public string FullCode { get; set; }

        public bool IsDefault { get; set; }

        public bool IsInvalid { get; set; }

        public int OrderNo { get; set; }

        public string OrganizationId { get; set; }
    }
}
