using Core;
using Core.Check;
using Core.Common;
using Core.DataIO;
using Core.Documents;
using Core.ServerIO;
using Core.TaxTools;
using Core.TaxTools.C14n.Canon;
using Core.TaxTools.Xades;
using Core.WorkPlace;
using CryptoIO;
using Language.Desktop;
using Newtonsoft.Json;
using System.Net.Http;

namespace Logic.POSTerminal
{
    /// <summary>
    /// Sign-in passes 0 with null on success, and -9 or -10 with a message on local failures.
    /// </summary>
    public delegate void RegistrationResponseDelegate(int errCode, object msg);
    
}
