using JALVOLOR;
using JALVOLOR.COMM;
using Xunit;

namespace JALVOLOR.Tests
{
    public class FactoryTests
    {
        [Fact]
        public void FactoryHandsOutUserDal()
        {
            IUserDAL dal = ClassBuilder.GetInstance().Factory.GetDALInstance<IUserDAL>();
            Assert.Equal("JALVOLOR.COMM.UserDALMSSQL", dal.GetType().FullName);
        }
    }
}
