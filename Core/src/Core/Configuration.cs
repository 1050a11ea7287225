/*
 * Keeps the application's named settings in one dictionary of Setting entries, each converting its
 * value to and from an XML element whose text form depends on the value's runtime type. Config
 * owns the single Cfg instance. Its init adds the defaults, starts logging and the local store,
 * and then writes a fresh configuration file or loads the existing one. It then runs clock-offset
 * setup and Crypto.init, whose completion calls the caller's success callback. Defaults must exist
 * before loading, because each loaded text is parsed into the type of the value already stored.
 * SetupServerIO walks the server list until one server answers the config command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Globalization;
using Core.DataIO;

namespace Core
{
    public class Cfg
    {
        public Dictionary<String, Setting> Settings = new Dictionary<String, Setting>();
        /// <summary>
        /// One named setting. Storebel decides whether SaveSettings writes it and LoadSettings
        /// reads it back; the two editable flags are only stored and round-tripped here.
        /// </summary>
        public class Setting
        {
            public String ParamName;
            public Object Value;
            public bool Storebel = false;
            public bool ServerEditable = false;
            public bool UserEditable = false;

            /// <summary>
            /// Parses the text into the type of the current Value, so a default of 45000 turns the
            /// text "60000" into Int32 60000. Any other type, such as a list, DateTime or enum, is
            /// expected as Base64 of UTF-8 JSON. An empty element makes Value an empty string,
            /// whatever its previous type.
            /// </summary>
            public void FromNode(XElement n)
            {
                String val=n.Value;
                if (!String.IsNullOrEmpty(val))
                {
                    // With no typed default the text stays a string, except that the exact Base64
                    // text ToNode writes for a null value restores null.
                    if (Value == null)
                        Value = val == Convert.ToBase64String(Encoding.UTF8.GetBytes(Common.JSON.Serialize((Object)null))) ? null : val+"";
                    else if (Value is String)
                        Value = val;
                    else if (Value is Int32||Value is Int16||Value is Int64||Value is Byte)
                        Value = Convert.ChangeType(val, Value.GetType(), CultureInfo.InvariantCulture);
                    else if (Value is Single||Value is double||Value is Decimal)
                        Value = Convert.ChangeType(val, Value.GetType(),CultureInfo.InvariantCulture);
                    else if (Value is Boolean)
                        Value = Boolean.Parse(val);
                    else
                    {
                        Byte[] b = Convert.FromBase64String(val);
                        Value = Newtonsoft.Json.JsonConvert.DeserializeObject(Encoding.UTF8.GetString(b, 0, b.Length), Value.GetType());
                    }
                }
                else Value = String.Empty;

                // A loaded setting becomes storable, so the next save writes it again.
                Storebel = true;
                // Flags change only when the element has attributes; then a missing ServerEditable
                // means true and a missing UserEditable means false.
                if (n.HasAttributes)
                {
                    XAttribute attr = n.Attribute("ServerEditable");
                    if (attr != null)
                        ServerEditable = Convert.ToBoolean(attr.Value);
                    else
                        ServerEditable = true;

                    attr = n.Attribute("UserEditable");
                    if (attr != null)
                        UserEditable = Convert.ToBoolean(attr.Value);
                    else
                        UserEditable = false;
                }
            }

            /// <summary>
            /// Numbers use the invariant culture so FromNode can parse them on any locale; other
            /// types, including null, become Base64 of UTF-8 JSON. ParamName must be a valid XML
            /// name.
            /// </summary>
            public XElement ToNode()
            {
                String val;
                if (Value is String)
                    val = (String)Value;
                else if (Value is Int32 || Value is Int16 || Value is Int64 || Value is Byte)
                    val = Value + String.Empty;
                else if (Value is Single)
                    val = ((Single)Value).ToString(CultureInfo.InvariantCulture);
                else if (Value is double)
                    val = ((double)Value).ToString(CultureInfo.InvariantCulture);
                else if (Value is Decimal)
                    val = ((Decimal)Value).ToString(CultureInfo.InvariantCulture);
                else if (Value is Boolean)
                    val = ((Boolean)Value).ToString();
                else
                    val = Convert.ToBase64String(Encoding.UTF8.GetBytes(Common.JSON.Serialize(Value)));

                return new XElement(ParamName,
                                    new XAttribute("ServerEditable", ServerEditable.ToString()),
                                    new XAttribute("UserEditable", UserEditable.ToString()),
                                    new XText(val));
            }
        }
        /// <summary>
        /// Index into Servers that SetupServerIO tries next; it becomes -1 once every server has
        /// failed.
        /// </summary>
        public int CurentServer;

        /// <summary>
        /// Add takes name, value, storable, server-editable, user-editable. The type of each
        /// default fixes how FromNode parses its saved text.
        /// </summary>
        public void DefaultSettings()
        {
            
            Add("DebugMode", false, false, false, false);
            Add("LogLevel", LogLevel.ERROR, true, true, false);
            Add("ConfigurationFile", "Config.xml", false, false, false);
            Add("HasServer", true, false, false, false);
            Add("LogDir", "Log", true, true, false);
            Add("LastLoginDate", DateTime.Now, true, false, false);
            List<String> defSrv = new List<string>(new String[] {
                "http://203.0.113.24:80/er/"
            });
            Add("Servers", defSrv, false, false, false);
            Add("ServerURL", defSrv[0], true, true, false);
            // The fiscal server (POSTerminalService), base address ending in "/er/".
            Add("FiscalServerURL", "http://203.0.113.10/er/", true, true, false);

            Add("DefaultTimeOut", 45000, true, true, false);
            Add("LongTimeOut", 120000, true, true, false);
            Add("ShortTimeOut", 12000, true, true, false);

            Add("DBFile", "pdata.db3", false, false, false);
            Add("SyncLocalStore", true, false, true, false);
            Add("DemoID", -1000, true, true, true);
            Add("DefaultUser", "demo@demo.example", false, false, false);
            Add("Version", "", true, true, true);
            Add("BuildVersion", "", true, true, true);


            Add("MyPhone", null, true, false, true);
            Add("ServiceRegion", null, true, false, true);

            Add("SavedMFO", "000000", true, false, true);
            Add("SavedCertificate", "", true, false, true);

            Add("ShowSetupOnStart", true, true, false, true);

            Add("DoNotShowOnStart", false, true, false, true);
            Add("PersonalProfileId", 0, true, false, true);
        }

        /// <summary>
        /// Both accessors lock the dictionary. An unknown name reads as null, and a write to it is
        /// ignored, so a setting must be added with Add first.
        /// </summary>
        public Object this[String name]
        {
            get
            {
                Object val = null;
                lock (Settings)
                {
                    if (Settings.ContainsKey(name))
                        val = Settings[name].Value;
                }
                return val;
            }
            set
            {
                lock (Settings)
                {
                    if (Settings.ContainsKey(name))
                        Settings[name].Value = value;
                }
            }
        }

        /// <summary>
        /// An existing name is left untouched, so the first Add for a name wins.
        /// </summary>
        public void Add(String name, Object value, bool storebel, bool serverEditable, bool userEditable)
        {
            if (!Settings.ContainsKey(name))
            {
                Setting s = new Setting
                {
                    ParamName = name,
                    Value = value,
                    Storebel = storebel,
                    ServerEditable = serverEditable,
                    UserEditable = userEditable
                };
                Settings.Add(name, s);
            }
        }

        /// <summary>
        /// Deletes the old file, then writes a data root holding only storable settings.
        /// </summary>
        public void SaveSettings(String fname)
        {
            if (Config.PlatformInfo.FileExists(fname))
                Config.PlatformInfo.FileDelete(fname);

            XDocument doc = new XDocument(
                new XElement("data",
                             Settings.Values.Where(v => v.Storebel).Select(v => v.ToNode())
            )
            );
            using (System.IO.StreamWriter txtWriter = Config.PlatformInfo.CreateWriter(fname, Encoding.UTF8))
                doc.Save(txtWriter);
        }


        /// <summary>
        /// Any failure, such as a missing file or malformed XML, is logged and swallowed; settings
        /// applied before the failure stay changed.
        /// </summary>
        public void LoadSettings(String fname)
        {
            try
            {
                XDocument doc;
                using (System.IO.Stream flr = Config.PlatformInfo.FileOpen(fname))
                    doc = XDocument.Load(flr);
                LoadSettings(doc);
            }
            catch (Exception ex)
            {
                Logger.LogException("LoadSettings", ex);
            }
        }


        public void LoadSettings(XDocument doc)
        {
            // First throws when there is no data element.
            var n = doc.Descendants("data").First().Descendants();
            if (n != null)
                foreach (XElement nd in n)
                {
                    String nm=nd.Name.LocalName;
                    // These four names always keep their defaults, even though LogLevel and
                    // ServerURL are saved.
                    if (nm != "DebugMode" && nm!="LogLevel" && nm != "Servers" && nm != "ServerURL")
                        if (Settings.ContainsKey(nm))
                        {
                            if (Settings[nm].Storebel)
                                Settings[nm].FromNode(nd);
                        }
                        else
                        {
                            // Unknown names are added as string settings with Value starting null;
                            // this is how keys without a default, such as DateTimeSync, enter the
                            // configuration.
                            Setting s = new Setting { ParamName = nm };
                            s.FromNode(nd);
                            Settings.Add(nm, s);
                        }
                }

        }

        private Events.EmptyDelegate onServerFind;
        /// <summary>
        /// The callback runs when a server answers or when the list is exhausted; callers tell the
        /// two apart by HasServer.
        /// </summary>
        public void SetupServerIO(Events.EmptyDelegate callback)
        {
            onServerFind = callback;
            SetupServerIO();
        }
        /// <summary>
        /// With two servers and CurentServer 0, a failure moves to 1 and a second failure moves to
        /// 2, which is out of range, so CurentServer becomes -1 and HasServer false.
        /// </summary>
        private void SetupServerIO()
        {
            List<String> srvs = (List<String>)Settings["Servers"].Value;
            if (CurentServer >= 0 && CurentServer < srvs.Count)
            {
                Settings["ServerURL"].Value = srvs[CurentServer];
                Core.ServerIO.ServerExchange.DoCmd(Core.ServerIO.ServerCmd.config, Core.ServerIO.EncryptRequestType.notcrypt,
                    new Core.ServerIO.ServerExchange.CmdResult(SetupServerIOCallback), (int)Settings["ShortTimeOut"].Value);
            }
            else
            {
                CurentServer = -1;
                Settings["HasServer"].Value = false;
                onServerFind();
            }
        }
        private void SetupServerIOCallback(Core.ServerIO.ServerResponce res)
        {
            // A null or error response logs the unreachable URL and retries with the next server.
            if (res != null && !res.isError)
                onServerFind();
            else
            {
                Logger.Write(LogLevel.ERROR, "Сервер " + Settings["ServerURL"].Value + " не доступен");
                CurentServer++;
                SetupServerIO();
            }
        }
    }

    public static class Config
    {
        static readonly Cfg C = new Cfg();

        public static IPlatformInfo PlatformInfo = null;

        public static Cfg Values
        {
            get
            {
                return C;
            }
        }

        public static bool isDebugMode
        {
            get
            {
                return false;
            }
        }
        public static bool isSyncStore
        {
            get
            {
                return (bool)C["SyncLocalStore"];
            }
        }
        /// <summary>
        /// Reading while the network is down clears the stored flag, which stays false until a
        /// setter, such as the network handler added in init, sets it again.
        /// </summary>
        public static bool isHasServer
        {
            get
            {
                if (!PlatformInfo.NetworkEnabled && (bool)C["HasServer"])
                    C["HasServer"] = false;
                return PlatformInfo.NetworkEnabled && (bool)C["HasServer"];
            }
            set
            {
                C["HasServer"] = value;
                if (OnHasServer != null)
                    PlatformInfo.InvokeOnMainThread(() => OnHasServer(value), false);
            }
        }

        public static bool isOffline
        {
            get
            {
                return true;
            }
        }

        private static void CheckServerDo(object o)
        {
            Core.ServerIO.ServerExchange.DoCmd(Core.ServerIO.ServerCmd.test, Core.ServerIO.EncryptRequestType.notcrypt,
                new Core.ServerIO.ServerExchange.CmdResult(response => { }));
        }
        private static Events.EmptyDelegate onInit;
        /// <summary>
        /// Passes the current PlatformInfo, so it must already be assigned.
        /// </summary>
        public static void init(Events.EmptyDelegate success)
        {
            init(PlatformInfo, Core.DataIO.LocalStore.db, success);
        }
        /// <summary>
        /// The configuration file name itself comes from the defaults, so DefaultSettings must run
        /// before the file step. Success is not called here; it is passed through onPreInit to
        /// Crypto.init's completion.
        /// </summary>
        public static void init(IPlatformInfo pl, Core.DataIO.SQLiteConnection con, Events.EmptyDelegate success)
        {
            onInit = success;
            PlatformInfo = pl;

            C.DefaultSettings();
            Logger.init();
            Logger.Start();
            Logger.Write(LogLevel.INFO, "Старт приложения");

            LocalStore.init(con);
            
            

            String cfgFl = PlatformInfo.PathCombine(PlatformInfo.AppFolder, (String)C["ConfigurationFile"]);
            if (!PlatformInfo.FileExists(cfgFl))
                C.SaveSettings(cfgFl);
            else
                C.LoadSettings(cfgFl);

            onPreInit();

            // Every network change rewrites HasServer and notifies OnHasServer; each init call
            // adds another handler.
            pl.OnNetworkStatusChanged += (bool reachable) => { isHasServer = reachable; };
        }

        private static void onPreInit()
        {
            // syncStamp is the offset in ticks from local time to the stored stamp; a stamp ten
            // seconds ahead of now gives 100,000,000. ParseExact throws on any other format.
            if (C["DateTimeSync"] != null)
                SyncDate.syncStamp = (DateTime.ParseExact((String)C["DateTimeSync"], "yyyyMMddHHmmss", CultureInfo.InvariantCulture) - DateTime.Now).Ticks;

            Crypto.init(new Events.EmptyDelegate(() =>
            {
                if (onInit != null)
                    onInit();
            }), true);
        }

        public static void Save()
        {
            String cfgFl = PlatformInfo.PathCombine(PlatformInfo.AppFolder, (String)C["ConfigurationFile"]);
            C.SaveSettings(cfgFl);
        }
        public static Events.Obj OnHasServer = null;

    }
}
