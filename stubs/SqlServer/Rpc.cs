// Stand-in for SQL Server (test and development use only): reads an RPC request (sp_executesql
// or a procedure by name, with typed parameters) and answers with its results, RETURNSTATUS,
// RETURNVALUE for output parameters and DONEPROC.
using System.Globalization;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// The RPC side of a session.
    /// </summary>
    public partial class Session
    {
        public byte[] Rpc(byte[] d)
        {
            var at = BitConverter.ToInt32(d, 0);
            var length = BitConverter.ToUInt16(d, at);
            at += 2;
            string proc;
            // Only the well-known procedure id of sp_executesql is recognized, while SQL Server
            // also runs other procedures by id, such as sp_prepare and sp_execute.
            if (length == 0xFFFF) { proc = BitConverter.ToUInt16(d, at) == 10 ? "sp_executesql" : "?"; at += 2; }
            else { proc = Encoding.Unicode.GetString(d, at, length * 2); at += length * 2; }
            at += 2;
            var ps = new List<(string Name, bool Out, SqlType Type, object Value)>();
            while (at < d.Length && d[at] != 0x80 && d[at] != 0xFF) ps.Add(Param(d, ref at));

            var name = Sql.Tokenize(proc).Where(t => t.IsName).Select(t => t.Text).ToList();
            return Respond(() =>
            {
                Dictionary<string, object> result;
                if (string.Equals(name.LastOrDefault(), "sp_executesql", StringComparison.OrdinalIgnoreCase))
                {
                    result = Engine.Vars();
                    // The second parameter, the parameter declaration string, is skipped unread,
                    // so names and types are not checked against it as SQL Server checks them.
                    foreach (var p in ps.Skip(2)) result[p.Name] = p.Value;
                    // SET options set inside sp_executesql end with it, as in SQL Server (SqlClient's
                    // CommandBehavior.SchemaOnly puts SET FMTONLY ON into the statement text).
                    var (count, fmt) = (noCount, fmtOnly);
                    inProc = true;
                    Execute((string)ps[0].Value, result);
                    (noCount, fmtOnly) = (count, fmt);
                }
                else
                {
                    var named = Engine.Vars();
                    foreach (var p in ps.Where(p => p.Name != "")) named[p.Name] = p.Value;
                    result = Call(name, named, ps.Where(p => p.Name == "").Select(p => p.Value).ToList());
                }
                // RETURNSTATUS is always 0 because RETURN is ignored while a procedure runs,
                // whereas SQL Server sends the value the procedure returned.
                w.Write((byte)0x79); w.Write(0);
                for (var k = 0; k < ps.Count; k++)
                {
                    if (!ps[k].Out) continue;
                    w.Write((byte)0xAC); w.Write((ushort)k); w.BVar(ps[k].Name); w.Write((byte)1); w.Write(0); w.Write((ushort)1);
                    ps[k].Type.WriteInfo(w);
                    ps[k].Type.WriteValue(w, result.TryGetValue(ps[k].Name, out var v) ? v : ps[k].Value);
                }
            }, 0xFE);
        }

        /// <summary>One parameter: name, status, TYPE_INFO and value.</summary>
        static (string, bool, SqlType, object) Param(byte[] d, ref int at)
        {
            var name = Encoding.Unicode.GetString(d, at + 1, d[at] * 2);
            at += 1 + d[at] * 2;
            var output = (d[at++] & 1) != 0;
            var id = d[at++];
            int fixedSize = id switch { 0x30 => 1, 0x32 => 1, 0x34 => 2, 0x38 => 4, 0x7F => 8, 0x3E => 8, 0x3B => 4, 0x3D => 8, 0x3A => 4, 0x3C => 8, 0x7A => 4, 0x1F => 0, _ => -1 };
            int max = 0, len;
            byte precision = 0, scale = 0;
            var unicode = id == 0xE7 || id == 0xEF || id == 0x63;
            if (fixedSize >= 0) len = fixedSize;
            else if (id == 0x28) len = d[at++];
            else if (id == 0x29 || id == 0x2A || id == 0x2B) { scale = d[at++]; len = d[at++]; }
            else if (id == 0xE7 || id == 0xEF || id == 0xA7 || id == 0xAF || id == 0xA5 || id == 0xAD)
            {
                max = BitConverter.ToUInt16(d, at);
                at += id == 0xA5 || id == 0xAD ? 2 : 7;
                if (max == 0xFFFF)
                {
                    var total = BitConverter.ToUInt64(d, at);
                    at += 8;
                    var bytes = new MemoryStream();
                    if (total != ulong.MaxValue)
                        for (int chunk; (chunk = BitConverter.ToInt32(d, at)) != 0; at += chunk) { at += 4; bytes.Write(d, at, chunk); }
                    at += total != ulong.MaxValue ? 4 : 0;
                    return (name, output, SqlType.Str(-1), total == ulong.MaxValue ? null : Text(bytes.ToArray(), id));
                }
                len = BitConverter.ToUInt16(d, at);
                at += 2;
                if (len == 0xFFFF) return (name, output, SqlType.Str(unicode ? max : max * 2), null);
            }
            else if (id == 0x23 || id == 0x63 || id == 0x22)
            {
                at += 4 + (id == 0x22 ? 0 : 5);
                len = BitConverter.ToInt32(d, at);
                at += 4;
                if (len < 0) return (name, output, SqlType.Str(-1), null);
            }
            else
            {
                max = d[at++];
                if (id == 0x6A || id == 0x6C) { precision = d[at++]; scale = d[at++]; }
                len = d[at++];
            }
            // A date or datetime2 parameter gets the datetime type here, and types not listed
            // become nvarchar(4000), where SQL Server keeps the type the client sent.
            var type = SqlType.Parse(id switch
            {
                0x30 => "tinyint", 0x34 => "smallint", 0x38 => "int", 0x7F => "bigint",
                0x26 => max == 1 ? "tinyint" : max == 2 ? "smallint" : max == 4 ? "int" : "bigint",
                0x32 or 0x68 => "bit", 0x3E or 0x3B or 0x6D => "float", 0x3C or 0x7A or 0x6E => "money",
                0x6A or 0x6C => "decimal(" + precision + "," + scale + ")", 0x3D or 0x3A or 0x6F or 0x28 or 0x2A => "datetime",
                0xE7 or 0xEF => "nvarchar(" + max / 2 + ")", 0xA7 or 0xAF => "nvarchar(" + max + ")", _ => "nvarchar(4000)"
            });
            var v = d.AsSpan(at, len).ToArray();
            at += len;
            if (len == 0 && fixedSize != 0 && !(unicode || id == 0xA7 || id == 0xAF)) return (name, output, type, null);
            if (fixedSize == 0) return (name, output, type, null);
            object value;
            switch (id)
            {
                case 0x30: case 0x32: case 0x34: case 0x38: case 0x7F: case 0x26: case 0x68:
                    long l = 0;
                    for (var k = len - 1; k >= 0; k--) l = (l << 8) | v[k];
                    value = len < 8 && (v[len - 1] & 0x80) != 0 && id != 0x30 && len > 1 ? l - (1L << (8 * len)) : l;
                    break;
                case 0x3E: case 0x3B: case 0x6D: value = len == 4 ? BitConverter.ToSingle(v, 0) : BitConverter.ToDouble(v, 0); break;
                case 0x3C: case 0x7A: case 0x6E:
                    value = (len == 4 ? BitConverter.ToInt32(v, 0) : ((long)BitConverter.ToInt32(v, 0) << 32) | BitConverter.ToUInt32(v, 4)) / 10000m;
                    break;
                case 0x6A: case 0x6C:
                    var m = new decimal(BitConverter.ToInt32(v, 1), len > 5 ? BitConverter.ToInt32(v, 5) : 0, len > 9 ? BitConverter.ToInt32(v, 9) : 0, v[0] == 0, scale);
                    value = m;
                    break;
                case 0x3D: case 0x3A: case 0x6F:
                    value = len == 4 ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(v, 0)).AddMinutes(BitConverter.ToUInt16(v, 2))
                        : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(v, 0)).AddMilliseconds(BitConverter.ToUInt32(v, 4) / 0.3);
                    break;
                case 0x28: value = new DateTime(1, 1, 1).AddDays(v[0] | v[1] << 8 | v[2] << 16); break;
                case 0x2A:
                    long ticks = 0;
                    for (var k = len - 4; k >= 0; k--) ticks = (ticks << 8) | v[k];
                    value = new DateTime(1, 1, 1).AddDays(v[len - 3] | v[len - 2] << 8 | v[len - 1] << 16).AddTicks(ticks * (long)Math.Pow(10, 7 - scale));
                    break;
                // A uniqueidentifier value becomes a string here, where SQL Server keeps it as
                // uniqueidentifier.
                case 0x24: value = new Guid(v).ToString(); break;
                case 0xA5: case 0xAD: case 0x22: value = v; break;
                default: value = Text(v, id); break;
            }
            return (name, output, type, value);
        }

        static string Text(byte[] v, byte id)
        {
            return id == 0xE7 || id == 0xEF || id == 0x63 ? Encoding.Unicode.GetString(v) : Encoding.Latin1.GetString(v);
        }
    }
}
