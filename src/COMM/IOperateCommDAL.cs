namespace JALVOLOR.COMM
{
    /// <summary>
    /// 对model进行的一些方法操作
    /// 类有Hospitals, Department
    /// </summary>
    public interface IOperateCommDAL : IDAL
    {
        /// <summary>
        /// 删除的方法
        /// </summary>
        /// <param name="KeyName">keyname</param>
        /// <param name="TableName">tableName</param>
        /// <param name="KeyValue">keyValue</param>
        /// <returns>成功或失败</returns>
        bool DeleteInfo(string KeyName, string TableName, decimal KeyValue);
    }
}
