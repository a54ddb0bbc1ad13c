// Stand-in for Microsoft SQL Server (not the real server): speaks the part of the TDS protocol
// that System.Data.SqlClient uses and hands the SQL to Engine (SQLite).
// Usage: mono SqlServer.exe <port> <schema file>; listens on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            Engine engine = new Engine();
            engine.Load(File.ReadAllText(args[1]));
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(new Session(client, engine).Serve) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>Builds the tokens of a reply; integers are little-endian as TDS wants.</summary>
    class Writer
    {
        public readonly MemoryStream Stream = new MemoryStream();

        public Writer Byte(int value) { Stream.WriteByte((byte)value); return this; }
        public Writer Bytes(byte[] value) { Stream.Write(value, 0, value.Length); return this; }
        public Writer UShort(int value) { return Bytes(BitConverter.GetBytes((ushort)value)); }
        public Writer Int(long value) { return Bytes(BitConverter.GetBytes((int)value)); }
        public Writer Long(long value) { return Bytes(BitConverter.GetBytes(value)); }
        public Writer BVarChar(string value) { Byte(value.Length); return Bytes(Encoding.Unicode.GetBytes(value)); }
        public Writer USVarChar(string value) { UShort(value.Length); return Bytes(Encoding.Unicode.GetBytes(value)); }

        /// <summary>A token whose body starts with its length (USHORT).</summary>
        public Writer Sized(int token, Action<Writer> body)
        {
            Writer inner = new Writer();
            body(inner);
            return Byte(token).UShort((int)inner.Stream.Length).Bytes(inner.Stream.ToArray());
        }

        /// <summary>A DONE, DONEPROC or DONEINPROC token.</summary>
        public Writer Done(int token, int status, int command, long count)
        {
            return Byte(token).UShort(status).UShort(command).Long(count);
        }

        public Writer Plp(byte[] value)
        {
            if (value == null) return Long(-1);
            Long(value.Length);
            if (value.Length > 0) Int(value.Length).Bytes(value);
            return Int(0);
        }
    }

    class Session
    {
        const int PacketSize = 4096;
        const int DoneMore = 0x01, DoneError = 0x02;
        static int sessions;

        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly Engine engine;
        readonly int id = Interlocked.Increment(ref sessions);
        bool inTransaction;

        public Session(TcpClient client, Engine engine)
        {
            this.client = client;
            this.engine = engine;
            stream = client.GetStream();
        }

        public void Serve()
        {
            try
            {
                byte[] payload;
                int status;
                int type;
                while ((type = read(out payload, out status)) >= 0)
                {
                    if ((status & 0x18) != 0)
                    {
                        endTransaction(false); // the pool resets the connection
                    }
                    BinaryReader reader = new BinaryReader(new MemoryStream(payload), Encoding.Unicode);
                    switch (type)
                    {
                        case 0x12: preLogin(); break;
                        case 0x10: login(); break;
                        case 0x01: skipHeaders(reader); batch(Encoding.Unicode.GetString(reader.ReadBytes(payload.Length))); break;
                        case 0x03: skipHeaders(reader); rpc(reader); break;
                        case 0x0E: skipHeaders(reader); transaction(reader); break;
                        case 0x06: send(new Writer().Done(0xFD, 0x20, 0, 0)); break;
                    }
                }
            }
            catch (Exception)
            {
                // the client went away, or sent what this stand-in cannot read: only this session ends
            }
            finally
            {
                endTransaction(false);
                client.Close();
            }
        }

        int read(out byte[] payload, out int status)
        {
            MemoryStream message = new MemoryStream();
            int type = -1;
            status = 0;
            do
            {
                byte[] header = readExactly(8);
                if (header == null)
                {
                    payload = null;
                    return -1;
                }
                type = header[0];
                status = header[1] | (status & 0x18);
                int length = (header[2] << 8) | header[3];
                byte[] body = readExactly(length - 8);
                message.Write(body, 0, body.Length);
            } while ((status & 0x01) == 0);
            payload = message.ToArray();
            return type;
        }

        byte[] readExactly(int count)
        {
            byte[] buffer = new byte[count];
            int done = 0;
            while (done < count)
            {
                int n = stream.Read(buffer, done, count - done);
                if (n <= 0) return null;
                done += n;
            }
            return buffer;
        }

        void send(Writer reply, int type = 0x04)
        {
            byte[] data = reply.Stream.ToArray();
            int offset = 0;
            byte packet = 1;
            do
            {
                int length = Math.Min(PacketSize - 8, data.Length - offset);
                bool last = offset + length >= data.Length;
                byte[] header = { (byte)type, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packet++, 0 };
                stream.Write(header, 0, 8);
                stream.Write(data, offset, length);
                offset += length;
            } while (offset < data.Length);
            stream.Flush();
        }

        static void skipHeaders(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            reader.ReadBytes(length - 4);
        }

        void preLogin()
        {
            // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS (off), terminator
            byte[][] options = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0, 0, 0, 0 }, new byte[] { 0 } };
            Writer reply = new Writer();
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                reply.Byte(i).Byte(offset >> 8).Byte(offset).Byte(0).Byte(options[i].Length);
                offset += options[i].Length;
            }
            reply.Byte(0xFF);
            foreach (byte[] option in options) reply.Bytes(option);
            send(reply);
        }

        void login()
        {
            // Any login is accepted, because the LOGIN7 payload with its user name and password is
            // never read. SQL Server checks credentials and refuses unknown logins.
            Writer reply = new Writer();
            reply.Sized(0xE3, w => w.Byte(1).BVarChar("master").BVarChar("master"));
            reply.Sized(0xE3, w => w.Byte(7).Byte(Values.Collation.Length).Bytes(Values.Collation).Byte(0));
            // The packet size change always reports 4096, even when the client asked SQL Server
            // for another size.
            reply.Sized(0xE3, w => w.Byte(4).BVarChar(PacketSize.ToString()).BVarChar(PacketSize.ToString()));
            reply.Sized(0xAD, w => w.Byte(1).Byte(0x74).Byte(0).Byte(0).Byte(4).BVarChar("Microsoft SQL Server").Byte(16).Byte(0).Byte(0).Byte(0));
            reply.Done(0xFD, 0, 0, 0);
            send(reply);
        }

        static void error(Writer reply, string message)
        {
            // Every failure is reported as error number 50000 with state 1 and severity 16 from
            // server STANDIN. A client that checks SqlException.Number therefore never sees the
            // specific numbers SQL Server would give.
            reply.Sized(0xAA, w => w.Int(50000).Byte(1).Byte(16).USVarChar(message).BVarChar("STANDIN").BVarChar("").Int(1));
        }

        void batch(string sql)
        {
            Writer reply = new Writer();
            try
            {
                List<Result> results;
                lock (engine.Lock) results = engine.Execute(sql, new Dictionary<string, object>());
                for (int i = 0; i < results.Count; i++)
                {
                    results[i].Write(reply, 0xFD, i < results.Count - 1 ? DoneMore : 0);
                }
                if (results.Count == 0) reply.Done(0xFD, 0, 0, 0);
            }
            catch (Exception e)
            {
                reply = new Writer();
                error(reply, e.Message);
                reply.Done(0xFD, DoneError, 0, 0);
            }
            send(reply);
        }

        void rpc(BinaryReader reader)
        {
            int nameLength = reader.ReadUInt16();
            string name = nameLength == 0xFFFF ? "#" + reader.ReadUInt16() : Encoding.Unicode.GetString(reader.ReadBytes(nameLength * 2));
            reader.ReadUInt16(); // option flags
            Writer reply = new Writer();
            try
            {
                bool executeSql = name == "#10" || name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase);
                List<object> values = new List<object>();
                Dictionary<string, object> parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    string parameter = Encoding.Unicode.GetString(reader.ReadBytes(reader.ReadByte() * 2));
                    int status = reader.ReadByte();
                    values.Add(Values.Read(reader));
                    // sp_executesql's own @stmt and @params come first; fDefaultValue marks a value the client left out.
                    if (values.Count > (executeSql ? 2 : 0) && (status & 0x02) == 0) parameters[parameter] = values[values.Count - 1];
                }
                List<Result> results;
                lock (engine.Lock)
                {
                    results = executeSql ? engine.Execute((string)values[0], parameters) : engine.Call(name, parameters);
                }
                foreach (Result result in results)
                {
                    result.Write(reply, 0xFF, DoneMore);
                }
                reply.Byte(0x79).Int(0);
                reply.Done(0xFE, 0, 0, 0);
            }
            catch (Exception e)
            {
                reply = new Writer();
                error(reply, e.Message);
                reply.Done(0xFE, DoneError, 0, 0);
            }
            send(reply);
        }

        void transaction(BinaryReader reader)
        {
            int request = reader.ReadUInt16();
            byte[] descriptor = BitConverter.GetBytes((long)id);
            Writer reply = new Writer();
            if (request == 5)
            {
                if (!inTransaction)
                {
                    // A transaction here is a savepoint sent to the Engine that every session
                    // shares, not a transaction kept apart for each session as in SQL Server.
                    lock (engine.Lock) engine.Run("SAVEPOINT s" + id);
                    inTransaction = true;
                }
                reply.Sized(0xE3, w => w.Byte(8).Byte(8).Bytes(descriptor).Byte(0));
            }
            else
            {
                endTransaction(request == 7);
                reply.Sized(0xE3, w => w.Byte(request == 7 ? 9 : 10).Byte(0).Byte(8).Bytes(descriptor));
            }
            reply.Done(0xFD, 0, 0, 0);
            send(reply);
        }

        void endTransaction(bool commit)
        {
            if (!inTransaction) return;
            inTransaction = false;
            lock (engine.Lock)
            {
                try
                {
                    if (!commit) engine.Run("ROLLBACK TO s" + id);
                    engine.Run("RELEASE s" + id);
                }
                catch (Mono.Data.Sqlite.SqliteException)
                {
                    // an enclosing savepoint of another session already ended this one
                }
            }
        }
    }
}
