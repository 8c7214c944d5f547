// Stand-in for SQL Server (test and development use only): the SQLite database behind it. The
// catalog is attached as "sys" and each user schema under its own name (dbo, Sales), so that
// sys.columns and [dbo].[Customers] run as written; the T-SQL functions the program calls are
// registered as SQLite functions.
using System.Globalization;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServerStandIn
{
    /// <summary>A failed statement, answered with an ERROR token of this number.</summary>
    public class SqlError : Exception
    {
        public int Number;
        public SqlError(int number, string message) : base(message) { Number = number; }
    }

    /// <summary>Rows and column descriptions of one statement run in SQLite.</summary>
    public class RawResult
    {
        public string[] Names, Decl;
        public bool[] NotNull;
        public List<object[]> Rows = new List<object[]>();
        public int Changes;
    }

    /// <summary>
    /// Holds the one in-memory database (all sessions take Lock) and a cache of the catalog's
    /// objects and module definitions.
    /// </summary>
    public static class Engine
    {
        public static readonly object Lock = new object();
        public static Session Current;
        public static Dictionary<long, (string Name, long Schema, string Type)> Objects = new();
        public static Dictionary<long, string> Schemas = new(), Modules = new(), Returns = new();
        static SqliteConnection conn;
        static sqlite3 db;

        const string ObjectColumns = "name sysname NOT NULL, object_id int NOT NULL, principal_id int, schema_id int NOT NULL, " +
            "parent_object_id int NOT NULL, type char(2), type_desc nvarchar(60), create_date datetime NOT NULL, " +
            "modify_date datetime NOT NULL, is_ms_shipped bit NOT NULL, is_published bit NOT NULL, is_schema_published bit NOT NULL";

        public static void Load(string script)
        {
            conn = new SqliteConnection("Data Source=:memory:");
            conn.Open();
            db = conn.Handle;
            Check(raw.sqlite3_exec(db, "ATTACH ':memory:' AS sys; ATTACH ':memory:' AS dbo; ATTACH ':memory:' AS Sales;"));
            Check(raw.sqlite3_exec(db, File.ReadAllText(script).Replace("{OBJECT_COLUMNS}", ObjectColumns)));
            foreach (var r in Run("SELECT schema_id, name FROM sys.schemas", null).Rows) Schemas[(long)r[0]] = (string)r[1];
            foreach (var r in Run("SELECT object_id, name, schema_id, type FROM sys.objects", null).Rows)
                Objects[(long)r[0]] = ((string)r[1], (long)r[2], ((string)r[3]).Trim());
            foreach (var r in Run("SELECT object_id, definition FROM sys.sql_modules", null).Rows) Modules[(long)r[0]] = (string)r[1];
            foreach (var r in Run("SELECT p.object_id, t.name, p.max_length, p.precision, p.scale FROM sys.parameters p " +
                "JOIN sys.types t ON t.user_type_id = p.user_type_id WHERE p.parameter_id = 0", null).Rows)
            {
                var name = (string)r[1];
                Returns[(long)r[0]] = name == "decimal" || name == "numeric" ? name + "(" + r[3] + "," + r[4] + ")"
                    : name.Contains("char") ? name + "(" + ((long)r[2] < 0 ? "max" : (name[0] == 'n' ? (long)r[2] / 2 : (long)r[2]).ToString()) + ")" : name;
            }

            conn.CreateFunction("db_name", () => Current?.Database ?? "master");
            conn.CreateFunction("db_name", (long? id) => (string)Scalar("SELECT name FROM sys.databases WHERE database_id = @id", ("@id", id)));
            conn.CreateFunction("db_id", () => Scalar("SELECT database_id FROM sys.databases WHERE name = @n COLLATE NOCASE", ("@n", Current?.Database)));
            // Always gives dbo in this stub, whatever the caller; SQL Server returns the caller's
            // default schema.
            conn.CreateFunction("schema_name", () => "dbo");
            conn.CreateFunction("schema_name", (long? id) => id.HasValue && Schemas.TryGetValue(id.Value, out var s) ? s : null);
            conn.CreateFunction("object_name", (long? id) => id.HasValue && Objects.TryGetValue(id.Value, out var o) ? o.Name : null);
            conn.CreateFunction("object_schema_name", (long? id) => id.HasValue && Objects.TryGetValue(id.Value, out var o) ? Schemas[o.Schema] : null);
            conn.CreateFunction("object_id", (string name) => Find(Sql.Tokenize(name ?? "").Where(t => t.IsName).Select(t => t.Text).ToList()));
            // Returns local time as text in this stub, while SQL Server's GETDATE gives a datetime
            // value. The false marks the function as not deterministic, so each call is evaluated
            // again.
            conn.CreateFunction("getdate", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), false);
            conn.CreateFunction("getutcdate", () => DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff"), false);
            // This line fixes the login name to sa, and the next line fixes the user name to dbo,
            // for every session. SQL Server instead reports the connected login and user.
            conn.CreateFunction("suser_sname", () => "sa");
            conn.CreateFunction("user_name", () => "dbo");
        }

        /// <summary>The object_id of [schema.]name (schema dbo when left out), or null.</summary>
        public static long? Find(List<string> parts, params string[] types)
        {
            if (parts.Count == 0) return null;
            var schema = parts.Count > 1 ? parts[parts.Count - 2] : "dbo";
            var name = parts[parts.Count - 1];
            foreach (var o in Objects)
                if (string.Equals(o.Value.Name, name, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(Schemas[o.Value.Schema], schema, StringComparison.OrdinalIgnoreCase) &&
                    (types.Length == 0 || types.Contains(o.Value.Type)))
                    return o.Key;
            return null;
        }

        /// <summary>Keeps sys.partitions.rows equal to the tables' row counts.</summary>
        public static void RefreshPartitions()
        {
            foreach (var o in Objects.Where(o => o.Value.Type == "U"))
            {
                var count = Scalar("SELECT COUNT(*) FROM " + Sql.Render(new List<Tok> { new Tok('q', Schemas[o.Value.Schema]), new Tok('p', "."), new Tok('q', o.Value.Name) }));
                Run("UPDATE sys.partitions SET rows = @r WHERE object_id = @o", Vars(("@r", count), ("@o", o.Key)));
            }
        }

        public static Dictionary<string, object> Vars(params (string, object)[] values)
        {
            var d = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var (k, v) in values) d[k] = v;
            return d;
        }

        public static object Scalar(string sql, params (string, object)[] values)
        {
            var r = Run(sql, Vars(values));
            return r.Rows.Count > 0 ? r.Rows[0][0] : null;
        }

        /// <summary>Runs one SQLite statement with the variables bound by name.</summary>
        public static RawResult Run(string sql, IDictionary<string, object> vars)
        {
            Check(raw.sqlite3_prepare_v2(db, sql, out var stmt));
            try
            {
                for (var i = 1; i <= raw.sqlite3_bind_parameter_count(stmt); i++)
                {
                    var name = raw.sqlite3_bind_parameter_name(stmt, i).utf8_to_string();
                    if (vars == null || !vars.TryGetValue(name, out var v))
                        throw new SqlError(137, "Must declare the scalar variable \"" + name + "\".");
                    if (v is bool b) v = b ? 1L : 0L;
                    if (v is DateTime dt) v = dt.ToString("yyyy-MM-dd HH:mm:ss.fff");
                    if (v is decimal m) v = (double)m;
                    if (v == null || v is DBNull) raw.sqlite3_bind_null(stmt, i);
                    else if (v is double f) raw.sqlite3_bind_double(stmt, i, f);
                    else if (v is byte[] bytes) raw.sqlite3_bind_blob(stmt, i, bytes);
                    else if (v is string s) raw.sqlite3_bind_text(stmt, i, s);
                    else raw.sqlite3_bind_int64(stmt, i, Convert.ToInt64(v, CultureInfo.InvariantCulture));
                }
                var n = raw.sqlite3_column_count(stmt);
                var r = new RawResult { Names = new string[n], Decl = new string[n], NotNull = new bool[n] };
                for (var i = 0; i < n; i++)
                {
                    r.Names[i] = raw.sqlite3_column_name(stmt, i).utf8_to_string();
                    r.Decl[i] = raw.sqlite3_column_decltype(stmt, i).utf8_to_string();
                    var table = raw.sqlite3_column_table_name(stmt, i).utf8_to_string();
                    if (table != null && raw.sqlite3_table_column_metadata(db, raw.sqlite3_column_database_name(stmt, i).utf8_to_string(), table,
                        raw.sqlite3_column_origin_name(stmt, i).utf8_to_string(), out _, out _, out int notNull, out _, out _) == 0)
                        r.NotNull[i] = notNull != 0;
                }
                int rc;
                while ((rc = raw.sqlite3_step(stmt)) == raw.SQLITE_ROW)
                {
                    var row = new object[n];
                    for (var i = 0; i < n; i++)
                        switch (raw.sqlite3_column_type(stmt, i))
                        {
                            case raw.SQLITE_INTEGER: row[i] = raw.sqlite3_column_int64(stmt, i); break;
                            case raw.SQLITE_FLOAT: row[i] = raw.sqlite3_column_double(stmt, i); break;
                            case raw.SQLITE_TEXT: row[i] = raw.sqlite3_column_text(stmt, i).utf8_to_string(); break;
                            case raw.SQLITE_BLOB: row[i] = raw.sqlite3_column_blob(stmt, i).ToArray(); break;
                        }
                    r.Rows.Add(row);
                }
                Check(rc);
                r.Changes = n == 0 ? raw.sqlite3_changes(db) : r.Rows.Count;
                return r;
            }
            finally
            {
                raw.sqlite3_finalize(stmt);
            }
        }

        static void Check(int rc)
        {
            if (rc == raw.SQLITE_OK || rc == raw.SQLITE_DONE || rc == raw.SQLITE_ROW) return;
            var message = raw.sqlite3_errmsg(db).utf8_to_string();
            if (message.StartsWith("no such table: "))
                throw new SqlError(208, "Invalid object name '" + message.Substring(15) + "'.");
            if (message.StartsWith("no such column: "))
                throw new SqlError(207, "Invalid column name '" + message.Substring(16) + "'.");
            // Every SQLite error other than a missing table or column comes out as number 102,
            // which SQL Server uses for syntax errors, so the number alone does not tell what
            // failed.
            throw new SqlError(102, message);
        }
    }
}
