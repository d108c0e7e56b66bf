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
        static readonly string LogFile = Path.Combine(Path.GetTempPath(), "galvevo-tests-servers.log");
        readonly Process _service, _ftp;

        public ServersFixture()
        {
            int port = FreePort(), ftpPort = FreePort();
            var config = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/')).Parent.Name;
            var dll = Path.Combine(Root, "stubs", "CNService", "bin", config, "net10.0", "CNService.dll");
            File.Delete(LogFile);
            _service = Start($"dotnet '{dll}'", "CNSERVICE_PORT", port.ToString(), "FTP_HOST", "127.0.0.1", "FTP_PORT", ftpPort.ToString(), "CNSERVICE_FEEDBACK", FeedbackFile);
            _ftp = Start($"/usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p {ftpPort} -d '{Path.Combine(Root, "stubs", "ftp")}'");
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

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Starts a server with its output in the log file (reading it here would hold thread-pool threads, which the phone counts as the app's work).</summary>
        static Process Start(string command, params string[] env)
        {
            var info = new ProcessStartInfo("bash", $"-c \"exec {command} >>'{LogFile}' 2>&1\"") { UseShellExecute = false };
            for (int i = 0; i < env.Length; i += 2) info.EnvironmentVariables[env[i]] = env[i + 1];
            return Process.Start(info);
        }

        static void WaitFor(int port)
        {
            for (int i = 0; i < 300; i++)
            {
                try { using (var c = new TcpClient()) c.Connect(IPAddress.Loopback, port); return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new TimeoutException("nothing answers on port " + port + ":\n" + File.ReadAllText(LogFile));
        }

        public void Dispose()
        {
            foreach (var p in new[] { _service, _ftp }) if (!p.HasExited) { p.Kill(); p.WaitForExit(); }
        }
    }

    [CollectionDefinition("servers")]
    public class ServersCollection : ICollectionFixture<ServersFixture> { }
}
