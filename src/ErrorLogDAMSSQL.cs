/*
 * Writes error records to the ErrLog table through its own MSSQLHelper on
 * PubConstant.ZYHISConnStr, so a log entry does not depend on any DAL connection or transaction.
 * Every exception raised during the insert is swallowed, so logging never throws back to the code
 * that reported the error.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ZYUtilTools;

namespace JALVOLOR
{
    class ErrorLogDAMSSQL : AbstractErrorLogDAL
    {
        public ErrorLogDAMSSQL()
            : base()
        { }

        /// <summary>
        /// The id, describe and moduleName arguments fill ERROR_ID, DESCRIBE and MODULE_NAME.
        /// DESCRIBE is bound as Text, so long messages such as stack traces fit.
        /// </summary>
        public override void AddErrorLog(string id, string describe, string moduleName)
        {
            String sql = "INSERT INTO [HEALTH].[HEALTH].ErrLog " +
                         "( ERROR_ID, DESCRIBE, MODULE_NAME ) " +
                         "VALUES " +
                         "( @error_id, @describe, @module_name )";
            SqlParameter[] parameters = { new SqlParameter("@error_id", SqlDbType.VarChar),
                                          new SqlParameter("@describe", SqlDbType.Text),
                                          new SqlParameter("@module_name", SqlDbType.VarChar)};
            

            parameters[0].Value = id;
            parameters[1].Value = describe;
            parameters[2].Value = moduleName;
            try
            {
                MSSQLHelper helper = new MSSQLHelper(PubConstant.ZYHISConnStr);
                helper.ExecSqlReInt(sql, parameters);
                helper.Close();
                helper.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns a fresh instance; it holds no state of its own to copy.
        /// </summary>
        public override object Clone()
        {
            return new ErrorLogDAMSSQL();
        }

        public override ZYUtilTools.HISDataObj HisDataObj
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
            }
        }
    }
}
