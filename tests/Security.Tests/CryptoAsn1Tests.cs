/*
 * Checks the CSPLibNET2 library against BouncyCastle. ASN.1 primitives and CMS recipient infos
 * built by BouncyCastle must decode in the library and encode back to the same bytes, and a DSTU
 * 4145 certificate built by BouncyCastle must parse into the expected subject, dates and key
 * usage. Key containers from CSP.createSimpleCertRequest, each paired with a certificate for its
 * key by NewKey, drive the remaining tests: password handling, signing and verifying, encrypting
 * between two keys, and reading a key back out of a PKCS#12 file. Every container shares the
 * password Pass.
 */
using System;
using CSPLibNET2;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.UA;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Xunit;

// The library's ASN.1 types and CSP as Core calls it.
public class CryptoAsn1Tests
{
    /// <summary>
    /// Looked up in Dstu4145NamedCurves to generate keys, and also named in the parameters of each
    /// generated public key.
    /// </summary>
    static readonly DerObjectIdentifier Curve = new DerObjectIdentifier("1.2.804.2.1.1.1.1.3.1.1.2.6");
    /// <summary>
    /// Serves both as the signature algorithm of every certificate MakeCert builds and as the
    /// public key algorithm of BouncyCastleDstuCert.
    /// </summary>
    static readonly AlgorithmIdentifier DstuLe = new AlgorithmIdentifier(new DerObjectIdentifier("1.2.804.2.1.1.1.1.3.1.1"));
    /// <summary>
    /// Password of every container NewKey creates; the tests reuse it to open, check and re-encrypt
    /// those containers.
    /// </summary>
    static readonly byte[] Pass = System.Text.Encoding.UTF8.GetBytes("secret");

    // A certificate around spki, made with BouncyCastle; the signature value is not checked by these tests.
    static byte[] MakeCert(SubjectPublicKeyInfo spki, string cn, int serial, X509Name name = null)
    {
        // The same name is used as both issuer and subject, so every certificate built here is
        // self-issued.
        name = name ?? new X509Name("CN=" + cn + ",O=Shop,C=UA");
        var tbs = new V3TbsCertificateGenerator();
        tbs.SetSerialNumber(DerInteger.ValueOf(serial));
        tbs.SetIssuer(name);
        tbs.SetSubject(name);
        // Fixed dates, so the parse test can expect dtBeg to start with 240102030405 (2024-01-02
        // 03:04:05 as YYMMDDhhmmss) and dtEnd with 260102030405.
        tbs.SetStartDate(new Org.BouncyCastle.Asn1.X509.Time(new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc)));
        tbs.SetEndDate(new Org.BouncyCastle.Asn1.X509.Time(new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc)));
        tbs.SetSignature(DstuLe);
        tbs.SetSubjectPublicKeyInfo(spki);
        var ext = new X509ExtensionsGenerator();
        // DigitalSignature is bit 0x80 and NonRepudiation bit 0x40, so the parsed KeyUsage is
        // expected to be 0xC0.
        ext.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.NonRepudiation));
        tbs.SetExtensions(ext.Generate());
        return new DerSequence(tbs.GenerateTbsCertificate(), DstuLe, new DerBitString(new DerOctetString(new byte[64]))).GetDerEncoded();
    }

    static byte[] BouncyCastleDstuCert(X509Name name = null)
    {
        var gen = new Dstu4145KeyPairGenerator();
        // A fresh random key pair on each call, so no two certificates share a key.
        gen.Init(new ECKeyGenerationParameters(new ECNamedDomainParameters(Curve, Dstu4145NamedCurves.GetByOid(Curve)), new SecureRandom()));
        AsymmetricCipherKeyPair kp = gen.GenerateKeyPair();
        byte[] q = Dstu4145PointEncoder.EncodePoint(((ECPublicKeyParameters)kp.Public).Q);
        Array.Reverse(q); // dstu4145le: little-endian key
        // The key's parameters carry only the curve OID.
        var spki = new SubjectPublicKeyInfo(new AlgorithmIdentifier(DstuLe.Algorithm, new Org.BouncyCastle.Asn1.UA.Dstu4145Params(Curve)), new DerOctetString(q));
        return MakeCert(spki, "Test Cashier", 0x1234567, name);
    }

    // A key container and a certificate for its key, through CSP.createSimpleCertRequest.
    static (byte[] cont, byte[] cert) NewKey(string cn, int serial)
    {
        var ri = new UARequestInfo();
        ri.subject.Name = cn;
        // The assertion confirms that the subject name survives into the request that
        // createSimpleCertRequest returns.
        ContRequestBlock b = CSP.createSimpleCertRequest(ri, CSP.DSTU4145_PB6, Pass);
        Assert.Equal(cn, CSP.getUARequestInfo(b.request).subject.Name);
        // The certificate takes its public key from the container's own PKCS#10 request, so
        // checkKeyPair should accept this certificate with this container.
        var req = new Pkcs10CertificationRequest(b.request);
        return (b.cont, MakeCert(req.GetCertificationRequestInfo().SubjectPublicKeyInfo, cn, serial));
    }

    [Fact]
    public void PrimitivesRoundTripInSequence()
    {
        var seq = new CSPLibNET2.Sequence();
        seq.add(new OctetString(new byte[] { 1, 2, 0xFF })).add(new CSPLibNET2.Boolean { value = true }).add(new Enumerated { value = 5 })
            .add(new ShortInteger { value = 40000 });
        byte[] der = seq.EncodeByteArray();
        // The expected bytes come from BouncyCastle; 40000 is 0x9C40, whose top bit is set, so the
        // INTEGER needs a leading zero byte and encodes as 00 9C 40.
        Assert.Equal(new DerSequence(new DerOctetString(new byte[] { 1, 2, 0xFF }), DerBoolean.True, new DerEnumerated(5), new DerInteger(40000)).GetDerEncoded(), der);

        var os = new OctetString(); var b = new CSPLibNET2.Boolean(); var en = new Enumerated(); var i = new ShortInteger();
        // Decoding fills the element objects that were added, in the order they were added, and
        // the values are read back from those objects.
        new CSPLibNET2.Sequence().add(os).add(b).add(en).add(i).DecodeByteArray(der);
        Assert.Equal(new byte[] { 1, 2, 0xFF }, os.value);
        Assert.True(b.value);
        Assert.Equal(5, en.value);
        Assert.Equal(40000, i.value);
    }

    [Fact]
    public void RecipientInfosDecodeTheirStandardForms()
    {
        var alg = new AlgorithmIdentifier(new DerObjectIdentifier("1.2.804.2.1.1.1.1.1.1.5"));
        var keyId = new DerOctetString(new byte[] { 1, 2, 3 });
        byte[] ktri = new Org.BouncyCastle.Asn1.Cms.KeyTransRecipientInfo(new Org.BouncyCastle.Asn1.Cms.RecipientIdentifier(keyId), alg, new DerOctetString(new byte[] { 4 })).GetDerEncoded();
        var kt = new KeyTransRecipientInfo();
        kt.DecodeByteArray(ktri);
        // The subjectKeyIdentifier choice of the recipient identifier is reported as index 1.
        Assert.Equal(1, kt.rid.index);
        Assert.Equal(keyId.GetOctets(), kt.subjectKeyIdentifier.value);
        // Re-encoding must reproduce BouncyCastle's bytes exactly, which shows that decoding keeps
        // every field.
        Assert.Equal(ktri, kt.EncodeByteArray());

        // A key agreement without the optional user keying material
        var rek = new Org.BouncyCastle.Asn1.Cms.RecipientEncryptedKey(new Org.BouncyCastle.Asn1.Cms.KeyAgreeRecipientIdentifier(
            new Org.BouncyCastle.Asn1.Cms.RecipientKeyIdentifier(keyId, null, null)), new DerOctetString(new byte[] { 5 }));
        byte[] kari = new Org.BouncyCastle.Asn1.Cms.KeyAgreeRecipientInfo(new Org.BouncyCastle.Asn1.Cms.OriginatorIdentifierOrKey(new SubjectKeyIdentifier(keyId)),
            null, alg, new DerSequence(rek)).GetDerEncoded();
        var ka = new KeyAgreeRecipientInfo();
        ka.DecodeByteArray(kari);
        // The absent keying material decodes to a null value instead of an empty one.
        Assert.Null(ka.ukm.value);
        Assert.Equal(keyId.GetOctets(), ka.subjectKeyIdentifier.value);
        Assert.Equal(1, ka.keys.count());
        Assert.Equal(kari, ka.EncodeByteArray());
    }

    [Fact]
    public void CertificateParsesDstuCertificateMadeByBouncyCastle()
    {
        byte[] der = BouncyCastleDstuCert();
        var cert = new Certificate();
        cert.DecodeByteArray(der);
        UACertificateInfo info = cert.toUACertificateInfo();
        Assert.Equal("Test Cashier", info.subject.Name);
        Assert.Equal("Shop", info.subject.OrganizationName);
        Assert.StartsWith("240102030405", info.dtBeg);
        Assert.StartsWith("260102030405", info.dtEnd);
        Assert.Equal(0xC0, info.KeyUsage);

        // A name in a BMPString, as some CAs write it
        var bmp = X509Name.GetInstance(new DerSequence(new DerSet(new DerSequence(X509Name.CN, new DerBmpString("Іваненко Іван")))));
        var bmpCert = new Certificate();
        // The BMP name is given as both issuer and subject of the certificate.
        bmpCert.DecodeByteArray(BouncyCastleDstuCert(bmp));
        Assert.Equal("Іваненко Іван", bmpCert.toUACertificateInfo().subject.Name);

        // OtherCertID (CAdES reference) of that certificate, DER round trip
        var id = new OtherCertID();
        id.setCertID(cert);
        byte[] enc = id.EncodeByteArray();
        var id2 = new OtherCertID();
        id2.DecodeByteArray(enc);
        // The hash stored in the reference must match the certificate's original DER and reject
        // other bytes, while the issuer and the serial number are copied from the parsed
        // certificate.
        Assert.True(id2.certHash.VerifyHash(der));
        Assert.False(id2.certHash.VerifyHash(new byte[] { 1 }));
        Assert.True(id2.issuer.EqualsTo(cert.issuer));
        Assert.Equal(cert.serialNumber.value, id2.serialNumber.value);
        Assert.Equal(enc, id2.EncodeByteArray());
    }

    [Fact]
    public void KeyContainerPassword()
    {
        var (cont, cert) = NewKey("A", 1);
        // The decrypted key is kept so it can be compared with the key read again after the
        // password change.
        byte[] key = CSP.loadKeystorage(cont, Pass);
        var wrong = Assert.Throws<CryptoLibException>(() => CSP.loadKeystorage(cont, new byte[] { 1 }));
        Assert.Equal(CryptoLibErrors.BAD_PASSWORD, wrong.getErrorCode());
        Assert.True(CSP.checkKeyPair(cert, cont, Pass));

        // With a wrong old password the change returns null instead of throwing, unlike
        // loadKeystorage above.
        Assert.Null(CSP.changeKeystoragePassword(cont, new byte[] { 1 }, Pass));
        byte[] cont2 = CSP.changeKeystoragePassword(cont, Pass, new byte[] { 7, 7 });
        // The new container opens only with the new password and holds the same key bytes.
        Assert.Equal(key, CSP.loadKeystorage(cont2, new byte[] { 7, 7 }));
    }

    [Fact]
    public void SignVerifyAndEncryptBetweenTwoKeys()
    {
        var (contA, certA) = NewKey("A", 1);
        var (contB, certB) = NewKey("B", 2);
        // The check fails when the certificate and the container belong to different keys.
        Assert.False(CSP.checkKeyPair(certA, contB, Pass));
        byte[] data = System.Text.Encoding.UTF8.GetBytes("hello");

        byte[] signed = CSP.signData(data, contA, Pass, certA);
        Assert.Equal(data, CSP.getSignedDataContent(signed));
        Assert.Equal(certA, CSP.getSignedDataCertificate(signed, 0));
        // Only the signer's certificate is embedded, so index 1 gives null.
        Assert.Null(CSP.getSignedDataCertificate(signed, 1));
        Assert.True(CSP.verifyData(signed, certA));
        byte[] bad = (byte[])signed.Clone();
        // Flips the lowest bit of the first byte that equals 'h'; any change to the signed bytes
        // must make verification fail.
        bad[Array.IndexOf(bad, (byte)'h')] ^= 1;
        Assert.False(CSP.verifyData(bad, certA));

        // A encrypts to B using its own container and B's certificate; B decrypts using its own
        // container and A's certificate.
        byte[] env = CSP.encryptData(data, contA, Pass, certB, null, CSP.DEFAULT);
        Assert.Equal(data, CSP.decryptData(env, contB, Pass, certA, null));

        // The key's own algorithm signs when no certificate is given, and a hasher named by its
        // OID alone verifies.
        var sk = new PrivateKeyInfo();
        sk.DecodeByteArray(CSP.loadKeystorage(contA, Pass));
        var ocsp = (BasicOCSPResponse)BasicOCSPResponse.factory.Clone();
        ocsp.producedAt.setValue("20260101000000Z");
        ocsp.SetSignature(sk, null);
        var cert = new Certificate();
        cert.DecodeByteArray(certA);
        // The response was signed with A's private key, so A's certificate must verify it.
        Assert.True(ocsp.VerifySignature(cert));
        var hasher = new ObjectToken();
        hasher.CreateObject(Gost34311Hasher.getoid());
        hasher.FreeObject();
        byte[] sig = sk.EvalDataSign(data, cert.publicKeyOID, null);
        Assert.True(cert.pkinfo.VerifyDataSign(data, sig, cert.publicKeyOID, hasher));
    }

    [Fact]
    public void Pkcs12DstuKey()
    {
        var (cont, cert) = NewKey("A", 1);
        byte[] pk8 = CSP.loadKeystorage(cont, Pass);
        // EncryptedPrivateKeyInfo under PBES2, in a PKCS#12 file made by the library's PfxContainer
        var pbes = new PBES2();
        // PBES2 takes the password after cp1251ToUtf8, whereas PfxContainer and PfxGetFile take
        // the raw Pass.
        byte[] encrypted = pbes.Encrypt(pk8, Utils.cp1251ToUtf8(Pass));
        var epki = new CSPLibNET2.Sequence();
        // An EncryptedPrivateKeyInfo: the PBES2 algorithm with its parameters, then the encrypted
        // key octets.
        epki.add(new ObjectToken(PBES2.getoid(), pbes)).add(new OctetString(encrypted));
        var pfx = new PfxContainer(Pass);
        byte[] keyId = new byte[] { 9, 8, 7 };
        pfx.AddShroudedKey(epki.EncodeByteArray(), keyId);
        byte[] file = pfx.Export();

        Assert.Equal(1, CSP.PfxGetFileCount(file, Pass, 2));
        string publicKeyId;
        byte[] got = CSP.PfxGetFile(file, Pass, 2, 0, out publicKeyId);
        // The key identifier given to AddShroudedKey comes back as its hex string.
        Assert.Equal(Codec.toHexString(keyId), publicKeyId);
        // The extracted bytes form a container that opens with Pass to the original key, and that
        // key still matches certificate A.
        Assert.Equal(pk8, CSP.loadKeystorage(got, Pass));
        Assert.True(CSP.checkKeyPair(cert, got, Pass));
    }
}
