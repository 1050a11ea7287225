// Stand-in CA: no certification authority can be reached here, so this issues the test keys and
// certificates (the cashier's, the fiscal server's and its own) with the project's crypto library.
using System;
using System.IO;
using System.Text;
using CryptoIO;
using CSPLibNET2;
using Org.BouncyCastle.Asn1;

namespace FiscalServer
{
    /// <summary>
    /// Writes into a folder: ca/ca.zs2 + ca.cer (the stand-in CA), cashier/cashier.zs2 +
    /// cashier.cer (to be copied into the app's cert folder) and server/server.zs2 + server.cer
    /// (the fiscal server's key). Every container has the same password.
    /// </summary>
    public static class TestKeys
    {
        public const string CashierDrfo = "1234567890";
        public const string CashierName = "Іваненко Іван Іванович";
        public const string CashierOrg = "ФОП Іваненко Іван Іванович";

        // DSTU 4145 standard parameters, as Core.Crypto.CreateSecretKey uses them
        private const int ParamsId = 9;

        public static void Write(string folder, string password)
        {
            byte[] pass = Encoding.UTF8.GetBytes(password);
            DateTime now = DateTime.UtcNow;

            UARequestInfo caInfo = NewRequestInfo("Тестовий ЦСК", "Тестовий", "ЦСК", null, "00000000", "UA-00000000-0000", 0x06);
            caInfo.BasicConstraints = true;
            ContRequestBlock ca = CSP.createSimpleCertRequest(caInfo, ParamsId, pass);
            byte[] caCert = Issue(ca.request, ca, pass, now.AddDays(-1), now.AddYears(5));
            Save(Path.Combine(folder, "ca"), "ca", ca, caCert);

            string[] names = CashierName.Split(' ');
            UARequestInfo cashierInfo = NewRequestInfo(CashierName, names[0], names[1] + " " + names[2], CashierDrfo, null, CashierDrfo + "_1", 0xC0);
            cashierInfo.subject.OrganizationName = CashierOrg;
            cashierInfo.isQualified = true;
            cashierInfo.hasLimitValue = true;
            cashierInfo.ExtKeyUsage = 2097152;
            ContRequestBlock cashier = CSP.createSimpleCertRequest(cashierInfo, ParamsId, pass);
            Save(Path.Combine(folder, "cashier"), "cashier", cashier, Issue(cashier.request, ca, pass, now.AddDays(-1), now.AddYears(2)));

            UARequestInfo serverInfo = NewRequestInfo("Тестовий фіскальний сервер", "Фіскальний", "сервер", null, "00000001", "UA-00000001-0001", 0xC0);
            serverInfo.subject.OrganizationName = "Тестовий фіскальний сервер";
            ContRequestBlock server = CSP.createSimpleCertRequest(serverInfo, ParamsId, pass);
            Save(Path.Combine(folder, "server"), "server", server, Issue(server.request, ca, pass, now.AddDays(-1), now.AddYears(2)));
            File.WriteAllBytes(Path.Combine(folder, "server", "ca.cer"), caCert);
        }

        private static UARequestInfo NewRequestInfo(string name, string surname, string givenName, string drfo, string edrpou, string serial, int keyUsage)
        {
            UARequestInfo info = new UARequestInfo()
            {
                KeyUsage = keyUsage,
                currencyCode = "UAH",
                amount = 1,
                exponent = 6
            };
            info.subject.Name = name;
            info.subject.Surname = surname;
            info.subject.GivenName = givenName;
            info.subject.DRFO = drfo;
            info.subject.EDRPOU = edrpou;
            info.subject.SerialNumber = serial;
            info.subject.Obl = "Київ";
            info.subject.Rayon = "Київ";
            return info;
        }

        /// <summary>
        /// X.509 v3 certificate for the request: its subject, public key and requested extensions
        /// (key usage, subject key identifier, DRFO/EDRPOU ...), plus the CA's authority key
        /// identifier. The DER is assembled here and signed by the library's Certificate; the
        /// issuer is the subject of the issuer's own request (the CA's request for itself).
        /// </summary>
        private static byte[] Issue(byte[] request, ContRequestBlock issuerKey, byte[] password, DateTime from, DateTime to)
        {
            Asn1Sequence reqInfo = Asn1Sequence.GetInstance(Asn1Sequence.GetInstance(request)[0]);
            Asn1Sequence issuerReqInfo = Asn1Sequence.GetInstance(Asn1Sequence.GetInstance(issuerKey.request)[0]);
            DerObjectIdentifier sigAlg = DerObjectIdentifier.GetInstance(Asn1Sequence.GetInstance(Asn1Sequence.GetInstance(issuerKey.request)[1])[0]);

            Asn1EncodableVector exts = new Asn1EncodableVector();
            foreach (Asn1Encodable attr in Asn1Set.GetInstance(Asn1TaggedObject.GetInstance(reqInfo[3]), false))
            {
                Asn1Sequence a = Asn1Sequence.GetInstance(attr);
                if (a[0].Equals(new DerObjectIdentifier("1.2.840.113549.1.9.14")))
                    foreach (Asn1Encodable ext in Asn1Sequence.GetInstance(Asn1Set.GetInstance(a[1])[0]))
                        exts.Add(ext);
            }
            byte[] authorityKeyId = Convert.FromHexString(CSP.getUARequestInfo(issuerKey.request).subjectKeyIdentifier);
            exts.Add(new DerSequence(new DerObjectIdentifier("2.5.29.35"),
                new DerOctetString(new DerSequence(new DerTaggedObject(false, 0, new DerOctetString(authorityKeyId))))));

            byte[] serial = new byte[8];
            new Random().NextBytes(serial);
            serial[0] = (byte)(serial[0] & 0x7F | 0x01);
            DerSequence tbs = new DerSequence(
                new DerTaggedObject(true, 0, DerInteger.Two),
                new DerInteger(new Org.BouncyCastle.Math.BigInteger(1, serial)),
                new DerSequence(sigAlg),
                issuerReqInfo[1],
                new DerSequence(new Org.BouncyCastle.Asn1.X509.Time(from), new Org.BouncyCastle.Asn1.X509.Time(to)),
                reqInfo[1],
                reqInfo[2],
                new DerTaggedObject(true, 3, new DerSequence(exts)));
            byte[] unsigned = new DerSequence(tbs, new DerSequence(sigAlg), new DerBitString(new byte[0])).GetEncoded();

            Certificate cert = new Certificate();
            cert.DecodeByteArray(unsigned);
            PrivateKeyInfo key = new PrivateKeyInfo();
            key.DecodeByteArray(CSP.loadKeystorage(issuerKey.cont, password));
            cert.SetSignature(key);
            return cert.getEncoded();
        }

        /// <summary>
        /// The key file in the QLB layout of Core.Crypto.GetSkBuffer, and the certificate beside it.
        /// </summary>
        private static void Save(string dir, string name, ContRequestBlock block, byte[] cert)
        {
            Directory.CreateDirectory(dir);
            UARequestInfo info = CSP.getUARequestInfo(block.request);
            using (MemoryStream ms = new MemoryStream())
            {
                using (EnvelopeOutputStream env = new EnvelopeOutputStream(ms))
                {
                    env.Write(Envelope.QLB_PRIVATE_KEY);
                    env.WriteBufIntSize(block.cont);
                    env.WriteStrIntSize(info.subjectKeyIdentifier);
                    env.WriteStrIntSize("CN=" + info.subject.Name + ";C=UA;O=" + info.subject.OrganizationName + ";Serial number=" + info.subject.SerialNumber + ";");
                }
                File.WriteAllBytes(Path.Combine(dir, name + ".zs2"), ms.ToArray());
            }
            File.WriteAllBytes(Path.Combine(dir, name + ".cer"), cert);
        }

        /// <summary>
        /// The container of a key file written by Save (Core reads it the same way, KeyItem.SetCont).
        /// </summary>
        public static byte[] ReadContainer(string file)
        {
            using (EnvelopeInputStream env = new EnvelopeInputStream(new MemoryStream(File.ReadAllBytes(file))))
            {
                env.SkipBytes(Envelope.QLB_PRIVATE_KEY.Length);
                return env.ReadBufIntSize();
            }
        }
    }
}
