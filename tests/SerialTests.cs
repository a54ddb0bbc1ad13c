/*
 * Checks serial issuing against the database: each test gets a serial source from Factory and
 * compares returned values with the SERIALS row read through Scalar.
 */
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
            // The stored SID equals the last value handed out, so the row holds the latest issued
            // serial rather than the next one.
            Assert.Equal(first + 1, Convert.ToDecimal(Scalar("SELECT SID FROM [HEALTH].[CONFIG].[SERIALS] WHERE USEAGE = 'DEPT_ID'")));
        }

        [Fact]
        public void UnknownKeyThrows()
        {
            // A key with no SERIALS row is expected to surface as a plain Exception.
            Assert.Throws<Exception>(() => Factory.GetDALInstance<ICreateSerial>().GetNewSerial("NO_SUCH_KEY"));
        }

        [Fact]
        public void SerialInsideTransferFollowsItsOutcome()
        {
            decimal before = Convert.ToDecimal(Scalar("SELECT SID FROM [HEALTH].[CONFIG].[SERIALS] WHERE USEAGE = 'ADDRESS_ID'"));
            Transfer transfer = new Transfer();
            ICreateSerial serial = Factory.GetDALInstance<ICreateSerial>(transfer);
            Assert.Equal(before + 1, serial.GetNewSerial("ADDRESS_ID", "同步事务"));
            Assert.Throws<Exception>(() => serial.GetNewSerial("NO_SUCH_KEY"));
            // The rejected key must not mark the shared transfer as failed.
            Assert.True(transfer.LastOperationSuccess);
            transfer.End(false);
            // End(false) is expected to undo the increment, restoring the SID read before the
            // transfer began.
            Assert.Equal(before, Convert.ToDecimal(Scalar("SELECT SID FROM [HEALTH].[CONFIG].[SERIALS] WHERE USEAGE = 'ADDRESS_ID'")));
        }
    }
}
