/*
 * Builds fiscal documents with POSTerminalService directly, with no server. It covers a sale's
 * sums and taxes, a Z report built from the check history, a save to a local store and load back,
 * and an XML round trip. The service reads its tax object, register and signer from static fields,
 * and the instance constructor resets them before each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Core;
using Core.Common;
using Core.DataIO;
using CryptoIO;
using Logic.POSTerminal;
using Xunit;

namespace Security.Tests
{
    [Collection("Core")]
    public class LogicTests
    {
        static readonly POSTerminalService Service;

        static LogicTests()
        {
            // Registers the code-page encodings that .NET Core leaves out by default, before the
            // shared service is created.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            Service = new POSTerminalService();
        }

        public LogicTests()
        {
            // The documents read only the cashier's names from the key, so a key with no certificate will do.
            Crypto.Cert = (KeyItem)RuntimeHelpers.GetUninitializedObject(typeof(KeyItem));
            POSTerminalService.TaxObjectItem = new TaxObjectItem { Tin = 1234567890, Name = "Крамниця", Address = "Київ" };
            // The check head takes CASHDESKNUM from NumLocal and CASHREGISTERNUM from NumFiscal.
            POSTerminalService.CashRegisterItem = new CashRegisterItem { NumFiscal = 4000000001, NumLocal = 7 };
        }

        static CHECK Sale(long num)
        {
            // Bread at 2 × 12.50 = 25.00 and beer at 60.00 with excise Д 5% make 85.00, which
            // matches the 50 cash plus 35 card.
            var rows = new List<ROW>
            {
                new ROW { CODE = "1", NAME = "Хліб", _AMOUNT = 2, _PRICE = 12.5, _COST = 25, LETTER = "А", LETTER_PRC = 20, LETTEREXCISE = "" },
                new ROW { CODE = "2", NAME = "Пиво", _AMOUNT = 1, _PRICE = 60, _COST = 60, LETTER = "А", LETTER_PRC = 20, LETTEREXCISE = "Д", LETTEREXCISE_PRC = 5 }
            };
            var pay = new Dictionary<string, double> { { "ГОТІВКА", 50 }, { "КАРТКА", 35 } };
            return Service.GetCHECK((int)POSCheckDoctype.FiscalCheck, num, (int)POSCheckDocSubType.FiscalCheck, rows, pay);
        }

        /// <summary>
        /// Fixed date and time strings make the history's order independent of when the test runs.
        /// </summary>
        static CHECK At(CHECK check, string date, string time)
        {
            check.CHECKHEAD.ORDERDATE = date;
            check.CHECKHEAD.ORDERTIME = time;
            return check;
        }

        [Fact]
        public void SaleOfTwoGoodsPaidCashAndCard()
        {
            var check = Sale(5);

            Assert.Equal(0, check.CHECKHEAD.DOCTYPE);
            Assert.Equal(5, check.CHECKHEAD.ORDERNUM);
            Assert.Equal("7", check.CHECKHEAD.CASHDESKNUM);
            Assert.Equal("4000000001", check.CHECKHEAD.CASHREGISTERNUM);
            Assert.Equal("85.00", check.CHECKTOTAL.TOTALSUM);
            Assert.Equal(new[] { "1 ГОТІВКА 50.00", "2 КАРТКА 35.00" }, check.CHECKPAY.Select(p => p.ROWNUM + " " + p.PAYMENTFORM + " " + p.SUM));
            // VAT 20% within the cost after the excise: 25 * 20 / 120 and (60 - 2.86) * 20 / 120.
            Assert.Equal(new[] { "1 А 20.00 4.17", "2 А 20.00 9.52" }, check.CHECKTAX.Select(t => t.ROWNUM + " " + t.TAXCODE + " " + t.TAXPRC + " " + t.TAXSUM));
            // Excise 5% within the cost: 60 * 5 / 105.
            Assert.Equal(new[] { "1  0.00 0.00", "2 Д 5.00 2.86" }, check.CHECKEXCISE.Select(e => e.ROWNUM + " " + e.EXCISECODE + " " + e.EXCISEPRC + " " + e.EXCISESUM));
            // The excise block above has a row for every body row, so the bread's row carries an
            // empty code and zero sums.
            Assert.Equal(new[] { 1, 2 }, check.CHECKBODY.Select(r => r.ROWNUM));
        }

        [Fact]
        public void ZReportSumsOnlyChecksAfterTheShiftOpened()
        {
            CHECK Head(int docType, string date, string time) =>
                At(Service.GetCHECK(docType, 1, 0, null), date, time);

            POSTerminalService.HistoryChecks = new List<CHECK>
            {
                Head((int)POSCheckDoctype.OpenShift, "01032024", "080000"),
                At(Sale(2), "01032024", "090000"),
                Head((int)POSCheckDoctype.CloseShift, "01032024", "200000"),
                Head((int)POSCheckDoctype.OpenShift, "02032024", "080000"),
                At(Sale(5), "02032024", "090000"),
                At(Sale(6), "02032024", "100000"),
            };

            // Only sales after the last OpenShift count: checks 5 and 6 give 85 + 85 = 170.00, and
            // check 2 is left out. Cash is 50 + 50 and card 35 + 35. Turnover Д is the two 60.00
            // beer rows.
            var z = Service.GetObjZFORM(7);

            Assert.Equal("170.00", z.ZFORMSUMREAL.TOTALSUMREAL);
            Assert.Equal(2, z.ZFORMBODY.ORDERCOUNT);
            Assert.Equal(6, z.ZFORMBODY.ORDERLAST);
            Assert.Equal(new[] { "ГОТІВКА 100.00", "КАРТКА 70.00" }, z.ZFORMPAY.ZFORMREALIZ.Select(r => r.FORMPAYREAL + " " + r.SUMPAYREAL));
            Assert.Equal(new[] { "Обіг Д 120.00", "Обіг А 170.00" }, z.ZFORMSUMREAL.ZFORMTURNOVER.Select(t => t.TURNOVERNAME + " " + t.TURNOVERTOTAL));
        }

        [Fact]
        public void SavedCheckLoadsBack()
        {
            string dir = Path.Combine(Path.GetTempPath(), "logic-store-" + Guid.NewGuid().ToString("N"));
            // Core gets a store in a fresh temporary folder with its own SQLite connection.
            Config.init(new TestPlatform(dir), new SQLiteConnection(), null);
            CurentUser.userid = "u1";
            var check = Sale(5);
            check.CHECKHEAD.ORDERTAXNUM = "123456";
            string xml = Service.SerializeXML<CHECK>(check);

            Assert.Same(check, Wait(cb => Service.SaveCheck(check, cb)));
            // The in-memory history is cleared before LoadChecks, which must then return exactly
            // the one saved check.
            POSTerminalService.HistoryChecks = null;
            var loaded = (List<CHECK>)Wait(cb => Service.LoadChecks(cb));

            CHECK back = Assert.Single(loaded);
            Assert.Equal(check.idData, back.idData);
            Assert.Equal(xml, Service.SerializeXML<CHECK>(back));
            // The database is closed before its folder is deleted, since an open database file can
            // block the delete.
            LocalStore.db.Close();
            Directory.Delete(dir, true);
        }

        static object Wait(Action<Events.ModifyObjDelegate> call)
        {
            var done = new TaskCompletionSource<object>();
            // An error callback yields null, which fails NotNull below; a second callback would
            // make SetResult throw.
            call((error, obj) => done.SetResult(error ? null : obj));
            Assert.True(done.Task.Wait(10000), "no callback");
            Assert.NotNull(done.Task.Result);
            return done.Task.Result;
        }

        [Fact]
        public void CheckXmlKeepsEveryElement()
        {
            var check = Sale(5);
            check.CHECKHEAD.ORDERTAXNUM = "123456";
            string xml = Service.SerializeXML<CHECK>(check);

            // The second serialization must match the first, so no element, including the Cyrillic
            // excise code, is lost.
            var back = (CHECK)Service.DeserializeXML<CHECK>(xml);

            Assert.NotNull(back);
            Assert.Equal(xml, Service.SerializeXML<CHECK>(back));
            Assert.Contains("<ORDERTAXNUM>123456</ORDERTAXNUM>", xml);
            Assert.Contains("<EXCISECODE>Д</EXCISECODE>", xml);
            Assert.Equal(2, back.CHECKBODY.Length);
        }
    }
}
