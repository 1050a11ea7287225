/*
 * Sends commands to the server as form-encoded POST requests on background workers and turns each
 * JSON reply into a ServerResponce. A DoCmd call checks user, crypto and network state, registers
 * an ActiveThread in the shared threadPool list and starts its worker. The worker runs DoCmdThr,
 * which builds the body with SetupParameters, may wait behind earlier requests, and calls
 * HttpPost; the ServerResponce constructor then parses and decrypts the reply text. When the
 * worker completes, wrk_RunWorkerCompleted removes the entry from threadPool and hands the
 * response to the callback through Config.PlatformInfo.InvokeOnMainThread. Cancel clears callbacks
 * and VerifyTimeOut drops entries older than twice their timeout; neither stops the HTTP work
 * already running.
 */
using Core.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Language;
using System.Threading.Tasks;

namespace Core.ServerIO
{
    /// <summary>
    /// Собранный ответ сервера после обработки
    /// </summary>
    public class ServerResponce
    {
        /// <summary>
        /// Set by each constructor path that finds a failure. The three-argument constructor always
        /// sets it, and a caller such as SendDataGet may clear it afterwards.
        /// </summary>
        public bool isError;
        /// <summary>
        /// Holds msgdata from the decrypted answer, or string.Empty when the server sent none. The
        /// Field and ToObject accessors cast it to JObject, so they throw when it holds that empty
        /// string.
        /// </summary>
        public object data;
        /// <summary>
        /// Stays null when the outer envelope reports the error. It is filled from msg.errcode for
        /// message errors, set to "1" for parse failures, and taken from the caller in the error
        /// constructor.
        /// </summary>
        public string errorCode;
        public string errorMsg;

        /// <summary>
        /// ServerInternal for a nonzero outer errorCode, ServerExternal for a nonzero msg.errcode,
        /// and Internal for parse and transport failures.
        /// </summary>
        public ErrorLevel errLvl;
        /// <summary>
        /// Copied from ActiveThread.Indx, which is the size of threadPool when the request was
        /// queued.
        /// </summary>
        public int indx;


        /// <summary>
        /// Outer envelope of the reply. An errorCode other than "0" is reported with errorData as
        /// the message, and data is not read.
        /// </summary>
        public class ServerAnswer
        {
            public string errorCode;
            public string errorData;
            public ServerData data;
        }
        /// <summary>
        /// Payload of a successful envelope. When scrypt or zcrypt is set, the decrypted text is
        /// itself a ServerData that replaces this one.
        /// </summary>
        public class ServerData
        {
            public object msgdata;
            public string scrypt;   //симметричный пароль 
            public string zcrypt;   //асиммбетричный пароль, для срытия ключей симметрии
            public ServerMsg msg;
        }
        /// <summary>
        /// Command-level status inside the payload. errcode "0" means success, and dump becomes the
        /// message only when errtext is empty.
        /// </summary>
        public class ServerMsg
        {
            public string errcode;
            public string errtext;
            public string dump;   //запасное значение
            public string state;
        }
        /// <summary>
        /// Parses the reply in order: the envelope, then optional decryption of the payload, then
        /// the message status. Any exception along the way, such as a missing data or msg object,
        /// turns the result into an Internal error with code "1" and the raw reply in the message.
        /// </summary>
        public ServerResponce(string JsonResponce, int indx)
        {
            try
            {
                this.indx = indx;
                ServerAnswer answer = (ServerAnswer)JSON.Deserialize(JsonResponce, typeof(ServerAnswer));
                // This compares against the string "0", so a missing errorCode (null) also counts
                // as an error.
                if (answer.errorCode != "0")
                {
                    this.isError = true;
                    this.errorMsg = answer.errorData;
                    this.errLvl = ErrorLevel.ServerInternal;
                }
                else
                {
                    // scrypt is checked first and goes through Crypto.SymmetricDecrypt. zcrypt is
                    // used only when scrypt is empty, and with neither set the payload is used as
                    // received.
                    if (!string.IsNullOrEmpty(answer.data.scrypt)) answer.data = (ServerData)JSON.Deserialize(Crypto.SymmetricDecrypt(answer.data.scrypt), typeof(ServerData));
                    else if (!string.IsNullOrEmpty(answer.data.zcrypt)) answer.data = (ServerData)JSON.Deserialize(Crypto.Decrypt(answer.data.zcrypt), typeof(ServerData));

                    // Leaves data as an empty string, not null, when the payload has no msgdata.
                    this.data = string.Empty;
                    if (answer.data.msgdata != null)
                        this.data = answer.data.msgdata;

                    if (answer.data.msg.errcode != "0")
                    {
                        this.isError = true;
                        this.errorCode = answer.data.msg.errcode;
                        this.errorMsg = answer.data.msg.errtext;
                        if (string.IsNullOrEmpty(this.errorMsg) && (!string.IsNullOrEmpty(answer.data.msg.dump)))
                            this.errorMsg = answer.data.msg.dump;
                        this.errLvl = ErrorLevel.ServerExternal;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from decryption land here too, not only JSON errors.
                this.isError = true;
                this.errorCode = "1";
                this.errorMsg = "Не возможно разобрать ответ сервера:"+Environment.NewLine+ JsonResponce;
                this.errLvl = ErrorLevel.Internal;
                Logger.LogException("ServerResponce", ex);
            }
            // Each error, from whichever branch, is logged once here with its level, code and
            // message.
            if (this.isError)
                Logger.Write(LogLevel.ERROR, "" + this.errLvl + ":" + this.errorCode + "" + Environment.NewLine + this.errorMsg);
        }

        /// <summary>
        /// Builds an error result without parsing anything. It always sets isError and logs, and
        /// data stays null.
        /// </summary>
        public ServerResponce(string errorcode, string errormsg, ErrorLevel errlvl)
        {
            this.isError = true;
            this.errorCode = errorcode;
            this.errorMsg = errormsg;
            this.errLvl = errlvl;
            Logger.Write(LogLevel.ERROR, "" + this.errLvl + ":" + this.errorCode + "" + Environment.NewLine + this.errorMsg);
        }

        /// <summary>
        /// Получить объект ответа сервера, что принял метод
        /// </summary>
        [JsonIgnore]
        public object this[Type t]
        {
            get
            {
                // Converts data through JSON.Deserialize on each access. Nothing is cached.
                return JSON.Deserialize(data, t);
            }
        }

        /// <returns>Объект</returns>
        public T Result<T>()
        {
            // Same conversion as the indexer, typed by T.
            return (T)JSON.Deserialize(data, typeof(T));
        }

        /// <param name="ret">Объект для заполнения данными</param>
        public void Result<T>(out T ret)
        {
            ret = (T)JSON.Deserialize(data, typeof(T));
        }

        /// <param name="name">Имя</param>
        public object Field(string name, Type t)
        {
            // HasValues is false for a JValue such as a number or a string. This overload
            // therefore returns null for primitive fields and gives back only objects or arrays
            // that have children. A missing name yields a null token, and the call throws.
            if (!((JObject)data)[name].HasValues)
                return null;
            return JSON.Deserialize((JToken)((JObject)data)[name], t);
        }

        /// <param name="name">Имя поля</param>
        public JToken Field(string name)
        {
            // Follows the same rule as the typed overload: primitive or empty tokens come back as
            // null, and any other token is returned as the raw JToken.
            if (!((JObject)data)[name].HasValues)
                return null;
            return ((JObject)data)[name];
        }

        /// <returns>Объект</returns>
        public T Field<T>(string name)
        {
            // Unlike Field, this converts any token, primitives included, through ToObject. It is
            // the form that works for numbers and strings, though a missing name still throws.
            return ((JObject)data)[name].ToObject<T>();
        }
        /// <returns>Объект</returns>
        public T ToObject<T>()
        {
            // Converts the whole payload and needs data to be a JObject.
            return ((JObject)data).ToObject<T>();
        }
    }

    public static partial class ServerExchange
    {
        /// <summary>
        /// Receives one ServerResponce per request. wrk_RunWorkerCompleted invokes it through
        /// InvokeOnMainThread.
        /// </summary>
        public delegate void CmdResult(ServerResponce result);
        public delegate void CmdMultiResult(List<ServerResponce> result);

        /// <summary>
        /// In-flight requests in the order they were queued. The list drives waitAll ordering,
        /// Cancel and the double-timeout pruning. Most access to it takes a lock on the list
        /// itself.
        /// </summary>
        private static readonly List<ActiveThread> threadPool = new List<ActiveThread>();

        /// <summary>
        /// Checks whether a URL answers a GET and reports only success or failure. The response is
        /// disposed without reading its body.
        /// </summary>
        public static void SendDataGet(string url, CmdResult callback)
        {
            Task.Factory.StartNew(() =>
            {
                ServerResponce responce;
                try
                {
                    HttpWebRequest request = WebRequest.CreateHttp(url);
                    request.Method = "GET";
                    request.ContentType = "application/x-www-form-urlencoded; charset=utf-8;";
                    IAsyncResult asyncResult = request.BeginGetResponse((ar) => { }, null);
                    // Waits up to DefaultTimeOut milliseconds from Config for the response. On
                    // timeout the request is aborted and reported as failed with code "-1".
                    if (!asyncResult.AsyncWaitHandle.WaitOne((int)Config.Values["DefaultTimeOut"])) {
                        request.Abort();
                        responce = new ServerResponce("-1", null, ErrorLevel.ServerExternal);
                        responce.isError = true;
                    }
                    else {
                        using (var asyncResponse = request.EndGetResponse(asyncResult))
                        {
                        }
                        // The constructor sets isError, so it is cleared here to signal that a
                        // response arrived.
                        responce = new ServerResponce("0", null, ErrorLevel.ServerExternal);
                        responce.isError = false;
                    }
                }
                catch {
                    responce = new ServerResponce("-1", null, ErrorLevel.ServerExternal);
                    responce.isError = true;
                }
                // The callback runs on the task's thread, not through InvokeOnMainThread as the
                // DoCmd callbacks do.
                callback(responce);
            });
        }

        /// <summary>
        /// Only clears the callbacks. Entries stay in threadPool and their requests keep running,
        /// so wrk_RunWorkerCompleted later logs a cancel instead of calling back. Requests queued
        /// after this call are unaffected.
        /// </summary>
        public static void Cancel() {
            lock (threadPool) {
                for (int i = 0; i < threadPool.Count; i++) {
                    threadPool[i].callback = null;
                }
            }
        }


        /// <summary>
        /// The shorthand overloads fill in scrypt, an empty parameter dictionary, -1 for the
        /// timeout (the main overload replaces it with DefaultTimeOut), no waitAll and no date
        /// converter wherever these are not given.
        /// </summary>
        public static void DoCmd(ServerCmd cmd, CmdResult success, Dictionary<string, object> parameters) 
        { ServerExchange.DoCmd(cmd, EncryptRequestType.scrypt, success, parameters, -1, false, null); }
        public static void DoCmd(ServerCmd cmd, CmdResult success, Dictionary<string, object> parameters, IsoDateTimeConverter converter = null) 
        { ServerExchange.DoCmd(cmd, EncryptRequestType.scrypt, success, parameters, -1, false, converter); }

        public static void DoCmd(ServerCmd cmd, CmdResult success, Dictionary<string, object> parameters, int timeOut, bool waitAll) 
        { ServerExchange.DoCmd(cmd, EncryptRequestType.scrypt, success, parameters, timeOut, waitAll, null); }
        public static void DoCmd(ServerCmd cmd, CmdResult success, Dictionary<string, object> parameters, int timeOut, IsoDateTimeConverter converter = null) 
        { ServerExchange.DoCmd(cmd, EncryptRequestType.scrypt, success, parameters, timeOut, false, converter); }

        public static void DoCmd(ServerCmd cmd, CmdResult success, Dictionary<string, object> parameters, bool waitAll) 
        { ServerExchange.DoCmd(cmd, EncryptRequestType.scrypt, success, parameters, -1, waitAll, null); }

        public static void DoCmd(ServerCmd cmd, EncryptRequestType rtype, CmdResult success) 
        { ServerExchange.DoCmd(cmd, rtype, success, new Dictionary<string, object>(), -1, false, null); }

        public static void DoCmd(ServerCmd cmd, EncryptRequestType rtype, CmdResult success, int timeOut, bool waitAll) 
        { ServerExchange.DoCmd(cmd, rtype, success, new Dictionary<string, object>(), timeOut, waitAll, null); }
        public static void DoCmd(ServerCmd cmd, EncryptRequestType rtype, CmdResult success, int timeOut) 
        { ServerExchange.DoCmd(cmd, rtype, success, new Dictionary<string, object>(), timeOut, false, null); }

        public static void DoCmd(ServerCmd cmd, EncryptRequestType rtype, CmdResult success, bool waitAll) 
        { ServerExchange.DoCmd(cmd, rtype, success, new Dictionary<string, object>(), -1, waitAll, null); }


        public static void DoCmd(ServerCmd cmd, CmdResult success) 
        { ServerExchange.DoCmd(cmd, EncryptRequestType.scrypt, success, new Dictionary<string, object>(), -1, false, null); }

        public static void DoCmd(ServerCmd cmd, CmdResult success, int timeOut, bool waitAll) 
        { ServerExchange.DoCmd(cmd, EncryptRequestType.scrypt, success, new Dictionary<string, object>(), timeOut, waitAll, null); }

        public static void DoCmd(ServerCmd cmd, CmdResult success, int timeOut) 
        { ServerExchange.DoCmd(cmd, EncryptRequestType.scrypt, success, new Dictionary<string, object>(), timeOut, false, null); }
        public static void DoCmd(ServerCmd cmd, CmdResult success, bool waitAll) 
        { ServerExchange.DoCmd(cmd, EncryptRequestType.scrypt, success, new Dictionary<string, object>(), -1, waitAll, null); }


        public static void DoCmd(ServerCmd cmd, EncryptRequestType rtype, CmdResult success, Dictionary<string, object> parameters, int timeOut) 
        { ServerExchange.DoCmd(cmd, rtype, success, parameters, timeOut, false, null); }
        public static void DoCmd(ServerCmd cmd, EncryptRequestType rtype, CmdResult success, Dictionary<string, object> parameters, bool waitAll) 
        { ServerExchange.DoCmd(cmd, rtype, success, parameters, -1, waitAll, null); }
        public static void DoCmd(ServerCmd cmd, EncryptRequestType rtype, CmdResult success, Dictionary<string, object> parameters) 
        { ServerExchange.DoCmd(cmd, rtype, success, parameters, -1, false, null); }

        /// <summary>
        /// Forwards a list of parameter sets with the default scrypt type to the CmdMultiResult
        /// overload.
        /// </summary>
        public static void DoCmd(ServerCmd cmd, CmdMultiResult success, List<Dictionary<string, object>> parameters) 
        { ServerExchange.DoCmd(cmd, EncryptRequestType.scrypt, success, parameters); }

        /// <summary>
        /// Main overload that all the other DoCmd forms call. Each check that fails calls success,
        /// when given, at once, without queuing anything.
        /// </summary>
        public static void DoCmd(ServerCmd cmd, EncryptRequestType rtype, CmdResult success, Dictionary<string, object> parameters, int timeOut, bool waitAll, IsoDateTimeConverter converter)
        {
            // Prunes stale entries first, so a long-hung request does not stay in threadPool ahead
            // of this one.
            VerifyTimeOut();
            // scrypt needs a signed-in user because SetupParameters sends user_id and session_guid
            // from CurentUser.
            if (rtype == EncryptRequestType.scrypt && !Core.Common.CurentUser.isSet)
            {
                if (success != null)
                    success(new ServerResponce("-1", Language.Errors.NoUser, ErrorLevel.Internal));
                return;
            }
            // zcrypt needs Crypto to be ready, since the body is passed through Crypto.Encrypt.
            if (rtype == EncryptRequestType.zcrypt && !Crypto.isCanCrypt)
            {
                if (success != null)
                    success(new ServerResponce("-1", Language.Errors.ServerNoConnection, ErrorLevel.Internal));
                return;
            }
            //Не обрабатывать запросы если включён оффлайн режим
            if (cmd!=ServerCmd.config && !Config.PlatformInfo.NetworkEnabled) {
                // The config command is exempt from this check. isHasServer is cleared only when a
                // callback was given; without one the call simply returns.
                if (success != null) {
                    Config.isHasServer = false;
                    success(new ServerResponce("-1", Language.Errors.NotOflineMode, ErrorLevel.Internal));
                }
                return;
            }
            // Each call gets its own ActiveThread, which carries the inputs in and the reply out.
            // Its worker runs DoCmdThr as DoWork and wrk_RunWorkerCompleted on completion.
            ActiveThread activeThread = new ActiveThread();
            activeThread.wrk = activeThread.CreateWorker();//-V3010 //Исключение из правил
            activeThread.wrk.RunWorkerCompleted = new ThreadWorker.DoWorkDelegate(wrk_RunWorkerCompleted);//-V3010 //Исключение из правил
            activeThread.wrk.DoWork = new ThreadWorker.DoWorkDelegate(DoCmdThr);//-V3010 //Исключение из правил
            activeThread.cmd = cmd;
            activeThread.reqParams = parameters;
            activeThread.callback = success;
            activeThread.crpType = rtype;
            activeThread.waitAll = waitAll;
            activeThread.dateConverter = converter;
            // -1 means DefaultTimeOut. The value is in milliseconds, as the waits in HttpPost use
            // it.
            activeThread.TimeOut = (timeOut == -1 ? (int)Config.Values["DefaultTimeOut"] : timeOut);
            lock (threadPool) {
                // Indx is the list size at insertion, so after removals two live requests can
                // share the same value.
                activeThread.Indx = threadPool.Count;
                threadPool.Add(activeThread);
            }
            // The worker starts only after the entry is in threadPool, so HasPendingBefore can
            // find it by position.
            activeThread.wrk.RunWorkerAsync();//-V3010 //Исключение из правил
        }

        /// <summary>
        /// Polls every 1 ms until threadPool is empty, then runs the callback on the task's thread.
        /// Pruning first keeps stale entries from holding it up.
        /// </summary>
        private static void waitAll(Core.Events.EmptyDelegate callback)
        {
            Task.Factory.StartNew(() =>
            {
                ServerExchange.VerifyTimeOut();
                using (EventWaitHandle wh = new ManualResetEvent(false))
                {
                    while (threadPool.Count > 0)
                    {
                        wh.WaitOne(1);
                    }
                }
                callback();
            });
        }

        /// <summary>
        /// Runs when DoCmdThr finishes. The delegates are detached and the entry removed before the
        /// callback, so waiting waitAll requests can proceed. If VerifyTimeOut already pruned the
        /// entry, Remove does nothing and the callback still fires.
        /// </summary>
        private static void wrk_RunWorkerCompleted(ActiveThread athr)
        {
            athr.wrk.RunWorkerCompleted = null;
            athr.wrk.DoWork = null;
            lock (threadPool) {
                threadPool.Remove(athr);
            }
            if (athr.callback != null)
            {
                // The full response is trace-logged only in debug mode and never for
                // ServerCmd.none.
                if (Config.isDebugMode && athr.cmd != ServerCmd.none)
                    Logger.Write(LogLevel.TRACE, "Complite CMD " + athr.cmd.ToString() + ":" + JSON.Serialize(athr.reqRes));
                Config.PlatformInfo.InvokeOnMainThread(() =>
                {
                    athr.callback(athr.reqRes);
                }, false);
            }
            else
            {
                if (athr.cmd != ServerCmd.none)
                    Logger.Write(LogLevel.TRACE, "Cancel CMD: " + athr.cmd.ToString());
            }
        }

        /// <summary>
        /// Parameters and URL are prepared before any waiting, so the body carries the user and
        /// session state from the moment the worker starts.
        /// </summary>
        public static void DoCmdThr(ActiveThread athr)
        {
            athr.reqStr=SetupParameters(athr, athr.crpType);
            athr.URL=Services.URL(athr.cmd);
            // With waitAll the request waits until the only other entries left in threadPool are
            // later waitAll requests, checking every 1 ms. Stale entries are pruned on each pass, so a hung request blocks
            // this one only until it passes twice its own timeout.
            if (athr.waitAll)
            {
                using (EventWaitHandle wh = new ManualResetEvent(false))
                {
                    while (HasPendingBefore(athr))
                    {
                        wh.WaitOne(1);
                        ServerExchange.VerifyTimeOut();
                    }
                }
            }
            athr.reqRes = ServerExchange.HttpPost(athr);

            // After an Internal error (transport, timeout, parse or no server), completion is held
            // back 500 ms, which delays the callback by that much.
            if (athr.reqRes.isError && athr.reqRes.errLvl==ErrorLevel.Internal)
            {
                using (EventWaitHandle wh = new ManualResetEvent(false))
                {
                    wh.WaitOne(500);
                }
            }            
        }

        /// <summary>
        /// Returns true while any other entry is a plain request or an earlier waitAll one.
        /// Example: with [A plain, B waitAll, C waitAll], B waits for A. Once A is removed, B is
        /// first and proceeds, while C keeps waiting for B. If athr was pruned, own is -1 and only
        /// plain entries hold it back.
        /// </summary>
        private static bool HasPendingBefore(ActiveThread athr)
        {
            lock (threadPool)
            {
                int own = threadPool.IndexOf(athr);
                for (int i = 0; i < threadPool.Count; i++)
                    if (i != own && (!threadPool[i].waitAll || i < own))
                        return true;
            }
            return false;
        }

        /// <summary>
        /// cmd is added before encryption, so for zcrypt and scrypt it travels inside the encrypted
        /// value.
        /// </summary>
        private static string SetupParameters(ActiveThread athr, EncryptRequestType rtype)
        {
            string queryString = string.Empty;
            athr.reqParams.Add("cmd", athr.cmd.ToString());
            if (Config.isDebugMode && athr.cmd != ServerCmd.none)
                Logger.Write(LogLevel.TRACE, "Run CMD " + athr.cmd.ToString() + ":" + JSON.Serialize(athr.reqParams));
            
            // zcrypt replaces every parameter with a single zcrypt field holding the
            // Crypto.Encrypt output.
            if (rtype == EncryptRequestType.zcrypt)
            {
                if (!string.IsNullOrEmpty(Core.Common.CurentUser.DeviceUUID))
                    athr.reqParams.Add("uuid", Core.Common.CurentUser.DeviceUUID);
                string encrBody = (athr.dateConverter == null) ? JSON.Serialize(athr.reqParams) : JSON.Serialize(athr.reqParams, athr.dateConverter);
                encrBody = Crypto.Encrypt(encrBody);
                athr.reqParams.Clear();
                athr.reqParams.Add(EncryptRequestType.zcrypt.ToString(), encrBody);
            }
            else
                if (rtype == EncryptRequestType.scrypt)
                {
                    // scrypt keeps user_id, session_guid and auth_by_login outside the encrypted
                    // value, next to the scrypt field.
                    if (!string.IsNullOrEmpty(Core.Common.CurentUser.DeviceUUID))
                        athr.reqParams.Add("uuid", Core.Common.CurentUser.DeviceUUID);
                    string encrBody = (athr.dateConverter == null) ? JSON.Serialize(athr.reqParams) : JSON.Serialize(athr.reqParams, athr.dateConverter);
                    encrBody = Crypto.SymmetricEncrypt(encrBody);
                    athr.reqParams.Clear();
                    athr.reqParams.Add("user_id", Core.Common.CurentUser.userid);
                    athr.reqParams.Add("session_guid", Core.Common.CurentUser.sessionGuid);
                    athr.reqParams.Add("auth_by_login", Core.Common.CurentUser.authTypeServ);
                    athr.reqParams.Add(EncryptRequestType.scrypt.ToString(), encrBody);
                }
            // Any other rtype reaches this loop with its parameters unencrypted. Strings are
            // percent-encoded, while other values are written as raw JSON text. Entries with empty
            // keys are skipped. Each entry ends with '&', so ismobile and lang always come last.
            foreach (KeyValuePair<string, object> item in athr.reqParams)
            {
                if (!string.IsNullOrEmpty(item.Key))
                {
                    if (item.Value is string)
                        queryString += item.Key + "=" + Uri.EscapeDataString((string)item.Value);
                    else
                        queryString += item.Key + "=" + JSON.Serialize(item.Value);
                    queryString += "&";
                }
            }

            queryString += "ismobile=1&lang=" + Language.Lang.Current;

            // Form decoding reads '+' as a space, so any '+' left unescaped, such as one inside
            // the JSON text of a non-string value, is encoded here. EscapeDataString output
            // already contains none.
            return queryString.Replace("+", "%2B");
        }

        private static void SetupProxy(WebRequest webreq)
        {

        }

        /// <summary>
        /// Drops entries whose age by SyncDate.SyncNow exceeds twice their TimeOut. The limit is
        /// computed in whole seconds with integer arithmetic: 30000 ms gives 60 s and 1500 ms gives
        /// 3 s. Removal affects only threadPool; the request keeps running and its callback still
        /// fires.
        /// </summary>
        private static void VerifyTimeOut()
        {
            DateTime syncTime = SyncDate.SyncNow();
            lock (threadPool) {
                for (int i = 0; i < threadPool.Count; i++)
                {
                    if ((syncTime - threadPool[i].TimeCreate).TotalSeconds > (threadPool[i].TimeOut * 2 / 1000))
                    {
                        Logger.Write(LogLevel.WARNING, "Запрос завершон по истечению второго таймаута:" + threadPool[i].cmd.ToString());
                        threadPool.Remove(threadPool[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Waits up to TimeOut separately for the request stream and for the response, so one call
        /// can take up to twice TimeOut. Failures inside the try block come back as Internal
        /// ServerResponce values instead of exceptions.
        /// </summary>
        private static ServerResponce HttpPost(ActiveThread athr)
        {
            // When isHasServer is false only ServerCmd.none is sent. Every other command gets
            // ServerNoConnection without any request being made.
            if (athr.cmd==ServerCmd.none || Config.isHasServer) {
                Logger.Write(LogLevel.TRACE, String.Format("URL:{0}, cmd:{1}", athr.URL, athr.cmd));
                string html;
                HttpWebRequest webreq = WebRequest.CreateHttp(athr.URL);
                SetupProxy(webreq);
                webreq.ContentType = "application/x-www-form-urlencoded; charset=utf-8;";
                webreq.Method = "POST";
                byte[] sPostData = Encoding.UTF8.GetBytes(athr.reqStr);
                if ((webreq.CookieContainer==null))
                    webreq.CookieContainer = new CookieContainer();
                // Stored cookies are attached only when CurentUser.PCSiteURL is set, and they are
                // scoped to that address.
                if ((coocs != null) && (coocs.Count > 0) && (!string.IsNullOrEmpty(Core.Common.CurentUser.PCSiteURL)))
                    webreq.CookieContainer.Add(new Uri(Core.Common.CurentUser.PCSiteURL), coocs);

                try
                {
                    AutoResetEvent wait = new AutoResetEvent(false);
                    IAsyncResult asyncResult = webreq.BeginGetRequestStream((ar) =>
                        {
                            ((EventWaitHandle)wait).Set();
                        }, null);
                    // On timeout the request is aborted, and the thrown WebException is caught
                    // below as an Internal error.
                    if (!wait.WaitOne(athr.TimeOut))
                    {
                        webreq.Abort();
                        throw new WebException("", WebExceptionStatus.Timeout);
                    }
                    wait.Dispose();
                    // For ServerCmd.none nothing is written to the body.
                    if (athr.cmd!=ServerCmd.none)
                    {
                        using (Stream stream = webreq.EndGetRequestStream(asyncResult))
                        {
                            stream.Write(sPostData, 0, sPostData.Length);
                        }
                    }
                    wait = new AutoResetEvent(false);
                    asyncResult = webreq.BeginGetResponse((ar) => {
                        wait.Set();
                    }, null);


                    if (!wait.WaitOne(athr.TimeOut))
                    {
                        webreq.Abort();
                        throw new WebException(string.Empty,WebExceptionStatus.Timeout);
                    }

                    using (HttpWebResponse resp = webreq.EndGetResponse(asyncResult) as HttpWebResponse)
                    {
                        if (resp == null)
                            return new ServerResponce("-1", "No response:", ErrorLevel.Internal);
                        // A non-OK status returns the status name as errorCode. HttpWebRequest
                        // normally raises WebException for error statuses, and the catch below
                        // handles those.
                        if (resp.StatusCode != HttpStatusCode.OK)
                            return new ServerResponce(resp.StatusCode.ToString(), "ResponceError:" + resp.StatusCode, ErrorLevel.Internal);

                        // Cookies are captured only while none are stored, so the first response
                        // that yields domain cookies fixes coocs for later requests.
                        if ((coocs == null) || ((coocs != null) && (coocs.Count == 0)))
                            coocs = CookieParser.FindDomainCookies(resp.Headers);

                        bool readAll = true;
                        // The buffer is sized from ContentLength, and the loop reads until exactly
                        // that many bytes arrive. A stream that ends early makes the whole
                        // response a read failure. Without a ContentLength the stream is read to its end.
                        byte[] bytes = new byte[resp.ContentLength < 0 ? 0 : resp.ContentLength];
                        using (Stream stream = resp.GetResponseStream())
                        {
                            if (stream != null)
                            {
                                if (resp.ContentLength < 0)
                                {
                                    using (MemoryStream ms = new MemoryStream())
                                    {
                                        stream.CopyTo(ms);
                                        bytes = ms.ToArray();
                                    }
                                }
                                int curoffset = 0;
                                while (curoffset < resp.ContentLength)
                                {
                                    int read = stream.Read(bytes, curoffset, (int)resp.ContentLength - curoffset);
                                    if (read <= 0) { readAll = false; break; }
                                    curoffset += read;
                                }
                            }
                            else readAll = false;
                        }
                        // The bytes are decoded as UTF-8 whatever charset the response declares.
                        if (readAll)
                            html = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                        else
                            return new ServerResponce("-1", "Responce read faild", ErrorLevel.Internal);
                    }
                }
                catch (WebException webex)
                {
                    return new ServerResponce("-1", webex.Message, ErrorLevel.Internal);
                }
                catch (Exception ex)
                {
                    return new ServerResponce("-1", ex.Message, ErrorLevel.Internal);
                }
                // The ServerResponce constructor parses the text, handling the envelope,
                // decryption and message status.
                return new ServerResponce(html, athr.Indx);
            }
            return new ServerResponce("-1",Language.Errors.ServerNoConnection, ErrorLevel.Internal);
        }

        /// <summary>
        /// Checks Config.isOffline, which is a different flag from the NetworkEnabled check in
        /// DoCmd. When offline it shows NotOflineMode and returns true.
        /// </summary>
        public static bool CheckOffline() 
        { 
            if (Config.isOffline) 
            { 
                Core.Events.ShowErrorMsg(Errors.NotOflineMode); 
                return true; 
            } 
            return false; 
        }
        public static string Cookies;
        /// <summary>
        /// Shared by all requests. It is set from the first response that carries cookies and sent
        /// with later posts.
        /// </summary>
        public static CookieCollection coocs;
    }
}
