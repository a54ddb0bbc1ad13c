namespace JALVOLOR
{
    /// <summary>
    /// DAL使用的序列
    /// </summary>
    public interface ICreateSerial : IDAL
    {
        /// <summary>
        /// 获取新的序列（加锁）
        /// </summary>
        /// <param name="type">序列类型</param>
        /// <param name="otherParams">类型需要的其他参数</param>
        /// <returns>新的序列</returns>
        decimal GetNewSerial(string type,params object[] otherParams);
    }
}
