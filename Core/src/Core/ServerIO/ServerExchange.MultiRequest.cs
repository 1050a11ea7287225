using System.Collections.Generic;

namespace Core.ServerIO
{
    public static partial class ServerExchange
    {
        /// <summary>
        /// Sends one request per parameter set and calls success once, when every reply is in,
        /// with the replies in the order of the parameter sets.
        /// </summary>
        public static void DoCmd(ServerCmd cmd, EncryptRequestType rtype, CmdMultiResult success, List<Dictionary<string, object>> parameters)
        {
            ServerResponce[] results = new ServerResponce[parameters.Count];
            int left = parameters.Count;
            if (left == 0)
            {
                if (success != null)
                    success(new List<ServerResponce>());
                return;
            }
            for (int i = 0; i < parameters.Count; i++)
            {
                int n = i;
                DoCmd(cmd, rtype, (ServerResponce res) =>
                {
                    bool last;
                    lock (results)
                    {
                        results[n] = res;
                        last = --left == 0;
                    }
                    if (last && success != null)
                        success(new List<ServerResponce>(results));
                }, parameters[i]);
            }
        }
    }
}
