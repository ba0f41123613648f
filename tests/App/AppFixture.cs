using System.Diagnostics;
using Bravelio.Applications.Zalridex.Code.WebApi;
using FormsHost;
using Plugin.BluetoothLE;
using Xunit;
using ZalridexApp = Bravelio.Applications.Zalridex.Applications.App;

namespace Zalridex.Tests.App
{
    /// <summary>
    /// The app as its host starts it, once for all app tests; right after its start, one stand-in
    /// grill comes in range and the grill web service replacement starts on a free loopback port.
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        public MainLoop Loop { get; }
        public ZalridexApp App { get; private set; }
        public string ServiceAddress { get; }
        /// <summary>What the screen showed right after the start.</summary>
        public string StartScreen { get; private set; }
        private readonly Process m_Service;
        private readonly string m_SeedFile;

        public AppFixture()
        {
            var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            free.Start();
            int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            ServiceAddress = $"http://127.0.0.1:{port}/";
            WebDemoConnector.ServiceAddress = ServiceAddress;

            Loop = HostPlatform.Init();
            Loop.Invoke(() =>
            {
                Pelranix.Components.Extensions.Xf.SayHello.LoadAssembly(typeof(ZalridexApp));
                App = new ZalridexApp();
                App.SendStart();
                StartScreen = Screen.Show();
            });
            StandInGrills.Create(1);
            // Its device list starts with one without a serial number, whose first fetch fails.
            var seed = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(Path.Combine(ServiceDirectory, "devices.json"))).AsArray();
            var blank = seed[0].DeepClone();
            blank["SerialNumber"] = "";
            seed.Insert(0, blank);
            m_SeedFile = Path.Combine(Path.GetTempPath(), $"zalridex-devices-{port}.json");
            File.WriteAllText(m_SeedFile, seed.ToJsonString());
            m_Service = StartService(out _, m_SeedFile, port);
            // The app's web connector has met the service (and so keeps its address) before a test
            // changes the address setting.
            var devices = App.ZalridexDeviceManager.Devices;
            WaitFor(() => { lock (devices) return devices.Any(d => d.SerialNumber == "WEB000000001"); }, 20);
        }

        private static string ServiceDirectory => Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "stubs", "GrillWebService", "bin",
            new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net10.0");

        /// <summary>Starts the grill web service on a free port of 127.0.0.1 and returns its address.</summary>
        public static Process StartService(out string address, string devicesFile = null, int port = 0)
        {
            string dll = Path.Combine(ServiceDirectory, "GrillWebService.dll");
            var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            foreach (var a in new[] { dll, "--urls", $"http://127.0.0.1:{port}" }) info.ArgumentList.Add(a);
            if (devicesFile != null) { info.ArgumentList.Add("--devices"); info.ArgumentList.Add(devicesFile); }
            var process = Process.Start(info);
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains("Now listening on: ")) { }
            if (line == null) throw new InvalidOperationException("the grill web service did not start");
            address = line.Substring(line.IndexOf("http", StringComparison.Ordinal)).Trim() + "/";
            process.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
            return process;
        }

        /// <summary>Waits up to the timeout for the condition, checked on the main thread.</summary>
        public bool WaitFor(Func<bool> condition, double seconds = 10) => TestPlatform.WaitFor(condition, seconds);

        public void Dispose()
        {
            try { m_Service.Kill(); } catch (InvalidOperationException) { }
            File.Delete(m_SeedFile);
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
