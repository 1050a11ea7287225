/*
 * Declares the delegate types used for callbacks and routes error, dialog and wait messages to the
 * user interface. ShowErrorMsg reaches OnShowErrorMsg subscribers and does nothing when there are
 * none. The Raise methods call the Dialogs object directly, so Dialogs must be assigned before any
 * of them runs.
 */
using System;
using Language;

namespace Core
{
    public static class Events
    {
        public delegate void EmptyDelegate();
        public delegate void Obj(Object obj);
        public delegate void Obj2(Object obj1, Object obj2);
        public delegate void ModifyDelegate(bool error);
        public delegate void ModifyObjDelegate(Boolean error, Object obj);
        public delegate void ErrorDelegate(String msg, DialogResultDelegate callback);
        public delegate void DialogResultDelegate(DialogResultType result, Object value);

        public static event ErrorDelegate OnShowErrorMsg = null;

        public static void ShowErrorMsg(String ex)
        {
            if (OnShowErrorMsg != null)
                OnShowErrorMsg(ex, null);
        }
        public static void ShowErrorMsg(String ex, DialogResultDelegate callback)
        {
            if (OnShowErrorMsg != null)
                OnShowErrorMsg(ex, callback);
        }

        public static IDialogs Dialogs;

        /// <summary>
        /// Cancels the pending server exchange before closing the wait mask.
        /// </summary>
        public static void RaiseOnCancel()
        {
            Core.ServerIO.ServerExchange.Cancel();
            Events.Dialogs.CloseWaitMask();
        }
        public static void RaiseOnStopWait()
        {
            Events.Dialogs.CloseWaitMask();
        }
        /// <summary>
        /// Shows the default exchange wait text.
        /// </summary>
        public static void RaiseOnStartWait()
        {
            Events.Dialogs.ShowWaitMask(Language.Dialogs.WaitMask.Exchange);
        }
        public static void RaiseOnStartWait(String msg)
        {
            Events.Dialogs.ShowWaitMask(msg);
        }
        public static void RaisOnError(String msg)
        {
            RaisOnError(msg,null);
        }
        /// <summary>
        /// Logs the message at ERROR level before showing the dialog; the callback receives the
        /// dialog result.
        /// </summary>
        public static void RaisOnError(String msg,DialogResultDelegate dialogResultCallback)
        {
            Logger.Write(LogLevel.ERROR, msg);
            Events.Dialogs.ShowDialog(DialogType.Error, msg, dialogResultCallback);
        }

        public static void RaisOnDialog(Object msg, DialogType typ)
        {
            RaisOnDialog(msg, typ, null);
        }
        public static void RaisOnDialog(Object msg, DialogType typ,DialogResultDelegate dialogResultCallback)
        {
            Events.Dialogs.ShowDialog(typ, msg, dialogResultCallback);
        }

    }
}
