using DORDATIXModel;
using System.Collections.Generic;
using ZYUtilTools;
using DORDATIXModel.DICT;

namespace JALVOLOR.DICT
{
	/// <summary>
    /// Tb_Dict_Address接口
	/// </summary>
    public interface IAddressDAL : IDAL
    {
        /// <summary>
        /// 查询地址
        /// </summary>
        /// <param name="InputCode">input</param>
        /// <returns>地址的数据集</returns>
        System.Collections.Generic.List<Address> SelectAddressListByPY(string InputCode);

        /// <summary>
        /// 插入一条地址记录。
        /// </summary>
        /// <param name="address">地址对象。</param>
        /// <returns>插入成功或失败。</returns>
        int InsertAddress(string address);
         
        /// <summary>
        /// 插入一条地址记录。
        /// </summary>
        /// <param name="address">地址对象。</param>
        /// <returns>插入成功或失败。</returns>
        bool InsertAddress(DORDATIXModel.DICT.Address address);

        /// <summary>
        /// 根据addresstext查询ID
        /// </summary>
        /// <param name="AdressText">表的一条记录</param>
        /// <returns>返回一个addressid</returns>
        int SelectAddress(string AdressText);

    }
}
