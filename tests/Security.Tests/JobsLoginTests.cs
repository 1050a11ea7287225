using System.IO;
using System.Linq;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// J1–J5 from the start: log in, log out, point of sale, register (and another cashier's open
    /// shift), open shift; on the host stand-in's text screen against the fiscal server stand-in.
    /// </summary>
    [Collection("Core")]
    public class JobsLoginTests : IClassFixture<JobSession>
    {
        private readonly JobSession session;

        public JobsLoginTests(JobSession session)
        {
            this.session = session;
        }

        [Fact]
        public void J1LogInShowsThePointsOfSaleOfTheCashier()
        {
            string screen = session.LogIn();
            Assert.Contains("== Точки продажу ==", screen);
            Assert.Contains("[row] Магазин «Тест» · м. Київ, вул. Тестова, 1", screen);
        }

        [Fact]
        public void J2BackFromThePointsOfSaleLogsOut()
        {
            session.LogIn();
            string screen = session.Tap("back.png");
            Assert.Contains("== Авторизація ==", screen);
            Assert.Contains("[entry] (Введіть пароль ЕЦП", screen);
            Assert.DoesNotContain("Магазин «Тест»", screen);
        }

        [Fact]
        public void J3ThePointOfSaleListsItsRegisters()
        {
            session.LogIn();
            string screen = session.Tap("Магазин «Тест»");
            Assert.Contains("== Магазин «Тест» ==", screen);
            Assert.Contains("[row] Каса № 1", screen);
            Assert.Contains("[row] Каса № 2", screen);
        }

        [Fact]
        public void J4ARegisterOpensItsMenuUnlessAnotherCashierHoldsItsShift()
        {
            Assert.Contains("== Каса № 1, Зміна", session.GoToRegisterMenu());
            session.Tap("back.png");
            string screen = session.Tap("Каса № 2");
            Assert.Contains("== Магазин «Тест» ==", screen);
            Assert.Contains("[alert]", screen);
            Assert.Contains(JobSession.OtherCashier, screen);
        }

        [Fact]
        public void J5OpenShiftIsRegisteredOnTheServer()
        {
            session.GoToRegisterMenu();
            session.Tap("Відкрити зміну");
            string screen = session.Run("yes");
            Assert.Contains("== Каса № 1, Зміна відкрита ==", screen);
            Assert.Contains("[row] Новий чек", screen);
            string opened = Directory.GetFiles(Path.Combine(session.ServerData, "docs"), "*.xml")
                .Select(File.ReadAllText).Single();
            Assert.Contains("<DOCTYPE>1</DOCTYPE>", opened);
            Assert.Contains("<CASHREGISTERNUM>" + JobSession.RegisterNum + "</CASHREGISTERNUM>", opened);
        }
    }
}
