using System.Data;
using System.Collections.Generic;
using DORDATIXModel;

namespace JALVOLOR.COMM
{
    /// <summary>
    /// 权限数据操作接口
    /// </summary>
    public interface IPopedomDAL : IDAL
    {
       /// <summary>
        /// 查询某个权限
        /// </summary>
        /// <param name="popedomid">popedomid</param>
        /// <returns>返回一个权限对象</returns>
        Popedom SelectPopedomById(int popedomid);

        /// <summary>
        /// 插入一个新的权限
        /// </summary>
        /// <param name="popedom">权限对象</param>
        /// <returns>插入成功或失败</returns>
        bool InsertPopedom(Popedom popedom);

        /// <summary>
        /// 修改一个权限
        /// </summary>
        /// <param name="popedom">权限</param>
        /// <returns>更新成功或失败</returns>
        bool UpdatePopedom(Popedom popedom);

        /// <summary>
        /// 根据roleid 来查询
        /// </summary>
        /// <param name="roleid">角色id</param>
        /// <returns>权限对象的列表</returns>
        IList<Popedom> SelectPopedom(int roleid,string systemid);


        /// <summary>
        /// 查询快方式访问的所有权限
        /// </summary>
        /// <param name="roleid">角色id</param>
        /// <param name="systemid">系统id</param>
        /// <returns>权限对象数组</returns>
        IList<Popedom> SelectFastPopedom(int roleid,string systemid);

        /// <summary>
        /// 查询出所有的权限
        /// </summary>
        /// <param name="userSysId">系统用户Id</param>
        /// <param name="popedomIdArray">权限Id集合</param>
        /// <returns>系统用户有权限的Id集合</returns>
        decimal[] SelectAuthorityByIds(string userSysId, decimal[] popedomIdArray);

        /// <summary>
        /// 查询用户有权限的条件查询
        /// </summary>
        /// <param name="userSysId">用户系统id</param>
        /// <param name="systemId">系统版本id</param>
        /// <param name="isButton">是否是按钮</param>
        /// <param name="isMenu">是否是菜单</param>
        /// <returns>查询到的记录的集合</returns>
       decimal[] SelectAuthorityWithCondtions(string userSysId, decimal systemId, bool isButton, bool isMenu);

        /// <summary>
        /// 查询用户有权限的条件查询
        /// </summary>
        /// <param name="userSysId">用户系统id</param>
        /// <param name="systemId">系统版本id</param>
        /// <param name="parantValue">父值</param>
        /// <returns>查询到的记录的集合</returns>
        DataSet SelectAuthorityWithCondtions(string userSysId, decimal systemId, int parantValue);
    }
}
