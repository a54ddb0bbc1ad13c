using System.Collections.Generic;

namespace JALVOLOR.DICT
{
    /// <summary>
    /// 拼音类
    /// </summary>
    public interface IPYUtilDAL : IDAL
    {
        /// <summary>
        /// 得到这些字符的拼音码
        /// </summary>
        /// <param name="characters">中文字符</param>
        /// <returns>拼音码</returns>
        Dictionary<string, string> GetCodeByChar(string characters);

        /// <summary>
        /// 得到一个中文的拼音码
        /// </summary>
        /// <param name="charcters">中文的拼音码</param>
        /// <returns>拼音码</returns>
        string[] GetSingleCodeByString(string charcters);
    }
}
