/*
 * Exercises the library end to end. It gets the DAL factory, inserts and reads a department, then
 * records role 1 with system 1 and with two menu entries before asking for a left menu. An
 * HttpContext carrying the RoleId and SysId cookies is built by hand and must exist before
 * SelectLeftMenuById runs, so that call comes last.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using DORDATIXModel;
using JALVOLOR;
using JALVOLOR.COMM;
using JALVOLOR.UserMange;

namespace Example
{
    /// <summary>
    /// Uses the library as a caller does, against the SQL Server of App.config's HISDBStr.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            IDALFactory factory = ClassBuilder.GetInstance().Factory;

            // A department: its id comes from the serial numbers.
            IDepartmentDAL departments = factory.GetDALInstance<IDepartmentDAL>();
            Department dept = new Department
            {
                DeptCode = "NK01", DeptName = "内科", DeptAlias = "内", HospitalId = "1", ParentDeptId = "", AccountDeptId = "",
                InputCode = "NK", InputAliasCode = "N", FullCode = "neike", FullAliasCode = "nei", OrderNo = 1, IsRegister = true
            };
            Console.WriteLine("insert department: " + departments.InsertDepartment(dept) + ", id " + dept.DeptId);
            Console.WriteLine("by id: " + departments.SelectDepartmentById(dept.DeptId).DeptName);
            foreach (DataRow row in departments.SelectRegisterDepartmentByInputCode("NK%").Tables[0].Rows)
            {
                Console.WriteLine("by input code: " + row["ID"] + " " + row["科室"]);
            }

            // The left menu of role 1 in system 1: the web host's request carries the RoleId and SysId cookies.
            RoleMaintainDAL roles = new RoleMaintainDAL { RoleId = "1", RoleSysId = "1" };
            // RoleVsSysId takes the value returned by InsertRoleVsSys and is set on the same
            // object before InsertRoleVsMenuList runs for each menu code.
            roles.RoleVsSysId = roles.InsertRoleVsSys().ToString();
            using (SqlConnection connection = new SqlConnection(PubConstant.ZYHISConnStr))
            {
                connection.Open();
                // Both menu rows have PARENTMENU 10, the same id later passed to
                // SelectLeftMenuById.
                new SqlCommand("INSERT INTO [HEALTH].[COMM].[MENULIST] (MENUCODE, MENUTITLE, MENUURL, PARENTMENU, ORDERINDEX) "
                    + "VALUES (11, '挂号', 'reg.aspx?m=11', 10, 1), (12, '收费', 'fee.aspx?m=12', 10, 2)", connection).ExecuteNonQuery();
            }
            foreach (string menu in new[] { "11", "12" })
            {
                roles.MenuListCode = menu;
                roles.InsertRoleVsMenuList();
            }
            // These AppDomain keys give System.Web an application path and virtual path, which a
            // console process otherwise lacks.
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            HttpRequest request = new HttpRequest("", "http://localhost/", "");
            request.Cookies.Add(new HttpCookie("RoleId", "1"));
            request.Cookies.Add(new HttpCookie("SysId", "1"));
            HttpContext.Current = new HttpContext(request, new HttpResponse(new StringWriter()));
            Console.WriteLine(factory.GetDALInstance<IMenuListDAL>().SelectLeftMenuById("10", "U1", ""));
        }
    }
}
