/*
 * Drives the app's text screen through the JobSession class fixture, so every test in the class
 * shares one server and one app data folder. Each test starts again from login through the session
 * helpers. Goods, shifts and documents from earlier tests stay in the data folder and on the
 * server. Each test therefore uses its own barcodes and names, and OpenShift opens a shift only
 * while the menu still offers to.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// From the start: the register's journal with a receipt and a Z report opened, the
    /// goods list and its search, adding, editing and deleting goods, a scanned code in a goods
    /// item; on the host stand-in's text screen against the fiscal server stand-in.
    /// </summary>
    [Collection("Core")]
    public class JobsGoodsTests : IClassFixture<JobSession>
    {
        private readonly JobSession session;

        public JobsGoodsTests(JobSession session)
        {
            this.session = session;
        }

        [Fact]
        public void TheJournalOpensASoldReceipt()
        {
            OpenGoods();
            session.AddWare("4820000000110", "Батон", "18.5");
            // Back from the goods list to the point of sale's registers, where "Каса № 1" is
            // tapped.
            session.Tap("back.png");
            session.OpenShift(session.Tap("Каса № 1"));
            // Groups[1].Value is empty when the screen shows no fiscal number, and the next
            // assertion catches that.
            string number = Regex.Match(session.ScannedReceipt("Новий чек", "4820000000110"), @"Фіскальний номер: (\d+)").Groups[1].Value;
            Assert.NotEqual("", number);
            session.Tap("back.png");

            string journal = session.Tap("Журнал");
            // A journal line holds the number, the document kind and the sum with two decimals, so
            // 18.5 shows as 18.50.
            Assert.Contains("№ " + number + " · Продаж товару · 18.50", journal);
            string receipt = session.Tap("№ " + number);
            Assert.Contains("== Чек ==", receipt);
            Assert.Contains("Батон. 1.000 Х 18.50", receipt);
            Assert.Contains("Фіскальний номер: " + number, receipt);
        }

        [Fact]
        public void TheJournalOpensTheZReportOfAClosedShift()
        {
            session.GoToOpenShift();
            // "yes" confirms the closing and "ok" dismisses the message that follows it.
            session.Tap("Закрити зміну");
            session.Run("yes");
            session.Run("ok");

            string journal = session.Tap("Журнал");
            string number = Regex.Match(journal, @"№ (\d+) · Z-звіт").Groups[1].Value;
            Assert.NotEqual("", number);
            // The server keeps each registered document as docs/<fiscal number>.xml, and a Z
            // report is a ZFORM document.
            Assert.Contains("<ZFORM", session.ServerXml(long.Parse(number)));
            string report = session.Tap("Z-звіт");
            Assert.Contains("== Z-звіт ==", report);
            Assert.Contains("Z-ЗВІТ № " + number, report);
            Assert.Contains("Фіскальний номер: " + number, report);
        }

        [Fact]
        public void TheGoodsListFindsGoodsByName()
        {
            OpenGoods();
            session.AddWare("4820000000130", "Молоко 2,5%", "40");
            string list = session.AddWare("4820000000131", "Сир твердий", "120");
            Assert.Contains("[row] Молоко 2,5% · 4820000000130 · 40.00", list);
            Assert.Contains("[row] Сир твердий · 4820000000131 · 120.00", list);

            // The lowercase query "мол" still finds "Молоко 2,5%", so the search ignores case,
            // while "Сир твердий" drops out.
            list = session.Type("Введіть найменування", "мол");
            Assert.Contains("[row] Молоко 2,5%", list);
            Assert.DoesNotContain("Сир твердий", list);
        }

        [Fact]
        public void GoodsAreAddedEditedAndDeletedInTheStore()
        {
            OpenGoods();
            session.AddWare("4820000000140", "Кефір", "30");
            session.AddWare("4820000000141", "Ряжанка", "35");
            session.Tap("Кефір");
            // The price entry's line shows its current value, which is how "[entry] 30" finds it.
            session.Type("[entry] 30", "32.5");
            session.Tap("Готово");
            session.Tap("Ряжанка");
            session.Tap("totrash.png");
            string list = session.Run("yes");
            Assert.Contains("[row] Кефір · 4820000000140 · 32.50", list);
            Assert.DoesNotContain("Ряжанка", list);

            // Restarting and reopening the list shows that the edit and the deletion were stored,
            // not only shown.
            list = OpenGoods();
            Assert.Contains("[row] Кефір · 4820000000140 · 32.50", list);
            Assert.DoesNotContain("Ряжанка", list);
        }

        [Fact]
        public void AScannedCodeBecomesTheGoodsCode()
        {
            OpenGoods();
            session.Tap("addproduct.png");
            session.Tap("scan.png");
            // The scan returns to the add page with the scanned code already in its entry.
            string edit = session.Run("scan 4820000000157");
            Assert.Contains("== Додати товар ==", edit);
            Assert.Contains("[entry] 4820000000157", edit);
            session.Type("(найменування)", "Йогурт");
            session.Type("(0.00)", "27");
            Assert.Contains("[row] Йогурт · 4820000000157 · 27.00", session.Tap("Готово"));
        }

        /// <summary>
        /// Logs in, chooses the point of sale and taps its goods image: the goods list.
        /// </summary>
        private string OpenGoods()
        {
            session.GoToPointOfSale();
            return session.Tap("nomenclature.png");
        }
    }
}
