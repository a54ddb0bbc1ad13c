namespace JALVOLOR.COMM
{
    /// <summary>
    /// MenuListDAL接口
    /// </summary>
    public interface IMenuListDAL : IDAL
    {
        /// <summary>
        /// 根据MenuId 查询Html
        /// </summary>
        /// <param name="MenuId">MenuId</param>
        /// <param name="BaseUrl">BaseUrl</param>
        /// <param name="ItemUrl">ItemUrl</param>
        /// <returns>Html</returns>
        string SelectLeftMenuById(string MenuId, string BaseUrl, string ItemUrl);


    }
}
