using System.Data;
using ZYUtilTools;
using DORDATIXModel.YK;

namespace JALVOLOR.YK
{
    /// <summary>
    /// 入库明细数据库访问层
    /// </summary>
    public interface IInStoreDetailDAL : IDAL
    {

        /// <summary>
        /// 查询所有单据
        /// </summary>
        /// <returns>所有单据</returns>
        DataSet GetAllBill();

        /// <summary>
        /// 获得单据的详细信息
        /// </summary>
        /// <param name="id">单据的ID</param>
        /// <returns>返回单据的详细信息</returns>
        InStoreDetailModel GetBillById(string id);


        /// <summary>
        /// 插入单据
        /// </summary>
        /// <param name="model">单据模式</param>
        /// <returns>是否成功</returns>
        bool InsterBill(InStoreDetailModel model);

        /// <summary>
        /// 更新单据
        /// </summary>
        /// <param name="model">单据模式</param>
        /// <returns>是否成功</returns>
        bool UpdateBill(InStoreDetailModel model);

        /// <summary>
        /// 删除单据
        /// </summary>
        /// <param name="id">单据ID</param>
        /// <returns>是否成功</returns>
        bool DeleteBill(string id);

    }
}
