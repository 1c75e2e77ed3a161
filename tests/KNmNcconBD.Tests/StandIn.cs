using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace KNmNcconBD.Tests
{
    // Runs the stand-in server as the README does (mono .../KNmNcconWCF.exe PORT) on a free loopback port.
    public sealed class StandIn : IDisposable
    {
        public readonly string Port = FreePort();
        public readonly List<string> Lines = new List<string>();
        Process process;

        public StandIn() { Start(); }

        public static string FreePort()
        {
            // Port 0 lets the system choose an unused port, which is read back and released before
            // the server binds it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            return port;
        }

        public void Start()
        {
            string exe = Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/KNmNcconWCF/bin/Debug/net48/KNmNcconWCF.exe");
            // Redirected input gives the server's ReadLine an open pipe that nothing writes to, so
            // it runs until killed.
            process = Process.Start(new ProcessStartInfo("mono", exe + " " + Port) { RedirectStandardInput = true, RedirectStandardOutput = true });
            var ready = new ManualResetEventSlim();
            process.OutputDataReceived += (sender, e) =>
            {
                if (e.Data == null) return;
                lock (Lines) Lines.Add(e.Data);
                if (e.Data.Contains("listening")) ready.Set();
            };
            process.BeginOutputReadLine();
            if (!ready.Wait(30000)) throw new TimeoutException("the stand-in server did not start");
        }

        public bool Printed(string line) => SpinWait.SpinUntil(() => { lock (Lines) return Lines.Contains(line); }, 5000);

        public void Stop()
        {
            process.Kill();
            process.WaitForExit();
        }

        public void Dispose() => Stop();
    }
}
