// Stand-in for Microsoft SQL Server, which can't be had here. A small TDS 7.4 server on
// 127.0.0.1 (port 1433 unless "-p PORT" says otherwise) that accepts any login, speaks TDS to
// System.Data.SqlClient and hands the SQL to SQLite (Mono.Data.Sqlite), which does the real work.
// It runs the .sql files named on its command line at its start (batches split at GO lines) and
// keeps its database, a file in the temp folder, while it runs. T-SQL that it takes besides
// SQLite's own dialect: statements separated by line breaks, and CREATE PROCEDURE, whose body it
// keeps and runs with the call's values bound by name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace GuaZhangQueR.SqlServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 1433;
            var scripts = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "-p") port = int.Parse(args[++i]);
                else scripts.Add(args[i]);
            }
            Start(port, scripts.ToArray());
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Runs the scripts, then serves each connection on a thread of its own.</summary>
        public static void Start(int port, params string[] scripts)
        {
            var db = new Database();
            foreach (string file in scripts) db.RunScript(File.ReadAllText(file));
            // Listens on the loopback address only, so only clients on the same machine can
            // connect, unlike SQL Server, which also accepts remote connections.
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => new Connection(client, db).Serve()) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }
    }

    class Procedure
    {
        public string[] Parameters;
        public string Body;
    }

    /// <summary>One statement's outcome: a result set (Names set) or a count of rows affected.</summary>
    class Result
    {
        public string[] Names;
        public string[] Declared;
        public Type[] Types;
        public List<object[]> Rows = new List<object[]>();
        public long Count = -1;
    }

    class Database
    {
        /// <summary>
        /// The whole database is one new temp file per process, deleted when the process exits, so
        /// nothing survives between runs, unlike a SQL Server database.
        /// </summary>
        readonly string path = Path.Combine(Path.GetTempPath(), "GuaZhangQueR-" + Guid.NewGuid().ToString("N") + ".db");
        public readonly Dictionary<string, Procedure> Procedures = new Dictionary<string, Procedure>();

        public Database()
        {
            AppDomain.CurrentDomain.ProcessExit += (s, e) => File.Delete(path);
        }

        public SqliteConnection Open()
        {
            var conn = new SqliteConnection("Data Source=" + path + ";Default Timeout=30");
            conn.Open();
            return conn;
        }

        public void RunScript(string text)
        {
            using (var session = new Session(this))
                foreach (string batch in Regex.Split(text, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                    session.Run(batch, new Dictionary<string, object>()).ToList();
        }
    }

    /// <summary>A client's SQLite connection, with the transaction it has open.</summary>
    class Session : IDisposable
    {
        static readonly Regex CreateProc = new Regex(@"^(?:\s*--[^\n]*)*\s*create\s+proc(?:edure)?\s+([\[\]\w.]+)(.*?)\bas\b(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex Starter = new Regex(@"\G\s*(select|insert|update|delete|create|drop|alter)\b", RegexOptions.IgnoreCase);
        static readonly Regex SelectGoesOn = new Regex(@"\b(union|all|except|intersect|as)\s*$|^\s*insert\b(?!.*\b(values|select)\b)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        readonly Database db;
        readonly SqliteConnection conn;
        bool inTransaction;

        public Session(Database db)
        {
            this.db = db;
            conn = db.Open();
        }

        static string Key(string name)
        {
            return Regex.Replace(name, @"^\[?dbo\]?\.|[\[\]]", "").ToLowerInvariant();
        }

        public IEnumerable<Result> Run(string batch, IDictionary<string, object> values)
        {
            Match m = CreateProc.Match(batch);
            if (m.Success)
            {
                // The body is kept as plain text, and the parameters are just the @names found in
                // the header, with their types and default values dropped, unlike SQL Server,
                // which keeps both.
                var proc = new Procedure { Body = m.Groups[3].Value, Parameters = Regex.Matches(m.Groups[2].Value, @"@\w+").Cast<Match>().Select(p => p.Value).ToArray() };
                lock (db.Procedures) db.Procedures[Key(m.Groups[1].Value)] = proc;
                yield return new Result();
                yield break;
            }
            foreach (string sql in Split(batch)) yield return Execute(sql, values);
        }

        public IEnumerable<Result> Call(string name, IDictionary<string, object> values)
        {
            Procedure proc;
            lock (db.Procedures)
                if (!db.Procedures.TryGetValue(Key(name), out proc)) throw new Exception("Could not find stored procedure '" + name + "'.");
            // Defaults are not kept, so every parameter in the header must be supplied, whereas
            // SQL Server lets a caller leave out one that has a default.
            string missing = proc.Parameters.FirstOrDefault(p => !values.ContainsKey(p));
            if (missing != null) throw new Exception("Procedure or function '" + name + "' expects parameter '" + missing + "', which was not supplied.");
            return Split(proc.Body).Select(sql => Execute(sql, values));
        }

        Result Execute(string sql, IDictionary<string, object> values)
        {
            using (var cmd = new SqliteCommand(sql, conn))
            {
                object value;
                foreach (string name in Regex.Matches(sql, @"@\w+").Cast<Match>().Select(p => p.Value).Distinct(StringComparer.OrdinalIgnoreCase))
                    if (values.TryGetValue(name, out value)) cmd.Parameters.AddWithValue(name, value);
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    var res = new Result();
                    int n = r.FieldCount;
                    if (n == 0)
                    {
                        if (Regex.IsMatch(sql, @"^\s*(insert|update|delete)\b", RegexOptions.IgnoreCase)) res.Count = r.RecordsAffected;
                        return res;
                    }
                    res.Names = new string[n];
                    res.Declared = new string[n];
                    res.Types = new Type[n];
                    for (int i = 0; i < n; i++)
                    {
                        res.Names[i] = r.GetName(i);
                        res.Declared[i] = (r.GetDataTypeName(i) ?? "").ToLowerInvariant();
                        res.Types[i] = r.GetFieldType(i);
                    }
                    while (r.Read())
                    {
                        var row = new object[n];
                        r.GetValues(row);
                        res.Rows.Add(row);
                    }
                    res.Count = res.Rows.Count;
                    return res;
                }
            }
        }

        /// <summary>
        /// Cuts a batch into statements: at a ';', and at a line that starts a new statement,
        /// outside quotes, brackets, comments and parentheses.
        /// </summary>
        static List<string> Split(string batch)
        {
            // A statement is split off at a line start only when it begins with one of the seven
            // keywords in Starter. A line opening with DECLARE, IF or EXEC therefore stays part of
            // the statement before it and reaches SQLite that way, unlike SQL Server, which parses
            // the whole batch.
            var list = new List<string>();
            var cur = new StringBuilder();
            int depth = 0;
            for (int i = 0; i < batch.Length; i++)
            {
                char c = batch[i];
                bool comment = c == '-' && i + 1 < batch.Length && batch[i + 1] == '-';
                if (c == '\'' || c == '"' || c == '[' || comment)
                {
                    int end = batch.IndexOf(comment ? '\n' : c == '[' ? ']' : c, i + 1);
                    if (end < 0) end = batch.Length;
                    if (comment) end--;
                    cur.Append(batch, i, Math.Min(end, batch.Length - 1) - i + 1);
                    i = end;
                    continue;
                }
                if (c == '(') depth++;
                if (c == ')') depth--;
                if (c == ';' && depth == 0)
                {
                    Add(list, cur);
                    continue;
                }
                cur.Append(c);
                Match m = c == '\n' && depth == 0 ? Starter.Match(batch, i + 1) : Match.Empty;
                if (m.Success && !(m.Groups[1].Value.ToLowerInvariant() == "select" && SelectGoesOn.IsMatch(cur.ToString())))
                    Add(list, cur);
            }
            Add(list, cur);
            return list;
        }

        static void Add(List<string> list, StringBuilder cur)
        {
            if (cur.ToString().Trim().Length > 0) list.Add(cur.ToString());
            cur.Clear();
        }

        public void Begin()
        {
            new SqliteCommand("BEGIN", conn).ExecuteNonQuery();
            inTransaction = true;
        }

        public void End(bool commit)
        {
            if (!inTransaction) throw new Exception("The " + (commit ? "COMMIT" : "ROLLBACK") + " TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            inTransaction = false;
            new SqliteCommand(commit ? "COMMIT" : "ROLLBACK", conn).ExecuteNonQuery();
        }

        /// <summary>A reset from the connection pool rolls back what the last user left open.</summary>
        public void Reset()
        {
            // Rolling back an open transaction is all that a reset does here. SQL Server's
            // connection reset also clears other session state, such as temporary tables and SET
            // options.
            if (inTransaction) End(false);
        }

        public void Dispose()
        {
            conn.Dispose();
        }
    }

    /// <summary>Tokens of a reply, little-endian, as MS-TDS lays them out.</summary>
    class Tokens : BinaryWriter
    {
        // Chinese_PRC_CI_AS: LCID 0x0804 (code page 936), case-insensitive.
        public static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };
        public static readonly Encoding Ansi = Encoding.GetEncoding(936);

        public Tokens() : base(new MemoryStream()) { }

        public byte[] ToArray()
        {
            return ((MemoryStream)OutStream).ToArray();
        }

        public static byte[] B(string s)
        {
            return B(Encoding.Unicode.GetBytes(s), s.Length);
        }

        public static byte[] B(byte[] bytes, int length = -1)
        {
            return new[] { (byte)(length < 0 ? bytes.Length : length) }.Concat(bytes).ToArray();
        }

        public void Chars(string s, bool wide)
        {
            if (wide) Write((ushort)s.Length); else Write((byte)s.Length);
            Write(Encoding.Unicode.GetBytes(s));
        }

        public void Env(byte type, byte[] newValue, byte[] oldValue)
        {
            Write((byte)0xE3);
            Write((ushort)(1 + newValue.Length + oldValue.Length));
            Write(type);
            Write(newValue);
            Write(oldValue);
        }

        public void Done(byte token, int status, int curCmd, long count)
        {
            Write(token);
            Write((ushort)status);
            Write((ushort)curCmd);
            Write(count);
        }

        public void Error(string message)
        {
            const string server = "GuaZhangQueR";
            message = message.Replace("\r", "").Replace('\n', ' ');
            Write((byte)0xAA);
            Write((ushort)(4 + 1 + 1 + 2 + 2 * message.Length + 1 + 2 * server.Length + 1 + 4));
            // Every failure goes out with the same fixed error number, class and state, whatever
            // went wrong, unlike SQL Server, which reports each error with its own number.
            Write(50000);
            Write((byte)1);
            Write((byte)16);
            Chars(message, true);
            Chars(server, false);
            Chars("", false);
            Write(1);
        }

        public void LoginAck()
        {
            const string name = "Microsoft SQL Server";
            Write((byte)0xAD);
            Write((ushort)(1 + 4 + 1 + 2 * name.Length + 4));
            Write((byte)1);
            Write(new byte[] { 0x74, 0, 0, 4, });
            Chars(name, false);
            Write(new byte[] { 15, 0, 0x07, 0xD0 });
        }

        /// <summary>COLMETADATA and a ROW for each row, each column typed from its values.</summary>
        public void Table(Result res)
        {
            int n = res.Names.Length;
            var kinds = new Column[n];
            Write((byte)0x81);
            Write((ushort)n);
            for (int i = 0; i < n; i++)
            {
                kinds[i] = new Column(res, i);
                Write(0);
                Write((ushort)1);
                kinds[i].WriteType(this);
                Chars(res.Names[i], false);
            }
            foreach (object[] row in res.Rows)
            {
                Write((byte)0xD1);
                for (int i = 0; i < n; i++) kinds[i].WriteValue(this, row[i]);
            }
        }
    }

    /// <summary>The TDS type of a result column, and how its values are written.</summary>
    class Column
    {
        readonly byte type;
        readonly byte length;
        readonly byte scale;

        public Column(Result res, int i)
        {
            var values = res.Rows.Select(row => row[i]).Where(v => !(v is DBNull)).ToList();
            // The TDS type comes mostly from the first non-null value's .NET type, falling back to
            // SQLite's field type. The declared type only settles bigint, decimal scale and date
            // versus datetime, so a column can be reported with a type other than SQL Server's.
            Type t = values.Count > 0 ? values[0].GetType() : res.Types[i];
            string declared = res.Declared[i];
            if (t == typeof(bool)) { type = 0x68; length = 1; }
            else if (t == typeof(byte) || t == typeof(short) || t == typeof(int) || t == typeof(long))
            {
                type = 0x26;
                length = (byte)(t == typeof(byte) ? 1 : t == typeof(short) ? 2 : 4);
                if (t == typeof(long) && (declared.Contains("big") || values.Any(v => Convert.ToInt64(v) != (int)Convert.ToInt64(v)))) length = 8;
            }
            else if (t == typeof(double) || t == typeof(float)) { type = 0x6D; length = 8; }
            else if (t == typeof(decimal))
            {
                type = 0x6A;
                length = 17;
                Match m = Regex.Match(declared, @",\s*(\d+)\s*\)");
                scale = m.Success ? byte.Parse(m.Groups[1].Value) : values.Select(v => (byte)(decimal.GetBits(Convert.ToDecimal(v))[3] >> 16)).DefaultIfEmpty().Max();
            }
            else if (t == typeof(DateTime)) { type = declared.StartsWith("datetime") || !declared.StartsWith("date") ? (byte)0x6F : (byte)0x28; length = 8; }
            else { type = 0xE7; length = (byte)(values.Any(v => v.ToString().Length > 4000) ? 0xFF : 0); }
        }

        public void WriteType(Tokens w)
        {
            w.Write(type);
            if (type == 0xE7)
            {
                w.Write((ushort)(length == 0xFF ? 0xFFFF : 8000));
                w.Write(Tokens.Collation);
            }
            else if (type != 0x28) w.Write(length);
            if (type == 0x6A) { w.Write((byte)38); w.Write(scale); }
        }

        public void WriteValue(Tokens w, object v)
        {
            bool isNull = v is DBNull;
            if (type == 0xE7)
            {
                byte[] bytes = isNull ? null : Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
                if (length != 0xFF) { w.Write((ushort)(isNull ? 0xFFFF : bytes.Length)); if (!isNull) w.Write(bytes); return; }
                w.Write(isNull ? ulong.MaxValue : (ulong)bytes.Length);
                if (isNull) return;
                if (bytes.Length > 0) { w.Write(bytes.Length); w.Write(bytes); }
                w.Write(0);
                return;
            }
            if (isNull) { w.Write((byte)0); return; }
            switch (type)
            {
                case 0x68: w.Write((byte)1); w.Write(Convert.ToBoolean(v)); break;
                case 0x26:
                    w.Write(length);
                    long x = Convert.ToInt64(v);
                    w.Write(BitConverter.GetBytes(x).Take(length).ToArray());
                    break;
                case 0x6D: w.Write((byte)8); w.Write(Convert.ToDouble(v)); break;
                case 0x6A:
                    decimal d = decimal.Truncate(Math.Round(Convert.ToDecimal(v), scale) * (decimal)Math.Pow(10, scale));
                    int[] bits = decimal.GetBits(d);
                    w.Write((byte)17);
                    w.Write((byte)(d < 0 ? 0 : 1));
                    w.Write(bits[0]); w.Write(bits[1]); w.Write(bits[2]); w.Write(0);
                    break;
                case 0x28:
                    w.Write((byte)3);
                    w.Write(BitConverter.GetBytes(((DateTime)v - DateTime.MinValue).Days).Take(3).ToArray());
                    break;
                default:
                    DateTime t = (DateTime)v;
                    w.Write((byte)8);
                    w.Write((t.Date - new DateTime(1900, 1, 1)).Days);
                    w.Write((uint)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3));
                    break;
            }
        }
    }

    /// <summary>One client: its TDS messages in, its replies out.</summary>
    class Connection
    {
        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly Database db;
        Session session;
        int packetSize = 4096;
        long transaction;

        public Connection(TcpClient client, Database db)
        {
            this.client = client;
            this.db = db;
            stream = client.GetStream();
        }

        public void Serve()
        {
            try
            {
                session = new Session(db);
                byte type;
                bool reset;
                byte[] msg;
                while ((msg = Read(out type, out reset)) != null)
                {
                    var w = new Tokens();
                    if (reset)
                    {
                        session.Reset();
                        w.Env(18, new byte[1], new byte[1]);
                    }
                    var r = new BinaryReader(new MemoryStream(msg), Encoding.Unicode);
                    if (type == 0x12) w.Write(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF, 15, 0, 0x07, 0xD0, 0, 0, 2, 0, 0 });
                    else if (type == 0x10) Login(msg, w);
                    else if (type == 0x06) w.Done(0xFD, 0x20, 0, 0);
                    else
                    {
                        r.ReadBytes(r.ReadInt32() - 4);
                        if (type == 0x01) Batch(r, w);
                        else if (type == 0x03) Rpc(r, w);
                        else if (type == 0x0E) Transaction(r, w);
                    }
                    Send(w.ToArray());
                }
            }
            catch (IOException) { }
            finally
            {
                if (session != null) session.Dispose();
                client.Close();
            }
        }

        byte[] Read(out byte type, out bool reset)
        {
            var msg = new MemoryStream();
            type = 0;
            reset = false;
            for (bool first = true; ; first = false)
            {
                byte[] head = ReadExactly(8);
                if (head == null) return null;
                if (first)
                {
                    type = head[0];
                    reset = (head[1] & 0x18) != 0;
                }
                byte[] body = ReadExactly(((head[2] << 8) | head[3]) - 8);
                if (body == null) return null;
                msg.Write(body, 0, body.Length);
                if ((head[1] & 1) != 0) return msg.ToArray();
            }
        }

        byte[] ReadExactly(int count)
        {
            var buf = new byte[count];
            for (int got = 0, n; got < count; got += n)
                if ((n = stream.Read(buf, got, count - got)) <= 0) return null;
            return buf;
        }

        void Send(byte[] data)
        {
            int chunk = packetSize - 8;
            for (int off = 0, id = 1; off < data.Length || off == 0; off += chunk, id++)
            {
                int n = Math.Min(chunk, data.Length - off);
                bool last = off + n >= data.Length;
                stream.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, (byte)id, 0 }, 0, 8);
                stream.Write(data, off, n);
                if (last) break;
            }
        }

        void Login(byte[] msg, Tokens w)
        {
            // The user name and password in the login are never read, so any login succeeds,
            // unlike SQL Server, which checks them.
            packetSize = BitConverter.ToInt32(msg, 8);
            string database = Encoding.Unicode.GetString(msg, BitConverter.ToUInt16(msg, 68), 2 * BitConverter.ToUInt16(msg, 70));
            w.Env(1, Tokens.B(database), Tokens.B("master"));
            w.Env(7, Tokens.B(Tokens.Collation), new byte[1]);
            w.LoginAck();
            w.Env(4, Tokens.B(packetSize.ToString()), Tokens.B(packetSize.ToString()));
            w.Done(0xFD, 0, 0, 0);
        }

        void Batch(BinaryReader r, Tokens w)
        {
            string sql = Encoding.Unicode.GetString(r.ReadBytes((int)(r.BaseStream.Length - r.BaseStream.Position)));
            Emit(() => session.Run(sql, new Dictionary<string, object>()), 0xFD, w);
            w.Done(0xFD, 0, 0, 0);
        }

        void Rpc(BinaryReader r, Tokens w)
        {
            ushort nameLength = r.ReadUInt16();
            string name = nameLength == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "") : new string(r.ReadChars(nameLength));
            r.ReadUInt16();
            var values = new List<KeyValuePair<string, object>>();
            bool ok = Emit(() =>
            {
                while (r.BaseStream.Position < r.BaseStream.Length)
                {
                    string parameter = new string(r.ReadChars(r.ReadByte()));
                    r.ReadByte();
                    values.Add(new KeyValuePair<string, object>(parameter, Value(r)));
                }
                if (name != "sp_executesql") return session.Call(name, values.ToDictionary(v => v.Key, v => v.Value, StringComparer.OrdinalIgnoreCase));
                return session.Run((string)values[0].Value, values.Skip(2).ToDictionary(v => v.Key, v => v.Value, StringComparer.OrdinalIgnoreCase));
            }, 0xFF, w);
            if (ok)
            {
                w.Write((byte)0x79);
                w.Write(0);
            }
            w.Done(0xFE, ok ? 0 : 2, 0, 0);
        }

        /// <summary>Writes each result with its DONE token; a failure ends the batch with an ERROR.</summary>
        bool Emit(Func<IEnumerable<Result>> run, byte done, Tokens w)
        {
            // The first failing statement ends the rest of the batch. SQL Server goes on after
            // many statement-level errors when XACT_ABORT is off.
            try
            {
                foreach (Result res in run())
                {
                    if (res.Names != null) w.Table(res);
                    w.Done(done, res.Count >= 0 ? 0x11 : 0x01, res.Names != null ? 0xC1 : 0xC5, Math.Max(res.Count, 0));
                }
                return true;
            }
            catch (Exception e)
            {
                w.Error(e.Message);
                w.Done(done, 0x03, 0, 0);
                return false;
            }
        }

        void Transaction(BinaryReader r, Tokens w)
        {
            ushort request = r.ReadUInt16();
            byte[] descriptor = Tokens.B(BitConverter.GetBytes(transaction));
            try
            {
                if (request == 5)
                {
                    session.Begin();
                    w.Env(8, Tokens.B(BitConverter.GetBytes(++transaction)), new byte[1]);
                }
                else if (request == 7 || request == 8)
                {
                    session.End(request == 7);
                    w.Env((byte)(request == 7 ? 9 : 10), new byte[1], descriptor);
                }
                w.Done(0xFD, 0, 0, 0);
            }
            catch (Exception e)
            {
                w.Error(e.Message);
                w.Done(0xFD, 2, 0, 0);
            }
        }

        /// <summary>An RPC parameter's TYPE_INFO and value, as the value that SQLite binds.</summary>
        static object Value(BinaryReader r)
        {
            // Parameter types that are not handled below throw. Date and datetime values reach
            // SQLite as formatted text rather than as date values.
            byte type = r.ReadByte();
            if (type == 0xE7 || type == 0xEF || type == 0xA7 || type == 0xAF)
            {
                ushort max = r.ReadUInt16();
                r.ReadBytes(5);
                Encoding enc = type == 0xE7 || type == 0xEF ? Encoding.Unicode : Tokens.Ansi;
                if (max != 0xFFFF)
                {
                    ushort len = r.ReadUInt16();
                    return len == 0xFFFF ? (object)DBNull.Value : enc.GetString(r.ReadBytes(len));
                }
                if (r.ReadUInt64() == ulong.MaxValue) return DBNull.Value;
                var text = new MemoryStream();
                for (uint n; (n = r.ReadUInt32()) != 0;) text.Write(r.ReadBytes((int)n), 0, (int)n);
                return enc.GetString(text.ToArray());
            }
            if (type == 0x63 || type == 0x23)
            {
                r.ReadInt32();
                r.ReadBytes(5);
                int len = r.ReadInt32();
                return len < 0 ? (object)DBNull.Value : (type == 0x63 ? Encoding.Unicode : Tokens.Ansi).GetString(r.ReadBytes(len));
            }
            if (type == 0x28)
            {
                byte[] day = r.ReadBytes(r.ReadByte());
                if (day.Length == 0) return DBNull.Value;
                return DateTime.MinValue.AddDays(day[0] | day[1] << 8 | day[2] << 16).ToString("yyyy-MM-dd");
            }
            r.ReadByte();
            byte scale = 0;
            if (type == 0x6A || type == 0x6C)
            {
                r.ReadByte();
                scale = r.ReadByte();
            }
            byte[] b = r.ReadBytes(r.ReadByte());
            if (b.Length == 0) return DBNull.Value;
            switch (type)
            {
                case 0x26:
                case 0x68:
                    return b.Length == 1 ? b[0] : b.Length == 2 ? BitConverter.ToInt16(b, 0) : b.Length == 4 ? BitConverter.ToInt32(b, 0) : BitConverter.ToInt64(b, 0);
                case 0x6D:
                    return b.Length == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
                case 0x6E:
                    return (b.Length == 4 ? BitConverter.ToInt32(b, 0) : (long)BitConverter.ToInt32(b, 0) << 32 | BitConverter.ToUInt32(b, 4)) / 10000m;
                case 0x6A:
                case 0x6C:
                    var m = new byte[12];
                    Array.Copy(b, 1, m, 0, Math.Min(12, b.Length - 1));
                    return new decimal(BitConverter.ToInt32(m, 0), BitConverter.ToInt32(m, 4), BitConverter.ToInt32(m, 8), b[0] == 0, scale);
                case 0x6F:
                    DateTime t = b.Length == 4
                        ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2))
                        : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3));
                    return t.ToString("yyyy-MM-dd HH:mm:ss.fff");
            }
            throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported.");
        }
    }
}
