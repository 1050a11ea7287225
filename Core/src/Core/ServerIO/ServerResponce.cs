/*
 * ActiveThread carries one server request's state: command, URL, encryption type, parameters,
 * request text, response and callback. It stamps its creation time with the synchronized clock.
 * ThreadWorker passes that state to DoWork and then to RunWorkerCompleted on a task started by
 * Task.Factory.
 */
using System;
using System.Collections.Generic;
using Core.Common;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Core.DataIO;

namespace Core.ServerIO
{
    public class ActiveThread
    {
        public int Indx;
        public ThreadWorker wrk;
        public DateTime TimeCreate;
        public int TimeOut;
        public bool waitAll;
        public ServerCmd cmd;
        public String URL;
        public EncryptRequestType crpType;
        public Dictionary<string, object> reqParams;
        public String reqStr;
        public ServerResponce reqRes;
        public ServerExchange.CmdResult callback;
        public Newtonsoft.Json.Converters.IsoDateTimeConverter dateConverter;

        public ActiveThread()
        {
            TimeCreate = SyncDate.SyncNow();
        }



        public ThreadWorker CreateWorker()
        {
            return new ThreadWorker(this);
        }

    }
    public class ThreadWorker
    {
        public delegate void DoWorkDelegate(ActiveThread athr);
        public DoWorkDelegate RunWorkerCompleted;
        public DoWorkDelegate DoWork;

        private ActiveThread _AT;
        private Task _Task;
        public ThreadWorker(ActiveThread at)
        {
            _AT = at;
        }

        public void RunWorkerAsync()
        {
            _Task = Task.Factory.StartNew(Worker);
        }

        /// <summary>
        /// Both delegates must be set before RunWorkerAsync. An exception in DoWork skips
        /// RunWorkerCompleted and is only logged, never rethrown.
        /// </summary>
        private void Worker()
        {
            try
            {
                DoWork(_AT);
                RunWorkerCompleted(_AT);
            }
            catch (Exception ex)
            {
                Logger.LogException("ThreadWorker.Exception", ex);
                Logger.LogException("ThreadWorker.TaskException", _Task.Exception);
            }
        }
    }


}
