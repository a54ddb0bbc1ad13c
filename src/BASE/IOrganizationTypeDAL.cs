using System.Data;

namespace JALVOLOR.BASE
{
    /// <summary>
    /// TB_BASE_OrganizationType接口
    /// </summary>
    public interface IOrganizationTypeDAL : IDAL
    {
        /// <summary>
        /// 插入某分类代码信息
        /// </summary>
        /// <param name="model">OrganizationType类model</param>
        /// <returns>插入成功或失败</returns>
        string InsertOrganizationType(DORDATIXModel.BASE.OrganizationTypeModel model);
        /// <summary>
        /// 根据key值检索某分类代码信息
        /// </summary>
        /// <param name="id">分类代码编号</param>
        /// <returns>OrganizationType类model</returns>
        DORDATIXModel.BASE.OrganizationTypeModel SelectOrganizationTypeById(string id);
        /// <summary>
        /// 修改某分类代码信息
        /// </summary>
        /// <param name="model">OrganizationType类model</param>
        /// <returns>更新成功或失败</returns>
        bool UpdateOrganizationType(DORDATIXModel.BASE.OrganizationTypeModel model);
        /// <summary>
        /// 根据分类代码编码删除某分类代码信息
        /// </summary>
        /// <param name="ogzTypeId">key值分类代码编码</param>
        /// <returns>删除成功或失败</returns>
        bool DeleteOrganizationTypeMain(string ogzTypeId);

        /// <summary>
        /// 根据分类代码编码和中文名检索某分类代码信息
        /// </summary>
        /// <param name="InputCode">分类代码编码和中文名的拼音</param>
        /// <returns>OrganizationType集对象</returns>
        DataSet SelectOrganizationTypeByInputCode(string InputCode);

        /// <summary>
        /// 根据分类代码编号查询某分类代码信息是否存在
        /// </summary>
        /// <param name="ogztypecode">分类代码编号</param>
        /// <returns>数量</returns>
        int SelectNumByCode(string ogztypecode);

        /// <summary>
        /// 按名称查询机构类型
        /// </summary>
        /// <param name="Oname">名称</param>
        /// <returns></returns>
        DataSet SelectOrganizationReDsByName(string Oname);

        /// <summary>
        /// 查询机构类型
        /// </summary>
        /// <returns></returns>
        DataSet SelectOrganizationReDs();

        /// <summary>
        /// 按编码查询机构类型
        /// </summary>
        /// <param name="OCode">编码</param>
        /// <returns></returns>
        DataSet SelectOrganizationReDsByCode(string OCode);
    }
}
