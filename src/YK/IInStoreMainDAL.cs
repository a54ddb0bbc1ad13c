using System;
using System.Data;
using System.Data.SqlClient;
using DORDATIXModel.YK;
namespace JALVOLOR.YK
{
    /// <summary>
    /// Data-access contract for goods-received bills. Implementations must also satisfy IDAL and
    /// ICloneable.
    /// </summary>
    public interface IInStoreMainDAL:IDAL,ICloneable
    {
        /// <summary>
        /// 得到所有数据
        /// </summary>
        /// <returns></returns>
        DataSet GetAllBill();

        /// <summary>
        /// 根据id取得Model
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        InStoreMainModel GetBillById(string id);

        /// <summary>
        /// 插入一条记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        bool InsterBill(InStoreMainModel model);

        /// <summary>
        /// 根据id更新一条记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        bool UpdateBill(InStoreMainModel model);

        /// <summary>
        /// 根据id删除单据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        bool DeleteBill(string id);

        /// <summary>
        /// Lists online bills for the given id.
        /// </summary>
        DataSet GetAllBillOnLIne(string id);

        //根据用户ID获取对应的配送机构编码
        string GetBuyOrgCode(string HospitalId);

        //根据配送机构取得订单号
        DataSet GetOrderIdByOrgCode(string buy_org_code);

        /// <summary>
        /// Overload of GetAllBill that filters by order status and a begin and end time. All three
        /// filters are passed as strings, so callers must supply them in whatever text form the
        /// implementation expects.
        /// </summary>
        DataSet GetAllBill(string Order_status, string BTime, string ETime);
    }
}
