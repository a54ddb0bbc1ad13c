using System.Data;
using DORDATIXModel;
using System.Collections.Generic;

namespace JALVOLOR.COMM
{
    /// <summary>
    /// 部门数据访问层
    /// </summary>
    public interface IDepartmentDAL : IDAL
    {

        /// <summary>
        /// 插入部门信息
        /// </summary>
        /// <param name="deptartment">部门信息模型</param>
        /// <returns>插入成功或失败</returns>
        bool InsertDepartment(Department deptartment);

        /// <summary>
        /// 按部门ID检索科室部门信息。
        /// </summary>
        /// <param name="id">部门ID</param>
        /// <returns>部门信息模型</returns>
        Department SelectDepartmentById(string id);

        /// <summary>
        /// 按部门编码检索科室部门信息。
        /// </summary>
        /// <param name="code">部门编码</param>
        /// <returns>部门信息模型</returns>
        Department SelectDepartmentByCode(string code);

        /// <summary>
        /// 更新部门信息
        /// </summary>
        /// <param name="deptartment">部门信息模型</param>
        /// <returns>更新成功或失败</returns>
        bool UpdateDepartment(Department deptartment);
        /// <summary>
        /// 查询出用户所在部门
        /// </summary>
        /// <param name="ID">用户系统id</param>
        /// <returns>用户所在部门</returns>
        Department SelectDepartmentBySystemUserID(int ID);
          
        /// <summary>
        /// 按拼音码查询部门数据集。
        /// </summary>
        /// <param name="InputCode">拼音码。</param>
        /// <returns>返回数据集。</returns>
        System.Data.DataSet SelectRegisterDepartmentByInputCode(string InputCode);

        /// <summary>
        /// 用于查询药剂科科室
        /// </summary>
        /// <param name="input">input</param>
        /// <returns>返回数据集</returns>
        System.Data.DataSet SelectDrugStoreDepts(string input);
        /// <summary>
        /// 得到药剂科洗掉药房，供药中心的药剂科室列表
        /// </summary>
        /// <returns></returns>
        System.Data.DataSet SelectOutStorageDept();

        /// <summary>
        /// Returns the pharmacy departments linked to the given department id.
        /// </summary>
        DataSet SelectPharmacyDeptsByDeptId(string deptId);

        /// <summary>
        /// Returns the drug-store department data for the given department id.
        /// </summary>
        DataSet SelectDrugStoreDeptByDeptId(string deptId);

        /// <summary>
        /// Returns the main department records.
        /// </summary>
        DataSet SelectDeptMain();

        /// <summary>
        /// Deletes the main department record with the given id; returns whether it succeeded.
        /// </summary>
        bool DeleteDeptMain(string deptId);
        /// <summary>
        /// Returns hospital ids as string pairs; duplicate keys are not possible in a Dictionary.
        /// </summary>
        Dictionary<string, string> SelectHosIdList();

        /// <summary>
        /// Returns the number of hospitals.
        /// </summary>
        int SelectHosCount();

        /// <summary>
        /// Returns departments filtered by the values set on the given model.
        /// </summary>
        DataSet SelectDeptAll(Department model);

        /// <summary>
        /// Returns the storage departments for the given department id.
        /// </summary>
        DataSet SelectStorageDepts(string deptId);
    }
}
