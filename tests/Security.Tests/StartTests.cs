using System;
using System.IO;
using Droid;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The start and a wrong password: the start page as App joins it, driven on the host stand-in's
    /// text screen (stubs/Droid). The pages share Core's static state, hence the "Core" collection.
    /// </summary>
    [Collection("Core")]
    public class StartTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "security-start-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void WithoutKeyTheStartPageShowsTheKeyInstructions()
        {
            using (Host host = Host.Start(DataFolder()))
            {
                string screen = host.Screen.Text();
                Assert.Contains("== Авторизація ==", screen);
                Assert.Contains("необхідно додати Ваш електронний цифровий підпис", screen);
                Assert.Equal(0, host.Screen.Number("[entry]"));
            }
        }

        [Fact]
        public void WithKeyTheStartPageAsksThePasswordAndRejectsAWrongOne()
        {
            string data = DataFolder();
            FiscalTestKeys.CopyCashier(FiscalTestKeys.Keys, Path.Combine(data, "Download"));

            using (Host host = Host.Start(data))
            {
                int password = host.Screen.Number("Введіть пароль ЕЦП");
                Assert.NotEqual(0, password);
                host.Screen.Run(password + " wrong-password");
                string screen = host.Screen.Run(host.Screen.Number("Увійти").ToString());
                Assert.Contains("[alert]", screen);
                Assert.Contains(Language.Desktop.Authentication.WrongCertPass, screen);
            }
        }

        /// <summary>
        /// The app's data folder, its fiscal server setting on a closed local port.
        /// </summary>
        private string DataFolder()
        {
            string data = Path.Combine(root, "data");
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "Config.xml"), "<data><FiscalServerURL>http://127.0.0.1:9/er/</FiscalServerURL></data>");
            return data;
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(root, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
