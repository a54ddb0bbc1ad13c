// Stand-in for Microsoft SQL Server (not the real server): splits T-SQL into statements and
// rewrites the T-SQL forms that the project's SQL uses into SQLite's dialect.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SqlServer
{
    enum Kind { Space, Word, Quoted, Text, Number, Param, Op }

    class Token
    {
        public Kind Kind;
        public string Value;

        public Token(Kind kind, string value)
        {
            Kind = kind;
            Value = value;
        }

        public bool Is(string word)
        {
            return Kind == Kind.Word && string.Equals(Value, word, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsOp(string op)
        {
            return Kind == Kind.Op && Value == op;
        }

        /// <summary>An identifier without its quotes.</summary>
        public string Name
        {
            get { return Kind == Kind.Quoted ? Value.Substring(1, Value.Length - 2) : Value; }
        }

        public override string ToString()
        {
            return Value;
        }
    }

    static class TSql
    {
        static readonly string[] twoCharOps = { "<=", ">=", "<>", "!=", "||", "!<", "!>" };

        public static List<Token> Tokenize(string sql)
        {
            List<Token> tokens = new List<Token>();
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < sql.Length && char.IsWhiteSpace(sql[i])) i++;
                    tokens.Add(new Token(Kind.Space, " "));
                }
                else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    while (i < sql.Length && sql[i] != '\n') i++;
                    tokens.Add(new Token(Kind.Space, " "));
                }
                else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
                {
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? sql.Length : end + 2;
                    tokens.Add(new Token(Kind.Space, " "));
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\''))
                {
                    if (c != '\'') i++;
                    StringBuilder text = new StringBuilder("'");
                    i++;
                    while (i < sql.Length)
                    {
                        if (sql[i] == '\'')
                        {
                            if (i + 1 < sql.Length && sql[i + 1] == '\'') { text.Append("''"); i += 2; continue; }
                            i++;
                            break;
                        }
                        text.Append(sql[i++]);
                    }
                    tokens.Add(new Token(Kind.Text, text.Append('\'').ToString()));
                }
                else if (c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : '"';
                    StringBuilder name = new StringBuilder();
                    i++;
                    while (i < sql.Length)
                    {
                        if (sql[i] == close)
                        {
                            if (i + 1 < sql.Length && sql[i + 1] == close) { name.Append(close); i += 2; continue; }
                            i++;
                            break;
                        }
                        name.Append(sql[i++]);
                    }
                    tokens.Add(new Token(Kind.Quoted, "\"" + name.ToString().Replace("\"", "\"\"") + "\""));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < sql.Length && char.IsDigit(sql[i + 1])))
                {
                    while (i < sql.Length && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                    tokens.Add(new Token(Kind.Number, sql.Substring(start, i - start)));
                }
                else if (c == '@')
                {
                    i++;
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || sql[i] == '$')) i++;
                    tokens.Add(new Token(Kind.Param, sql.Substring(start, i - start)));
                }
                else if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '#' || sql[i] == '$')) i++;
                    tokens.Add(new Token(Kind.Word, sql.Substring(start, i - start)));
                }
                else
                {
                    string two = i + 1 < sql.Length ? sql.Substring(i, 2) : "";
                    if (twoCharOps.Contains(two)) { tokens.Add(new Token(Kind.Op, two)); i += 2; }
                    else { tokens.Add(new Token(Kind.Op, c.ToString())); i++; }
                }
            }
            return tokens;
        }

        static bool IsStatementStart(Token t)
        {
            return t.Is("SELECT") || t.Is("INSERT") || t.Is("UPDATE") || t.Is("DELETE") || t.Is("EXEC") || t.Is("EXECUTE") || t.Is("SET") || t.Is("CREATE");
        }

        /// <summary>
        /// Splits a batch into statements at semicolons and where a new statement starts without one
        /// ("INSERT ... VALUES (...) SELECT @@IDENTITY").
        /// </summary>
        public static List<List<Token>> Split(List<Token> tokens)
        {
            List<List<Token>> statements = new List<List<Token>>();
            List<Token> current = new List<Token>();
            int depth = 0;
            Token previous = null;
            foreach (Token t in tokens)
            {
                if (t.IsOp("(")) depth++;
                if (t.IsOp(")")) depth--;
                bool split = false;
                if (depth == 0 && t.IsOp(";"))
                {
                    split = true;
                }
                else if (depth == 0 && previous != null && IsStatementStart(t) && !current[0].Is("CREATE"))
                {
                    Token first = current.First(x => x.Kind != Kind.Space);
                    if (t.Is("SELECT"))
                    {
                        bool insertSelect = first.Is("INSERT") && !current.Any(x => x.Is("VALUES"));
                        split = !insertSelect && !(previous.Is("UNION") || previous.Is("ALL") || previous.Is("EXCEPT") || previous.Is("INTERSECT") || previous.IsOp("("));
                    }
                    else if (t.Is("SET"))
                    {
                        split = !first.Is("UPDATE");
                    }
                    else
                    {
                        split = !(first.Is("EXEC") || first.Is("EXECUTE"));
                    }
                    if (split)
                    {
                        statements.Add(current);
                        current = new List<Token>();
                        split = false;
                    }
                }
                if (split)
                {
                    statements.Add(current);
                    current = new List<Token>();
                    previous = null;
                    continue;
                }
                if (t.Kind != Kind.Space && !(current.Count == 0 && t.Kind == Kind.Space))
                {
                    previous = t;
                }
                if (current.Count > 0 || t.Kind != Kind.Space)
                {
                    current.Add(t);
                }
            }
            statements.Add(current);
            return statements.Where(s => s.Any(t => t.Kind != Kind.Space)).ToList();
        }

        static int Next(List<Token> tokens, int i)
        {
            i++;
            while (i < tokens.Count && tokens[i].Kind == Kind.Space) i++;
            return i;
        }

        static int Previous(List<Token> tokens, int i)
        {
            i--;
            while (i >= 0 && tokens[i].Kind == Kind.Space) i--;
            return i;
        }

        static bool IsNamePart(Token t)
        {
            return t.Kind == Kind.Word || t.Kind == Kind.Quoted;
        }

        static readonly string[] hints = { "NOLOCK", "ROWLOCK", "UPDLOCK", "READPAST", "HOLDLOCK", "TABLOCK", "NOWAIT", "READUNCOMMITTED" };

        /// <summary>Rewrites one T-SQL statement into SQLite's dialect.</summary>
        public static string Rewrite(List<Token> input)
        {
            List<Token> tokens = new List<Token>(input);
            // Table hints: WITH (NOLOCK)
            for (int i = 0; i < tokens.Count; i++)
            {
                int open = Next(tokens, i);
                // SQLite takes an empty IN list; SQL Server refuses it.
                if (tokens[i].Is("IN") && open < tokens.Count && tokens[open].IsOp("(") && Next(tokens, open) < tokens.Count && tokens[Next(tokens, open)].IsOp(")"))
                {
                    throw new InvalidOperationException("Incorrect syntax near ')'.");
                }
                if (tokens[i].Is("WITH") && open < tokens.Count && tokens[open].IsOp("("))
                {
                    int hint = Next(tokens, open);
                    if (hint < tokens.Count && hints.Any(h => tokens[hint].Is(h)))
                    {
                        int close = open;
                        while (!tokens[close].IsOp(")")) close++;
                        // The whole WITH (...) hint is dropped and has no effect here, whereas SQL
                        // Server applies the locking or isolation that the hint asks for.
                        tokens.RemoveRange(i, close - i + 1);
                    }
                }
            }
            // Multi-part names: the database part is dropped, and so is the schema dbo.
            for (int i = 0; i < tokens.Count; i++)
            {
                if (!(IsNamePart(tokens[i]) || tokens[i].IsOp(".")) || (i > 0 && (IsNamePart(tokens[i - 1]) || tokens[i - 1].IsOp("."))))
                {
                    continue;
                }
                List<string> parts = new List<string> { "" };
                int j = i;
                while (j < tokens.Count && (IsNamePart(tokens[j]) || tokens[j].IsOp(".")))
                {
                    if (tokens[j].IsOp(".")) parts.Add("");
                    else if (parts[parts.Count - 1] == "") parts[parts.Count - 1] = tokens[j].Value;
                    else break;
                    j++;
                }
                if (parts.Count < 2 || parts.Last() == "")
                {
                    continue;
                }
                if (parts.Count > 2)
                {
                    // A database part is thrown away rather than honoured, so db.dbo.T and T reach
                    // the same table here, while SQL Server would look for T in db.
                    parts = parts.Skip(parts.Count - 2).ToList();
                }
                string schema = parts[0].Trim('"');
                if (schema == "" || schema.Equals("dbo", StringComparison.OrdinalIgnoreCase))
                {
                    parts.RemoveAt(0);
                }
                tokens.RemoveRange(i, j - i);
                tokens.Insert(i, new Token(Kind.Word, string.Join(".", parts)));
            }
            StringBuilder sql = new StringBuilder();
            List<KeyValuePair<int, string>> limits = new List<KeyValuePair<int, string>>();
            int depth = 0;
            for (int i = 0; i < tokens.Count; i++)
            {
                Token t = tokens[i];
                int next = Next(tokens, i);
                Token after = next < tokens.Count ? tokens[next] : null;
                if (t.IsOp("(")) depth++;
                if (t.IsOp(")"))
                {
                    closeLimits(limits, depth, sql);
                    depth--;
                }
                // + becomes || only when a string literal stands on one side of it. SQL Server
                // also concatenates two character columns or variables with +, which stays an
                // arithmetic + here.
                if (t.IsOp("+") && ((after != null && after.Kind == Kind.Text) || (Previous(tokens, i) >= 0 && tokens[Previous(tokens, i)].Kind == Kind.Text)))
                {
                    sql.Append("||");
                }
                else if (t.Is("GETDATE") && after != null && after.IsOp("("))
                {
                    sql.Append("datetime('now','localtime')");
                    i = Next(tokens, next);
                }
                else if (t.Is("ISNULL") && after != null && after.IsOp("("))
                {
                    sql.Append("IFNULL");
                }
                else if (t.Is("LEN") && after != null && after.IsOp("("))
                {
                    // SQL Server's LEN ignores trailing spaces but LENGTH counts them, so LEN('ab
                    // ') gives 2 in SQL Server and 3 here.
                    sql.Append("LENGTH");
                }
                else if (t.Kind == Kind.Param && t.Value.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase))
                {
                    sql.Append("last_insert_rowid()");
                }
                else if (t.Is("INSERT") && after != null && !after.Is("INTO"))
                {
                    sql.Append("INSERT INTO");
                }
                else if (t.Is("TOP") && after != null)
                {
                    // SELECT TOP n ... becomes SELECT ... LIMIT n at the end of the same query.
                    string count;
                    if (after.IsOp("("))
                    {
                        int close = next;
                        while (!tokens[close].IsOp(")")) close++;
                        count = string.Concat(tokens.Skip(next).Take(close - next + 1));
                        i = close;
                    }
                    else
                    {
                        count = after.Value;
                        i = next;
                    }
                    limits.Add(new KeyValuePair<int, string>(depth, count));
                }
                else if ((t.Is("INT") || t.Is("BIGINT")) && after != null && after.Is("IDENTITY"))
                {
                    // INT IDENTITY(1,1) PRIMARY KEY: SQLite numbers an INTEGER PRIMARY KEY itself.
                    sql.Append("INTEGER");
                    // The seed and increment inside IDENTITY(...) are skipped, so numbering
                    // follows SQLite's rowid. SQL Server would honour them: with IDENTITY(100,5),
                    // numbering starts at 100 and steps by 5.
                    int close = next;
                    while (!tokens[close].IsOp(")")) close++;
                    i = close;
                }
                else if (isTextType(t) && insideCreateTable(tokens))
                {
                    // NOCASE folds only ASCII letters. A case-insensitive SQL Server collation
                    // treats 'É' and 'é' as equal, but they still compare unequal here.
                    sql.Append(t.Value);
                    if (after != null && after.IsOp("("))
                    {
                        int close = next;
                        while (!tokens[close].IsOp(")")) close++;
                        sql.Append(string.Concat(tokens.Skip(i + 1).Take(close - i)));
                        i = close;
                    }
                    // SQL Server compares text case-insensitively.
                    sql.Append(" COLLATE NOCASE");
                }
                else
                {
                    sql.Append(t.Value);
                }
            }
            closeLimits(limits, 0, sql);
            return sql.ToString();
        }

        static void closeLimits(List<KeyValuePair<int, string>> limits, int depth, StringBuilder sql)
        {
            for (int k = limits.Count - 1; k >= 0; k--)
            {
                if (limits[k].Key >= depth)
                {
                    sql.Append(" LIMIT " + limits[k].Value + " ");
                    limits.RemoveAt(k);
                }
            }
        }

        static bool isTextType(Token t)
        {
            return t.Is("VARCHAR") || t.Is("NVARCHAR") || t.Is("CHAR") || t.Is("NCHAR") || t.Is("TEXT") || t.Is("NTEXT") || t.Is("XML");
        }

        static bool insideCreateTable(List<Token> tokens)
        {
            List<Token> words = tokens.Where(x => x.Kind == Kind.Word).Take(2).ToList();
            return words.Count == 2 && words[0].Is("CREATE") && words[1].Is("TABLE");
        }

        /// <summary>The last part of a multi-part name, without quotes.</summary>
        public static string LastName(string name)
        {
            return Tokenize(name).Where(IsNamePart).Last().Name;
        }
    }
}
