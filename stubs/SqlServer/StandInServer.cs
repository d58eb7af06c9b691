// Stand-in for Microsoft SQL Server, for trying and testing ConsoleMPM here, where no SQL Server can be had.
// It listens on 127.0.0.1:1433, speaks the part of TDS 7.4 that System.Data.SqlClient uses for ConsoleMPM,
// and runs every statement and stored procedure on SQLite: one file per database, made fresh at each start
// from seed/<DATABASE>.sql. A stored procedure's body is SQLite SQL kept in its database's procedures table.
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
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class StandInServer
    {
        static readonly object gate = new object();
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        // PRELOGIN answer: VERSION, ENCRYPTION = 2 (not supported), INSTOPT, THREADID, MARS = 0.
        static readonly byte[] Prelogin = { 0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF, 15, 0, 7, 0xD0, 0, 0, 2, 0, 0 };
        readonly TcpListener _listener;
        public string Dir { get; }

        class Param { public string Name; public bool Output; public byte[] Type; public object Value; }

        public static void Main(string[] args)
        {
            StandInServer server = new StandInServer(1433);
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:1433, databases in " + server.Dir);
            Thread.Sleep(Timeout.Infinite);
        }

        public StandInServer(int port)
        {
            Dir = Directory.CreateTempSubdirectory("sqlserver-standin").FullName;
            foreach (string seed in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "seed"), "*.sql"))
                using (SqliteConnection db = Open(Path.GetFileNameWithoutExtension(seed)))
                    new SqliteCommand(File.ReadAllText(seed), db).ExecuteNonQuery();
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient c = _listener.AcceptTcpClient();
                        new Thread(() => Serve(c)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
            }) { IsBackground = true }.Start();
        }

        public void Stop() => _listener.Stop();

        string PathOf(string database) => Path.Combine(Dir, database + ".db");

        SqliteConnection Open(string database)
        {
            SqliteConnection db = new SqliteConnection("Data Source=" + PathOf(database) + ";Pooling=False");
            db.Open();
            return db;
        }

        void Serve(TcpClient client)
        {
            SqliteConnection db = null;
            try
            {
                NetworkStream s = client.GetStream();
                while (true)
                {
                    MemoryStream msg = new MemoryStream();
                    byte[] head = new byte[8];
                    do
                    {
                        s.ReadExactly(head);
                        byte[] body = new byte[(head[2] << 8 | head[3]) - 8];
                        s.ReadExactly(body);
                        msg.Write(body);
                    } while ((head[1] & 1) == 0);
                    byte[] m = msg.ToArray(), reply;
                    // Every request from every connection runs under one lock, one at a time,
                    // whereas SQL Server runs sessions concurrently.
                    lock (gate)
                    {
                        // Packets of any other type, such as an attention (6), are dropped without
                        // an answer, whereas SQL Server acknowledges an attention with a DONE
                        // token.
                        if (head[0] == 0x12) reply = Prelogin;
                        else if (head[0] == 0x10) reply = Login(m, ref db);
                        else if (head[0] == 1) reply = Execute(db, Encoding.Unicode.GetString(m, BitConverter.ToInt32(m, 0), m.Length - BitConverter.ToInt32(m, 0)), new List<Param>(), false);
                        else if (head[0] == 3) reply = Rpc(db, m);
                        else continue;
                    }
                    for (int off = 0; off == 0 || off < reply.Length; )
                    {
                        int n = Math.Min(4088, reply.Length - off);
                        s.Write(new byte[] { 4, (byte)(off + n == reply.Length ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, 1, 0 });
                        s.Write(reply, off, n);
                        off += n;
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                db?.Dispose();
                client.Dispose();
            }
        }

        byte[] Login(byte[] m, ref SqliteConnection db)
        {
            byte[] Field(int i) => m.Skip(BitConverter.ToUInt16(m, 36 + 4 * i)).Take(2 * BitConverter.ToUInt16(m, 38 + 4 * i)).ToArray();
            string user = Encoding.Unicode.GetString(Field(1));
            string password = Encoding.Unicode.GetString(Field(2).Select(b => (byte)((b ^ 0xA5) >> 4 | (b ^ 0xA5) << 4)).ToArray());
            string database = Encoding.Unicode.GetString(Field(8));
            if (database == "") database = "master";
            using (SqliteConnection master = Open("master"))
            {
                SqliteCommand cmd = new SqliteCommand("select count(*) from sql_logins where name = $u and password = $p", master);
                cmd.Parameters.AddWithValue("$u", user);
                cmd.Parameters.AddWithValue("$p", password);
                if ((long)cmd.ExecuteScalar() == 0) return Error(18456, 14, "Login failed for user '" + user + "'.", 0xFD);
            }
            if (!File.Exists(PathOf(database))) return Error(4060, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed.", 0xFD);
            db = Open(database);
            foreach (string other in Directory.GetFiles(Dir, "*.db").Select(Path.GetFileNameWithoutExtension).Where(d => d != database))
                new SqliteCommand("attach database '" + PathOf(other) + "' as [" + other + "]", db).ExecuteNonQuery();
            // getdate() here returns text to the whole second, whereas SQL Server's GETDATE
            // returns a datetime with fractions of a second.
            db.CreateFunction("getdate", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            return Build(w =>
            {
                Token(w, 0xE3, Build(b => { b.Write((byte)1); BVarChar(b, database); BVarChar(b, "master"); }));
                Token(w, 0xE3, Build(b => { b.Write((byte)7); b.Write((byte)5); b.Write(Collation); b.Write((byte)0); }));
                Token(w, 0xAD, Build(b => { b.Write((byte)1); b.Write(new byte[] { 0x74, 0, 0, 4 }); BVarChar(b, "SQL Server stand-in"); b.Write(new byte[] { 15, 0, 0, 0 }); }));
                Done(w, 0xFD, 0, 0);
            });
        }

        byte[] Rpc(SqliteConnection db, byte[] m)
        {
            int p = BitConverter.ToInt32(m, 0), nameLength = BitConverter.ToUInt16(m, p);
            string proc = nameLength == 0xFFFF ? null : Encoding.Unicode.GetString(m, p + 2, 2 * nameLength);
            p += (proc == null ? 4 : 2 + 2 * nameLength) + 2;
            List<Param> ps = new List<Param>();
            while (p < m.Length)
            {
                Param a = new Param { Name = Encoding.Unicode.GetString(m, p + 1, 2 * m[p]) };
                p += 1 + 2 * m[p];
                a.Output = (m[p++] & 1) == 1;
                a.Type = m.Skip(p).Take(m[p] == 0x26 ? 2 : 8).ToArray();
                p += a.Type.Length;
                int length = a.Type[0] == 0x26 ? m[p++] : BitConverter.ToUInt16(m, (p += 2) - 2);
                if (a.Type[0] == 0x26 && length > 0)
                    a.Value = length switch { 1 => m[p], 2 => BitConverter.ToInt16(m, p), 4 => BitConverter.ToInt32(m, p), _ => BitConverter.ToInt64(m, p) };
                else if (a.Type[0] != 0x26 && length != 0xFFFF)
                    a.Value = (a.Type[0] == 0xE7 ? Encoding.Unicode : Encoding.Latin1).GetString(m, p, length);
                p += length == 0xFFFF ? 0 : length;
                ps.Add(a);
            }
            // A procedure given by id is run as sp_executesql whatever the id: the first parameter
            // is the statement, and the second, the parameter declarations, is ignored.
            if (proc == null) return Execute(db, (string)ps[0].Value, ps.Skip(2).ToList(), true);
            SqliteCommand find = new SqliteCommand("select body from main.procedures where name = $n", db);
            find.Parameters.AddWithValue("$n", proc);
            string body = find.ExecuteScalar() as string;
            if (body == null) return Error(2812, 16, "Could not find stored procedure '" + proc + "'.", 0xFE);
            return Execute(db, body, ps, true);
        }

        // Runs T-SQL on SQLite: result sets as nvarchar columns, output parameters from the last result row.
        byte[] Execute(SqliteConnection db, string sql, List<Param> ps, bool rpc)
        {
            bool truncate = Regex.IsMatch(sql, @"^\s*truncate\s+table\b", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"^\s*truncate\s+table\b", "delete from", RegexOptions.IgnoreCase);
            // Only TOP followed by a bare number is rewritten; TOP (n) reaches SQLite unchanged
            // and fails there, while SQL Server accepts it.
            sql = Regex.Replace(sql, @"\bselect\s+top\s+(\d+)\s+([^;]*)", "select $2 limit $1", RegexOptions.IgnoreCase);
            SqliteCommand cmd = new SqliteCommand(sql, db);
            foreach (Param a in ps.Where(a => !a.Output)) cmd.Parameters.AddWithValue(a.Name, a.Value ?? DBNull.Value);
            Dictionary<string, object> last = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            try
            {
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    do
                    {
                        if (r.FieldCount == 0) continue;
                        w.Write((byte)0x81);
                        w.Write((ushort)r.FieldCount);
                        for (int i = 0; i < r.FieldCount; i++)
                        {
                            w.Write(0);
                            w.Write((ushort)1);
                            w.Write((byte)0xE7);
                            w.Write((ushort)8000);
                            w.Write(Collation);
                            BVarChar(w, r.GetName(i));
                        }
                        long rows = 0;
                        for (; r.Read(); rows++)
                        {
                            w.Write((byte)0xD1);
                            for (int i = 0; i < r.FieldCount; i++)
                            {
                                last[r.GetName(i)] = r.GetValue(i);
                                WriteValue(w, 0xE7, r.GetValue(i));
                            }
                        }
                        Done(w, rpc ? 0xFF : 0xFD, 0x11, rows);
                    } while (r.NextResult());
                    long affected = r.RecordsAffected;
                    if (rpc)
                    {
                        w.Write((byte)0x79);
                        w.Write(0);
                    }
                    foreach (Param a in ps.Where(a => a.Output))
                    {
                        w.Write((byte)0xAC);
                        w.Write((ushort)ps.IndexOf(a));
                        BVarChar(w, a.Name);
                        w.Write((byte)1);
                        w.Write(0);
                        w.Write((ushort)1);
                        w.Write(a.Type);
                        last.TryGetValue(a.Name.TrimStart('@'), out object value);
                        WriteValue(w, a.Type[0], value, a.Type[1]);
                    }
                    Done(w, rpc ? 0xFE : 0xFD, affected < 0 || truncate ? 0 : 0x10, Math.Max(affected, 0));
                }
            }
            catch (Exception e)
            {
                // Every SQLite error is reported as number 102 and anything else as 50000, whereas
                // SQL Server gives each error its own number, such as 208 for an unknown object.
                return Error(e is SqliteException ? 102 : 50000, 16, e.Message, rpc ? 0xFE : 0xFD);
            }
            return ms.ToArray();
        }

        static void WriteValue(BinaryWriter w, byte type, object value, int size = 0)
        {
            if (value == null || value is DBNull)
                w.Write(type == 0x26 ? new byte[] { 0 } : new byte[] { 0xFF, 0xFF });
            else if (type == 0x26)
            {
                w.Write((byte)size);
                w.Write(BitConverter.GetBytes(Convert.ToInt64(value)), 0, size);
            }
            else
            {
                byte[] b = (type == 0xE7 ? Encoding.Unicode : Encoding.Latin1).GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                w.Write((ushort)b.Length);
                w.Write(b);
            }
        }

        static byte[] Error(int number, byte severity, string text, int done) => Build(w =>
        {
            Token(w, 0xAA, Build(b =>
            {
                b.Write(number);
                b.Write((byte)1);
                b.Write(severity);
                b.Write((ushort)text.Length);
                b.Write(Encoding.Unicode.GetBytes(text));
                BVarChar(b, "127.0.0.1");
                BVarChar(b, "");
                b.Write(1);
            }));
            Done(w, done, 2, 0);
        });

        static void Done(BinaryWriter w, int token, int status, long count)
        {
            w.Write((byte)token);
            w.Write((ushort)status);
            w.Write((ushort)0);
            w.Write(count);
        }

        static void Token(BinaryWriter w, byte token, byte[] body)
        {
            w.Write(token);
            w.Write((ushort)body.Length);
            w.Write(body);
        }

        static void BVarChar(BinaryWriter w, string s)
        {
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        static byte[] Build(Action<BinaryWriter> write)
        {
            MemoryStream ms = new MemoryStream();
            write(new BinaryWriter(ms));
            return ms.ToArray();
        }
    }
}
