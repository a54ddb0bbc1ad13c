/*
 * Exposes application settings as static properties: the HIS connection string, system id,
 * database type and cloud flag. Each property reads ConfigurationManager.AppSettings on first use
 * and caches the value in a protected static field. A getter rereads its setting whenever the
 * field still holds its initial value. The connection string is passed through Encrypt.Decrypt
 * before it is cached.
 */
using System.Configuration;
using ZYUtilTools;

namespace JALVOLOR
{
    /// <summary>
    /// 公共方法和属性
    /// </summary>
    public class PubConstant
    {
        /// <summary>
        /// 获得配置文件中解密后的HIS数据库连接字符串
        /// </summary>
        public static string ZYHISConnStr
        {
            get
            {
                if (zyhisConnStr == "")
                {
                    zyhisConnStr = Encrypt.Decrypt(ConfigurationManager.AppSettings["HISDBStr"]);
                }
                return zyhisConnStr;
            }
        }

        /// <summary>
        /// 获得配置文件中的系统ID
        /// </summary>
        public static decimal SystemId
        {
            get
            {
                if (sysId == -1)
                {
                    // decimal.Parse throws if SystemID is missing or not a number. Nothing is
                    // cached in that case, so the next access tries again.
                    sysId = decimal.Parse(ConfigurationManager.AppSettings["SystemID"]);
                }
                return sysId;
            }
        }

        /// <summary>
        /// 获得配置文件中的数据库类型
        /// </summary>
        public static string DBType
        {
            get
            {
                if (dbType == "")
                {
                    dbType = ConfigurationManager.AppSettings["DBType"];
                }
                return dbType;
            }
        }

        /// <summary>
        /// 是否是云版本
        /// </summary>
        public static bool IsCloud
        {
            get
            {
                if (isCloudRead)
                {
                    return isCloud;
                }
                else
                {
                    // The separate isCloudRead flag lets a false result be cached too. Any value
                    // other than exactly "1", including a missing key, gives false.
                    isCloud = ConfigurationManager.AppSettings["Cloud"] == "1" ? true : false;
                    isCloudRead = true;
                    return isCloud;
                }
            }
        }

        /// <summary>
        /// HIS数据库连接字符串
        /// </summary>
        protected static string zyhisConnStr = "";

        /// <summary>
        /// 数据库类型 mssql access
        /// </summary>
        protected static string dbType = "";

        /// <summary>
        /// 是否已经读取过 isCloud 值
        /// </summary>
        protected static bool isCloudRead = false;

        /// <summary>
        /// 是否是云版本
        /// </summary>
        protected static bool isCloud = false;

        /// <summary>
        /// -1 marks the id as not yet read, so a configured SystemID of -1 is parsed again on every
        /// access.
        /// </summary>
        protected static decimal sysId = -1;

    }
}
