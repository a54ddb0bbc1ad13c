/*
 * Provides a generic reader for dictionary tables, with the SQL assembled from a DictTableParam
 * that names the table, schema, and id, name and input-code columns. AbstractDictDALMSSQL only
 * holds that description and declares the lookup contract. AbstractDictDALIntIdMSSQL fills the
 * description in its constructors and implements lookups for tables with integer ids. Single-row
 * lookups all go through SelectSingleDictById(int, string), which fills a model from
 * GetNewModelInstance; prefix searches go through SelectDictsByInputWithThreeCols(string, string).
 * Derived classes can override either method or pass extra SQL conditions to it. Table and column
 * names are concatenated into the SQL text, so they must be valid identifiers.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using ZYUtilTools;
using DORDATIXModel;
using DORDATIXModel.DICT;


namespace JALVOLOR.DICT
{
    /// <summary>
    /// Describes one dictionary table. Every field goes straight into SQL text; only SchemaName is
    /// wrapped in brackets there.
    /// </summary>
    public class DictTableParam
    {
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName;

        /// <summary>
        /// ID列名
        /// </summary>
        public string IdColName;

        /// <summary>
        /// 名字列名
        /// </summary>
        public string NameColName;

        /// <summary>
        /// 首拼列名
        /// </summary>
        public string InputColName;

        /// <summary>
        /// 架构名
        /// </summary>
        public string SchemaName = "DICT";

        public DictTableParam(string tableName, string idColName, string nameColName, string inputColName)
        {
            this.TableName = tableName;
            this.IdColName = idColName;
            this.NameColName = nameColName;
            this.InputColName = inputColName;
        }

        /// <summary>
        /// Same as the four-argument form, except that it replaces the default "DICT" schema.
        /// </summary>
        public DictTableParam(string tableName, string idColName, string nameColName, string inputColName, 
            string schemaName) : this( tableName, idColName, nameColName, inputColName )
        {
            this.SchemaName = schemaName;
        }
    }


    public abstract class AbstractDictDALMSSQL : AbstractDALMSSQL, IDictDAL
    {
        protected DictTableParam tableData = null;
        /// <summary>
        /// When true, single-row lookups also filter on HOSPITAL_ID, provided HisDataObj is set.
        /// </summary>
        protected bool isHasHospitalId = false;

        protected AbstractDictDALMSSQL()
            : base()
        { }

        protected AbstractDictDALMSSQL(ZYUtilTools.ITransfer transfer)
            : base(transfer)
        { }

        public abstract override IDAL Clone(ZYUtilTools.ITransfer transfer);
        public abstract override object Clone();

        #region IDictDAL 成员

        /// <summary>
        /// 所用表的一些参数,要在使用前先赋值
        /// </summary>
        public DictTableParam TableData
        {
            get { return tableData; }
            set { tableData = value; }
        }


        public abstract IDict SelectSingleDictById(string id);

        public abstract IDict SelectSingleDictById(int id);

        public abstract IDict SelectSingleDictById(decimal id);

        public abstract DataSet SelectDictsByInputWithThreeCols(string input);

        public abstract DataSet SelectDictsByInput(string input);

        #endregion
    }

    public abstract class AbstractDictDALIntIdMSSQL : AbstractDictDALMSSQL
    {
        public abstract override IDAL Clone(ZYUtilTools.ITransfer transfer);
        public abstract override object Clone();

        /// <summary>
        /// 获得一个子类实例,因为有静态的需求,所以不能用this.GetType()
        /// </summary>
        /// <returns></returns>
        protected abstract AbstractDictIntId GetNewModelInstance();

        /// <summary>
        /// Fills TableData during construction, so the lookups below find it set unless it is
        /// reassigned later.
        /// </summary>
        protected AbstractDictDALIntIdMSSQL(string tableName, string idColName, string nameColName, 
            string inputColName, string schemaName)
        {

            this.TableData = new DictTableParam(tableName, idColName, nameColName, inputColName, schemaName);
        }

        protected AbstractDictDALIntIdMSSQL(ZYUtilTools.ITransfer transfer,
            string tableName, string idColName, string nameColName, string inputColName, string schemaName)
            : base(transfer)
        {
            this.TableData = new DictTableParam(tableName, idColName, nameColName, inputColName, schemaName);
        }


        /// <summary>
        /// 根据Id查询某单条数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override IDict SelectSingleDictById(string id)
        {
            // Int32.Parse throws on a null or non-numeric id rather than returning null.
            return SelectSingleDictById(Int32.Parse(id));
        }

        public override IDict SelectSingleDictById(int id)
        {
            return SelectSingleDictById(id, "");
        }


        public override IDict SelectSingleDictById(decimal id)
        {
            // Convert.ToInt32 rounds to the nearest integer, with ties going to the even number,
            // so 2.5 looks up 2 and 3.5 looks up 4.
            return SelectSingleDictById(Convert.ToInt32(id));
        }

        public override DataSet SelectDictsByInputWithThreeCols(string input)
        {
            return SelectDictsByInputWithThreeCols(input, "");
        }

        protected virtual IDict SelectSingleDictById(int id, string condition)
        {
            AbstractDictIntId model = GetNewModelInstance();

            StringBuilder  sbr = new StringBuilder();
            sbr.Append("SELECT  TOP 1 ");
            sbr.Append(this.TableData.IdColName);
            sbr.Append(",");
            sbr.Append(this.TableData.NameColName);
            // The fixed [COMM] prefix makes this a three-part name: database COMM, then the
            // schema, then the table.
            sbr.Append(" FROM [COMM].[");
            sbr.Append(this.TableData.SchemaName);
            sbr.Append("].");
            sbr.Append(this.TableData.TableName);

            sbr.Append("  WHERE ");            

            if ( this.isHasHospitalId)
            {
                // The hospital clause is added only when HisDataObj exists, so without it the
                // lookup covers rows of every hospital.
                sbr.Append(HisDataObj == null ? "" : "HOSPITAL_ID=@HOSPITAL_ID AND ");
            }

            sbr.Append(this.TableData.IdColName + "=@ID ");

            // The condition is appended verbatim after AND, so callers must pass a complete SQL
            // predicate.
            if (condition != "")
            {
                sbr.Append(" AND ");
                sbr.Append(condition);
            }

            SqlParameter[] parameters = { new SqlParameter("@ID", SqlDbType.Int),
                                          new SqlParameter("@HOSPITAL_ID", SqlDbType.VarChar) };
            parameters[0].Value = id;   
            // @HOSPITAL_ID is always sent, as "" when HisDataObj is null, even when the text does
            // not reference it.
            parameters[1].Value = HisDataObj == null ? "" : "" + this.HisDataObj.HospitalId;
            
            MSSQLHelper helper = this.getHelper();

            SqlDataReader drResult = null;
            try
            {
                drResult = helper.ExecSqlReDr(sbr.ToString(), parameters);
            }
            catch (Exception e)
            {
                this.FailTran();
                if (drResult != null && !drResult.IsClosed)
                {
                    drResult.Close();
                    drResult.Dispose();
                }
                ErrorLog.AddErrorLog("36", e, "");
                return null;
            }


            // Only the first row is read, which TOP 1 already guarantees is the only one; with no
            // row the model is discarded and null is returned.
            if (drResult.Read())
            {
                model.IdParseInt = Convert.ToInt32(drResult[this.TableData.IdColName]);
                model.Name = drResult[this.TableData.NameColName].ToString();
            }
            else
            {
                model = null;
            }

            drResult.Close();
            drResult.Dispose();
            // The reader is closed before the helper, and the helper is kept open inside a
            // transaction.
            if (!this.isTran)
            {
                helper.Close();
            }
            return model;
        }

        protected virtual DataSet SelectDictsByInputWithThreeCols(string input, string condition)
        {

            StringBuilder sbr = new StringBuilder();
            sbr.Append("SELECT ");
            sbr.Append(this.TableData.IdColName);
            sbr.Append(",");
            sbr.Append(this.TableData.NameColName);
            sbr.Append(",");
            sbr.Append(this.TableData.InputColName);
            sbr.Append(" FROM [COMM].[");
            sbr.Append(this.TableData.SchemaName);
            sbr.Append("].");
            sbr.Append(this.TableData.TableName);
            sbr.Append("  WHERE ");

            // An empty string returns every row through 1=1. A null input skips this branch and
            // binds "", so the pattern becomes '%' and matches every non-null input code.
            if (input == "")
            {
                sbr.Append("1=1");
            }
            else
            {
                sbr.Append(this.TableData.InputColName);
                sbr.Append(" LIKE @INPUT + '%'");
            }
            if (condition != "")
            {
                sbr.Append(" AND ");
                sbr.Append(condition);
            }
            sbr.Append(" ORDER BY " + this.TableData.InputColName + " ASC");

            SqlParameter[] parameters = { new SqlParameter("@INPUT", SqlDbType.VarChar) };
            parameters[0].Value = input ?? "";

            MSSQLHelper helper = this.getHelper();
            DataSet result = null;
            try
            {
                result = helper.ExecSqlReDs(sbr.ToString(), parameters);
            }
            catch (Exception e)
            {
                this.FailTran();
                ErrorLog.AddErrorLog("37", e, "");
                return null;
            }


            return result;
        }

        public override DataSet SelectDictsByInput(string input)
        {
            throw new NotImplementedException("尚未实现该类中的该方法!");
        }
    }
}
