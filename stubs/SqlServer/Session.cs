// Stand-in for SQL Server (test and development use only): one client connection. Runs SQL
// batches and RPC (sp_executesql, procedures of the sample, the extended property procedures),
// with SET FMTONLY, and answers with result sets, output parameters and errors.
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// The state of one connection (database, FMTONLY, @@ROWCOUNT) and the running of its requests.
    /// </summary>
    public partial class Session
    {
        public string Database = "master";
        bool fmtOnly, inProc, noCount;
        long rowCount;
        TdsWriter w;

        static readonly HashSet<string> NotAlias = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "WHERE", "ON", "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "JOIN", "GROUP", "ORDER", "UNION", "WITH",
            "HAVING", "EXCEPT", "INTERSECT", "OPTION", "FOR", "SET", "END", "NULL", "FROM", "AND", "OR", "THEN", "ELSE", "WHEN"
        };

        static readonly Dictionary<string, string> Functions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "COUNT", "int" }, { "DB_ID", "int" }, { "OBJECT_ID", "int" }, { "GETDATE", "datetime" }, { "GETUTCDATE", "datetime" },
            { "DB_NAME", "sysname" }, { "SCHEMA_NAME", "sysname" }, { "OBJECT_NAME", "sysname" }, { "OBJECT_SCHEMA_NAME", "sysname" }
        };

        public byte[] Batch(byte[] d)
        {
            return Respond(() => Execute(Encoding.Unicode.GetString(d, BitConverter.ToInt32(d, 0), d.Length - BitConverter.ToInt32(d, 0)), Engine.Vars()), 0xFD);
        }

        byte[] Respond(Action run, byte done)
        {
            Engine.Current = this;
            w = new TdsWriter();
            inProc = false;
            try
            {
                run();
            }
            catch (SqlError e)
            {
                w.Error(e.Number, e.Message);
                // A SqlError ends the whole batch or RPC here, while SQL Server goes on with the
                // next statement after many statement-level errors.
                w.Done(done, 0x02, 0, 0);
                return w.Bytes();
            }
            w.Done(done, 0, 0, 0);
            return w.Bytes();
        }

        void Execute(string text, Dictionary<string, object> vars)
        {
            foreach (var s in Sql.Statements(Sql.Tokenize(text))) Statement(s, vars);
        }

        void Statement(List<Tok> t, Dictionary<string, object> vars)
        {
            while (t.Count > 0 && (t[0].Is("END") || t[0].Is("BEGIN") && !(t.Count > 1 && (t[1].Is("TRAN") || t[1].Is("TRANSACTION")))))
                t = t.Skip(1).ToList();
            if (t.Count == 0) return;
            switch (t[0].Text.ToUpperInvariant())
            {
                case "SET":
                    // SET options other than FMTONLY and NOCOUNT are accepted and have no effect.
                    if (t.Count > 3 && t[1].IsVar && t[2].Text == "=") Assign(t[1].Text, t.Skip(3).ToList(), vars);
                    else if (t.Count > 2 && t[1].Is("FMTONLY")) fmtOnly = t[2].Is("ON");
                    else if (t.Count > 2 && t[1].Is("NOCOUNT")) noCount = t[2].Is("ON");
                    return;
                case "DECLARE":
                    foreach (var v in Sql.Split(t.Skip(1).ToList()))
                    {
                        // The declared type is not kept, so values assigned later are not
                        // converted to it as SQL Server converts them.
                        vars[v[0].Text] = null;
                        var eq = v.FindIndex(x => x.Text == "=");
                        if (eq > 0) Assign(v[0].Text, v.Skip(eq + 1).ToList(), vars);
                    }
                    return;
                case "EXEC":
                case "EXECUTE":
                    Exec(t.Skip(1).ToList(), vars);
                    return;
                case "SELECT":
                    if (t.Count > 2 && t[1].IsVar && t[2].Text == "=") { Assign(t[1].Text, t.Skip(3).ToList(), vars); return; }
                    Query(t, vars);
                    return;
                case "INSERT": case "UPDATE": case "DELETE": case "WITH":
                    Query(t, vars);
                    return;
                // No transactions are kept, so ROLLBACK undoes nothing; RETURN does not stop the
                // batch or procedure, so later statements still run; PRINT sends no message.
                case "BEGIN": case "COMMIT": case "ROLLBACK": case "RETURN": case "PRINT":
                    return;
            }
            // Statements not handled above, such as IF, WHILE, CREATE or DROP, give this syntax
            // error, though SQL Server runs them.
            throw new SqlError(102, "Incorrect syntax near '" + t[0].Text + "'.");
        }

        void Assign(string name, List<Tok> expr, Dictionary<string, object> vars)
        {
            var r = Engine.Run(Sql.Render(Sql.Rewrite(Expand(new[] { new Tok('w', "SELECT") }.Concat(expr).ToList()), rowCount)), vars);
            if (r.Rows.Count > 0) vars[name] = r.Rows[r.Rows.Count - 1][0];
        }

        object Eval(List<Tok> expr, Dictionary<string, object> vars)
        {
            if (expr.Count == 1 && expr[0].IsVar) return vars.TryGetValue(expr[0].Text, out var v) ? v : throw new SqlError(137, "Must declare the scalar variable \"" + expr[0].Text + "\".");
            var r = Engine.Run(Sql.Render(Sql.Rewrite(Expand(new[] { new Tok('w', "SELECT") }.Concat(expr).ToList()), rowCount)), vars);
            return r.Rows.Count > 0 ? r.Rows[0][0] : null;
        }

        void Query(List<Tok> t, Dictionary<string, object> vars)
        {
            var select = t[0].Is("SELECT") || t[0].Is("WITH");
            if (fmtOnly && !select) return;
            var items = Items(t);
            var sql = Sql.Render(Sql.Rewrite(Expand(t), rowCount));
            if (Environment.GetEnvironmentVariable("STANDIN_TRACE") != null) Console.Error.WriteLine(sql);
            if (sql.IndexOf("partitions", StringComparison.OrdinalIgnoreCase) >= 0) Engine.RefreshPartitions();
            var r = Engine.Run(sql, vars);
            var doneToken = inProc ? (byte)0xFF : (byte)0xFD;
            rowCount = r.Changes;
            if (r.Names.Length == 0)
            {
                var cmd = t[0].Is("INSERT") ? 0xC3 : t[0].Is("DELETE") ? 0xC4 : 0xC5;
                w.Done(doneToken, noCount ? 0 : 0x10, cmd, r.Changes);
                return;
            }
            var cols = new List<Column>();
            for (var i = 0; i < r.Names.Length; i++)
            {
                var first = r.Rows.Select(row => row[i]).FirstOrDefault(v => v != null);
                var type = SqlType.Parse(r.Decl[i]) ?? SqlType.Parse(items?[i].Type) ?? SqlType.ForValue(first);
                if (type.IsText && type.Size > 0 && r.Rows.Any(row => row[i] is string s && type.Encoding.GetByteCount(s) > type.Size)) type = SqlType.Str(-1);
                cols.Add(new Column { Name = items?[i].Name ?? r.Names[i], Type = type, Nullable = !r.NotNull[i] });
            }
            w.ColMetadata(cols);
            if (fmtOnly) { w.Done(doneToken, 0, 0xC1, 0); return; }
            foreach (var row in r.Rows) w.Row(cols, row);
            w.Done(doneToken, noCount ? 0 : 0x10, 0xC1, r.Rows.Count);
        }

        /// <summary>
        /// Name and declared type of each item of the outer SELECT list, as SQL Server names and
        /// types it: an expression without an alias has no name; CAST gives its type, a scalar
        /// function its return type, COUNT int. Null when the list has a *.
        /// </summary>
        List<(string Name, string Type)> Items(List<Tok> t)
        {
            if (!t[0].Is("SELECT")) return null;
            var i = 1;
            if (t.Count > i && (t[i].Is("DISTINCT") || t[i].Is("ALL"))) i++;
            if (t.Count > i + 1 && t[i].Is("TOP")) i = t[i + 1].Text == "(" ? Sql.Close(t, i + 1) + 1 : i + 2;
            var list = new List<Tok>();
            for (var depth = 0; i < t.Count; i++)
            {
                if (t[i].Text == "(" && t[i].Kind == 'p') depth++;
                if (t[i].Text == ")" && t[i].Kind == 'p') depth--;
                if (depth == 0 && (t[i].Is("FROM") || t[i].Is("WHERE") || t[i].Is("GROUP") || t[i].Is("ORDER") || t[i].Is("UNION") || t[i].Is("INTO") || t[i].Is("HAVING"))) break;
                list.Add(t[i]);
            }
            var r = new List<(string, string)>();
            foreach (var item in Sql.Split(list))
            {
                if (item.Count == 0 || item[item.Count - 1].Text == "*") return null;
                var e = item;
                string name = null, type = null;
                if (e.Count >= 3 && e[e.Count - 2].Is("AS") || e.Count >= 2 && e[e.Count - 1].IsName && !NotAlias.Contains(e[e.Count - 1].Text) &&
                    e[e.Count - 2].Text != "." && (e[e.Count - 2].IsName || e[e.Count - 2].Text == ")" || "sn".IndexOf(e[e.Count - 2].Kind) >= 0))
                {
                    name = e[e.Count - 1].Text;
                    e = e.Take(e.Count - (e[e.Count - 2].Is("AS") ? 2 : 1)).ToList();
                }
                else if (!e.Select((x, k) => k % 2 == 0 ? x.IsName : x.Text == ".").All(b => b) || e.Count % 2 == 0)
                    name = "";
                if (e.Count > 3 && e[0].Is("CAST") && e[1].Text == "(" && Sql.Close(e, 1) == e.Count - 1)
                {
                    var inner = e.GetRange(2, e.Count - 3);
                    var depth = 0;
                    for (var k = 0; k < inner.Count; k++)
                    {
                        if (inner[k].Text == "(") depth++;
                        if (inner[k].Text == ")") depth--;
                        if (depth == 0 && inner[k].Is("AS")) type = string.Concat(inner.Skip(k + 1).Select(x => x.Text));
                    }
                }
                else if (e.Count > 4 && e[0].IsName && e[1].Text == "." && e[2].IsName && e[3].Text == "(" &&
                    Engine.Find(new List<string> { e[0].Text, e[2].Text }, "FN") is long f && Engine.Returns.TryGetValue(f, out var ret))
                    type = ret;
                else if (e.Count > 1 && e[1].Text == "(" && e[0].Kind == 'w' && Functions.TryGetValue(e[0].Text, out var fn))
                    type = fn;
                r.Add((name, type));
            }
            return r;
        }

        /// <summary>
        /// Replaces each use of a view, inline table-valued function or scalar function of the
        /// sample by its body, with the arguments put in place of the parameters.
        /// </summary>
        List<Tok> Expand(List<Tok> t)
        {
            var o = new List<Tok>();
            for (var i = 0; i < t.Count; i++)
            {
                long id = 0;
                if (i + 2 < t.Count && t[i].IsName && t[i + 1].Text == "." && t[i + 2].IsName && (i == 0 || t[i - 1].Text != ".") &&
                    (i + 3 == t.Count || t[i + 3].Text != ".") && Engine.Find(new List<string> { t[i].Text, t[i + 2].Text }, "V", "FN", "IF") is long found)
                    id = found;
                if (id == 0 || Engine.Objects[id].Type != "V" && (i + 3 == t.Count || t[i + 3].Text != "("))
                {
                    o.Add(t[i]);
                    continue;
                }
                var def = Sql.Tokenize(Engine.Modules[id]);
                var (ps, start) = Header(def);
                var body = def.Skip(start).ToList();
                var end = i + 2;
                if (Engine.Objects[id].Type != "V")
                {
                    end = Sql.Close(t, i + 3);
                    var args = end > i + 4 ? Sql.Split(t.GetRange(i + 4, end - i - 4)) : new List<List<Tok>>();
                    // Only the expression after RETURN is kept, so any statements before it in a
                    // function body are dropped, whereas SQL Server runs the whole body.
                    body = body.SkipWhile(x => !x.Is("RETURN")).Skip(1).ToList();
                    var sub = new List<Tok>();
                    foreach (var x in body)
                    {
                        var k = x.IsVar ? ps.FindIndex(p => string.Equals(p.Name, x.Text, StringComparison.OrdinalIgnoreCase)) : -1;
                        if (k < 0) { sub.Add(x); continue; }
                        sub.Add(new Tok('p', "("));
                        sub.AddRange(k < args.Count && !(args[k].Count == 1 && args[k][0].Is("DEFAULT")) ? args[k] : ps[k].Default ?? new List<Tok> { new Tok('w', "NULL") });
                        sub.Add(new Tok('p', ")"));
                    }
                    body = sub;
                }
                while (body.Count > 0 && (body[body.Count - 1].Text == ";" || body[body.Count - 1].Is("END"))) body.RemoveAt(body.Count - 1);
                if (body.Count > 1 && body[0].Text == "(" && Sql.Close(body, 0) == body.Count - 1) body = body.GetRange(1, body.Count - 2);
                o.Add(new Tok('p', "("));
                o.AddRange(Expand(body));
                o.Add(new Tok('p', ")"));
                i = end;
                if (Engine.Objects[id].Type != "FN" && (i + 1 == t.Count || !t[i + 1].Is("AS") && !(t[i + 1].IsName && !NotAlias.Contains(t[i + 1].Text))))
                {
                    o.Add(new Tok('w', "AS"));
                    o.Add(new Tok('q', Engine.Objects[id].Name));
                }
            }
            return o;
        }

        /// <summary>
        /// The parameters of a CREATE PROCEDURE/FUNCTION/VIEW (name, default, OUTPUT) and where
        /// its body starts (after the AS that ends the header).
        /// </summary>
        static (List<(string Name, List<Tok> Default, bool Output)>, int) Header(List<Tok> d)
        {
            var ps = new List<(string Name, List<Tok> Default, bool Output)>();
            var function = d.Count > 1 && d[1].Is("FUNCTION");
            var i = 3;
            while (i + 1 < d.Count && d[i].Text == ".") i += 2;
            for (var depth = 0; i < d.Count; i++)
            {
                var x = d[i];
                if (x.Text == "(") depth++;
                if (x.Text == ")") depth--;
                if (depth == 0 && (function ? x.Is("RETURNS") : x.Is("AS"))) break;
                if (depth > 1) continue;
                if (x.IsVar) ps.Add((x.Text, null, false));
                else if (x.Text == "=" && ps.Count > 0 && i + 1 < d.Count)
                    ps[ps.Count - 1] = (ps[ps.Count - 1].Name, d.GetRange(i + 1, d[i + 1].Text == "-" ? 2 : 1), false);
                else if ((x.Is("OUTPUT") || x.Is("OUT")) && ps.Count > 0)
                    ps[ps.Count - 1] = (ps[ps.Count - 1].Name, ps[ps.Count - 1].Default, true);
            }
            while (i < d.Count && !(d[i].Is("AS"))) i++;
            return (ps, i + 1);
        }

        void Exec(List<Tok> t, Dictionary<string, object> vars)
        {

            var i = 0;
            var name = new List<string>();
            for (; i < t.Count && (t[i].IsName || t[i].Text == "."); i++) if (t[i].IsName) name.Add(t[i].Text);
            var named = Engine.Vars();
            var positional = new List<object>();
            if (i < t.Count)
                foreach (var a in Sql.Split(t.Skip(i).ToList()))
                {
                    var arg = a.Where(x => !x.Is("OUTPUT") && !x.Is("OUT")).ToList();
                    if (arg.Count > 2 && arg[0].IsVar && arg[1].Text == "=") named[arg[0].Text] = Eval(arg.Skip(2).ToList(), vars);
                    else positional.Add(Eval(arg, vars));
                }
            // Values of OUTPUT arguments are not copied back to the caller's variables, which SQL
            // Server would set.
            Call(name, named, positional);
        }

        /// <summary>
        /// Runs a procedure: the extended property procedures, or one of the sample's from its
        /// definition, statement by statement. Returns its parameters' final values.
        /// </summary>
        Dictionary<string, object> Call(List<string> name, Dictionary<string, object> named, List<object> positional)
        {
            var proc = name.Count > 0 ? name[name.Count - 1] : "";
            if (proc.EndsWith("extendedproperty", StringComparison.OrdinalIgnoreCase))
            {
                var keys = new[] { "@name", "@value", "@level0type", "@level0name", "@level1type", "@level1name", "@level2type", "@level2name" };
                var args = keys.Select((k, n) => named.TryGetValue(k, out var v) ? v : n < positional.Count ? positional[n] : null).ToArray();
                ExtendedProperty(proc.ToLowerInvariant(), args);
                return named;
            }
            var id = Engine.Find(name, "P") ?? throw new SqlError(2812, "Could not find stored procedure '" + string.Join(".", name) + "'.");
            var def = Sql.Tokenize(Engine.Modules[id]);
            var (ps, start) = Header(def);
            var local = Engine.Vars();
            foreach (var key in named.Keys.Where(k => !ps.Any(p => string.Equals(p.Name, k, StringComparison.OrdinalIgnoreCase))))
                throw new SqlError(8145, key + " is not a parameter for procedure " + proc + ".");
            // Positional arguments beyond the parameter list are ignored, where SQL Server raises
            // error 8144 for too many arguments.
            for (var k = 0; k < ps.Count; k++)
                local[ps[k].Name] = named.TryGetValue(ps[k].Name, out var v) ? v : k < positional.Count ? positional[k]
                    : ps[k].Default != null ? Eval(ps[k].Default, local)
                    : ps[k].Output ? null : throw new SqlError(201, "Procedure or function '" + proc + "' expects parameter '" + ps[k].Name + "', which was not supplied.");
            var (outer, count, fmt) = (inProc, noCount, fmtOnly);
            inProc = true;
            foreach (var s in Sql.Statements(def.Skip(start).ToList())) Statement(s, local);
            (inProc, noCount, fmtOnly) = (outer, count, fmt);
            return local;
        }

        /// <summary>
        /// sp_addextendedproperty, sp_updateextendedproperty and sp_dropextendedproperty: the level
        /// names resolve to class, major_id and minor_id as SQL Server resolves them.
        /// </summary>
        void ExtendedProperty(string proc, object[] a)
        {
            string S(int k) { return a[k] == null || a[k] is DBNull ? null : a[k].ToString(); }
            long Id(string sql, params (string, object)[] v)
            {
                return Engine.Scalar(sql, v) as long? ?? throw new SqlError(15135, "Object is invalid. Extended properties are not permitted on '" +
                    string.Join(".", new[] { S(3), S(5), S(7) }.Where(x => x != null)) + "', or the object does not exist.");
            }
            long cls = 0, major = 0, minor = 0;
            var l0 = S(2)?.ToUpperInvariant();
            if (l0 != null)
            {
                // Level-0 types other than SCHEMA, such as USER or TYPE, are rejected here, though
                // SQL Server accepts them.
                if (l0 != "SCHEMA") Id("SELECT NULL");
                major = Id("SELECT schema_id FROM sys.schemas WHERE name = @n COLLATE NOCASE", ("@n", S(3)));
                cls = 3;
                if (S(4) != null)
                {
                    // The level1type is only checked to be present, so any object of the schema
                    // matches, while SQL Server requires the object to be of the named kind, such
                    // as TABLE or PROCEDURE.
                    major = Id("SELECT object_id FROM sys.objects WHERE schema_id = @s AND name = @n COLLATE NOCASE AND parent_object_id = 0", ("@s", major), ("@n", S(5)));
                    cls = 1;
                    switch (S(6)?.ToUpperInvariant())
                    {
                        case null: break;
                        case "COLUMN": minor = Id("SELECT column_id FROM sys.columns WHERE object_id = @o AND name = @n COLLATE NOCASE", ("@o", major), ("@n", S(7))); break;
                        case "PARAMETER": minor = Id("SELECT parameter_id FROM sys.parameters WHERE object_id = @o AND name = @n COLLATE NOCASE AND parameter_id > 0", ("@o", major), ("@n", S(7))); cls = 2; break;
                        case "INDEX": minor = Id("SELECT index_id FROM sys.indexes WHERE object_id = @o AND name = @n COLLATE NOCASE", ("@o", major), ("@n", S(7))); cls = 7; break;
                        case "TRIGGER": case "CONSTRAINT": major = Id("SELECT object_id FROM sys.objects WHERE parent_object_id = @o AND name = @n COLLATE NOCASE", ("@o", major), ("@n", S(7))); break;
                        default: Id("SELECT NULL"); break;
                    }
                }
            }
            var key = new (string, object)[] { ("@c", cls), ("@m", major), ("@i", minor), ("@n", S(0)), ("@v", S(1)), ("@d", new[] { "DATABASE", "OBJECT_OR_COLUMN", "PARAMETER", "SCHEMA", "", "", "", "INDEX" }[cls]) };
            const string where = " WHERE class = @c AND major_id = @m AND minor_id = @i AND name = @n";
            var exists = Engine.Scalar("SELECT 1 FROM sys.extended_properties" + where, key) != null;
            var target = string.Join(".", new[] { S(3), S(5), S(7) }.Where(x => x != null));
            if (proc == "sp_addextendedproperty")
            {
                if (exists) throw new SqlError(15233, "Property cannot be added. Property '" + S(0) + "' already exists for '" + target + "'.");
                // The value is stored as its string form, where SQL Server keeps it as sql_variant
                // with its own type.
                Engine.Run("INSERT INTO sys.extended_properties (class, class_desc, major_id, minor_id, name, value) VALUES (@c, @d, @m, @i, @n, @v)", Engine.Vars(key));
                return;
            }
            if (!exists) throw new SqlError(15217, "Property cannot be updated or deleted. Property '" + S(0) + "' does not exist for '" + target + "'.");
            Engine.Run(proc == "sp_updateextendedproperty" ? "UPDATE sys.extended_properties SET value = @v" + where : "DELETE FROM sys.extended_properties" + where, Engine.Vars(key));
        }
    }
}
