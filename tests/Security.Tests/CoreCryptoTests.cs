using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Core;
using CryptoIO;
using Xunit;

namespace Security.Tests
{
    [Collection("Core")]
    public class CoreCryptoTests
    {
        [Fact]
        public void KeyChekAcceptsOnlyTheRightPassword()
        {
            FiscalTestKeys.InitCrypto();
            Assert.Equal(KeyItem.CheckResult.WRONG_PASS, Crypto.KeyChek("wrong-pass"));
            // A failed password check leaves no certificate loaded.
            Assert.Null(Crypto.Cert);
            Assert.Equal(KeyItem.CheckResult.SUCCESS, Crypto.KeyChek(FiscalTestKeys.Password));
            Assert.Equal(FiscalTestKeys.Password, Crypto.Cert.Pass);
        }

        [Fact]
        public void SignP7S1251OpensToTheSameTextAndCertificate()
        {
            FiscalTestKeys.InitCrypto();
            Assert.Equal(KeyItem.CheckResult.SUCCESS, Crypto.KeyChek(FiscalTestKeys.Password));
            string text = "Касовий чек № 1";
            string signed = Crypto.SignP7S_1251(text);

            // The signed result is Base64 text; once decoded, ParseP7S splits it into the embedded
            // certificates and the signed content, which is compared after decoding it back from
            // windows-1251.
            Crypto.ParseP7S(Convert.FromBase64String(signed), out List<byte[]> certs, out byte[] data);
            Assert.Equal(text, Encoding.GetEncoding("windows-1251").GetString(data));
            Assert.Contains(certs, c => c.SequenceEqual(Crypto.Cert.CertBuf));
        }

        [Fact]
        public void ATransportableBlockReadsBackAsItWasWritten()
        {
            byte[] header = { 1, 2, 3 }, data = { 4, 5 };
            // The inner block is encoded to bytes, and those bytes are decoded by the constructor
            // of a second block.
            TransportableBlock block = new TransportableBlock(new TransportableBlock(header, data).Encode());
            Assert.Equal(header, block.header);
            Assert.Equal(data, block.data);
        }
    }
}
