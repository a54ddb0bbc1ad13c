using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using ZYUtilTools;

namespace JALVOLOR.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in of stubs/ for the run, on the port of App.config's HISDBStr.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        readonly Process server;

        public StandIn()
        {
            string port = new SqlConnectionStringBuilder(DbTest.ConnStr).DataSource.Split(',')[1];
            server = Process.Start(new ProcessStartInfo("mono", "SqlServer.exe " + port + " Schema.sql") { WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false });
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", int.Parse(port)).Close();
                    return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            server.Kill();
        }
    }

    [CollectionDefinition("stand-in")]
    public class StandInCollection : ICollectionFixture<StandIn>
    {
    }

    /// <summary>
    /// A test against the stand-in; reads the tables behind the library for the assertions.
    /// </summary>
    [Collection("stand-in")]
    public abstract class DbTest
    {
        public static readonly string ConnStr = Encrypt.Decrypt(ConfigurationManager.AppSettings["HISDBStr"]);
        protected static readonly IDALFactory Factory = ClassBuilder.GetInstance().Factory;

        protected static object Scalar(string sql)
        {
            using (SqlConnection connection = new SqlConnection(ConnStr))
            {
                connection.Open();
                return new SqlCommand(sql, connection).ExecuteScalar();
            }
        }

        protected static int Exec(string sql)
        {
            using (SqlConnection connection = new SqlConnection(ConnStr))
            {
                connection.Open();
                return new SqlCommand(sql, connection).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Gives every string left null an empty value and every date a real one: SqlClient leaves out a
        /// parameter whose value is null, and SQL Server refuses dates before 1753.
        /// </summary>
        protected static T Filled<T>(T model)
        {
            foreach (System.Reflection.PropertyInfo property in typeof(T).GetProperties())
            {
                if (property.PropertyType == typeof(string) && property.GetValue(model) == null) property.SetValue(model, "");
                if (property.PropertyType == typeof(DateTime) && (DateTime)property.GetValue(model) == default(DateTime)) property.SetValue(model, new DateTime(2000, 1, 1));
            }
            return model;
        }

        static int unique;

        /// <summary>A value no other test uses.</summary>
        protected static string Unique(string prefix)
        {
            return prefix + Interlocked.Increment(ref unique) + "_" + DateTime.Now.Ticks % 100000;
        }
    }

    /// <summary>
    /// The caller's unit of work (the library takes it from its caller): one helper per connection string,
    /// in a transaction, and the statements queued for later.
    /// </summary>
    public class Transfer : ITransfer
    {
        public readonly Dictionary<string, MSSQLHelper> Helpers = new Dictionary<string, MSSQLHelper>();
        public readonly List<ISqlScript> Scripts = new List<ISqlScript>();

        public bool LastOperationSuccess { get; set; } = true;

        public T GetWithAddHelper<T>(string connStr)
        {
            if (!Helpers.ContainsKey(connStr))
            {
                MSSQLHelper helper = new MSSQLHelper(connStr);
                helper.BeginTran();
                Helpers[connStr] = helper;
            }
            return (T)(object)Helpers[connStr];
        }

        public void AddSqlScript(string connStr, ISqlScript sqlScript)
        {
            Scripts.Add(sqlScript);
        }

        public void End(bool commit)
        {
            foreach (MSSQLHelper helper in Helpers.Values)
            {
                if (commit) helper.CommitTran(); else helper.RollbackTran();
                helper.Close();
            }
        }
    }
}
