/*
 * Database integration tests for the base-data access layers: organizations, organization types,
 * service personnel and health domains. Each test gets a DAL from Factory and inserts rows keyed
 * by a code from Unique, so the count and search assertions match only the rows that test added.
 * It then reads the rows back through each search method, updates one name and deletes. Deletes
 * are soft: the row still loads by id with IsInvalid set, but the filtered searches drop it. The
 * failing-delete case runs through a DAL built on a Transfer and checks LastOperationSuccess
 * afterwards.
 */
using System;
using System.Data;
using System.Linq;
using DORDATIXModel.BASE;
using JALVOLOR.BASE;
using Xunit;

namespace JALVOLOR.Tests
{
    public class OrganizationTests : DbTest
    {
        [Fact]
        public void OrganizationRoundTripSearchesAndSoftDelete()
        {
            IOrganizationDAL dal = Factory.GetDALInstance<IOrganizationDAL>();
            string code = Unique("ORG");
            // The parent's code is the bare unique code and the child's is that code plus "C", so
            // exact-match and contains-match searches return different counts below.
            OrganizationModel parent = Filled(new OrganizationModel { OrganizationCode = code, OrganizationName = "卫生院" + code, InputCode = "WSY" + code, OrganizationtypeId = "T1", OrderNo = 1 });
            string id = dal.InsertOrganization(parent);
            // InsertOrganization returns the new id and also writes it back onto the model, which
            // the later UpdateOrganization call depends on.
            Assert.Equal(id, parent.OrganizationId);
            OrganizationModel child = Filled(new OrganizationModel { OrganizationCode = code + "C", OrganizationName = "卫生室" + code, InputCode = "WSS" + code, PreOrganizationId = id, OrganizationtypeId = "T2", OrderNo = 2 });
            string childId = dal.InsertOrganization(child);

            Assert.Equal("卫生院" + code, dal.SelectOrganizationById(id).OrganizationName);
            Assert.Equal("卫生院" + code, dal.SelectOrganizationNameById(id));
            // Only the parent is counted even though the child's code starts with the same text,
            // so SelectNumByCode matches the whole code.
            Assert.Equal(1, dal.SelectNumByCode(code));
            Assert.Equal(childId, dal.SelectOrganizationByPreId(id).Tables[0].Rows.Cast<DataRow>().Single()["ORGANIZATION_ID"]);
            // Both input codes contain the unique code, so the one-argument overload matches by
            // containment and returns parent and child.
            Assert.Equal(2, dal.SelectOrganizationByInputCode(code).Tables[0].Rows.Count);
            // Adding the type "T2" narrows the same kind of search to the child, and this overload
            // names its id column "ID".
            Assert.Equal(childId, dal.SelectOrganizationByInputCode("WSS" + code, "T2").Tables[0].Rows.Cast<DataRow>().Single()["ID"]);
            Assert.Equal(2, dal.SelectOrganizationReDsByName(code).Tables[0].Rows.Count);
            // The HR-code search returns only the parent, so it matches the code exactly.
            Assert.Equal(id, dal.SelectOrganizationReDsByHrCode(code).Tables[0].Rows.Cast<DataRow>().Single()["ORGANIZATION_ID"]);
            Assert.Equal(1, dal.GetDsOrganizationById(id).Tables[0].Rows.Count);

            parent.OrganizationName = "中心卫生院" + code;
            Assert.True(dal.UpdateOrganization(parent));
            Assert.Equal("中心卫生院" + code, dal.SelectOrganizationById(id).OrganizationName);

            // DeleteOrganizationMain takes a comma-separated id list and flags both rows in one
            // call.
            Assert.True(dal.DeleteOrganizationMain(id + "," + childId));
            Assert.True(dal.SelectOrganizationById(id).IsInvalid);
            // The name search now finds nothing, so invalid rows are filtered out of it.
            Assert.Equal(0, dal.SelectOrganizationReDsByName(code).Tables[0].Rows.Count);
            Assert.DoesNotContain(dal.SelectOrganizationReDs().Tables[0].Rows.Cast<DataRow>(), r => (string)r["ORGANIZATION_ID"] == id);

            Transfer transfer = new Transfer();
            // An empty id list makes the delete return false, and the Transfer records the failure
            // in LastOperationSuccess.
            Assert.False(Factory.GetDALInstance<IOrganizationDAL>(transfer).DeleteOrganizationMain(""));
            Assert.False(transfer.LastOperationSuccess);
            transfer.End(false);
        }
    }

    public class OrganizationTypeTests : DbTest
    {
        [Fact]
        public void OrganizationTypeRoundTripSearchesAndSoftDelete()
        {
            IOrganizationTypeDAL dal = Factory.GetDALInstance<IOrganizationTypeDAL>();
            string code = Unique("OT");
            OrganizationTypeModel model = Filled(new OrganizationTypeModel { OrganizationtypeCode = code, OrganizationtypeName = "医院" + code, InputCode = "YY" + code, OrganizationtypeClass = "1", OrderNo = 1 });
            string id = dal.InsertOrganizationType(model);
            Assert.Equal("医院" + code, dal.SelectOrganizationTypeById(id).OrganizationtypeName);
            Assert.Equal(1, dal.SelectNumByCode(code));
            // The input-code search returns the new type's id in a column named "ID".
            Assert.Equal(id, dal.SelectOrganizationTypeByInputCode("YY" + code).Tables[0].Rows.Cast<DataRow>().Single()["ID"]);
            Assert.Equal(1, dal.SelectOrganizationReDsByName(code).Tables[0].Rows.Count);
            Assert.Equal(1, dal.SelectOrganizationReDsByCode(code).Tables[0].Rows.Count);

            model.OrganizationtypeName = "专科医院" + code;
            Assert.True(dal.UpdateOrganizationType(model));
            Assert.Equal("专科医院" + code, dal.SelectOrganizationTypeById(id).OrganizationtypeName);

            // The row is flagged invalid, not removed, so it still loads by id on the next line.
            Assert.True(dal.DeleteOrganizationTypeMain(id));
            Assert.True(dal.SelectOrganizationTypeById(id).IsInvalid);
            // After the delete, the code search skips the row and the full list no longer contains
            // its ORGANIZATIONTYPE_ID.
            Assert.Equal(0, dal.SelectOrganizationReDsByCode(code).Tables[0].Rows.Count);
            Assert.DoesNotContain(dal.SelectOrganizationReDs().Tables[0].Rows.Cast<DataRow>(), r => (string)r["ORGANIZATIONTYPE_ID"] == id);

            Transfer transfer = new Transfer();
            Assert.False(Factory.GetDALInstance<IOrganizationTypeDAL>(transfer).DeleteOrganizationTypeMain(""));
            Assert.False(transfer.LastOperationSuccess);
            transfer.End(false);
        }
    }

    public class HServicePersonalTests : DbTest
    {
        [Fact]
        public void PersonnelRoundTripSearchesAndSoftDelete()
        {
            IHServicePersonalDAL dal = Factory.GetDALInstance<IHServicePersonalDAL>();
            string code = Unique("HSP");
            HServicePersonalModel model = Filled(new HServicePersonalModel { HservicePersonalCode = code, HservicePersonalName = "钱医生", OrganizationId = "O" + code, InputCode = "QYS" + code, OrderNo = 1 });
            string id = dal.InsertHServicePersonal(model);
            Assert.Equal("钱医生", dal.SelectHServicePersonalById(id).HservicePersonalName);
            Assert.Equal(1, dal.SelectNumByCode(code));
            // GetDsHSPersonsalByOGZID finds personnel by organization id, here the "O"-prefixed
            // code set on the model.
            Assert.Equal(id, dal.GetDsHSPersonsalByOGZID("O" + code).Tables[0].Rows.Cast<DataRow>().Single()["HSERVICE_PERSONAL_ID"]);
            Assert.Equal(1, dal.GetDsHServicePersonalById(id).Tables[0].Rows.Count);
            // This search names its id column with a Chinese label rather than
            // HSERVICE_PERSONAL_ID.
            Assert.Equal(id, dal.SelectHServicePersonalByInputCode("QYS" + code).Tables[0].Rows.Cast<DataRow>().Single()["系统编号"]);
            // The input code starts with "QYS", so the partial name passed here matches on the
            // name, and the second argument limits the search to the organization.
            Assert.Equal(1, dal.SelectHServicePersonalByInputCode("钱医", "O" + code).Tables[0].Rows.Count);

            model.HservicePersonalName = "钱主任";
            Assert.True(dal.UpdateHServicePersonal(model));
            Assert.Equal("钱主任", dal.SelectHServicePersonalById(id).HservicePersonalName);

            Assert.True(dal.DeleteHServicePersonalMain(id));
            Assert.True(dal.SelectHServicePersonalById(id).IsInvalid);
            Assert.Equal(0, dal.SelectHServicePersonalByInputCode("QYS" + code).Tables[0].Rows.Count);

            Transfer transfer = new Transfer();
            // A null id makes the delete return false and sets LastOperationSuccess to false.
            Assert.False(Factory.GetDALInstance<IHServicePersonalDAL>(transfer).DeleteHServicePersonalMain(null));
            Assert.False(transfer.LastOperationSuccess);
            transfer.End(false);
        }
    }

    public class RecordDomainTests : DbTest
    {
        [Fact]
        public void DomainsOfARecord()
        {
            // All three domains sit under parent 600, and 603 has IS_VISIBLE 0, so it should drop
            // out of the parent listing.
            Exec("INSERT INTO [HEALTH].[BASE].[HEALTHDOMAIN] (HDOMAIN_ID, HDOMAIN_NAME, HDOMAIN_URL, HDOMAIN_TYPE, PRE_HDOMAIN_ID, HDOMAIN_TABLENAME, IS_FLAG, IS_VISIBLE) VALUES "
                + "(601, '体检', 'exam.aspx', 1, 600, 'HEALTH.HEALTH.HRECORD', 0, 1), (602, '病历', 'x', 3, 600, '', 0, 1), (603, '隐藏', 'y', 1, 600, '', 0, 0)");
            // The record's code links to the EMR exchange row inserted next, which supplies a URL
            // for the type-3 domain.
            Exec("INSERT INTO [HEALTH].[HEALTH].[HRECORD] (HRECORD_ID, HRECORD_CODE) VALUES ('R601', 'HC601')");
            Exec("INSERT INTO [ZYDATACACHE].[EMR].[EXCHANGE_HEALTH_EMR] (HRECORD_CODE, EMR_URL) VALUES ('HC601', 'emr/601')");
            IHealthDomainDAL dal = Factory.GetDALInstance<IHealthDomainDAL>();
            // Only the two visible children of 600 are returned.
            Assert.Equal(2, dal.selectHealthDomMainByPrentId(600).Tables[0].Rows.Count);
            // For record code HC601, the type-3 domain 602 comes back with the exchange table's
            // EMR_URL in place of its stored URL.
            DataRow emr = dal.selectAllHealthDomMain("HC601").Tables[0].Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["HDOMAIN_ID"]) == 602);
            Assert.Equal("emr/601", emr["HDOMAIN_URL"]);
            Assert.Contains(dal.selectAbandonedItem().Tables[0].Rows.Cast<DataRow>(), r => Convert.ToInt32(r["HDOMAIN_ID"]) == 601);
            // Counts with type 0 and type 3 both find the record in the named table, and a missing
            // record id gives 0.
            Assert.Equal(1, dal.selectRoecordCountByHrId("R601", "HEALTH.HEALTH.HRECORD", 0));
            Assert.Equal(1, dal.selectRoecordCountByHrId("R601", "HEALTH.HEALTH.HRECORD", 3));
            Assert.Equal(0, dal.selectRoecordCountByHrId("R999", "HEALTH.HEALTH.HRECORD", 0));
            // With type 9, the count is 1 even for an unknown record id and a table name that does
            // not exist.
            Assert.Equal(1, dal.selectRoecordCountByHrId("R999", "anything", 9));
        }
    }
}
