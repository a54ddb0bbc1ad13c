using System.Data;

namespace JALVOLOR.BASE
{
    /// <summary>
    /// TB_BASE_Organization接口
    /// </summary>
    public interface IOrganizationDAL : IDAL
    {       
        /// <summary>
        /// 插入单位信息表数据
        /// </summary>
        /// <param name="model">model</param>
        /// <returns>单位信息表ID</returns>
        string InsertOrganization(DORDATIXModel.BASE.OrganizationModel model);

        /// <summary>
        /// 根据主键查询单个单位信息
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns></returns>
        DORDATIXModel.BASE.OrganizationModel SelectOrganizationById(string id);
        
        /// <summary>
        /// 更新单个单位信息
        /// </summary>
        /// <param name="model">model</param>
        /// <returns></returns>
        bool UpdateOrganization(DORDATIXModel.BASE.OrganizationModel model);

        /// <summary>
        /// 删除单位信息表主记录
        /// </summary>
        /// <param name="ogzId">主键</param>
        /// <returns></returns>
        bool DeleteOrganizationMain(string ogzId);

        /// <summary>
        /// 按单位名称拼音码得到单位信息数据集
        /// </summary>
        /// <param name="InputCode">拼音码</param>
        /// <returns>数据集</returns>
        DataSet SelectOrganizationByInputCode(string InputCode);
        
        /// <summary>
        /// 按单位名称拼音码和单位类型得到单位信息数据集
        /// </summary>
        /// <param name="InputCode">拼音码</param>
        /// <param name="typeid">类型</param>
        /// <returns>数据集</returns>
        DataSet SelectOrganizationByInputCode(string InputCode, string typeid);

        /// <summary>
        /// 按父ID得到单位信息数据集
        /// </summary>
        /// <param name="pid">父ID</param>
        /// <returns>数据集</returns>
        DataSet SelectOrganizationByPreId(string pid);

        /// <summary>
        /// 按ID查询单位信息数据集
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>数据集</returns>
        DataSet GetDsOrganizationById(string id);

        /// <summary>
        /// 按编号查询记录数量
        /// </summary>
        /// <param name="ogzcode">编号</param>
        /// <returns></returns>
        int SelectNumByCode(string ogzcode);

        /// <summary>
        /// 按ID查询单位名称
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns></returns>
        string SelectOrganizationNameById(string id);

        /// <summary>
        /// 按单位名称查询机构信息
        /// </summary>
        /// <param name="Oname"></param>
        /// <returns></returns>
        DataSet SelectOrganizationReDsByName(string Oname);

        /// <summary>
        /// 查询机构信息
        /// </summary>
        /// <returns></returns>
        DataSet SelectOrganizationReDs();
        /// <summary>
        /// 按编码查询机构
        /// </summary>
        /// <param name="HrID"></param>
        /// <returns></returns>
        DataSet SelectOrganizationReDsByHrCode(string HrID);
    }
}
