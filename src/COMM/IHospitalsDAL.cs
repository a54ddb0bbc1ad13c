using System;
using System.Data;
using DORDATIXModel;

namespace JALVOLOR.COMM
{
    /// <summary>
    /// 机构数据访问层
    /// </summary>
    public interface IHospitalsDAL : IDAL
    {
        /// <summary>
        /// 插入医疗机构信息
        /// </summary>
        /// <param name="model">数据实体model</param>
        /// <returns>插入成功或失败</returns>
        bool InsertHospital(Hospitals model);

        /// <summary>
        /// 修改医疗机构信息
        /// </summary>
        /// <param name="model">数据实体model</param>
        /// <returns>修改成功或失败</returns>
        bool UpdateHospital(Hospitals model);

        /// <summary>
        /// 通过id 删除医疗机构
        /// </summary>
        /// <param name="id">医疗机构id</param>
        /// <returns>删除成功或失败</returns>
        bool DeleteHospital(string id);

        /// <summary>
        /// 查询所有的医疗机构
        /// </summary>
        /// <returns>医疗机构信息</returns>
        DataSet SelectHospital();

        /// <summary>
        /// 通过医疗机构id 查询某个医疗机构
        /// </summary>
        /// <param name="hospitalId">医疗机构id</param>
        /// <returns>数据集</returns>
        Hospitals SelectHospital(String hospitalId);

        /// <summary>
        /// 查询拼音码对应的医疗机构
        /// </summary>
        /// <param name="input">拼音码</param>
        /// <returns>返回一个df对象</returns>
        DataSet SelectHospitalByPYInput(string input);
        /// <summary>
        /// 得到对应的与本机构一样的机构数量。
        /// </summary>
        /// <param name="pBefHospitalID">前缀</param>
        /// <param name="pMinHospitalID">最小编号</param>
        /// <param name="pMaxHospitalID">最大编号</param>
        /// <returns></returns>
        int SelectHospitalCountBetweenMinMax(string pBefHospitalID, string pMinHospitalID, string pMaxHospitalID);

        /// <summary>
        /// 获取HospitalsDataSet
        /// </summary>
        /// <param name="strCondition">条件</param>
        /// <param name="intPageSize">页条数</param>
        /// <param name="intPageIndex">页号</param>
        /// <returns></returns>
        DataSet GetHospitalsDataSetByPage(string strCondition,int intPageSize,int intPageIndex);
    }
}
