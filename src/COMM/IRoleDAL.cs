using System.Data;
using DORDATIXModel;

namespace JALVOLOR.COMM
{
    /// <summary>
    /// 角色数据对象
    /// </summary>
    public interface IRoleDAL : IDAL
    {
        /// <summary>
        /// 查询某个角色
        /// </summary>
        /// <param name="roleId">角色id</param>
        /// <returns>返回一个角色对象</returns>
        Role SelectRoleById(int roleId);

        /// <summary>
        /// 插入一个新的角色
        /// </summary>
        /// <param name="role">角色对象</param>
        /// <returns>插入成功或失败</returns>
        bool InsertNewRole(Role role);

        /// <summary>
        /// 修改一个角色
        /// </summary>
        /// <param name="role">更改的角色对象</param>
        /// <returns>更新成功或失败</returns>
        bool UpdateRole(Role role);

        /// <summary>
        /// Returns role information as a DataSet.
        /// </summary>
        DataSet SelectRoleInfo();
    }
}
