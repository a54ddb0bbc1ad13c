using System.Data;
using DORDATIXModel;
using DORDATIXModel.DICT;
using DORDATIXModel.Menu;

namespace JALVOLOR.DICT
{
    /// <summary>
    /// 字典类数据访问接口
    /// </summary>
    public interface IDictDAL : IDAL
    {
        /// <summary>
        /// 按主键查询指定的字典。
        /// </summary>
        /// <param name="id">字典主键。</param>
        /// <returns>字典对象。</returns>
        IDict SelectSingleDictById(string id);

        /// <summary>
        /// 按主键查询指定的字典。
        /// </summary>
        /// <param name="id">字典主键。</param>
        /// <returns>字典对象。</returns>
        IDict SelectSingleDictById(int id);

        /// <summary>
        /// 按主键查询指定的字典。
        /// </summary>
        /// <param name="id">字典主键。</param>
        /// <returns>字典对象。</returns>
        IDict SelectSingleDictById(decimal id);

        /// <summary>
        /// 按拼音码查询字典,返回3个字段
        /// </summary>
        /// <param name="input">拼音码。</param>
        /// <returns>字典表的数据集。</returns>
        DataSet SelectDictsByInputWithThreeCols(string input);

        /// <summary>
        /// 按拼音码查询字典，返回4个字段
        /// </summary>
        /// <param name="input">input</param>
        /// <returns>字典表数据集。</returns>
        DataSet SelectDictsByInput(string input);
    }
}
