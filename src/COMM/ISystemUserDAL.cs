using System.Data;
using System.Collections.Generic;
using DORDATIXModel;

namespace JALVOLOR.COMM
{
    /// <summary>
    /// 系统用户数据操作接口
    /// </summary>
    public interface ISystemUserDAL : IDAL
    {
        /// <summary>
        /// 根据系统用户Id查询系统用户信息
        /// </summary>
        /// <param name="systemUserId">系统用户Id</param>
        /// <returns>系统用户最简化（不包含部门信息和角色信息）</returns>
        SystemUser SelectSystemUserById(string systemUserId);

        /// <summary>
        /// 按userid 查询某个用户
        /// </summary>
        /// <param name="userId">用户登录名</param>
        /// <returns>返回一个用户对象的列表</returns>
        IList<SystemUser> SelectSystemUserByUserId(string userId);

        /// <summary>
        /// 根据系统用户登录名查询用户名字集
        /// </summary>
        /// <param name="UserId">系统用户登录名</param>
        /// <returns>用户</returns>
        DataSet SelectSystemUserDsByUserId(string UserId);

        /// <summary>
        /// 插入一个新的系统用户
        /// <remarks>
        /// 系统用户Id是个自动生成的，不需要意识到
        /// </remarks>
        ///</summary>
        /// <param name="systemUser">系统用户信息对象</param>
        /// <returns>插入成功或失败</returns>
        bool InsertNewSystemUser(SystemUser systemUser);

        /// <summary>
        /// 修改一个系统用户信息
        /// </summary>
        /// <param name="systemUser">系统用户信息对象</param>
        /// <returns>更新成功或失败</returns>
        bool UpdateSystemUser(SystemUser systemUser);

        /// <summary>
        /// 按拼音码查询医生数据集。
        /// </summary>
        /// <param name="inputCode">拼音码。</param>
        /// <returns>返回医生数据集。</returns>
        DataSet SelectRegisterDoctorByInputCode(string inputCode);

        /// <summary>
        /// 按拼音码查询处方医生数据集。
        /// </summary>
        /// <param name="inputCode">拼音码。</param>
        /// <returns>返回处方医生数据集。</returns>
        DataSet SelectPrescribeDoctorByInputCode(string inputCode);
        /// <summary>
        /// 按拼音码、科室ID查询处方医生数据集。
        /// </summary>
        /// <param name="inputCode">拼音码。</param>
        /// <param name="deptID">deptID.</param>
        /// <returns>返回处方医生数据集。</returns>
        DataSet SelectPrescribeDoctorByInputCodeDeptID(string inputCode, string deptID);

        /// <summary>
        /// 根据系统用户Id查询系统用户的所有相关信息
        /// </summary>
        /// <param name="systemUserId">系统用户Id</param>
        /// <returns>系统用户信息</returns>
        SystemUser SelectSystemUserByIdWithFullInfo(string systemUserId);
        /// <summary>
        /// 查询药剂科操作员
        /// </summary>
        /// <param name="inputCode">拼音码</param>
        /// <returns>返回一个处方医生数据集</returns>
        DataSet SelectDrugOperator(string inputCode);
    }
}
