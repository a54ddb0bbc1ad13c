/*
 * Pairs one SQL text with its parameter array. Both are set once in the constructor and stored as
 * given; the array is not copied.
 */
using System.Data.SqlClient;

namespace ZYUtilTools
{
    /// <summary>
    /// A statement queued on a transfer.
    /// </summary>
    public interface ISqlScript
    {
        string Sql { get; }

        SqlParameter[] Parameters { get; }
    }

    public class SqlScript : ISqlScript
    {
        public SqlScript(string sql, SqlParameter[] parameters)
        {
            Sql = sql;
            Parameters = parameters;
        }

        public string Sql { get; private set; }

        public SqlParameter[] Parameters { get; private set; }
    }
}
