/*
 * Reads and writes dictionary-style tables whose table and key/name column names are supplied by
 * the caller at run time. Identifiers are bracket-quoted by QuoteName, and row values travel as
 * SQL parameters. Each method builds its own connection from the decrypted HISDBStr app setting
 * and closes it before returning. The one exception is the reader-returning SelectEntity, which
 * leaves the connection open for the caller's reader. No state is shared between calls, so the
 * methods can be called in any order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ZYUtilTools;
using System.Configuration;
using System.Web;
namespace JALVOLOR.UserMange
{
    public class DictCommDAL
    {
        /// <summary>
        /// Splits on every dot and wraps each part in brackets, doubling any closing bracket. For
        /// example, "dbo.DICT_DEPT" becomes "[dbo].[DICT_DEPT]" and "a]b" becomes "[a]]b]".
        /// </summary>
        private static string QuoteName(string name)
        {
            string[] parts = name.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = "[" + parts[i].Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// TypeId is used both as the serial key and as the id column name, and TypeName names the
        /// name column. Returns false if any error occurs while adding parameters or executing the
        /// insert.
        /// </summary>
        public bool InsertEntity(string TypeId, string TypeName, string TableName,string DicName, string InputCode, string FullCode, string OrderNo, bool IsInvalid)
        {
            bool result = true;
            CreateSerialMSSQL cMssql = new CreateSerialMSSQL();
            // The new id comes from the serial generator keyed by TypeId, so the caller never
            // supplies an id for inserts.
            string currDicId = cMssql.GetNewSerial(TypeId).ToString();
            SqlConnection conn = new SqlConnection(Encrypt.Decrypt(ConfigurationManager.AppSettings["HISDBStr"].ToString()));
            // Opening happens outside the try, so a connection failure propagates to the caller
            // instead of producing false.
            conn.Open();
            string sql = @"insert  " + QuoteName(TableName) + " (" + QuoteName(TypeId) + "," + QuoteName(TypeName) + ",INPUT_CODE,FULL_CODE,ORDER_NO,FLAG_INVALID) values (@DicId ,@DicName,@InputCode,@FullCode,@OrderNo,@IsInvalid)";
            SqlParameter[] Param = new SqlParameter[]{
            new SqlParameter("@DicId",SqlDbType.VarChar),
            new SqlParameter("@DicName",SqlDbType.VarChar),
            new SqlParameter("@InputCode",SqlDbType.VarChar),
            new SqlParameter("@FullCode",SqlDbType.VarChar),
            new SqlParameter("@OrderNo",SqlDbType.Int),
            new SqlParameter("@IsInvalid",SqlDbType.Bit)};
            Param[0].Value = currDicId;
            Param[1].Value = DicName;
            Param[2].Value = InputCode;
            Param[3].Value = FullCode;
            Param[4].Value = OrderNo;
            Param[5].Value = IsInvalid;

            SqlCommand cmd = new SqlCommand(sql, conn);
            try
            {
                foreach (SqlParameter p in Param)
                {
                    cmd.Parameters.Add(p);
                }
                cmd.ExecuteNonQuery();
            }
            catch
            {
                result = false;
            }
            finally
            {
                // Clearing the parameters detaches them from the command before it and the
                // connection are released.
                cmd.Parameters.Clear();
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
            }
            return result;
        }


        /// <summary>
        /// Matches the row on the TypeId column and overwrites its name, codes, order and flag.
        /// Returns true even when no row matches, because the affected-row count is ignored.
        /// </summary>
        public bool UpdateEntity(string TypeId, string TypeName, string TableName, string DicId, string DicName, string InputCode, string FullCode, string OrderNo, bool IsInvalid)
        {
            bool result = true;
            SqlConnection conn = new SqlConnection(Encrypt.Decrypt(ConfigurationManager.AppSettings["HISDBStr"].ToString()));
            conn.Open();
            string sql = @"update " + QuoteName(TableName) + " set " + QuoteName(TypeName) + "=@DicName,INPUT_CODE=@InputCode,FULL_CODE=@FullCode,ORDER_NO=@OrderNo,"+
                        "FLAG_INVALID=@IsInvalid where " + QuoteName(TypeId) + "=@DicId";

            SqlParameter[] Param = new SqlParameter[]{
            new SqlParameter("@DicId",SqlDbType.VarChar),
            new SqlParameter("@DicName",SqlDbType.VarChar),
            new SqlParameter("@InputCode",SqlDbType.VarChar),
            new SqlParameter("@FullCode",SqlDbType.VarChar),
            new SqlParameter("@OrderNo",SqlDbType.Int),
            new SqlParameter("@IsInvalid",SqlDbType.Bit)};
            Param[0].Value = DicId;
            Param[1].Value = DicName;
            Param[2].Value = InputCode;
            Param[3].Value = FullCode;
            Param[4].Value = OrderNo;
            Param[5].Value = IsInvalid;

            SqlCommand cmd = new SqlCommand(sql, conn);
            try
            {
                foreach (SqlParameter p in Param)
                {
                    cmd.Parameters.Add(p);
                }
                cmd.ExecuteNonQuery();
            }
            catch
            {
                result = false;
            }
            finally
            {
                cmd.Parameters.Clear();
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Rows are not removed; FLAG_INVALID is set to 1 so the row stays in the table. As with
        /// update, true is returned whether or not a row matched.
        /// </summary>
        public bool DeleteEntity(string TypeId, string TableName, string DicId)
        {
            bool result = true;
            SqlConnection conn = new SqlConnection(Encrypt.Decrypt(ConfigurationManager.AppSettings["HISDBStr"].ToString()));
            conn.Open();
            string sql = @"update " + QuoteName(TableName) + " set FLAG_INVALID=1 where " + QuoteName(TypeId) + "=@DicId";
            
            SqlParameter Param = new SqlParameter("@DicId", SqlDbType.VarChar);
            Param.Value = DicId;

            SqlCommand cmd = new SqlCommand(sql, conn);
            try
            {
                cmd.Parameters.Add(Param);
                cmd.ExecuteNonQuery();
            }
            catch
            {
                result = false;
            }
            finally
            {
                cmd.Parameters.Clear();
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
            }
            return result;
        }


        /// <summary>
        /// The caller owns the returned reader and must close it. With
        /// CommandBehavior.CloseConnection, closing the reader also closes the connection opened
        /// here.
        /// </summary>
        public SqlDataReader SelectEntity(string TypeId, string TableName, string DicId)
        {
            SqlConnection conn = new SqlConnection(Encrypt.Decrypt(ConfigurationManager.AppSettings["HISDBStr"].ToString()));
            conn.Open();
            // The name column is derived by replacing every "ID" in TypeId with "NAME". For
            // example, "DEPT_ID" becomes "DEPT_NAME".
            string sql = @"select " + QuoteName(TypeId) + "," + QuoteName(TypeId.Replace("ID", "NAME")) + ",INPUT_CODE, FULL_CODE, ORDER_NO, FLAG_INVALID"+
                " from " + QuoteName(TableName)+" where "+QuoteName(TypeId)+"=@DicId";

            SqlParameter Param = new SqlParameter("@DicId", SqlDbType.VarChar);
            Param.Value = DicId;

            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.Parameters.Add(Param);

            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Loads every row and column of the table into a DataSet. The query result lands in the
        /// set's first table.
        /// </summary>
        public DataSet SelectEntity(string TableName)
        {
            SqlConnection conn = new SqlConnection(Encrypt.Decrypt(ConfigurationManager.AppSettings["HISDBStr"].ToString()));
            conn.Open();
            string sql = @"select * from " + QuoteName(TableName);
            

            DataSet ds = new DataSet();
            SqlDataAdapter da = new SqlDataAdapter(sql, conn);
            try
            {
                // The finally block releases the adapter and connection whether or not Fill
                // succeeds, and a failure still propagates.
                da.Fill(ds);
            }
            finally
            {
                da.Dispose();
                ds.Dispose();
                conn.Close();
                conn.Dispose();
            }
            
            return ds;
        }

        /// <summary>
        /// Proposes the next order number as the current row count plus one. For example, a table
        /// with 4 rows yields 5, and an empty table yields 1.
        /// </summary>
        public int SelectEntityOrderNo(string TableName)
        {
            int currNo = 0;
            SqlConnection conn = new SqlConnection(Encrypt.Decrypt(ConfigurationManager.AppSettings["HISDBStr"].ToString()));
            conn.Open();
            string sql = @"select count(*) from " + QuoteName(TableName);


            SqlCommand rd = new SqlCommand(sql, conn);
            try
            {
                // ExecuteScalar returns the count, which is converted through its string form and
                // parsed before adding one.
                currNo = int.Parse(rd.ExecuteScalar().ToString())+1;
            }
            finally
            {
                rd.Dispose();
                conn.Close();
                conn.Dispose();
            }

            return currNo;
        }

    }
}
