/*
 * Talks to a remote fiscal server for a cash register and keeps a local journal of the documents
 * it sends. Each public request method builds either a POSTerminalCall query or a CHECK/ZFORM XML
 * document. It then hands the work to a thread-pool task that calls GetDataCmd (a JSON query to
 * the "cmd" endpoint, optionally signed) or GetDataDoc (a signed XML document to the "doc"
 * endpoint). Results come back only through the LoadDataDelegate callback as a
 * POSTerminalResponseObjects. Signed replies are unpacked with Crypto.ParseP7S, and their
 * windows-1251 XML is deserialized. The static properties are shared state: CashRegisterItem,
 * TaxObjectItem and Crypto.Cert must be set before documents are built, and the History lists
 * filled through ServerStore feed the Z-report totals and the HTML receipt rendering.
 */
using Core;
using Core.Common;
using Core.DataIO;
using static Core.Events;
using CSPLibNET2;
using Language;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Logic.POSTerminal
{
    //Call POSTerminalService.Instance().GetAvailableObjects(callback);
    public class POSTerminalService
    {
        /// <summary>
        /// The one instance returned by Instance(). It stays null until the first call to
        /// Instance().
        /// </summary>
        private static POSTerminalService _EnvrService;
      
        public static System.Net.CookieCollection coocs = null;
        public static ResponseObjects AvailableObjects { get; set; }
        /// <summary>
        /// Nothing in this class assigns CashRegisterItem, TaxObjectItem, AvailableObjects or
        /// NextLocalNum, so other code must set them. GetCHECK and GetObjZFORM read
        /// CashRegisterItem and TaxObjectItem for every document header, so both must be non-null
        /// before a document is built.
        /// </summary>
        public static CashRegisterItem CashRegisterItem { get; set; }
        public static TaxObjectItem TaxObjectItem { get; set; }
        /// <summary>
        /// In GetObjZFORM this is the fallback for ORDERLAST, used when neither the current shift
        /// nor the journal has any check.
        /// </summary>
        public static long NextLocalNum { get; set; }
        /// <summary>
        /// Journal of stored checks. It stays null until LoadChecks, SaveCheck or SaveMyCheck
        /// creates it. GetObjZFORM filters and sums it to build the Z-report, so its contents
        /// decide the report totals.
        /// </summary>
        public static List<CHECK> HistoryChecks { get; set; }
        /// <summary>
        /// Holds only checks flagged IsMyCheck. It is filled by LoadMyChecks and SaveMyCheck, and
        /// SaveMyCheck uses it to reject a duplicate fiscal number.
        /// </summary>
        public static List<CHECK> HistoryMyChecks { get; set; }
        /// <summary>
        /// Stored Z-reports, filled by LoadChecks and SaveZForm. Nothing in this class reads it
        /// back.
        /// </summary>
        public static List<ZFORM> HistoryZFORM { get; set; }
        /// <summary>
        /// Goods list persisted under StoreType.POSTerminalWares. AddWares, DelWares, UpdWares,
        /// ClearNomenclature and LoadChecks keep it in step with the store.
        /// </summary>
        public static List<ROW> NomenclatureWares { get; set; }

        /// <summary>
        /// The suffix is appended with no separator, so FiscalServerURL must already end with one.
        /// A base ending in "/" gives ".../doc" and ".../cmd".
        /// </summary>
        public static string SiteUrlDoc { get { return FiscalServerURL + "doc"; } }
        public static string SiteUrlCmd { get { return FiscalServerURL + "cmd"; } }
        // Config setting FiscalServerURL, read on each request.
        private static string FiscalServerURL { get { return (string)Config.Values["FiscalServerURL"]; } }

        /// <summary>
        /// Shared encoder and decoder for the windows-1251 text this class exchanges. It encodes
        /// unsigned JSON queries and decodes the XML payload taken out of signed replies.
        /// </summary>
        public static Encoding Encoding1251 = Encoding.GetEncoding("windows-1251");
        /// <summary>
        /// StringWriter reports UTF-16 by default, and XmlSerializer and XDocument.Save copy the
        /// writer's Encoding into the XML declaration. Overriding it makes the declaration name
        /// windows-1251, while the text itself is still an ordinary .NET string.
        /// </summary>
        private class Win1251StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get { return System.Text.Encoding.GetEncoding("windows-1251"); }
            }
        }

        private string _CharSet = "windows-1251";
        /// <summary>
        /// Used both as the Accept header and as the request Content-Type, because every body sent
        /// or received here is raw bytes (signed containers or encoded JSON).
        /// </summary>
        private string _ContentType
        {
            get
            {
                return "application/octet-stream";
            }
        }

        /// <summary>
        /// Lazy singleton. The first call creates the instance and later calls return the same one.
        /// The constructor is public, so other instances can exist, but all of them share the same
        /// static state.
        /// </summary>
        public static POSTerminalService Instance()
        {
            if (_EnvrService == null)
            {
                _EnvrService = new POSTerminalService();
            }
            return _EnvrService;
        }

        public POSTerminalService()
        {

        }

        /// <summary>
        /// Asks the server for the object list. GetDataCmd runs with the "Objects" command on a
        /// thread-pool task, and this method returns at once. The answer arrives later through
        /// result, with Response holding a ResponseObjects on success. The surrounding catch only
        /// sees exceptions thrown by Task.Run itself; failures inside the task are reported by
        /// GetDataCmd's own handlers.
        /// </summary>
        public void GetAvailableObjects(LoadDataDelegate result)
        {
            try
            {
                Task.Run(() =>
                {
                    var call = new POSTerminalCall("Objects");
                    GetDataCmd<ResponseObjects>(call, result);
                });
            }
            catch (Exception e)
            {
                string error = e.ToString();
                result(GetResponseObj(error, HttpStatusCode.Conflict));
            }
        }

        /// <summary>
        /// Fetches one check by its fiscal number. Unlike the other queries, it passes isSign
        /// false, so the query goes out as plain windows-1251 JSON. The reply is still parsed as a
        /// signed container whose XML becomes a CHECK, and the signer certificates are placed in
        /// CertList.
        /// </summary>
        public void GetCheckRequest(LoadDataDelegate result, long fiscalNum)
        {
            try
            {
                Task.Run(() =>
                {
                    var call = new POSTerminalCall("Check", fiscalNum);
                    GetDataCmd<CHECK>(call, result, false);
                });
            }
            catch (Exception e)
            {
                string error = e.ToString();
                result(GetResponseObj(error, HttpStatusCode.Conflict));
            }
        }

        /// <summary>
        /// Fetches a Z-report by fiscal number with a signed query. GetDataCmd's "ZForm" branch
        /// unpacks the signed reply into a ZFORM and the certificate list.
        /// </summary>
        public void GetRequestZReport(LoadDataDelegate result, long fiscalNum)
        {
            try
            {
                Task.Run(() =>
                {
                    var call = new POSTerminalCall("ZForm", fiscalNum);
                    GetDataCmd<ZFORM>(call, result);
                });
            }
            catch (Exception e)
            {
                string error = e.ToString();
                result(GetResponseObj(error, HttpStatusCode.Conflict));
            }
        }

        /// <summary>
        /// Requests the shifts within the from–to range for the given fiscal number. The JSON reply
        /// is deserialized into ShiftsResponse.
        /// </summary>
        public void GetShiftsRequest(LoadDataDelegate result, long fiscalNum, DateTime from, DateTime to)
        {
            try
            {
                Task.Run(() =>
                {
                    var call = new POSTerminalCall("Shifts", fiscalNum, from, to);
                    GetDataCmd<ShiftsResponse>(call, result);
                });
            }
            catch (Exception e)
            {
                string error = e.ToString();
                result(GetResponseObj(error, HttpStatusCode.Conflict));
            }
        }

        public void GetDocumentsRequest(LoadDataDelegate result, long shiftId)
        {
            try
            {
                Task.Run(() =>
                {
                    // The shift id is set through the ShiftId property rather than a constructor
                    // argument; the server answers with JSON deserialized into
                    // DocumentsShiftResponse.
                    var call = new POSTerminalCall("Documents")
                    {
                        ShiftId = shiftId
                    };
                    GetDataCmd<DocumentsShiftResponse>(call, result);
                });
            }
            catch (Exception e)
            {
                string error = e.ToString();
                result(GetResponseObj(error, HttpStatusCode.Conflict));
            }
        }

        /// <summary>
        /// Opens a shift by sending a CHECK that carries only a header, with DOCTYPE OpenShift and
        /// ORDERNUM taken from nextLocalNum. The caller owns the numbering; nothing here advances
        /// NextLocalNum. On success, RequestDocument carries the check with the fiscal number
        /// assigned by the server.
        /// </summary>
        public void OpenShift(LoadDataDelegate result, long nextLocalNum)
        {
            try
            {
                Task.Run(() =>
                {
                    string xml = GetCheck((int)POSCheckDoctype.OpenShift, nextLocalNum);
                    GetDataDoc(xml, result, POSDocDoctype.Check);
                });
            }
            catch (Exception e)
            {
                string error = e.ToString();
                result(GetResponseObj(error, HttpStatusCode.Conflict));
            }
        }

        /// <summary>
        /// Registers a sale check built from shoplist and checkPayDict. Both parameters default to
        /// null, but for this subtype GetCHECK reads checkPayDict.Count. Without a payment
        /// dictionary, GetCheck catches the failure and returns null instead of XML.
        /// </summary>
        public void SendFiscalCheck(LoadDataDelegate result, long nextLocalNum,
                                    List<ROW> shoplist = null, Dictionary<string, double> checkPayDict = null)
        {
            try
            {
                Task.Run(() =>
                {
                    string xml = GetCheck((int)POSCheckDoctype.FiscalCheck, nextLocalNum, (int)POSCheckDocSubType.FiscalCheck, shoplist, checkPayDict);
                    GetDataDoc(xml, result, POSDocDoctype.Check);
                });
            }
            catch (Exception e)
            {
                string error = e.ToString();
                result(GetResponseObj(error, HttpStatusCode.Conflict));
            }
        }

        /// <summary>
        /// Same as SendFiscalCheck but with the ExpenseCheck subtype. GetObjZFORM counts these as
        /// returns, with their own payment, turnover and tax sections.
        /// </summary>
        public void SendExpenseCheck(LoadDataDelegate result, long nextLocalNum,
                                    List<ROW> shoplist = null, Dictionary<string, double> checkPayDict = null)
        {
            try
            {
                Task.Run(() =>
                {
                    string xml = GetCheck((int)POSCheckDoctype.FiscalCheck, nextLocalNum, (int)POSCheckDocSubType.ExpenseCheck, shoplist, checkPayDict);
                    GetDataDoc(xml, result, POSDocDoctype.Check);
                });
            }
            catch (Exception e)
            {
                string error = e.ToString();
                result(GetResponseObj(error, HttpStatusCode.Conflict));
            }
        }

        /// <summary>
        /// Cash put into the till. For service subtypes GetCHECK keeps only the header and the
        /// total, and the total is the sum of the rows' _COST. The amount is therefore passed as
        /// ROW entries, and no payment list is needed.
        /// </summary>
        public void SendServiceIntroductionCheck(LoadDataDelegate result, long nextLocalNum,
                                    List<ROW> shoplist = null)
        {
            try
            {
                Task.Run(() =>
                {
                    string xml = GetCheck((int)POSCheckDoctype.FiscalCheck, nextLocalNum, (int)POSCheckDocSubType.ServiceIntroduction, shoplist);
                    GetDataDoc(xml, result, POSDocDoctype.Check);
                });
            }
            catch (Exception e)
            {
                string error = e.ToString();
                result(GetResponseObj(error, HttpStatusCode.Conflict));
            }
        }

        /// <summary>
        /// Cash taken out of the till. It is built the same way as SendServiceIntroductionCheck:
        /// the amount is the summed _COST of shoplist, and the check carries only a header and a
        /// total.
        /// </summary>
        public void SendServiceIssuanceCheck(LoadDataDelegate result, long nextLocalNum,
                                    List<ROW> shoplist = null)
        {
            try
            {
                Task.Run(() =>
                {
                    string xml = GetCheck((int)POSCheckDoctype.FiscalCheck, nextLocalNum, (int)POSCheckDocSubType.ServiceIssuance, shoplist);
                    GetDataDoc(xml, result, POSDocDoctype.Check);
                });
            }
            catch (Exception e)
            {
                string error = e.ToString();
                result(GetResponseObj(error, HttpStatusCode.Conflict));
            }
        }

        /// <summary>
        /// Builds the Z-report from the current HistoryChecks through GetZFORM and submits it as a
        /// ZForm document. Checks that are not yet in HistoryChecks are not included in the totals.
        /// </summary>
        public void RegisterZFORM(LoadDataDelegate result, long nextLocalNum)
        {
            try
            {
                Task.Run(() =>
                {
                    string xml = GetZFORM(nextLocalNum);
                    GetDataDoc(xml, result, POSDocDoctype.ZForm);
                });
            }
            catch (Exception e)
            {
                string error = e.ToString();
                result(GetResponseObj(error, HttpStatusCode.Conflict));
            }
        }

        /// <summary>
        /// Closes the shift with a header-only CHECK of DOCTYPE CloseShift. Once such a check is
        /// stored in HistoryChecks, its creation time becomes a boundary that GetObjZFORM uses to
        /// pick the checks of the next shift.
        /// </summary>
        public void CloseShift(LoadDataDelegate result, long nextLocalNum)
        {
            try
            {
                Task.Run(() =>
                {
                    string xml = GetCheck((int)POSCheckDoctype.CloseShift, nextLocalNum);
                    GetDataDoc(xml, result, POSDocDoctype.Check);
                });
            }
            catch (Exception e)
            {
                string error = e.ToString();
                result(GetResponseObj(error, HttpStatusCode.Conflict));
            }
        }

        /// <summary>
        /// Requests the cash register state. A 200 reply is read as JSON into RequestStatusPPO; a
        /// 204 reply is reported with the NoOutlets text, the same as for "Objects".
        /// </summary>
        public void GetRequestStatusPPO(LoadDataDelegate result, long fiscalNum)
        {
            try
            {
                Task.Run(() =>
                {
                    var call = new POSTerminalCall("CashRegisterState", fiscalNum);
                    GetDataCmd<RequestStatusPPO>(call, result);
                });
            }
            catch (Exception e)
            {
                string error = e.ToString();
                result(GetResponseObj(error, HttpStatusCode.Conflict));
            }
        }

        #region POSTerminalRequest

        /// <summary>
        /// Posts one POSTerminalCall to SiteUrlCmd and reports the outcome through result. Because
        /// the method is async void, the caller cannot await it or catch its exceptions, so every
        /// outcome is delivered through the callback. isSign chooses between a signed container
        /// made by Crypto.SignP7S_1251 and the bare JSON bytes. call.Command decides how a 200
        /// reply is parsed and which localized text replaces the body of a 204 reply.
        /// </summary>
        public async void GetDataCmd<T>(POSTerminalCall call, LoadDataDelegate result, bool isSign = true)
        {
            POSTerminalResponseObjects responseObj = new POSTerminalResponseObjects();
            T responseObjData = default(T);
            try
            {
                // A new HttpClient is created for every call and carries no cookies or
                // authentication from this class; the request is identified only by its signed
                // body.
                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(_ContentType));

                
                byte[] arr = new byte[0];
                if (isSign)
                {
                    // SignP7S_1251 returns Base64 text, which is decoded back into the raw signed
                    // bytes that form the request body.
                    arr = Convert.FromBase64String(Crypto.SignP7S_1251(JsonConvert.SerializeObject(call)));
                }
                else
                {
                    // Encoding to Base64 and decoding it again gives back the same bytes, so the
                    // body is exactly the JSON text encoded in windows-1251.
                    arr = Convert.FromBase64String(Convert.ToBase64String(Encoding1251.GetBytes(JsonConvert.SerializeObject(call))));
                }
                var content = new ByteArrayContent(arr);
                content.Headers.ContentType = new MediaTypeHeaderValue(this._ContentType);

                var request = new HttpRequestMessage();
                request.RequestUri = new Uri(SiteUrlCmd);
                request.Method = HttpMethod.Post;
                request.Content = content;

                 // Execution resumes after the response arrives, possibly on another thread. The
                 // result callback may therefore run off the thread that started the request.
                 var response = await client.SendAsync(request);
                
                 if ((HttpStatusCode)response.StatusCode != HttpStatusCode.OK)
                {
                    // SendAsync buffers the whole response body by default, so this blocking
                    // .Result reads data already in memory.
                    string str = response.Content.ReadAsStringAsync().Result;
                    // Only 204 No Content gets a localized message, chosen by command. For
                    // "Shifts" and "Documents", no case matches and the empty body text is kept as
                    // the message.
                    if ((HttpStatusCode)response.StatusCode == HttpStatusCode.NoContent)
                    {
                        switch (call.Command)
                        {
                            case "Objects":
                            case "CashRegisterState":
                                {
                                    str = Language.POSTerminal.Menu.NoOutlets;
                                }
                                break;
                            case "Check":
                                {
                                    str = Language.POSTerminal.Menu.FiscalCheckIsNotFound;
                                }
                                break;
                            case "ZForm":
                                {
                                    str = Language.POSTerminal.Menu.ZReportIsNotFound;
                                }
                                break;
                        }
                    }
                    // On this path Response stays null. Callers have only Message and StatusCode
                    // to go on.
                    responseObj.Message = str;
                    responseObj.StatusCode = response.StatusCode;
                    result(responseObj);
                }
                else
                {
                    List<CSPLibNET2.UACertificateInfo> certList = new List<CSPLibNET2.UACertificateInfo>();

                    string resp = response.Content.ReadAsStringAsync().Result;
                    // A Command outside the listed cases leaves responseObjData at default(T), yet
                    // the result still reports the server's 200 status.
                    switch (call.Command)
                    {
                        case "Objects":
                        case "CashRegisterState":
                        case "Shifts":
                        case "Documents":
                            {
                                // JSON replies go through Deserialize. A null body leaves the
                                // result at default(T).
                                responseObjData = this.Deserialize<T>(resp);
                            }
                            break;
                            
                        case "Check":
                            {
                                List<byte[]> certs = new List<byte[]>();
                                byte[] docByte = new byte[0];
                                // The body is read a second time, now as bytes, and ParseP7S
                                // splits the signed container into the embedded certificates and
                                // the signed payload. The payload is the check XML in
                                // windows-1251.
                                Crypto.ParseP7S(response.Content.ReadAsByteArrayAsync().Result, out certs, out docByte);
                                string xmlCheck = Encoding1251.GetString(docByte, 0, docByte.Length);
                                if (certs != null && certs.Count > 0)
                                {
                                    foreach (var item in certs)
                                    {
                                        // Each certificate is described through CSPLibNET2.
                                        // Entries for which no info is returned are skipped, so
                                        // CertList can be shorter than certs.
                                        UACertificateInfo UACertificate = CSPLibNET2.CSP.getCertificateInfo(item);
                                        if (UACertificate != null)
                                        {
                                            certList.Add(UACertificate);
                                        }
                                    }
                                }

                               
                                responseObj.CertList = certList;
                                
                                // DeserializeXML returns null for malformed XML. In that case
                                // Response is null while StatusCode is still OK.
                                responseObjData = (T)this.DeserializeXML<T>(xmlCheck);
                            }
                            break;

                        case "ZForm":
                            {
                                List<byte[]> certs = new List<byte[]>();
                                byte[] docByte = new byte[0];
                                // Handled the same way as the "Check" branch; the only difference
                                // is that the payload XML becomes a ZFORM.
                                Crypto.ParseP7S(response.Content.ReadAsByteArrayAsync().Result, out certs, out docByte);
                                if (certs != null && certs.Count > 0)
                                {
                                    foreach (var item in certs)
                                    {
                                        UACertificateInfo UACertificate = CSPLibNET2.CSP.getCertificateInfo(item);
                                        if (UACertificate != null)
                                        {
                                            certList.Add(UACertificate);
                                        }
                                    }
                                }

                                responseObj.CertList = certList;
                                string xmlCheck = Encoding1251.GetString(docByte, 0, docByte.Length);
                                responseObjData = (T)this.DeserializeXML<T>(xmlCheck);
                            }
                            break;
                    }

                    // Success is marked by an empty message together with the server's status
                    // code.
                    responseObj.Message = "";
                    responseObj.StatusCode = response.StatusCode;
                    responseObj.Response = responseObjData;
                    result(responseObj);
                }
            }
            catch (HttpRequestException e)
            {
                // The exception text is the fallback message. It is replaced below only when the
                // inner exception is a WebException.
                string error = e.Message;
                if (e.InnerException is System.Net.WebException)
                {
                    switch (((WebException)e.InnerException).Status)
                    {
                        case WebExceptionStatus.ConnectFailure:  {error = Errors.ServerNoConnection;} break;
                        case WebExceptionStatus.MessageLengthLimitExceeded: { error = Errors.ServerNoConnection; } break;
                        case WebExceptionStatus.RequestCanceled: { error = "Запит був скасований"; } break;
                        case WebExceptionStatus.SendFailure: { error = "Не вдалося відправити запит на віддалений сервер"; } break;
                        case WebExceptionStatus.UnknownError: { error = "Помилка на сервері, спробуйте ще раз";} break;
                        // Any other WebException status, such as a name resolution failure or a
                        // timeout, is reported with Errors.NotOflineMode.
                        default: { error = Errors.NotOflineMode; } break;
                    }
                }


                
                responseObj.Message = error;
                // Transport failures are reported as 409 Conflict, which is not a status the
                // server sent. Callers can tell them apart from real server errors only by the
                // message text.
                responseObj.StatusCode = HttpStatusCode.Conflict;
                responseObj.Response = null;
                result(responseObj);
            }
            catch (Exception e)
            {
                string error = e.ToString();
                // Any other failure, such as a signing or parsing exception, goes through
                // GetResponseObj, which also reports Conflict.
                result(GetResponseObj(error, HttpStatusCode.Conflict));
            }
        }

        /// <summary>
        /// Signs an XML document, posts it to SiteUrlDoc and turns the server's signed TICKET reply
        /// into a POSTerminalResponseObjects. On success it also re-reads the request XML as a
        /// CHECK or ZFORM, as chosen by typeXml, and stamps it with the fiscal number from the
        /// ticket. Like GetDataCmd, it is async void and reports only through result.
        /// </summary>
        public async void GetDataDoc(string xmlDoc, LoadDataDelegate result, POSDocDoctype typeXml)
        {
            POSTerminalResponseObjects responseObj = new POSTerminalResponseObjects();
            try
            {
                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(this._ContentType));

                // The whole XML document is signed, and the decoded signature container is the
                // request body. There is no unsigned path for documents.
                var content = new ByteArrayContent(Convert.FromBase64String(Core.Crypto.SignP7S_1251(xmlDoc)));
                var ass = new MediaTypeHeaderValue(this._ContentType);
                content.Headers.ContentType = ass;

                var request = new HttpRequestMessage();
                request.RequestUri = new Uri(SiteUrlDoc);
                request.Method = HttpMethod.Post;
                request.Content = content;

               
                var response = await client.SendAsync(request);

                // A non-200 reply passes the raw body text on as the message, with the server's
                // status code and no Response.
                if ((HttpStatusCode)response.StatusCode != HttpStatusCode.OK)
                {
                    string str = response.Content.ReadAsStringAsync().Result;
                    responseObj.Message = str;
                    responseObj.StatusCode = response.StatusCode;
                    result(responseObj);
                }
                else
                {
                    List<byte[]> certs = new List<byte[]>();
                    byte[] docByte = new byte[0];
                    // The reply is a signed container like those in GetDataCmd. Here the
                    // certificates are parsed out but not reported.
                    Crypto.ParseP7S(response.Content.ReadAsByteArrayAsync().Result, out certs, out docByte);
                    string xmlTicket = Encoding1251.GetString(docByte, 0, docByte.Length);
                    // The payload is a TICKET. Its _ERRORCODE and ERRORTEXT, not the HTTP status,
                    // decide whether the document was accepted.
                    TICKET responseObj1 = this.DeserializeXML<TICKET>(xmlTicket) as TICKET;
                    if (responseObj1 != null)
                    {
                        // The CHECK or ZFORM is rebuilt from the request's own XML rather than
                        // kept from before the call, so RequestDocument is a fresh object matching
                        // exactly what was signed and sent.
                        switch (typeXml)
                        {
                            case POSDocDoctype.Check:
                                {
                                    CHECK check = (CHECK)this.DeserializeXML<CHECK>(xmlDoc);
                                    // The request document is returned only when the ticket's
                                    // _ERRORCODE is 0. The ticket's ORDERTAXNUM is then copied
                                    // into the head, so the check can be stored with its
                                    // server-assigned fiscal number. For a non-zero code,
                                    // RequestDocument stays null.
                                    if (check != null && responseObj1._ERRORCODE == 0)
                                    {
                                        check.CHECKHEAD.ORDERTAXNUM = responseObj1.ORDERTAXNUM;
                                        responseObj.RequestDocument = check;
                                    }
                                }
                                break;
                            case POSDocDoctype.ZForm:
                                {
                                    ZFORM check = (ZFORM)this.DeserializeXML<ZFORM>(xmlDoc);
                                    if (check != null && responseObj1._ERRORCODE == 0)
                                    {
                                        check.ZFORMHEAD.ORDERTAXNUM = responseObj1.ORDERTAXNUM;
                                        responseObj.RequestDocument = check;
                                    }
                                }
                                break;
                        }

                        responseObj.Message = responseObj1.ERRORTEXT;
                        // Error code 0 maps to 200 OK and any other code to 409 Conflict. The full
                        // ticket is returned in Response in both cases.
                        responseObj.StatusCode = (responseObj1._ERRORCODE == 0 ? HttpStatusCode.OK : HttpStatusCode.Conflict);
                        responseObj.Response = responseObj1;
                        result(responseObj);
                    }
                    else
                    {
                        // The ticket XML could not be deserialized. This is reported as Conflict
                        // with a fixed diagnostic message.
                        responseObj.Message = "responseObj = null";
                        responseObj.StatusCode = HttpStatusCode.Conflict;
                        responseObj.Response = responseObj1;
                        result(responseObj);
                    }
                }
            }
            catch (HttpRequestException e)
            {
                // Transport errors get the same WebException status mapping as in GetDataCmd.
                string error = e.Message;
                if (e.InnerException is System.Net.WebException)
                {
                    switch (((WebException)e.InnerException).Status)
                    {
                        case WebExceptionStatus.ConnectFailure: { error = Errors.ServerNoConnection; } break;
                        case WebExceptionStatus.MessageLengthLimitExceeded: { error = Errors.ServerNoConnection; } break;
                        case WebExceptionStatus.RequestCanceled: { error = "Запит був скасований"; } break;
                        case WebExceptionStatus.SendFailure: { error = "Не вдалося відправити запит на віддалений сервер"; } break;
                        case WebExceptionStatus.UnknownError: { error = "Помилка на сервері, спробуйте ще раз"; } break;
                        default: { error = Errors.NotOflineMode; } break;
                    }
                }



                responseObj.Message = error;
                responseObj.StatusCode = HttpStatusCode.Conflict;
                responseObj.Response = null;
                result(responseObj);
            }
            catch (Exception e)
            {
                string error = e.ToString();
                // Other exceptions, including a failure to sign a null or bad document, are
                // reported through GetResponseObj.
                result(GetResponseObj(error, HttpStatusCode.Conflict));
            }
        }

        #endregion

        #region Local Storage

        //Сохранить чек
        public void SaveCheck(CHECK check, ModifyObjDelegate callback)
        {
            // Persists the check under StoreType.POSTerminalCheck. Only after a successful store
            // is the returned record ID placed in idData and the check appended to HistoryChecks.
            // The idData value is what the delete methods later pass to ServerStore. The callback
            // receives (false, check) on success and (true, null) on failure.
            ServerStore.addData((error, data) =>
            {
                if (!error)
                {
                    check.idData = data[0].ID;
                    if (HistoryChecks == null)
                    {
                        HistoryChecks = new List<CHECK>();
                    }
                    HistoryChecks.Add(check);
                    
                    if (callback != null)
                        callback(error, check);
                }
                else
                {
                    if (callback != null)
                        callback(error, null);
                }
            }, check, StoreType.POSTerminalCheck);
        }

        //Сохранить Z-отчет
        public void SaveZForm(ZFORM zform, ModifyObjDelegate callback)
        {
            // Persists a Z-report under StoreType.POSTerminalZForm. It mirrors SaveCheck: the
            // record ID goes to idData and the report is appended to HistoryZFORM only on success.
            ServerStore.addData((error, data) =>
            {
                if (!error)
                {
                    zform.idData = data[0].ID;
                    if (HistoryZFORM == null)
                    {
                        HistoryZFORM = new List<ZFORM>();
                    }
                    HistoryZFORM.Add(zform);

                    if (callback != null)
                        callback(error, zform);
                }
                else
                {
                    if (callback != null)
                        callback(error, null);
                }
            }, zform, StoreType.POSTerminalZForm);
        }

        //Получить историю чеков
        public void LoadChecks(ModifyObjDelegate callback)
        {
            // Rebuilds HistoryChecks, HistoryZFORM and NomenclatureWares from the store in one
            // request. The lists are emptied, or created if null, before the request is issued,
            // and entries are added back as items are read.
            if (HistoryChecks != null)
            {
                HistoryChecks.Clear();
            }
            if (HistoryZFORM != null)
            {
                HistoryZFORM.Clear();
            }
            if (NomenclatureWares != null)
            {
                NomenclatureWares.Clear();
            }
            // All three store types are fetched together, and each returned item is dispatched to
            // its list by RTYPE.
            List<StoreType> sts = new List<StoreType> { StoreType.POSTerminalCheck, StoreType.POSTerminalZForm, StoreType.POSTerminalWares };

            if (HistoryChecks == null)
            {
                HistoryChecks = new List<CHECK>();
            }
            if (HistoryZFORM == null)
            {
                HistoryZFORM = new List<ZFORM>();
            }
            if (NomenclatureWares == null)
            {
                NomenclatureWares = new List<ROW>();
            }
            ServerStore.getData((error, data) =>
            {
                if (!error)
                {
                    foreach (StoreItem item in data)
                    {
                        try
                        {
                            if ((int)item.RTYPE == (int)StoreType.POSTerminalCheck)
                            {
                                // The item is converted to the matching type, and its store ID is
                                // kept in idData so later deletes and updates can address it.
                                CHECK ci = (CHECK)item[typeof(CHECK)];
                                ci.idData = item.ID;
                                HistoryChecks.Add(ci);
                               
                            }
                            else if ((int)item.RTYPE == (int)StoreType.POSTerminalZForm)
                            {
                                ZFORM ci = (ZFORM)item[typeof(ZFORM)];
                                ci.idData = item.ID;
                                HistoryZFORM.Add(ci);

                            }
                            else if ((int)item.RTYPE == (int)StoreType.POSTerminalWares)
                            {
                                ROW ci = (ROW)item[typeof(ROW)];
                                ci.idData = item.ID;
                                NomenclatureWares.Add(ci);

                            }
                        }
                        catch (Exception e)
                        {
                            // A failure while converting one item is logged and skipped; the
                            // remaining items are still loaded.
                            Logger.LogException("ModelDataPublicTransport.init", e);
                        }
                    }
                    // Only HistoryChecks is passed to the callback. Z-reports and goods are
                    // available only through the static lists.
                    if (callback != null)
                        callback(error, HistoryChecks);
                }
                else
                {
                    if (callback != null)
                        callback(error, null);
                }
            }, sts);
        }

        //Очищаем список чеков
        public void ClearChecks(ModifyObjDelegate callback)
        {
            // Deletes every stored record of type POSTerminalCheck and then empties HistoryChecks.
            // SaveMyCheck stores under the same type, so those records are removed from the store
            // too. In memory, only HistoryChecks is cleared.
            ServerStore.delData((error, data) =>
            {
                if (!error)
                {
                    if (HistoryChecks != null)
                    {
                        HistoryChecks.Clear();
                    }
                    if (callback != null)
                        callback(error, null);

                }
                else
                {
                    if (callback != null)
                        callback(error, null);
                }
            }, StoreType.POSTerminalCheck);
        }

        //Добавить товар
        public void AddWares(ROW wares, ModifyObjDelegate callback)
        {
            // Persists a goods row under StoreType.POSTerminalWares. On success, the record ID
            // goes to idData and the row is appended to NomenclatureWares.
            ServerStore.addData((error, data) =>
            {
                if (!error)
                {
                    wares.idData = data[0].ID;
                    if (NomenclatureWares == null)
                    {
                        NomenclatureWares = new List<ROW>();
                    }
                    NomenclatureWares.Add(wares);
                    if (callback != null)
                        callback(error, wares);
                }
                else
                {
                    if (callback != null)
                        callback(error, null);
                }
            }, wares, StoreType.POSTerminalWares);
        }


        /// <summary>
        /// Deletes the stored record addressed by wares.idData. On success it removes the row from
        /// NomenclatureWares; List.Remove finds the row by ROW's equality, which is reference
        /// equality unless ROW overrides it.
        /// </summary>
        public void DelWares(ROW wares, ModifyObjDelegate callback)
        {
            ServerStore.delData((error, data) =>
            {
                if (!error)
                {
                    if (NomenclatureWares == null)
                    {
                        NomenclatureWares = new List<ROW>();
                    }
                    NomenclatureWares.Remove(wares);
                    if (callback != null)
                        callback(error, wares);
                }
                else
                {
                    if (callback != null)
                        callback(error, null);
                }
            }, wares.idData);
        }

        public void UpdWares(ROW wares, ModifyObjDelegate callback)
        {
            // Updates the store through wares.Item and takes the returned record ID into idData.
            ServerStore.updData((error, data) =>
            {
                if (!error)
                {
                    wares.idData = data[0].ID;
                    if (NomenclatureWares == null)
                    {
                        NomenclatureWares = new List<ROW>();
                    }
                    // Removing and then adding moves the row to the end of NomenclatureWares. If
                    // this exact row was not in the list, it is simply appended.
                    NomenclatureWares.Remove(wares);
                    NomenclatureWares.Add(wares);
                    if (callback != null)
                        callback(error, wares);
                }
                else
                {
                    if (callback != null)
                        callback(error, null);
                }
            }, wares.Item);
        }


        //Очищаем номенклатуру
        public void ClearNomenclature(ModifyObjDelegate callback)
        {
            // Deletes every stored goods record, then empties NomenclatureWares.
            ServerStore.delData((error, data) =>
            {
                if (!error)
                {
                    if (NomenclatureWares != null)
                    {
                        NomenclatureWares.Clear();
                    }
                    if (callback != null)
                        callback(error, null);

                }
                else
                {
                    if (callback != null)
                        callback(error, null);
                }
            }, StoreType.POSTerminalWares);
        }

        //Сохранить чек
        public void SaveMyCheck(CHECK check, ModifyObjDelegate callback)
        {
            
            // Adds a check to the separate "my checks" list after marking it with IsMyCheck.
            if (HistoryMyChecks == null)
            {
                HistoryMyChecks = new List<CHECK>();
            }
            check.IsMyCheck = true;
            bool isCheck = false;

            foreach (var item in HistoryMyChecks)
            {
                // Duplicates are detected by ORDERTAXNUM against the in-memory list only. Checks
                // stored in earlier sessions are caught only after LoadMyChecks has filled
                // HistoryMyChecks.
                if (item.CHECKHEAD.ORDERTAXNUM == check.CHECKHEAD.ORDERTAXNUM) //уже есть такой чек
                {
                    isCheck = true;
                    break;
                }
            }
            
            if (!isCheck)
            {
                // The check is stored under the same StoreType as SaveCheck. LoadChecks therefore
                // also loads it into HistoryChecks, and IsMyCheck is the only thing that marks it
                // apart.
                ServerStore.addData((error, data) =>
                {
                    if (!error)
                    {
                        check.idData = data[0].ID;
                        HistoryMyChecks.Add(check);

                        if (callback != null)
                            callback(error, check);
                    }
                    else
                    {
                        if (callback != null)
                            callback(error, null);
                    }
                }, check, StoreType.POSTerminalCheck);
            }
            else //сообщение что чек уже есть
            {
                // A duplicate is reported with the error flag set and a message string as the
                // payload, not a CHECK. Callbacks must check the type before casting.
                if (callback != null)
                    callback(true, Language.POSTerminal.Menu.TheMagazineAlreadyHasThisReceipt);
            }
        }


        //Получить историю чеков
        public void LoadMyChecks(ModifyObjDelegate callback)
        {
            // Reloads HistoryMyChecks from the POSTerminalCheck store and keeps only the entries
            // flagged IsMyCheck.
            if (HistoryMyChecks != null)
            {
                HistoryMyChecks.Clear();
            }
           
            List<StoreType> sts = new List<StoreType> { StoreType.POSTerminalCheck };

            if (HistoryMyChecks == null)
            {
                HistoryMyChecks = new List<CHECK>();
            }
            
            ServerStore.getData((error, data) =>
            {
                if (!error)
                {
                    foreach (StoreItem item in data)
                    {
                        try
                        {
                            if ((int)item.RTYPE == (int)StoreType.POSTerminalCheck)
                            {
                                CHECK ci = (CHECK)item[typeof(CHECK)];
                                // Checks saved through SaveCheck have IsMyCheck unset and are
                                // skipped, so the two journals share storage but are kept apart
                                // here.
                                if (ci.IsMyCheck)
                                {
                                    ci.idData = item.ID;
                                    HistoryMyChecks.Add(ci);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.LogException("ModelDataPublicTransport.init", e);
                        }
                    }
                    if (callback != null)
                        callback(error, HistoryMyChecks);
                }
                else
                {
                    if (callback != null)
                        callback(error, null);
                }
            }, sts);
        }

        //Удаляем один чек
        public void DelMyCheck(CHECK check, ModifyObjDelegate callback)
        {
            // Deletes the stored record addressed by check.idData. On success it removes the check
            // from HistoryMyChecks by ROW-style list equality; HistoryChecks is left unchanged.
            ServerStore.delData((error, data) =>
            {
                if (!error)
                {
                    if (HistoryMyChecks == null)
                    {
                        HistoryMyChecks = new List<CHECK>();
                    }
                    HistoryMyChecks.Remove(check);
                    if (callback != null)
                        callback(error, check);

                }
                else
                {
                    if (callback != null)
                        callback(error, null);
                }
            }, check.idData);
        }

        #endregion

        #region XML Serialization

        /// <summary>
        /// Turns a reply body into T. A null body gives default(T). When T is string, the text is
        /// returned unchanged. Any other type goes through JSON.Deserialize.
        /// </summary>
        public T Deserialize<T>(string res)
        {
            T output = default(T);

            if (res != null)
            {
                if (typeof(T) == typeof(string) || typeof(T) == typeof(long))
                {
                    output = (T)((object)res);
                }
                else
                {
                    output = (T)JSON.Deserialize(res, typeof(T));
                }
            }
            return output;
        }

        /// <summary>
        /// Serializes obj as type T through Win1251StringWriter, so the XML declaration names
        /// windows-1251. T must match obj's runtime type or XmlSerializer throws.
        /// </summary>
        public string SerializeXML<T>(object obj)
        {
            using (var writer = new Win1251StringWriter())
            {
                var serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(writer, obj);
                return writer.ToString();
            }
        }

        /// <summary>
        /// T only picks the serializer type; the result is returned as object and callers cast it.
        /// Any parse error returns null and the exception text is discarded.
        /// </summary>
        public object DeserializeXML<T>(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                try
                {
                    var serializer = new XmlSerializer(typeof(T));
                    return serializer.Deserialize(reader);
                }
                catch (Exception ex)
                {
                    var msg = ex.ToString();
                    return null;
                }
            }
        }

        /// <summary>
        /// Writes the XDocument back out through the windows-1251 writer, so the declaration keeps
        /// that encoding.
        /// </summary>
        public string GetXmlFromXdocument(XDocument xml)
        {
            using (var textWrite = new Win1251StringWriter())
            {
                xml.Save(textWrite);
                return textWrite.ToString();
            }
        }

        /// <summary>
        /// Builds the Z-report object, serializes it, parses it into an XDocument and writes it out
        /// again. Any exception, such as TaxObjectItem or CashRegisterItem being null, makes it
        /// return null.
        /// </summary>
        public string GetZFORM(long nextLocalNum)
        {
            try
            {
                ZFORM check = GetObjZFORM(nextLocalNum);

                string strXML = this.SerializeXML<ZFORM>(check);
                XDocument xDoc = XDocument.Parse(strXML);
                return GetXmlFromXdocument(xDoc);
            }
            catch (Exception e)
            {
                var m = e.ToString();

                return null;
            }
        }

        /// <summary>
        /// Builds a Z-report from HistoryChecks for the shift currently in progress on this cash
        /// desk. It first finds the latest shift open or close time, then collects the fiscal
        /// checks created after that time, then splits them into sales, returns and service cash
        /// movements. Payment, turnover and tax totals are summed into dictionaries keyed by
        /// readable labels, and these become the numbered rows of the report. Sections with no data
        /// get a single "-" row with zero.
        /// </summary>
        public ZFORM GetObjZFORM(long nextLocalNum)
        {
            // Local time is used for the report header. "ddMMyyyy" gives eight digits, day first,
            // and "HHmmss" gives six.
            DateTime dtNow = DateTime.Now;

            // Every report gets a fresh GUID as UID. The organisation and cashier names come from
            // the loaded certificate, and the point of sale and register numbers come from the
            // shared static items.
            ZFORMHEAD zFORMHEAD = new ZFORMHEAD
            {
                VER = 1,
                UID = Guid.NewGuid().ToString(),
                TIN = TaxObjectItem.Tin.ToString(),
                ORGNAME = Crypto.Cert.OrgName,
                POINTNAME = TaxObjectItem.Name,
                POINTADDR = TaxObjectItem.Address,
                ORDERDATE = dtNow.ToString("ddMMyyyy"),
                ORDERTIME = dtNow.ToString("HHmmss"),
                ORDERNUM = nextLocalNum,
                CASHDESKNUM = CashRegisterItem.NumLocal.ToString(),
                CASHREGISTERNUM = CashRegisterItem.NumFiscal.ToString(),
                CASHIER = Crypto.Cert.Name
            };
            ZFORMHEAD ZFORMHEAD = zFORMHEAD;
            ZFORMPAY cHECKPAY = new ZFORMPAY();
            ZFORMSUMREAL cHECKSUMREAL = new ZFORMSUMREAL();
            ZFORMSUMRETUNRN cHECKSUMRETURN = new ZFORMSUMRETUNRN();
            // sm2 and sm3 both end up as the sum of sale totals, filled in different loops. sm6
            // sums expense checks, sm22 and sm62 sum service cash in and out, and tax and fee sum
            // the VAT and excise amounts of sale rows.
            double sm2 = 0.0;
            double sm22 = 0.0;
            double sm3 = 0.0;
            double tax = 0.0;
            double fee = 0.0;
            double sm6 = 0.0;
            double sm62 = 0.0;
            int orderCountSale = 0;
            int orderCountReturn = 0;
            
            
            List<CHECK> cHECKsSale = new List<CHECK>();
            List<CHECK> cHECKsReturn = new List<CHECK>();
            List<CHECK> cHECKsFiltred = new List<CHECK>();


            // When HistoryChecks is null, the whole aggregation is skipped, and the pay and sum
            // sections stay as freshly constructed empty objects.
            if (HistoryChecks != null)
            {
                // zFormDateMax becomes the creation time of the latest OpenShift or CloseShift
                // check. For example, an open at 09:00, a close at 18:00 and a new open at 08:00
                // the next day give 08:00 the next day.
                DateTime zFormDateMax = DateTime.MinValue;
                foreach (var item in HistoryChecks.OrderBy(arg => arg.CHECKHEAD.dtCreate))
                {
                    if ((item.CHECKHEAD.DOCTYPE == (int)POSCheckDoctype.CloseShift && item.CHECKHEAD.dtCreate > zFormDateMax) ||
                        (item.CHECKHEAD.DOCTYPE == (int)POSCheckDoctype.OpenShift && item.CHECKHEAD.dtCreate > zFormDateMax))
                    {
                        zFormDateMax = item.CHECKHEAD.dtCreate;
                    }
                }
                
                foreach (var item in HistoryChecks.OrderBy(arg => arg.CHECKHEAD.dtCreate))
                {
                    // A fiscal check belongs to the current shift when it was created after that
                    // boundary and its CASHDESKNUM matches CashRegisterItem.NumLocal, ignoring
                    // case. A check created at exactly zFormDateMax matches neither branch and is
                    // ignored.
                    if (item.CHECKHEAD.DOCTYPE == (int)POSCheckDoctype.FiscalCheck && 
                        item.CHECKHEAD.dtCreate > zFormDateMax &&
                        item.CHECKHEAD.CASHDESKNUM.ToLower() == CashRegisterItem.NumLocal.ToString().ToLower())
                    {
                        cHECKsFiltred.Add(item);
                    }
                    else if (item.CHECKHEAD.DOCTYPE == (int)POSCheckDoctype.FiscalCheck && item.CHECKHEAD.dtCreate < zFormDateMax)
                    {
                        // A fiscal check created before the boundary empties the collection
                        // gathered so far. Because the loop runs in creation order, such checks
                        // come before any check that qualifies.
                        cHECKsFiltred.Clear();
                    }
                }
                

                foreach (CHECK item in cHECKsFiltred)
                {
                    
                    // Sales go to cHECKsSale, and their count is the sale order count.
                    if (item.CHECKHEAD.DOCSUBTYPE == (int)POSCheckDocSubType.FiscalCheck)
                    {
                        cHECKsSale.Add(item);
                        sm3 += item.CHECKTOTAL._TOTALSUM;
                        orderCountSale++;
                    }
                    else if (item.CHECKHEAD.DOCSUBTYPE == (int)POSCheckDocSubType.ExpenseCheck)
                    {
                        // Expense checks are the returns, and they have their own count.
                        cHECKsReturn.Add(item);
                        sm6 += item.CHECKTOTAL._TOTALSUM;
                        orderCountReturn++;
                    }
                    else if (item.CHECKHEAD.DOCSUBTYPE == (int)POSCheckDocSubType.ServiceIntroduction)
                    {
                        sm22 += item.CHECKTOTAL._TOTALSUM;
                        orderCountSale++;
                    }
                    else if (item.CHECKHEAD.DOCSUBTYPE == (int)POSCheckDocSubType.ServiceIssuance)
                    {
                        sm62 += item.CHECKTOTAL._TOTALSUM;
                        orderCountSale++;
                    }
                }

                //по оплате

                Dictionary<string, double> typePayList = new Dictionary<string, double>();
                // taxCodeOrExciseList gathers turnover by code ("Обіг " + code), and turnOverList
                // gathers tax amounts by code and rate. Both are later turned into the numbered
                // ZFORMTURNOVER and ZFORMTAX rows.
                Dictionary<string, double> taxCodeOrExciseList = new Dictionary<string, double>();
                Dictionary<string, double> turnOverList = new Dictionary<string, double>();
                for (int i = 0; i < cHECKsSale.Count; i++)
                {
                    // Payments are summed per PAYMENTFORM across all sales. For example, two sales
                    // paying "card" 100 and 50 give one row, "card" = 150.
                    for (int j = 0; j < cHECKsSale[i].CHECKPAY.Length; j++)
                    {
                        if (!typePayList.ContainsKey(cHECKsSale[i].CHECKPAY[j].PAYMENTFORM))
                        {
                            typePayList.Add(cHECKsSale[i].CHECKPAY[j].PAYMENTFORM, cHECKsSale[i].CHECKPAY[j]._SUM);
                        }
                        else
                        {
                            typePayList[cHECKsSale[i].CHECKPAY[j].PAYMENTFORM] += cHECKsSale[i].CHECKPAY[j]._SUM;
                        }
                    }
                    // CHECKEXCISE[j] and CHECKTAX[j] are paired with CHECKBODY[j] by index,
                    // because GetCHECK builds one tax entry and one excise entry per body row in
                    // the same order. Rows with an empty code add no turnover.
                    for (int j = 0; j < cHECKsSale[i].CHECKEXCISE.Length; j++)
                    {
                        if (!String.IsNullOrEmpty(cHECKsSale[i].CHECKEXCISE[j].EXCISECODE))
                        {
                            string sss = "Обіг " + cHECKsSale[i].CHECKEXCISE[j].EXCISECODE;
                            if (!taxCodeOrExciseList.ContainsKey(sss))
                            {
                                taxCodeOrExciseList.Add(sss, cHECKsSale[i].CHECKBODY[j]._COST);
                            }
                            else
                            {
                                taxCodeOrExciseList[sss] += cHECKsSale[i].CHECKBODY[j]._COST;
                            }
                        }
                    }

                    // The tax turnover uses the same "Обіг " prefix as the excise turnover. A tax
                    // code and an excise code with the same text therefore add into one entry.
                    for (int j = 0; j < cHECKsSale[i].CHECKTAX.Length; j++)
                    {
                        if (!String.IsNullOrEmpty(cHECKsSale[i].CHECKTAX[j].TAXCODE))
                        {
                            string sss =  "Обіг " + cHECKsSale[i].CHECKTAX[j].TAXCODE;
                            if (!taxCodeOrExciseList.ContainsKey(sss))
                            {
                                taxCodeOrExciseList.Add(sss, cHECKsSale[i].CHECKBODY[j]._COST);
                            }
                            else
                            {
                                taxCodeOrExciseList[sss] += cHECKsSale[i].CHECKBODY[j]._COST;
                            }
                        }
                    }



                    sm2 += cHECKsSale[i].CHECKTOTAL._TOTALSUM;
                    for (int j = 0; j < cHECKsSale[i].CHECKEXCISE.Length; j++)
                    {
                        if (!String.IsNullOrEmpty(cHECKsSale[i].CHECKEXCISE[j].EXCISECODE))
                        {
                            // The key includes the rate, so the same code at two rates gives two
                            // rows. For example, code "A" at 5 gives "Збір A=5%". The rate is
                            // formatted with the current culture.
                            string sss = "Збір " + cHECKsSale[i].CHECKEXCISE[j].EXCISECODE + "=" + cHECKsSale[i].CHECKEXCISE[j]._EXCISEPRC + "%";
                            if (!turnOverList.ContainsKey(sss))
                            {
                                turnOverList.Add(sss, cHECKsSale[i].CHECKEXCISE[j]._EXCISESUM);
                            }
                            else
                            {
                                turnOverList[sss] += cHECKsSale[i].CHECKEXCISE[j]._EXCISESUM;
                            }
                        }
                        // fee adds every row's excise sum, including rows with no excise code,
                        // while the labelled rows above include coded rows only.
                        fee += cHECKsSale[i].CHECKEXCISE[j]._EXCISESUM;
                    }
                    for (int j = 0; j < cHECKsSale[i].CHECKTAX.Length; j++)
                    {
                        if (!String.IsNullOrEmpty(cHECKsSale[i].CHECKTAX[j].TAXCODE))
                        {
                            // VAT rows are keyed the same way, by code and rate, for example "ПДВ
                            // A=20%". The tax total below also adds rows that have no code.
                            string sss = "ПДВ " + cHECKsSale[i].CHECKTAX[j].TAXCODE + "=" + cHECKsSale[i].CHECKTAX[j]._TAXPRC + "%";
                            if (!turnOverList.ContainsKey(sss))
                            {
                                turnOverList.Add(sss, cHECKsSale[i].CHECKTAX[j]._TAXSUM);
                            }
                            else
                            {
                                turnOverList[sss] += cHECKsSale[i].CHECKTAX[j]._TAXSUM;
                            }
                        }
                        tax += cHECKsSale[i].CHECKTAX[j]._TAXSUM;
                    }
                }
                int l = 0;
                // Rows are numbered from 1 in the order the dictionary enumerates its entries.
                ZFORMREALIZ[] realiz = new ZFORMREALIZ[typePayList.Count];
                foreach (var item in typePayList)
                {
                    realiz[l] = new ZFORMREALIZ
                    {
                        ROWNUM = l + 1,
                        FORMPAYREAL = item.Key,
                        _SUMPAYREAL = item.Value
                    };
                    l++;
                }

                int s = 0;
                // When a dictionary is empty, the array gets one slot, which is filled with a "-"
                // placeholder of zero. The turnover and tax sections therefore always have at
                // least one row.
                ZFORMTURNOVER[] turnover = taxCodeOrExciseList.Count > 0 ? new ZFORMTURNOVER[taxCodeOrExciseList.Count] : new ZFORMTURNOVER[1];
                ZFORMTAX[] tax2 = turnOverList.Count > 0 ? new ZFORMTAX[turnOverList.Count] : new ZFORMTAX[1];
                if (taxCodeOrExciseList.Count == 0)
                {
                    turnover[s] = new ZFORMTURNOVER { ROWNUM = 1, TURNOVERNAME = "-", _TURNOVERTOTAL = 0.0 };
                }
                foreach (var item in taxCodeOrExciseList)
                {
                    turnover[s] = new ZFORMTURNOVER
                    {
                        ROWNUM = s + 1,
                        TURNOVERNAME = item.Key,
                        _TURNOVERTOTAL = item.Value
                    };
                    s++;
                }
                int tt = 0;
                if (turnOverList.Count == 0)
                {
                    tax2[tt] = new ZFORMTAX { ROWNUM = 1, TAXNAME = "-", _TAXTOTAL = 0.0 };
                }
                foreach (var item in turnOverList)
                {
                    tax2[tt] = new ZFORMTAX
                    {
                        ROWNUM = tt + 1,
                        TAXNAME = item.Key,
                        _TAXTOTAL = item.Value
                    };
                    tt++;
                }


                //по возврату

                double sr2 = 0.0;
                // The return section repeats the sale aggregation over the expense checks, with
                // its own dictionaries and totals.
                double taxr = 0.0;
                double feer = 0.0;
                Dictionary<string, double> typePayRetList = new Dictionary<string, double>();
                Dictionary<string, double> taxCodeOrExciseRetList = new Dictionary<string, double>();
                Dictionary<string, double> turnOverRetList = new Dictionary<string, double>();
                for (int i = 0; i < cHECKsReturn.Count; i++)
                {
                    for (int j = 0; j < cHECKsReturn[i].CHECKPAY.Length; j++)
                    {
                        if (!typePayRetList.ContainsKey(cHECKsReturn[i].CHECKPAY[j].PAYMENTFORM))
                        {
                            typePayRetList.Add(cHECKsReturn[i].CHECKPAY[j].PAYMENTFORM, cHECKsReturn[i].CHECKPAY[j]._SUM);
                        }
                        else
                        {
                            typePayRetList[cHECKsReturn[i].CHECKPAY[j].PAYMENTFORM] += cHECKsReturn[i].CHECKPAY[j]._SUM;
                        }
                    }
                    for (int j = 0; j < cHECKsReturn[i].CHECKEXCISE.Length; j++)
                    {
                        if (!String.IsNullOrEmpty(cHECKsReturn[i].CHECKEXCISE[j].EXCISECODE))
                        {
                            string sss = "Обіг " + cHECKsReturn[i].CHECKEXCISE[j].EXCISECODE;
                            if (!taxCodeOrExciseRetList.ContainsKey(sss))
                            {
                                taxCodeOrExciseRetList.Add(sss, cHECKsReturn[i].CHECKBODY[j]._COST);
                            }
                            else
                            {
                                taxCodeOrExciseRetList[sss] += cHECKsReturn[i].CHECKBODY[j]._COST;
                            }
                        }
                    }

                    for (int j = 0; j < cHECKsReturn[i].CHECKTAX.Length; j++)
                    {
                        if (!String.IsNullOrEmpty(cHECKsReturn[i].CHECKTAX[j].TAXCODE))
                        {
                            string sss = "Обіг " + cHECKsReturn[i].CHECKTAX[j].TAXCODE;
                            if (!taxCodeOrExciseRetList.ContainsKey(sss))
                            {
                                taxCodeOrExciseRetList.Add(sss, cHECKsReturn[i].CHECKBODY[j]._COST);
                            }
                            else
                            {
                                taxCodeOrExciseRetList[sss] += cHECKsReturn[i].CHECKBODY[j]._COST;
                            }
                        }
                    }



                    // sr2 is the return total reported in ZFORMSUMRETUNRN, while sm6, summed
                    // during partitioning, feeds ZFORMPAY._SUMRET.
                    sr2 += cHECKsReturn[i].CHECKTOTAL._TOTALSUM;
                    for (int j = 0; j < cHECKsReturn[i].CHECKEXCISE.Length; j++)
                    {
                        if (!String.IsNullOrEmpty(cHECKsReturn[i].CHECKEXCISE[j].EXCISECODE))
                        {
                            string sss = "Збір " + cHECKsReturn[i].CHECKEXCISE[j].EXCISECODE + "=" + cHECKsReturn[i].CHECKEXCISE[j]._EXCISEPRC + "%";
                            if (!turnOverRetList.ContainsKey(sss))
                            {
                                turnOverRetList.Add(sss, cHECKsReturn[i].CHECKEXCISE[j]._EXCISESUM);
                            }
                            else
                            {
                                turnOverRetList[sss] += cHECKsReturn[i].CHECKEXCISE[j]._EXCISESUM;
                            }
                        }
                        feer += cHECKsReturn[i].CHECKEXCISE[j]._EXCISESUM;
                    }
                    for (int j = 0; j < cHECKsReturn[i].CHECKTAX.Length; j++)
                    {
                        if (!String.IsNullOrEmpty(cHECKsReturn[i].CHECKTAX[j].TAXCODE))
                        {
                            string sss = "ПДВ " + cHECKsReturn[i].CHECKTAX[j].TAXCODE + "=" + cHECKsReturn[i].CHECKTAX[j]._TAXPRC + "%";
                            if (!turnOverRetList.ContainsKey(sss))
                            {
                                turnOverRetList.Add(sss, cHECKsReturn[i].CHECKTAX[j]._TAXSUM);
                            }
                            else
                            {
                                turnOverRetList[sss] += cHECKsReturn[i].CHECKTAX[j]._TAXSUM;
                            }
                        }
                        taxr += cHECKsReturn[i].CHECKTAX[j]._TAXSUM;
                    }
                }


                int m = 0;
                ZFORMRETURN[] realizRet = new ZFORMRETURN[typePayRetList.Count];
                foreach (var item in typePayRetList)
                {
                    realizRet[m] = new ZFORMRETURN
                    {
                        ROWNUM = m + 1,
                        FORMPAYRET = item.Key,
                        _SUMPAYRET = item.Value
                    };
                    m++;
                }

                int r = 0;
                // These arrays are sized by the dictionaries and can be empty. The "-" placeholder
                // rows for that case are assigned further down.
                ZFORMTURNOVERRET[] turnoverRET = new ZFORMTURNOVERRET[taxCodeOrExciseRetList.Count];
                ZFORMTAXRET[] taxRET = new ZFORMTAXRET[turnOverRetList.Count];
                foreach (var item in taxCodeOrExciseRetList)
                {
                    turnoverRET[r] = new ZFORMTURNOVERRET
                    {
                        ROWNUM = r + 1,
                        TURNOVERNAMERET = item.Key,
                        _TURNOVERTOTALRET = item.Value
                    };
                    r++;
                }
                int rr = 0;
                foreach (var item in turnOverRetList)
                {
                    taxRET[rr] = new ZFORMTAXRET
                    {
                        ROWNUM = rr + 1,
                        TAXNAMERET = item.Key,
                        _TAXTOTALRET = item.Value
                    };
                    rr++;
                }


                // _SUMRET is set only for a positive return total, so with no returns it keeps its
                // default value.
                cHECKPAY._SUMREAL = sm2;
                if (sm6 > 0.0)
                {
                    cHECKPAY._SUMRET = sm6;
                }
                // An empty payment section is replaced by a single "-" row with zero, the same as
                // for returns below.
                if (realiz.Length != 0)
                {
                    cHECKPAY.ZFORMREALIZ = realiz;
                }
                else
                {
                    cHECKPAY.ZFORMREALIZ = new ZFORMREALIZ[] { new ZFORMREALIZ { ROWNUM = 1, FORMPAYREAL = "-", _SUMPAYREAL = 0.0 } };
                }

                if (realizRet.Length != 0)
                {
                    cHECKPAY.ZFORMRETURN = realizRet;
                }
                else
                {
                    cHECKPAY.ZFORMRETURN = new ZFORMRETURN[] { new ZFORMRETURN { ROWNUM = 1, FORMPAYRET = "-", _SUMPAYRET = 0.0 } };
                }


                // The real sums take their totals from the partitioning loop (sm3) and from the
                // per-row tax and excise sums of sale checks.
                cHECKSUMREAL._TOTALSUMREAL = sm3;
                cHECKSUMREAL._TAXSUMREAL = tax;
                cHECKSUMREAL._FEESUMREAL = fee;
                if (tax2.Length != 0)
                {
                    cHECKSUMREAL.ZFORMTAX = tax2;
                }


                if (turnover.Length != 0)
                {
                    cHECKSUMREAL.ZFORMTURNOVER = turnover;
                }


                // Return totals, with the same placeholder handling for empty turnover and tax
                // sections.
                cHECKSUMRETURN._TOTALSUMRET = sr2;
                cHECKSUMRETURN._TAXSUMRET = taxr;
                cHECKSUMRETURN._FEESUMRET = feer;

                

                if (turnoverRET.Length != 0)
                {
                    cHECKSUMRETURN.ZFORMTURNOVERRET = turnoverRET;
                }
                else
                {
                    cHECKSUMRETURN.ZFORMTURNOVERRET = new ZFORMTURNOVERRET[] { new ZFORMTURNOVERRET { ROWNUM = 1, TURNOVERNAMERET = "-", _TURNOVERTOTALRET = 0.0 } };
                }

                if (taxRET.Length != 0)
                {
                    cHECKSUMRETURN.ZFORMTAXRET = taxRET;
                }
                else
                {
                    cHECKSUMRETURN.ZFORMTAXRET = new ZFORMTAXRET[] { new ZFORMTAXRET { ROWNUM = 1, TAXNAMERET = "-", _TAXTOTALRET = 0.0 } };
                }
            }

            // ORDERLAST is the ORDERNUM of the last check in the current shift. Failing that, it
            // is the last check in HistoryChecks in list order, not creation order. Failing that,
            // it is NextLocalNum.
            long lastOrderNum = 0;
            if (cHECKsFiltred.Count > 0)
            {
                lastOrderNum = Convert.ToInt64(cHECKsFiltred.Last().CHECKHEAD.ORDERNUM);
            }
            else if (HistoryChecks.Count > 0)
            {
                lastOrderNum = Convert.ToInt64(HistoryChecks.Last().CHECKHEAD.ORDERNUM);
            }
            else
            {
                lastOrderNum = NextLocalNum;
            }

            // ORDERCOUNT includes the service cash documents as well as the sales. REPORTZERO is
            // always set to 1.
            ZFORMBODY cHECKBODY = new ZFORMBODY
            {
                _SERVICEINPUT = sm22,
                _SERVICEOUTPUT = sm62,
                ORDERCOUNT = orderCountSale,
                ORDEREXPCOUNT = orderCountReturn,
                ORDERLAST = lastOrderNum,
                REPORTZERO = 1
            };

            ZFORM check = new ZFORM
            {
                ZFORMHEAD = ZFORMHEAD,
                ZFORMBODY = cHECKBODY,
                ZFORMPAY = cHECKPAY,
                ZFORMSUMREAL = cHECKSUMREAL,
                ZFORMSUMRETUNRN = cHECKSUMRETURN
            };

            return check;
        }

        /// <summary>
        /// Builds the CHECK and returns it as windows-1251-declared XML, ready for GetDataDoc. Any
        /// exception during building or serializing makes it return null.
        /// </summary>
        public string GetCheck(int docType, long nextLocalNum, int docSubType = 0,
                               List<ROW> shoplist = null, Dictionary<string, double> checkPayDict = null)
        {
            try
            {
                CHECK check = GetCHECK(docType, nextLocalNum, docSubType, shoplist, checkPayDict);

                string strXML = this.SerializeXML<CHECK>(check);
                XDocument xDoc = XDocument.Parse(strXML);
                return GetXmlFromXdocument(xDoc);
            }
            catch (Exception e)
            {
                var m = e.ToString();

                return null;
            }
        }

        /// <summary>
        /// Builds a CHECK for one document. Every type gets a header. A FiscalCheck also gets rows,
        /// per-row excise and VAT, a total and, for sale and expense subtypes, payments. Shift open
        /// and close documents carry only the header.
        /// </summary>
        public CHECK GetCHECK(int docType, long nextLocalNum, int docSubType, List<ROW> shoplist, Dictionary<string, double> checkPayDict = null)
        {
            DateTime dtNow = DateTime.Now;

            Checkhead cHECKHEAD = new Checkhead
            {
                DOCTYPE = docType,
                DOCSUBTYPE = docSubType,
                VER = 1,
                UID = Guid.NewGuid().ToString(),
                TIN = TaxObjectItem.Tin.ToString(),
                ORGNAME = Crypto.Cert.OrgName,
                POINTNAME = TaxObjectItem.Name,
                POINTADDR = TaxObjectItem.Address,
                ORDERDATE = dtNow.ToString("ddMMyyyy"),
                ORDERTIME = dtNow.ToString("HHmmss"),
                ORDERNUM = nextLocalNum,
                CASHDESKNUM = CashRegisterItem.NumLocal.ToString(),
                CASHREGISTERNUM = CashRegisterItem.NumFiscal.ToString(),
                CASHIER = Crypto.Cert.Name
            };

            CHECK check = new CHECK();



            if (docType == (int)POSCheckDoctype.FiscalCheck)
            {
                var totalCost = 0.0;
                // With no rows, the body is a one-element array holding null, while the tax and
                // excise arrays are empty.
                ROW[] CHECBODY = new ROW[1];
                Checktotal cHECKTOTAL = new Checktotal();
                CHECKTAX[] cHECKTAXAll = new CHECKTAX[shoplist != null ? shoplist.Count : 0];
                CHECKEXCISE[] cHECKEXCISEAll = new CHECKEXCISE[shoplist != null ? shoplist.Count : 0];
                if (shoplist != null && shoplist.Count > 0)
                {
                    // ToArray copies references. ROW is a class (its members are assigned inside
                    // foreach), so the ROWNUM set below is seen through CHECBODY and by the
                    // caller's list.
                    CHECBODY = shoplist.ToArray();
                    int i = 1;
                    foreach (ROW items in shoplist)
                    {
                        items._PRICE = items._PRICE;

                        items.ROWNUM = i;
                        // The total is the plain sum of the row costs as given, with no rounding.
                        totalCost += items._COST; //total cost                       

                        CHECKEXCISE cHECKEXCISE = new CHECKEXCISE();
                        cHECKEXCISE.ROWNUM = i;
                        cHECKEXCISE.EXCISECODE = items.LETTEREXCISE;
                        cHECKEXCISE._EXCISEPRC = items.LETTEREXCISE_PRC;

                        // The excise is taken out of the gross row cost, rounded to two decimals
                        // with midpoint values rounded away from zero. For example, cost 105 at 5%
                        // gives 105 × 5 / 105 = 5.00.
                        cHECKEXCISE._EXCISESUM = Math.Round(items._COST * (cHECKEXCISE._EXCISEPRC / (100 + cHECKEXCISE._EXCISEPRC)), 2, MidpointRounding.AwayFromZero);
                        cHECKEXCISEAll[i - 1] = cHECKEXCISE;

                        CHECKTAX check22 = new CHECKTAX();
                        check22.ROWNUM = i;
                        check22.TAXCODE = items.LETTER;
                        check22._TAXPRC = items.LETTER_PRC;

                        // VAT is taken from the cost after excise. Continuing the example, (105 −
                        // 5) × 20 / 120 = 16.666…, which rounds to 16.67.
                        check22._TAXSUM = Math.Round((items._COST - cHECKEXCISE._EXCISESUM) * (check22._TAXPRC / (100 + check22._TAXPRC)), 2, MidpointRounding.AwayFromZero);
                        cHECKTAXAll[i - 1] = check22;

                        i++;
                    }                   
                }

                cHECKTOTAL = new Checktotal
                {
                    _TOTALSUM = totalCost
                };

                if (docSubType == (int)POSCheckDocSubType.FiscalCheck || docSubType == (int)POSCheckDocSubType.ExpenseCheck)
                {
                    // Payments exist only for sale and expense subtypes, and checkPayDict must be
                    // non-null here. Rows are numbered from 1 in dictionary order.
                    CHECKPAY[] cHECKPAY = new CHECKPAY[checkPayDict.Count];
                    int i = 0;
                    foreach (var payItem in checkPayDict)
                    {
                        cHECKPAY[i] = new CHECKPAY
                        {
                            ROWNUM = i + 1,
                            PAYMENTFORM = payItem.Key,
                            _SUM = payItem.Value
                        };

                        i++;
                    }

                    check = new CHECK
                    {
                        CHECKHEAD = cHECKHEAD,
                        CHECKTOTAL = cHECKTOTAL,
                        CHECKPAY = cHECKPAY,
                        CHECKTAX = cHECKTAXAll,
                        CHECKEXCISE = cHECKEXCISEAll,
                        CHECKBODY = CHECBODY
                    };
                }
                else if (docSubType == (int)POSCheckDocSubType.ServiceIntroduction || docSubType == (int)POSCheckDocSubType.ServiceIssuance)
                {
                    // Service cash documents keep only the header and the total, which is the
                    // summed _COST of the rows passed in.
                    check = new CHECK
                    {
                        CHECKHEAD = cHECKHEAD,
                        CHECKTOTAL = cHECKTOTAL
                    };
                }
            }
            else
            {
                // Shift open and close documents have a header only. A FiscalCheck whose subtype
                // is none of the four handled above returns the empty CHECK created earlier, with
                // no header.
                check = new CHECK
                {
                    CHECKHEAD = cHECKHEAD
                };
            }

            return check;
        }

        /// <summary>
        /// Wraps a status and an optional response in a POSTerminalResponseObjects. The message is
        /// always the generic Errors.Err text.
        /// </summary>
        private POSTerminalResponseObjects GetResponseObj(string msg, HttpStatusCode httpStatusCode, object response = null)
        {
            return new POSTerminalResponseObjects()
            {
                Message = Errors.Err,
                StatusCode = httpStatusCode,
                Response = response
            };
        }


        #endregion

        #region Convert

        /// <summary>
        /// Fills an HTML receipt template from a CHECK by replacing fixed tokens. These are the
        /// header fields, an item table, payment rows, a total, VAT and excise summaries, and a
        /// document-type heading. Every value from the check passes through HtmlText for HTML
        /// encoding. Tax and excise rows are matched to body rows by index and summed per label for
        /// the summary.
        /// </summary>
        public static string GetHtmlCheck(CHECK check, string strHtml)
        {
            strHtml = strHtml.Replace("#TIME#", check.CHECKHEAD.dtCreate.ToString("dd.MM.yyyy HH:mm:ss"));
            strHtml = strHtml.Replace("#NAMEFOP#", HtmlText(check.CHECKHEAD.ORGNAME));
            strHtml = strHtml.Replace("#NAMESHOP#", HtmlText(check.CHECKHEAD.POINTNAME));
            strHtml = strHtml.Replace("#ADDRESS#", HtmlText(check.CHECKHEAD.POINTADDR));
            strHtml = strHtml.Replace("#IPN#", "ЄДРПОУ/ДРФО: " + HtmlText(check.CHECKHEAD.TIN));
            // The fiscal-number marker sits inside an HTML comment in the template, so it stays
            // invisible if it is never replaced.
            strHtml = strHtml.Replace("<!--#FN#-->", "<p align='CENTER' style='margin-bottom: 0cm'>" + Language.POSTerminal.Menu.FiscalNumber + HtmlText(check.CHECKHEAD.ORDERTAXNUM) + "</p>");

            Dictionary<string, double> exceciceItems = new Dictionary<string, double>();
            Dictionary<string, double> taxItems = new Dictionary<string, double>();

            string content = "";
            // Checks with body rows produce item lines. Checks without rows (the service cash
            // documents) take the else branch.
            if (check.CHECKBODY != null)
            {
                int j = 0;
                foreach (var item in check.CHECKBODY)
                {
                    string taxCode = "", excCode = "";
                    // Tax and excise entries are paired with the j-th body row. Lengths and nulls
                    // are checked because a stored check may lack these arrays or have fewer
                    // entries.
                    if (check.CHECKTAX != null && check.CHECKTAX.Length > j && check.CHECKTAX[j] != null)
                    {
                        // The label uses the display property TAXPRC. Equal labels are summed, so
                        // two rows at "ПДВ A = 20%:" with 10 and 6 give one line of 16.00.
                        string s = "ПДВ " + check.CHECKTAX[j].TAXCODE + " = " + check.CHECKTAX[j].TAXPRC + "%:";
                        if (!taxItems.ContainsKey(s))
                        {
                            taxItems.Add(s, check.CHECKTAX[j]._TAXSUM);
                        }
                        else
                        {
                            taxItems[s] += check.CHECKTAX[j]._TAXSUM;
                        }

                        taxCode = check.CHECKTAX[j].TAXCODE;
                    }
                    if (check.CHECKEXCISE != null && check.CHECKEXCISE.Length > j && check.CHECKEXCISE[j] != null)
                    {
                        string s = "Акциз " + check.CHECKEXCISE[j].EXCISECODE + " = " + check.CHECKEXCISE[j].EXCISEPRC + "%:";
                        if (!exceciceItems.ContainsKey(s))
                        {
                            exceciceItems.Add(s, check.CHECKEXCISE[j]._EXCISESUM);
                        }
                        else
                        {
                            exceciceItems[s] += check.CHECKEXCISE[j]._EXCISESUM;
                        }

                        excCode = check.CHECKEXCISE[j].EXCISECODE;
                    }

                    // The product code line is added only when the row has a UKTZED value.
                    if (!String.IsNullOrEmpty(item.UKTZED))
                    {
                        content +=
                        @"<TR VALIGN=TOP>
                                <TD colspan=2 STYLE=""border: none; padding: 0cm"">
                                    <P LANG = ""uk-UA"" ALIGN = LEFT>код УКТЗЕД:&nbsp;&nbsp;&nbsp;" + HtmlText(item.UKTZED) + "</P ></TD></TR>";
                    }

                    content +=
                    @"<TR VALIGN=TOP>
                            <TD colspan=2 STYLE=""border: none; padding: 0cm"">
                                <P LANG = ""uk-UA"" ALIGN = LEFT>Арт:&nbsp;&nbsp;&nbsp;" + HtmlText(item.CODE) + "</P ></TD></TR>";


                    content +=
                        @"<TR VALIGN=TOP>
                            <TD WIDTH=70% STYLE=""border: none; padding: 0cm"">
                                <P LANG = ""uk-UA"" ALIGN = LEFT>" + HtmlText(item.NAME) + ".&nbsp;&nbsp;&nbsp;" + HtmlText(item.AMOUNT) + " " + HtmlText(item.UNITNAME) + "&nbsp;&nbsp;&nbsp;Х&nbsp;&nbsp;&nbsp;" + HtmlText(item.PRICE) + "</P ></TD>";
                    // The cost cell shows the row's COST text and, when present, a space followed
                    // by the tax and excise codes run together.
                    content +=
                        @"<TD WIDTH=30% valign=""center"" STYLE=""vertical-align: bottom; border: none; padding: 0cm"">
                                <P LANG=""uk-UA"" ALIGN=RIGHT>" + HtmlText(item.COST) + (!String.IsNullOrEmpty(taxCode) || !String.IsNullOrEmpty(excCode) ? " " : "") + HtmlText(taxCode) + HtmlText(excCode) + "</P> </TD></TR>";

                    content += "<TR VALIGN=TOP><TD colspan=2><div style='border-top: 1px solid #ccc;'></div></TD></TR>";
                    j++;
                }

                if (check.CHECKPAY != null && check.CHECKPAY.Length > 0)
                {
                    string paymentHTML = "";
                    paymentHTML +=
                        $@"<TABLE WIDTH=100% CELLPADDING=2 CELLSPACING=2>
                                            <COL WIDTH=128*>
                                            <COL WIDTH=128*>";
                    paymentHTML += "<TR VALIGN=TOP><TD colspan=2><div style='border-top: 1px solid #ccc;'></div></TD></TR>";

                    foreach (CHECKPAY item in check.CHECKPAY)
                    {
                        // Only positive payment sums are listed, formatted with two decimals in
                        // invariant culture, so 150 appears as "150.00".
                        if (item._SUM > 0.0)
                        {
                            paymentHTML +=
                                @"<TR VALIGN=TOP>
                                <TD STYLE=""border: none; padding: 0cm"">
                                <P LANG = ""uk-UA"" ALIGN = LEFT>" + HtmlText(item.PAYMENTFORM) + "</P ></TD>";

                            paymentHTML +=
                                @"<TD STYLE=""border: none; padding: 0cm"">
                                <P LANG=""uk-UA"" ALIGN=RIGHT>" + item._SUM.ToString("F2", CultureInfo.InvariantCulture) + "</P> </TD></TR>";
                        }
                    }

                    paymentHTML += "</TABLE>";

                    // The payment table replaces the commented "<!--#TYPEPAY#-->" marker. If
                    // CHECKPAY is empty, the marker stays in the output as an HTML comment.
                    strHtml = strHtml.Replace("<!--#TYPEPAY#-->", paymentHTML);
                }
            }
            else
            {
                // With no body rows, the check is shown as a single service line with its total.
                // Introduction and issuance are told apart by DOCSUBTYPE.
                if (check.CHECKHEAD.DOCSUBTYPE == (int)POSCheckDocSubType.ServiceIntroduction)
                {
                    content +=
                        @"<TR VALIGN=TOP>
                            <TD WIDTH=70% STYLE=""border: none; padding: 0cm"">
                                <P LANG = ""uk-UA"" ALIGN = LEFT>Службове внесення";
                    content +=
                            @"</P >
                            </TD>
                            <TD WIDTH=30% STYLE=""border: none; padding: 0cm"">
                                <P LANG=""uk-UA"" ALIGN=RIGHT>" + HtmlText(check.CHECKTOTAL.TOTALSUM) + "</P> </TD></TR>";
                }
                else if (check.CHECKHEAD.DOCSUBTYPE == (int)POSCheckDocSubType.ServiceIssuance) //Видача
                {
                    content +=
                        @"<TR VALIGN=TOP>
                            <TD WIDTH=70% STYLE=""border: none; padding: 0cm"">
                                <P LANG = ""uk-UA"" ALIGN = LEFT>Службова видача";
                    content +=
                            @"</P >
                            </TD>
                            <TD WIDTH=30% STYLE=""border: none; padding: 0cm"">
                                <P LANG=""uk-UA"" ALIGN=RIGHT>" + HtmlText(check.CHECKTOTAL.TOTALSUM) + "</P> </TD></TR>";
                }

                content += "<TR VALIGN=TOP><TD colspan=2><div style='border-top: 1px solid #ccc;'></div></TD></TR>";

                // Only the bare "#TYPEPAY#" token is replaced here. Inside a "<!--#TYPEPAY#-->"
                // marker this leaves an empty HTML comment.
                strHtml = strHtml.Replace("#TYPEPAY#", "");
            }

            strHtml = strHtml.Replace("#ITEMS#", content);
            strHtml = strHtml.Replace("#SUMMA#", HtmlText(check.CHECKTOTAL.TOTALSUM));

            // content is reused to build the tax summary after the item table has been placed.
            content = "";
            int i2 = 0;
            foreach (KeyValuePair<string, double> item in taxItems)
            {
                // Only labels with a positive sum produce a summary row, so zero-rate VAT and
                // excise lines are left out.
                if (item.Value > 0)
                {
                    content +=
                        @"<TR VALIGN=TOP>
                            <TD STYLE=""border: none; padding: 0cm"">
                                <P LANG = ""uk-UA"" ALIGN = LEFT>" + HtmlText(item.Key) + "</b></P ></TD>";

                    content +=
                        @"<TD STYLE=""border: none; padding: 0cm"">
                                <P LANG=""uk-UA"" ALIGN=RIGHT>" + item.Value.ToString("F2", CultureInfo.InvariantCulture) + "</P> </TD></TR>";
                }

                i2++;
            }

            int i3 = 0;
            foreach (KeyValuePair<string, double> item in exceciceItems)
            {
                if (item.Value > 0)
                {
                    content +=
                        @"<TR VALIGN=TOP>
                            <TD STYLE=""border: none; padding: 0cm"">
                                <P LANG = ""uk-UA"" ALIGN = LEFT>" + HtmlText(item.Key) + "</P ></TD>";

                    content +=
                        @"<TD STYLE=""border: none; padding: 0cm"">
                                <P LANG=""uk-UA"" ALIGN=RIGHT>" + item.Value.ToString("F2", CultureInfo.InvariantCulture) + "</P> </TD></TR>";
                }
                i3++;
            }

            strHtml = strHtml.Replace("<!--#TAX#-->", content);

            string stype = "";
            // A heading is added only for sale and expense checks. Other documents get an empty
            // string in place of the marker.
            if (check.CHECKHEAD.DOCSUBTYPE == (int)POSCheckDocSubType.FiscalCheck)
            {
                stype = @"<p align=""center""><b>ФІСКАЛЬНИЙ ЧЕК</b></p>";
            }
            else if (check.CHECKHEAD.DOCSUBTYPE == (int)POSCheckDocSubType.ExpenseCheck)
            {
                stype = @"<p align=""center""><b>ВИДАТКОВИЙ ЧЕК</b></p>";
            }
            strHtml = strHtml.Replace("<!--#DOCTYPE#-->", stype);

            return strHtml;
        }

        /// <summary>
        /// A null value stays null, which the string concatenation and Replace calls above treat as
        /// empty text. Anything else is converted with ToString and HTML-encoded.
        /// </summary>
        private static string HtmlText(object value)
        {
            return value == null ? null : WebUtility.HtmlEncode(value.ToString());
        }

        #endregion
    }
}
