namespace JALVOLOR.DICT
{
    /// <summary>
    /// The dictionaries that IDALFactory.GetDict hands out.
    /// </summary>
    public enum HisDictType
    {
        /// <summary>
        /// 人员类型 (UserClassesDALMSSQL)
        /// </summary>
        UserClasses
    }
}
