using System;
using Xunit;

namespace JALVOLOR.Tests
{
    public class SerialTests : DbTest
    {
        [Fact]
        public void ConsecutiveSerials()
        {
            ICreateSerial serial = Factory.GetDALInstance<ICreateSerial>();
            decimal first = serial.GetNewSerial("DEPT_ID");
            Assert.Equal(first + 1, serial.GetNewSerial("DEPT_ID"));
            Assert.Equal(first + 1, Convert.ToDecimal(Scalar("SELECT SID FROM [HEALTH].[CONFIG].[SERIALS] WHERE USEAGE = 'DEPT_ID'")));
        }

        [Fact]
        public void UnknownKeyThrows()
        {
            Assert.Throws<Exception>(() => Factory.GetDALInstance<ICreateSerial>().GetNewSerial("NO_SUCH_KEY"));
        }

        [Fact]
        public void SerialInsideTransferFollowsItsOutcome()
        {
            decimal before = Convert.ToDecimal(Scalar("SELECT SID FROM [HEALTH].[CONFIG].[SERIALS] WHERE USEAGE = 'ADDRESS_ID'"));
            Transfer transfer = new Transfer();
            Assert.Equal(before + 1, Factory.GetDALInstance<ICreateSerial>(transfer).GetNewSerial("ADDRESS_ID", "同步事务"));
            transfer.End(false);
            Assert.Equal(before, Convert.ToDecimal(Scalar("SELECT SID FROM [HEALTH].[CONFIG].[SERIALS] WHERE USEAGE = 'ADDRESS_ID'")));
        }
    }
}
