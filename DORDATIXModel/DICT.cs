/*
 * Property-only types with no logic. Address stands alone with an int id, while UserClasses takes
 * IdParseInt and Name from AbstractDictIntId and adds nothing of its own.
 */
namespace DORDATIXModel.DICT
{
    public class Address
    {
        public int AddressId { get; set; }

        public string AddressName { get; set; }

        public string FullCode { get; set; }

        public string InputCode { get; set; }

        public bool IsInvalid { get; set; }

        public int OrderNo { get; set; }
    }

    public class UserClasses : AbstractDictIntId
    {
    }

    public interface IDict
    {
    }

    public abstract class AbstractDictIntId : IDict
    {
        public int IdParseInt { get; set; }

        public string Name { get; set; }
    }
}
