// Stand-in for the fiscal server the app talks to (POSTerminalService.SiteUrlCmd / SiteUrlDoc):
// /er/cmd answers the JSON commands, /er/doc registers the signed CHECK and ZFORM documents.
// It listens on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;
using CSPLibNET2;
using Logic.POSTerminal;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FiscalServer
{
    /// <summary>
    /// An error answered as Ukrainian plain text with its HTTP status.
    /// </summary>
    public class FiscalException : Exception
    {
        public int Status { get; private set; }

        public FiscalException(int status, string message) : base(message)
        {
            Status = status;
        }
    }

    public class FiscalService : IDisposable
    {
        public static readonly Encoding Encoding1251;

        static FiscalService()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Encoding1251 = Encoding.GetEncoding("windows-1251");
        }

        private readonly POSTerminalService xmlTools = new POSTerminalService();
        private readonly HttpListener listener = new HttpListener();
        private readonly FiscalState state;
        private readonly byte[] caCert;
        private readonly byte[] serverCert;
        private readonly byte[] serverKey;
        private readonly byte[] password;
        private Thread thread;

        /// <summary>
        /// keysFolder is the folder the key tool wrote: server/server.zs2, server/server.cer and
        /// server/ca.cer are used.
        /// </summary>
        public FiscalService(int port, string dataFolder, string keysFolder, string keyPassword)
        {
            state = new FiscalState(dataFolder);
            caCert = File.ReadAllBytes(Path.Combine(keysFolder, "server", "ca.cer"));
            serverCert = File.ReadAllBytes(Path.Combine(keysFolder, "server", "server.cer"));
            serverKey = TestKeys.ReadContainer(Path.Combine(keysFolder, "server", "server.zs2"));
            password = Encoding.UTF8.GetBytes(keyPassword);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/er/");
        }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Listen) { IsBackground = true };
            thread.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        // One request at a time: the state needs no locking.
        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // Requests are handled one after another on this single thread, so a slow request
                // holds up every other caller, unlike the public fiscal server, which serves many
                // registers at once.
                Handle(context);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            int status = 200;
            string contentType = "application/octet-stream";
            byte[] answer;
            try
            {
                byte[] body;
                using (MemoryStream ms = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(ms);
                    body = ms.ToArray();
                }
                string path = context.Request.Url.AbsolutePath.TrimEnd('/');
                if (context.Request.HttpMethod != "POST")
                    throw new FiscalException(405, "Підтримується лише метод POST");
                if (body.Length == 0)
                    throw new FiscalException(400, "Порожній запит");
                if (path == "/er/cmd")
                    answer = Command(body, out contentType);
                else if (path == "/er/doc")
                    answer = Document(body);
                else
                    throw new FiscalException(404, "Невідома адреса: " + path);
                if (answer == null)
                {
                    status = 204;
                    answer = new byte[0];
                }
            }
            catch (FiscalException e)
            {
                status = e.Status;
                contentType = "text/plain; charset=utf-8";
                answer = Encoding.UTF8.GetBytes(e.Message);
            }
            catch (Exception e)
            {
                status = 500;
                contentType = "text/plain; charset=utf-8";
                answer = Encoding.UTF8.GetBytes("Помилка фіскального сервера: " + e.Message);
            }
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + context.Request.Url.AbsolutePath + " " + status);
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = answer.Length;
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        #region Signatures

        /// <summary>
        /// Content of a CMS SignedData (cp1251 text) whose signature verifies under the signer
        /// certificate it carries, that certificate being issued by the stand-in CA and valid today.
        /// </summary>
        private string Unwrap(byte[] body, out Signer signer)
        {
            if (body[0] != 0x30)
                throw new FiscalException(400, "Запит не є підписаним документом (CMS)");
            byte[] cert;
            byte[] content;
            try
            {
                cert = CSP.getSignedDataCertificate(body, 0);
                content = CSP.getSignedDataContent(body);
            }
            catch (Exception)
            {
                throw new FiscalException(400, "Не вдалося розібрати підписаний документ");
            }
            if (cert == null || content == null)
                throw new FiscalException(403, "У підписаному документі немає сертифіката підписувача");
            bool valid;
            try
            {
                valid = CSP.verifyData(body, cert) && CSP.checkSignatureCertificate(cert, caCert);
            }
            catch (Exception)
            {
                valid = false;
            }
            if (!valid)
                throw new FiscalException(403, "Підпис документа недійсний або сертифікат видано невідомим ЦСК");
            UACertificateInfo ci = CSP.getCertificateInfo(cert);
            DateTime now = DateTime.UtcNow;
            if (CertTime(ci.dtBeg) > now || CertTime(ci.dtEnd) < now)
                throw new FiscalException(403, "Сертифікат підписувача не чинний");
            signer = new Signer
            {
                Name = ci.subject.Name == "$$$NameOrg$$$" ? ci.subject.OrganizationName : ci.subject.Name,
                Drfo = ci.subject.DRFO,
                Edrpou = ci.subject.EDRPOU,
                IssuerId = ci.issuerID,
                Serial = ci.serialNumber,
                KeyId = ci.subjectKeyIdentifier
            };
            return Encoding1251.GetString(content);
        }

        // yyMMddHHmmss, as KeyItem reads the certificate dates
        private static DateTime CertTime(string value)
        {
            return DateTime.ParseExact(value.Substring(0, 12), "yyMMddHHmmss", null);
        }

        private byte[] Sign(string xml)
        {
            return CSP.signData(Encoding1251.GetBytes(xml), serverKey, password, serverCert);
        }

        #endregion

        #region /er/cmd

        private byte[] Command(byte[] body, out string contentType)
        {
            contentType = "application/json; charset=utf-8";
            Signer signer = null;
            string json = body[0] == (byte)'{' ? Encoding1251.GetString(body) : Unwrap(body, out signer);
            JObject call;
            try
            {
                call = JObject.Parse(json);
            }
            catch (Exception)
            {
                throw new FiscalException(400, "Невірний формат команди");
            }
            string command = (string)call["Command"];
            long numFiscal = (long?)call["NumFiscal"] ?? 0;
            if (signer == null && command != "Check")
                throw new FiscalException(403, "Команду " + command + " потрібно підписати");
            object reply;
            switch (command)
            {
                case "Objects":
                    reply = Objects(signer);
                    break;
                case "CashRegisterState":
                    reply = CashRegisterState(signer, numFiscal);
                    break;
                case "Check":
                    contentType = "application/octet-stream";
                    DocumentState check = state.State.Documents.FirstOrDefault(d => d.FiscalNum == numFiscal && d.DocType == "Check" && d.CheckType == 0);
                    return check == null ? null : Sign(state.ReadXml(check.FiscalNum));
                case "ZForm":
                    contentType = "application/octet-stream";
                    DocumentState z = state.State.Documents.FirstOrDefault(d => d.FiscalNum == numFiscal && d.DocType == "ZForm")
                        ?? state.State.Documents.LastOrDefault(d => d.NumFiscal == numFiscal && d.DocType == "ZForm");
                    return z == null || !Allowed(signer, z.NumFiscal) ? null : Sign(state.ReadXml(z.FiscalNum));
                case "Shifts":
                    reply = Shifts(signer, numFiscal, (DateTime)call["From"], (DateTime)call["To"]);
                    break;
                case "Documents":
                    reply = Documents(signer, (long?)call["ShiftId"] ?? 0);
                    break;
                default:
                    throw new FiscalException(400, "Невідома команда: " + command);
            }
            return reply == null ? null : Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
        }

        private bool Allowed(Signer signer, long numFiscal)
        {
            SeedRegister register;
            SeedObject obj = state.FindObject(numFiscal, out register);
            return obj != null && FiscalState.Allowed(signer, obj, register);
        }

        private ResponseObjects Objects(Signer signer)
        {
            List<TaxObjectItem> objects = new List<TaxObjectItem>();
            foreach (SeedObject obj in state.Seed.TaxObjects)
            {
                CashRegisterItem[] registers = obj.CashRegisters.Where(r => FiscalState.Allowed(signer, obj, r))
                    .Select(r => new CashRegisterItem { NumFiscal = r.NumFiscal, NumLocal = r.NumLocal }).ToArray();
                if (registers.Length > 0)
                    objects.Add(new TaxObjectItem { Address = obj.Address, Guid = obj.Guid, Name = obj.Name, Tin = obj.Tin, CashRegisters = registers });
            }
            return objects.Count == 0 ? null : new ResponseObjects { TaxObjects = objects.ToArray() };
        }

        private RequestStatusPPO CashRegisterState(Signer signer, long numFiscal)
        {
            if (!Allowed(signer, numFiscal))
                return null;
            RegisterState reg = state.Register(numFiscal);
            ShiftState shift = state.State.Shifts.FirstOrDefault(s => s.ShiftId == reg.ShiftId);
            Signer opener = reg.ShiftOpen ? shift.Opener : new Signer();
            return new RequestStatusPPO
            {
                State = reg.ShiftOpen,
                ShiftId = reg.ShiftId,
                Name = opener.Name,
                IssuerId = opener.IssuerId,
                Serial = opener.Serial,
                NextLocalNum = reg.NextLocalNum
            };
        }

        private ShiftsResponse Shifts(Signer signer, long numFiscal, DateTime from, DateTime to)
        {
            if (!Allowed(signer, numFiscal))
                return null;
            Shift[] shifts = state.State.Shifts
                .Where(s => s.NumFiscal == numFiscal && s.Opened >= from && (to == default(DateTime) || s.Opened <= to))
                .Select(s => new Shift
                {
                    ShiftId = s.ShiftId,
                    Opened = s.Opened,
                    OpenName = s.Opener.Name,
                    OpenIssuerId = s.Opener.IssuerId,
                    OpenSerial = s.Opener.Serial,
                    Closed = s.Closed,
                    CloseName = s.Closer?.Name,
                    CloseIssuerId = s.Closer?.IssuerId,
                    CloseSerial = s.Closer?.Serial
                }).ToArray();
            return shifts.Length == 0 ? null : new ShiftsResponse { Shifts = shifts };
        }

        private DocumentsShiftResponse Documents(Signer signer, long shiftId)
        {
            ShiftState shift = state.State.Shifts.FirstOrDefault(s => s.ShiftId == shiftId);
            if (shift == null || !Allowed(signer, shift.NumFiscal))
                return null;
            DocumentShift[] docs = state.State.Documents.Where(d => d.ShiftId == shiftId)
                .Select(d => new DocumentShift
                {
                    ShiftId = d.ShiftId,
                    NumFiscal = d.FiscalNum,
                    DocType = d.DocType,
                    CheckDocType = d.DocType != "Check" ? null
                        : d.CheckType == 0 ? ((POSCheckDocSubType)d.CheckSubType).ToString() : ((POSCheckDoctype)d.CheckType).ToString()
                }).ToArray();
            return new DocumentsShiftResponse { Documents = docs };
        }

        #endregion

        #region /er/doc

        private byte[] Document(byte[] body)
        {
            Signer signer;
            string xml = Unwrap(body, out signer);
            XDocument doc;
            CHECK check = null;
            ZFORM zform = null;
            try
            {
                doc = XDocument.Parse(xml);
                if (doc.Root.Name.LocalName == "CHECK")
                    check = (CHECK)new XmlSerializer(typeof(CHECK)).Deserialize(new StringReader(xml));
                else if (doc.Root.Name.LocalName == "ZFORM")
                    zform = (ZFORM)new XmlSerializer(typeof(ZFORM)).Deserialize(new StringReader(xml));
            }
            catch (Exception)
            {
                throw new FiscalException(400, "Документ не є коректним XML");
            }
            if (check?.CHECKHEAD == null && zform?.ZFORMHEAD == null)
                throw new FiscalException(400, "Невідомий документ: очікується CHECK або ZFORM");
            // -1: the Z report
            int docType = check != null ? check.CHECKHEAD.DOCTYPE : -1;
            if (docType > (int)POSCheckDoctype.CloseShift || docType < -1)
                throw new FiscalException(400, "Невідомий тип документа: " + docType);
            string registerNum = check != null ? check.CHECKHEAD.CASHREGISTERNUM : zform.ZFORMHEAD.CASHREGISTERNUM;
            string tinText = check != null ? check.CHECKHEAD.TIN : zform.ZFORMHEAD.TIN;
            long orderNum = check != null ? check.CHECKHEAD.ORDERNUM : zform.ZFORMHEAD.ORDERNUM;
            string uid = check != null ? check.CHECKHEAD.UID : zform.ZFORMHEAD.UID;

            long numFiscal;
            long tin;
            long.TryParse(registerNum, out numFiscal);
            SeedRegister register;
            SeedObject obj = state.FindObject(numFiscal, out register);
            RegisterState reg = obj == null ? null : state.Register(numFiscal);
            ShiftState shift = reg != null && reg.ShiftOpen ? state.State.Shifts.First(s => s.ShiftId == reg.ShiftId) : null;

            POSCheckErrorCode code = POSCheckErrorCode.OK;
            string text = null;
            if (obj == null)
            {
                code = POSCheckErrorCode.CashRegisterAbsent;
                text = "ПРРО з фіскальним номером " + registerNum + " не зареєстровано";
            }
            else if (!FiscalState.Allowed(signer, obj, register))
            {
                code = POSCheckErrorCode.OperatorAccessToCashRegisterNotGranted;
                text = "Касиру " + signer.Name + " не надано доступ до ПРРО " + numFiscal;
            }
            else if (shift != null && (shift.Opener.Name != signer.Name || shift.Opener.Drfo != signer.Drfo || shift.Opener.Edrpou != signer.Edrpou))
            {
                code = POSCheckErrorCode.OperatorAccessToCashRegisterNotGranted;
                text = "Зміну на ПРРО " + numFiscal + " відкрив інший касир: " + shift.Opener.Name;
            }
            else if (!long.TryParse(tinText, out tin) || tin != obj.Tin)
            {
                code = POSCheckErrorCode.InvalidTin;
                text = "Податковий номер " + tinText + " не відповідає ПРРО " + numFiscal;
            }
            else if (orderNum != reg.NextLocalNum)
            {
                code = POSCheckErrorCode.CheckLocalNumberInvalid;
                text = "Невірний локальний номер документа " + orderNum + ", очікується " + reg.NextLocalNum;
            }
            else if (docType == (int)POSCheckDoctype.OpenShift && reg.ShiftOpen)
            {
                code = POSCheckErrorCode.ShiftAlreadyOpened;
                text = "Зміну вже відкрито";
            }
            else if (docType != (int)POSCheckDoctype.OpenShift && !reg.ShiftOpen)
            {
                code = POSCheckErrorCode.ShiftNotOpened;
                text = "Зміну не відкрито";
            }
            else if (docType == (int)POSCheckDoctype.CloseShift && reg.LastDocKind != "ZForm")
            {
                code = POSCheckErrorCode.LastDocumentMustBeZForm;
                text = "Останнім документом зміни має бути Z-звіт";
            }

            DateTime now = DateTime.Now;
            TICKET ticket = new TICKET
            {
                VER = "1",
                UID = uid,
                ORDERDATE = now.ToString("ddMMyyyy"),
                ORDERTIME = now.ToString("HHmmss"),
                ORDERNUM = orderNum.ToString(),
                _ERRORCODE = code,
                ERRORTEXT = text
            };
            if (code != POSCheckErrorCode.OK)
                return Sign(xmlTools.SerializeXML<TICKET>(ticket));

            long fiscalNum = state.State.NextFiscalNum++;
            ticket.ORDERTAXNUM = fiscalNum.ToString();
            reg.NextLocalNum = orderNum + 1;
            if (docType == (int)POSCheckDoctype.OpenShift)
            {
                shift = new ShiftState { ShiftId = state.State.NextShiftId++, NumFiscal = numFiscal, Opened = now, Opener = signer };
                state.State.Shifts.Add(shift);
                reg.ShiftOpen = true;
                reg.ShiftId = shift.ShiftId;
            }
            else if (docType == (int)POSCheckDoctype.CloseShift)
            {
                shift.Closed = now;
                shift.Closer = signer;
                reg.ShiftOpen = false;
            }
            shift.Totals.LastOrderNum = orderNum;
            if (check != null && docType == (int)POSCheckDoctype.FiscalCheck)
                AddTotals(shift.Totals, check);
            if (zform != null)
                Console.WriteLine("Z-звіт ПРРО " + numFiscal + ", зміна " + shift.ShiftId + ": сервер: продажі " + shift.Totals.SaleSum.ToString("F2")
                    + ", повернення " + shift.Totals.ReturnSum.ToString("F2") + ", внесення " + shift.Totals.ServiceInput.ToString("F2")
                    + ", видача " + shift.Totals.ServiceOutput.ToString("F2") + "; каса: продажі " + zform.ZFORMPAY?.SUMREAL
                    + ", повернення " + zform.ZFORMPAY?.SUMRET + ", внесення " + zform.ZFORMBODY?.SERVICEINPUT + ", видача " + zform.ZFORMBODY?.SERVICEOUTPUT);
            reg.LastDocKind = zform != null ? "ZForm" : ((POSCheckDoctype)docType).ToString();

            // the stored document carries its fiscal number after ORDERNUM
            doc.Root.Elements().First().Element("ORDERNUM").AddAfterSelf(new XElement("ORDERTAXNUM", ticket.ORDERTAXNUM));
            string stored = xmlTools.GetXmlFromXdocument(doc);
            byte[] answer = Sign(xmlTools.SerializeXML<TICKET>(ticket));
            state.SaveDocument(new DocumentState
            {
                FiscalNum = fiscalNum,
                NumFiscal = numFiscal,
                ShiftId = shift.ShiftId,
                DocType = zform != null ? POSDocDoctype.ZForm.ToString() : POSDocDoctype.Check.ToString(),
                CheckType = Math.Max(docType, 0),
                CheckSubType = check != null ? check.CHECKHEAD.DOCSUBTYPE : 0,
                Uid = uid,
                OrderNum = orderNum,
                Received = now,
                Signer = signer
            }, body, stored, answer);
            return answer;
        }

        /// <summary>
        /// Sales, returns, cash in and out of the shift; a receipt whose rows or payments do not
        /// add up to its total is accepted with a warning (the register cannot repair it).
        /// </summary>
        private static void AddTotals(ShiftTotals totals, CHECK check)
        {
            double total = check.CHECKTOTAL == null ? 0 : check.CHECKTOTAL._TOTALSUM;
            switch ((POSCheckDocSubType)check.CHECKHEAD.DOCSUBTYPE)
            {
                case POSCheckDocSubType.FiscalCheck:
                    totals.SaleCount++;
                    totals.SaleSum += total;
                    foreach (CHECKPAY pay in check.CHECKPAY ?? new CHECKPAY[0])
                        totals.Payments[pay.PAYMENTFORM ?? ""] = (totals.Payments.TryGetValue(pay.PAYMENTFORM ?? "", out double sum) ? sum : 0) + pay._SUM;
                    break;
                case POSCheckDocSubType.ExpenseCheck:
                    totals.ReturnCount++;
                    totals.ReturnSum += total;
                    break;
                case POSCheckDocSubType.ServiceIntroduction:
                    totals.ServiceInput += total;
                    break;
                case POSCheckDocSubType.ServiceIssuance:
                    totals.ServiceOutput += total;
                    break;
            }
            ROW[] rows = check.CHECKBODY ?? new ROW[0];
            if (check.CHECKPAY != null && (Math.Abs(rows.Sum(r => r._COST) - total) > 0.01 * rows.Length + 0.005
                || Math.Abs(check.CHECKPAY.Sum(p => p._SUM) - total) > 0.015))
                Console.WriteLine("Увага: суми рядків або оплат чека " + check.CHECKHEAD.UID + " не збігаються з сумою " + total.ToString("F2"));
        }

        #endregion
    }
}
