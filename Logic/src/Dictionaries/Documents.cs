/*
 * Shows a stored document through the platform layer, fetches a template from the server, and
 * sends mail with an optional attachment. Server calls go through ServerExchange.DoCmd with a
 * parameter dictionary and report back through callbacks rather than return values.
 */
using Core;
using static Core.Common.JSON;
using Core.DataIO;
using static Core.Events;
using Core.ServerIO;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Logic.Dictionaries
{
    public static class Documents
    {
        public static void ShowDocument(StoreDocument doc, DialogResultDelegate success = null)
        {
            // A DOCX with no loaded content cannot be shown while offline, so the wait indicator
            // is stopped and a no-connection error is shown instead of calling the platform.
            if (doc.type == StoreDocumentType.DOCX && doc.doc == null && Config.isOffline)
            {
                Events.RaiseOnStopWait();
                Events.ShowErrorMsg(Language.Errors.ServerNoConnection);
                return;
            }

			Config.PlatformInfo.ShowDocument(doc, success);
		}

		public delegate void GetTemplateDelegate(bool error, Byte[] doc);
        public static void GetTemplate(StoreDocumentType doctype, GetTemplateDelegate success)
        {            
            ServerExchange.DoCmd(ServerCmd.gettemplate, (ServerResponce result) =>
            {
                if(!result.isError)
                {
                    try
                    {
                        // The response data is converted to text and encoded as UTF-8 bytes; any
                        // failure is logged and passed to the callback as an error with a null
                        // array.
                        Byte[] doc = Encoding.UTF8.GetBytes(result.data.ToString());

						success(false, doc);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException("Dictionaries.GetTemplate", ex);

                        // The message appears only in debug mode; otherwise the caller learns of
                        // the failure through the error flag alone.
                        if (Config.isDebugMode)
                        {
                            Events.ShowErrorMsg(Language.Errors.ConvertResponceErr);
                        }

                        success(true, null);
                    }
                }
                else
                {
                    success(true, null);
                }
            }, new Dictionary<string, object> { { "doctype", doctype.ToString() } });
        }

        public static void SendMail(string mailAddr, string message, Byte[] attach, string attachFileName, ServerExchange.CmdResult success)
        {
            // Optional keys are added only when a value is given, and the attachment travels as
            // Base64 text under "body".
            Dictionary<string, object> para = new Dictionary<string, object>();

            para.Add("to", mailAddr);

            if (!String.IsNullOrEmpty(message))
                para.Add("message", message);

            if (attach != null)
                para.Add("body", Convert.ToBase64String(attach));

            if (!String.IsNullOrEmpty(attachFileName))
                para.Add("fname", attachFileName);

            ServerExchange.DoCmd(ServerCmd.sendmail, (ServerResponce result) => { success(result); }, para);
        }
    }
}
