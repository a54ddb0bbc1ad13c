/*
 * Checks how Factory resolves DAL interfaces and dictionary types. A registered interface gives a
 * new concrete instance per call, bound to the Transfer if one is passed, while an unregistered
 * interface gives null and an unknown dictionary type throws. The last test reads a USER_CLASSES
 * row back through the dictionary by id and by input prefix.
 */
using System;
using System.Data;
using JALVOLOR.COMM;
using JALVOLOR.DICT;
using DORDATIXModel.DICT;
using Xunit;

namespace JALVOLOR.Tests
{
    public class FactoryTests : DbTest
    {
        [Fact]
        public void FactoryHandsOutRegisteredDalsAndDictionaries()
        {
            IUserDAL dal = Factory.GetDALInstance<IUserDAL>();
            Assert.Equal("JALVOLOR.COMM.UserDALMSSQL", dal.GetType().FullName);
            // Each call makes a new instance, so two callers do not get the same object.
            Assert.NotSame(dal, Factory.GetDALInstance<IUserDAL>());
            Transfer transfer = new Transfer();
            Assert.Same(transfer, Factory.GetDALInstance<IUserDAL>(transfer).Transfer);
            Assert.Same(transfer, Factory.GetDict(HisDictType.UserClasses, transfer).Transfer);
            // Without a transfer argument the dictionary's Transfer is null.
            Assert.Null(Factory.GetDict(HisDictType.UserClasses).Transfer);
        }

        [Fact]
        public void UnregisteredTypeGivesNull()
        {
            // IDictDAL has no DAL registration, so both overloads give null; dictionaries come
            // from GetDict instead.
            Assert.Null(Factory.GetDALInstance<IDictDAL>());
            Assert.Null(Factory.GetDALInstance<IDictDAL>(new Transfer()));
        }

        [Fact]
        public void UnregisteredDictionaryThrows()
        {
            // An undefined enum value throws a plain Exception.
            Assert.Throws<Exception>(() => Factory.GetDict((HisDictType)99));
        }

        [Fact]
        public void DictionaryFindsEntryByIdAndInput()
        {
            string name = Unique("医生");
            Exec("INSERT INTO [COMM].[DICT].[USER_CLASSES] (USER_CLASS_ID, USER_CLASS_NAME, INPUT_CODE, ORDER_NO, FLAG_INVALID) VALUES (901, '" + name + "', 'YSZZ', 1, 0)");
            IDictDAL dict = Factory.GetDict(HisDictType.UserClasses);
            IDict entry = dict.SelectSingleDictById("901");
            Assert.Equal(name, ((AbstractDictIntId)entry).Name);
            // The input search matches a prefix regardless of case: ysz and YSZ both find YSZZ.
            DataSet found = dict.SelectDictsByInput("ysz");
            Assert.Equal(name, found.Tables[0].Rows[0]["USER_CLASS_NAME"]);
            Assert.Equal(901, Convert.ToInt32(dict.SelectDictsByInputWithThreeCols("YSZ").Tables[0].Rows[0]["USER_CLASS_ID"]));
        }
    }
}
