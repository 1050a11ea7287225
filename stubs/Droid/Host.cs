// Stand-in for the Android host's start (001_IxleTia MainActivity.OnCreate): Forms.Init's part, the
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
        public FormsPlatform Platform { get; private set; }
        public PlatformInfo PlatformInfo { get; private set; }
        public Core.DataIO.SQLiteConnection Connection { get; private set; }
        public App App { get; private set; }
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

            Host host = new Host();
            host.Platform = new FormsPlatform();
            Device.PlatformServices = host.Platform;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            host.PlatformInfo = new PlatformInfo(dataFolder);
            DependencyService.RegisterSingleton<Core.IPlatformInfo>(host.PlatformInfo);
            host.Connection = new Core.DataIO.SQLiteConnection();
            DependencyService.RegisterSingleton(host.Connection);

            // A new process starts logged out.
            App.IsAutorization = false;
            host.Platform.RunOnMain(() => host.App = new App());
            host.Screen = new Screen(host.App, host.Platform);
            return host;
        }

        public void Dispose()
        {
            Screen?.Dispose();
            Platform.StopTimers();
            Connection.Close();
        }
    }
}
