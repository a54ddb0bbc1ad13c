using DORDATIXModel;

namespace JALVOLOR
{
    /// <summary>
    /// 事件数据访问层接口
    /// </summary>
    public interface IEventDAL : IDAL
    {
        /// <summary>
        /// 事件模式的字典更新。
        /// </summary>
        /// <param name="eventTypeId">事件类型ID。</param>
        /// <param name="operateId">操作ID。</param>
        /// <param name="operatorId">操作员ID。</param>
        /// <param name="Ip">Ip。</param>
        /// <param name="oldValue">旧值。生成的事件映射文件。</param>
        /// <param name="dataValue">数据值。字典变更时，变更之后的属性数据的XML数据文档。</param>
        /// <param name="describe">事件描述。</param>
        /// <returns>插入成功或失败。</returns>
        bool InsertEventDict(decimal eventTypeId, decimal operateId, string operatorId, string Ip, string oldValue, string dataValue, string describe);

        /// <summary>
        /// Records a cash event for an inpatient against a bill, given by both its id and its code;
        /// returns whether the insert succeeded.
        /// </summary>
        bool InsertEventInCash(decimal patInHosId, decimal eventTypeId, decimal operateTypeId, string operatorId, decimal amount, string describe, decimal billId,
                               string billCode);
    }
}
