/*
 * Runs Config.init twice over one temporary folder and checks that values saved before the
 * database is closed are loaded again by the second init. It then checks which log levels reach
 * the log file and pins one hash value.
 */
using System;
using System.IO;
using Core;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Shares the xUnit collection of CoreStoreTests, so the two classes never run in parallel over
    /// the static Config and LocalStore.db.
    /// </summary>
    [Collection("Core")]
    public class CoreConfigTests
    {
        [Fact]
        public void ConfigRoundTripAndLog()
        {
            string dir = Path.Combine(Path.GetTempPath(), "core-config-" + Guid.NewGuid().ToString("N"));
            bool started = false;
            Config.init(new TestPlatform(dir), new Core.DataIO.SQLiteConnection(), () => started = true);
            Assert.True(started);
            Assert.True(File.Exists(Path.Combine(dir, "Config.xml")));

            var login = new DateTime(2024, 5, 1, 10, 20, 30);
            Config.Values["SavedMFO"] = "305299";
            Config.Values["PersonalProfileId"] = 42;
            Config.Values["LastLoginDate"] = login;
            Config.Save();
            // Overwriting the values in memory means the asserts below pass only if the second
            // init reloads what Save stored.
            Config.Values["SavedMFO"] = "";
            Config.Values["PersonalProfileId"] = 0;
            Config.Values["LastLoginDate"] = DateTime.MinValue;
            Core.DataIO.LocalStore.db.Close();
            Config.init(new TestPlatform(dir), new Core.DataIO.SQLiteConnection(), null);
            Assert.Equal("305299", Config.Values["SavedMFO"]);
            // Assert.Equal compares as object here, so the value must come back as a boxed int and
            // not as another numeric type.
            Assert.Equal(42, Config.Values["PersonalProfileId"]);
            Assert.Equal(login, Config.Values["LastLoginDate"]);

            Logger.Write(LogLevel.ERROR, "error-line");
            Logger.Write(LogLevel.TRACE, "trace-line");
            string log = File.ReadAllText(Directory.GetFiles(Path.Combine(dir, "Log"))[0]);
            Assert.Contains("error-line", log);
            Assert.DoesNotContain("trace-line", log);

            Assert.Equal("kAFQmDzST7DWlj99KOF/cg==", Crypto.Hash("abc"));
            Core.DataIO.LocalStore.db.Close();
            Directory.Delete(dir, true);
        }
    }
}
