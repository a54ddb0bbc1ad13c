using System.Data;

namespace JALVOLOR.BASE
{
    /// <summary>
    /// 健康档案领域表基类接口
    /// </summary>
    public interface IHealthDomainDAL : IDAL
    {       
        /// <summary>
        /// 根据父ID得到健康档案领域表
        /// </summary>
        /// <param name="prentId">父ID</param>
        /// <returns>数据集</returns>
        DataSet selectHealthDomMainByPrentId(decimal prentId);

        /// <summary>
        /// 查询健康档案领域表
        /// </summary>
        /// <param name="HrCode">编码</param>
        /// <returns>得到健康档案领域表数据集</returns>
        DataSet selectAllHealthDomMain(string HrCode);

        /// <summary>
        /// 查询健康档案弃用对象数据集
        /// </summary>
        /// <returns>返回数据集</returns>
        DataSet selectAbandonedItem();
        /// <summary>
        /// 查询是否存在某记录
        /// </summary>
        /// <param name="HrId">编码</param>
        /// <param name="TableName">表名</param>
        /// <param name="flage">标志</param>
        /// <returns></returns>
        int selectRoecordCountByHrId(string HrId, string TableName, int flage);
    }
}
