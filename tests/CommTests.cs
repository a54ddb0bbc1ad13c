/*
 * Database integration tests for the common-module access layers: users, system users, departments
 * and hospitals, roles, permissions, left-menu HTML, health domains, workstations and a generic
 * flag-delete helper. Rows are seeded either through the DAL under test or with raw SQL via Exec,
 * and counts are read back with Scalar. Several tests repeat calls through a DAL built on a
 * Transfer, checking that repeated queries give the same results and that an update made there is
 * visible to a plain DAL after End(true). Some assertions pin exact behaviour: department ids are
 * overridden, NULL columns raise InvalidCastException, and missing cookies raise
 * NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using DORDATIXModel;
using JALVOLOR.COMM;
using Xunit;

namespace JALVOLOR.Tests
{
    public class UserTests : DbTest
    {
        /// <summary>
        /// Builds a user whose code and personnel id are both derived from the id, so tests can
        /// look it up by "C"+id and "H"+id; both picture arrays are non-empty so byte round-trips
        /// can be checked.
        /// </summary>
        static User newUser(string id)
        {
            return Filled(new User
            {
                UserId = id, UserCode = "C" + id, UserName = "张三", Password = "secret", InputCode = "ZS", FullCode = "ZHANGSAN",
                UserClassId = 2, BlackPic = new byte[] { 1, 2 }, RedPic = new byte[] { 3 }, OrderNo = 5, HServicePersonalId = "H" + id
            });
        }

        [Fact]
        public void UserRoundTrip()
        {
            IUserDAL dal = Factory.GetDALInstance<IUserDAL>();
            string id = Unique("U");
            Assert.True(dal.InsertNewUser(newUser(id)));
            User user = dal.SelectUserByUserCode("C" + id);
            Assert.Equal("张三", user.UserName);
            Assert.Equal(new byte[] { 1, 2 }, user.BlackPic);
            Assert.Equal(2, user.UserClassId);
            // SelectUserCountByHspId returns a bool that says whether any user is linked to the
            // personnel id.
            Assert.True(dal.SelectUserCountByHspId("H" + id));
            Assert.False(dal.SelectUserCountByHspId("nobody"));

            user.UserName = "李四";
            user.Password = "changed";
            // UpdateUser writes the password, but UpdateUserWithOutPassWord below writes the name
            // and the null picture and leaves the password as "changed".
            Assert.True(dal.UpdateUser(user));
            user.UserName = "王五";
            user.Password = "ignored";
            user.BlackPic = null;
            Assert.True(dal.UpdateUserWithOutPassWord(user));
            User read = dal.SelectUserByUserId(id);
            Assert.Equal("王五", read.UserName);
            // Trim makes the comparison ignore trailing spaces in the stored password.
            Assert.Equal("changed", read.Password.Trim());
            Assert.Null(read.BlackPic);
            Assert.Contains(dal.SelectAllUserInfoDs().Tables[0].Rows.Cast<DataRow>(), r => (string)r["USER_ID"] == id);

            // A second user whose pictures are both null must still insert.
            User withoutPictures = newUser(Unique("U"));
            withoutPictures.BlackPic = null;
            withoutPictures.RedPic = null;
            Assert.True(dal.InsertNewUser(withoutPictures));
        }

        [Fact]
        public void InvalidUserCodeIsNotFound()
        {
            IUserDAL dal = Factory.GetDALInstance<IUserDAL>();
            string id = Unique("U");
            User user = newUser(id);
            user.IsInvalid = true;
            Assert.True(dal.InsertNewUser(user));
            // An invalid user cannot be found by code but still loads by id, so only the code
            // lookup filters on validity.
            Assert.Null(dal.SelectUserByUserCode("C" + id));
            Assert.NotNull(dal.SelectUserByUserId(id));
        }

        [Fact]
        public void DuplicateUserFailsAndIsLogged()
        {
            IUserDAL dal = Factory.GetDALInstance<IUserDAL>();
            string id = Unique("U");
            Assert.True(dal.InsertNewUser(newUser(id)));
            // The second insert with the same id returns false instead of throwing.
            Assert.False(dal.InsertNewUser(newUser(id)));
            // The failure writes exactly one ErrLog row with error id 32 under module
            // UserDALMSSQL, so the count is 1.
            Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM [HEALTH].[HEALTH].ErrLog WHERE ERROR_ID = '32' AND MODULE_NAME = 'UserDALMSSQL'")));
        }
    }

    public class SystemUserTests : DbTest
    {
        [Fact]
        public void SystemUserRoundTripAndPickLists()
        {
            string userId = Unique("U");
            Assert.True(Factory.GetDALInstance<IUserDAL>().InsertNewUser(Filled(new User
            {
                UserId = userId, UserCode = "D" + userId, UserName = "赵医生", Password = "p", InputCode = "ZYS" + userId, FullCode = "ZHAOYISHENG",
                BlackPic = new byte[0], RedPic = new byte[0]
            })));
            // The library files every system user under department "0".
            Exec("INSERT INTO [HEALTH].[COMM].[DEPTS] (DEPT_ID, DEPT_NAME, FLAG_INVALID) VALUES ('0', '内科', 0)");
            // Department "0" is also registered as a drug-store department, alongside the
            // department row inserted above.
            Exec("INSERT INTO [HEALTH].[COMM].[DRUG_STORE_DEPTS] (DEPT_ID, FLAG_INVALID, ORDER_NO) VALUES ('0', 0, 1)");

            ISystemUserDAL dal = Factory.GetDALInstance<ISystemUserDAL>();
            SystemUser model = Filled(new SystemUser
            {
                UserId = userId, DeptId = "5", IsPrescribe = true, IsRegister = true, RoleId = 3, HospitalId = "1",
                StartTime = new DateTime(2020, 1, 1), StopTime = new DateTime(2030, 1, 1)
            });
            // The insert assigns UserSysId on the model, and every later lookup in this test uses
            // that value.
            Assert.True(dal.InsertNewSystemUser(model));
            SystemUser read = dal.SelectSystemUserById(model.UserSysId);
            Assert.Equal(userId, read.UserId);
            // The requested DeptId "5" is not kept on read.
            Assert.Equal("0", read.DeptId);
            Assert.Equal(model.UserSysId, dal.SelectSystemUserByUserId(userId).Single().UserSysId);
            Assert.Equal("0", dal.SelectSystemUserDsByUserId(userId).Tables[0].Rows.Cast<DataRow>().Single()["DEPT_ID"]);

            model.RoleId = 4;
            model.IsOperation = true;
            Assert.True(dal.UpdateSystemUser(model));
            SystemUser updated = dal.SelectSystemUserByIdWithFullInfo(model.UserSysId);
            Assert.Equal(4, updated.RoleId);
            Assert.True(updated.IsOperation);
            // StopTime survives UpdateSystemUser even though only RoleId and IsOperation were
            // changed.
            Assert.Equal(new DateTime(2030, 1, 1), updated.StopTime);

            Assert.Equal("内科", dal.SelectRegisterDoctorByInputCode("ZYS" + userId).Tables[0].Rows.Cast<DataRow>().Single()["部门"]);
            // A lower-case input code still finds the prescribing doctor, so this search ignores
            // case.
            Assert.Equal(model.UserSysId, dal.SelectPrescribeDoctorByInputCode("zys" + userId).Tables[0].Rows[0]["职工系统ID"]);
            // Filtering by department "0" keeps the row and "-1" drops it, because every system
            // user was stored under "0".
            Assert.Equal(1, dal.SelectPrescribeDoctorByInputCodeDeptID("ZYS" + userId, "0").Tables[0].Rows.Count);
            Assert.Equal(0, dal.SelectPrescribeDoctorByInputCodeDeptID("ZYS" + userId, "-1").Tables[0].Rows.Count);
            Assert.Equal(model.UserSysId, dal.SelectDrugOperator("ZYS" + userId).Tables[0].Rows[0]["USER_SYS_ID"]);

            Transfer transfer = new Transfer();
            ISystemUserDAL inTransfer = Factory.GetDALInstance<ISystemUserDAL>(transfer);
            // Reads through the Transfer-bound DAL return the same user as the plain DAL.
            Assert.Equal(userId, inTransfer.SelectSystemUserByIdWithFullInfo(model.UserSysId).UserId);
            Assert.Equal(model.UserSysId, inTransfer.SelectSystemUserByUserId(userId).Single().UserSysId);
            model.RoleId = 5;
            Assert.True(inTransfer.UpdateSystemUser(model));
            // After End(true), the role change made inside the Transfer is visible to the plain
            // DAL.
            transfer.End(true);
            Assert.Equal(5, dal.SelectSystemUserById(model.UserSysId).RoleId);
        }
    }

    public class DepartmentTests : DbTest
    {
        [Fact]
        public void DepartmentRoundTripAndSoftDelete()
        {
            IDepartmentDAL dal = Factory.GetDALInstance<IDepartmentDAL>();
            string code = Unique("K");
            Department dept = Filled(new Department { DeptCode = code, DeptName = "外科", InputCode = "WK" + code, HospitalId = "7", DeptClassId = 2, OrderNo = 3, IsRegister = true });
            // InsertDepartment assigns DeptId on the model, and the lookups and the update use
            // that id.
            Assert.True(dal.InsertDepartment(dept));
            Assert.Equal("外科", dal.SelectDepartmentById(dept.DeptId).DeptName);
            Assert.Equal(dept.DeptId, dal.SelectDepartmentByCode(code).DeptId);
            Assert.Equal(1, dal.SelectRegisterDepartmentByInputCode("WK" + code).Tables[0].Rows.Count);
            // A filter object with only InputCode set to the bare code finds the department,
            // because its input code contains that code.
            Assert.Equal(1, dal.SelectDeptAll(new Department { InputCode = code }).Tables[0].Rows.Count);

            dept.DeptName = "普外科";
            Assert.True(dal.UpdateDepartment(dept));
            Department read = dal.SelectDepartmentById(dept.DeptId);
            Assert.Equal("普外科", read.DeptName);
            // The update changed only the name; DeptClassId must still read back as 2.
            Assert.Equal(2, read.DeptClassId);

            Assert.True(dal.DeleteDeptMain(dept.DeptId));
            Assert.True(dal.SelectDepartmentById(dept.DeptId).IsInvalid);
            // After the soft delete, the code lookup returns null and the register search is
            // empty, but SelectDeptMain still lists the row.
            Assert.Null(dal.SelectDepartmentByCode(code));
            Assert.Equal(0, dal.SelectRegisterDepartmentByInputCode("WK" + code).Tables[0].Rows.Count);
            Assert.Contains(dal.SelectDeptMain().Tables[0].Rows.Cast<DataRow>(), r => (string)r["DEPT_ID"] == dept.DeptId);
        }

        [Fact]
        public void StoreAndPharmacyDepartments()
        {
            IDepartmentDAL dal = Factory.GetDALInstance<IDepartmentDAL>();
            string code = Unique("K");
            Department store = Filled(new Department { DeptCode = code, DeptName = "药库", InputCode = "YK" + code, HospitalId = "H" + code });
            Department pharmacy = Filled(new Department { DeptCode = code + "P", DeptName = "药房", InputCode = "YF" + code, HospitalId = "H" + code });
            Assert.True(dal.InsertDepartment(store));
            Assert.True(dal.InsertDepartment(pharmacy));
            // The store and pharmacy rows are inserted directly, and both departments share the
            // hospital id built from the code.
            Exec("INSERT INTO [HEALTH].[COMM].[DRUG_STORE_DEPTS] (DEPT_ID, FLAG_INVALID, ORDER_NO) VALUES ('" + store.DeptId + "', 0, 1)");
            Exec("INSERT INTO [HEALTH].[COMM].[PHARMACY_DEPTS] (DEPT_ID, FLAG_INVALID, ORDER_NO) VALUES ('" + pharmacy.DeptId + "', 0, 1)");

            Assert.Equal(store.DeptId, dal.SelectDrugStoreDepts("YK" + code).Tables[0].Rows[0]["DEPT_ID"]);
            Assert.Contains(dal.SelectOutStorageDept().Tables[0].Rows.Cast<DataRow>(), r => (string)r["DEPT_ID"] == pharmacy.DeptId);
            // Given the pharmacy's id, SelectStorageDepts returns exactly the store department.
            Assert.Equal(store.DeptId, dal.SelectStorageDepts(pharmacy.DeptId).Tables[0].Rows.Cast<DataRow>().Single()["DEPT_ID"]);
            Assert.Equal(1, dal.SelectPharmacyDeptsByDeptId(pharmacy.DeptId).Tables[0].Rows.Count);
            Assert.Equal(1, dal.SelectDrugStoreDeptByDeptId(store.DeptId).Tables[0].Rows.Count);
        }

        [Fact]
        public void HospitalIdsAndCount()
        {
            string id = Unique("HOS");
            Assert.True(Factory.GetDALInstance<IHospitalsDAL>().InsertHospital(Filled(new Hospitals { HospitalId = id, HospitalName = "一院", InputCode = "YY", BefHospitalId = "0" })));
            IDepartmentDAL dal = Factory.GetDALInstance<IDepartmentDAL>();
            // SelectHosIdList returns a map from hospital id to name.
            Assert.Equal("一院", dal.SelectHosIdList()[id]);
            int hospitals = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM [HEALTH].[COMM].[HOSPITALS]"));
            // SelectHosCount must equal the count of every row in HOSPITALS.
            Assert.Equal(hospitals, dal.SelectHosCount());

            Transfer transfer = new Transfer();
            IDepartmentDAL inTransfer = Factory.GetDALInstance<IDepartmentDAL>(transfer);
            Assert.Equal("一院", inTransfer.SelectHosIdList()[id]);
            // The count is asked twice, with another query between, inside the same Transfer, and
            // must give the same value both times.
            Assert.Equal(hospitals, inTransfer.SelectHosCount());
            Assert.NotNull(inTransfer.SelectOutStorageDept());
            Assert.Equal(hospitals, inTransfer.SelectHosCount());
            transfer.End(true);
        }
    }

    public class RoleTests : DbTest
    {
        [Fact]
        public void RoleRoundTrip()
        {
            IRoleDAL dal = Factory.GetDALInstance<IRoleDAL>();
            Assert.True(dal.InsertNewRole(Filled(new Role { RoleId = 501, RoleName = "护士", RoleType = "A", RoleGroupId = 1 })));
            // A second insert with an existing RoleId returns false instead of throwing.
            Assert.False(dal.InsertNewRole(Filled(new Role { RoleId = 501, RoleName = "重复", RoleType = "A", RoleGroupId = 1 })));
            // UpdateRole finds the row by RoleId and replaces the name, type and group.
            Assert.True(dal.UpdateRole(Filled(new Role { RoleId = 501, RoleName = "护士长", RoleType = "B", RoleGroupId = 2 })));
            Role role = dal.SelectRoleById(501);
            Assert.Equal("护士长", role.RoleName);
            Assert.Equal(2, role.RoleGroupId);
            Assert.Contains(dal.SelectRoleInfo().Tables[0].Rows.Cast<DataRow>(), r => Convert.ToInt32(r["ROLE_ID"]) == 501);
        }
    }

    public class PopedomTests : DbTest
    {
        [Fact]
        public void PermissionsByRoleSystemAndUser()
        {
            IPopedomDAL dal = Factory.GetDALInstance<IPopedomDAL>();
            Assert.True(dal.InsertPopedom(Filled(new Popedom { PopedomItemId = 7001, PopedomName = "挂号", SystemId = 70, ParentId = 0, PopedomURL = "reg.aspx", OrderNo = 1 })));
            Assert.True(dal.InsertPopedom(Filled(new Popedom { PopedomItemId = 7002, PopedomName = "收费", SystemId = 70, ParentId = 2, OrderNo = 2 })));
            // Item 7003 is inserted invalid, so the permission lists below must leave it out even
            // though the role is linked to it.
            Assert.True(dal.InsertPopedom(Filled(new Popedom { PopedomItemId = 7003, PopedomName = "停用", SystemId = 70, ParentId = 0, IsInvalid = true, OrderNo = 3 })));
            Assert.True(dal.UpdatePopedom(Filled(new Popedom { PopedomItemId = 7001, PopedomName = "门诊挂号", SystemId = 70, ParentId = 0, PopedomURL = "reg2.aspx", OrderNo = 1 })));
            Popedom read = dal.SelectPopedomById(7001);
            Assert.Equal("门诊挂号", read.PopedomName);
            Assert.Equal("reg2.aspx", read.PopedomURL);

            // Only 7002 gets the fast-menu and menu flags, so it is the only item the fast and
            // flag-filtered queries should return.
            Exec("UPDATE [HEALTH].[COMM].[POPEDOM_ITEMS] SET FLAG_FASTMENU = 1, FLAG_MENU = 1 WHERE POPEDOM_ITEM_ID = 7002");
            Exec("INSERT INTO [HEALTH].[COMM].[ROLES_VS_SYS] (ROLE_ID, SYS_ID) VALUES (70, 70)");
            // ROLE_SYS_ID is generated by the database, so it is read back before the role-system
            // link is attached to all three items.
            object link = Scalar("SELECT ROLE_SYS_ID FROM [HEALTH].[COMM].[ROLES_VS_SYS] WHERE ROLE_ID = 70");
            Exec("INSERT INTO [HEALTH].[COMM].[ROLEVSSYS_VS_POPEDOM] (ROLEVSSYS_ID, POPEDOM_ITEM_ID) VALUES (" + link + ", 7001), (" + link + ", 7002), (" + link + ", 7003)");
            // System user US70 holds role 70, which ties the user to the permissions linked above.
            Exec("INSERT INTO [HEALTH].[COMM].[USERS_SYS] (USER_SYS_ID, USER_ID, ROLE_ID, FLAG_INVALID) VALUES ('US70', 'U70', 70, 0)");

            // SelectPopedom returns the two valid items for role 70 and system "70", in this
            // order.
            Assert.Equal(new[] { "门诊挂号", "收费" }, dal.SelectPopedom(70, "70").Select(p => p.PopedomName));
            Assert.Equal(7002m, dal.SelectFastPopedom(70, "70").Single().PopedomItemId);
            // Only requested ids that the user's role grants come back, so 9999 is dropped.
            Assert.Equal(new[] { 7002m }, dal.SelectAuthorityByIds("US70", new[] { 7002m, 9999m }));
            Assert.Equal(new[] { 7002m }, dal.SelectAuthorityWithCondtions("US70", 70, false, true));
            // The overload taking 2 returns item 7002, the seeded item whose ParentId is 2.
            Assert.Equal(7002m, Convert.ToDecimal(dal.SelectAuthorityWithCondtions("US70", 70, 2).Tables[0].Rows.Cast<DataRow>().Single()["POPEDOM_ITEM_ID"]));
            // When none of the requested ids is granted, the call throws exactly System.Exception,
            // since Assert.Throws matches the exact type.
            Assert.Throws<Exception>(() => dal.SelectAuthorityByIds("US70", new[] { 9999m }));

            Transfer transfer = new Transfer();
            IPopedomDAL inTransfer = Factory.GetDALInstance<IPopedomDAL>(transfer);
            // Repeating the same calls through a Transfer-bound DAL gives the same results each
            // time.
            Assert.Equal(new[] { 7002m }, inTransfer.SelectAuthorityByIds("US70", new[] { 7002m }));
            Assert.Equal(new[] { 7002m }, inTransfer.SelectAuthorityWithCondtions("US70", 70, false, true));
            Assert.Equal(new[] { 7002m }, inTransfer.SelectAuthorityByIds("US70", new[] { 7002m }));
            transfer.End(true);
        }
    }

    public class LeftMenuTests : DbTest
    {
        /// <summary>
        /// Creates a fake current HTTP request with the given cookies. The app path values are set
        /// on the AppDomain first so that HttpRequest and HttpContext can be built outside a web
        /// host.
        /// </summary>
        static void request(params HttpCookie[] cookies)
        {
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            HttpRequest request = new HttpRequest("", "http://localhost/", "");
            foreach (HttpCookie cookie in cookies) request.Cookies.Add(cookie);
            HttpContext.Current = new HttpContext(request, new HttpResponse(new StringWriter()));
        }

        [Fact]
        public void LeftMenuShowsTheRolesMenus()
        {
            // Role 80 is linked to system 81, and only menus 8001 and 8002 are attached to that
            // link.
            Exec("INSERT INTO [HEALTH].[COMM].[ROLES_VS_SYS] (ROLE_ID, SYS_ID) VALUES (80, 81)");
            object link = Scalar("SELECT ROLE_SYS_ID FROM [HEALTH].[COMM].[ROLES_VS_SYS] WHERE ROLE_ID = 80");
            Exec("INSERT INTO [HEALTH].[COMM].[MENULIST] (MENUCODE, MENUTITLE, MENUURL, PARENTMENU, ORDERINDEX) VALUES (8001, '病历', 'emr.aspx?a=1', 800, 2), (8002, '医嘱', 'order.aspx?a=1', 800, 1), (8003, '隐藏', 'x.aspx', 800, 3)");
            Exec("INSERT INTO [HEALTH].[COMM].[ROLEVSMENU_VS_MENULIST] (ROLEVSSYS_ID, MENUCODE) VALUES (" + link + ", 8001), (" + link + ", 8002)");
            // The menu query needs the RoleId and SysId cookies to find the role-system link.
            request(new HttpCookie("RoleId", "80"), new HttpCookie("SysId", "81"));
            string html = Factory.GetDALInstance<IMenuListDAL>().SelectLeftMenuById("800", "U1", "");
            // Items are ordered by ORDERINDEX, so 8002 comes before 8001. The user id is appended
            // with "&" because the URLs already carry a query string, and the unlinked 8003 is
            // absent.
            Assert.Equal("<TABLE class=alpha><TBODY><TR><TD class=menu id=menubar vAlign=top>"
                + "<LI><A href=\"order.aspx?a=1&userSysId=U1\" target=\"main\">医嘱</A></LI>"
                + "<LI><A href=\"emr.aspx?a=1&userSysId=U1\" target=\"main\">病历</A></LI></TD></TR></TBODY></TABLE>", html);
        }

        [Fact]
        public void LeftMenuWithoutCookiesFails()
        {
            request();
            // With no cookies on the request, the menu call fails with a NullReferenceException.
            Assert.Throws<NullReferenceException>(() => Factory.GetDALInstance<IMenuListDAL>().SelectLeftMenuById("800", "U1", ""));
        }
    }

    public class HealthDomainTests : DbTest
    {
        [Fact]
        public void MainAndSubDomains()
        {
            Exec("INSERT INTO [HEALTH].[COMM].[POPEDOM_ITEMS] (POPEDOM_ITEM_ID, POPEDOM_NAME, SYSTEM_ID, PARENT_ID) VALUES (9001, '主域', 90, 0), (9002, '子域', 90, 9001), (9003, '别的', 91, 0)");
            IHealthDomainDAL dal = Factory.GetDALInstance<IHealthDomainDAL>();
            // Only 9001 is a root item (PARENT_ID 0) in system 90, because 9003 belongs to system
            // 91.
            Assert.Equal("主域", dal.SelectMainDomainBySysId("90").Tables[0].Rows.Cast<DataRow>().Single()["POPEDOM_NAME"]);
            Assert.Equal("子域", dal.SelectSubDomainByParentId("9001").Tables[0].Rows.Cast<DataRow>().Single()["POPEDOM_NAME"]);
        }
    }

    public class HospitalTests : DbTest
    {
        [Fact]
        public void HospitalRoundTripSearchAndPage()
        {
            IHospitalsDAL dal = Factory.GetDALInstance<IHospitalsDAL>();
            Assert.True(dal.InsertHospital(Filled(new Hospitals { HospitalId = "P01", HospitalName = "人民医院", InputCode = "RMYY", BefHospitalId = "P" })));
            Assert.True(dal.InsertHospital(Filled(new Hospitals { HospitalId = "P02", HospitalName = "中医院", InputCode = "ZYY", BefHospitalId = "P" })));
            Assert.True(dal.InsertHospital(Filled(new Hospitals { HospitalId = "P03", HospitalName = "妇幼", InputCode = "FY", BefHospitalId = "P" })));
            Assert.True(dal.UpdateHospital(Filled(new Hospitals { HospitalId = "P02", HospitalName = "中医医院", InputCode = "ZYYY", BefHospitalId = "P" })));
            Assert.Equal("中医医院", dal.SelectHospital("P02").HospitalName);
            // The pinyin search with "zyy" in lower case matches only the updated input code
            // "ZYYY".
            Assert.Equal("P02", dal.SelectHospitalByPYInput("zyy").Tables[0].Rows.Cast<DataRow>().Single()["HOSPITAL_ID"]);
            // Both bounds are counted, so P02 and P03 under parent "P" give 2.
            Assert.Equal(2, dal.SelectHospitalCountBetweenMinMax("P", "P02", "P03"));
            Assert.True(dal.DeleteHospital("P03"));
            // DeleteHospital only flags the row, so P03 still loads, marked invalid.
            Assert.True(dal.SelectHospital("P03").IsInvalid);
            Assert.Contains(dal.SelectHospital().Tables[0].Rows.Cast<DataRow>(), r => (string)r["HOSPITAL_ID"] == "P01");

            // Three hospitals match the filter; with 2 and 2 as the page arguments, the second
            // page holds only the third row, P03, even though it is now invalid.
            DataTable page = dal.GetHospitalsDataSetByPage("BEF_HOSPITAL_ID = 'P'", 2, 2).Tables[0];
            Assert.Equal("P03", page.Rows.Cast<DataRow>().Single()["HOSPITAL_ID"]);
            Assert.Equal(3L, Convert.ToInt64(page.Rows[0]["rownumber"]));

            // P04 is inserted with a NULL START_TIME, which makes loading that hospital throw
            // InvalidCastException.
            Exec("INSERT INTO [HEALTH].[COMM].[HOSPITALS] (HOSPITAL_ID, HOSPITAL_NAME, BEF_HOSPITAL_ID, FLAG_INVALID, START_TIME) VALUES ('P04', '新院', 'Q', 0, NULL)");
            Transfer transfer = new Transfer();
            IHospitalsDAL inTransfer = Factory.GetDALInstance<IHospitalsDAL>(transfer);
            Assert.Throws<InvalidCastException>(() => inTransfer.SelectHospital("P04"));
            // After the failed read, the same Transfer-bound DAL still answers the next queries.
            Assert.Equal(2, inTransfer.SelectHospitalCountBetweenMinMax("P", "P02", "P03"));
            Assert.Equal("中医医院", inTransfer.SelectHospital("P02").HospitalName);
            transfer.End(true);
        }
    }

    public class WorkStationTests : DbTest
    {
        [Fact]
        public void WorkStationByIdAndIp()
        {
            Exec("INSERT INTO [HEALTH].[COMM].WORKSTATIONS (WORKSTATION_ID, WORKSTATION_NAME, IP, ORDER_NO, FLAG_INVALID) VALUES (31, '收费一', '10.0.0.31', 1, 0)");
            IWorkStationDAL dal = Factory.GetDALInstance<IWorkStationDAL>();
            Assert.Equal("收费一", dal.SelectWorkStationById(31).WorkstationName);
            Assert.Equal(31, dal.SelectWorkStationByIp("10.0.0.31").WorkstationId);
            // An IP with no workstation gives null rather than an exception.
            Assert.Null(dal.SelectWorkStationByIp("10.0.0.99"));

            // This row leaves ORDER_NO and FLAG_INVALID unset, and reading it by id or IP throws
            // InvalidCastException.
            Exec("INSERT INTO [HEALTH].[COMM].WORKSTATIONS (WORKSTATION_ID, WORKSTATION_NAME, IP) VALUES (32, '新机', '10.0.0.32')");
            Transfer transfer = new Transfer();
            IWorkStationDAL inTransfer = Factory.GetDALInstance<IWorkStationDAL>(transfer);
            Assert.Throws<InvalidCastException>(() => inTransfer.SelectWorkStationById(32));
            Assert.Throws<InvalidCastException>(() => inTransfer.SelectWorkStationByIp("10.0.0.32"));
            Assert.Equal(31, inTransfer.SelectWorkStationByIp("10.0.0.31").WorkstationId);
            transfer.End(true);
        }
    }

    public class OperateCommTests : DbTest
    {
        [Fact]
        public void DeleteInfoFlagsTheRow()
        {
            Exec("INSERT INTO [HEALTH].[BASE].[ICARDCLASS] (ICARDCLASS_ID, ICARDCLASS_NAME, ISFLAG) VALUES (41, '医保卡', 0)");
            IOperateCommDAL dal = Factory.GetDALInstance<IOperateCommDAL>();
            // DeleteInfo takes the id column, the table name and the id, and sets that row's
            // ISFLAG, as the next line confirms.
            Assert.True(dal.DeleteInfo("ICARDCLASS_ID", "HEALTH.BASE.ICARDCLASS", 41));
            Assert.True(Convert.ToBoolean(Scalar("SELECT ISFLAG FROM [HEALTH].[BASE].[ICARDCLASS] WHERE ICARDCLASS_ID = 41")));
            // An id with no row makes DeleteInfo return false.
            Assert.False(dal.DeleteInfo("ICARDCLASS_ID", "HEALTH.BASE.ICARDCLASS", 4242));
        }
    }
}
