/*
 * Two property-only classes. SystemModel.SysId and RoleSystem.SysId are both decimal, so a
 * RoleSystem can be matched to a SystemModel without conversion.
 */
using System;

namespace DORDATIXModel.BrariBex
{
    public class SystemModel
    {
        public bool IsInvalid { get; set; }

        public int OrderNo { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime StopTime { get; set; }

        public decimal SysId { get; set; }

        public string SysMemo { get; set; }

        public string SysName { get; set; }

        public string SysUrl { get; set; }

        public string SysVersion { get; set; }
    }

    public class RoleSystem
    {
        public int RoleId { get; set; }

        public decimal SysId { get; set; }
    }
}
