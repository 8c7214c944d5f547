// Stand-in for SQL Server (test and development use only). A small TDS server for Mono's
// System.Data.SqlClient over an in-memory SQLite copy of the sample database (SampleDatabase.sql),
// loaded afresh at every start. Start: dotnet SqlServerStandIn.dll PORT (listens on 127.0.0.1:PORT).
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// Accepts connections and answers PRELOGIN, LOGIN7, SQL batches, RPC and ATTENTION.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Engine.Load(Path.Combine(AppContext.BaseDirectory, "SampleDatabase.sql"));
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    var stream = client.GetStream();
                    var session = new Session();
                    byte type;
                    byte[] data;
                    while ((data = Read(stream, out type)) != null)
                    {
                        byte[] reply;
                        switch (type)
                        {
                            case 0x12: reply = PreLogin(); break;
                            case 0x10: reply = Login(data, session); break;
                            case 0x06: var w = new TdsWriter(); w.Done(0xFD, 0x20, 0, 0); reply = w.Bytes(); break;
                            case 0x01:
                            case 0x03:
                                // Requests from all connections run one at a time under one lock,
                                // where SQL Server runs sessions concurrently.
                                lock (Engine.Lock) reply = type == 0x01 ? session.Batch(data) : session.Rpc(data);
                                break;
                            default: var d = new TdsWriter(); d.Done(0xFD, 0, 0, 0); reply = d.Bytes(); break;
                        }
                        Send(stream, reply);
                    }
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
            catch (Exception e) { Console.Error.WriteLine(e); }
        }

        /// <summary>Reads one message (packets up to the one marked end-of-message).</summary>
        static byte[] Read(Stream s, out byte type)
        {
            var data = new MemoryStream();
            type = 0;
            var header = new byte[8];
            while (true)
            {
                if (!Fill(s, header)) return null;
                type = header[0];
                var body = new byte[((header[2] << 8) | header[3]) - 8];
                if (!Fill(s, body)) return null;
                data.Write(body);
                if ((header[1] & 1) != 0) return data.ToArray();
            }
        }

        static bool Fill(Stream s, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
                if ((n = s.Read(buffer, read, buffer.Length - read)) == 0) return false;
            return true;
        }

        static void Send(Stream s, byte[] data)
        {
            const int size = 4096 - 8;
            byte id = 1;
            for (var at = 0; at == 0 || at < data.Length; at += size)
            {
                var n = Math.Min(size, data.Length - at);
                var last = at + n >= data.Length;
                // Every packet from every connection carries the same session id in its header,
                // while SQL Server gives each session its own.
                s.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0x35, id++, 0 });
                s.Write(data, at, n);
            }
        }

        /// <summary>Version 15.0.2000, encryption not supported, so no TLS follows.</summary>
        static byte[] PreLogin()
        {
            var opts = new (byte, byte[])[] { (0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, new byte[0]), (4, new byte[] { 0 }) };
            var w = new MemoryStream();
            var offset = opts.Length * 5 + 1;
            foreach (var (token, value) in opts)
            {
                w.Write(new byte[] { token, (byte)(offset >> 8), (byte)offset, 0, (byte)value.Length });
                offset += value.Length;
            }
            w.WriteByte(0xFF);
            foreach (var (_, value) in opts) w.Write(value);
            return w.ToArray();
        }

        /// <summary>Any login is accepted; the database named in it becomes the current one.</summary>
        static byte[] Login(byte[] d, Session session)
        {
            int at = BitConverter.ToUInt16(d, 68), length = BitConverter.ToUInt16(d, 70);
            if (length > 0) session.Database = Encoding.Unicode.GetString(d, at, length * 2);
            var w = new TdsWriter();
            w.Token(0xE3, t => { t.Write((byte)1); t.BVar(session.Database); t.BVar("master"); });
            w.Token(0xE3, t => { t.Write((byte)7); t.Write((byte)5); t.Write(TdsWriter.Collation); t.Write((byte)0); });
            w.Token(0xE3, t => { t.Write((byte)2); t.BVar("us_english"); t.BVar(""); });
            w.Token(0xAD, t =>
            {
                t.Write((byte)1); t.Write(new byte[] { 0x74, 0, 0, 4 });
                t.BVar("Microsoft SQL Server"); t.Write(new byte[] { 15, 0, 0x07, 0xD0 });
            });
            // The packet size is always reported as 4096, and Send always uses it, whatever size
            // the client asked for in LOGIN7; SQL Server grants the requested size within its
            // limits.
            w.Token(0xE3, t => { t.Write((byte)4); t.BVar("4096"); t.BVar("4096"); });
            if ((d[27] & 0x10) != 0) w.Write(new byte[] { 0xAE, 0xFF });
            w.Done(0xFD, 0, 0, 0);
            return w.Bytes();
        }
    }
}
