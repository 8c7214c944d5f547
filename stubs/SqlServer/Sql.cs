// Stand-in for SQL Server (test and development use only): a T-SQL tokenizer and the few rewrites
// that let SQLite run the T-SQL the program sends (N'..', [names], WITH (NOLOCK), TOP, ISNULL, ...).
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// One T-SQL token: w word or @variable, q quoted name, s string, n number, p punctuation.
    /// </summary>
    public class Tok
    {
        public char Kind;
        public string Text;

        public Tok(char kind, string text) { Kind = kind; Text = text; }

        public bool Is(string word) { return Kind == 'w' && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase); }
        public bool IsName { get { return Kind == 'q' || Kind == 'w' && Text[0] != '@'; } }
        public bool IsVar { get { return Kind == 'w' && Text[0] == '@'; } }
        public override string ToString() { return Text; }
    }

    /// <summary>
    /// Splits T-SQL into tokens and statements, and renders tokens back as SQLite SQL.
    /// </summary>
    public static class Sql
    {
        static readonly string[] Ops = { "<>", "<=", ">=", "!=", "!<", "!>", "||" };
        static readonly HashSet<string> SetOptions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "FMTONLY", "NOCOUNT", "NO_BROWSETABLE", "ANSI_NULLS", "QUOTED_IDENTIFIER", "ARITHABORT", "TRANSACTION",
            "XACT_ABORT", "DATEFORMAT", "LANGUAGE", "TEXTSIZE", "CONCAT_NULL_YIELDS_NULL", "ANSI_WARNINGS", "ANSI_PADDING",
            "ANSI_NULL_DFLT_ON", "IMPLICIT_TRANSACTIONS", "CURSOR_CLOSE_ON_COMMIT", "LOCK_TIMEOUT", "DEADLOCK_PRIORITY",
            "NUMERIC_ROUNDABORT", "STATISTICS", "ROWCOUNT", "DATEFIRST"
        };
        static readonly HashSet<string> TextTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "sysname", "datetime", "smalldatetime", "date", "datetime2", "time", "datetimeoffset", "uniqueidentifier", "xml", "sql_variant"
        };

        public static List<Tok> Tokenize(string s)
        {
            var r = new List<Tok>();
            for (var i = 0; i < s.Length;)
            {
                var c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && At(s, i + 1) == '-') { while (i < s.Length && s[i] != '\n') i++; continue; }
                if (c == '/' && At(s, i + 1) == '*') { var e = s.IndexOf("*/", i + 2); i = e < 0 ? s.Length : e + 2; continue; }
                // The N prefix is dropped, so N'a' and 'a' give the same token, though SQL Server
                // types the first as nvarchar and the second as varchar.
                if (c == '\'' || (c == 'N' || c == 'n') && At(s, i + 1) == '\'')
                {
                    if (c != '\'') i++;
                    r.Add(new Tok('s', Quoted(s, ref i, '\'', '\'')));
                    continue;
                }
                if (c == '[') { r.Add(new Tok('q', Quoted(s, ref i, '[', ']'))); continue; }
                // Double-quoted text is always a name here, while SQL Server reads it as a string
                // when QUOTED_IDENTIFIER is OFF.
                if (c == '"') { r.Add(new Tok('q', Quoted(s, ref i, '"', '"'))); continue; }
                var start = i;
                // A binary literal such as 0x1F gives the number 0 and the word x1F here, where
                // SQL Server reads one binary value.
                if (char.IsDigit(c) || c == '.' && char.IsDigit(At(s, i + 1)))
                {
                    while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < s.Length && (s[i] == 'e' || s[i] == 'E') && (char.IsDigit(At(s, i + 1)) || "+-".IndexOf(At(s, i + 1)) >= 0 && char.IsDigit(At(s, i + 2)))) { i += 2; while (i < s.Length && char.IsDigit(s[i])) i++; }
                    r.Add(new Tok('n', s.Substring(start, i - start)));
                    continue;
                }
                if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || "_@#$".IndexOf(s[i]) >= 0)) i++;
                    r.Add(new Tok('w', s.Substring(start, i - start)));
                    continue;
                }
                var op = i + 1 < s.Length ? Ops.FirstOrDefault(o => string.CompareOrdinal(s, i, o, 0, 2) == 0) : null;
                r.Add(new Tok('p', op ?? c.ToString()));
                i += op == null ? 1 : 2;
            }
            return r;
        }

        static char At(string s, int i) { return i < s.Length ? s[i] : '\0'; }

        static string Quoted(string s, ref int i, char open, char close)
        {
            var b = new StringBuilder();
            for (i++; i < s.Length; i++)
            {
                if (s[i] == close)
                {
                    if (At(s, i + 1) != close) { i++; break; }
                    i++;
                }
                b.Append(s[i]);
            }
            return b.ToString();
        }

        /// <summary>The index of the parenthesis that closes the one at <paramref name="open"/>.</summary>
        public static int Close(List<Tok> t, int open)
        {
            for (int i = open, depth = 0; i < t.Count; i++)
            {
                if (t[i].Text == "(" && t[i].Kind == 'p') depth++;
                else if (t[i].Text == ")" && t[i].Kind == 'p' && --depth == 0) return i;
            }
            return t.Count - 1;
        }

        /// <summary>Splits at top-level commas (or other punctuation).</summary>
        public static List<List<Tok>> Split(List<Tok> t, string by = ",")
        {
            var r = new List<List<Tok>> { new List<Tok>() };
            var depth = 0;
            foreach (var x in t)
            {
                if (x.Kind == 'p' && x.Text == "(") depth++;
                if (x.Kind == 'p' && x.Text == ")") depth--;
                if (depth == 0 && x.Kind == 'p' && x.Text == by) r.Add(new List<Tok>());
                else r[r.Count - 1].Add(x);
            }
            return r;
        }

        /// <summary>
        /// Statements end at a top-level ";", or where a SET of an option or a variable begins.
        /// </summary>
        public static List<List<Tok>> Statements(List<Tok> t)
        {
            var r = new List<List<Tok>>();
            foreach (var part in Split(t, ";"))
            {
                var cur = new List<Tok>();
                var depth = 0;
                for (var i = 0; i < part.Count; i++)
                {
                    var x = part[i];
                    if (x.Text == "(" && x.Kind == 'p') depth++;
                    if (x.Text == ")" && x.Kind == 'p') depth--;
                    if (depth == 0 && x.Is("SET") && cur.Count > 0 && !cur[0].Is("UPDATE") && i + 1 < part.Count &&
                        (part[i + 1].IsVar || SetOptions.Contains(part[i + 1].Text)))
                    {
                        r.Add(cur);
                        cur = new List<Tok>();
                    }
                    cur.Add(x);
                }
                if (cur.Count > 0) r.Add(cur);
            }
            return r;
        }

        /// <summary>
        /// T-SQL to SQLite: drops table hints, turns TOP into LIMIT, ISNULL into ifnull, + beside a
        /// string literal into ||, @@ROWCOUNT into its value, and casts to types SQLite would make
        /// numeric into TEXT.
        /// </summary>
        public static List<Tok> Rewrite(List<Tok> t, long rowCount)
        {
            var o = new List<Tok>();
            var limits = new Stack<(int Depth, List<Tok> Limit)>();
            var depth = 0;
            for (var i = 0; i < t.Count; i++)
            {
                var x = t[i];
                var next = i + 1 < t.Count ? t[i + 1] : null;
                if (x.Kind == 'p' && x.Text == "(") depth++;
                if (x.Kind == 'p' && x.Text == ")")
                {
                    while (limits.Count > 0 && limits.Peek().Depth == depth) o.AddRange(limits.Pop().Limit);
                    depth--;
                }
                if (x.Is("WITH") && next?.Text == "(") { i = Close(t, i + 1); continue; }
                // SQLite's length counts trailing spaces and SQL Server's LEN does not, so 'ab '
                // gives 3 here and 2 there.
                if ((x.Is("ISNULL") || x.Is("LEN")) && next?.Text == "(") { o.Add(new Tok('w', x.Is("LEN") ? "length" : "ifnull")); continue; }
                // A + between two string columns or variables stays +, which SQLite adds as
                // numbers where SQL Server concatenates.
                if (x.Kind == 'p' && x.Text == "+" && (next?.Kind == 's' || i > 0 && t[i - 1].Kind == 's')) { o.Add(new Tok('p', "||")); continue; }
                if (x.Is("SCOPE_IDENTITY")) { o.Add(new Tok('w', "last_insert_rowid")); continue; }
                if (x.Is("@@IDENTITY")) { o.AddRange(Tokenize("last_insert_rowid()")); continue; }
                if (x.Is("@@ROWCOUNT")) { o.Add(new Tok('n', rowCount.ToString())); continue; }
                // From TOP 10 PERCENT only LIMIT 10 is built, and PERCENT or WITH TIES are copied
                // through as they stand, unlike SQL Server.
                if (x.Is("TOP") && next != null)
                {
                    var end = next.Text == "(" ? Close(t, i + 1) : i + 1;
                    limits.Push((depth, new[] { new Tok('w', "LIMIT") }.Concat(t.GetRange(i + 1, end - i)).ToList()));
                    i = end;
                    continue;
                }
                if (x.Is("AS") && next != null && next.Kind == 'w' && TextTypes.Contains(next.Text))
                {
                    o.Add(x); o.Add(new Tok('w', "TEXT"));
                    i++;
                    if (i + 1 < t.Count && t[i + 1].Text == "(") i = Close(t, i + 1);
                    continue;
                }
                o.Add(x);
            }
            while (limits.Count > 0) o.AddRange(limits.Pop().Limit);
            return o;
        }

        public static string Render(List<Tok> t)
        {
            var b = new StringBuilder();
            for (var i = 0; i < t.Count; i++)
            {
                var x = t[i];
                if (b.Length > 0) b.Append(' ');
                if (x.Kind == 's') b.Append('\'').Append(x.Text.Replace("'", "''")).Append('\'');
                else if (x.Kind == 'q' || x.Kind == 'w' && x.Text[0] != '@' && (i > 0 && t[i - 1].Text == "." || i + 1 < t.Count && t[i + 1].Text == "."))
                    b.Append('"').Append(x.Text.Replace("\"", "\"\"")).Append('"');
                else b.Append(x.Text);
            }
            return b.ToString();
        }
    }
}
