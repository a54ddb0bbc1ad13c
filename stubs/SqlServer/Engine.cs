// Stand-in for Microsoft SQL Server (not the real server): runs T-SQL batches and stored
// procedures on SQLite (Mono.Data.Sqlite), one attached in-memory database per schema.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;

namespace SqlServer
{
    /// <summary>The rows of one statement, or the rows it changed.</summary>
    class Result
    {
        public string[] Names;
        public string[] Types;
        public List<object[]> Rows;
        public int RowsAffected = -1;
    }

    class SqlError : Exception
    {
        public SqlError(string message) : base(message) { }
    }

    class Procedure
    {
        public List<string> Parameters = new List<string>();
        public string Body;
    }

    class Engine
    {
        readonly SqliteConnection connection;
        readonly Dictionary<string, Procedure> procedures = new Dictionary<string, Procedure>(StringComparer.OrdinalIgnoreCase);
        public readonly object Lock = new object();
        static Engine current;

        public Engine()
        {
            current = this;
            SqliteFunction.RegisterFunction(typeof(FunGetPy));
            SqliteFunction.RegisterFunction(typeof(FunGetFullPy));
            connection = new SqliteConnection("Data Source=:memory:");
            connection.Open();
        }

        /// <summary>Runs a schema script: batches separated by GO lines.</summary>
        public void Load(string script)
        {
            foreach (string batch in System.Text.RegularExpressions.Regex.Split(script, @"^\s*GO\s*$", System.Text.RegularExpressions.RegexOptions.Multiline))
            {
                Execute(batch, new Dictionary<string, object>());
            }
        }

        public void Run(string sql)
        {
            using (SqliteCommand command = new SqliteCommand(sql, connection))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>Runs a batch; a parameter that the client did not supply is absent from values.</summary>
        public List<Result> Execute(string batch, Dictionary<string, object> values)
        {
            List<Token> tokens = TSql.Tokenize(batch);
            List<Token> words = tokens.Where(t => t.Kind != Kind.Space).Take(3).ToList();
            if (words.Count == 0)
            {
                return new List<Result>();
            }
            if (words.Count == 3 && words[0].Is("CREATE") && (words[1].Is("PROCEDURE") || words[1].Is("PROC")))
            {
                createProcedure(tokens);
                return new List<Result>();
            }
            List<Result> results = new List<Result>();
            foreach (List<Token> statement in TSql.Split(tokens))
            {
                List<Token> code = statement.Where(t => t.Kind != Kind.Space).ToList();
                // Session options such as SET NOCOUNT ON are skipped in this stub, unlike SQL
                // Server, which applies them. Counts that SQL Server would stop reporting under
                // NOCOUNT ON therefore still appear in RowsAffected.
                if (code[0].Is("SET") && !code.Any(t => t.Kind == Kind.Param))
                {
                    continue; // SET NOCOUNT ON and other session options
                }
                if (code[0].Is("CREATE") && code[1].Is("SCHEMA"))
                {
                    Run("ATTACH DATABASE ':memory:' AS " + code[2].Value);
                    continue;
                }
                if ((code[0].Is("EXEC") || code[0].Is("EXECUTE")) && code[1].IsOp("("))
                {
                    // Dynamic SQL: EXEC ('...' + @Condition + '...')
                    string expression = string.Concat(statement.SkipWhile(t => !t.IsOp("(")));
                    object text = query("SELECT " + TSql.Rewrite(TSql.Tokenize(expression)), TSql.Tokenize(expression), values).Rows[0][0];
                    results.AddRange(Execute(Convert.ToString(text), new Dictionary<string, object>()));
                    continue;
                }
                results.Add(query(TSql.Rewrite(statement), statement, values));
            }
            return results;
        }

        Result query(string sql, List<Token> statement, Dictionary<string, object> values)
        {
            using (SqliteCommand command = new SqliteCommand(sql, connection))
            {
                foreach (string name in statement.Where(t => t.Kind == Kind.Param && !t.Value.StartsWith("@@")).Select(t => t.Value).Distinct(StringComparer.OrdinalIgnoreCase))
                {
                    string key = values.Keys.FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
                    if (key == null)
                    {
                        throw new SqlError("The parameterized query expects the parameter '" + name + "', which was not supplied.");
                    }
                    command.Parameters.Add(new SqliteParameter(name, bindable(values[key])));
                }
                Result result = new Result();
                try
                {
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        if (reader.FieldCount > 0)
                        {
                            result.Names = new string[reader.FieldCount];
                            result.Types = new string[reader.FieldCount];
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                result.Names[i] = reader.GetName(i);
                                result.Types[i] = reader.GetDataTypeName(i) ?? "";
                            }
                            result.Rows = new List<object[]>();
                            while (reader.Read())
                            {
                                object[] row = new object[reader.FieldCount];
                                for (int i = 0; i < row.Length; i++)
                                {
                                    row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                                }
                                result.Rows.Add(row);
                            }
                        }
                        else
                        {
                            result.RowsAffected = reader.RecordsAffected;
                        }
                    }
                }
                catch (SqliteException e)
                {
                    throw new SqlError(e.Message + " [" + sql + "]");
                }
                return result;
            }
        }

        static object bindable(object value)
        {
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            }
            if (value is bool)
            {
                return (bool)value ? 1L : 0L;
            }
            if (value is decimal)
            {
                decimal d = (decimal)value;
                // A decimal with a fractional part is bound as a double here, unlike SQL Server,
                // which keeps decimals exact; 0.1m, for example, becomes the nearest double.
                return d == decimal.Truncate(d) ? (object)(long)d : (double)d;
            }
            return value ?? DBNull.Value;
        }

        /// <summary>CREATE PROC[EDURE] name @p type [= default], ... AS [BEGIN] body [END]</summary>
        void createProcedure(List<Token> tokens)
        {
            List<Token> code = tokens.Where(t => t.Kind != Kind.Space).ToList();
            int i = 2;
            StringBuilder name = new StringBuilder();
            while (!code[i].Is("AS") && code[i].Kind != Kind.Param && !code[i].IsOp("("))
            {
                name.Append(code[i++].Value);
            }
            Procedure procedure = new Procedure();
            int depth = 0;
            for (; !(depth == 0 && code[i].Is("AS")); i++)
            {
                if (code[i].IsOp("(")) depth++;
                if (code[i].IsOp(")")) depth--;
                if (code[i].Kind == Kind.Param && depth == 0) procedure.Parameters.Add(code[i].Value);
            }
            int asIndex = tokens.IndexOf(code[i]);
            List<Token> body = tokens.Skip(asIndex + 1).ToList();
            List<Token> bodyCode = body.Where(t => t.Kind != Kind.Space).ToList();
            if (bodyCode.Count > 1 && bodyCode[0].Is("BEGIN") && bodyCode.Last().Is("END"))
            {
                body = body.Skip(body.IndexOf(bodyCode[0]) + 1).Take(body.IndexOf(bodyCode.Last()) - body.IndexOf(bodyCode[0]) - 1).ToList();
            }
            procedure.Body = string.Concat(body);
            procedures[TSql.LastName(name.ToString())] = procedure;
        }

        public List<Result> Call(string name, Dictionary<string, object> values)
        {
            Procedure procedure;
            if (!procedures.TryGetValue(TSql.LastName(name), out procedure))
            {
                throw new SqlError("Could not find stored procedure '" + name + "'.");
            }
            foreach (string parameter in procedure.Parameters)
            {
                // Every declared parameter is required here, even one with a default, unlike SQL
                // Server, which uses the default when the caller leaves the parameter out.
                if (!values.Keys.Any(k => string.Equals(k, parameter, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new SqlError("Procedure or function '" + name + "' expects parameter '" + parameter + "', which was not supplied.");
                }
            }
            return Execute(procedure.Body, values);
        }

        /// <summary>Pinyin of a text, character by character from DICT.CHARACTER_VS_PY.</summary>
        static object pinyin(object text, string column)
        {
            if (text == null || text is DBNull)
            {
                return DBNull.Value;
            }
            StringBuilder result = new StringBuilder();
            foreach (char c in text.ToString())
            {
                using (SqliteCommand command = new SqliteCommand("SELECT " + column + " FROM DICT.CHARACTER_VS_PY WHERE CHAR_NAME = @c LIMIT 1", current.connection))
                {
                    command.Parameters.Add(new SqliteParameter("@c", c.ToString()));
                    object py = command.ExecuteScalar();
                    result.Append(py == null || py is DBNull ? c.ToString() : py.ToString());
                }
            }
            return result.ToString();
        }

        [SqliteFunction(Name = "FUN_GETPY", Arguments = 1, FuncType = FunctionType.Scalar)]
        class FunGetPy : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return pinyin(args[0], "PY_FIRST");
            }
        }

        [SqliteFunction(Name = "FUN_GETFULLPY", Arguments = 1, FuncType = FunctionType.Scalar)]
        class FunGetFullPy : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return pinyin(args[0], "PY");
            }
        }
    }
}
