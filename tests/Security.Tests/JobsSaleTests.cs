using System;
using System.IO;
using System.Linq;
using Core;
using FiscalServer;
using Logic.POSTerminal;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// From the start: sale, return, cash in, cash out, close shift with the Z report; on the
    /// host stand-in's text screen against the fiscal server stand-in.
    /// </summary>
    [Collection("Core")]
    public class JobsSaleTests : IClassFixture<JobSession>
    {
        /// <summary>
        /// Both codes are typed into the goods list by OpenShiftWithGoods; Milk is also the code
        /// that decides whether the goods still need adding.
        /// </summary>
        private const string Bread = "4820000000011";
        private const string Milk = "a100";
        private readonly JobSession session;

        public JobsSaleTests(JobSession session)
        {
            this.session = session;
        }

        [Fact]
        public void ASaleByScanAndSearchPaidByCashAndCardIsFiscalizedWithItsQr()
        {
            OpenShiftWithGoods();
            session.Tap("Новий чек");
            session.Run("scan " + Bread);
            // "+" raises the bread to 2, so the bread line reads 2 × 12.50 = 25.00; milk at 30.00
            // brings the total to 55.00.
            session.Tap("[button] +");
            session.Tap("Додати");
            session.Tap("addproduct.png");
            session.Type("Введіть найменування", "Мол");
            session.Tap("Молоко");
            Assert.Contains("[row] СУМА · 55.00", session.Tap("Додати"));
            session.Tap("Готово");
            // The entry numbered just before the updown.png item gets 40, and the "(0.00)" entry
            // gets 15; 40 + 15 pays the 55.00 total.
            session.Run((session.Screen.Number("updown.png") - 1) + " 40");
            session.Type("(0.00)", "15");
            Assert.Contains(Language.POSTerminal.Menu.FiscalizationconfirmedGFSU, session.Tap("Фіскал"));
            string receipt = session.Run("ok");

            Assert.Contains("ФІСКАЛЬНИЙ ЧЕК", receipt);
            Assert.Contains("Хліб. 2.000 Х 12.50", receipt);
            Assert.Contains("Молоко. 1.000 Х 30.00", receipt);
            // Takes the text after the colon on the one line holding "Фіскальний номер:"; Single
            // fails if that line is missing or repeated.
            string fiscalNum = receipt.Split('\n').Single(l => l.Contains("Фіскальний номер:")).Split(':')[1].Trim();
            string html = ((HtmlWebViewSource)Droid.Screen.Find<WebView>(session.Screen.CurrentPage).Source).Html;
            // The QR code is rebuilt from the fiscal number at 300×300 through the same platform
            // service, and its base64 must appear in the page's HTML as a data URI.
            string qr = Convert.ToBase64String(DependencyService.Get<IPlatformInfo>().ConvertImageStream(fiscalNum, 300, 300, true));
            Assert.Contains("data:image/jpg;base64," + qr, html);

            string doc = session.ServerXml(long.Parse(fiscalNum));
            Assert.Contains("<DOCSUBTYPE>0</DOCSUBTYPE>", doc);
            Assert.Contains("<TOTALSUM>55.00</TOTALSUM>", doc);
            // Each payment becomes its own SUM element, written with two decimals.
            Assert.Contains("<SUM>40.00</SUM>", doc);
            Assert.Contains("<SUM>15.00</SUM>", doc);
        }

        [Fact]
        public void AReturnIsFiscalizedAsAnExpenseReceipt()
        {
            OpenShiftWithGoods();
            string receipt = session.ScannedReceipt("Повернення товару", Milk);
            Assert.Contains("ВИДАТКОВИЙ ЧЕК", receipt);
            Assert.Contains("Молоко. 1.000 Х 30.00", receipt);
            // A return is registered with subtype 1, the same as the return-sum page below.
            Assert.Contains("<DOCSUBTYPE>1</DOCSUBTYPE>", LastServerXml());
        }

        [Fact]
        public void TheReturnSumPageFiscalizesTheSumEntered()
        {
            session.GoToOpenShift();
            ((Droid.FormsPlatform)Device.PlatformServices).RunOnMain(() =>
                Application.Current.MainPage.Navigation.PushAsync(new IxleTia.Forms.POSTerminal.ExpenseCheck()));
            Assert.Contains("== Повернення товару ==", session.Screen.Text());
            session.Type("(0.00)", "45.50");
            Assert.Contains("[row] Повернення товару", session.Tap("Готово"));
            string doc = LastServerXml();
            Assert.Contains("<DOCSUBTYPE>1</DOCSUBTYPE>", doc);
            Assert.Contains("<TOTALSUM>45.50</TOTALSUM>", doc);
        }

        [Fact]
        public void CashInIsFiscalizedWithItsSum()
        {
            session.GoToOpenShift();
            string screen = ServiceDocument("Службове внесення", "500");
            Assert.Contains("[row] Службове внесення", screen);
            string doc = LastServerXml();
            Assert.Contains("<DOCSUBTYPE>2</DOCSUBTYPE>", doc);
            // The sum typed as "500" comes back in the XML as 500.00.
            Assert.Contains("<TOTALSUM>500.00</TOTALSUM>", doc);
        }

        [Fact]
        public void CashOutIsFiscalizedWithItsSum()
        {
            session.GoToOpenShift();
            ServiceDocument("Службова видача", "120.50");
            string doc = LastServerXml();
            Assert.Contains("<DOCSUBTYPE>3</DOCSUBTYPE>", doc);
            Assert.Contains("<TOTALSUM>120.50</TOTALSUM>", doc);
        }

        [Fact]
        public void CloseShiftSendsAZReportAgreeingWithTheServer()
        {
            session.GoToOpenShift();
            ServiceDocument("Службове внесення", "75");
            session.Tap("Закрити зміну");
            Assert.Contains("Зміну закрито", session.Run("yes"));
            Assert.Contains("== Каса № 1, Зміна закрита ==", session.Run("ok"));

            State state = JsonConvert.DeserializeObject<State>(File.ReadAllText(Path.Combine(session.ServerData, "state.json")));
            // Last shift of "Каса № 1" with Closed set, i.e. the one just closed, since earlier
            // tests may have closed others.
            ShiftTotals totals = state.Shifts.Last(s => s.NumFiscal == JobSession.RegisterNum && s.Closed != null).Totals;
            // Single requires this fixture's state to hold exactly one Z report.
            DocumentState z = state.Documents.Single(d => d.DocType == "ZForm");
            Assert.Equal("CloseShift", state.Registers[JobSession.RegisterNum].LastDocKind);
            string zform = session.ServerXml(z.FiscalNum);
            Assert.Contains("<SUMREAL>" + totals.SaleSum.ToString("F2") + "</SUMREAL>", zform);
            Assert.Contains("<SERVICEINPUT>" + totals.ServiceInput.ToString("F2") + "</SERVICEINPUT>", zform);
            Assert.Contains("<SERVICEOUTPUT>" + totals.ServiceOutput.ToString("F2") + "</SERVICEOUTPUT>", zform);
            // At least 75, because the same shift may also carry cash-ins from earlier tests in
            // this class.
            Assert.True(totals.ServiceInput >= 75);
        }

        /// <summary>
        /// Register "Каса № 1" with its shift open and the two goods in the list (added through the
        /// goods pages when missing).
        /// </summary>
        private void OpenShiftWithGoods()
        {
            session.GoToPointOfSale();
            // The list is null before the app has loaded goods; only the absence of Milk is
            // checked, and then both wares are added.
            if (POSTerminalService.NomenclatureWares == null || !POSTerminalService.NomenclatureWares.Any(w => w.CODE == Milk))
            {
                session.Tap("nomenclature.png");
                session.AddWare(Bread, "Хліб", "12.50");
                session.AddWare(Milk, "Молоко", "30");
                session.Tap("back.png");
            }
            // OpenShift opens the shift only when the menu still offers "Відкрити зміну".
            session.OpenShift(session.Tap("Каса № 1"));
        }

        /// <summary>
        /// Enters a sum on the cash in or cash out page, fiscalizes it and answers the alert.
        /// </summary>
        private string ServiceDocument(string menu, string sum)
        {
            session.Tap(menu);
            session.Type("(0.00)", sum);
            // The confirmation text must appear before "ok" answers the alert.
            Assert.Contains(Language.POSTerminal.Menu.FiscalizationconfirmedGFSU, session.Tap("Готово"));
            return session.Run("ok");
        }

        private string LastServerXml()
        {
            // File names are fiscal numbers, and the highest one is taken as the document
            // registered last.
            return session.ServerXml(Directory.GetFiles(Path.Combine(session.ServerData, "docs"), "*.xml")
                .Select(f => long.Parse(Path.GetFileNameWithoutExtension(f))).Max());
        }
    }
}
