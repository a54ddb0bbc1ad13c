/*
 * Tests drug receipt headers and lines, online order lookups, the generic dictionary maintenance
 * DAL, page menus and role maintenance against live tables. Several DALs here are built with new
 * rather than through Factory. RoleMaintainDAL carries its keys as string properties that its
 * calls read, so each property must be set before the call that uses it. Results are read back
 * through the same DAL or with Scalar on the table, and the last test checks that DALs used
 * outside a transfer give their connections back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DORDATIXModel.YK;
using JALVOLOR.DICT;
using JALVOLOR.UserMange;
using JALVOLOR.YK;
using Xunit;

namespace JALVOLOR.Tests
{
    public class DrugReceiptTests : DbTest
    {
        [Fact]
        public void ReceiptRoundTrip()
        {
            IInStoreMainDAL dal = Factory.GetDALInstance<IInStoreMainDAL>();
            InStoreMainModel bill = Filled(new InStoreMainModel { InStorageId = 7101, InStorageCode = "RK7101", HospitalId = "1", Due = 120.5m, IsTally = true, CreateTime = new DateTime(2018, 6, 1, 9, 30, 0) });
            Assert.True(dal.InsterBill(bill));
            // Inserting the same bill again returns false instead of throwing.
            Assert.False(dal.InsterBill(bill));
            InStoreMainModel read = dal.GetBillById("7101");
            Assert.Equal(120.5m, read.Due);
            Assert.True(read.IsTally);
            // CreateTime comes back with its time of day, not just the date.
            Assert.Equal(new DateTime(2018, 6, 1, 9, 30, 0), read.CreateTime);

            bill.Memo = "已验收";
            bill.Due = 99m;
            Assert.True(dal.UpdateBill(bill));
            Assert.Equal("已验收", dal.GetBillById("7101").Memo);
            Assert.Equal(99m, dal.GetBillById("7101").Due);
            Assert.Contains(dal.GetAllBill().Tables[0].Rows.Cast<DataRow>(), r => Convert.ToDecimal(r["IN_STORAGE_ID"]) == 7101);
            // The date strings bound CreateTime: the bill's time lies in the first range and not
            // in the second.
            Assert.Equal(1, dal.GetAllBill("", "2018-06-01", "2018-06-02").Tables[0].Rows.Count);
            Assert.Equal(0, dal.GetAllBill("", "2018-06-02", "2018-06-03").Tables[0].Rows.Count);

            Assert.True(dal.DeleteBill("7101"));
            // After the delete GetBillById still returns a model, not null, with InStorageCode
            // unset.
            Assert.Null(dal.GetBillById("7101").InStorageCode);
        }

        [Fact]
        public void OnlineOrders()
        {
            Exec("INSERT INTO [test].[dbo].[API_TRA_ORDER_ITEM] (DID, ORDER_ID, BUYER_ORG_CODE, ORDER_STATE, UNIT_PRICE, RECEIVE_QTY) VALUES ('D1', 'O1', 'ORG9', '6', 2.5, 4), ('D2', 'O2', 'ORG9', '1', 1, 1)");
            Exec("INSERT INTO [ypcg].[dbo].[DRUG_HOSPTIAL_DY] (HOSPITAL_ID, MED_ORG_CODE) VALUES ('H9', 'ORG9')");
            IInStoreMainDAL dal = Factory.GetDALInstance<IInStoreMainDAL>();
            // The first column for D1 is 10, which is unit price 2.5 times received quantity 4.
            Assert.Equal(10m, Convert.ToDecimal(dal.GetAllBillOnLIne("D1").Tables[0].Rows[0][0]));
            Assert.Equal("ORG9", dal.GetBuyOrgCode("H9"));
            // An unknown hospital gives an empty string, not null.
            Assert.Equal("", dal.GetBuyOrgCode("H0"));
            // Only O1 comes back although O2 has the same buyer; the two differ only in
            // ORDER_STATE, 6 against 1.
            Assert.Equal("O1", dal.GetOrderIdByOrgCode("ORG9").Tables[0].Rows.Cast<DataRow>().Single()["order_id"]);
        }
    }

    public class DrugReceiptLineTests : DbTest
    {
        [Fact]
        public void ReceiptLineRoundTrip()
        {
            IInStoreDetailDAL dal = Factory.GetDALInstance<IInStoreDetailDAL>();
            InStoreDetailModel line = Filled(new InStoreDetailModel { DetailId = 7201, InStorageId = 7101, DrugId = 3, BatchNumber = "B1", Quantity = 10, RetailPrice = 1.25m, ExpireDate = new DateTime(2025, 1, 1) });
            Assert.True(dal.InsterBill(line));
            Assert.Equal(1.25m, dal.GetBillById("7201").RetailPrice);
            line.Quantity = 8;
            line.BatchNumber = "B2";
            // Quantity and batch change together, so the update must write both.
            Assert.True(dal.UpdateBill(line));
            InStoreDetailModel read = dal.GetBillById("7201");
            Assert.Equal(8m, read.Quantity);
            Assert.Equal("B2", read.BatchNumber);
            Assert.Contains(dal.GetAllBill().Tables[0].Rows.Cast<DataRow>(), r => Convert.ToDecimal(r["DETAIL_ID"]) == 7201);
            Assert.True(dal.DeleteBill("7201"));
            Assert.DoesNotContain(dal.GetAllBill().Tables[0].Rows.Cast<DataRow>(), r => Convert.ToDecimal(r["DETAIL_ID"]) == 7201);
        }
    }

    public class DictCommTests : DbTest
    {
        [Fact]
        public void DictionaryMaintenance()
        {
            // DictCommDAL takes the table and column names as arguments, so one instance serves
            // any dictionary table.
            DictCommDAL dal = new DictCommDAL();
            const string table = "COMM.DICT.USER_CLASSES";
            // Gives the next order number, which grows by one after each insert.
            int next = dal.SelectEntityOrderNo(table);
            // The order number is passed as text; the non-numeric value in the last step makes the
            // same call fail.
            Assert.True(dal.InsertEntity("USER_CLASS_ID", "USER_CLASS_NAME", table, "药师", "YS", "yaoshi", next.ToString(), false));
            Assert.Equal(next + 1, dal.SelectEntityOrderNo(table));
            DataRow row = dal.SelectEntity(table).Tables[0].Rows.Cast<DataRow>().Single(r => (string)r["USER_CLASS_NAME"] == "药师");
            string id = row["USER_CLASS_ID"].ToString();

            Assert.True(dal.UpdateEntity("USER_CLASS_ID", "USER_CLASS_NAME", table, id, "主管药师", "ZGYS", "zhuguanyaoshi", "3", false));
            // This overload returns an open SqlDataReader: using disposes it, and Read must
            // succeed before any column is read.
            using (SqlDataReader reader = dal.SelectEntity("USER_CLASS_ID", table, id))
            {
                Assert.True(reader.Read());
                Assert.Equal("主管药师", reader["USER_CLASS_NAME"]);
                Assert.Equal(3, Convert.ToInt32(reader["ORDER_NO"]));
            }
            Assert.True(dal.DeleteEntity("USER_CLASS_ID", table, id));
            // DeleteEntity only sets FLAG_INVALID, and the Factory dictionary then hides the row,
            // giving null by id.
            Assert.True(Convert.ToBoolean(Scalar("SELECT FLAG_INVALID FROM [COMM].[DICT].[USER_CLASSES] WHERE USER_CLASS_ID = " + id)));
            Assert.Null(Factory.GetDict(HisDictType.UserClasses).SelectSingleDictById(id));
            // A non-numeric order number makes the insert return false rather than throw.
            Assert.False(dal.InsertEntity("USER_CLASS_ID", "USER_CLASS_NAME", table, "错", "C", "c", "not a number", false));
        }
    }

    public class PageMenuTests : DbTest
    {
        [Fact]
        public void PageMenus()
        {
            MenuDAL dal = new MenuDAL();
            Assert.True(dal.Insert(new QMenu(0, "首页", "home.aspx", "_self", 0, 2, "PG1")));
            Assert.True(dal.Insert(new QMenu(0, "帮助", "help.aspx", "_blank", 0, 1, "PG1")));
            // The list keeps insert order, 首页 before 帮助, even though 帮助 was given 1 as its sixth
            // argument, which reads back as OrderIndex 1.
            List<QMenu> menus = new QMenu().GetMenuListByPageCode("PG1");
            Assert.Equal(new[] { "首页", "帮助" }, menus.Select(m => m.MenuTitle));
            QMenu help = menus[1];
            help.MenuTitle = "使用帮助";
            // The entry comes from the read, so it carries the database MenuCode that Update and
            // Delete need.
            Assert.True(dal.Update(help));
            Assert.True(dal.Delete(menus[0].MenuCode));
            QMenu only = new QMenu().GetMenuListByPageCode("PG1").Single();
            Assert.Equal("使用帮助", only.MenuTitle);
            Assert.Equal(1, only.OrderIndex);
            Assert.Equal("PG1", only.PageCode);
            Assert.Equal(1, dal.GetDsByPageCode("PG1").Tables[0].Rows.Count);
            Assert.Throws<DllNotFoundException>(() => dal.InsertMenuList(menus));
        }
    }

    public class RoleMaintainTests : DbTest
    {
        [Fact]
        public void RoleMaintenance()
        {
            // The role starts on system 251 and is later moved to 252; menu 2501 backs the
            // menu-list link.
            Exec("INSERT INTO [HEALTH].[COMM].[SYSTEMS] (SYS_ID, SYS_NAME) VALUES (251, '体检'), (252, '预防')");
            Exec("INSERT INTO [HEALTH].[COMM].[MENULIST] (MENUCODE, MENUTITLE) VALUES (2501, '登记')");
            RoleMaintainDAL dal = new RoleMaintainDAL { RoleId = "250", RoleName = "医生", RoleType = "A", RoleGropId = "1", RoleSysId = "251" };
            Assert.True(dal.InsertRole());
            // A second InsertRole with the same RoleId returns false.
            Assert.False(dal.InsertRole());
            // Returns the new ROLE_SYS_ID rather than a bool, and the menu-list link needs it.
            decimal link = dal.InsertRoleVsSys();
            Assert.True(link > 0);
            Assert.Equal(link, Convert.ToDecimal(Scalar("SELECT ROLE_SYS_ID FROM [HEALTH].[COMM].[ROLES_VS_SYS] WHERE ROLE_ID = 250")));
            // InsertRoleVsMenuList reads these two properties, so they are set before it runs.
            dal.RoleVsSysId = link.ToString();
            dal.MenuListCode = "2501";
            Assert.True(dal.InsertRoleVsMenuList());
            Assert.Contains(dal.SelectSysReDs().Tables[0].Rows.Cast<DataRow>(), r => (string)r["SYS_NAME"] == "预防");
            Assert.Contains(dal.SelecMenuListReDs().Tables[0].Rows.Cast<DataRow>(), r => (string)r["MENUTITLE"] == "登记");

            dal.RoleName = "主任医生";
            dal.RoleSysId = "252";
            // updateRole also applies RoleSysId, since SelectRoleReDs then reports SYS_ID 252.
            Assert.True(dal.updateRole());
            DataRow role = dal.SelectRoleReDs().Tables[0].Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["ROLE_ID"]) == 250);
            Assert.Equal("主任医生", role["ROLE_NAME"]);
            Assert.Equal(252m, Convert.ToDecimal(role["SYS_ID"]));

            // Deletes run from child to parent: menu links first, then the role-system link, then
            // the role.
            Assert.True(dal.DeleteRoleSysVsMenuList(link.ToString()));
            Assert.Null(Scalar("SELECT MENUCODE FROM [HEALTH].[COMM].[ROLEVSMENU_VS_MENULIST] WHERE ROLEVSSYS_ID = " + link));
            Assert.True(dal.DeleteRoleVsSys());
            Assert.True(dal.DeleteRole());
            Assert.DoesNotContain(dal.SelectRoleReDs().Tables[0].Rows.Cast<DataRow>(), r => Convert.ToInt32(r["ROLE_ID"]) == 250);
        }

        [Fact]
        public void WritesOutsideATransferGiveTheirConnectionBack()
        {
            // More DALs than the connection pool holds (100), each with its own helper; kept alive
            // so that a leaked connection cannot be reclaimed by the garbage collector.
            List<RoleMaintainDAL> dals = new List<RoleMaintainDAL>();
            // Each DeleteRole is a write outside any transfer; if any kept its connection open,
            // the calls past the pool size would time out.
            for (int i = 0; i < 110; i++)
            {
                dals.Add(new RoleMaintainDAL { RoleId = "260" });
                // Role 260 is never inserted, yet DeleteRole returns true, so deleting zero rows
                // counts as success.
                Assert.True(dals[i].DeleteRole());
            }
        }
    }
}
