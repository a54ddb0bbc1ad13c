/*
 * Plain data classes made only of public auto-properties, with no constructors, no logic and no
 * checks. Unset strings stay null, an unset bool is false and an unset int is 0, so a half-filled
 * object is still a valid object. OrganizationModel and HServicePersonalModel carry the same
 * address and contact fields under the same names. Both refer to an organization through a string
 * OrganizationId.
 */
namespace DORDATIXModel.BASE
{
    public class OrganizationModel
    {
        public string AddressDetails { get; set; }

        public string ContactNumber { get; set; }

        public string Email { get; set; }

        public string FullAliasCode { get; set; }

        public string FullCode { get; set; }

        public string InputAliasCode { get; set; }

        public string InputCode { get; set; }

        public bool IsInvalid { get; set; }

        public string LaddressBuilding { get; set; }

        public string LaddressCity { get; set; }

        public string LaddressCounty { get; set; }

        public string LaddressNeighborhood { get; set; }

        public string LaddressProvince { get; set; }

        public string LaddressStreet { get; set; }

        /// <summary>
        /// OrderNo is an int that defaults to 0, so objects whose order is never set all share the
        /// value 0.
        /// </summary>
        public int OrderNo { get; set; }

        public string OrganizationCode { get; set; }

        public string OrganizationId { get; set; }

        public string OrganizationName { get; set; }

        /// <summary>
        /// Spelled OrganizationtypeId, with a lowercase t, exactly as in OrganizationTypeModel, so
        /// the two properties match by name; C# property names are case-sensitive.
        /// </summary>
        public string OrganizationtypeId { get; set; }

        public string PreOrganizationId { get; set; }

        public string Zipcode { get; set; }
    }

    public class OrganizationTypeModel
    {
        public string FullAliasCode { get; set; }

        public string FullCode { get; set; }

        public string InputAliasCode { get; set; }

        public string InputCode { get; set; }

        public bool IsInvalid { get; set; }

        public int OrderNo { get; set; }

        public string OrganizationtypeClass { get; set; }

        public string OrganizationtypeClassName { get; set; }

        public string OrganizationtypeCode { get; set; }

        public string OrganizationtypeId { get; set; }

        public string OrganizationtypeName { get; set; }

        public string PreOrganizationtypeId { get; set; }
    }

    public class HServicePersonalModel
    {
        public string AddressDetails { get; set; }

        public string ContactNumber { get; set; }

        public string Email { get; set; }

        public string FullAliasCode { get; set; }

        public string FullCode { get; set; }

        public string HservicePersonalCode { get; set; }

        /// <summary>
        /// Spelled HservicePersonalId with a lowercase s, while User spells its field
        /// HServicePersonalId. C# names are case-sensitive, so code that matches properties by
        /// exact name sees two different names.
        /// </summary>
        public string HservicePersonalId { get; set; }

        public string HservicePersonalName { get; set; }

        public string InputAliasCode { get; set; }

        public string InputCode { get; set; }

        public bool IsInvalid { get; set; }

        public string LaddressBuilding { get; set; }

        public string LaddressCity { get; set; }

        public string LaddressCounty { get; set; }

        public string LaddressNeighborhood { get; set; }

        public string LaddressProvince { get; set; }

        public string LaddressStreet { get; set; }

        public string Lnational { get; set; }

        public string Nationality { get; set; }

        public int OrderNo { get; set; }

        public string OrganizationId { get; set; }

        public string SearchAddrlevel { get; set; }

        public string Zipcode { get; set; }
    }
}
