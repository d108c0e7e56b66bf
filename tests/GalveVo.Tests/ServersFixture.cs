/*
 * Starts the CNService server as a dotnet process and a pyftpdlib FTP server through python3, each
 * on a port chosen by FreePort, waits until both accept TCP connections, then publishes the
 * service address in CNSERVICE_URL. ServersCollection makes xUnit build one instance for the test
 * classes marked [Collection("servers")] and call Dispose after them, which kills whichever
 * process still runs. Output from both processes goes into one shared log, which is shown only in
 * a startup timeout message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace GalveVo.Tests
{
    /// <summary>Starts the CNService replacement and the FTP server on free local ports, points the proxy at them, and stops both after the tests.</summary>
    public class ServersFixture : IDisposable
    {
        public static readonly string Root = FindRoot();
        /// <summary>Where the replacement stores the feedback it receives.</summary>
        public static readonly string FeedbackFile = Path.Combine(Path.GetTempPath(), "galvevo-tests-feedback.json");
        static readonly StringBuilder Log = new StringBuilder();
        readonly Process _service, _ftp;

        public ServersFixture()
        {
            int port = FreePort(), ftpPort = FreePort();
            // BaseDirectory ends in a slash, which is trimmed so the DirectoryInfo names the
            // framework folder; its parent's name is the build configuration, e.g.
            // .../bin/Debug/<framework>/ gives Debug, which picks the service build of the same
            // configuration.
            var config = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/')).Parent.Name;
            var dll = Path.Combine(Root, "stubs", "CNService", "bin", config, "net10.0", "CNService.dll");
            _service = Start("dotnet", $"\"{dll}\"", "CNSERVICE_PORT", port.ToString(), "FTP_HOST", "127.0.0.1", "FTP_PORT", ftpPort.ToString(), "CNSERVICE_FEEDBACK", FeedbackFile);
            _ftp = Start("/usr/bin/python3", $"-m pyftpdlib -i 127.0.0.1 -p {ftpPort} -d \"{Path.Combine(Root, "stubs", "ftp")}\"");
            // If either wait times out, Dispose kills both processes before the exception leaves
            // the constructor, because xUnit never receives an instance whose constructor threw
            // and so cannot dispose it.
            try { WaitFor(port); WaitFor(ftpPort); }
            catch { Dispose(); throw; }
            Environment.SetEnvironmentVariable("CNSERVICE_URL", $"http://127.0.0.1:{port}/CNService.asmx");
            // WebserviceUtils posts its dialogs with Device.BeginInvokeOnMainThread, which needs the platform services.
            if (Xamarin.Forms.Forms.Context == null) Xamarin.Forms.Forms.Init(null, null);
        }

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "GalveVo.slnx"))) dir = dir.Parent;
            return dir.FullName;
        }

        /// <summary>
        /// Binding port 0 lets the OS pick a free loopback port, which is read and then released
        /// for the caller to use.
        /// </summary>
        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static Process Start(string file, string args, params string[] env)
        {
            var info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            // env holds name and value pairs: each even index is a variable name and the following
            // index is its value.
            for (int i = 0; i < env.Length; i += 2) info.EnvironmentVariables[env[i]] = env[i + 1];
            var p = Process.Start(info);
            // Read on threads of their own: the phone reads its next line only once no pool work is left.
            foreach (var output in new[] { p.StandardOutput, p.StandardError })
                new Thread(() => { string line; while ((line = output.ReadLine()) != null) lock (Log) Log.AppendLine(line); }) { IsBackground = true }.Start();
            return p;
        }

        static void WaitFor(int port)
        {
            // Up to 300 attempts 100 ms apart, about 30 seconds, before giving up with the
            // collected process output.
            for (int i = 0; i < 300; i++)
            {
                try { using (var c = new TcpClient()) c.Connect(IPAddress.Loopback, port); return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new TimeoutException("nothing answers on port " + port + ":\n" + Log);
        }

        public void Dispose()
        {
            foreach (var p in new[] { _service, _ftp }) if (!p.HasExited) { p.Kill(); p.WaitForExit(); }
        }
    }

    [CollectionDefinition("servers")]
    public class ServersCollection : ICollectionFixture<ServersFixture> { }
}
