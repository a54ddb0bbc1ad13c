using System.Data;
using DORDATIXModel.Menu;

namespace JALVOLOR.Menu
{
    /// <summary>
    /// 菜单数据层访问接口
    /// </summary>
    public interface IMenuDAL : IDAL
    {
        /// <summary>
        /// 查询所有排好序的一级菜单
        /// </summary>
        /// <returns>与菜单数据集</returns>
        DataSet SelectAllCard();
    }
}
