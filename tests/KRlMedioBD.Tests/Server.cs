using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace KRlMedioBD.Tests
{
    /// <summary>
    /// The stand-in AppServer.exe, run with mono on a free loopback port with the providers
    /// "customers" and "orders"; keeps the lines it prints.
    /// </summary>
    public sealed class Server : IDisposable
    {
        public readonly string Port;
        readonly List<string> lines = new List<string>();
        Process process;

        public Server()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            Start();
        }

        void Start()
        {
            lock (lines)
                lines.Clear();
            process = Process.Start(new ProcessStartInfo("mono", "AppServer.exe 127.0.0.1 " + Port + " customers orders")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
            });
            process.OutputDataReceived += (sender, e) => { lock (lines) if (e.Data != null) lines.Add(e.Data); };
            process.BeginOutputReadLine();
            WaitForLine("Listening on");
        }

        public void WaitForLine(string line)
        {
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
                lock (lines)
                    if (lines.Exists(l => l.StartsWith(line)))
                        return;
            throw new TimeoutException("The server printed no line " + line);
        }

        /// <summary>Kills the process and starts it again on the same port.</summary>
        public void Restart()
        {
            Dispose();
            Start();
        }

        /// <summary>A KRlMedio after Set_Appserver to this server, as the client creates it.</summary>
        public KRlMedio Connect()
        {
            var medio = new KRlMedio();
            medio.Set_Appserver("127.0.0.1", Port);
            return medio;
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }
}
