// Stand-in for the Android host's start (IxleTia.Droid MainActivity.OnCreate): Forms.Init's part, the
// platform services the pages take from DependencyService, then LoadApplication(new App()) on the
// text screen.
using System;
using System.IO;
using System.Text;
using IxleTia;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Droid
{
    public sealed class Host : IDisposable
    {
        private FormsPlatform platform;
        private Core.DataIO.SQLiteConnection connection;

        public Screen Screen { get; private set; }

        /// <summary>
        /// Starts the app on this thread, which becomes the main thread, with its files in
        /// dataFolder, and waits until the start page has settled.
        /// </summary>
        public static Host Start(string dataFolder)
        {
            // windows-1251 is a platform encoding on Android.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Directory.CreateDirectory(dataFolder);
            // Runs on this machine talk to the fiscal server stand-in on 127.0.0.1, never to the address the code names.
            string config = Path.Combine(dataFolder, "Config.xml");
            if (!File.Exists(config))
                File.WriteAllText(config, "<data><FiscalServerURL>" + (Environment.GetEnvironmentVariable("SECURITY_FISCAL_URL") ?? "http://127.0.0.1:8800/er/") + "</FiscalServerURL></data>");

            Host host = new Host();
            host.platform = new FormsPlatform();
            Device.PlatformServices = host.platform;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<Core.IPlatformInfo>(new PlatformInfo(dataFolder));
            host.connection = new Core.DataIO.SQLiteConnection();
            DependencyService.RegisterSingleton(host.connection);

            // A new process starts logged out.
            App.IsAutorization = false;
            App app = null;
            host.platform.RunOnMain(() => app = new App());
            host.Screen = new Screen(app, host.platform);
            return host;
        }

        public void Dispose()
        {
            Screen?.Dispose();
            platform.StopTimers();
            connection.Close();
        }
    }
}
