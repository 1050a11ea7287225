/*
 * Declares the callback that reports a result code and message, with 0 meaning success in login
 * code.
 */
using Core;
using Core.Common;
using Core.DataIO;
using Core.ServerIO;
using CryptoIO;
using Language.Desktop;
using Newtonsoft.Json;
using System.Net.Http;

namespace Logic.POSTerminal
{
    public delegate void RegistrationResponseDelegate(int errCode, object msg);
    
}
