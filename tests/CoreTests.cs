/*
 * Runs the shared data-access layer against a live database through the DbTest helpers: error
 * logging, XML config rows, event inserts, inpatient text lookups, system and role-system links,
 * and the Transfer object that groups DALs. Each test gets DALs from Factory, writes through them,
 * then checks the stored rows with raw SQL via Scalar, so the check does not rest on the DAL's own
 * reads. The Transfer tests set the contract. DALs built with one Transfer share one MSSQLHelper
 * and one transaction, and they record LastOperationSuccess. End(false) throws the work away and
 * End(true) keeps it. Cached statements inside a transfer are queued on Scripts, not run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using DORDATIXModel;
using DORDATIXModel.BrariBex;
using JALVOLOR.BrariBex;
using JALVOLOR.COMM;
using ZYUtilTools;
using Xunit;

namespace JALVOLOR.Tests
{
    public class ErrorLogTests : DbTest
    {
        [Fact]
        public void ErrorLogWritesARow()
        {
            string id = Unique("E");
            // AddErrorLog gets the id, the exception and a module name, and the check reads the
            // row back by id and module together.
            ErrorLog.AddErrorLog(id, new InvalidOperationException("坏了"), "模块");
            // StartsWith rather than Equal: the stored DESCRIBE only has to begin with the
            // exception message.
            Assert.StartsWith("坏了", (string)Scalar("SELECT DESCRIBE FROM [HEALTH].[HEALTH].ErrLog WHERE ERROR_ID = '" + id + "' AND MODULE_NAME = '模块'"));
        }
    }

    public class ConfigTests : DbTest
    {
        [Fact]
        public void ConfigReadAndUpdate()
        {
            // Both config tables get a 'print' row with copies=1, so the DRUG_CONFIG copy can
            // later prove that the update touched only one table.
            Exec("INSERT INTO [HEALTH].[HEALTH].ZY_CONFIG (CONFIG_NAME, VALUE) VALUES ('print', '<print copies=\"1\"/>'), ('stock', '<stock/>')");
            Exec("INSERT INTO [HEALTH].[HEALTH].DRUG_CONFIG (CONFIG_NAME, VALUE) VALUES ('print', '<print copies=\"1\"/>')");
            IConfigDAL dal = Factory.GetDALInstance<IConfigDAL>();
            // TableName picks the table the DAL reads and writes; with IN the results match the
            // ZY_CONFIG rows, because 'stock' exists only there.
            dal.TableName = ConfigTableName.IN;
            Assert.Equal("1", dal.SelectConfigValueByName("print").DocumentElement.GetAttribute("copies"));
            // An unknown name gives null, not an exception.
            Assert.Null(dal.SelectConfigValueByName("missing"));

            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<print copies=\"3\"/>");
            // The update stores the whole new document, and SelectAllConfigs then returns it keyed
            // by CONFIG_NAME.
            Assert.True(dal.UpdateConfigValueByName("print", doc));
            IDictionary<string, XmlDocument> all = dal.SelectAllConfigs();
            Assert.Equal("3", all["print"].DocumentElement.GetAttribute("copies"));
            Assert.Equal("stock", all["stock"].DocumentElement.Name);
            // DRUG_CONFIG still holds copies=1, so the write went only to the table that TableName
            // chose.
            Assert.Equal("<print copies=\"1\"/>", Scalar("SELECT VALUE FROM [HEALTH].[HEALTH].DRUG_CONFIG WHERE CONFIG_NAME = 'print'"));
        }

        [Fact]
        public void ConfigWithoutTableNameThrows()
        {
            IConfigDAL dal = Factory.GetDALInstance<IConfigDAL>();
            // With TableName unset both reads throw; Assert.Throws demands exactly Exception, not
            // a subclass.
            Assert.Throws<Exception>(() => dal.SelectConfigValueByName("print"));
            Assert.Throws<Exception>(() => dal.SelectAllConfigs());
        }
    }

    public class EventTests : DbTest
    {
        [Fact]
        public void EventsAreRecorded()
        {
            IEventDAL dal = Factory.GetDALInstance<IEventDAL>();
            Assert.True(dal.InsertEventDict(11, 2, "OP1", "127.0.0.1", "旧", "新", "修改科室"));
            // The query matches on operator OP1, event type 11 and operate type 2 and reads back 新
            // as DATA_VALUE, which ties those arguments to those columns.
            Assert.Equal("新", Scalar("SELECT DATA_VALUE FROM [EVENT].[EVENT].DICT_EVENT WHERE OPERATOR_ID = 'OP1' AND EVENT_TYPE_ID = 11 AND OPERATE_TYPE_ID = 2"));
            Assert.True(dal.InsertEventInCash(1001, 5, 6, "CASH1", 12.5m, "预交金", 77, "B77"));
            // The query ties 1001 to the patient, 5 and 6 to the event and operate types, 'B77' to
            // BILL_CODE, and 12.5 to AMOUNT.
            Assert.Equal(12.5m, Convert.ToDecimal(Scalar("SELECT AMOUNT FROM [EVENT].[EVENT].[IN_CASH_EVENT] WHERE PAT_IN_HOS_ID = 1001 AND EVENT_TYPE_ID = 5 AND OPERATE_TYPE_ID = 6 AND BILL_CODE = 'B77'")));
            // CREATE_TIME is never passed in, yet it must be filled after the insert.
            Assert.NotNull(Scalar("SELECT CREATE_TIME FROM [EVENT].[EVENT].[IN_CASH_EVENT] WHERE PAT_IN_HOS_ID = 1001"));
        }
    }

    /// <summary>
    /// Not derived from DbTest, so it uses none of the database helpers.
    /// </summary>
    public class InTypeTextTests
    {
        [Fact]
        public void InpatientTexts()
        {
            Assert.Equal("母婴同室，手术预约", InTypeTextGet.PatStatus[6]);
            Assert.Equal("病危", InTypeTextGet.PatCondition[3]);
            // Key 3 is absent from PatStatus although 6 exists, so the keys have gaps and the
            // indexer throws.
            Assert.Throws<KeyNotFoundException>(() => InTypeTextGet.PatStatus[3]);
        }
    }

    public class SystemTests : DbTest
    {
        [Fact]
        public void SystemsUpdateLinksCountAndPage()
        {
            // Ids 201 to 203 with order numbers 1 to 3; the paging check at the end depends on
            // them.
            Exec("INSERT INTO [HEALTH].[COMM].[SYSTEMS] (SYS_ID, SYS_NAME, SYS_VERSION, FLAG_INVALID, ORDER_NO, START_TIME, STOP_TIME) VALUES "
                + "(201, '门诊', '1.0', 0, 1, '2020-01-01', '2030-01-01'), (202, '住院', '1.0', 0, 2, '2020-01-01', '2030-01-01'), (203, '药库', '1.0', 0, 3, '2020-01-01', '2030-01-01')");
            ISystemDAL dal = Factory.GetDALInstance<ISystemDAL>();
            SystemModel system = dal.SelectSystemModelById(202);
            Assert.Equal("住院", system.SysName);
            system.SysVersion = "2.0";
            // The dates change along with the version so the update also writes the date columns;
            // only SysVersion is read back.
            system.StartTime = new DateTime(2021, 1, 1);
            system.StopTime = new DateTime(2031, 1, 1);
            Assert.True(dal.UpdateSystem(system));
            Assert.Equal("2.0", dal.SelectSystemModelById(202).SysVersion);
            // The order of the result is not relied on, so it is sorted by SysId before the names
            // are compared.
            Assert.Equal(new[] { "门诊", "药库" }, dal.SelectSystemModelsByIds(new List<decimal> { 201, 203 }).OrderBy(s => s.SysId).Select(s => s.SysName));

            Assert.True(dal.InsertRelationshipRoleSystem(new RoleSystem { RoleId = 20, SysId = 203 }));
            // The lookup returns pairs of link id (the key) and system, and Single asserts that
            // role 20 has exactly one link.
            KeyValuePair<decimal, SystemModel> link = dal.SelectRoleSysIdAndSystemsByRoleId(20).Single();
            Assert.Equal("药库", link.Value.SysName);
            // Deleting by the link key removes the ROLES_VS_SYS row, which raw SQL then confirms
            // is gone.
            Assert.True(dal.DeleteRelationshipRoleSystem(link.Key));
            Assert.Null(Scalar("SELECT ROLE_SYS_ID FROM [HEALTH].[COMM].[ROLES_VS_SYS] WHERE ROLE_ID = 20"));

            // Compared with a raw COUNT(*) rather than 3, since the table may hold other systems.
            Assert.Equal(Convert.ToInt32(Scalar("SELECT COUNT(*) FROM [HEALTH].[COMM].[SYSTEMS]")), dal.GetSystemRowsCount());
            // A filter, page size 2 and page 1: of 201, 202 and 203 the first page holds 201 and
            // 202.
            DataTable page = dal.GetSystemsDataSetByPage("SYS_ID BETWEEN 201 AND 203", 2, 1).Tables[0];
            Assert.Equal(new[] { 201m, 202m }, page.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["SYS_ID"])));
        }
    }

    /// <summary>A data-access object of the caller's, for the queue that no library DAL uses yet.</summary>
    class CachedDal : AbstractDALMSSQL
    {
        /// <summary>
        /// A null transfer, as used further down, gives a DAL that runs statements at once.
        /// </summary>
        public CachedDal(ITransfer transfer) : base(transfer) { }

        public bool Run(string sql)
        {
            // Inside a transfer this queues the SQL and returns true; without one it runs the SQL
            // and returns false on failure, as the last test shows.
            return ExecSqlReIntInCache(sql, null, "T1");
        }

        /// <summary>
        /// Both Clone overloads build a fresh DAL; only this one binds it to the given transfer.
        /// </summary>
        public override IDAL Clone(ITransfer transfer)
        {
            return new CachedDal(transfer);
        }

        public override object Clone()
        {
            return new CachedDal(null);
        }
    }

    public class TransferTests : DbTest
    {
        [Fact]
        public void DalsShareTheTransfersHelperAndTransaction()
        {
            // One Transfer for both DALs below, so they must share its helper and its transaction.
            Transfer transfer = new Transfer();
            IDepartmentDAL dal = Factory.GetDALInstance<IDepartmentDAL>(transfer);
            Department dept = Filled(new Department { DeptCode = Unique("T"), DeptName = "急诊" });
            Assert.True(dal.InsertDepartment(dept));
            Assert.Equal("急诊", dal.SelectDepartmentById(dept.DeptId).DeptName);
            // Single asserts that the transfer made exactly one helper; a raw query on it sees the
            // uncommitted department because it runs in the same transaction.
            MSSQLHelper helper = transfer.Helpers.Values.Single();
            Assert.Equal(1, helper.ExecSqlReDs("SELECT DEPT_ID FROM [HEALTH].[COMM].[DEPTS] WHERE DEPT_ID = '" + dept.DeptId + "'").Tables[0].Rows.Count);
            // A different DAL type on the same transfer joins that transaction, so End(false) also
            // undoes role 321.
            Assert.True(Factory.GetDALInstance<IRoleDAL>(transfer).InsertNewRole(new Role { RoleId = 321, RoleName = "临时", RoleType = "T" }));
            Assert.True(transfer.LastOperationSuccess);
            transfer.End(false);
            // After the rollback a DAL with no transfer finds nothing and gets null for the
            // missing id.
            Assert.Null(Factory.GetDALInstance<IDepartmentDAL>().SelectDepartmentById(dept.DeptId));
            Assert.Null(Scalar("SELECT ROLE_NAME FROM [HEALTH].[COMM].[ROLES] WHERE ROLE_ID = 321"));
        }

        [Fact]
        public void ReadsInsideATransferLeaveItsConnectionOpen()
        {
            Transfer transfer = new Transfer();
            IUserDAL dal = Factory.GetDALInstance<IUserDAL>(transfer);
            string id = Unique("U");
            Assert.True(dal.InsertNewUser(Filled(new User { UserId = id, UserCode = "T" + id, BlackPic = new byte[0], RedPic = new byte[0] })));
            // This read runs between the insert and End, and End(false) must still roll the insert
            // back afterwards, so the read cannot have closed the transfer's connection.
            Assert.Equal(id, dal.SelectUserByUserCode("T" + id).UserId);
            transfer.End(false);
            Assert.Null(Factory.GetDALInstance<IUserDAL>().SelectUserByUserCode("T" + id));
        }

        [Fact]
        public void FailureMarksTheTransferAndIsLogged()
        {
            // The failed insert is logged with ERROR_ID '20' and the DAL's full type name as
            // module; counting before and after isolates this test's row.
            const string logged = "SELECT COUNT(*) FROM [HEALTH].[HEALTH].ErrLog WHERE ERROR_ID = '20' AND MODULE_NAME = 'JALVOLOR.COMM.RoleDALMSSQL'";
            long before = Convert.ToInt64(Scalar(logged));
            Transfer transfer = new Transfer();
            IRoleDAL dal = Factory.GetDALInstance<IRoleDAL>(transfer);
            Assert.True(dal.InsertNewRole(new Role { RoleId = 322, RoleName = "甲", RoleType = "T" }));
            // Repeating RoleId 322 makes the insert fail: the DAL returns false instead of
            // throwing, marks the transfer and writes exactly one log row.
            Assert.False(dal.InsertNewRole(new Role { RoleId = 322, RoleName = "乙", RoleType = "T" }));
            Assert.False(transfer.LastOperationSuccess);
            Assert.Equal(before + 1, Convert.ToInt64(Scalar(logged)));
            // End(true) after a failure still commits the first insert, so role 322 keeps the name
            // 甲.
            transfer.End(true);
            Assert.Equal("甲", Factory.GetDALInstance<IRoleDAL>().SelectRoleById(322).RoleName);
        }

        [Fact]
        public void CachedStatementsAreQueuedInATransferAndRunOutsideOne()
        {
            Transfer transfer = new Transfer();
            Assert.True(new CachedDal(transfer).Run("INSERT INTO [HEALTH].[COMM].[ROLES] (ROLE_ID, ROLE_NAME) VALUES (331, 'Q')"));
            // Inside a transfer Run only queues: Scripts holds the exact SQL, and role 331 is not
            // yet in the table.
            Assert.Equal("INSERT INTO [HEALTH].[COMM].[ROLES] (ROLE_ID, ROLE_NAME) VALUES (331, 'Q')", transfer.Scripts.Single().Sql);
            Assert.Null(Scalar("SELECT ROLE_NAME FROM [HEALTH].[COMM].[ROLES] WHERE ROLE_ID = 331"));
            transfer.End(true);

            // With no transfer the statement runs at once, so role 332 is visible straight away.
            Assert.True(new CachedDal(null).Run("INSERT INTO [HEALTH].[COMM].[ROLES] (ROLE_ID, ROLE_NAME) VALUES (332, 'R')"));
            Assert.Equal("R", Scalar("SELECT ROLE_NAME FROM [HEALTH].[COMM].[ROLES] WHERE ROLE_ID = 332"));
            // A statement on a table that does not exist gives false rather than an exception.
            Assert.False(new CachedDal(null).Run("INSERT INTO [HEALTH].[COMM].[NO_TABLE] (X) VALUES (1)"));
        }
    }
}
