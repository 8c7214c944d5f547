// Stand-in for SQL Server (test and development use only): the TDS tokens and types it answers
// Mono's System.Data.SqlClient with (COLMETADATA, ROW, DONE, ERROR, ENVCHANGE, LOGINACK, ...).
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    /// <summary>
    /// A column or parameter type as TDS describes it; every value is sent in its nullable form.
    /// </summary>
    public class SqlType
    {
        public byte Id;          // INTN 0x26, BITN 0x68, DECIMALN 0x6A, FLTN 0x6D, DATETIMN 0x6F, NVARCHAR 0xE7, NCHAR 0xEF, VARCHAR 0xA7, CHAR 0xAF
        public int Size;         // bytes; -1 is (max)
        public byte Precision, Scale;

        public bool IsText { get { return Id == 0xE7 || Id == 0xEF || Id == 0xA7 || Id == 0xAF; } }
        /// <summary>
        /// Latin1 differs on characters 0x80 to 0x9F from code page 1252, which SQL Server uses for
        /// CP1 collations.
        /// </summary>
        public Encoding Encoding { get { return Id == 0xA7 || Id == 0xAF ? Encoding.Latin1 : Encoding.Unicode; } }

        static SqlType Int(int size) { return new SqlType { Id = 0x26, Size = size }; }
        /// <summary>
        /// DECIMALN always has length 17 here, while SQL Server sends 5, 9, 13 or 17 depending on
        /// the precision.
        /// </summary>
        public static SqlType Dec(int p, int s) { return new SqlType { Id = 0x6A, Size = 17, Precision = (byte)p, Scale = (byte)s }; }
        public static SqlType Str(int bytes) { return new SqlType { Id = 0xE7, Size = bytes > 8000 ? -1 : bytes }; }
        static SqlType Text(byte id, int chars, int width) { return chars < 0 || chars * width > 8000 ? new SqlType { Id = id == 0xAF ? (byte)0xA7 : id == 0xEF ? (byte)0xE7 : id, Size = -1 } : new SqlType { Id = id, Size = chars * width }; }

        /// <summary>Maps a declared (SQLite or T-SQL) type name such as nvarchar(100) or decimal(10,2).</summary>
        public static SqlType Parse(string decl)
        {
            if (decl == null) return null;
            var m = Regex.Match(decl.Trim().ToLowerInvariant(), @"^[\[""]?(\w+)[\]""]?\s*(?:\(\s*(max|-?\d+)\s*(?:,\s*(\d+)\s*)?\))?");
            if (!m.Success) return null;
            var a = m.Groups[2].Success ? (m.Groups[2].Value == "max" ? -1 : int.Parse(m.Groups[2].Value)) : 0;
            var b = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 0;
            switch (m.Groups[1].Value)
            {
                case "int": case "integer": return Int(4);
                case "smallint": return Int(2);
                case "tinyint": return Int(1);
                case "bigint": return Int(8);
                case "bit": return new SqlType { Id = 0x68, Size = 1 };
                case "decimal": case "numeric": return Dec(m.Groups[2].Success ? a : 18, b);
                // money and smallmoney go as decimal here, not as SQL Server's MONEYN.
                case "money": return Dec(19, 4);
                case "smallmoney": return Dec(10, 4);
                // real goes as an 8-byte float here, where SQL Server sends 4 bytes.
                case "float": case "real": case "double": return new SqlType { Id = 0x6D, Size = 8 };
                // smalldatetime, date and datetime2 all go as 8-byte datetime, not as the types
                // SQL Server sends for them.
                case "datetime": case "smalldatetime": case "date": case "datetime2": return new SqlType { Id = 0x6F, Size = 8 };
                case "sysname": return Str(256);
                // text, ntext and xml go as nvarchar(max), and uniqueidentifier goes as 72-byte
                // nvarchar, where SQL Server sends their own TDS types.
                case "text": case "ntext": case "xml": return Str(-1);
                case "uniqueidentifier": return Str(72);
                case "sql_variant": return Str(8000);
                case "nvarchar": return Text(0xE7, m.Groups[2].Success ? a : 1, 2);
                case "nchar": return Text(0xEF, m.Groups[2].Success ? a : 1, 2);
                case "varchar": return Text(0xA7, m.Groups[2].Success ? a : 1, 1);
                case "char": return Text(0xAF, m.Groups[2].Success ? a : 1, 1);
            }
            return null;
        }

        /// <summary>The type of an expression without a declared type, taken from its value.</summary>
        public static SqlType ForValue(object v)
        {
            if (v is long) return Int(8);
            if (v is double) return Dec(38, 10);
            return Str(v is string s && s.Length > 4000 ? -1 : 8000);
        }

        /// <summary>A NOT NULL int, bit, float or datetime goes as its fixed-length type, as SQL Server sends it.</summary>
        bool Fixed(bool notNull) { return notNull && (Id == 0x26 || Id == 0x68 || Id == 0x6D || Id == 0x6F); }

        public void WriteInfo(TdsWriter w, bool notNull = false)
        {
            if (Fixed(notNull))
            {
                w.Write((byte)(Id == 0x68 ? 0x32 : Id == 0x6D ? 0x3E : Id == 0x6F ? 0x3D : Size == 1 ? 0x30 : Size == 2 ? 0x34 : Size == 4 ? 0x38 : 0x7F));
                return;
            }
            w.Write(Id);
            switch (Id)
            {
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: w.Write((ushort)(Size < 0 ? 0xFFFF : Size)); w.Write(TdsWriter.Collation); break;
                case 0x6A: w.Write((byte)17); w.Write(Precision); w.Write(Scale); break;
                default: w.Write((byte)Size); break;
            }
        }

        public void WriteValue(TdsWriter w, object v, bool notNull = false)
        {
            if (Fixed(notNull))
            {
                var bytes = new TdsWriter();
                WriteValue(bytes, v ?? 0L);
                w.Write(bytes.Bytes(), 1, Size);
                return;
            }
            if (v == null || v is DBNull)
            {
                if (!IsText) w.Write((byte)0);
                else if (Size < 0) w.Write(ulong.MaxValue);
                else w.Write((ushort)0xFFFF);
                return;
            }
            switch (Id)
            {
                case 0x26:
                    var l = Convert.ToInt64(v, CultureInfo.InvariantCulture);
                    w.Write((byte)Size);
                    for (var i = 0; i < Size; i++) w.Write((byte)(l >> (8 * i)));
                    break;
                case 0x68: w.Write((byte)1); w.Write((byte)(Convert.ToDouble(v, CultureInfo.InvariantCulture) != 0 ? 1 : 0)); break;
                case 0x6D: w.Write((byte)8); w.Write(Convert.ToDouble(v, CultureInfo.InvariantCulture)); break;
                case 0x6A:
                    var d = v is double f ? (decimal)f : Convert.ToDecimal(v, CultureInfo.InvariantCulture);
                    // Math.Round rounds halves to even, so 2.5 at scale 0 gives 2, where SQL
                    // Server's conversion to decimal gives 3.
                    d = decimal.Truncate(Math.Round(d, Scale) * (decimal)Math.Pow(10, Scale));
                    var bits = decimal.GetBits(d);
                    w.Write((byte)17); w.Write((byte)(d < 0 ? 0 : 1));
                    w.Write(bits[0]); w.Write(bits[1]); w.Write(bits[2]); w.Write(0);
                    break;
                case 0x6F:
                    var t = v is DateTime dt ? dt : DateTime.Parse(v.ToString(), CultureInfo.InvariantCulture);
                    w.Write((byte)8);
                    w.Write((t.Date - new DateTime(1900, 1, 1)).Days);
                    w.Write((uint)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3));
                    break;
                default:
                    var bytes = Encoding.GetBytes(v is double g ? g.ToString(CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture));
                    if (Size < 0)
                    {
                        w.Write((ulong)bytes.Length);
                        if (bytes.Length > 0) { w.Write(bytes.Length); w.Write(bytes); }
                        w.Write(0);
                    }
                    else { w.Write((ushort)bytes.Length); w.Write(bytes); }
                    break;
            }
        }
    }

    /// <summary>
    /// Builds one response message from tokens; remembers the last DONE so that its "more" bit can
    /// be cleared when the response ends.
    /// </summary>
    public class TdsWriter : BinaryWriter
    {
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
        long lastDone = -1;

        public TdsWriter() : base(new MemoryStream(), Encoding.Unicode) { }

        public void BVar(string s) { s = s ?? ""; Write((byte)s.Length); Write(Encoding.Unicode.GetBytes(s)); }
        public void USVar(string s) { s = s ?? ""; Write((ushort)s.Length); Write(Encoding.Unicode.GetBytes(s)); }

        public void Token(byte token, Action<TdsWriter> body)
        {
            var inner = new TdsWriter();
            body(inner);
            var bytes = inner.Bytes();
            Write(token); Write((ushort)bytes.Length); Write(bytes);
        }

        public void Done(byte token, int status, int curcmd, long count)
        {
            Write(token);
            lastDone = BaseStream.Position;
            Write((ushort)(status | 0x01)); Write((ushort)curcmd); Write(count);
        }

        public void Error(int number, string message)
        {
            Token(0xAA, w =>
            {
                w.Write(number); w.Write((byte)1); w.Write((byte)16);
                w.USVar(message); w.BVar("STANDIN"); w.BVar(""); w.Write(1);
            });
        }

        public void ColMetadata(List<Column> cols)
        {
            Write((byte)0x81); Write((ushort)cols.Count);
            foreach (var c in cols)
            {
                Write(0); Write((ushort)(c.Nullable ? 1 : 0));
                c.Type.WriteInfo(this, !c.Nullable);
                BVar(c.Name);
            }
        }

        public void Row(List<Column> cols, object[] row)
        {
            Write((byte)0xD1);
            for (var i = 0; i < cols.Count; i++) cols[i].Type.WriteValue(this, row[i], !cols[i].Nullable);
        }

        /// <summary>The bytes written, with the last DONE marked final.</summary>
        public byte[] Bytes()
        {
            Flush();
            var bytes = ((MemoryStream)BaseStream).ToArray();
            if (lastDone >= 0) bytes[lastDone] &= 0xFE;
            return bytes;
        }
    }

    /// <summary>A result column: its name, type and whether it may be NULL.</summary>
    public class Column
    {
        public string Name;
        public SqlType Type;
        public bool Nullable = true;
    }
}
