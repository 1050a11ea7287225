/*
 * Two static pollers each send one request and pass any returned client messages to their
 * IncomingMessage subscribers. KeepAlive uses the keepAlive command and records LastAlivDate.
 * PCKeepAlive sends PCMsg with the current user's PC session key. Each keeps a waiting flag that
 * drops a second Alive call while a request is outstanding. Nothing is sent while Config.isOffline
 * is true.
 */
using System;
using System.Collections.Generic;

namespace Core.ServerIO
{
    public static class KeepAlive
    {
        public delegate void MessageHandler(List<ClientMsgItem> messages);
        public static event MessageHandler IncomingMessage;
        /// <summary>
        /// Time of the last successful reply, or of the last Start.
        /// </summary>
        public static DateTime LastAlivDate;
        private static Boolean _WaitResp = false;
        public static void Start()
        {
            Stop();
            LastAlivDate = DateTime.Now;
        }
        public static void Stop()
        {
        }
        private static void Alive(object e)
        {
            if (!Config.isOffline)
            {
                // The flag is cleared only inside the reply callback, so if no reply arrives every
                // later call returns here.
                if (_WaitResp)
                {
                    return;
                }
                _WaitResp = true;

                ServerExchange.DoCmd(ServerCmd.keepAlive, new ServerExchange.CmdResult(result => 
                {
                    if (!result.isError)
                    {
                        LastAlivDate = DateTime.Now;
                        // The indexer extracts the reply part of the given type; null or an empty
                        // list raises no event.
                        List<ClientMsgItem> msgs = result[typeof(List<ClientMsgItem>)] as List<ClientMsgItem>;
                        if (msgs != null && msgs.Count > 0)
                            OnIncomingMessage(msgs);
                    }
                    _WaitResp = false;
                }));
            }
        }
        private static void OnIncomingMessage(List<ClientMsgItem> messages)
        {
            if (IncomingMessage != null)
                IncomingMessage(messages);
        }
    }
    public static class PCKeepAlive
    {
        public delegate void MessageHandler(List<ClientMsgItem> messages);
        public static event MessageHandler IncomingMessage;
        private static Boolean _WaitResp = false;
        public static void Start()
        {
            Stop();
        }
        public static void Stop()
        {
        }
        private static void Alive(object e)
        {
            if (!Config.isOffline)
            {
                if (_WaitResp)
                {
                    return;
                }
                _WaitResp = true;

                ServerCmd sc = ServerCmd.PCMsg;
                EncryptRequestType rt = EncryptRequestType.notcrypt;
                ServerExchange.CmdResult sr = new ServerExchange.CmdResult(result =>
                {
                    if (!result.isError)
                    {
                        List<ClientMsgItem> msgs = result[typeof(List<ClientMsgItem>)] as List<ClientMsgItem>;
                        if (msgs != null && msgs.Count > 0)
                            OnIncomingMessage(msgs);
                    }
                    _WaitResp = false;
                });
                var param = new Dictionary<string, object>();
                // Read when the request is built, so it reflects the user logged in at that
                // moment.
                param.Add("PCSessionKey", Common.CurentUser.PCsessionKey);

                ServerExchange.DoCmd(sc, rt, sr, param, -1, true, null);

            }
        }
        private static void OnIncomingMessage(List<ClientMsgItem> messages)
        {
            if (IncomingMessage != null)
                IncomingMessage(messages);
        }
    }

}
