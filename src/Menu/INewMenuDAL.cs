using System.Data;
using DORDATIXModel.Menu;

namespace JALVOLOR.Menu
{
    /// <summary>
    /// 菜单数据访问接口
    /// </summary>
    public interface INewMenuDAL : IDAL
    {
        /// <summary>
        /// 查询菜单
        /// </summary>
        /// <returns>数据集</returns>
        DataSet SelectAllCard();

        /// <summary>
        /// 查询树菜单
        /// </summary>
        /// <returns>树菜单数据集</returns>
        DataSet SelectAllMenu();

        /// <summary>
        /// 查询菜单内容的方法
        /// </summary>
        /// <param name="id">catalog id</param>
        /// <returns>样式对象集合</returns>
        BaseValueModel SelectMenu(string id);

        /// <summary>
        /// 更改菜单
        /// </summary>
        /// <param name="model">菜单实体</param>
        /// <returns>成功或失败</returns>
        bool UpdateMenu(BaseValueModel model);

        /// <summary>
        /// 根据传入的ID删除树型结构的菜单
        /// </summary>
        /// <param name="id">菜单ID</param>
        /// <returns>成功或失败</returns>
        bool DeleteMenu(string id);

        /// <summary>
        /// 插入树型结构的菜单
        /// </summary>
        /// <param name="model">　树型结构的菜单　</param>
        /// <returns>成功或失败</returns>
        bool InsertMenu(BaseValueModel model);

        /// <summary>
        /// 查询菜单
        /// </summary>
        /// <param name="prientid">父ＩＤ１为第一级</param>
        /// <returns>第一级菜单的元素</returns>
        DataSet SelelctMenuTree(string prientid);

        /// <summary>
        /// 获取字典表中的数据
        /// </summary>
        /// <param name="classType">字典类型</param>
        /// <param name="orginrid">单位ID</param>
        /// <returns>字典表中的数据</returns>
        DataSet SelectDictByType(string classType, string orginrid);
    }
}
