using DORDATIXModel;

namespace JALVOLOR.COMM
{
    /// <summary>
    /// 工作站数据访问层
    /// </summary>
    public interface IWorkStationDAL : IDAL
    {
        /// <summary>
        /// 按id 查询某个工作站
        /// </summary>
        /// <param name="id">工作站id</param>
        /// <returns>数据集</returns>
        WorkStation SelectWorkStationById(int id);

        /// <summary>
        /// 按Ip查询工作站
        /// </summary>
        /// <param name="ip">工作站的Ip</param>
        /// <returns>数据集</returns>
        WorkStation SelectWorkStationByIp(string ip);

    }
}
