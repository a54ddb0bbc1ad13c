/*
 * Covers dictionary-style lookups: pinyin codes built from a character-to-pinyin table, addresses
 * stored with generated input codes, base-value menus and card lists, and health-record chart
 * statistics. Tests seed rows with Exec, call DALs from Factory and compare the results directly
 * or through raw Scalar queries. The address tests rely on the same seeded characters, because an
 * address inserted by text alone gets its codes from them. The chart test flattens each result
 * DataSet into a sorted string, so the row order the database returns does not matter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DORDATIXModel.DICT;
using DORDATIXModel.Menu;
using JALVOLOR.Chart;
using JALVOLOR.DICT;
using JALVOLOR.Menu;
using Xunit;

namespace JALVOLOR.Tests
{
    public class PinyinTests : DbTest
    {
        public PinyinTests()
        {
            // Seeds only when 长 is missing, since the table may already hold these rows; 长 gets
            // two readings to test combinations.
            if (Scalar("SELECT PY FROM [COMM].[DICT].[CHARACTER_VS_PY] WHERE CHAR_NAME = '长'") == null)
            {
                Exec("INSERT INTO [COMM].[DICT].[CHARACTER_VS_PY] (CHAR_NAME, PY, PY_FIRST) VALUES ('长', 'chang', 'c'), ('长', 'zhang', 'z'), ('江', 'jiang', 'j'), ('河', 'he', 'h')");
            }
        }

        [Fact]
        public void PinyinOfCharactersAndTexts()
        {
            IPYUtilDAL dal = Factory.GetDALInstance<IPYUtilDAL>();
            Dictionary<string, string> codes = dal.GetCodeByChar("江长");
            // Two readings of 长 double the results: 江长 gives two keys, each full pinyin mapped to
            // its initials.
            Assert.Equal(new Dictionary<string, string> { { "jiangchang", "jc" }, { "jiangzhang", "jz" } }, codes);
            Assert.Equal(new[] { "jiang", "j" }, dal.GetSingleCodeByString("江"));
            // An unknown character gives two empty strings, not null or an exception.
            Assert.Equal(new[] { "", "" }, dal.GetSingleCodeByString("海"));
            // In GetCodeByChar one unknown character empties the whole result.
            Assert.Empty(dal.GetCodeByChar("海江"));
        }

        [Fact]
        public void AddressesByTextAndInput()
        {
            IAddressDAL dal = Factory.GetDALInstance<IAddressDAL>();
            // The text-only overload returns the new id and fills the codes itself: 江河 becomes jh
            // and jianghe from the seeded characters.
            int id = dal.InsertAddress("江河");
            Assert.True(id > 0);
            Assert.Equal(id, dal.SelectAddress("江河"));
            // 0 means no address has that text.
            Assert.Equal(0, dal.SelectAddress("海河"));
            Assert.Equal("jh", Scalar("SELECT INPUT_CODE FROM [COMM].[DICT].[ADDRESSES] WHERE ADDRESS_ID = " + id));
            Assert.Equal("jianghe", Scalar("SELECT FULL_CODE FROM [COMM].[DICT].[ADDRESSES] WHERE ADDRESS_ID = " + id));

            // This overload keeps the codes it is given, and the PY search for cj still finds it
            // although the stored InputCode is CJX.
            Address address = new Address { AddressName = "长江", InputCode = "CJX", FullCode = "changjiang", OrderNo = 9 };
            // The insert sets AddressId on the model, which the next line compares against.
            Assert.True(dal.InsertAddress(address));
            Assert.Equal(address.AddressId, dal.SelectAddress("长江"));
            Assert.Equal("长江", dal.SelectAddressListByPY("cj").Single().AddressName);
        }
    }

    public class MenuTests : DbTest
    {
        [Fact]
        public void CardsAndBaseValueMenus()
        {
            // Card class 51 must appear through both the older IMenuDAL and INewMenuDAL.
            Exec("INSERT INTO [HEALTH].[BASE].[ICARDCLASS] (ICARDCLASS_ID, ICARDCLASS_NAME, ISFLAG) VALUES (51, '就诊卡', 0)");
            Assert.Contains(Factory.GetDALInstance<IMenuDAL>().SelectAllCard().Tables[0].Rows.Cast<DataRow>(), r => (string)r["ICARDCLASS_NAME"] == "就诊卡");
            INewMenuDAL dal = Factory.GetDALInstance<INewMenuDAL>();
            Assert.Contains(dal.SelectAllCard().Tables[0].Rows.Cast<DataRow>(), r => (string)r["ICARDCLASS_NAME"] == "就诊卡");

            // The ROOT row with BV_ID 100 is in place before the two inserts, which are then
            // addressed as 101 and 102 in insert order.
            Exec("INSERT INTO [HR].[DICT].[BASEVALUE] (BV_ID, BV_CODE, BV_NAME, BV_CLASS, FLAG_INVALID) VALUES (100, 'ROOT', '根', 'ROOT', 0)");
            Assert.True(dal.InsertMenu(Filled(new BaseValueModel { BvCode = "SEX", BvName = "性别", BvClass = "CLS1", OrderNo = 1 })));
            Assert.True(dal.InsertMenu(Filled(new BaseValueModel { BvCode = "OLD", BvName = "旧项", BvClass = "CLS1", OrderNo = 2 })));
            BaseValueModel sex = dal.SelectMenu("101");
            Assert.Equal("性别", sex.BvName);
            sex.BvName = "性别代码";
            Assert.True(dal.UpdateMenu(sex));
            Assert.Equal("性别代码", dal.SelectMenu("101").BvName);
            Assert.True(dal.DeleteMenu("102"));
            // After 102 is deleted, class CLS1 lists only the renamed menu.
            Assert.Equal(new[] { "性别代码" }, dal.SelectDictByType("CLS1", "").Tables[0].Rows.Cast<DataRow>().Select(r => (string)r["BV_NAME"]));

            // Values link to menus by BV_ID and form a tree by PARENT_ID; the tree query for P1
            // returns only 男.
            Exec("INSERT INTO [HR].[DICT].[BASEVALUES_VALUES] (BV_ID, BV_VALUES, PARENT_ID) VALUES (101, '男', 'P1'), (100, '根值', 'P0')");
            Assert.Equal("男", dal.SelelctMenuTree("P1").Tables[0].Rows.Cast<DataRow>().Single()["BV_VALUES"]);
            Assert.Equal(2, dal.SelectAllMenu().Tables[0].Rows.Count);

            Transfer transfer = new Transfer();
            // A model with only BvId set makes the update fail; under a transfer the DAL returns
            // false and clears LastOperationSuccess instead of throwing.
            Assert.False(Factory.GetDALInstance<INewMenuDAL>(transfer).UpdateMenu(new BaseValueModel { BvId = 101 }));
            Assert.False(transfer.LastOperationSuccess);
            transfer.End(false);
        }
    }

    public class ChartTests : DbTest
    {
        [Fact]
        public void HealthRecordStatistics()
        {
            // C1 to C3 fall inside the queried range and C4 lies after its end, so every figure
            // below counts only the first three.
            Exec("INSERT INTO [HEALTH].[HEALTH].[HRECORD] (HRECORD_ID, CREATE_TIME, LADDRESS_COUNTY, LADDRESS_STREET, LADDRESS_NEIGHBORHOOD, AGE, CROWD_CLASS, POPULATION_CLASS, FLAG_HYPERTENSION, FLAG_DIABETES, CHRONIC_TYPE, VISIT_TIMES, FLAG_QUALIFIED) VALUES "
                + "('C1', '2019-03-01', '东县', '一街', '甲村', 34, '儿童', '常住', 1, 0, '高血压', 2, 1), "
                + "('C2', '2019-03-02', '东县', '一街', '乙村', 67, '老人', '流动', 1, 1, '糖尿病', 3, 0), "
                + "('C3', '2019-03-03', '东县', '二街', '丙村', 61, '老人', '常住', 0, 1, '糖尿病', 4, 1), "
                + "('C4', '2019-05-01', '东县', '一街', '甲村', 20, '儿童', '常住', 1, 1, '高血压', 9, 1)");
            IChartDAL dal = Factory.GetDALInstance<IChartDAL>();
            // Each row becomes its values joined by commas, and the rows are sorted ordinally and
            // joined by semicolons: rows (老人,2) and (儿童,1) give 儿童,1;老人,2.
            Func<DataSet, string> text = ds => string.Join(";", ds.Tables[0].Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray)).OrderBy(s => s, StringComparer.Ordinal));
            // C1's creation day equals the range start and is still counted, so the start is
            // inclusive.
            string from = "2019-03-01", to = "2019-04-01";
            Assert.Equal("3", text(dal.GetHRecordBaseInformation(from, to, "东县", "", "")));
            // The street filter 一街 leaves C1 and C2.
            Assert.Equal("2", text(dal.GetHRecordBaseInformation(from, to, "东县", "一街", "")));
            Assert.Equal("儿童,1;老人,2", text(dal.GetHRecordBaseClass(from, to, "", "", "")));
            // Ages are grouped by tens: 34 gives 30, while 67 and 61 give 60.
            Assert.Equal("30,1;60,2", text(dal.GetHRecordAgeClass(from, to, "", "", "")));
            Assert.Equal("常住,2;流动,1", text(dal.GetHRecordPopulationClass(from, to, "", "", "")));
            // Hypertension is counted per neighbourhood: C1 in 甲村 and C2 in 乙村, while C3 has no
            // flag.
            Assert.Equal("乙村,1;甲村,1", text(dal.GetHRecordHypertension(from, to, "", "", "")));
            // On street 一街 only C2 has diabetes, since C3 is on 二街.
            Assert.Equal("乙村,1", text(dal.GetHRecordDiabetes(from, to, "", "一街", "")));
            // Visit times are summed for the 老人 class: C2 has 3 and C3 has 4, giving 7.
            Assert.Equal("老人,7", text(dal.GetHRecordCrowdClassVisitTimes(from, to, "老人", "", "", "")));
            Assert.Equal("糖尿病,2", text(dal.GetChronicTypeStatistics(from, to, "", "", "", "糖尿病")));
            // Three records, two of them qualified: C1 and C3 have FLAG_QUALIFIED 1.
            Assert.Equal("3,2", text(dal.GetHRecordQualifiedRate(from, to, "", "", "")));
        }
    }
}
