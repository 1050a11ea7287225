using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Logic.POSTerminal;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// From the start: log in, log out, point of sale, register (and another cashier's open
    /// shift), open shift; on the host stand-in's text screen against the fiscal server stand-in.
    /// </summary>
    [Collection("Core")]
    public class JobsLoginTests : IClassFixture<JobSession>
    {
        /// <summary>
        /// One fixture per class: the server's state persists from test to test.
        /// </summary>
        private readonly JobSession session;

        public JobsLoginTests(JobSession session)
        {
            this.session = session;
        }

        [Fact]
        public void LogInShowsThePointsOfSaleOfTheCashier()
        {
            string screen = session.LogIn();
            Assert.Contains("== Точки продажу ==", screen);
            Assert.Contains("[row] Магазин «Тест» · м. Київ, вул. Тестова, 1", screen);
        }

        [Fact]
        public void BackFromThePointsOfSaleLogsOut()
        {
            session.LogIn();
            // The back icon on the points-of-sale page logs out and returns to the password page.
            string screen = session.Tap("back.png");
            Assert.Contains("== Авторизація ==", screen);
            Assert.Contains("[entry] (Введіть пароль ЕЦП", screen);
            Assert.DoesNotContain("Магазин «Тест»", screen);
        }

        [Fact]
        public void ThePointOfSaleListsItsRegisters()
        {
            string screen = session.GoToPointOfSale();
            Assert.Contains("== Магазин «Тест» ==", screen);
            Assert.Contains("[row] Каса № 1", screen);
            Assert.Contains("[row] Каса № 2", screen);
        }

        [Fact]
        public void ARegisterOpensItsMenuUnlessAnotherCashierHoldsItsShift()
        {
            // The "Зміна" prefix matches either shift state, since the shift of "Каса № 1" may
            // already be open from an earlier test.
            Assert.Contains("== Каса № 1, Зміна", session.GoToRegisterMenu());
            Assert.Contains("== Магазин «Тест» ==", session.Run("back"));
            session.Tap("Каса № 1");
            session.Tap("back.png");
            // The fixture's state has another cashier's shift open on "Каса № 2", so the app stays
            // on the point of sale and shows an alert naming that cashier.
            string screen = session.Tap("Каса № 2");
            Assert.Contains("== Магазин «Тест» ==", screen);
            Assert.Contains("[alert]", screen);
            Assert.Contains(JobSession.OtherCashier, screen);
        }

        [Fact]
        public void OpenShiftIsRegisteredOnTheServer()
        {
            session.GoToRegisterMenu();
            session.Tap("Відкрити зміну");
            // "yes" answers the confirmation prompt that opening the shift shows.
            string screen = session.Run("yes");
            Assert.Contains("== Каса № 1, Зміна відкрита ==", screen);
            Assert.Contains("[row] Новий чек", screen);
            // Single requires this to be the only document registered in this fixture's docs
            // folder; it throws if there are none or several.
            string opened = Directory.GetFiles(Path.Combine(session.ServerData, "docs"), "*.xml")
                .Select(File.ReadAllText).Single();
            Assert.Contains("<DOCTYPE>1</DOCTYPE>", opened);
            Assert.Contains("<CASHREGISTERNUM>" + JobSession.RegisterNum + "</CASHREGISTERNUM>", opened);
        }
    }
}

namespace Security.Tests
{
    /// <summary>
    /// The "Е-Чек" page as its own root page; the receipt it looks up is sold on the
    /// server beforehand by the client's service with the cashier's key.
    /// </summary>
    [Collection("Core")]
    public class JobsMyChecksTests : IClassFixture<JobSession>
    {
        private readonly JobSession session;

        public JobsMyChecksTests(JobSession session)
        {
            this.session = session;
        }

        private long SoldReceipt()
        {
            // Selling needs an open shift on the register, so the shift is opened first if it is
            // closed.
            session.GoToOpenShift();
            List<ROW> rows = new List<ROW> { new ROW { CODE = "4820000000001", NAME = "Хліб житній", UNITCODE = "2009", UNITNAME = "шт",
                _AMOUNT = 2, _PRICE = 12.5, _COST = 25, LETTER = "А", LETTER_PRC = 20, LETTEREXCISE = "" } };
            Dictionary<string, double> pay = new Dictionary<string, double> { { "ГОТІВКА", 25 }, { "КАРТКА", 0 } };
            // The callback completes the task; TrySetResult ignores any later call instead of
            // throwing.
            TaskCompletionSource<POSTerminalResponseObjects> done = new TaskCompletionSource<POSTerminalResponseObjects>();
            POSTerminalService.Instance().SendFiscalCheck(r => done.TrySetResult(r), POSTerminalService.NextLocalNum, rows, pay);
            // Wait returns false after one minute rather than throwing, so the timeout fails here
            // as an assertion.
            Assert.True(done.Task.Wait(TimeSpan.FromMinutes(1)));
            // The response is cast to TICKET, and its ORDERTAXNUM is the fiscal number the server
            // gave the receipt.
            return long.Parse(((TICKET)done.Task.Result.Response).ORDERTAXNUM);
        }

        private string AddByFiscalNumber(long fiscalNum)
        {
            // The "Архів" row shows that the "Е-Чек" page has loaded before "Додати чек" is
            // tapped.
            Assert.Contains("[row] Архів", session.StartMyChecks());
            session.Tap("Додати чек");
            return session.Run("scan " + fiscalNum);
        }

        [Fact]
        public void AReceiptScannedByItsFiscalNumberIsShown()
        {
            long fiscalNum = SoldReceipt();
            string screen = AddByFiscalNumber(fiscalNum);
            // No alert means the lookup by fiscal number succeeded.
            Assert.DoesNotContain("[alert]", screen);
            Assert.Contains(fiscalNum.ToString(), screen);
            Assert.Contains("Хліб житній", screen);
        }

        [Fact]
        public void TheArchiveOpensAnAddedReceipt()
        {
            long fiscalNum = SoldReceipt();
            AddByFiscalNumber(fiscalNum);
            session.StartMyChecks();
            Assert.Contains("[row] Сума", session.Tap("Архів"));
            // The archive lists each receipt as "№ " followed by its fiscal number.
            string screen = session.Tap("№ " + fiscalNum);
            Assert.Contains(fiscalNum.ToString(), screen);
            Assert.Contains("Хліб житній", screen);
        }

        [Fact]
        public void TheArchiveTotalsEachMonth()
        {
            session.StartMyChecks();
            session.Screen.Settle();
            // The two ORDERDATE values differ in their month digits, so each month holds one check
            // and its "Сума" equals that check's total.
            POSTerminalService.HistoryMyChecks = new List<CHECK> { MyCheck("10122026", 1, "10.00"), MyCheck("15112026", 2, "5.50") };
            string archive = session.Tap("Архів");
            Assert.Contains("Сума · 10.00", archive);
            Assert.Contains("Сума · 5.50", archive);
        }

        private static CHECK MyCheck(string date, long fiscalNum, string total)
        {
            // Fills only the date, time, fiscal number and total.
            return new CHECK
            {
                CHECKHEAD = new Checkhead { ORDERDATE = date, ORDERTIME = "120000", ORDERTAXNUM = fiscalNum.ToString() },
                CHECKTOTAL = new Checktotal { TOTALSUM = total }
            };
        }
    }
}
