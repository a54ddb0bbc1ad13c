/*
 * Reads and writes XML configuration values kept as text in one table of the [HEALTH].[HEALTH]
 * schema. The table is chosen by assigning TableName, for example a ConfigTableName value such as
 * "MZSK_CONFIG", which gives [HEALTH].[HEALTH].MZSK_CONFIG. Both select methods throw while
 * TableName is still empty. SelectConfigValueByName parses the VALUE of one CONFIG_NAME row into
 * an XmlDocument. SelectAllConfigs builds a name-to-document dictionary, and
 * UpdateConfigValueByName writes a document's OuterXml back over an existing row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ZYUtilTools;
using System.Xml;

namespace JALVOLOR
{
    public class ConfigDALMSSQL : AbstractDALMSSQL, IConfigDAL
    {

        /// <summary>
        ///有状态构造
        /// </summary>
        public ConfigDALMSSQL(ITransfer transfer)
            : base(transfer)
        {
        }

        /// <summary>
        /// 无状态构造
        /// </summary>
        public ConfigDALMSSQL()
            : base()
        {
        }

        /// <summary>
        /// Returns a new instance bound to the given transfer. TableName is not copied, so the
        /// clone starts empty and needs it assigned again before any select.
        /// </summary>
        public override IDAL Clone(ITransfer transfer)
        {
            ConfigDALMSSQL impl = new ConfigDALMSSQL(transfer);
            return impl;
        }

        /// <summary>
        /// Returns a new instance with no transfer. As with the other overload, TableName starts
        /// empty.
        /// </summary>
        public override object Clone()
        {
            ConfigDALMSSQL impl = new ConfigDALMSSQL();
            return impl;
        }

        /// <summary>
        /// The select methods treat "" as "not set". The value is appended directly after the
        /// schema prefix, so it must be a table name only.
        /// </summary>
        protected string tableName = "";

        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        #region IDAL Members

        /// <summary>
        /// 取得配置对应的xml(从数据库)
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public XmlDocument SelectConfigValueByName(string name)
        {
            // Only the empty string is rejected here.
            if (tableName == "")
            {
                throw new Exception("没有赋给参数获取类相应的表名!");
            }
            string sql = "SELECT VALUE FROM [HEALTH].[HEALTH]." + tableName + " WHERE CONFIG_NAME = @NAME";

            SqlParameter[] sqlparams = {
									   new SqlParameter("@NAME",SqlDbType.VarChar)
			
									   };

            sqlparams[0].Value = name;

            SqlDataReader dr = this.ExecSqlReDr(sql, sqlparams, "169");

            string strReturnValue = "";

            // A null reader gives null. That is the same result as "no row found", so callers
            // cannot tell the two cases apart.
            if (dr == null)
            {
                return null;
            }
            // Only the first matching row is used. Any further rows with the same CONFIG_NAME are
            // ignored.
            if (dr.Read())
            {

                // A NULL VALUE column becomes an empty string, and LoadXml below throws on empty
                // text.
                strReturnValue = dr["VALUE"].ToString();

                dr.Close();
            }
            else
            {
                dr.Close();
                dr.Dispose();
                return null;
            }
            XmlDocument doc = new XmlDocument();
            // Malformed XML raises XmlException from LoadXml, and it is not caught here.
            doc.LoadXml(strReturnValue);
            return doc;
        }

        /// <summary>
        /// 取得所有配置
        /// </summary>
        /// <returns></returns>
        public IDictionary<string, XmlDocument> SelectAllConfigs()
        {
            if (tableName == "")
            {
                throw new Exception("没有赋给参数获取类相应的表名!");
            }
            string sql = "SELECT CONFIG_NAME, VALUE FROM [HEALTH].[HEALTH]." + tableName;

            // The query has no filter, so it passes no parameters and reads every row of the
            // table.
            SqlDataReader dr = this.ExecSqlReDr(sql, null, "168");

            // 20 is only the starting capacity; the dictionary grows as rows are added.
            IDictionary<string, XmlDocument> temp = new Dictionary<string, XmlDocument>(20);
            if (dr == null)
            {
                // A null reader gives null rather than an empty dictionary.
                return null;
            }
            while (dr.Read())
            {
                string strReturnValue = "";
                XmlDocument xmldocument = new XmlDocument();

                strReturnValue = dr["VALUE"].ToString();
                xmldocument.LoadXml(strReturnValue);
                // Dictionary.Add throws ArgumentException if two rows share a CONFIG_NAME, and a
                // malformed VALUE throws from LoadXml. Either case ends the loop with an
                // exception.
                temp.Add(dr["CONFIG_NAME"].ToString(), xmldocument);
            }
            dr.Close();
            dr.Dispose();
            return temp;

        }

        /// <summary>
        /// 插入配置 没有必要实现
        /// </summary>
        /// <param name="name"></param>
        /// <param name="document"></param>
        /// <returns></returns>
        public bool InsertConfigValue(string name, XmlDocument document)
        {
            // Always throws, so new configuration rows cannot be created through this class.
            throw new NotImplementedException("该方法没有必要实现!");
        }

        /// <summary>
        /// 更新配置到数据库
        /// </summary>
        /// <param name="name"></param>
        /// <param name="document"></param>
        /// <returns></returns>
        public bool UpdateConfigValueByName(string name, XmlDocument document)
        {
            // Writes to the table named by TableName. Only an existing row is changed, and no row is added.
            string sql = "UPDATE [HEALTH].[HEALTH]." + tableName + " SET VALUE = @value WHERE CONFIG_NAME=@name";
            SqlParameter[] sqlparams = {
            new SqlParameter("@value",SqlDbType.VarChar),
            new SqlParameter("@name",SqlDbType.VarChar)
			
									   };

            // The whole document is stored as its OuterXml string. A null document throws here.
            sqlparams[0].Value = document.OuterXml;
            sqlparams[1].Value = name;

            bool result = this.ExecSqlReInt(sql, sqlparams, "181");

            return result;
        }

        #endregion
    }
}
