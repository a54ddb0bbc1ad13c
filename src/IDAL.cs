using System;
using ZYUtilTools;

namespace JALVOLOR
{
    /// <summary>
    /// 数据库数据层接口
    /// </summary>
    public interface IDAL : ICloneable
    {
        /// <summary>
        /// 数据传输对象
        /// </summary>
        ITransfer Transfer { get; }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <param name="transfer">传输器</param>
        /// <returns>复制品</returns>
        IDAL Clone(ITransfer transfer);

        /// <summary>
        /// 传输公共对象
        /// </summary>
        HISDataObj HisDataObj { set; get; }
    }
}
