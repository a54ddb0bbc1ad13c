namespace JALVOLOR
{
    /// <summary>
    /// 配置类名
    /// </summary>
    public static class ConfigTableName
    {
        /// <summary>
        /// 门诊配置
        /// </summary>
        public static string MZSK = "MZSK_CONFIG";

        /// <summary>
        /// 药房配置
        /// </summary>
        public static string DRUG = "DRUG_CONFIG";

        /// <summary>
        /// 住院配置
        /// </summary>
        public static string IN = "ZY_CONFIG";

        /// <summary>
        /// 护士站配置
        /// </summary>
        public static string HSZ = "HSZ_CONFIG";
    }
}
