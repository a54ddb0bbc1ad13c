using System.Data;
using static ZYUtilTools.StringHelper;

namespace JALVOLOR.Chart
{
    /// <summary>
    /// 报表统计数据访问层接口
    /// </summary>
    public interface IChartDAL : IDAL
    {
        /// <summary>
        /// 获取录入人数总数
        /// </summary>
        /// <param name="strBeginDate">开始日期</param>
        /// <param name="strEndDate">结束日期</param>
        /// <param name="strLAddressCounty">县（区）</param>
        /// <param name="strLAddressStreet">街镇</param>
        /// <param name="strLAddressNeighborhood">社区</param>
        /// <returns>档案录入人数统计数据集</returns>
        DataSet GetHRecordBaseInformation(string strBeginDate, string strEndDate
            , string strLAddressCounty, string strLAddressStreet, string strLAddressNeighborhood);

        /// <summary>
        /// 获取人群分类统计情况
        /// </summary>
        /// <param name="strBeginDate">开始日期</param>
        /// <param name="strEndDate">结束日期</param>
        /// <param name="strLAddressCounty">县（区）</param>
        /// <param name="strLAddressStreet">街镇</param>
        /// <param name="strLAddressNeighborhood">社区</param>
        /// <returns>人群分类统计情况数据集</returns>
        DataSet GetHRecordBaseClass(string strBeginDate, string strEndDate
            , string strLAddressCounty, string strLAddressStreet, string strLAddressNeighborhood);

        /// <summary>
        /// 获取年龄段分类统计情况
        /// </summary>
        /// <param name="strBeginDate">开始日期</param>
        /// <param name="strEndDate">结束日期</param>
        /// <param name="strLAddressCounty">县（区）</param>
        /// <param name="strLAddressStreet">街镇</param>
        /// <param name="strLAddressNeighborhood">社区</param>
        /// <returns>年龄段分类统计情况数据集</returns>
        DataSet GetHRecordAgeClass(string strBeginDate, string strEndDate
            , string strLAddressCounty, string strLAddressStreet, string strLAddressNeighborhood);

        /// <summary>
        /// 按常住人口、流动人口统计
        /// </summary>
        /// <param name="strBeginDate">开始日期</param>
        /// <param name="strEndDate">结束日期</param>
        /// <param name="strLAddressCounty">县（区）</param>
        /// <param name="strLAddressStreet">街镇</param>
        /// <param name="strLAddressNeighborhood">社区</param>
        /// <returns>常住人口、流动人口统计数据集</returns>
        DataSet GetHRecordPopulationClass(string strBeginDate, string strEndDate
            , string strLAddressCounty, string strLAddressStreet, string strLAddressNeighborhood);

        /// <summary>
        /// 高血压情况统计
        /// </summary>
        /// <param name="strBeginDate">开始日期</param>
        /// <param name="strEndDate">结束日期</param>
        /// <param name="strLAddressCounty">县（区）</param>
        /// <param name="strLAddressStreet">街镇</param>
        /// <param name="strLAddressNeighborhood">社区</param>
        /// <returns>高血压情况统计数据集</returns>
        DataSet GetHRecordHypertension(string strBeginDate, string strEndDate
            , string strLAddressCounty, string strLAddressStreet, string strLAddressNeighborhood);

        /// <summary>
        /// 糖尿病情况统计
        /// </summary>
        /// <param name="strBeginDate">开始日期</param>
        /// <param name="strEndDate">结束日期</param>
        /// <param name="strLAddressCounty">县（区）</param>
        /// <param name="strLAddressStreet">街镇</param>
        /// <param name="strLAddressNeighborhood">社区</param>
        /// <returns>糖尿病情况统计数据集</returns>
        DataSet GetHRecordDiabetes(string strBeginDate, string strEndDate
            , string strLAddressCounty, string strLAddressStreet, string strLAddressNeighborhood);

        /// <summary>
        /// 人群分类就诊情况统计
        /// </summary>
        /// <param name="strBeginDate">开始日期</param>
        /// <param name="strEndDate">结束日期</param>
        /// <param name="strLAddressCounty">县（区）</param>
        /// <param name="strLAddressStreet">街镇</param>
        /// <param name="strLAddressNeighborhood">社区</param>
        /// <param name="strCrowdClass">年龄类型</param>
        /// <returns>人群分类就诊情况统计数据集</returns>
        DataSet GetHRecordCrowdClassVisitTimes(string strBeginDate, string strEndDate
            , string strCrowdClass, string strLAddressCounty, string strLAddressStreet, string strLAddressNeighborhood);

        /// <summary>
        /// 获取当前慢病类型病种统计
        /// </summary>
        /// <param name="strBeginDate">开始日期</param>
        /// <param name="strEndDate">结束日期</param>
        /// <param name="strLAddressCounty">县（区）</param>
        /// <param name="strLAddressStreet">街镇</param>
        /// <param name="strLAddressNeighborhood">社区</param>
        /// <param name="strChronicType">慢病类型</param>
        /// <returns>当前慢病类型病种统计数据集</returns>
        DataSet GetChronicTypeStatistics(string strBeginDate, string strEndDate
            , string strLAddressCounty, string strLAddressStreet, string strLAddressNeighborhood, string strChronicType);
        
        /// <summary>
        /// 体检信息质量合格率统计
        /// </summary>
        /// <param name="strBeginDate">开始日期</param>
        /// <param name="strEndDate">结束日期</param>
        /// <param name="strLAddressCounty">县（区）</param>
        /// <param name="strLAddressStreet">街镇</param>
        /// <param name="strLAddressNeighborhood">社区</param>
        /// <returns>体检信息质量合格率统计数据集</returns>
        DataSet GetHRecordQualifiedRate(string strBeginDate, string strEndDate
            , string strLAddressCounty, string strLAddressStreet, string strLAddressNeighborhood);
    }   
}
