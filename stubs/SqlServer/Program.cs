// Stand-in for SQL Server: a small TDS 7.4 server on 127.0.0.1 (no encryption) that answers the statements
// the program sends from state kept as files under a data folder (see Engine.cs). Not a database engine.
// Usage: mono SqlServerStandIn.exe PORT DATADIR [-instance NAME] [-login USER:PASSWORD]... [-version 10.50.6000.34]
// PORT 0 picks a free port; the first stdout line is "listening on 127.0.0.1,PORT".
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2) { Console.Error.WriteLine("usage: SqlServerStandIn.exe PORT DATADIR [-instance NAME] [-login USER:PASSWORD]... [-version V]"); return 2; }
            var eng = new Engine(Path.GetFullPath(args[1]));
            string inst = null;
            for (int i = 2; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "-instance") inst = args[i + 1];
                else if (args[i] == "-version") eng.Version = args[i + 1];
                else if (args[i] == "-login") { var p = args[i + 1].Split(new[] { ':' }, 2); eng.Logins[p[0]] = p.Length > 1 ? p[1] : ""; }
            }
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            eng.Instance = inst;
            if (inst != null) StartBrowser(inst, port, eng.Version);
            Console.WriteLine("listening on 127.0.0.1," + port);
            Console.Out.Flush();
            while (true)
            {
                var c = listener.AcceptTcpClient();
                new Thread(() => new Session(c, eng).Run()) { IsBackground = true }.Start();
            }
        }

        // SQL Server Browser (SSRP, UDP 1434): answers instance requests with the TCP port.
        static void StartBrowser(string inst, int port, string ver)
        {
            UdpClient u;
            try { u = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1434)); }
            catch (Exception e) { Console.Error.WriteLine("browser not started (UDP 1434): " + e.Message); return; }
            string text = "ServerName;" + Environment.MachineName + ";InstanceName;" + inst + ";IsClustered;No;Version;" + ver + ";tcp;" + port + ";;";
            new Thread(() =>
            {
                while (true)
                {
                    try
                    {
                        var from = new IPEndPoint(IPAddress.Any, 0);
                        var req = u.Receive(ref from);
                        // Requests of types 2 to 4 are answered and all others, including 0x0F,
                        // are dropped, whereas the real SQL Server Browser also answers the
                        // dedicated admin connection request (0x0F) with that port.
                        if (req.Length == 0 || req[0] < 2 || req[0] > 4) continue;
                        if (req[0] == 4 && !string.Equals(Encoding.ASCII.GetString(req, 1, req.Length - 1).TrimEnd('\0'), inst, StringComparison.OrdinalIgnoreCase)) continue;
                        var b = Encoding.ASCII.GetBytes(text);
                        var resp = new byte[b.Length + 3];
                        resp[0] = 5; resp[1] = (byte)b.Length; resp[2] = (byte)(b.Length >> 8);
                        Buffer.BlockCopy(b, 0, resp, 3, b.Length);
                        u.Send(resp, resp.Length, from);
                    }
                    catch (Exception e) { Console.Error.WriteLine("browser: " + e.Message); }
                }
            }) { IsBackground = true }.Start();
        }
    }

    /// <summary>Result set: column names, type codes (i int, s nvarchar, f float, b bit, d datetime, x xml), rows.</summary>
    class Rs
    {
        public string[] Names; public char[] Types; public List<object[]> Rows = new List<object[]>();
        public Rs(string[] names, char[] types) { Names = names; Types = types; }
    }

    /// <summary>Tokens of one answer, written into a buffer and sent as packets.</summary>
    class Reply
    {
        public MemoryStream B = new MemoryStream();
        public bool Failed, InProc;
        public Dictionary<string, object> Out = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        public void W(params byte[] b) { B.Write(b, 0, b.Length); }
        public void U16(int v) { W((byte)v, (byte)(v >> 8)); }
        public void U32(long v) { U16((int)(v & 0xFFFF)); U16((int)(v >> 16)); }
        public void U64(long v) { U32(v & 0xFFFFFFFFL); U32(v >> 32); }
        public void BVar(string s) { s = s ?? ""; W((byte)s.Length); W(Encoding.Unicode.GetBytes(s)); }
        public void Msg(bool error, int num, int cls, string text, int state = 1)
        {
            if (error) Failed = true;
            var body = new Reply();
            body.U32(num); body.W((byte)state, (byte)cls); body.U16(text.Length); body.W(Encoding.Unicode.GetBytes(text));
            // Every message names the server "STANDIN" with an empty procedure name and line
            // number 1, where SQL Server reports its own server name and the procedure and line
            // that raised the message.
            body.BVar("STANDIN"); body.BVar(""); body.U32(1);
            W(error ? (byte)0xAA : (byte)0xAB); U16((int)body.B.Length); W(body.B.ToArray());
        }
        public void Error(int num, string text, int cls = 16) { Msg(true, num, cls, text); }
        public void Info(string text, int num = 0) { Msg(false, num, 0, text); }
        public void EnvChange(byte type, string nv, string ov)
        {
            var body = new Reply(); body.W(type); body.BVar(nv); body.BVar(ov);
            W(0xE3); U16((int)body.B.Length); W(body.B.ToArray());
        }
        public void Done(int status, long count, byte token = 0, int cmd = 0xC1)
        {
            W(token != 0 ? token : InProc ? (byte)0xFF : (byte)0xFD);
            U16(status | (Failed && (status & 1) == 0 ? 2 : 0)); U16(cmd); U64(count);
        }
        public void Count(long n) { Done(0x11, n, 0, 0xC3); }
        public void TypeInfo(char t)
        {
            switch (t)
            {
                case 'i': W(0x26, 4); break;
                case 'f': W(0x6D, 8); break;
                case 'b': W(0x68, 1); break;
                case 'd': W(0x6F, 8); break;
                case 'x': W(0xF1, 0); break;
                default: W(0xE7); U16(8000); W(Collation); break;
            }
        }
        public void Value(char t, object v)
        {
            if (v == null || v is DBNull) { if (t == 's') U16(0xFFFF); else if (t == 'x') U64(-1); else W(0); return; }
            switch (t)
            {
                case 'i': W(4); U32(Convert.ToInt32(v)); break;
                case 'f': W(8); W(BitConverter.GetBytes(Convert.ToDouble(v))); break;
                case 'b': W(1, (byte)(Convert.ToBoolean(v) ? 1 : 0)); break;
                case 'd':
                    var d = Convert.ToDateTime(v); var b = new DateTime(1900, 1, 1);
                    W(8); U32((d.Date - b).Days); U32((long)Math.Round((d - d.Date).TotalMilliseconds * 0.3)); break;
                case 'x': var x = Encoding.Unicode.GetBytes((string)v); U64(x.Length); if (x.Length > 0) { U32(x.Length); W(x); } U32(0); break;
                default: var s = Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)); U16(s.Length); W(s); break;
            }
        }
        public void Result(Rs rs)
        {
            W(0x81); U16(rs.Names.Length);
            for (int i = 0; i < rs.Names.Length; i++) { U32(0); U16(1); TypeInfo(rs.Types[i]); BVar(rs.Names[i]); }
            foreach (var row in rs.Rows) { W(0xD1); for (int i = 0; i < row.Length; i++) Value(rs.Types[i], row[i]); }
            Done(0x11, rs.Rows.Count);
        }
    }

    /// <summary>One client connection: PRELOGIN, LOGIN7, SQL batches, RPC, attention.</summary>
    class Session
    {
        readonly TcpClient client; readonly Stream s; readonly Engine eng;
        public string Db = "master", LoginDb = "master", User = "";
        int packetSize = 4096; byte packetId;

        public Session(TcpClient c, Engine e) { client = c; s = c.GetStream(); eng = e; }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte type, status;
                    var msg = ReadMessage(out type, out status);
                    if (msg == null) break;
                    // Either reset-connection bit only puts the database back to the login
                    // database, while SQL Server also resets other session state such as SET
                    // options and temporary tables.
                    if ((status & 0x18) != 0) Db = LoginDb;
                    var r = new Reply();
                    if (type == 0x12) PreLogin(r);
                    else if (type == 0x10) { if (!Login(msg, r)) { Send(r); break; } }
                    else if (type == 0x01) { lock (eng) eng.Execute(this, Encoding.Unicode.GetString(msg, Skip(msg), msg.Length - Skip(msg)), new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), r); r.Done(0, 0); }
                    else if (type == 0x03) lock (eng) Rpc(msg, r);
                    else if (type == 0x06) r.Done(0x20, 0);
                    else r.Done(0, 0);
                    Send(r);
                }
            }
            catch (Exception e) { if (!(e is IOException)) Console.Error.WriteLine("session: " + e); }
            finally { client.Close(); }
        }

        static int Skip(byte[] m) { return m.Length >= 4 ? BitConverter.ToInt32(m, 0) : 0; }

        byte[] ReadMessage(out byte type, out byte status)
        {
            var ms = new MemoryStream(); type = 0; status = 0; bool first = true;
            while (true)
            {
                var h = ReadExact(8);
                if (h == null) return null;
                if (first) { type = h[0]; status = h[1]; first = false; }
                var body = ReadExact(((h[2] << 8) | h[3]) - 8);
                if (body == null) return null;
                ms.Write(body, 0, body.Length);
                if ((h[1] & 1) != 0) return ms.ToArray();
            }
        }

        byte[] ReadExact(int n)
        {
            var b = new byte[n]; int o = 0;
            while (o < n) { int k = s.Read(b, o, n - o); if (k <= 0) return null; o += k; }
            return b;
        }

        void Send(Reply r)
        {
            var data = r.B.ToArray(); int max = packetSize - 8, o = 0;
            do
            {
                int n = Math.Min(max, data.Length - o);
                var p = new byte[n + 8];
                p[0] = 4; p[1] = (byte)(o + n >= data.Length ? 1 : 0); p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8);
                // The SPID in every packet header is fixed at 51 for all sessions, unlike SQL
                // Server, which sends each session's own process id.
                p[4] = 0; p[5] = 51; p[6] = ++packetId;
                Buffer.BlockCopy(data, o, p, 8, n);
                s.Write(p, 0, p.Length); o += n;
            } while (o < data.Length);
            s.Flush();
        }

        void PreLogin(Reply r)
        {
            // VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID, MARS, terminator
            byte[][] opts = { new byte[] { 10, 50, 0x17, 0x70, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0, 0, 0, 0 }, new byte[] { 0 } };
            int off = opts.Length * 5 + 1;
            for (int i = 0; i < opts.Length; i++) { r.W((byte)i, (byte)(off >> 8), (byte)off, 0, (byte)opts[i].Length); off += opts[i].Length; }
            r.W(0xFF);
            foreach (var o in opts) r.W(o);
        }

        static string LoginStr(byte[] m, int at, bool pwd = false)
        {
            int off = BitConverter.ToUInt16(m, at), len = BitConverter.ToUInt16(m, at + 2) * 2;
            var b = new byte[len]; Buffer.BlockCopy(m, off, b, 0, len);
            if (pwd) for (int i = 0; i < len; i++) { int x = b[i] ^ 0xA5; b[i] = (byte)(((x << 4) | (x >> 4)) & 0xFF); }
            return Encoding.Unicode.GetString(b);
        }

        bool Login(byte[] m, Reply r)
        {
            User = LoginStr(m, 40);
            string pwd = LoginStr(m, 44, true), db = LoginStr(m, 68);
            packetSize = Math.Max(512, Math.Min(32767, BitConverter.ToInt32(m, 8)));
            if (packetSize == 0) packetSize = 4096;
            string expected;
            // With no -login given, any user name and password is accepted, whereas SQL Server
            // always checks the credentials.
            if (eng.Logins.Count > 0 && !(eng.Logins.TryGetValue(User, out expected) && expected == pwd))
            { r.Error(18456, "Login failed for user '" + User + "'.", 14); r.Done(2, 0); return false; }
            if (db.Length == 0) db = "master";
            lock (eng)
                if (eng.DbDir(db) == null)
                {
                    r.Error(4060, "Cannot open database \"" + db + "\" requested by the login. The login failed.", 11);
                    r.Error(18456, "Login failed for user '" + User + "'.", 14); r.Done(2, 0); return false;
                }
            Db = LoginDb = eng.DbName(db);
            r.EnvChange(1, Db, "master");
            r.Info("Changed database context to '" + Db + "'.", 5701);
            r.W(0xE3); r.U16(8); r.W(7, 5); r.W(Reply.Collation); r.W(0);
            r.EnvChange(2, "us_english", "");
            r.Info("Changed language setting to us_english.", 5703);
            var ack = new Reply();
            // The LOGINACK always reports TDS 7.4 and server version 10.50.6000, matching the
            // fixed PRELOGIN version bytes. The -version argument only changes the Browser reply,
            // while SQL Server reports its actual build in both places.
            ack.W(1, 0x74, 0, 0, 4); ack.BVar("Microsoft SQL Server"); ack.W(10, 50, 0x17, 0x70);
            r.W(0xAD); r.U16((int)ack.B.Length); r.W(ack.B.ToArray());
            r.EnvChange(4, packetSize.ToString(), "4096");
            r.Done(0, 0);
            return true;
        }

        void Rpc(byte[] m, Reply r)
        {
            int p = Skip(m);
            string proc;
            int nameLen = BitConverter.ToUInt16(m, p); p += 2;
            if (nameLen == 0xFFFF) { int id = BitConverter.ToUInt16(m, p); p += 2; proc = id == 10 ? "sp_executesql" : "#" + id; }
            else { proc = Encoding.Unicode.GetString(m, p, nameLen * 2); p += nameLen * 2; }
            p += 2;
            var names = new List<string>(); var vals = new List<object>(); var outs = new List<int>();
            while (p < m.Length && m[p] != 0x80 && m[p] != 0xFF && m[p] != 0xFE)
            {
                int nl = m[p++]; string name = Encoding.Unicode.GetString(m, p, nl * 2); p += nl * 2;
                byte st = m[p++];
                if ((st & 1) != 0) outs.Add(names.Count);
                names.Add(name); vals.Add(ReadValue(m, ref p));
            }
            r.InProc = true;
            var pars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            if (proc == "sp_executesql")
            {
                for (int i = 2; i < names.Count; i++) pars[names[i].Trim()] = vals[i];
                eng.Execute(this, vals.Count > 0 ? vals[0] as string ?? "" : "", pars, r);
            }
            else
            {
                for (int i = 0; i < names.Count; i++) pars[names[i].Trim()] = vals[i];
                eng.CallProc(this, proc, pars, r);
            }
            r.W(0x79); r.U32(r.Failed ? 1 : 0);
            foreach (int i in outs)
            {
                object v; if (!r.Out.TryGetValue(names[i].Trim(), out v)) v = vals[i];
                // Output parameters are sent back as int for whole-number values and
                // nvarchar(4000) for everything else. SQL Server instead returns each output
                // parameter with the type that was declared for it.
                char t = v is int || v is long || v is short || v is byte ? 'i' : 's';
                r.W(0xAC); r.U16(i); r.BVar(names[i]); r.W(1); r.U32(0); r.U16(1); r.TypeInfo(t); r.Value(t, v);
            }
            r.Done(0, 0, 0xFE);
        }

        static object ReadValue(byte[] m, ref int p)
        {
            byte t = m[p++];
            switch (t)
            {
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD: case 0xF1:
                    {
                        int max = t == 0xF1 ? 0xFFFF : BitConverter.ToUInt16(m, p); p += t == 0xF1 ? 1 : 2; // xml: schema-present byte (0), then PLP
                        bool text = t != 0xA5 && t != 0xAD && t != 0xF1;
                        if (text) p += 5;
                        byte[] b;
                        if (max == 0xFFFF)
                        {
                            ulong total = BitConverter.ToUInt64(m, p); p += 8;
                            if (total == ulong.MaxValue) return DBNull.Value;
                            var ms = new MemoryStream();
                            for (int n; (n = BitConverter.ToInt32(m, p)) != 0; p += 4 + n) ms.Write(m, p + 4, n);
                            p += 4; b = ms.ToArray();
                        }
                        else
                        {
                            int n = BitConverter.ToUInt16(m, p); p += 2;
                            if (n == 0xFFFF) return DBNull.Value;
                            b = new byte[n]; Buffer.BlockCopy(m, p, b, 0, n); p += n;
                        }
                        if (t == 0xF1) return Encoding.Unicode.GetString(b).TrimStart('\uFEFF');
                        if (!text) return b;
                        return t == 0xE7 || t == 0xEF ? Encoding.Unicode.GetString(b) : Encoding.GetEncoding(1252).GetString(b);
                    }
                case 0x63: case 0x23: case 0x22:
                    {
                        p += 4; if (t != 0x22) p += 5;
                        int n = BitConverter.ToInt32(m, p); p += 4;
                        if (n == -1) return DBNull.Value;
                        var b = new byte[n]; Buffer.BlockCopy(m, p, b, 0, n); p += n;
                        return t == 0x63 ? Encoding.Unicode.GetString(b) : t == 0x23 ? (object)Encoding.GetEncoding(1252).GetString(b) : b;
                    }
                case 0x6A: case 0x6C:
                    {
                        p++; p++; int scale = m[p++]; int n = m[p++];
                        if (n == 0) return DBNull.Value;
                        bool pos = m[p] == 1; decimal v = 0;
                        for (int i = n - 1; i >= 1; i--) v = v * 256 + m[p + i];
                        p += n; for (int i = 0; i < scale; i++) v /= 10;
                        return pos ? v : -v;
                    }
                case 0x28: { int n = m[p++]; if (n == 0) return DBNull.Value; int d = m[p] | m[p + 1] << 8 | m[p + 2] << 16; p += n; return new DateTime(1, 1, 1).AddDays(d); }
                case 0x29: case 0x2A: case 0x2B:
                    {
                        int scale = m[p++]; int n = m[p++]; if (n == 0) return DBNull.Value;
                        int tl = n - (t == 0x2A ? 3 : t == 0x2B ? 5 : 0); long ticks = 0;
                        for (int i = tl - 1; i >= 0; i--) ticks = ticks * 256 + m[p + i];
                        for (int i = scale; i < 7; i++) ticks *= 10;
                        DateTime res = t == 0x29 ? new DateTime(ticks) : new DateTime(1, 1, 1).AddDays(m[p + tl] | m[p + tl + 1] << 8 | m[p + tl + 2] << 16).AddTicks(ticks);
                        p += n; return res;
                    }
                default:
                    {
                        p++; int n = m[p++];
                        if (n == 0) return DBNull.Value;
                        object v;
                        if (t == 0x68) v = m[p] != 0;
                        else if (t == 0x6D) v = n == 4 ? BitConverter.ToSingle(m, p) : BitConverter.ToDouble(m, p);
                        else if (t == 0x6F) v = n == 4 ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(m, p)).AddMinutes(BitConverter.ToUInt16(m, p + 2))
                                : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(m, p)).AddMilliseconds(BitConverter.ToUInt32(m, p + 4) / 0.3);
                        else if (t == 0x24) { var g = new byte[16]; Buffer.BlockCopy(m, p, g, 0, 16); v = new Guid(g); }
                        else v = n == 1 ? m[p] : n == 2 ? BitConverter.ToInt16(m, p) : n == 4 ? BitConverter.ToInt32(m, p) : (object)BitConverter.ToInt64(m, p);
                        p += n; return v;
                    }
            }
        }
    }
}
