/*
 * Property-only classes that hold values and check none of them. DateTime properties are not
 * nullable, so an unset StartTime or StopTime reads as DateTime.MinValue rather than as missing.
 * PopedomDALMSSQL writes Popedom's properties to POPEDOM_ITEMS, one column each. The example fills
 * a Department and passes it to IDepartmentDAL.
 */
using System;

namespace DORDATIXModel
{
    public class Department
    {
        public string AccountDeptId { get; set; }

        public string DeptAlias { get; set; }

        public int DeptClassId { get; set; }

        public string DeptCode { get; set; }

        /// <summary>
        /// The example leaves DeptId unset when it builds a Department and reads it back after
        /// InsertDepartment.
        /// </summary>
        public string DeptId { get; set; }

        public string DeptName { get; set; }

        public string FullAliasCode { get; set; }

        public string FullCode { get; set; }

        public string HospitalId { get; set; }

        public string InputAliasCode { get; set; }

        public string InputCode { get; set; }

        public bool IsInvalid { get; set; }

        public bool IsRegister { get; set; }

        public int OrderNo { get; set; }

        /// <summary>
        /// ParentDeptId is a string, and the example sets it to an empty string rather than leaving
        /// it null.
        /// </summary>
        public string ParentDeptId { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime StopTime { get; set; }
    }

    public class User
    {
        /// <summary>
        /// BlackPic and RedPic are byte arrays that stay null when unset; nothing here limits their
        /// size.
        /// </summary>
        public byte[] BlackPic { get; set; }

        public string FullCode { get; set; }

        public string HServicePersonalId { get; set; }

        public string InputCode { get; set; }

        public bool IsInvalid { get; set; }

        public int OrderNo { get; set; }

        public string Password { get; set; }

        public byte[] RedPic { get; set; }

        public int UserClassId { get; set; }

        public string UserCode { get; set; }

        public string UserId { get; set; }

        public string UserName { get; set; }
    }

    /// <summary>
    /// SystemUser repeats User's fields and adds department, hospital, role and system fields plus
    /// several bool flags, all false until set. It does not derive from User, so a change to one
    /// class does not carry over to the other.
    /// </summary>
    public class SystemUser
    {
        public byte[] BlackPic { get; set; }

        public string DeptId { get; set; }

        public string FullCode { get; set; }

        public string HospitalId { get; set; }

        public string InputCode { get; set; }

        public bool IsAnesthesia { get; set; }

        public bool IsBlood { get; set; }

        public bool IsExpensiveMed { get; set; }

        public bool IsInvalid { get; set; }

        public bool IsOperation { get; set; }

        public bool IsPoisonMed { get; set; }

        public bool IsPrescribe { get; set; }

        public bool IsRegister { get; set; }

        public bool IsSysInvalid { get; set; }

        public int OrderNo { get; set; }

        public string Password { get; set; }

        public byte[] RedPic { get; set; }

        public int RoleId { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime StopTime { get; set; }

        public int UserClassId { get; set; }

        public string UserCode { get; set; }

        public string UserId { get; set; }

        public string UserName { get; set; }

        public string UserSysId { get; set; }
    }

    /// <summary>
    /// PopedomDALMSSQL.popedomParameters copies these ten properties into SQL parameters in its own
    /// fixed order. A new property here is not saved until it is added there and to both the INSERT
    /// and UPDATE texts.
    /// </summary>
    public class Popedom
    {
        public string DhtmlxType { get; set; }

        public bool IsInvalid { get; set; }

        public int OrderNo { get; set; }

        /// <summary>
        /// ParentId, PopedomItemId and SystemId are decimal and are sent as SqlDbType.Decimal; when
        /// unset they are 0.
        /// </summary>
        public decimal ParentId { get; set; }

        public string PopedomAction { get; set; }

        public string PopedomImg { get; set; }

        public decimal PopedomItemId { get; set; }

        public string PopedomName { get; set; }

        public string PopedomURL { get; set; }

        public decimal SystemId { get; set; }
    }

    public class WorkStation
    {
        public string FullCode { get; set; }

        public string InputCode { get; set; }

        public string Ip { get; set; }

        public bool IsInvalid { get; set; }

        public int OrderNo { get; set; }

        public int WorkstationId { get; set; }

        public string WorkstationName { get; set; }
    }

    public class Role
    {
        public int RoleGroupId { get; set; }

        public int RoleId { get; set; }

        public string RoleName { get; set; }

        public string RoleType { get; set; }
    }

    public class Hospitals
    {
        public string BefHospitalId { get; set; }

        public string FullAliasCode { get; set; }

        public string FullCode { get; set; }

        public string HospitalAlias { get; set; }

        public string HospitalCode { get; set; }

        public string HospitalId { get; set; }

        public string HospitalName { get; set; }

        public string InputAliasCode { get; set; }

        public string InputCode { get; set; }

        public bool IsInvalid { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime StopTime { get; set; }
    }
}
