using System.Data;


namespace JALVOLOR.COMM
{
    /// <summary>
    /// 健康档案领域表基类接口
    /// </summary>
    public interface IHealthDomainDAL
    {

        /// <summary>
        /// 根据系统编码sysId 查询所有的大领域。
        /// </summary>
        /// <param name="SysId">系统编码</param>
        /// <returns>返回数据集</returns>
        DataSet SelectMainDomainBySysId(string SysId);

        /// <summary>
        /// 按父ID查询下一级的领域。
        /// </summary>
        /// <param name="ParentId">父ID</param>
        /// <returns>返回数据集</returns>
        DataSet SelectSubDomainByParentId(string ParentId);
    }
}
