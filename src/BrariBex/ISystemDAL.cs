using System.Data;
using System.Collections.Generic;
using DORDATIXModel.BrariBex;
using DORDATIXModel;

namespace JALVOLOR.BrariBex
{
    /// <summary>
    /// System相关数据访问层接口
    /// </summary>
    public interface ISystemDAL : IDAL
    {
        /// <summary>
        /// 按主键查询系统信息
        /// </summary>
        /// <param name="sysId">系统ｉｄ</param>
        /// <returns>系统模型实体</returns>
        SystemModel SelectSystemModelById(decimal sysId);

        /// <summary>
        /// 修改一个系统的信息
        /// </summary>
        /// <param name="systemModel">修改后的系统信息的模型实体</param>
        /// <returns>更新成功或失败</returns>
        bool UpdateSystem(SystemModel systemModel);

        /// <summary>
        /// 关联系统角色关系
        /// </summary>
        /// <param name="roleId">角色ｉｄ</param>
        /// <returns>系统id,SystemModel 字典集</returns>
        Dictionary<decimal, SystemModel> SelectRoleSysIdAndSystemsByRoleId(int roleId);

        /// <summary>
        /// 插入一条角色，系统的关系
        /// </summary>
        /// <param name="roleSystem">模型实体</param>
        /// <returns>插入成功或失败</returns>
        bool InsertRelationshipRoleSystem(RoleSystem roleSystem);

        /// <summary>
        /// 删除所有role，除当前id的其他关系
        /// </summary>
        /// <param name="roleSysid">角色系统ｉｄ</param>
        /// <returns>删除成功或失败</returns>
        bool DeleteRelationshipRoleSystem(decimal roleSysid);

        /// <summary>
        ///  查询子系统列表IList
        /// </summary>
        /// <param name="sysIds">子系统id的列表</param>
        /// <returns>子系统列表</returns>
        IList<SystemModel> SelectSystemModelsByIds(IList<decimal> sysIds);

        /// <summary>
        /// 取得systems表记录条数
        /// </summary>
        /// <returns>systems表记录条数</returns>
        int GetSystemRowsCount();

        /// <summary>
        /// 获取按页显示SystemsDataSet
        /// </summary>
        /// <param name="strCondition">查询条件</param>
        /// <param name="intPageSize">页记录数</param>
        /// <param name="intPageIndex">页号（第几页）</param>
        /// <returns>按页显示的记录集(语句中包含"rownumber" "SYS_ID")</returns>
        DataSet GetSystemsDataSetByPage(string strCondition,int intPageSize,int intPageIndex);
    }
}
