// Stand-in for SQL Server: the statements. State under the data folder: databases/NAME per database, holding
// files.tsv (logical, physical, type, size and maxsize in 8 KB pages), SCHEMA.TABLE.tsv (header "col:type", one
// escaped row a line) and SCHEMA.PROC.proc; backupset.tsv lists the backups. Statements are recognised by
// patterns over the SQL text the program sends; any other batch succeeds, RAISERROR/THROW return their error.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    class Table
    {
        public string File; public List<string> Cols = new List<string>(); public List<char> Types = new List<char>();
        public List<string[]> Rows = new List<string[]>();
        public static Table Load(string f)
        {
            var t = new Table { File = f }; var lines = System.IO.File.ReadAllLines(f);
            foreach (var c in lines[0].Split('\t')) { int i = c.LastIndexOf(':'); t.Cols.Add(c.Substring(0, i)); t.Types.Add(c[i + 1]); }
            foreach (var l in lines.Skip(1)) t.Rows.Add(l.Split('\t').Select(v => v == "\\N" ? null : Regex.Unescape(v)).ToArray());
            return t;
        }
        public void Save()
        {
            var sb = new StringBuilder(string.Join("\t", Cols.Select((c, i) => c + ":" + Types[i]))).Append('\n');
            foreach (var r in Rows) sb.Append(string.Join("\t", r.Select(v => v == null ? "\\N" : v.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r")))).Append('\n');
            System.IO.File.WriteAllText(File, sb.ToString());
        }
        public int Col(string n)
        {
            int i = Cols.FindIndex(c => string.Equals(c, Engine.Unq(n), StringComparison.OrdinalIgnoreCase));
            if (i < 0) throw new SqlError(207, "Invalid column name '" + Engine.Unq(n) + "'.");
            return i;
        }
        public object Typed(int c, string v)
        {
            if (v == null) return null;
            // Every integer type comes back as long here, where SQL Server keeps int, smallint and
            // tinyint narrower.
            switch (Types[c]) { case 'i': return long.Parse(v); case 'f': return double.Parse(v, CultureInfo.InvariantCulture); case 'b': return v == "1"; case 'd': return DateTime.Parse(v, CultureInfo.InvariantCulture); default: return v; }
        }
    }

    class SqlError : Exception { public int Number; public SqlError(int n, string m) : base(m) { Number = n; } }

    class Engine
    {
        public string Dir, Dbs, Version = "10.50.6000.34", Instance;
        public Dictionary<string, string> Logins = new Dictionary<string, string>();
        static readonly string[] SystemDbs = { "master", "tempdb", "model", "msdb" };
        static readonly string[] ProductTables = { "tabEsitiScriptsAggiornamentiDatabase", "ComponentsVersions", "tabImpostazioni" };
        const RegexOptions O = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        const string ID = @"((?:\[(?:[^\]]|\]\])+\]|[\w#@$]+)(?:\s*\.\s*(?:\[(?:[^\]]|\]\])+\]|[\w#@$]*)){0,2})";
        const string EX = @"(@\w+|N?'(?:[^']|'')*'|-?\d+(?:\.\d+)?|NULL|GETDATE\(\))";

        public Engine(string dir)
        {
            Dir = dir; Dbs = Path.Combine(dir, "databases"); Directory.CreateDirectory(Dbs); Directory.CreateDirectory(Path.Combine(dir, "backup"));
            foreach (var d in SystemDbs) if (DbDir(d) == null) CreateDb(d);
        }

        public static string Unq(string n)
        {
            n = n.Trim();
            return n.StartsWith("[") && n.EndsWith("]") ? n.Substring(1, n.Length - 2).Replace("]]", "]") : n;
        }

        static string[] SplitTop(string s, char sep)
        {
            var res = new List<string>(); int depth = 0, start = 0; bool q = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\'') q = !q;
                else if (!q && c == '(') depth++;
                else if (!q && c == ')') depth--;
                else if (!q && depth == 0 && c == sep) { res.Add(s.Substring(start, i - start)); start = i + 1; }
            }
            res.Add(s.Substring(start)); return res.Select(x => x.Trim()).ToArray();
        }

        static int Close(string s, int open)
        {
            int depth = 0; bool q = false;
            for (int i = open; i < s.Length; i++)
            {
                if (s[i] == '\'') q = !q;
                else if (!q && s[i] == '(') depth++;
                else if (!q && s[i] == ')' && --depth == 0) return i;
            }
            return -1;
        }

        // ---- databases ----
        public List<string> DbNames()
        {
            var all = Directory.GetDirectories(Dbs).Select(Path.GetFileName).ToList();
            var f = Path.Combine(Dir, "sysdatabases.txt");
            var order = File.Exists(f) ? File.ReadAllLines(f).ToList() : new List<string>();
            return SystemDbs.Concat(order.Where(all.Contains)).Concat(all.Where(n => !order.Contains(n)).OrderBy(n => n)).Distinct().ToList();
        }
        public string DbDir(string name) { var n = DbName(name); return n == null ? null : Path.Combine(Dbs, n); }
        public string DbName(string name) { return Directory.GetDirectories(Dbs).Select(Path.GetFileName).FirstOrDefault(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)); }
        string Phys(string file) { return Path.Combine(Dir, file); }

        void CreateDb(string name)
        {
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.Length == 0 || name.Length > 128) throw new SqlError(1038, "An object or column name is missing or empty.");
            var d = Path.Combine(Dbs, name); Directory.CreateDirectory(d);
            File.AppendAllText(Path.Combine(Dir, "sysdatabases.txt"), name + "\n");
            WriteFiles(d, new[] { new[] { name, Phys(name + ".mdf"), "D", "512", "-1" }, new[] { name + "_log", Phys(name + "_log.ldf"), "L", "128", "268435456" } });
        }
        static void WriteFiles(string d, IEnumerable<string[]> rows) { File.WriteAllLines(Path.Combine(d, "files.tsv"), rows.Select(r => string.Join("\t", r))); }
        static List<string[]> ReadFiles(string d) { return File.ReadAllLines(Path.Combine(d, "files.tsv")).Select(l => l.Split('\t')).ToList(); }

        // Windows paths (C:\x\y) map to DATADIR/drives/C/x/y, relative ones to DATADIR/backup.
        string HostPath(string p)
        {
            p = p.Replace('\\', '/');
            var m = Regex.Match(p, "^([A-Za-z]):/*(.*)$");
            if (m.Success) p = Path.Combine(Dir, "drives", m.Groups[1].Value.ToUpper(), m.Groups[2].Value);
            else if (!p.StartsWith("/")) p = Path.Combine(Dir, "backup", p);
            return Regex.Replace(p, "/+", "/");
        }

        // ---- tables ----
        string TableFile(Session s, string id, string ext = ".tsv")
        {
            var parts = SplitId(id);
            string db = parts.Length == 3 ? parts[0] : s.Db, schema = parts.Length >= 2 && parts[parts.Length - 2] != "" ? parts[parts.Length - 2] : "dbo";
            var dd = DbDir(db);
            if (dd == null) return null;
            var want = schema + "." + parts[parts.Length - 1] + ext;
            return Directory.GetFiles(dd).FirstOrDefault(f => string.Equals(Path.GetFileName(f), want, StringComparison.OrdinalIgnoreCase)) ?? Path.Combine(dd, want);
        }
        static string[] SplitId(string id) { return Regex.Matches(id, @"\[(?:[^\]]|\]\])+\]|[^.\s\[]+|(?<=\.)(?=\.)").Cast<Match>().Select(m => Unq(m.Value)).ToArray(); }

        Table Tab(Session s, string id, bool must = true)
        {
            var f = TableFile(s, id);
            if (f != null && File.Exists(f)) return Table.Load(f);
            if (must) throw new SqlError(208, "Invalid object name '" + string.Join(".", SplitId(id)) + "'.");
            return null;
        }

        object Eval(string e, Dictionary<string, object> pars)
        {
            e = e.Trim();
            if (e.StartsWith("@")) { object v; if (!pars.TryGetValue(e, out v)) throw new SqlError(137, "Must declare the scalar variable \"" + e + "\"."); return v is DBNull ? null : v; }
            if (Regex.IsMatch(e, "^N?'", O)) return e.Substring(e.IndexOf('\'') + 1, e.Length - e.IndexOf('\'') - 2).Replace("''", "'");
            if (e.Equals("NULL", StringComparison.OrdinalIgnoreCase)) return null;
            if (Regex.IsMatch(e, @"^GETDATE\(\)$", O)) return DateTime.Now;
            return e.Contains(".") ? (object)double.Parse(e, CultureInfo.InvariantCulture) : long.Parse(e);
        }

        static string Str(object v)
        {
            if (v == null || v is DBNull) return null;
            if (v is bool) return (bool)v ? "1" : "0";
            if (v is DateTime) return ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        public static bool Like(string v, string pattern)
        {
            if (v == null || pattern == null) return false;
            var rx = new StringBuilder("^");
            for (int i = 0; i < pattern.Length; i++)
            {
                char c = pattern[i];
                if (c == '%') rx.Append(".*"); else if (c == '_') rx.Append('.');
                else if (c == '[') { int j = pattern.IndexOf(']', i); if (j < 0) { rx.Append(@"\["); continue; } rx.Append('[').Append(pattern.Substring(i + 1, j - i - 1).Replace("^", @"\^").Replace("\\", @"\\")).Append(']'); i = j; }
                else rx.Append(Regex.Escape(c.ToString()));
            }
            return Regex.IsMatch(v, rx.Append('$').ToString(), O);
        }

        // WHERE: conditions joined by AND (=, <>, IS [NOT] NULL, [NOT] IN (...), [NOT] LIKE); null when not understood.
        Func<Func<string, string>, bool> Where(string w, Dictionary<string, object> pars)
        {
            if (string.IsNullOrWhiteSpace(w)) return get => true;
            var tests = new List<Func<Func<string, string>, bool>>();
            foreach (var c in Regex.Split(w.Trim().TrimEnd(';'), @"\s+AND\s+", O))
            {
                Match m;
                if ((m = Regex.Match(c, @"^" + ID + @"\s*(=|<>|!=)\s*" + EX + "$", O)).Success)
                {
                    string col = m.Groups[1].Value, v = Str(Eval(m.Groups[3].Value, pars)); bool eq = m.Groups[2].Value == "=";
                    tests.Add(get => get(col) != null && v != null && string.Equals(get(col).TrimEnd(), v.TrimEnd(), StringComparison.OrdinalIgnoreCase) == eq);
                }
                else if ((m = Regex.Match(c, @"^" + ID + @"\s+IS\s+(NOT\s+)?NULL$", O)).Success)
                { string col = m.Groups[1].Value; bool not = m.Groups[2].Success; tests.Add(get => (get(col) == null) != not); }
                else if ((m = Regex.Match(c, @"^" + ID + @"\s+(NOT\s+)?IN\s*\((.*)\)$", O)).Success)
                {
                    string col = m.Groups[1].Value; bool not = m.Groups[2].Success;
                    var set = SplitTop(m.Groups[3].Value, ',').Select(x => Str(Eval(x, pars))).ToList();
                    // A NULL in the list does not empty NOT IN here, unlike SQL Server, where any
                    // NULL in the list matches no row.
                    tests.Add(get => get(col) != null && set.Any(x => string.Equals(x, get(col), StringComparison.OrdinalIgnoreCase)) != not);
                }
                else if ((m = Regex.Match(c, @"^" + ID + @"\s+(NOT\s+)?LIKE\s+" + EX + "$", O)).Success)
                {
                    string col = m.Groups[1].Value, p = Str(Eval(m.Groups[3].Value, pars)); bool not = m.Groups[2].Success;
                    tests.Add(get => get(col) != null && p != null && Like(get(col), p) != not);
                }
                else return null;
            }
            return get => tests.All(t => t(get));
        }

        // ---- entry points ----
        public void Execute(Session s, string sql, Dictionary<string, object> pars, Reply r)
        {
            try { Run(s, sql.Trim(), pars, r); }
            catch (SqlError e) { r.Error(e.Number, e.Message); }
        }

        public void CallProc(Session s, string name, Dictionary<string, object> pars, Reply r)
        {
            try { Call(s, name, pars, r); }
            catch (SqlError e) { r.Error(e.Number, e.Message); }
        }

        void Call(Session s, string name, Dictionary<string, object> pars, Reply r)
        {
            var proc = SplitId(name).Last();
            if (proc.Equals("GetNewId", StringComparison.OrdinalIgnoreCase))
            {
                var t = Tab(s, Str(pars["@schemaName"]) + "." + Str(pars["@tableName"]));
                int c = t.Col(Str(pars["@columnName"]));
                r.Out["@newId"] = (int)(t.Rows.Where(x => x[c] != null).Select(x => long.Parse(x[c])).DefaultIfEmpty(0).Max() + 1);
                return;
            }
            var f = TableFile(s, name, ".proc");
            // A missing procedure whose name starts with sp_ succeeds silently here; SQL Server
            // reports error 2812 for it too.
            if (proc.StartsWith("sp_", StringComparison.OrdinalIgnoreCase) && (f == null || !File.Exists(f))) return;
            if (f == null || !File.Exists(f)) throw new SqlError(2812, "Could not find stored procedure '" + name + "'.");
            if (proc.Equals("usp_get_db_files_near_maxsize", StringComparison.OrdinalIgnoreCase)) { FilesNearMaxSize(pars, r); return; }
            // Any other procedure: its body (after AS, without BEGIN/END) runs as ';'-separated statements with the call's parameters.
            var body = Regex.Match(File.ReadAllText(f), @"^\s*(?:CREATE|ALTER)\s+PROC(?:EDURE)?\s+.*?\bAS\s+(?:BEGIN\s+(.*)\s+END|(.*?))\s*;?\s*$", O);
            foreach (var st in SplitTop(body.Groups[1].Success ? body.Groups[1].Value : body.Groups[2].Value, ';').Where(x => x.Length > 0)) Run(s, st, pars, r);
        }

        void FilesNearMaxSize(Dictionary<string, object> pars, Reply r)
        {
            object pctObj; double pct = pars.TryGetValue("@nearMaxSizePct", out pctObj) && pctObj != null && !(pctObj is DBNull) ? Convert.ToDouble(pctObj) : 10.0;
            var rs = new Rs(new[] { "DatabaseName", "dbFileLogicalName", "dbFilePhysicalFilePath", "ActualSizeMB", "MaxRestrictedSizeMB", "SpaceLeftMB" }, "sssfff".ToCharArray());
            foreach (var db in DbNames())
                foreach (var f in ReadFiles(DbDir(db)))
                {
                    long size = long.Parse(f[3]), max = long.Parse(f[4]);
                    if (max > -1 && (max - size) * 1.0 < 0.01 * pct * max)
                    {
                        double a = Math.Round(size * 8.0 / 1024), mx = Math.Round(max * 8.0 / 1024);
                        rs.Rows.Add(new object[] { db, f[0], f[1], a, mx, mx - a });
                    }
                }
            rs.Rows.Sort((x, y) => ((double)x[5]).CompareTo((double)y[5]));
            r.Result(rs);
        }

        void Run(Session s, string sql, Dictionary<string, object> pars, Reply r)
        {
            Match m;
            if (sql.Length == 0) return;
            if ((m = Regex.Match(sql, @"^USE\s+" + ID + @"\s*;?$", O)).Success)
            {
                var n = DbName(Unq(m.Groups[1].Value));
                if (n == null) throw new SqlError(911, "Database '" + Unq(m.Groups[1].Value) + "' does not exist. Make sure that the name is entered correctly.");
                r.EnvChange(1, n, s.Db); s.Db = n; r.Info("Changed database context to '" + n + "'.", 5701); return;
            }
            if ((m = Regex.Match(sql, @"^SELECT\s+SERVERPROPERTY\s*\(\s*N?'(\w+)'\s*\)(?:\s+AS\s+(\w+))?\s*;?$", O)).Success)
            {
                var p = m.Groups[1].Value.ToLowerInvariant();
                // Edition and ProductLevel are fixed here whatever Version holds; SQL Server
                // reports the installed ones.
                string v = p == "productversion" ? Version : p == "edition" ? "Express Edition (64-bit)" : p == "servername" ? Environment.MachineName + (Instance != null ? "\\" + Instance : "")
                    : p == "instancename" ? Instance : p == "machinename" ? Environment.MachineName : p == "productlevel" ? "SP3" : null;
                Scalar(r, m.Groups[2].Success ? m.Groups[2].Value : "", 's', v); return;
            }
            if ((m = Regex.Match(sql, @"^SELECT\s+(" + EX + @"(?:\s+AS\s+\w+)?(?:\s*,\s*" + EX + @"(?:\s+AS\s+\w+)?)*)\s*;?$", O)).Success)
            {
                var items = SplitTop(m.Groups[1].Value, ',').Select(it => Regex.Match(it, "^" + EX + @"(?:\s+AS\s+(\w+))?$", O)).ToArray();
                var vals = items.Select(it => Eval(it.Groups[1].Value, pars)).ToArray();
                var rs = new Rs(items.Select(it => it.Groups[2].Value).ToArray(), vals.Select(v => v is long || v is int ? 'i' : v is DateTime ? 'd' : v is double ? 'f' : v is bool ? 'b' : 's').ToArray());
                rs.Rows.Add(vals); r.Result(rs); return;
            }
            if ((m = Regex.Match(sql, @"^SELECT\s+DB_ID\s*\(\s*" + EX + @"\s*\)\s*;?$", O)).Success)
            {
                var n = Str(Eval(m.Groups[1].Value, pars)); int i = n == null ? -1 : DbNames().FindIndex(x => x.Equals(n, StringComparison.OrdinalIgnoreCase));
                // DB_ID is the position in DbNames, so ids shift after a drop; SQL Server keeps a
                // database's id.
                Scalar(r, "", 'i', i < 0 ? null : (object)(i + 1)); return;
            }
            if (Regex.IsMatch(sql, @"^SELECT\s+\*\s+FROM\s+sys\.tables\s*;?$", O))
            {
                var rs = new Rs(new[] { "name", "object_id", "schema_name" }, "sis".ToCharArray());
                foreach (var f in Directory.GetFiles(DbDir(s.Db) ?? Dbs, "*.tsv").Where(f => Path.GetFileName(f) != "files.tsv"))
                {
                    var n = Path.GetFileNameWithoutExtension(f); int dot = n.IndexOf('.');
                    rs.Rows.Add(new object[] { n.Substring(dot + 1), n.GetHashCode() & 0x7FFFFFFF, n.Substring(0, dot) });
                }
                r.Result(rs); return;
            }
            if (Regex.IsMatch(sql, @"CURSOR\s+FOR.*sysdatabases.*BACKUP\s+DATABASE", O)) { BackupScript(sql, pars, r); return; }
            if (Regex.IsMatch(sql, @"RESTORE\s+FILELISTONLY.*RESTORE\s+DATABASE", O)) { RestoreScript(sql, pars, r); return; }
            if ((m = Regex.Match(sql, @"^IF\s+NOT\s+EXISTS\s*\(\s*SELECT\s+\*\s+FROM\s+sys\.databases\s+WHERE\s+name\s*=\s*" + EX + @"\s*\).*CREATE\s+DATABASE", O)).Success)
            {
                var n = Str(Eval(m.Groups[1].Value, pars));
                if (DbName(n) == null) CreateDb(n);
                return;
            }
            if ((m = Regex.Match(sql, @"^CREATE\s+DATABASE\s+" + ID + @"\s*;?$", O)).Success)
            {
                var n = Unq(m.Groups[1].Value);
                if (DbName(n) != null) throw new SqlError(1801, "Database '" + n + "' already exists. Choose a different database name.");
                CreateDb(n); return;
            }
            if ((m = Regex.Match(sql, @"^ALTER\s+DATABASE\s+" + ID + @"\s+(.*)$", O)).Success)
            {
                var n = Unq(m.Groups[1].Value); var d = DbDir(n);
                if (d == null) throw new SqlError(5011, "User does not have permission to alter database '" + n + "', the database does not exist, or the database is not in a state that allows access checks.");
                var mf = Regex.Match(m.Groups[2].Value, @"^MODIFY\s+FILE\s*\((.*)\)\s*;?$", O);
                // Any ALTER DATABASE other than MODIFY FILE is accepted and ignored here.
                if (mf.Success) ModifyFile(d, mf.Groups[1].Value);
                return;
            }
            if ((m = Regex.Match(sql, @"^DROP\s+DATABASE\s+" + ID + @"\s*;?$", O)).Success)
            {
                var n = Unq(m.Groups[1].Value); var d = DbDir(n);
                if (d == null || SystemDbs.Contains(DbName(n))) throw new SqlError(3701, "Cannot drop the database '" + n + "', because it does not exist or you do not have permission.");
                Directory.Delete(d, true); return;
            }
            if ((m = Regex.Match(sql, @"^SELECT\s+name\s+FROM\s+(?:master\s*\.\s*dbo\s*\.\s*sysdatabases|(?:master\s*\.\s*)?sys\s*\.\s*databases)(?:\s+WHERE\s+(.*?))?\s*(?:ORDER\s+BY\s+name\s*)?;?$", O)).Success)
            {
                var w = Where(m.Groups[1].Value, pars);
                if (w == null) throw new SqlError(102, "Incorrect syntax (not understood by the stand-in): " + m.Groups[1].Value);
                var rs = new Rs(new[] { "name" }, new[] { 's' });
                foreach (var n in DbNames()) if (w(c => Unq(c).Equals("name", StringComparison.OrdinalIgnoreCase) ? n : null)) rs.Rows.Add(new object[] { n });
                r.Result(rs); return;
            }
            if ((m = Regex.Match(sql, @"^IF\s+(NOT\s+)?EXISTS\s*\(", O)).Success)
            {
                int open = m.Length - 1, close = Close(sql, open);
                if (close > 0)
                {
                    bool? ex = Exists(s, sql.Substring(open + 1, close - open - 1).Trim(), pars);
                    if (ex.HasValue)
                    {
                        var rest = sql.Substring(close + 1).Trim();
                        var be = Regex.Match(rest, @"^BEGIN\s+(.*)\s+END\s*;?$", O);
                        if (ex.Value != m.Groups[1].Success) Run(s, (be.Success ? be.Groups[1].Value : rest).Trim(), pars, r);
                        return;
                    }
                }
            }
            if ((m = Regex.Match(sql, @"^(CREATE|ALTER)\s+PROC(?:EDURE)?\s+" + ID, O)).Success)
            {
                var f = TableFile(s, m.Groups[2].Value, ".proc");
                // Only an existing procedure file blocks CREATE; SQL Server also gives 2714 when a
                // table has the name.
                if (m.Groups[1].Value.ToUpper() == "CREATE" && File.Exists(f)) throw new SqlError(2714, "There is already an object named '" + SplitId(m.Groups[2].Value).Last() + "' in the database.");
                // ALTER on a procedure that does not exist creates it here; SQL Server fails with
                // an invalid object name.
                File.WriteAllText(f, sql); return;
            }
            if ((m = Regex.Match(sql, @"^DROP\s+PROC(?:EDURE)?\s+" + ID + @"\s*;?$", O)).Success)
            {
                var f = TableFile(s, m.Groups[1].Value, ".proc");
                if (f == null || !File.Exists(f)) throw new SqlError(3701, "Cannot drop the procedure '" + SplitId(m.Groups[1].Value).Last() + "', because it does not exist or you do not have permission.");
                File.Delete(f); return;
            }
            if ((m = Regex.Match(sql, @"^EXEC(?:UTE)?\s+" + ID + @"(.*?)\s*;?$", O)).Success && !m.Groups[1].Value.StartsWith("("))
            {
                var p = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (var a in SplitTop(m.Groups[2].Value, ',').Where(a => a.Length > 0))
                {
                    var am = Regex.Match(a, @"^(@\w+)\s*=\s*" + EX + "$", O);
                    if (am.Success) p[am.Groups[1].Value] = Eval(am.Groups[2].Value, pars);
                }
                Call(s, m.Groups[1].Value, p, r); return;
            }
            if (Dml(s, sql, pars, r)) return;
            Other(s, sql, r);
        }

        void Scalar(Reply r, string name, char t, object v) { var rs = new Rs(new[] { name }, new[] { t }); rs.Rows.Add(new[] { v }); r.Result(rs); }

        bool? Exists(Session s, string q, Dictionary<string, object> pars)
        {
            Match m;
            if ((m = Regex.Match(q, @"^SELECT\s+(?:1|\*)\s+FROM\s+INFORMATION_SCHEMA\.TABLES\s+WHERE\s+(.*)$", O)).Success)
            {
                var w = Where(m.Groups[1].Value, pars); if (w == null) return null;
                var dd = DbDir(s.Db); if (dd == null) return false;
                return Directory.GetFiles(dd, "*.tsv").Select(Path.GetFileNameWithoutExtension).Where(n => n != "files").Any(n =>
                    w(c => { var k = Unq(c).ToUpperInvariant(); int dot = n.IndexOf('.'); return k == "TABLE_NAME" ? n.Substring(dot + 1) : k == "TABLE_SCHEMA" ? n.Substring(0, dot) : k == "TABLE_CATALOG" ? s.Db : null; }));
            }
            if ((m = Regex.Match(q, @"^SELECT\s+\*\s+FROM\s+sys\.objects\s+WHERE\s+object_id\s*=\s*OBJECT_ID\s*\(\s*N?'([^']*)'\s*\)", O)).Success)
            {
                var tf = TableFile(s, m.Groups[1].Value); var pf = TableFile(s, m.Groups[1].Value, ".proc");
                return tf != null && (File.Exists(tf) || File.Exists(pf));
            }
            if ((m = Regex.Match(q, @"^SELECT\s+(?:\*|name)\s+FROM\s+(?:master\s*\.\s*dbo\s*\.\s*sysdatabases|(?:master\s*\.\s*)?sys\s*\.\s*databases)\s+WHERE\s+name\s*=\s*" + EX + "$", O)).Success)
                return DbName(Str(Eval(m.Groups[1].Value, pars))) != null;
            if ((m = Regex.Match(q, @"^SELECT\s+(?:1|\*)\s+FROM\s+" + ID + @"(?:\s+WHERE\s+(.*))?$", O)).Success)
            {
                var t = Tab(s, m.Groups[1].Value, !IsProduct(m.Groups[1].Value)); if (t == null) return null;
                var w = Where(m.Groups[2].Value, pars); if (w == null) return null;
                return t.Rows.Any(row => w(c => row[t.Col(c)]));
            }
            return null;
        }

        static bool IsProduct(string id) { var n = SplitId(id).Last(); return ProductTables.Any(p => p.Equals(n, StringComparison.OrdinalIgnoreCase)); }

        // Single SELECT / INSERT / UPDATE / DELETE on a table kept in the state.
        bool Dml(Session s, string sql, Dictionary<string, object> pars, Reply r)
        {
            Match m; sql = sql.TrimEnd(';', ' ', '\r', '\n', '\t');
            if ((m = Regex.Match(sql, @"^SELECT\s+(.+?)\s+FROM\s+" + ID + @"(?:\s+WHERE\s+(.+))?$", O)).Success)
            {
                var t = Tab(s, m.Groups[2].Value, IsProduct(m.Groups[2].Value)); if (t == null) return false;
                var w = Where(m.Groups[3].Value, pars); if (w == null) return false;
                var rows = t.Rows.Where(row => w(c => row[t.Col(c)])).ToList();
                var items = SplitTop(m.Groups[1].Value, ',');
                if (items.Length == 1 && Regex.IsMatch(items[0], @"^count\s*\(\s*\*\s*\)$", O)) { Scalar(r, "", 'i', rows.Count); return true; }
                var cols = items.Length == 1 && items[0] == "*" ? Enumerable.Range(0, t.Cols.Count).ToArray() : items.Select(t.Col).ToArray();
                var rs = new Rs(cols.Select(c => t.Cols[c]).ToArray(), cols.Select(c => t.Types[c]).ToArray());
                foreach (var row in rows) rs.Rows.Add(cols.Select(c => t.Typed(c, row[c])).ToArray());
                r.Result(rs); return true;
            }
            if ((m = Regex.Match(sql, @"^INSERT\s+(?:INTO\s+)?" + ID + @"\s*\(([^)]*)\)\s*(?:VALUES\s*\((.*)\)|SELECT\s+(.*?)\s+FROM\s+" + ID + ")$", O)).Success)
            {
                var t = Tab(s, m.Groups[1].Value, IsProduct(m.Groups[1].Value)); if (t == null) return false;
                var cols = SplitTop(m.Groups[2].Value, ',').Select(t.Col).ToArray();
                string[] vals;
                if (m.Groups[3].Success) vals = SplitTop(m.Groups[3].Value, ',').Select(v => Str(Eval(v, pars))).ToArray();
                else
                {
                    var src = Tab(s, m.Groups[5].Value);
                    vals = SplitTop(m.Groups[4].Value, ',').Select(it =>
                    {
                        it = Regex.Replace(it, @"\s+AS\s+\w+$", "", O);
                        var mm = Regex.Match(it, @"^MAX\s*\(\s*(\w+)\s*\)\s*(?:\+\s*(\d+))?$", O);
                        if (!mm.Success) return Str(Eval(it, pars));
                        int c = src.Col(mm.Groups[1].Value); var nums = src.Rows.Where(x => x[c] != null).Select(x => long.Parse(x[c])).ToList();
                        return nums.Count == 0 ? null : (nums.Max() + (mm.Groups[2].Success ? long.Parse(mm.Groups[2].Value) : 0)).ToString();
                    }).ToArray();
                }
                // Both mismatches give 110 here; SQL Server gives 109 when there are more columns
                // than values.
                if (vals.Length != cols.Length) throw new SqlError(110, "There are fewer columns in the INSERT statement than values specified in the VALUES clause.");
                var row = new string[t.Cols.Count];
                // Columns not listed stay NULL; SQL Server defaults and identity values are not
                // applied.
                for (int i = 0; i < cols.Length; i++) row[cols[i]] = vals[i];
                t.Rows.Add(row); t.Save(); r.Count(1); return true;
            }
            if ((m = Regex.Match(sql, @"^UPDATE\s+" + ID + @"\s+SET\s+(.+?)(?:\s+WHERE\s+(.+))?$", O)).Success)
            {
                var t = Tab(s, m.Groups[1].Value, IsProduct(m.Groups[1].Value)); if (t == null) return false;
                var w = Where(m.Groups[3].Value, pars); if (w == null) return false;
                var sets = new List<KeyValuePair<int, string>>();
                foreach (var a in SplitTop(m.Groups[2].Value, ','))
                {
                    var am = Regex.Match(a, @"^" + ID + @"\s*=\s*" + EX + "$", O);
                    if (!am.Success) return false;
                    sets.Add(new KeyValuePair<int, string>(t.Col(am.Groups[1].Value), Str(Eval(am.Groups[2].Value, pars))));
                }
                int n = 0;
                foreach (var row in t.Rows.Where(row => w(c => row[t.Col(c)])).ToList()) { foreach (var kv in sets) row[kv.Key] = kv.Value; n++; }
                t.Save(); r.Count(n); return true;
            }
            if ((m = Regex.Match(sql, @"^DELETE\s+(?:FROM\s+)?" + ID + @"(?:\s+WHERE\s+(.+))?$", O)).Success)
            {
                var t = Tab(s, m.Groups[1].Value, IsProduct(m.Groups[1].Value)); if (t == null) return false;
                var w = Where(m.Groups[2].Value, pars); if (w == null) return false;
                int n = t.Rows.RemoveAll(row => w(c => row[t.Col(c)]));
                t.Save(); r.Count(n); return true;
            }
            return false;
        }

        // Any other batch: CREATE/DROP TABLE change the state, PRINT gives INFO, RAISERROR/THROW give their error.
        void Other(Session s, string sql, Reply r)
        {
            var body = Regex.Replace(sql, @"--[^\n]*|/\*.*?\*/", "", O);
            bool isModule = Regex.IsMatch(body, @"^\s*(CREATE|ALTER)\s+(PROC|PROCEDURE|FUNCTION|TRIGGER|VIEW)\b", O);
            foreach (Match m in Regex.Matches(body, @"\bCREATE\s+TABLE\s+" + ID + @"\s*\(", O))
            {
                // Temporary tables and table variables are never stored here, unlike SQL Server,
                // which creates #tables in tempdb.
                var id = m.Groups[1].Value; if (id.StartsWith("#") || id.StartsWith("@") || isModule) continue;
                var f = TableFile(s, id); if (f == null || File.Exists(f)) continue;
                int close = Close(body, m.Index + m.Length - 1); if (close < 0) continue;
                var t = new Table { File = f };
                foreach (var def in SplitTop(body.Substring(m.Index + m.Length, close - m.Index - m.Length), ','))
                {
                    var dm = Regex.Match(def, @"^(\[[^\]]+\]|\w+)\s+\[?(\w+)", O);
                    if (!dm.Success || Regex.IsMatch(dm.Groups[1].Value, "^(CONSTRAINT|PRIMARY|UNIQUE|FOREIGN|INDEX|CHECK)$", O)) continue;
                    var ty = dm.Groups[2].Value.ToLowerInvariant();
                    t.Cols.Add(Unq(dm.Groups[1].Value));
                    t.Types.Add(ty.EndsWith("int") ? 'i' : ty == "bit" ? 'b' : ty == "xml" ? 'x' : ty.Contains("date") ? 'd' : Regex.IsMatch(ty, "^(float|real|decimal|numeric|money)$") ? 'f' : 's');
                }
                t.Save();
            }
            if (!isModule)
                foreach (Match m in Regex.Matches(body, @"\bDROP\s+TABLE\s+" + ID, O))
                {
                    // Dropping a table that does not exist succeeds silently here; SQL Server
                    // raises error 3701.
                    var f = TableFile(s, m.Groups[1].Value); if (f != null && File.Exists(f)) File.Delete(f);
                }
            if (isModule) return;
            foreach (Match m in Regex.Matches(body, @"\bPRINT\s+N?'((?:[^']|'')*)'|\bRAISERROR\s*\(\s*N?'((?:[^']|'')*)'\s*,\s*(\d+)\s*,\s*(\d+)((?:\s*,\s*(?:N?'(?:[^']|'')*'|-?\d+))*)|\bTHROW\s+(\d+)\s*,\s*N?'((?:[^']|'')*)'\s*,\s*(\d+)", O))
            {
                if (m.Groups[1].Success) r.Info(m.Groups[1].Value.Replace("''", "'"));
                else if (m.Groups[2].Success)
                {
                    int sev = int.Parse(m.Groups[3].Value); var text = m.Groups[2].Value.Replace("''", "'");
                    var args = new Queue<string>(SplitTop(m.Groups[5].Value, ',').Where(a => a.Length > 0).Select(a => Str(Eval(a, null))));
                    text = Regex.Replace(text, "%[-+ #0]*\\d*[sdiuxX]", x => args.Count > 0 ? args.Dequeue() : x.Value);
                    if (sev > 10) r.Msg(true, 50000, sev, text, int.Parse(m.Groups[4].Value)); else r.Msg(false, 50000, sev, text, int.Parse(m.Groups[4].Value));
                }
                else r.Msg(true, int.Parse(m.Groups[6].Value), 16, m.Groups[7].Value.Replace("''", "'"), int.Parse(m.Groups[8].Value));
            }
        }

        void ModifyFile(string d, string spec)
        {
            var files = ReadFiles(d);
            string name = Unq(Regex.Match(spec, @"NAME\s*=\s*N?'?([^',\s)]+)", O).Groups[1].Value);
            var f = files.FirstOrDefault(x => x[0].Equals(name, StringComparison.OrdinalIgnoreCase));
            if (f == null) throw new SqlError(5041, "MODIFY FILE failed. File '" + name + "' does not exist.");
            foreach (Match m in Regex.Matches(spec, @"\b(SIZE|MAXSIZE)\s*=\s*(UNLIMITED|(\d+)\s*(KB|MB|GB|TB)?)", O))
            {
                long pages = -1;
                if (m.Groups[3].Success) { var u = m.Groups[4].Value.ToUpper(); pages = long.Parse(m.Groups[3].Value) * (u == "KB" ? 1 : u == "GB" ? 131072 : u == "TB" ? 134217728 : 128) / (u == "KB" ? 8 : 1); }
                f[m.Groups[1].Value.ToUpper() == "SIZE" ? 3 : 4] = pages.ToString();
            }
            WriteFiles(d, files);
        }

        // ---- backup / restore ----
        void Backup(string db, string file, string display)
        {
            var path = HostPath(file);
            if (!Directory.Exists(Path.GetDirectoryName(path)))
            {
                throw new SqlError(3201, "Cannot open backup device '" + display + "'. Operating system error 3(The system cannot find the path specified.).");
            }
            var sb = new StringBuilder("STANDIN-BAK\t" + db + "\n");
            foreach (var f in Directory.GetFiles(DbDir(db)).OrderBy(x => x))
                sb.Append('\u0001').Append(Path.GetFileName(f)).Append('\n').Append(File.ReadAllText(f).TrimEnd('\n')).Append('\n');
            File.WriteAllText(path, sb.ToString());
            File.AppendAllText(Path.Combine(Dir, "backupset.tsv"), db + "\t" + display + "\t" + DateTime.Now.ToString("o") + "\n");
        }

        Dictionary<string, string> ReadBak(string display)
        {
            var path = HostPath(display);
            if (!File.Exists(path)) throw new SqlError(3201, "Cannot open backup device '" + display + "'. Operating system error 2(The system cannot find the file specified.).");
            var text = File.ReadAllText(path);
            if (!text.StartsWith("STANDIN-BAK\t")) throw new SqlError(3241, "The media family on device '" + display + "' is incorrectly formed. SQL Server cannot process this media family.");
            return text.Split('\u0001').Skip(1).ToDictionary(p => p.Substring(0, p.IndexOf('\n')), p => p.Substring(p.IndexOf('\n') + 1));
        }

        void BackupScript(string sql, Dictionary<string, object> pars, Reply r)
        {
            var wm = Regex.Match(sql, @"FROM\s+master\.dbo\.sysdatabases\s+WHERE\s+(.*?)\s+DECLARE\s", O);
            var w = Where(wm.Groups[1].Value, pars);
            if (w == null) throw new SqlError(102, "Incorrect syntax (not understood by the stand-in).");
            string path = Str(pars["@path"]) ?? "", date = Str(pars["@fileDate"]);
            var rs = new Rs(new[] { "DB_NAME", "BACKUP_FILE_NAME" }, new[] { 's', 's' });
            foreach (var n in DbNames().Where(n => w(c => Unq(c).Equals("name", StringComparison.OrdinalIgnoreCase) ? n : null)))
            {
                var file = path + n + (!string.IsNullOrEmpty(date) ? "_" + date : "") + ".BAK";
                r.Info(file);
                try { Backup(n, file, file); }
                catch (SqlError e) { r.Error(e.Number, e.Message); r.Error(3013, "BACKUP DATABASE is terminating abnormally."); continue; }
                // Page count and time are fixed here; SQL Server reports the real figures.
                r.Info("BACKUP DATABASE successfully processed 0 pages in 0.001 seconds.", 3014);
                rs.Rows.Add(new object[] { n, file });
            }
            r.Result(rs);
        }

        void RestoreScript(string sql, Dictionary<string, object> pars, Reply r)
        {
            string newDb = Str(pars["@NewDBName"]), bak = Str(pars["@BackupPath"]);
            object destObj; string dest = pars.TryGetValue("@DestinationPath", out destObj) ? Str(destObj) : null;
            bool withMove = sql.IndexOf("@DestinationPath", StringComparison.OrdinalIgnoreCase) >= 0;
            if (string.IsNullOrEmpty(newDb) || bak == null) throw new SqlError(137, "Must declare the scalar variable \"@NewDBName\".");
            if (!Version.StartsWith("10") && !bak.Contains("\\"))
            {
                var bs = Path.Combine(Dir, "backupset.tsv");
                var last = File.Exists(bs) ? File.ReadAllLines(bs).Select(l => l.Split('\t')[1]).LastOrDefault() : null;
                if (last != null && last.Contains("\\")) last = last.Substring(0, last.LastIndexOf('\\'));
                bak = last + "\\" + bak;
            }
            Dictionary<string, string> parts;
            try { parts = ReadBak(bak); }
            catch (SqlError e) { r.Error(e.Number, e.Message); throw new SqlError(3013, "RESTORE FILELIST is terminating abnormally."); }
            var files = parts["files.tsv"].Split('\n').Where(l => l.Length > 0).Select(l => l.Split('\t')).ToList();
            string[] data = files.First(f => f[2] == "D"), log = files.First(f => f[2] == "L");
            string nd, nl;
            if (withMove)
            {
                if (string.IsNullOrWhiteSpace(dest)) dest = Phys("") + Path.DirectorySeparatorChar;
                nd = dest + newDb + ".mdf"; nl = dest + newDb + "_1.ldf";
            }
            else
            {
                string pd = data[1].EndsWith(".mdf", StringComparison.OrdinalIgnoreCase) ? data[1] : data[1] + ".mdf";
                string pl = log[1].EndsWith(".ldf", StringComparison.OrdinalIgnoreCase) ? log[1] : log[1] + ".ldf";
                nd = Regex.Replace(pd, @"\.mdf", "___" + newDb.Replace("$", "$$") + ".mdf", RegexOptions.IgnoreCase);
                nl = Regex.Replace(pl, @"\.ldf", "___" + newDb.Replace("$", "$$") + ".ldf", RegexOptions.IgnoreCase);
            }
            var old = DbDir(newDb);
            if (old != null) { if (SystemDbs.Contains(DbName(newDb))) throw new SqlError(3101, "Exclusive access could not be obtained because the database is in use."); Directory.Delete(old, true); }
            var d = Path.Combine(Dbs, newDb); Directory.CreateDirectory(d);
            File.AppendAllText(Path.Combine(Dir, "sysdatabases.txt"), newDb + "\n");
            foreach (var kv in parts.Where(p => p.Key != "files.tsv")) File.WriteAllText(Path.Combine(d, kv.Key), kv.Value);
            data[1] = nd; log[1] = nl; WriteFiles(d, files);
            for (int p = 10; p <= 100; p += 10) r.Info(p + " percent processed.", 3211);
            // The same fixed figures as BACKUP; the percent messages above are fixed too.
            r.Info("RESTORE DATABASE successfully processed 0 pages in 0.001 seconds.", 3014);
            var rs = new Rs(new[] { "", "" }, new[] { 's', 's' }); rs.Rows.Add(new object[] { nd, nl }); r.Result(rs);
        }
    }
}
