using System.Data;
using DORDATIXModel;

namespace JALVOLOR.COMM
{
    /// <summary>
    /// 用户登录信息数据访问层
    /// </summary>
    public interface IUserDAL : IDAL
    {
        /// <summary>
        /// 按用户登录名查询用户登录信息
        /// </summary>
        /// <param name="userCode">用户登录名</param>
        /// <returns>用户登录信息</returns>
        User SelectUserByUserCode(string userCode);

        /// <summary>
        /// 按用户id查询用户登录信息
        /// </summary>
        /// <param name="userId">用户id</param>
        /// <returns>用户登陆信息</returns>
        User SelectUserByUserId(string userId);
        
        /// <summary>
        /// 查询全部用户登录信息表信息
        /// </summary>
        /// <returns>返回所有用户登录信息的数据集</returns>
        DataSet SelectAllUserInfoDs();

        /// <summary>
        /// 插入一个新的用户登录信息
        /// </summary>
        /// <param name="user">要插入的用户登录信息</param>
        /// <returns>插入成功或失败</returns>
        bool InsertNewUser(User user);

        /// <summary>
        /// 修改一个新的用户登录信息
        /// </summary>
        /// <param name="user">要修改的用户登录信息</param>
        /// <returns>更新成功或失败</returns>
        bool UpdateUser(User user);

        /// <summary>
        /// Updates the user without changing the stored password, so the caller need not supply
        /// one.
        /// </summary>
        bool UpdateUserWithOutPassWord(User user);

        /// <summary>
        /// Returns whether users exist for the given personnel id, as a bool even though the name
        /// says count.
        /// </summary>
        bool SelectUserCountByHspId(string hspid);
    }
}
