/*
 * Launches the server built under the stubs folder as a child process on a free loopback port,
 * waits until that port accepts TCP connections, and then exposes a connection string pointing at
 * it. Through the collection definition, xUnit creates one instance for all tests in the
 * "SqlServer" collection and calls Dispose when they finish, which stops the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace SQLDataDictionary.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/SqlServer) once, on a free port on this machine, with
    /// a fresh copy of the sample database, for every test in the "SqlServer" collection.
    /// </summary>
    public class SqlServerFixture : IDisposable
    {
        readonly Process process;

        public string ConnectionString { get; private set; }

        public SqlServerFixture()
        {
            // Port 0 lets the operating system choose a free port; the listener is stopped at once
            // so the child process can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up parent directories from the test output folder until one contains a "stubs"
            // directory.
            while (!Directory.Exists(Path.Combine(root.FullName, "stubs")))
                root = root.Parent;
            // When several builds exist, the most recently written DLL is used; First throws if
            // none is found.
            var standIn = new DirectoryInfo(Path.Combine(root.FullName, "stubs", "SqlServer", "bin"))
                .GetFiles("SqlServerStandIn.dll", SearchOption.AllDirectories)
                .OrderByDescending(f => f.LastWriteTimeUtc).First();

            process = Process.Start(new ProcessStartInfo("dotnet", "\"" + standIn.FullName + "\" " + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            // Standard output is read and discarded so the child process does not block on a full
            // pipe, while error lines are forwarded to the test console.
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) Console.Error.WriteLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            // Retries every 100 ms and gives up after about 30 seconds, or as soon as the child
            // process has exited.
            for (var tries = 0; ; tries++)
            {
                try
                {
                    using (var client = new TcpClient())
                    {
                        client.Connect(IPAddress.Loopback, port);
                        break;
                    }
                }
                catch (SocketException)
                {
                    if (tries > 300 || process.HasExited)
                        throw new InvalidOperationException("The SQL Server stand-in did not start.");
                    Thread.Sleep(100);
                }
            }

            ConnectionString = "Data Source=127.0.0.1," + port + ";Initial Catalog=Sample;User ID=sa;Password=sa;Pooling=false";
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.Dispose();
        }
    }

    [CollectionDefinition("SqlServer")]
    public class SqlServerCollection : ICollectionFixture<SqlServerFixture>
    {
    }
}
