/*
 * Represents a CMS SignedData value and both produces and checks its signatures. The default
 * constructor chains the fields into contentseq in wire order: version, digest algorithm set,
 * encapsulated content, optional [0] certificates, optional [1] revocation info, then signer
 * infos. Because of that chain, encoding and decoding of every field pass through that one
 * sequence. The signing constructor stores the content and calls SetSignature, which hashes the
 * content, builds signed attributes, signs them, appends a SignerInfo and may add the signer
 * certificate. VerifySignature walks signerInfos, finds a certificate for a signer, re-checks the
 * signed attributes against the content and verifies the signature. SetSignature reads the public
 * flags, so they must be set before it runs.
 */
using System;

namespace CSPLibNET2 {

public class CMSSignedData : CMSContent {
    /// <summary>
    /// The actual encoded body. The constructor points the inherited content field at it, so what
    /// is added to it is what gets encoded and decoded.
    /// </summary>
    public Sequence contentseq = new Sequence();
    public ShortInteger version = new ShortInteger();   // INTEGER
    public ObjectTokenList digestAlgorithms = new ObjectTokenList();    // SET OF AlgorithmIdentifier
    public ObjectToken contentInfo = new ObjectToken(); // EncapsulatedContentInfo
    public Constructed certificates = new Constructed(); // [0] IMPLICIT CertificateSet OPTIONAL
    public Set revocationInfoChoices = new Set();   // [1] IMPLICIT RevocationInfoChoices OPTIONAL
    public Set signerInfos = new Set(); // SET OF SignerInfo
    /// <summary>
    /// Read only in SetSignature. When true, the signer certificate is added to certificates unless
    /// an equal one is already there.
    /// </summary>
    public bool includeCert = true;
    /// <summary>
    /// When false, SetSignature drops the content object after signing, giving detached data.
    /// Verification then needs the content passed in as extdata.
    /// </summary>
    public bool storeContent = true;
    /// <summary>
    /// Any of forceExtendedSyntax, includeSigningTime, a cleared storeContent or extra attributes
    /// makes SetSignature sign attributes instead of the raw content. Both flags default to true,
    /// so by default attributes are always signed.
    /// </summary>
    public bool forceExtendedSyntax = true;
    public bool includeSigningTime = true;
    /// <summary>
    /// Chooses the SignerIdentifier form written by SetSignature. The signing constructor switches
    /// it to issuer and serial when the certificate key uses an EcdsaSigner.
    /// </summary>
    public Interface.IdentificationMode signerIdent = Interface.IdentificationMode.imByKeyId;
    public CMSSignedData() {
        content = contentseq;
        // Tag 49 is SET (17) plus the constructed bit 0x20. 0xA0 and 0xA1 are the context class
        // 0x80 plus 0x20, with tag numbers 0 and 1, matching the [0] and [1] markers on the
        // fields.
        contentseq.add(version).add(digestAlgorithms.@in(49)).add(contentInfo)
                .add(Token.IMPLICIT(0xA0, certificates.of(Certificate.factory).optional()))
                .add(Token.IMPLICIT(0xA1, revocationInfoChoices.of(RevocationInfoChoice.factory).optional()))
                .add(signerInfos.of(SignerInfo.factory));
        oid = signedDataOID;
    }
    /// <summary>
    /// cert must not be null. The content is stored first because SetSignature reads it back from
    /// contentInfo.
    /// </summary>
    public CMSSignedData(CMSContent c, Interface.PrivateKeyInfo sk, Certificate cert, bool _storeContent, ObjectTokenList attrs = null, byte[] digestValue = null, byte[] encodedCertificate = null) : this() {
        oid = signedDataOID;
        storeContent = _storeContent;
        contentInfo.setObject(c);
        if (cert.GetPublicKeyAlgorithm().getObject() is EcdsaSigner) {
            signerIdent = Interface.IdentificationMode.imBySerialNumber;
        }
        SetSignature(sk, cert, attrs, digestValue, encodedCertificate);
    }

    public static string getoid() { return signedDataOID; }

    /// <summary>
    /// Returns a fresh empty instance, as Codec.copy expects; copy then fills it by encoding the
    /// source and decoding into it.
    /// </summary>
    public override object Clone() { return new CMSSignedData(); }

    public override string getName() { return "SignedData"; }
    public CMSContent getContent() {
        // Throws code 2021 when the encapsulated object is absent or not a CMSContent, unlike
        // getObject, which falls back to the base result.
        if (!(contentInfo.getObject() is CMSContent)) 
            throw new CryptoLibException(2021, "CMSSignedData.getContent: invalid CMSContent type");
        return (CMSContent)contentInfo.getObject();
    }
    public override CMSContent getObject() {
        Codec o = contentInfo.getObject();
        if (o is CMSContent) return (CMSContent)o;
        else return base.getObject();
    }

    public bool VerifySignature(Certificate signer) {
        return VerifySignature(signer, null);
    }

    /// <summary>
    /// Embedded content, when present, replaces extdata. Signers with no matching certificate are
    /// skipped. The result for the first signer that has one is returned, and code 2010 is thrown
    /// when no signer matches.
    /// </summary>
    public bool VerifySignature(Certificate signer, byte[] extdata) {
        byte[] innerEmbeddedContent = null;
        if (contentInfo.hasObject() && contentInfo.getObject() is CMSContent) {
            innerEmbeddedContent = ((CMSContent)contentInfo.getObject()).getBytes();
            extdata = innerEmbeddedContent;
        }
        if (extdata == null) throw new CryptoLibException(2013, "CMSSignedData::VerifySignature: signed content not found");
        for (int k = 0; k < signerInfos.count(); k++) {
            SignerInfo si = (SignerInfo)signerInfos.at(k);
            Certificate cert = null;
            // try self certificate
            if (signer != null) {
                if (Same(si.sid.id, signer) || Same(si.sid.name, si.sid.sn.value, signer)) cert = signer;
            } else {
                // find in associated certificates
                for (int i = 0; i < certificates.count(); i++)
                    if (certificates.at(i) is Certificate) {
                        Certificate s = (Certificate)certificates.at(i);
                        if (Same(si.sid, s)) { cert = s; break; }
                    }
            }
            if (cert != null) {
                byte[] signature;
                // SetSignature stores only the inner value of a DSTU signature's OCTET STRING, so
                // the full encoding is rebuilt here for the verifier.
                if (Dstu4145Signer.isDstu(cert.pkinfo.alg.getSignerOID())) {
                    signature = si.signature.getEncoded();
                } else {
                    signature = si.signature.value;
                }
                
                byte[] signedData;
                if (si.signedAttrs.count() > 0) {
                    // signing attributes
                    if (!(si.digest.getObject() is Interface.Hasher) || !(si.signatureAlg.getObject() is Interface.Signer))
                        throw new CryptoLibException(2026, "CMSSignedData::VerifySignature: Can't get signer from certificate");

                    Interface.Hasher h = (Interface.Hasher)si.digest.getObject();
                    // message digest
                    if (!(si.signedAttrs.get(MessageDigestEx.getoid()) is MessageDigestEx)) throw new CryptoLibException(2006, "CMSSignedData::VerifySignature: MessageDigest signed attribute expected");
                    MessageDigestEx md = (MessageDigestEx)si.signedAttrs.get(MessageDigestEx.getoid());
                    // On a mismatch, the hash is recomputed once after loading the certificate's
                    // DKE into the hasher, the same step SetSignature takes before hashing. A
                    // second mismatch returns false rather than throwing.
                    if (!Utils.Equals(md.digest.value, h.EvalHash(extdata))) {
                        // DKE check
                        if (h is Interface.StoreDKE && cert.pkinfo.getHasher() is Interface.StoreDKE) {
                            ((Interface.StoreDKE)h).setDKE(((Interface.StoreDKE)cert.pkinfo.getHasher()).getDKE());
                            if (!Utils.Equals(md.digest.value, h.EvalHash(extdata))) {
                                return false;
                            }
                        } else {
                            return false;
                        }
                    }
                    // content-type
                    if (!(si.signedAttrs.get(ContentType.getoid()) is ContentType)) throw new CryptoLibException(2006, "CMSSignedData::VerifySignature: ContentType signed attribute expected");
                    // A differing content-type OID throws code 2021 instead of returning false.
                    if (!Utils.Equals(((ContentType)si.signedAttrs.get(ContentType.getoid())).type.value, contentInfo.getoid())) throw new CryptoLibException(2021, "CMSSignedData::VerifySignature: ContentType and ContentInfo have different oids");
                                        // signing certificate v2
                    SigningCertificateV2 scv2 = (SigningCertificateV2)si.signedAttrs.get(SigningCertificateV2.getoid());
                    // Only the first ESSCertIDv2 is checked, and only when it carries issuer and
                    // serial; an absent attribute passes.
                    if (scv2 != null && scv2.certs.count() > 0 && scv2.getCertId(0).issuerSerial.present() && !Same(scv2.getCertId(0).serialNumber, cert.serialNumber))
                        throw new CryptoLibException(2049, "SigningCertificateV2 and certificate have different serial numbers");
                    signedData = si.signedAttrs.getEncoded();
                    // The signature covers the attributes with the SET OF tag 0x31 in the first
                    // byte. SetSignature writes the same byte at signing time, so this byte must
                    // match on both sides.
                    signedData[0] = (byte)((byte)Constants.SET | Constants.CONSTRUCTED);
                } else {
                    // no signed attributes
                    if (extdata == innerEmbeddedContent) {
                        signedData = innerEmbeddedContent;
                    } else {
                        throw new CryptoLibException(2021, "CMSSignedData::VerifySignature: unknown CMS content with oid:" + contentInfo.getoid());
                    }
                }
                return cert.pkinfo.VerifyDataSign(signedData, signature, si.signatureAlg, si.digest);
            }
        }
        throw new CryptoLibException(2010, "CMSSignedData.VerifySignature can't locate any signer certificate");
    }

    //! NOTE: content should be already set before SetSignature invocation
    public void SetSignature(Interface.PrivateKeyInfo sk, Certificate cert, ObjectTokenList attrs, byte[] digestValue = null, byte[] encodedCertificate = null) {
        // Version is 1 when the content is plain data, otherwise 3, and it is recomputed on each
        // call.
        version.value = Utils.Equals(contentInfo.getoid(), dataOID) ?
            1 : 3;
        // contentInfo must already hold a CMSContent or this cast throws. A null byte result is
        // accepted below only with a precomputed digestValue, and it also forces signed
        // attributes.
        byte[] sourceData = ((CMSContent)contentInfo.getObject()).getBytes();

        // Example with the defaults: forceExtendedSyntax is true, so signedAttr is true whatever
        // the other terms are.
        bool signedAttr = forceExtendedSyntax || !storeContent || attrs != null || includeSigningTime ||
                          sourceData == null;

        if (sourceData == null && digestValue == null)
            throw new CryptoLibException(2021, "CMSSignedData.SetSignature unknown CMS content with oid: " + contentInfo.getoid());
        // find appropriated signer
        SignerInfo si = new SignerInfo();
        // The signature algorithm comes from the certificate's public key OID, and the digest
        // comes from that signer's hasher, so the certificate alone fixes both algorithms.
        si.signatureAlg.CreateObject(cert.GetPublicKeyOID());
        Codec c = (Codec)si.signatureAlg.getObject();
        Interface.Signer signer = null;
        if (c is Interface.Signer) signer = (Interface.Signer)c;
        if (signer == null) throw new CryptoLibException(2026, "CMSSignedData.SetSignature Can't get signer from certificate " + cert.GetPublicKeyOID());
        // install digest
        si.digest.CreateObject(signer.getHasher().getHasherOID());

        // Each digest OID is listed once, even when several signers share it.
        if (digestAlgorithms.findObject(si.digest.getoid(), 0) == null) {
            digestAlgorithms.add(new ObjectToken(si.digest.getoid(), null));
        }
        Interface.Hasher h = (Interface.Hasher)si.digest.getObject();
        byte[] dataToSign;
        if (signedAttr) {
            // Loads the certificate's DKE into the hasher before hashing, so the digest matches
            // what VerifySignature computes on its retry.
            if (h is Interface.StoreDKE && cert.pkinfo.getHasher() is Interface.StoreDKE) {
                ((Interface.StoreDKE)h).setDKE(((Interface.StoreDKE)cert.pkinfo.getHasher()).getDKE());
            }
            // A caller-supplied digestValue is used as it is and is not checked against the
            // content.
            if (digestValue == null) digestValue = h.EvalHash(sourceData);
            si.signedAttrs.add(new ObjectToken().setObject(MessageDigestEx.getoid(), new MessageDigestEx(digestValue)));
            si.signedAttrs.add(new ObjectToken().setObject(ContentType.getoid(), new ContentType(contentInfo.getoid())));
            si.signedAttrs.add(new ObjectToken().setObject(SigningCertificateV2.getoid(), new SigningCertificateV2().addCertId(new ESSCertIDv2().SetCertificate(cert, encodedCertificate))));

            // Extra attributes come after the message digest, content type and signing certificate
            // attributes.
            if (attrs != null) for (int k = 0; k < attrs.count(); k++) si.signedAttrs.add(attrs.at(k));
            // signature
            dataToSign = si.signedAttrs.getEncoded();
            dataToSign[0] = (byte)((byte)Constants.SET | Constants.CONSTRUCTED);
        } else {
            dataToSign = sourceData;
        }
        // Signs the attribute encoding, or the raw content when no attributes are used, with the
        // algorithm tokens built above.
        byte[] dataSign = sk.EvalDataSign(dataToSign, si.signatureAlg, si.digest);
        // install signerIdentifier and specific attributes
        switch (signerIdent) {
        case Interface.IdentificationMode.imByKeyId:
            si.sid.setid(cert.getSubjectKeyId());
            si.sid.select(1);
            break;
        case Interface.IdentificationMode.imBySerialNumber:
        case Interface.IdentificationMode.imAsIs:
            si.sid.setsn(cert.issuer, cert.serialNumber.value);
            si.sid.select(0);
            break;
        }
        // DSTU signers return an encoded OCTET STRING, and only its value is stored. A malformed
        // result, or one with trailing bytes, throws code 2026.
        if (Dstu4145Signer.isDstu(cert.pkinfo.alg.getSignerOID())) {
            OctetString os = new OctetString();
            try {
                os.DecodeByteArray(dataSign);
            } catch (Exception) {
                throw new CryptoLibException(2026, "CMSSignedData.SetSignature wrong signature format. Signer oid: " + si.signatureAlg.getoid());
            }
            si.signature.value = os.value;
        } else {
            si.signature.value = dataSign;
        }
        // Each call appends another SignerInfo, so calling SetSignature again adds a co-signer.
        signerInfos.add(si);

        // if required install certificates
        if (includeCert) {
            bool exists = false;
            // Duplicates are found first by matching the new signer identifier against decoded
            // certificates, then by comparing raw bytes with encodedCertificate.
            for (int k = 0; k < certificates.count() && !exists; k++) {
                Certificate c1 = certificates.at(k) as Certificate;
                if (c1 != null)
                    if (Same(si.sid, c1)) { exists = true; break; }
            }
            // expression is searching the same without decoding
            if (!exists && encodedCertificate != null) {
                for(int k = 0; k < certificates.count(); k++)
                    if (Utils.Equals(certificates.at(k).getEncoded(), encodedCertificate)) {
                        exists = true;
                        break;
                    }
            }
            if (!exists)
                certificates.add(encodedCertificate == null ? (Token)Codec.copy(cert) : new EncodedToken(encodedCertificate));
        }
        // assembling
        if (!storeContent) {
            // Cleared only after signing, because the content was needed to compute the digest.
            contentInfo.@object = null;
        }
    }
    // Codec implementation
    public static CMSSignedData factory = new CMSSignedData();
}
}
