// Stand-in for Microsoft SQL Server (not the real server): reads the typed parameter values that
// System.Data.SqlClient sends and writes result sets with SQL Server's column types.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace SqlServer
{
    static class Values
    {
        static readonly DateTime epoch = new DateTime(1900, 1, 1);

        /// <summary>Reads a TYPE_INFO and the value that follows it.</summary>
        public static object Read(BinaryReader r)
        {
            int type = r.ReadByte();
            switch (type)
            {
                case 0x1F: return null;
                case 0x30: return (long)r.ReadByte();
                case 0x32: return r.ReadByte() != 0;
                case 0x34: return (long)r.ReadInt16();
                case 0x38: return (long)r.ReadInt32();
                case 0x7F: return r.ReadInt64();
                case 0x3B: return (double)r.ReadSingle();
                case 0x3E: return r.ReadDouble();
                case 0x3C: return money(r, 8);
                case 0x7A: return money(r, 4);
                case 0x3D: return dateTime(r, 8);
                case 0x3A: return dateTime(r, 4);
            }
            if (type == 0x26 || type == 0x68 || type == 0x6D || type == 0x6E || type == 0x6F || type == 0x24 || type == 0x6A || type == 0x6C)
            {
                r.ReadByte(); // max length
                int scale = 0;
                if (type == 0x6A || type == 0x6C)
                {
                    r.ReadByte();
                    scale = r.ReadByte();
                }
                int length = r.ReadByte();
                if (length == 0) return null;
                switch (type)
                {
                    case 0x26: return length == 1 ? r.ReadByte() : length == 2 ? r.ReadInt16() : length == 4 ? r.ReadInt32() : r.ReadInt64();
                    case 0x68: return r.ReadByte() != 0;
                    case 0x6D: return length == 4 ? r.ReadSingle() : r.ReadDouble();
                    case 0x6E: return money(r, length);
                    case 0x6F: return dateTime(r, length);
                    case 0x24: return new Guid(r.ReadBytes(16)).ToString();
                }
                bool positive = r.ReadByte() == 1;
                byte[] magnitude = new byte[16];
                r.ReadBytes(length - 1).CopyTo(magnitude, 0);
                return new decimal(BitConverter.ToInt32(magnitude, 0), BitConverter.ToInt32(magnitude, 4), BitConverter.ToInt32(magnitude, 8), !positive, (byte)scale);
            }
            bool character = type == 0xA7 || type == 0xAF || type == 0x23;
            bool unicode = type == 0xE7 || type == 0xEF || type == 0x63 || type == 0xF1;
            if (type == 0xA7 || type == 0xAF || type == 0xE7 || type == 0xEF || type == 0xA5 || type == 0xAD)
            {
                int maxLength = r.ReadUInt16();
                Encoding encoding = character || unicode ? encodingOf(r.ReadBytes(5), unicode) : null;
                byte[] data;
                if (maxLength == 0xFFFF)
                {
                    data = plp(r);
                }
                else
                {
                    int length = r.ReadUInt16();
                    data = length == 0xFFFF ? null : r.ReadBytes(length);
                }
                return data == null || encoding == null ? (object)data : encoding.GetString(data);
            }
            if (type == 0x23 || type == 0x63 || type == 0x22)
            {
                r.ReadInt32();
                Encoding encoding = type == 0x22 ? null : encodingOf(r.ReadBytes(5), unicode);
                int length = r.ReadInt32();
                if (length == -1) return null;
                byte[] data = r.ReadBytes(length);
                return encoding == null ? (object)data : encoding.GetString(data);
            }
            if (type == 0xF1)
            {
                if (r.ReadByte() != 0) throw new SqlError("xml schema collections are not supported");
                byte[] data = plp(r);
                return data == null ? null : Encoding.Unicode.GetString(data);
            }
            // SQL Server accepts date, time, datetime2, datetimeoffset and table-valued
            // parameters, but they are not read above and end here with an error.
            throw new SqlError("parameter type 0x" + type.ToString("X2") + " is not supported");
        }

        static Encoding encodingOf(byte[] collation, bool unicode)
        {
            if (unicode) return Encoding.Unicode;
            int lcid = BitConverter.ToInt32(collation, 0) & 0xFFFFF;
            return Encoding.GetEncoding(collation[4] != 0 ? 1252 : CultureInfo.GetCultureInfo(lcid).TextInfo.ANSICodePage);
        }

        static byte[] plp(BinaryReader r)
        {
            ulong total = r.ReadUInt64();
            if (total == ulong.MaxValue) return null;
            MemoryStream data = new MemoryStream();
            int chunk;
            while ((chunk = r.ReadInt32()) != 0)
            {
                data.Write(r.ReadBytes(chunk), 0, chunk);
            }
            return data.ToArray();
        }

        static decimal money(BinaryReader r, int length)
        {
            long value = length == 4 ? r.ReadInt32() : ((long)r.ReadInt32() << 32) | r.ReadUInt32();
            return value / 10000m;
        }

        static DateTime dateTime(BinaryReader r, int length)
        {
            if (length == 4)
            {
                int days = r.ReadUInt16();
                return epoch.AddDays(days).AddMinutes(r.ReadUInt16());
            }
            int day = r.ReadInt32();
            return epoch.AddDays(day).AddMilliseconds(Math.Round(r.ReadUInt32() * 10 / 3.0));
        }

        /// <summary>The SQL Server type of a column: from its declared type, else from its values.</summary>
        static string typeOf(string declared, Result result, int column)
        {
            string name = declared.Split('(')[0].Trim().ToUpperInvariant();
            object[] values = result.Rows.Select(row => row[column]).Where(v => v != null).ToArray();
            switch (name)
            {
                case "INT": case "INTEGER": case "MEDIUMINT":
                    // Column types come from the SQLite declared type or, when none is declared,
                    // from the values. The same INT column can therefore report int in one result
                    // and bigint in another, while SQL Server always reports the column's own
                    // type.
                    return values.All(v => { long n = Convert.ToInt64(v); return n >= int.MinValue && n <= int.MaxValue; }) ? "int" : "bigint";
                case "BIGINT": return "bigint";
                case "SMALLINT": return "smallint";
                case "TINYINT": return "tinyint";
                case "BIT": case "BOOLEAN": return "bit";
                case "DECIMAL": case "NUMERIC":
                    System.Text.RegularExpressions.Match size = System.Text.RegularExpressions.Regex.Match(declared, @"\(\s*(\d+)\s*(?:,\s*(\d+))?");
                    return size.Success ? "decimal(" + size.Groups[1].Value + "," + (size.Groups[2].Success ? size.Groups[2].Value : "0") + ")" : "decimal(18,0)";
                // money goes out as decimal(19,4) rather than SQL Server's money type, so the
                // value is the same but the reported type differs.
                case "MONEY": return "decimal(19,4)";
                case "FLOAT": case "REAL": case "DOUBLE": return "float";
                // date, smalldatetime and datetime2 columns are all sent as datetime. Clients
                // therefore get a DateTime with datetime's 1/300-second precision where SQL Server
                // would send date or datetime2.
                case "DATETIME": case "DATE": case "SMALLDATETIME": case "DATETIME2": return "datetime";
                case "IMAGE": case "VARBINARY": case "BINARY": case "BLOB": return "varbinary";
                case "": break;
                default: return "nvarchar";
            }
            if (values.Length == 0 || values.Any(v => v is string)) return "nvarchar";
            if (values.All(v => v is long || v is int)) return typeOf("INT", result, column);
            if (values.All(v => v is long || v is int || v is double)) return "float";
            if (values.All(v => v is byte[])) return "varbinary";
            if (values.All(v => v is bool)) return "bit";
            if (values.All(v => v is DateTime)) return "datetime";
            if (values.All(v => v is decimal)) return "decimal(38," + values.Max(v => (decimal.GetBits((decimal)v)[3] >> 16) & 0xFF) + ")";
            return "nvarchar";
        }

        /// <summary>Chinese_PRC_CI_AS: LCID 0x0804, case-insensitive; the client encodes varchar with its code page.</summary>
        public static readonly byte[] Collation = { 0x04, 0x08, 0x10, 0x00, 0x00 };

        /// <summary>COLMETADATA, ROWs and a DONE token, or only the DONE token of a statement without rows.</summary>
        public static void Write(this Result result, Writer w, int doneToken, int status)
        {
            if (result.Names == null)
            {
                bool counted = result.RowsAffected >= 0;
                w.Done(doneToken, status | (counted ? 0x10 : 0), 0, counted ? result.RowsAffected : 0);
                return;
            }
            string[] types = new string[result.Names.Length];
            w.Byte(0x81).UShort(types.Length);
            for (int i = 0; i < types.Length; i++)
            {
                types[i] = typeOf(result.Types[i], result, i);
                w.Int(0).UShort(0x09);
                switch (types[i])
                {
                    case "int": w.Byte(0x26).Byte(4); break;
                    case "bigint": w.Byte(0x26).Byte(8); break;
                    case "smallint": w.Byte(0x26).Byte(2); break;
                    case "tinyint": w.Byte(0x26).Byte(1); break;
                    case "bit": w.Byte(0x68).Byte(1); break;
                    case "float": w.Byte(0x6D).Byte(8); break;
                    case "datetime": w.Byte(0x6F).Byte(8); break;
                    case "varbinary": w.Byte(0xA5).UShort(0xFFFF); break;
                    case "nvarchar": w.Byte(0xE7).UShort(0xFFFF).Bytes(Collation); break;
                    default:
                        string[] size = types[i].Split('(', ',', ')');
                        w.Byte(0x6A).Byte(17).Byte(int.Parse(size[1])).Byte(size.Length > 3 ? int.Parse(size[2]) : 0);
                        break;
                }
                w.BVarChar(result.Names[i]);
            }
            foreach (object[] row in result.Rows)
            {
                w.Byte(0xD1);
                for (int i = 0; i < row.Length; i++)
                {
                    writeValue(w, types[i], row[i]);
                }
            }
            w.Done(doneToken, status | 0x10, 0xC1, result.Rows.Count);
        }

        static void writeValue(Writer w, string type, object value)
        {
            CultureInfo invariant = CultureInfo.InvariantCulture;
            if (type == "nvarchar")
            {
                string text = value == null ? null
                    : value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", invariant)
                    : value is bool ? ((bool)value ? "1" : "0")
                    : value is byte[] ? Encoding.UTF8.GetString((byte[])value)
                    : Convert.ToString(value, invariant);
                w.Plp(text == null ? null : Encoding.Unicode.GetBytes(text));
                return;
            }
            if (type == "varbinary")
            {
                w.Plp(value == null ? null : value as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(value, invariant)));
                return;
            }
            if (value == null)
            {
                w.Byte(0);
                return;
            }
            switch (type)
            {
                case "int": w.Byte(4).Int(Convert.ToInt64(value, invariant)); return;
                case "bigint": w.Byte(8).Long(Convert.ToInt64(value, invariant)); return;
                case "smallint": w.Byte(2).UShort((int)Convert.ToInt64(value, invariant)); return;
                case "tinyint": w.Byte(1).Byte((int)Convert.ToInt64(value, invariant)); return;
                case "bit":
                    string flag = Convert.ToString(value, invariant);
                    w.Byte(1).Byte(flag == "1" || flag.Equals("true", StringComparison.OrdinalIgnoreCase) ? 1 : 0);
                    return;
                case "float": w.Byte(8).Bytes(BitConverter.GetBytes(Convert.ToDouble(value, invariant))); return;
                case "datetime":
                    DateTime time = value is DateTime ? (DateTime)value : DateTime.Parse(Convert.ToString(value, invariant), invariant);
                    w.Byte(8).Int((time.Date - epoch).Days).Int((long)Math.Round(time.TimeOfDay.TotalMilliseconds * 0.3));
                    return;
            }
            int scale = int.Parse(type.Split('(', ',', ')')[2]);
            decimal number = Convert.ToDecimal(value, invariant);
            decimal magnitude = decimal.Truncate(Math.Round(Math.Abs(number) * (decimal)Math.Pow(10, scale)));
            int[] bits = decimal.GetBits(magnitude);
            w.Byte(17).Byte(number < 0 ? 0 : 1).Int(bits[0]).Int(bits[1]).Int(bits[2]).Int(0);
        }
    }
}
