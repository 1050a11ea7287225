/*
 * Runs one shift through POSTerminalService against a FiscalService on a free loopback port: tax
 * objects, the register's next local number, a shift opening and a sale, then that sale fetched
 * back by its fiscal number. Call turns the client's callbacks into blocking waits. The later
 * calls work on the static TaxObjectItem and CashRegisterItem picked from the first answer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Core;
using FiscalServer;
using Logic.POSTerminal;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The client's own POSTerminalService against the fiscal server stand-in on a free loopback
    /// port, signing with the cashier's test key.
    /// </summary>
    [Collection("Core")]
    public class FiscalServerTests
    {
        /// <summary>
        /// One tax object with one register, 4000012345, and one cashier TIN; the test asserts
        /// exactly one of each.
        /// </summary>
        private const string Seed = @"{""taxobjects"":[{""guid"":""g1"",""name"":""Магазин"",""address"":""м. Київ"",""tin"":1234567890,
            ""cashregisters"":[{""numfiscal"":4000012345,""numlocal"":1,""cashiers"":[""1234567890""]}]}]}";

        private static POSTerminalResponseObjects Call(Action<LoadDataDelegate> call)
        {
            // TrySetResult keeps the first answer and ignores any later callback; Wait fails the
            // test after two minutes instead of hanging.
            TaskCompletionSource<POSTerminalResponseObjects> done = new TaskCompletionSource<POSTerminalResponseObjects>();
            call(r => done.TrySetResult(r));
            Assert.True(done.Task.Wait(TimeSpan.FromMinutes(2)));
            return done.Task.Result;
        }

        private static string Xml(CHECK check)
        {
            StringWriter writer = new StringWriter();
            // XmlSerializer output lets two CHECK objects be compared by their full content rather
            // than by reference.
            new XmlSerializer(typeof(CHECK)).Serialize(writer, check);
            return writer.ToString();
        }

        [Fact]
        public void ShiftSaleAndCheckLookupGoThroughTheServer()
        {
            string data = Path.Combine(Path.GetTempPath(), "fiscal-data-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "seed.json"), Seed);
            // Port 0 makes the OS choose a free port; the listener is stopped so the server can
            // bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            using (FiscalService server = new FiscalService(port, data, FiscalTestKeys.Keys, FiscalTestKeys.Password))
            {
                server.Start();
                Config.Values.Add("FiscalServerURL", "", true, true, true);
                Config.Values["FiscalServerURL"] = "http://127.0.0.1:" + port + "/er/";
                FiscalTestKeys.InitCrypto();
                Assert.Equal(CryptoIO.KeyItem.CheckResult.OK, Crypto.KeyChek(FiscalTestKeys.Password));
                POSTerminalService client = POSTerminalService.Instance();

                ResponseObjects objects = (ResponseObjects)Call(r => client.GetAvailableObjects(r)).Response;
                POSTerminalService.TaxObjectItem = Assert.Single(objects.TaxObjects);
                Assert.Equal("Магазин", POSTerminalService.TaxObjectItem.Name);
                POSTerminalService.CashRegisterItem = Assert.Single(POSTerminalService.TaxObjectItem.CashRegisters);
                // The shift opening takes this number, so the server expects next + 1 for the
                // first check. With next = 1, a check sent as 3 gets Conflict and "очікується 2",
                // and the check sent as 2 is accepted.
                long next = ((RequestStatusPPO)Call(r => client.GetRequestStatusPPO(r, 4000012345)).Response).NextLocalNum;

                Assert.Equal(HttpStatusCode.OK, Call(r => client.OpenShift(r, next)).StatusCode);
                List<ROW> rows = new List<ROW> { new ROW { CODE = "4820000000001", NAME = "Хліб", UNITCODE = "2009", UNITNAME = "шт",
                    _AMOUNT = 2, _PRICE = 12.5, _COST = 25, LETTER = "А", LETTER_PRC = 20, LETTEREXCISE = "" } };
                Dictionary<string, double> pay = new Dictionary<string, double> { { "ГОТІВКА", 25 }, { "КАРТКА", 0 } };

                POSTerminalResponseObjects skipped = Call(r => client.SendFiscalCheck(r, next + 2, rows, pay));
                Assert.Equal(HttpStatusCode.Conflict, skipped.StatusCode);
                Assert.Contains("очікується " + (next + 1), skipped.Message);
                POSTerminalResponseObjects reopen = Call(r => client.OpenShift(r, next + 1));
                // The refused second opening does not use up next + 1, because the sale below
                // still succeeds with that number.
                Assert.Equal(POSCheckErrorCode.ShiftAlreadyOpened, ((TICKET)reopen.Response)._ERRORCODE);

                POSTerminalResponseObjects sold = Call(r => client.SendFiscalCheck(r, next + 1, rows, pay));
                Assert.Equal(HttpStatusCode.OK, sold.StatusCode);
                // RequestDocument is the CHECK the client sent, and the client has written the
                // server's fiscal number into its head.
                CHECK check = (CHECK)sold.RequestDocument;
                long fiscalNum = long.Parse(((TICKET)sold.Response).ORDERTAXNUM);
                Assert.Equal(fiscalNum.ToString(), check.CHECKHEAD.ORDERTAXNUM);

                POSTerminalResponseObjects fetched = Call(r => client.GetCheckRequest(r, fiscalNum));
                Assert.Equal(Xml(check), Xml((CHECK)fetched.Response));
                Assert.Single(fetched.CertList);
            }
            // Runs after the using block, so the server is disposed before its data folder is
            // deleted.
            Directory.Delete(data, true);
        }
    }
}
