using System.Xml;
using System.Collections.Generic;
using ZYUtilTools;

namespace JALVOLOR
{
    /// <summary>
    /// 配置信息访问接口
    /// </summary>
    public interface IConfigDAL : IDAL
    {
        //设置和获得所使用的表名
        string TableName { set; get; }

        /// <summary>
        /// 获取配置信息
        /// </summary>
        /// <param name="name">配置名</param>
        /// <returns>配置内容</returns>
        XmlDocument SelectConfigValueByName(string name);
        
        /// <summary>
        /// 获取所有的配置信息
        /// </summary>
        /// <returns>返回所有的配置信息，封装为IDictionary</returns>
        IDictionary<string, XmlDocument> SelectAllConfigs();

        /// <summary>
        /// 添加新的配置信息
        /// </summary>
        /// <param name="name">配置名</param>
        /// <param name="document">配置信息</param>
        /// <returns>插入成功或失败</returns>
        bool InsertConfigValue(string name, XmlDocument document);

        /// <summary>
        /// 更新指定名的配置信息
        /// </summary>
        /// <param name="name">配置名</param>
        /// <param name="document">配置信息</param>
        /// <returns>更新成功或失败</returns>
        bool UpdateConfigValueByName(string name, XmlDocument document);
    }
}
