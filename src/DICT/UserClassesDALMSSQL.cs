/*
 * Provides the SQL Server queries for the USER_CLASSES dictionary table. It passes the table name,
 * the id, name and input-code column names and the schema to AbstractDictDALIntIdMSSQL, then reads
 * them back through tableData when building SQL. The single lookup returns only active rows
 * (FLAG_INVALID = 0) as a UserClasses model. The two list queries return DataSets filtered by a
 * prefix match on the input code. Caller-supplied condition text is appended verbatim after AND,
 * and single quotes in the input code are doubled before it goes inside the LIKE literal.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using DORDATIXModel;
using ZYUtilTools;
using DORDATIXModel.DICT;

namespace JALVOLOR.DICT
{
    /// <summary>
    /// UserClassesDAL 人员类别 接口的SQLSERVER数据访问层实现
    /// </summary>
    public class UserClassesDALMSSQL : AbstractDictDALIntIdMSSQL
    {
        #region 构造函数和Clone方法

        /// <summary>
        /// 有事务构造函数
        /// </summary>
        /// <param name="transfer">上层传来的数据库控制参数</param>
        public UserClassesDALMSSQL(ITransfer transfer)
            : base(transfer, "USER_CLASSES", 
            "USER_CLASS_ID", "USER_CLASS_NAME", "INPUT_CODE", "DICT")
        { 

        }

        /// <summary>
        /// 无事务空参构造函数
        /// </summary>
        public UserClassesDALMSSQL()
            : this(null)
        {
           
        }

        /// <summary>
        /// 克隆自身的实现
        /// </summary>
        /// <param name="transfer">数据库控制参数</param>
        /// <returns>克隆接口</returns>
        public override IDAL Clone(ITransfer transfer)
        {
            return new UserClassesDALMSSQL(transfer);
        }

        /// <summary>
        /// 返回没有控制参数的自身的克隆
        /// </summary>
        /// <returns>克隆接口</returns>
        public override object Clone()
        {
            return new UserClassesDALMSSQL();
        }

        #endregion

        /// <summary>
        /// 获得新的人员类别模型的实例
        /// </summary>
        /// <returns>人员类别实例</returns>
        protected override AbstractDictIntId GetNewModelInstance()
        {
            // Returns a UserClasses typed as AbstractDictIntId; SelectSingleDictById uses it to
            // create the object it fills.
            return new UserClasses();
        }

        /// <summary>
        /// 根据ID查询单个人员类字典表
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="condition">WHERE条件</param>
        /// <returns>子类实体</returns>
        protected override IDict SelectSingleDictById(int id, string condition)
        {
            //构造人员类型实例
            AbstractDictIntId userClasses = GetNewModelInstance();

            //构造Sql
            StringBuilder str = new StringBuilder();
            // Suppose tableData holds the names given to the base constructor, and the call passes
            // id 3 with an empty condition. The text built is SELECT TOP 1
            // USER_CLASS_ID,USER_CLASS_NAME FROM [COMM].[DICT].USER_CLASSES WHERE
            // USER_CLASS_ID=@ID AND FLAG_INVALID = 0.
            str.Append("SELECT  TOP 1 ");
            str.Append(tableData.IdColName);
            str.Append(",");
            str.Append(tableData.NameColName);
            str.Append(" FROM [COMM].[");
            str.Append(tableData.SchemaName);
            str.Append("].");
            str.Append(tableData.TableName);
            str.Append("  WHERE ");
            str.Append(tableData.IdColName + "=@ID AND FLAG_INVALID = 0");
            // An empty condition adds nothing. Any other text is appended after AND exactly as
            // given, so it must be a valid SQL predicate over this table.
            if (condition != "")
            {
                str.Append(" AND ");
                str.Append(condition);
            }

            SqlParameter[] parameters = {
									new SqlParameter("@ID", SqlDbType.Int)
							};
            parameters[0].Value = id;
            MSSQLHelper helper = getHelper();
            SqlDataReader reader = null;
            try
            {
                reader = helper.ExecSqlReDr(str.ToString(), parameters);
            }
            catch (Exception ex)
            {
                // This failure path, unlike the SYSTEMS queries, also closes the helper when not
                // in a transaction before returning null.
                this.FailTran();
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                    reader.Dispose();
                }
                ErrorLog.AddErrorLog("", ex, "");
                if (!this.isTran)
                {
                    helper.Close();
                }
                return null;
            }
            // When no active row matches, the prepared instance is discarded and null is returned.
            // Only the id and name are filled, and other model fields keep their defaults.
            if (reader.Read())
            {
                userClasses.IdParseInt = Convert.ToInt32(reader[tableData.IdColName]);
                userClasses.Name = reader[tableData.NameColName].ToString();
            }
            else
            {
                userClasses = null;
            }
            reader.Close();
            reader.Dispose();
            if (!this.isTran)
            {
                helper.Close();
            }

            return userClasses;
        }


        /// <summary>
        /// 根据查询条件查询“人员类别”表，如果条件为空则查询所有“人员类别”
        /// </summary>
        /// <param name="input">查询条件</param>
        /// <returns>返回如下格式的结果集：人员类别ID、人员类别名称</returns>
        public override DataSet SelectDictsByInput(string input)
        {
            //构造Sql
            StringBuilder str = new StringBuilder();
            str.Append("SELECT ");
            str.Append(tableData.IdColName);
            str.Append(",");
            str.Append(tableData.NameColName);
            str.Append(" FROM [COMM].[");
            str.Append(tableData.SchemaName);
            str.Append("].");
            str.Append(tableData.TableName);
            // An empty input adds no WHERE clause, so every row is returned, invalid ones
            // included, since FLAG_INVALID is not checked here. Otherwise it is a prefix match:
            // input "ab" gives INPUT_CODE LIKE 'ab%', and "a'b" gives LIKE 'a''b%'.
            if (input != "")
            {
                str.Append("  WHERE ");
                // The column name INPUT_CODE is written literally here rather than read from
                // tableData.InputColName.
                str.Append("INPUT_CODE LIKE '" + (input == null ? null : input.Replace("'", "''")) + "%'");
            }

            //查询并返回
            MSSQLHelper helper = getHelper();
            DataSet ds = null;
            // The query runs through the inherited ExecSqlReDs with no parameters and an empty log
            // tag. Its result, including any null, is returned as is.
            ds = ExecSqlReDs(str.ToString(), null, "");
            return ds;
        }


        /// <summary>
        /// 根据查询条件查询“人员类别”表，如果条件为空则查询所有“人员类别”
        /// </summary>
        /// <param name="input">查询条件</param>
        /// <param name="condition">WHERE条件语句不带WHERE ORDER BY</param>
        /// <returns>如下格式的结果集类型ID，匹配码，员工类别名称</returns>
        protected override DataSet SelectDictsByInputWithThreeCols(string input, string condition)
        {
            //构造Sql
            StringBuilder str = new StringBuilder();
            str.Append("SELECT ");
            str.Append(tableData.IdColName);
            str.Append(",");
            str.Append(tableData.InputColName);
            str.Append(",");
            str.Append(tableData.NameColName);
            str.Append(" FROM [COMM].[");
            str.Append(tableData.SchemaName);
            str.Append("].");
            str.Append(tableData.TableName);
            // 1=1 keeps the WHERE valid when no input filter follows, so the optional AND
            // condition below can always be appended the same way.
            str.Append("  WHERE ");
            if (input == "")
            {
                str.Append("1=1");
            }
            else
            {
                str.Append(tableData.InputColName);
                str.Append(" LIKE '");
                // A null input takes this branch and appends nothing, so the filter becomes LIKE
                // '%', which matches every non-null input code.
                str.Append(input == null ? null : input.Replace("'", "''"));
                str.Append("%'");
            }
            
            if (condition != "")
            {
                str.Append(" AND ");
                str.Append(condition);
            }
            // Results are sorted by ORDER_NO, so the table must have that column as well as the
            // named ones.
            str.Append(" ORDER BY ORDER_NO ASC");

            //查询并返回
            MSSQLHelper helper = getHelper();
            DataSet ds = null;
            try
            {
                ds = helper.ExecSqlReDs(str.ToString());
            }
            catch (Exception ex)
            {
                FailTran();
                ErrorLog.AddErrorLog("", ex, "");
                // On failure the method calls FailTran, logs with empty tags and returns null.
                return null;
            }
            return ds;
        }
    }
}
