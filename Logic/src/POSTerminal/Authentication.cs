/*
 * Signs the current user in, either with a certificate key or with a login and password, and signs
 * them out again. GenKey starts every attempt: it clears AuthCompleted, sets CurentUser.authType
 * and builds a request dictionary holding two fresh random session values. Each AuthCert overload
 * checks the key password and records the user in CurentUser. On success it either decides
 * locally, sends a zcrypt cert command to the server, or goes straight on to FilloutUser or
 * AfterAuth. AfterAuth saves the login date, then LoadUserSettings reads or creates this user's
 * settings in LocalStore, and only then sets AuthCompleted and calls success(0, null). Failures
 * reach the caller through success with a negative code and a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using Core;
using Core.DataIO;
using Core.Common;

using Core.ServerIO;
using CryptoIO;

namespace Logic.POSTerminal
{
    public static class Authentication
    {
        /// <summary>
        /// Cleared by every GenKey call and by Exit. It becomes true only when a login path
        /// finishes: a local CanLogin check, or the callback after LoadUserSettings.
        /// </summary>
        public static bool AuthCompleted { get; set; }
        /// <summary>
        /// Each call draws two new 32-byte random values, each 44 base64 characters. new_key goes
        /// under session_key and new_s_key under session_guid, and callers read them back by those
        /// keys. old_guid carries whatever session guid CurentUser still holds.
        /// </summary>
        private static Dictionary<string, object> GenKey(bool authlogin)
        {
            AuthCompleted = false;
            string new_s_key = Convert.ToBase64String(CryptoIO.RandomGenerator.Instance.NextBytes(32));
            string new_key = Convert.ToBase64String(CryptoIO.RandomGenerator.Instance.NextBytes(32));
            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                {"session_key", new_key}
                ,{"session_guid",new_s_key}
                ,{"old_guid",CurentUser.sessionGuid}
            };
            // Both branches set authType before reading authTypeServ. The certificate branch adds
            // edrpou (an empty string when the certificate has none) and an invariant-culture
            // cert_type, but only when a certificate is loaded.
            if (authlogin)
            {
                CurentUser.authType = AuthType.LOGIN;
                param.Add("auth_by_login", CurentUser.authTypeServ);
            }
            else
            {
                CurentUser.authType = AuthType.CERT;
                param.Add("auth_by_login", CurentUser.authTypeServ);
                if (Crypto.Cert != null)
                {
                    param.Add("edrpou", string.IsNullOrEmpty(Crypto.Cert.EDRPOU) ? String.Empty : Crypto.Cert.EDRPOU);
                    param.Add("cert_type", Crypto.Cert.CertType.ToString(CultureInfo.InvariantCulture));
                }
            }
            // AuthCert later overwrites this entry with the number 1.
            param.Add("device", "MOBILE");
            return param;
        }
        /// <summary>
        /// Checks the password against the key loaded in Core.Crypto. A failed check reports code
        /// -10 and returns, leaving CurentUser as GenKey left it.
        /// </summary>
        public static void AuthCert(String pass, RegistrationResponseDelegate success)
        {
            var param = GenKey(false);
            // These new session values are kept aside. CurentUser gets them only after the server
            // accepts the cert command.
            string newKey = (string)param["session_key"];
            string newGuid = (string)param["session_guid"];
            var keyCeckResult = Core.Crypto.KeyChek(pass);
            switch (keyCeckResult)
            {
                // WrongPassword and BadType share the WrongCert message. Only NeedPassword gets
                // WrongCertPass. Any result not listed leaves the switch without calling success.
                case KeyItem.CheckResult.WrongPassword:
                case KeyItem.CheckResult.BadType:
                    success(-10, Language.Desktop.Authentication.WrongCert);
                    return;
                case KeyItem.CheckResult.NeedPassword:
                    success(-10, Language.Desktop.Authentication.WrongCertPass);
                    return;
                case KeyItem.CheckResult.OK:
                    // userid prefers the certificate's EDRPOU and falls back to DRFO when EDRPOU
                    // is null or empty.
                    CurentUser.userid = string.IsNullOrEmpty(Crypto.Cert.EDRPOU) ? Crypto.Cert.DRFO : Crypto.Cert.EDRPOU;
                    CurentUser.pwd = pass;
                    param.Add("user_id", CurentUser.userid);
                    // Several GenKey entries are replaced. user_id and edrpou are both sent as the
                    // certificate's DRFO, cert_type as the raw value instead of the invariant
                    // string, and device as 1 instead of "MOBILE". Indexer assignment adds edrpou
                    // and cert_type if GenKey skipped them.
                    param["user_id"] = Crypto.Cert.DRFO;
                    param["session_guid"] = newGuid;
                    param["auth_by_login"] = CurentUser.authTypeServ;
                    param["edrpou"] = Crypto.Cert.DRFO;
                    param["cert_type"] = Crypto.Cert.CertType;
                    param["device"] = 1;

                    // With no server configured, only LocalStore.CanLogin decides. A successful
                    // local login skips AfterAuth, so neither the login date nor the user settings
                    // are handled.
                    if (!Core.Config.isHasServer)
                    {
                        if (LocalStore.CanLogin)
                        {
                            CurentUser.isSet = true;
                            AuthCompleted = true;
                            success(0, null);
                        }
                        else
                            success(-10, Language.Desktop.Authentication.WrongPass);
                        return;
                    }

                    // The session guid and key in CurentUser change only on a non-error response,
                    // so a rejected attempt keeps the previous session. userid is set to DRFO
                    // here, replacing the EDRPOU-based value set above.
                    ServerExchange.DoCmd(ServerCmd.cert, EncryptRequestType.zcrypt, (res) =>
                    {
                        if (!res.isError)
                        {
                            CurentUser.isSet = true;
                            CurentUser.userid = Crypto.Cert.DRFO;
                            CurentUser.sessionGuid = newGuid;
                            CurentUser.sessionKey = newKey;

                            // If converting roles throws, the error is logged and, in debug mode
                            // only, shown. Login still goes on, and roles keep their earlier
                            // value.
                            try
                            {
                                CurentUser.roles = (List<RoleItem>)res.Field("roles", typeof(List<RoleItem>));
                            }
                            catch (Exception exc)
                            {
                                Core.Logger.LogException("AuthCert", exc);
                                if (Config.isDebugMode)
                                    Core.Events.ShowErrorMsg(Language.Errors.ConvertResponceErr);
                            }
                            // A certificate login with no user name yet goes through FilloutUser
                            // first. Both routes end in AfterAuth.
                            if (string.IsNullOrEmpty(CurentUser.name) && CurentUser.authType == AuthType.CERT)
                                FilloutUser(success);
                            else
                                AfterAuth(success);
                        }
                        else
                            success(Convert.ToInt32(res.errorCode), res.errorMsg);
                    }, param);
                    break;
            }
        }

        /// <summary>
        /// Checks the given key with the UTF-8 bytes of the password. On OK it commits the new
        /// session guid and key at once and finishes locally, with no server exchange. userid still
        /// comes from Crypto.Cert, not from the key passed in.
        /// </summary>
        public static void AuthCert(KeyItem key, String pass, RegistrationResponseDelegate success)
        {
            var param = GenKey(false);
            CurentUser.DeviceUUID = Config.PlatformInfo.DeviceUUID;
            string newKey = (string)param["session_key"];
            string newGuid = (string)param["session_guid"];

            var keyCeckResult = key.Check(Encoding.UTF8.GetBytes(pass));
            switch (keyCeckResult)
            {
                case KeyItem.CheckResult.WrongPassword:
                case KeyItem.CheckResult.BadType:
                    success(-10, Language.Desktop.Authentication.WrongCert);
                    return;
                case KeyItem.CheckResult.NeedPassword:
                    success(-10, Language.Desktop.Authentication.WrongCertPass);
                    return;
                case KeyItem.CheckResult.OK:
                    CurentUser.userid = string.IsNullOrEmpty(Crypto.Cert.EDRPOU) ? Crypto.Cert.DRFO : Crypto.Cert.EDRPOU;
                    CurentUser.pwd = pass;
                    CurentUser.isSet = true;
                    CurentUser.sessionGuid = newGuid;
                    CurentUser.sessionKey = newKey;
                    // An exception thrown synchronously by FilloutUser or AfterAuth is logged and
                    // shown only in debug mode. In that case this handler does not call success.
                    try
                    {
                        if (string.IsNullOrEmpty(CurentUser.name) && CurentUser.authType == AuthType.CERT)
                            FilloutUser(success);
                        else
                            AfterAuth(success);

                    }
                    catch (Exception exc)
                    {
                        Core.Logger.LogException("AuthCert", exc);
                        if (Config.isDebugMode)
                            Core.Events.ShowErrorMsg(Language.Errors.ConvertResponceErr);
                    }
                    break;
            }
        }
        /// <summary>
        /// Reads the subject of the loaded certificate. The first token of GivenName becomes the
        /// first name, its second token the middle name, and the first token of Name the last name.
        /// With GivenName "A B" and Name "C", nm is "C A B". AfterAuth runs whether or not
        /// certificate info was found.
        /// </summary>
        private static void FilloutUser(RegistrationResponseDelegate success)
        {
            var ci = Crypto.GetCertInfo(Crypto.Cert.CertBuf);
            Dictionary<string, object> pind = null;
            if (ci != null)
            {
                // RemoveEmptyEntries drops blanks caused by repeated spaces. A missing part
                // becomes "". With GivenName "A", nm ends with a trailing space: "C A ".
                string[] fn = ci.subject.GivenName.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                string[] ln = ci.subject.Name.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                string firstNm = fn.Length > 0 ? fn[0] : "";
                string lastNm = ln.Length > 0 ? ln[0] : "";
                string midlNM = fn.Length > 1 ? fn[1] : "";
                pind = new Dictionary<string, object>();
                pind.Add("drfo", ci.subject.DRFO);
                pind.Add("nm", lastNm + " " + firstNm + " " + midlNM);
                pind.Add("fn", firstNm);
                pind.Add("ln", lastNm);
                pind.Add("mn", midlNM);
                // Email and telephone are added only when present.
                if (!string.IsNullOrEmpty(ci.subject.Email))
                    pind.Add("email", ci.subject.Email);
                if (!string.IsNullOrEmpty(ci.subject.Tel))
                    pind.Add("tel", ci.subject.Tel);
            }
            AfterAuth(success);
        }

        /// <summary>
        /// LastLoginDate is written and the config saved before settings load. AuthCompleted and
        /// success(0, null) wait for the LoadUserSettings callback.
        /// </summary>
        private static void AfterAuth(RegistrationResponseDelegate success)
        {
            Config.Values["LastLoginDate"] = SyncDate.SyncNow();
            Config.Save();
            LoadUserSettings(() =>
            {
                AuthCompleted = true;
                success(0, null);
            });

        }
        /// <summary>
        /// Merges the stored lists from every SETTINGS item and takes the first entry whose user_id
        /// equals CurentUser.userid. If there is none, it appends defaults (ShowTips and ShowSetup
        /// true) and rewrites the store as one item holding every user's entries. _callback runs in
        /// both branches, after the CurentUser flags are set.
        /// </summary>
        public static void LoadUserSettings(Events.EmptyDelegate _callback)
        {
            LocalStore.Get(StoreType.SETTINGS, (bool isError, StoreData data) =>
            {
                if (data != null && !data.isEmpty)
                {

                    List<UserSettings> settings = new List<Core.UserSettings>();

                    foreach (StoreItem item in data)
                    {
                        if (item.RTYPE == StoreType.SETTINGS)
                            settings.AddRange((List<UserSettings>)Core.Common.JSON.Deserialize(item.data, typeof(List<UserSettings>)));
                    }
                    // An empty merged list gives null and so the defaults. With duplicate
                    // user_ids, the first one wins.
                    List<UserSettings> cs = settings.Count > 0 ? settings.Where(o => o.user_id == CurentUser.userid).ToList() : null;
                    UserSettings cus = null;
                    if (cs != null && cs.Count > 0)
                        cus = cs[0];
                    if (cus == null)
                    {
                        cus = new UserSettings { user_id = Core.Common.CurentUser.userid, ShowTips = true, ShowSetup = true };
                        settings.Add(cus);
                        // Deleting all SETTINGS items before inserting leaves exactly one item
                        // with the fixed SETTINGS id.
                        LocalStore.Delete(StoreType.SETTINGS);
                        LocalStore.Insert(new StoreItem
                        {
                            ID = (long)StoreType.SETTINGS,
                            RTYPE = StoreType.SETTINGS,
                            data = settings
                        });
                        CurentUser.ShowTips = true;
                        CurentUser.ShowSetup = true;
                    }
                    else
                    {
                        CurentUser.ShowTips = cus.ShowTips;
                        CurentUser.ShowSetup = cus.ShowSetup;
                    }
                    _callback();
                }
                else
                {
                    // With no data, or empty data, the stored list becomes just this user's
                    // defaults.
                    UserSettings set = new UserSettings { user_id = Core.Common.CurentUser.userid, ShowTips = true, ShowSetup = true };
                    List<UserSettings> settings = new List<Core.UserSettings>();

                    settings.Add(set);
                    LocalStore.Delete(StoreType.SETTINGS);
                    LocalStore.Insert(new StoreItem
                    {
                        ID = (long)StoreType.SETTINGS,
                        RTYPE = StoreType.SETTINGS,
                        data = settings
                    });

                    CurentUser.ShowTips = true;
                    CurentUser.ShowSetup = true;
                    _callback();
                }
            });
        }
        /// <summary>
        /// Deletes every SETTINGS item and stores only the current user's entry, so other users'
        /// entries are not kept. The id comes from LocalStore.NewId, not the fixed SETTINGS id that
        /// LoadUserSettings uses.
        /// </summary>
        public static void SaveUserSettings()
        {
            List<UserSettings> settings = new List<Core.UserSettings>();
            UserSettings set = new UserSettings { user_id = Core.Common.CurentUser.userid, ShowTips = CurentUser.ShowTips, ShowSetup = CurentUser.ShowSetup };
            settings.Add(set);
            LocalStore.Delete(StoreType.SETTINGS);
            LocalStore.Insert(new StoreItem
            {
                ID = LocalStore.NewId(),
                RTYPE = StoreType.SETTINGS,
                data = settings
            });
        }

        // Залогиниться как юзер
        public static void AuthLogin(String email, String pass, RegistrationResponseDelegate success)
        {
            // Switches to the demo certificate and uses the lower-cased email as userid. Only
            // LocalStore.CanLogin decides the result. Any exception is shown as a message, and
            // success is not called.
            try
            {
                Dictionary<string, object> param = GenKey(true);
                Crypto.SetDemoCert();
                string OldUser = CurentUser.userid;
                CurentUser.userid = email.ToLower();
                string OldPass = CurentUser.pwd;
                CurentUser.pwd = pass;
                CurentUser.DeviceUUID = Config.PlatformInfo.DeviceUUID;
                param.Add("user_id", email.ToLower());
                param.Add("user_pas", pass);

                // Adding string.Empty turns a null DefaultUser into "". The stored value is not
                // lower-cased, so a DefaultUser containing capitals never matches. A match changes
                // authType from LOGIN to DEFAULT.
                if (CurentUser.userid == Config.Values["DefaultUser"] + string.Empty)
                    CurentUser.authType = AuthType.DEFAULT;

                string new_key = (string)param["session_key"];
                string new_s_key = (string)param["session_guid"];

                // Success skips AfterAuth. Failure restores the previous userid and password and
                // reports code -9.
                if (LocalStore.CanLogin)
                {
                        CurentUser.isSet = true;
                        AuthCompleted = true;
                        success(0, null);
                }
                else
                {
                        CurentUser.userid = OldUser;
                        CurentUser.pwd = OldPass;
                        success(-9, Language.Desktop.Authentication.WrongPass);
                }

            }
            catch (Exception exc)
            {
                Core.Events.ShowErrorMsg(exc.Message);
            }
        }
        /// <summary>
        /// Stops KeepAlive first, then clears the login flags and credentials. sessionGuid and
        /// sessionKey are kept, so the next GenKey sends the last guid as old_guid.
        /// </summary>
        public static void Exit()
        {
            KeepAlive.Stop();
            AuthCompleted = false;
            CurentUser.isSet = false;
            CurentUser.userid = string.Empty;
            CurentUser.pwd = string.Empty;
            CurentUser.DbKey = string.Empty;
        }
    }
}
