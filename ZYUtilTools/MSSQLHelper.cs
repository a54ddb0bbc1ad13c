/*
 * Runs SQL Server statements over one SqlConnection and an optional SqlTransaction held in a
 * field. Every command is built by createCommand with that transaction, so after BeginTran all
 * calls share it until CommitTran or RollbackTran clears the field. Outside a transaction the
 * connection opens on demand and closes after each call. ExecSqlReInt and ExecSqlReString close it
 * themselves, ExecSqlReDr leaves closing to the reader, and the DataSet methods rely on
 * SqlDataAdapter.Fill, which opens a closed connection and closes it again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace ZYUtilTools
{
    /// <summary>
    /// SQL Server helper over one connection; every command joins the helper's open transaction.
    /// </summary>
    public class MSSQLHelper : IDisposable
    {
        private readonly SqlConnection connection;
        private SqlTransaction transaction;

        public MSSQLHelper(string connStr)
        {
            connection = new SqlConnection(connStr);
        }

        public void Open()
        {
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
        }

        public void Close()
        {
            // Dropping the reference is enough, because SqlConnection.Close rolls back a
            // transaction that is still pending.
            transaction = null;
            connection.Close();
        }

        public void Dispose()
        {
            Close();
            connection.Dispose();
        }

        public void BeginTran()
        {
            Open();
            // Open must come first, because BeginTransaction needs an open connection. A second
            // BeginTran before commit or rollback throws, since SqlConnection allows no parallel
            // transactions.
            transaction = connection.BeginTransaction();
        }

        public void CommitTran()
        {
            // This needs a prior BeginTran; with the field null it throws NullReferenceException.
            // The connection stays open afterwards until the next ExecSqlReInt or ExecSqlReString
            // closes it.
            transaction.Commit();
            transaction = null;
        }

        public void RollbackTran()
        {
            transaction.Rollback();
            transaction = null;
        }

        private SqlCommand createCommand(string sql, IEnumerable<IDataParameter> parameters)
        {
            // SqlClient rejects a command on a connection with a pending transaction unless the
            // command is given that transaction, which is why the field is passed here. Null is
            // allowed outside a transaction.
            SqlCommand command = new SqlCommand(sql, connection, transaction);
            if (parameters != null)
            {
                foreach (IDataParameter parameter in parameters)
                {
                    // Each item must be a SqlParameter, and a SqlParameter can belong to only one
                    // command's collection at a time. The callers clear the collection after
                    // running so the same objects can be reused.
                    command.Parameters.Add(parameter);
                }
            }
            return command;
        }

        /// <summary>
        /// Outside a transaction, closing the reader closes the connection.
        /// </summary>
        public SqlDataReader ExecSqlReDr(string sql, params IDataParameter[] parameters)
        {
            Open();
            SqlCommand command = createCommand(sql, parameters);
            SqlDataReader reader = command.ExecuteReader(transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default);
            command.Parameters.Clear();
            return reader;
        }

        public DataSet ExecSqlReDs(string sql, params IDataParameter[] parameters)
        {
            return ExecSqlReDs(sql, (IList<IDataParameter>)parameters);
        }

        public DataSet ExecSqlReDs(string sql, IList<IDataParameter> parameters)
        {
            return fill(createCommand(sql, parameters));
        }

        /// <summary>
        /// Outside a transaction, the connection is closed after the command.
        /// </summary>
        public int ExecSqlReInt(string sql, params IDataParameter[] parameters)
        {
            Open();
            SqlCommand command = createCommand(sql, parameters);
            try
            {
                return command.ExecuteNonQuery();
            }
            finally
            {
                command.Parameters.Clear();
                closeOutsideTran();
            }
        }

        /// <summary>
        /// The first column of the first row as text; null when there is none. Outside a
        /// transaction, the connection is closed after the command.
        /// </summary>
        public string ExecSqlReString(string sql, params IDataParameter[] parameters)
        {
            Open();
            SqlCommand command = createCommand(sql, parameters);
            try
            {
                object value = command.ExecuteScalar();
                // ExecuteScalar gives DBNull.Value for a SQL NULL in the first cell, and its
                // ToString is an empty string. So a NULL comes back as "", and only a result with
                // no rows gives null.
                return value == null ? null : value.ToString();
            }
            finally
            {
                command.Parameters.Clear();
                closeOutsideTran();
            }
        }

        private void closeOutsideTran()
        {
            if (transaction == null)
            {
                connection.Close();
            }
        }

        public DataSet ExecProc_ReDs(string procName, string[] paraNames, object[] paraValues)
        {
            SqlCommand command = createCommand(procName, null);
            command.CommandType = CommandType.StoredProcedure;
            for (int i = 0; i < paraNames.Length; i++)
            {
                // Names and values pair by index. A shorter paraValues throws
                // IndexOutOfRangeException, and extra values are ignored. A null value leaves the
                // parameter out of the call, so a SQL NULL needs DBNull.Value.
                command.Parameters.AddWithValue(paraNames[i], paraValues[i]);
            }
            return fill(command);
        }

        private static DataSet fill(SqlCommand command)
        {
            DataSet ds = new DataSet();
            new SqlDataAdapter(command).Fill(ds);
            command.Parameters.Clear();
            return ds;
        }
    }
}
