using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Droid;
using FiscalServer;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// One run of the app from the start for the job tests (an xunit class fixture): the test keys
    /// (made once a process), the fiscal server stand-in on a free loopback port with the sample
    /// seed, a fresh app data folder (the cashier's key in Download/, Config.xml naming that
    /// server) and the host stand-in's text screen. Register "Каса № 1" is free; on "Каса № 2"
    /// another cashier's shift is open in the server's state.
    /// </summary>
    public sealed class JobSession : IDisposable
    {
        public const string Password = FiscalTestKeys.Password;
        public const long RegisterNum = 4000012345;
        public const long OtherRegisterNum = 4000012346;
        public const string OtherCashier = "Петренко Петро Петрович";

        public string Root { get; } = Path.Combine(Path.GetTempPath(), "security-job-" + Guid.NewGuid().ToString("N"));
        public string ServerData { get { return Path.Combine(Root, "srv"); } }
        public string AppData { get { return Path.Combine(Root, "data"); } }
        public int Port { get; }
        public FiscalService Server { get; }
        public Host Host { get; private set; }
        private Screen myChecks;

        public JobSession()
        {
            Directory.CreateDirectory(ServerData);
            File.Copy(SampleSeed(), Path.Combine(ServerData, "seed.json"));
            File.WriteAllText(Path.Combine(ServerData, "state.json"), JsonConvert.SerializeObject(new State
            {
                NextShiftId = 2,
                Registers = { [OtherRegisterNum] = new RegisterState { NextLocalNum = 2, ShiftOpen = true, ShiftId = 1, LastDocKind = "OpenShift" } },
                Shifts = { new ShiftState { ShiftId = 1, NumFiscal = OtherRegisterNum, Opened = DateTime.Now, Opener = new Signer { Name = OtherCashier, Drfo = "2222222222" } } }
            }));
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server = new FiscalService(Port, ServerData, FiscalTestKeys.Keys, Password);
            Server.Start();

            FiscalTestKeys.CopyCashier(FiscalTestKeys.Keys, Path.Combine(AppData, "Download"));
            File.WriteAllText(Path.Combine(AppData, "Config.xml"), "<data><FiscalServerURL>http://127.0.0.1:" + Port + "/er/</FiscalServerURL></data>");
        }

        private static string SampleSeed()
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string seed = Path.Combine(dir.FullName, "stubs", "FiscalServer", "seed.sample.json");
                if (File.Exists(seed))
                    return seed;
            }
            throw new FileNotFoundException("stubs/FiscalServer/seed.sample.json");
        }

        /// <summary>
        /// (Re)starts the app as a new process would, on the same data folder; returns the screen.
        /// </summary>
        public string Start()
        {
            myChecks?.Dispose();
            myChecks = null;
            Host?.Dispose();
            Host = Host.Start(AppData);
            return Host.Screen.Text();
        }

        /// <summary>
        /// Starts the app with the "Е-Чек" page (IxleTia.Forms.MyChecks.MainMenuForm) as its root
        /// page instead.
        /// </summary>
        public string StartMyChecks()
        {
            Start();
            FormsPlatform platform = (FormsPlatform)Device.PlatformServices;
            platform.RunOnMain(() => Application.Current.MainPage = new NavigationPage(new IxleTia.Forms.MyChecks.MainMenuForm()));
            myChecks = new Screen(Application.Current, platform);
            return myChecks.Text();
        }

        public Screen Screen
        {
            get { return myChecks ?? Host.Screen; }
        }

        public string Run(string command)
        {
            return Screen.Run(command);
        }

        /// <summary>
        /// Taps the first item of the screen whose line holds text.
        /// </summary>
        public string Tap(string text)
        {
            int n = Screen.Number(text);
            Assert.True(n > 0, "nothing to tap with \"" + text + "\" on:\n" + Screen.Text());
            return Run(n.ToString());
        }

        /// <summary>
        /// Types value into the first entry whose line holds text (e.g. its placeholder).
        /// </summary>
        public string Type(string text, string value)
        {
            int n = Screen.Number(text);
            Assert.True(n > 0, "no entry with \"" + text + "\" on:\n" + Screen.Text());
            return Run(n + " " + value);
        }

        /// <summary>
        /// Starts the app and logs in with the cashier's key: the points of sale page.
        /// </summary>
        public string LogIn()
        {
            Start();
            Type("Введіть пароль ЕЦП", Password);
            return Tap("Увійти");
        }

        /// <summary>
        /// Logs in, chooses the point of sale and "Каса № 1": the register's menu.
        /// </summary>
        public string GoToRegisterMenu()
        {
            GoToPointOfSale();
            return Tap("Каса № 1");
        }

        /// <summary>
        /// Logs in and chooses the point of sale: its registers.
        /// </summary>
        public string GoToPointOfSale()
        {
            LogIn();
            return Tap("Магазин «Тест»");
        }

        /// <summary>
        /// The register's menu with its shift open (opened now if it was closed).
        /// </summary>
        public string GoToOpenShift()
        {
            return OpenShift(GoToRegisterMenu());
        }

        /// <summary>
        /// From the register's menu (its screen): the menu with its shift open.
        /// </summary>
        public string OpenShift(string menu)
        {
            if (!menu.Contains("Відкрити зміну"))
                return menu;
            Tap("Відкрити зміну");
            return Run("yes");
        }

        /// <summary>
        /// From the goods list: adds a ware on the edit page and saves it; the goods list again.
        /// </summary>
        public string AddWare(string code, string name, string price)
        {
            Tap("addproduct.png");
            Type("[entry] (0)", code);
            Type("(найменування)", name);
            Type("(0.00)", price);
            string list = Tap("Готово");
            Assert.Contains(name, list);
            return list;
        }

        /// <summary>
        /// From the register's menu: a receipt (menu "Новий чек" or "Повернення товару") of one
        /// scanned ware, fiscalized; the receipt's screen.
        /// </summary>
        public string ScannedReceipt(string menu, string code)
        {
            Tap(menu);
            Run("scan " + code);
            Tap("Додати");
            Tap("Готово");
            Tap("Фіскал");
            return Run("ok");
        }

        /// <summary>
        /// The document the server registered under a fiscal number, with its ORDERTAXNUM.
        /// </summary>
        public string ServerXml(long fiscalNum)
        {
            return FiscalService.Encoding1251.GetString(File.ReadAllBytes(Path.Combine(ServerData, "docs", fiscalNum + ".xml")));
        }

        public void Dispose()
        {
            myChecks?.Dispose();
            Host?.Dispose();
            Server.Dispose();
            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
