/*
 * Starts the WebServices stub process on a free local port over a new data folder, having first
 * written the prerequisite and demo files it serves. Configure then points the program's settings
 * at that port. A MachineState taken when the fixture is made puts the registry and downloads
 * folder back when it is disposed.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Due.Windows.Forms;

namespace Program.Tests.WebServices
{
    /// <summary>
    /// Starts stubs/WebServices on a free port over a data folder and points the settings at it. What its
    /// test classes change in the registry and the downloads folder is put back when it ends.
    /// </summary>
    public sealed class WebServicesStandIn : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the snapshot is taken before any
        /// test changes anything.
        /// </summary>
        private readonly MachineState _machine = new MachineState();
        /// <summary>
        /// An empty settings class, needed only to initialize the settings handler.
        /// </summary>
        private class NoSettings : ApplicationSettingsBase { }

        public readonly string Data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly int _port;
        private readonly Process _process;

        /// <summary>
        /// 47 is passed to the stub as the version its GetVersion answers.
        /// </summary>
        public WebServicesStandIn() : this("47") { }

        /// <summary>A stand-in whose GetVersion answers the given installer version.</summary>
        internal WebServicesStandIn(string lookupVersion)
        {
            // The files are written before the process starts, so they can be served from the
            // first request.
            Write("packages/prerequisites/5/prereq_x86.zip", "x86");
            Write("packages/prerequisites/5/prereq_x64.zip", "x64");
            Write("demos/5/DD_DEMO_A.zip", "demo A");
            // Port 0 lets the system pick a free port; the listener is stopped so the stub can
            // bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var exe = Path.Combine(Stubs.Folder, "WebServices/bin/Debug/net48/WebServices.exe");
            _process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {_port} \"{Data}\" {lookupVersion}") { UseShellExecute = false, RedirectStandardOutput = true });
            // The first output line means the stub is ready; its text is not used.
            _process.StandardOutput.ReadLine();
        }

        public void Configure()
        {
            // The settings handler is process-wide and initialized only once; later calls just
            // overwrite the values.
            if (!Due_SettingsHandler.IsInitialized) Due_SettingsHandler.Initialize(new NoSettings());
            var s = Due_SettingsHandler.CurrentSettingsForManagers;
            s["Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_UpgradeServerUrl"] = "http://127.0.0.1";
            s["Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_UpgradeServerPort"] = _port.ToString();
            s["Due_DemoManagement_WebService_Due_DemoManagementProxy_DemoManagementServerUrl"] = "http://127.0.0.1";
            s["Due_DemoManagement_WebService_Due_DemoManagementProxy_DemoManagementServerPort"] = _port.ToString();
            s["Due_DemoManagement_WebService_Due_DemoManagementProxy_DemoManagementServiceRelativeUrl"] = "/Demo/Due/DemoManagement/DemoManagementService.asmx";
            // The errors service takes one full URL, while the other services take host and port
            // as separate settings.
            s["Due_Errors_Due_ErrorsManager_ErrorsServiceUrl"] = "http://127.0.0.1:" + _port + "/Errors/ErrorsService.asmx";
        }

        private void Write(string relativePath, string content)
        {
            var path = Path.Combine(Data, relativePath);
            // Creates the missing folders of a relative path, e.g. packages/prerequisites/5.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
        }

        public void Dispose()
        {
            // The process is killed before MachineState restores the machine.
            _process.Kill();
            _machine.Dispose();
        }
    }
}
