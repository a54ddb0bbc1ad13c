using System;
using System.Collections.Generic;
using JALVOLOR.DICT;
using ZYUtilTools;

namespace JALVOLOR
{
    /// <summary>
    /// IDAL工厂接口
    /// </summary>
    public interface IDALFactory
    {
        /// <summary>
        /// 得到一个IDAL实例
        /// </summary>
        /// <typeparam name="T">IDAL类型</typeparam>
        /// <returns>一个IDAL实例</returns>
        T GetDALInstance<T>();

        /// <summary>
        /// 得到一个IDAL实例
        /// </summary>
        /// <typeparam name="T">IDAL类型</typeparam>
        /// <returns>一个IDAL实例</returns>
        T GetDALInstance<T>(ITransfer transer);
         
        /// <summary>
        /// 类存储器
        /// </summary>
        IDictionary<Type, IDAL> ClassStore { get;}

        /// <summary>
        /// 工厂方法，返回多级字典数据访问层对象
        /// </summary>
        /// <param name="dictType">字典类型。</param>
        IDictDAL GetDict(HisDictType dictType);

        /// <summary>
        /// 工厂方法，返回多级字典数据访问层对象
        /// </summary>
        /// <param name="dictType">字典类型。</param>
        /// <param name="transfer">传输器</param>
        IDictDAL GetDict(HisDictType dictType, ITransfer transfer);
    }
}
