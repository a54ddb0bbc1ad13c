using System.Data;
using DORDATIXModel.BASE;

namespace JALVOLOR.BASE
{
    /// <summary>
    /// TB_BASE_HServicePersonal接口
    /// </summary>
    public interface IHServicePersonalDAL : IDAL
    {
        /// <summary>
        /// 插入人员信息记录
        /// </summary>
        /// <param name="model">人员类</param>
        /// <returns>插入成功或失败</returns>
        string InsertHServicePersonal(HServicePersonalModel model);
        /// <summary>
        /// 根据key值检索人员信息
        /// </summary>
        /// <param name="id">人员编号</param>
        /// <returns>人员类</returns>
        HServicePersonalModel SelectHServicePersonalById(string id);
        /// <summary>
        /// 按区域检索人员信息
        /// </summary>
        /// <param name="ogzid">区域编号</param>
        /// <returns>人员数据集</returns>
        DataSet GetDsHSPersonsalByOGZID(string ogzid); 
        /// <summary>
        /// 修改院内人员信息
        /// </summary>
        /// <param name="model">人员类</param>
        /// <returns>更新成功或失败</returns>
        bool UpdateHServicePersonal(HServicePersonalModel model);
        /// <summary>
        /// 根据人员编码删除人员信息
        /// </summary>
        /// <param name="hspId">人员编码</param>
        /// <returns>删除成功或失败</returns>
        bool DeleteHServicePersonalMain(string hspId);
        /// <summary>
        /// 按人员编码检索人员信息
        /// </summary>
        /// <param name="id">人员编码</param>
        /// <returns>数据集</returns>
        DataSet GetDsHServicePersonalById(string id);
        /// <summary>
        /// 按人员编码检索人员数量
        /// </summary>
        /// <param name="hspcode">人员编码</param>
        /// <returns>数量</returns>
        int SelectNumByCode(string hspcode);
        /// <summary>
        /// 按拼音代码查询人员信息
        /// </summary>
        /// <param name="InputCode">人员拼音代码</param>
        /// <returns>数据集</returns>
        DataSet SelectHServicePersonalByInputCode(string InputCode);
        /// <summary>
        /// 按拼音代码、机构名称查询人员信息
        /// </summary>
        /// <param name="InputCode">人员拼音代码</param>
        /// <returns>数据集</returns>
        DataSet SelectHServicePersonalByInputCode(string InputCode, string OrganizationId);
    }
}
