using System;
using System.IO;
using System.Linq;
using Core;
using CSPLibNET2;
using FiscalServer;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The stand-in CA's keys, written once per run; the cashier's files are in the test
    /// platform's cert folder.
    /// </summary>
    public static class FiscalTestKeys
    {
        public const string Password = "test1234";

        private static readonly Lazy<string> root = new Lazy<string>(() =>
        {
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            string dir = Path.Combine(Path.GetTempPath(), "fiscal-keys-" + Guid.NewGuid().ToString("N"));
            TestKeys.Write(Path.Combine(dir, "keys"), Password);
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Directory.Delete(dir, true);
            CopyCashier(Path.Combine(dir, "keys"), Path.Combine(dir, "cert"));
            return dir;
        });

        public static string Keys { get { return Path.Combine(root.Value, "keys"); } }

        /// <summary>
        /// Core's platform over the folder whose cert folder holds the cashier's key, then Crypto.init.
        /// </summary>
        public static void InitCrypto()
        {
            Config.PlatformInfo = new TestPlatform(root.Value);
            Crypto.init(() => { }, true);
        }

        /// <summary>
        /// Copies the cashier's key files into folder (the app's cert or Download folder).
        /// </summary>
        public static void CopyCashier(string keys, string folder)
        {
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(Path.Combine(keys, "cashier")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
        }

        public static byte[] Read(string name) { return File.ReadAllBytes(Path.Combine(Keys, name)); }
    }

    [Collection("Core")]
    public class TestKeysTests
    {
        [Fact]
        public void CashierCertificateIsIssuedByTheCaAndItsKeyIsFoundForSigning()
        {
            byte[] cert = FiscalTestKeys.Read("cashier/cashier.cer");
            UACertificateInfo info = CSP.getCertificateInfo(cert);
            Assert.Equal(TestKeys.CashierName, info.subject.Name);
            Assert.Equal(TestKeys.CashierDrfo, info.subject.DRFO);
            Assert.Equal(0xC0, info.KeyUsage & 0xC0);
            Assert.True(CSP.checkSignatureCertificate(cert, FiscalTestKeys.Read("ca/ca.cer")));

            FiscalTestKeys.InitCrypto();
            Assert.Contains(Crypto.FindAllMatchedKeys(FiscalTestKeys.Password), k => k.Certificates.Any(c => c.CanSign && c.DRFO == TestKeys.CashierDrfo));
        }
    }
}
