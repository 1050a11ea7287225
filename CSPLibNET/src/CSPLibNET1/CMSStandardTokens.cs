/*
 * Builds and reads CMS structures: enveloped (encrypted) data, signed data, and the signed
 * attributes they use. For encryption, a symmetric cypher chosen by OID generates a fresh key and
 * encrypts the encoded content token. That key is then wrapped for a recipient either by key
 * transport (RecipientInfo alternative 0) or by key agreement (alternative 1). DecryptData walks
 * the recipient list to recover the key, then decrypts and decodes the content. For signing,
 * SetSignature adds a SignerInfo, signing either the content bytes or a re-tagged encoding of the
 * signed attributes, and VerifySignature checks one in the same way. An optional encrdke byte
 * array is handed to every algorithm object that implements StoreDKE.
 */
using System;
using System.Collections.Generic;

namespace CSPLibNET1;

/// <summary>
/// Signed attribute holding a list of ESSCertIDv2 entries. SetSignature stores one built from the
/// signer certificate, and VerifySignature compares the serial number of entry 0 with the signer's
/// serial.
/// </summary>
public class SigningCertificateV2 : Sequence
{
    /// <summary>
    /// Inner list of ESSCertIDv2 entries; the constructor makes it the only child of this sequence.
    /// </summary>
    public Sequence certs = new();

    public SigningCertificateV2()
    {
        // Declares ESSCertIDv2 as the element template of certs and adds certs as this sequence's
        // single element, so encoding or decoding this object goes through the list.
        add(certs.of(new ESSCertIDv2()));
    }

    /// <summary>
    /// Returns this so the call can be chained inside an expression, as SetSignature does when
    /// building the attribute.
    /// </summary>
    public SigningCertificateV2 addCertId(ESSCertIDv2 certId)
    {
        certs.add(certId);
        return this;
    }

    /// <summary>
    /// Casts the i-th element of certs; a null element passes the cast as null.
    /// </summary>
    public ESSCertIDv2? getCertId(int i)
    {
        return (ESSCertIDv2?)certs.at(i);
    }

    /// <summary>
    /// Static and hiding the base; this string is the key used to store and look up the attribute
    /// in SignerInfo.signedAttrs.
    /// </summary>
    public static new string getoid()
    {
        return "1.2.840.113549.1.9.16.2.47";
    }

    /// <summary>
    /// Returns a new empty instance; entries in certs are not carried over.
    /// </summary>
    public override object? Clone()
    {
        return new SigningCertificateV2();
    }
}

/// <summary>
/// EnvelopedData content plus static helpers that create, extend, decrypt and list the recipients
/// of an envelope held in an ObjectToken.
/// </summary>
public class CMSEnvelopedData : CMSContent
{
    /// <summary>
    /// Sequence that becomes content; the constructor adds the fields below to it in encoding
    /// order.
    /// </summary>
    public Sequence contentseq = new();
    public ShortInteger version = new();
    public OriginatorInfo originatorInfo = new();
    public Set recipientInfos = new();
    public EncryptedContentInfo encryptedContentInfo = new();
    public ObjectTokenList unprotectedAttrs = new();

    /// <summary>
    /// Wires the fields into contentseq. The order of the add calls is the order in which they are
    /// encoded and decoded, and the two tagged fields are optional, so they may be absent.
    /// </summary>
    public CMSEnvelopedData()
    {
        oid = envelopedDataOID;
        content = contentseq;
        
        contentseq.add(version)
            .add(Token.IMPLICIT(128, originatorInfo.optional()))
            .add(recipientInfos.of(RecipientInfo.factory))
            .add(encryptedContentInfo)
            .add(Token.IMPLICIT(129, unprotectedAttrs.optional()));
    }

    /// <summary>
    /// Used with ObjectToken.CreateObject to make a new CMSEnvelopedData inside a token.
    /// </summary>
    public static new string getoid()
    {
        return envelopedDataOID;
    }

    /// <summary>
    /// Returns a fresh, unfilled envelope rather than a copy of this one.
    /// </summary>
    public override object? Clone()
    {
        return new CMSEnvelopedData();
    }

    public override string getName()
    {
        return "EnvelopedData";
    }

    /// <summary>
    /// True only when both the issuer name encodings and the raw serial-number bytes are equal.
    /// </summary>
    public static bool Same(IssuerAndSerialNumber isn, Certificate cert)
    {
        return Codec.equals(isn.issuer.getEncoded(), cert.issuer.getEncoded()) && Codec.equals(isn.sn.value, cert.serialNumber.value);
    }

    /// <summary>
    /// Compares a stored key identifier with the key id of a public key.
    /// </summary>
    public static bool Same(OctetString keyid, PublicKeyInfo pk)
    {
        return Codec.equals(keyid.value, pk.getKeyId());
    }

    /// <summary>
    /// Same check against a private key, comparing with the id of its public key; DecryptData uses
    /// this when no recipient certificate is given.
    /// </summary>
    public static bool Same(OctetString keyid, PrivateKeyInfo sk)
    {
        return Codec.equals(keyid.value, sk.getPublicKeyId());
    }

    /// <summary>
    /// First step of the two-step API. It creates a CMSEnvelopedData inside envelope, encrypts data
    /// under a new symmetric key and returns that key in plain form. The caller must then pass the
    /// key to EncryptKey once for each recipient.
    /// </summary>
    public static byte[] SymmetricEncryptData(ObjectToken envelope, CMSContent data, byte[]? encrdke, string dataEncryptorOID)
    {
        // The whole content token is encrypted, not just the content bytes, so DecryptData can
        // decode an ObjectToken from the plaintext.
        var datatoken = new ObjectToken().setObject((StoreOid)data);
        var penvelope = (CMSEnvelopedData)envelope.CreateObject(getoid());
        penvelope.version.value = 2;

        penvelope.encryptedContentInfo.type.value = data.getOID();

        // Creates the algorithm object inside encrAlg from the OID. It must be both a Cypher and a
        // SymmetricKeyGenerator, or the method throws 10202.
        object? encrAlgOo = penvelope.encryptedContentInfo.encrAlg.CreateObject(dataEncryptorOID);
        if (encrAlgOo is not Cypher cypher || encrAlgOo is not SymmetricKeyGenerator)
            throw new CryptoLibException(10202, $"SymmetricEncryptData: Can't create Symmetric Cypher with oid {dataEncryptorOID}");

        // A new key is generated on every call; nothing is reused between envelopes.
        var deskey = ((SymmetricKeyGenerator)cypher).GenerateKey(null);
        // encrdke is passed on only when it is non-null and the cypher implements StoreDKE;
        // otherwise it is ignored.
        if (cypher is StoreDKE storeDkeCypher && encrdke != null) storeDkeCypher.setDKE(encrdke);

        penvelope.encryptedContentInfo.encrContent.value = cypher.Encrypt(datatoken.getEncoded(), deskey); 
        // Marks the content as set. Both EncryptKey overloads throw 10213 unless this flag is
        // present.
        penvelope.encryptedContentInfo.encrContent.updated();
        return deskey;
    }

    /// <summary>
    /// Adds a key-transport recipient to an envelope already filled by SymmetricEncryptData. The
    /// key is encrypted with the recipient certificate's public key, and the same token is
    /// returned.
    /// </summary>
    public static ObjectToken EncryptKey(ObjectToken envelope, byte[] key, Certificate recipient, byte[]? encrdke, string keyEncryptorOID)
    {
        var recipientkey = recipient.pkinfo;

        var envelopeobj = envelope.getObject();
        if (envelopeobj is not CMSEnvelopedData penvelope)
            throw new CryptoLibException(10212, "EncryptKey: envelope isn't a CMSEnvelopedData");

        if (!penvelope.encryptedContentInfo.encrContent.isupdated())
            throw new CryptoLibException(10213, "EncryptKey: envelope doesn't have content");

        var recipientinfo = new RecipientInfo();
        // Alternative 0 is the key-transport form; DecryptData and EnumRecipientsPKID both treat
        // index 0 as ktri.
        recipientinfo.select(0);

        var ktri = recipientinfo.ktri;
        ktri.version.value = 2;
        // Identifies the recipient by subject key identifier (rid alternative 1) rather than by
        // issuer and serial number.
        ktri.rid.select(1);
        ktri.subjectKeyIdentifier.value = Utils.getCopy(recipient.getSubjectKeyId());

        object? encrAlgOo = ktri.encrAlg.CreateObject(keyEncryptorOID);
        // The key-encryption object must be both a Cypher and an AsymmetricKeyGenerator; otherwise
        // the method throws 10201.
        if (encrAlgOo is Cypher cypher && encrAlgOo is AsymmetricKeyGenerator)
        {
            if (cypher is StoreDKE storeDkeCypher && encrdke != null) storeDkeCypher.setDKE(encrdke);
            ((AsymmetricKeyGenerator)cypher).ValidateParameters(recipientkey.alg.getObject());
            ktri.encryptedKey.value = cypher.Encrypt(key, recipientkey.getBytes());
            ((AsymmetricKeyGenerator)cypher).DropParameters();

            // The RecipientInfo is appended only after encryption succeeds, so a throw leaves
            // recipientInfos unchanged.
            penvelope.recipientInfos.add(recipientinfo);
        }
        else
            throw new CryptoLibException(10201, $"Can't create Asymmetric Cypher with oid {keyEncryptorOID}"); 

        return envelope;
    }

    /// <summary>
    /// Adds a key-agreement recipient. sk is the sender's private key and is required, since it is
    /// dereferenced for the agreement. originator, when given, selects whether the sender's public
    /// key is embedded in the message.
    /// </summary>
    public static ObjectToken EncryptKey(ObjectToken envelope, byte[] key, Certificate? originator, PrivateKeyInfo? sk, Certificate recipient, byte[]? encrdke, string keyAgreementOID)
    {
        var recipientkey = recipient.pkinfo;

        var envelopeobj = envelope.getObject();
        if (envelopeobj is not CMSEnvelopedData penvelope) 
            throw new CryptoLibException(10212, "EncryptKey: envelope isn't a CMSEnvelopedData");
        
        if (!penvelope.encryptedContentInfo.encrContent.isupdated())
            throw new CryptoLibException(10213, "EncryptKey: envelope doesn't have content");

        // Key agreement sets the envelope version to 3, overriding the 2 written by
        // SymmetricEncryptData.
        penvelope.version.value = 3;

        var recipientinfo = new RecipientInfo();
        // Alternative 1 is the key-agreement form (kari).
        recipientinfo.select(1);

        var karecipinfo = recipientinfo.kari;

        object? encrAlgOo = karecipinfo.encrAlg.CreateObject(keyAgreementOID);
        if (encrAlgOo is not KeyExchanger keyExchanger)
            throw new CryptoLibException(10203, $"Can't create KeyExchanger with oid {keyAgreementOID}");

        // Loads the recipient key's parameters into the exchanger before the agreement runs.
        keyExchanger.ValidateParameters(recipientkey.alg.getObject());

        karecipinfo.version.value = 3;
        
        // Random user keying material of the size the exchanger asks for. It is stored in the
        // message because DecryptKeyAgree needs the same bytes.
        karecipinfo.ukm.value = new Dstu4145Rng().nextBytes((uint)keyExchanger.sizeofUKM());

        // With an originator certificate, its public key is embedded (alternative 2), so the
        // decrypting side needs no certificate. Without one, only sk's public key id is stored
        // (alternative 1), and the decrypting side must supply a matching originator certificate.
        if (originator != null)
        {
            karecipinfo.originator.select(2);
            karecipinfo.originatorKey.alg.CopyFrom(originator.pkinfo.alg);
            karecipinfo.originatorKey.publicKey.CopyFrom(originator.pkinfo.publicKey);
        }
        else
        {
            karecipinfo.originator.select(1);
            karecipinfo.subjectKeyIdentifier.value = sk!.getPublicKeyId();
        }

        if (keyExchanger is StoreDKE storeDkeKeyExchanger && encrdke != null) storeDkeKeyExchanger.setDKE(encrdke);

        // Empties the key list so this RecipientInfo carries exactly one encrypted key.
        karecipinfo.keys.clear();
        
        var recEncKey = new RecipientEncryptedKey();
        recEncKey.rid.select(1);
        recEncKey.subjectKeyIdentifier.value = recipientkey.getKeyId();
        // Wraps key using the recipient's public key, the sender's private key and the UKM;
        // DecryptKeyAgree reverses this with the roles swapped.
        recEncKey.encryptedKey.value = keyExchanger.EncryptKeyAgree(key, recipientkey.getBytes(), sk!.getBytes(), karecipinfo.ukm.value);

        karecipinfo.keys.add(recEncKey);
        
        penvelope.recipientInfos.add(recipientinfo);

        return envelope;
    }

    /// <summary>
    /// One-call form of SymmetricEncryptData followed by the key-transport EncryptKey. It works on
    /// a new token, generates the content key itself, and returns the token only if both steps
    /// succeed.
    /// </summary>
    public static ObjectToken EncryptData(CMSContent data, Certificate recipient, byte[]? encrdke, string dataEncryptorOID, string keyEncryptorOID)
    {
        var recipientkey = recipient.pkinfo;
        var datatoken = new ObjectToken().setObject((StoreOid)data);
        
        var envelopeToken = new ObjectToken();
        var envelope = (CMSEnvelopedData)envelopeToken.CreateObject(getoid());
        
        envelope.version.value = 2;
        envelope.encryptedContentInfo.type.value = data.getOID();

        var encrAlgOo = envelope.encryptedContentInfo.encrAlg.CreateObject(dataEncryptorOID);
        if (encrAlgOo is not Cypher cypher || encrAlgOo is not SymmetricKeyGenerator)
            throw new CryptoLibException(10202, $"Can't create Symmetric Cypher with oid {dataEncryptorOID}");

        // This generated key is encrypted only for the single recipient below and is not returned.
        var deskey = ((SymmetricKeyGenerator)cypher).GenerateKey(null);

        if (cypher is StoreDKE storeDkeCypher && encrdke != null) storeDkeCypher.setDKE(encrdke);

        envelope.encryptedContentInfo.encrContent.value = cypher.Encrypt(datatoken.getEncoded(), deskey); 
        envelope.encryptedContentInfo.encrContent.updated();
        
        var recipientinfo = new RecipientInfo();
        recipientinfo.select(0);

        var ktri = recipientinfo.ktri;
        ktri.version.value = 2;

        ktri.rid.select(1);
        ktri.subjectKeyIdentifier.value = Utils.getCopy(recipient.getSubjectKeyId());

        object? ktriEncrAlgOo = ktri.encrAlg.CreateObject(keyEncryptorOID);
        if (ktriEncrAlgOo is Cypher kCypher && ktriEncrAlgOo is AsymmetricKeyGenerator)
        {
            if (kCypher is StoreDKE storeDkeKCypher && encrdke != null) storeDkeKCypher.setDKE(encrdke);
            ((AsymmetricKeyGenerator)kCypher).ValidateParameters(recipientkey.alg.getObject());
            ktri.encryptedKey.value = kCypher.Encrypt(deskey, recipientkey.getBytes());
            ((AsymmetricKeyGenerator)kCypher).DropParameters();
            // The recipient entry is added only on success; on failure the method throws 10201.
            envelope.recipientInfos.add(recipientinfo);
        }
        else throw new CryptoLibException(10201, $"Can't create Asymmetric Cypher with oid {keyEncryptorOID}");

        return envelopeToken;
    }

    /// <summary>
    /// One-call form of SymmetricEncryptData followed by the key-agreement EncryptKey, using
    /// version 3. sk must be non-null, and originator decides whether the sender's public key is
    /// embedded.
    /// </summary>
    public static ObjectToken EncryptData(CMSContent data, Certificate? originator, PrivateKeyInfo? sk, Certificate recipient, byte[]? encrdke, string dataEncryptorOID, string keyAgreementOID)
    {
        var recipientkey = recipient.pkinfo;
        var datatoken = new ObjectToken().setObject((StoreOid)data);
        
        var envelopeToken = new ObjectToken();
        var envelope = (CMSEnvelopedData)envelopeToken.CreateObject(getoid());
        
        envelope.version.value = 3;
        envelope.encryptedContentInfo.type.value = data.getOID();

        var encrAlgOo = envelope.encryptedContentInfo.encrAlg.CreateObject(dataEncryptorOID);
        if (encrAlgOo is not Cypher cypher || encrAlgOo is not SymmetricKeyGenerator)
            throw new CryptoLibException(10202, $"Can't create Symmetric Cypher with oid {dataEncryptorOID}");

        var deskey = ((SymmetricKeyGenerator)cypher).GenerateKey(null);

        if (cypher is StoreDKE storeDkeKCypher && encrdke != null) storeDkeKCypher.setDKE(encrdke);

        envelope.encryptedContentInfo.encrContent.value = cypher.Encrypt(datatoken.getEncoded(), deskey); 
        envelope.encryptedContentInfo.encrContent.updated();

        var recipientinfo = new RecipientInfo();
        recipientinfo.select(1);

        var karecipinfo = recipientinfo.kari;

        object? karEncrAlgOo = karecipinfo.encrAlg.CreateObject(keyAgreementOID);
        if (karEncrAlgOo is not KeyExchanger keyExchanger)
            throw new CryptoLibException(10203, $"Can't create KeyExchanger with oid {keyAgreementOID}");

        keyExchanger.ValidateParameters(recipientkey.alg.getObject());

        karecipinfo.version.value = 3;
        karecipinfo.ukm.value = new Dstu4145Rng().nextBytes((uint)keyExchanger.sizeofUKM());

        if (originator != null)
        {
            karecipinfo.originator.select(2);
            karecipinfo.originatorKey.alg.CopyFrom(originator.pkinfo.alg);
            karecipinfo.originatorKey.publicKey.CopyFrom(originator.pkinfo.publicKey);
        }
        else
        {
            karecipinfo.originator.select(1);
            karecipinfo.subjectKeyIdentifier.value = sk!.getPublicKeyId();
        }

        if (keyExchanger is StoreDKE storeDkeKeyExchanger && encrdke != null) storeDkeKeyExchanger.setDKE(encrdke);

        // Keeps exactly one RecipientEncryptedKey for this recipient.
        karecipinfo.keys.clear();

        var reKey = new RecipientEncryptedKey();
        reKey.rid.select(1);
        reKey.subjectKeyIdentifier.value = recipientkey.getKeyId();
        reKey.encryptedKey.value = keyExchanger.EncryptKeyAgree(deskey, recipientkey.getBytes(),
            sk!.getBytes(), karecipinfo.ukm.value);

        karecipinfo.keys.add(reKey);
        envelope.recipientInfos.add(recipientinfo);

        return envelopeToken;
    }

    /// <summary>
    /// Recovers the content key from the first recipient entry that matches the caller's
    /// certificates or key. It then decrypts and decodes the content. sk is the recipient's private
    /// key, and originator is needed only for key-agreement entries that do not embed the sender
    /// key.
    /// </summary>
    public static CMSContent DecryptData(ObjectToken envelope, Certificate? originator, PrivateKeyInfo? sk, Certificate? recipient, byte[]? encrdke)
    {
        if (envelope == null || envelope.getObject() is not CMSEnvelopedData penvelope)
            throw new CryptoLibException(2122, "DecryptData: Wrong envelope format! must be CMSEnvelopedData token");

        // The encrypted content type must begin with the CMSContent.CMS prefix.
        if (!penvelope.encryptedContentInfo.type.value.Substring(0, CMSContent.CMS.Length).Equals(CMSContent.CMS))
            throw new CryptoLibException(2123, $"DecryptData: Unexpected encryptedContent {penvelope.encryptedContentInfo.type.value}, expected: {CMSContent.getoid()}");

        // The content cypher comes from the decoded algorithm identifier; unknown algorithms fail
        // here, before any recipient is tried.
        if (penvelope.encryptedContentInfo.encrAlg.getObject() is not Cypher cypher)
            throw new CryptoLibException(2124, $"DecryptData: Unknown encryption algorithm {penvelope.encryptedContentInfo.encrAlg.getoid()}");

        byte[]? deskey = null;

        // A `continue` inside the switches below moves on to the next RecipientInfo, because
        // `continue` binds to the enclosing loop.
        for (var i = 0; i < penvelope.recipientInfos.count(); ++i)
        {
            var recip = (RecipientInfo)penvelope.recipientInfos.at(i);
            if (recip.index == 0) // ktri
            {
                var ktri = recip.ktri;

                switch (ktri.rid.index)
                {
                    // Matching by issuer and serial needs a recipient certificate; without one the
                    // entry is skipped.
                    case 0: // issuerAndSerialNumber
                        if (recipient == null || !Same(ktri.issuerAndSerialNumber, recipient)) continue;
                        break;
                    case 1:
                        // Compares the subject key id with the certificate's key when there is
                        // one, otherwise with sk's public key id.
                        if (recipient != null)
                        {
                            if (!Same(ktri.subjectKeyIdentifier, recipient.pkinfo)) continue;
                        }
                        else
                        {
                            if (!Codec.equals(ktri.subjectKeyIdentifier.value, sk!.getPublicKeyId())) continue;
                        }
                        break;
                    default: continue;
                }

                // Once an entry matches, any algorithm mismatch throws instead of trying later
                // entries.
                if (sk!.alg.getObject() is not Cypher skcypher)
                    throw new CryptoLibException(2125, $"DecryptData: can't decrypt key with algorithm  {sk.alg.getoid()}");

                if (ktri.encrAlg.getObject() is not Cypher)
                    throw new CryptoLibException(2125, $"DecryptData: unknown keyTransport algorithm  {ktri.encrAlg.getoid()}");

                // sk's algorithm must report the same cypher OID as the entry's key-transport
                // algorithm.
                if (skcypher.getCypherOID() != ((Cypher)ktri.encrAlg.getObject()).getCypherOID())
                    throw new CryptoLibException(2125, $"DecryptData: needs another algorithm to decrypt key Required:{ktri.encrAlg.getoid()}, privateKey provide:{sk.alg.getoid()}");

                if (skcypher is StoreDKE storeDkeSkCypher && encrdke != null) storeDkeSkCypher.setDKE(encrdke);

                deskey = skcypher.Decrypt(ktri.encryptedKey.value, sk.getBytes());
            }

            // For key agreement, recipientKeyInfo ends up holding the originator's public key,
            // which is the peer key for the agreement.
            if (recip.index == 1) // kari
            {
                var kari = recip.kari;
                PublicKeyInfo? recipientKeyInfo = null;
                
                switch (kari.originator.index)
                {
                    // Alternatives 0 and 1 require the caller's originator certificate to match.
                    // Alternative 2 takes the embedded originatorKey directly.
                    case 0:
                        if (originator == null || !Same(kari.issuerAndSerialNumber, originator)) continue;
                        recipientKeyInfo = originator.pkinfo;
                        break;
                    case 1:
                        if (originator == null || !Same(kari.subjectKeyIdentifier, originator.pkinfo)) continue;
                        recipientKeyInfo = originator.pkinfo;
                        break;
                    case 2:
                        recipientKeyInfo = kari.originatorKey;
                        break;
                    default:
                        throw new CryptoLibException(2125, "DecryptData: Originator skipped!");
                }

                if (kari.encrAlg.getObject() is not KeyExchanger keyExchanger)
                    throw new CryptoLibException(2126, $"DecryptData: Can't decrypt with algorithm {kari.encrAlg.getoid()}");

                // Unlike the encrypt side, the boolean result is checked here; a mismatch throws
                // 21261.
                if (!keyExchanger.ValidateParameters(recipientKeyInfo.alg.getObject()))
                    throw new CryptoLibException(21261, $"DecryptData: KeyExchanger parameters doesn't match ! {kari.encrAlg.getoid()}");

                // Within this loop, `continue` moves to the next encrypted key, and the break
                // after decryption stops at the first matching key.
                for (var j = 0; j < kari.keys.count(); ++j)
                {
                    var recEncKey = (RecipientEncryptedKey)kari.keys.at(j);
                    switch (recEncKey.rid.index)
                    {
                        case 0:
                            if (recipient == null || !Same(recEncKey.issuerAndSerialNumber, recipient)) continue;
                            break;
                        case 1:
                            if (recipient != null)
                            {
                                if (!Same(recEncKey.subjectKeyIdentifier, recipient.pkinfo)) continue;
                            }
                            else if (!Same(recEncKey.subjectKeyIdentifier, sk)) continue;
                            break;
                        default: continue;
                    }
                    if (keyExchanger is StoreDKE storeDkeKeyExchanger && encrdke != null) storeDkeKeyExchanger.setDKE(encrdke);

                    deskey = keyExchanger.DecryptKeyAgree(recEncKey.encryptedKey.value,
                        recipientKeyInfo.getBytes(), sk!.getBytes(),
                        kari.ukm.value);
                    break;
                }
            }
            // The first recipient entry that yields a key ends the search.
            if (deskey != null)
            {
                break;
            }
        }

        // No matching entry yields a key; the error reports sk's public key id in hex.
        if (deskey == null)
            throw new CryptoLibException(2129, $"Can't find recipient with key id: {Codec.toHexString(sk!.getPublicKeyId())}");

        if (cypher is StoreDKE storeDkeCypher && encrdke != null) storeDkeCypher.setDKE(encrdke);
        
        var datatoken = new ObjectToken();
        // Any failure in decryption or in decoding the plaintext token is rethrown as 2127,
        // carrying the original exception text.
        try
        {
            var decryptedContent = cypher.Decrypt(penvelope.encryptedContentInfo.encrContent.value, deskey);
            datatoken.DecodeByteArray(decryptedContent);
        }
        catch (Exception ex) {
            throw new CryptoLibException(2127, $"Can't decrypt or decode decrypted Object: {ex}");
        }

        // The decoded token must hold a CMSContent, otherwise the method throws 2128.
        if (datatoken.getObject() is CMSContent cmsContent)
            return cmsContent;

        throw new CryptoLibException(2128, $"Decrypted unknown CMS object: {datatoken.getoid()}");
    }

    /// <summary>
    /// Lists, as hex strings, the subject key ids of all recipients identified that way. Entries
    /// identified by issuer and serial are skipped. The order follows recipientInfos and then each
    /// kari key list, and duplicates are kept.
    /// </summary>
    public static string[] EnumRecipientsPKID(ObjectToken envelope)
    {
        List<string> ret = new();
        if (envelope == null || envelope.getObject() is not CMSEnvelopedData penvelope) 
            throw new CryptoLibException(2122, "EnumRecipientsPKID: Wrong envelope format! must be CMSEnvelopedData token");

        for (var i = 0; i < penvelope.recipientInfos.count(); ++i)
        {
            var recip = (RecipientInfo)penvelope.recipientInfos.at(i);
            switch (recip.index)
            {
                case 0:
                    var ktri = recip.ktri;
                    if (ktri.rid.index == 1)
                    {
                        ret.Add(Codec.toHexString(ktri.subjectKeyIdentifier.value));
                    }
                    break;
                case 1:
                    var kari = recip.kari;
                    // Key-agreement entries are listed only when their algorithm decodes to a
                    // KeyExchanger.
                    if (kari.encrAlg.getObject() is KeyExchanger)
                    {
                        for (var j = 0; j < kari.keys.count(); ++j)
                        {
                            var recEncKey = (RecipientEncryptedKey)kari.keys.at(j);
                            if (recEncKey.rid.index == 1)
                            {
                                ret.Add(Codec.toHexString(recEncKey.subjectKeyIdentifier.value));
                            }
                        }
                    }

                    break;
            }
        }

        return ret.ToArray();
    }

    /// <summary>
    /// Shared empty instance, matching the factory pattern used for element templates in the of
    /// calls.
    /// </summary>
    public static new CMSEnvelopedData factory = new();
}

/// <summary>
/// Signed attribute carrying the content digest; VerifySignature compares it with a hash of the
/// content.
/// </summary>
public class MessageDigestEx : OctetString
{
    public MessageDigestEx()
    {
    }

    public MessageDigestEx(byte[] digestValue)
    {
        value = Utils.clone(digestValue);
    }

    public static new string getoid()
    {
        return "1.2.840.113549.1.9.4";
    }

    public override object? Clone()
    {
        return new MessageDigestEx();
    }
}

/// <summary>
/// Signed attribute carrying the content type OID; VerifySignature requires it to equal the OID of
/// contentInfo.
/// </summary>
public class ContentType : ObjectIdentifier
{
    public ContentType()
    {
    }

    public ContentType(string? value) : base(value)
    {
    }

    public static new string getoid()
    {
        return "1.2.840.113549.1.9.3";
    }

    public override object? Clone()
    {
        return new ContentType();
    }
}

/// <summary>
/// SignedData content. SetSignature appends signer entries and certificates, and VerifySignature
/// checks one signer against embedded or supplied content.
/// </summary>
public class CMSSignedData : CMSContent
{
    public Sequence contentseq = new();
    public ShortInteger version = new();
    public ObjectTokenList digestAlgorithms = new();
    /// <summary>
    /// Holds the signed content; it is cleared after a detached signing (storeContent false).
    /// </summary>
    public ObjectToken contentInfo = new();
    /// <summary>
    /// Copies of the signing certificates, appended by SetSignature and searched by
    /// VerifySignature.
    /// </summary>
    public Constructed certificates = new();
    public Set revocationInfoChoices = new();
    public Set signerInfos = new();

    /// <summary>
    /// Builds the field order only. oid is set by the content-taking constructors, not by this one
    /// or by Clone and factory.
    /// </summary>
    public CMSSignedData()
    {
        content = contentseq;

        contentseq.add(version)
            .add(digestAlgorithms.IN(49))
            .add(contentInfo)
            .add(Token.IMPLICIT(160, certificates.of(Certificate.factory).optional()))
            .add(Token.IMPLICIT(161, revocationInfoChoices.of(RevocationInfoChoice.factory).optional()))
            .add(signerInfos.of(SignerInfo.factory));
    }

    /// <summary>
    /// Signs c at construction. With storeContent true and no attributes, the content bytes are
    /// signed directly.
    /// </summary>
    public CMSSignedData(CMSContent c, PrivateKeyInfo? sk, Certificate? cert, bool storeContent) : this()
    {
        oid = signedDataOID;
        contentInfo.setObject((StoreOid)c);
        SetSignature(sk, cert, storeContent, null);
    }

    /// <summary>
    /// Passing attrs forces signed attributes; the caller's attributes follow the three standard
    /// ones.
    /// </summary>
    public CMSSignedData(CMSContent? c, PrivateKeyInfo? sk, Certificate? cert, bool storeContent,
        ObjectTokenList attrs) : this()
    {
        oid = signedDataOID;
        contentInfo.setObject((StoreOid)c);
        SetSignature(sk, cert, storeContent, attrs);
    }

    public static new string getoid()
    {
        return signedDataOID;
    }

    public override object? Clone()
    {
        return new CMSSignedData();
    }

    public override string getName()
    {
        return "SignedData";
    }

    public CMSContent getContent()
    {
        if (contentInfo.getObject() is not CMSContent c)
            throw new CryptoLibException("CMSSignedData.getContent: invalid CMSContent type");
        return c;
    }

    /// <summary>
    /// Returns the signed content when there is one, otherwise falls back to the base object.
    /// </summary>
    public override CMSContent? getObject()
    {
        var ret = contentInfo.getObject();
        return ret as CMSContent ?? base.getObject();
    }

    /// <summary>
    /// Without external data, the content must be embedded or the check throws 10113.
    /// </summary>
    public bool VerifySignature(Certificate? signer)
    {
        return VerifySignature(signer, null);
    }

    /// <summary>
    /// Embedded content takes precedence over extdata. Only the first SignerInfo whose certificate
    /// can be found is checked, and its result is returned; the one exception is a
    /// SigningCertificateV2 serial mismatch, which moves on to the next SignerInfo.
    /// </summary>
    public bool VerifySignature(Certificate? signer, byte[]? extdata)
    {
        byte[]? content = null;
        if (contentInfo.hasObject() && contentInfo.getObject() is CMSContent c)
        {
            content = c.getBytes();
            extdata = content;
        }

        if (extdata == null) throw new CryptoLibException(10113, "CMSSignedData::VerifySignature: signed content not found");

        for (var i = 0; i < signerInfos.count(); ++i)
        {
            var signerInfo = (SignerInfo)signerInfos.at(i);

            Certificate? signerCert = null;

            // The caller's certificate is used if its subject key id or its serial number matches
            // the signer identifier.
            if (signer != null && (Codec.equals(signer.getSubjectKeyId(), signerInfo.sid.id.value) ||
                         Codec.equals(signer.serialNumber.value, signerInfo.sid.sn.value)))
                signerCert = signer;
            else
            {
                for (var j = 0; j < certificates.count(); ++j)
                {
                    if (certificates.at(j) is Certificate cert)
                    {
                        // When the signer identifier carries a key id, certificates are searched
                        // by subject key id; otherwise they are searched by serial number.
                        if (signerInfo.sid.id.isupdated())
                        {
                            if (Codec.equals(cert.getSubjectKeyId(), signerInfo.sid.id.value))
                            {
                                signerCert = cert;
                                break;
                            }
                        }
                        else
                        {
                            if (Codec.equals(cert.serialNumber.value, signerInfo.sid.sn.value))
                            {
                                signerCert = cert;
                                break;
                            }
                        }
                    }
                }
            }

            if (signerCert == null) continue;

            byte[] signature;
            // For the Dstu4145 signer, SetSignature stored only the inner value of an octet-string
            // signature, so the encoded form is rebuilt here for verification.
            if (signerCert.pkinfo.alg.getSignerOID() == Dstu4145Signer.getoid())
                signature = signerInfo.signature.getEncoded();
            else
                signature = signerInfo.signature.value;

            // With signed attributes, the content is checked through the digest attribute, and the
            // signature covers the attributes rather than the content.
            if (signerInfo.signedAttrs.count() > 0)
            {
                if (signerInfo.digest.getObject() is not Hasher hasher || signerInfo.signatureAlg.getObject() is not Signer)
                    throw new CryptoLibException(10110, "CMSSignedData::VerifySignature: Can't get signer from certificate");

                if (signerInfo.signedAttrs.get(MessageDigestEx.getoid()) is not MessageDigestEx md)
                    throw new CryptoLibException(10110, "CMSSignedData::VerifySignature: MessageDigest signed attribute expected");

                // A digest mismatch returns false rather than throwing.
                if (!Utils.equals(md.value, hasher.EvalHash(extdata)))
                    return false;
                
                if (signerInfo.signedAttrs.get(ContentType.getoid()) is not ContentType ctype)
                    throw new CryptoLibException(10110, "CMSSignedData::VerifySignature: ContentType signed attribute expected");

                if (!ctype.value.Equals(contentInfo.getoid()))
                    throw new CryptoLibException(10110, "CMSSignedData::VerifySignature: ContentType and ContentInfo have different oids");
                
                // The attribute is optional; when present, a different serial in entry 0 skips
                // this SignerInfo.
                var scv2 = (SigningCertificateV2)signerInfo.signedAttrs.get(SigningCertificateV2.getoid());
                if (scv2 != null && scv2.certs.count() > 0 && !Codec.equals(scv2.getCertId(0)!.serialNumber.value, signerCert.serialNumber.value))
                    continue;

                var signedAttrsBytes = signerInfo.signedAttrs.getEncoded();
                // Same re-tagging of the leading byte as in SetSignature, so both sides process
                // identical bytes.
                signedAttrsBytes[0] = 0x31;
                
                return signerCert.pkinfo.VerifyDataSign(signedAttrsBytes, signature, signerInfo.signatureAlg, signerInfo.digest);
            }
            // True only when extdata was replaced by the embedded content. Detached data without
            // signed attributes cannot be verified and falls through to the throw.
            if (extdata == content)
            {
                return signerCert.pkinfo.VerifyDataSign(content, signature, signerInfo.signatureAlg, signerInfo.digest);
            }
            throw new CryptoLibException(10110, $"CMSSignedData::VerifySignature: unknown CMS content with oid:{contentInfo.getoid()}");
        }

        // Reached when no SignerInfo resolves to a certificate, or when every one was skipped.
        throw new CryptoLibException(2020, "CMSSignedData.VerifySignature can't locate any signer certificate");
    }

    /// <summary>
    /// Embedded content with no attributes, so the content bytes themselves are signed.
    /// </summary>
    public void SetSignature(PrivateKeyInfo? sk, Certificate? cert)
    {
        SetSignature(sk, cert, true, null);
    }

    /// <summary>
    /// Appends one SignerInfo for sk and cert, both of which must be non-null. Example:
    /// storeContent true and attrs null signs c.getBytes() directly. storeContent false makes
    /// bstoresignedattributes true, so a digest attribute exists for later detached verification.
    /// </summary>
    public void SetSignature(PrivateKeyInfo? sk, Certificate? cert, bool storeContent, ObjectTokenList? attrs)
    {
        var bstoresignedattributes = !storeContent || attrs != null;
        
        // Version 1 when the content OID is dataOID, otherwise version 3.
        version.value = contentInfo.getoid().Equals(dataOID) ? 1 : 3;
        
        var c = (CMSContent)contentInfo.getObject();
        if (c != null)
        {
            var signerInfo = new SignerInfo();
            
            // The digest and signature algorithms are both derived from the certificate's public
            // key OID.
            signerInfo.digest.CreateObject(cert!.publicKeyOID.getSignerHasherOID());
            var hasher = (Hasher)signerInfo.digest.getObject();
            signerInfo.signatureAlg.CreateObject(cert.publicKeyOID.getoid());
            // The signer is identified by sk's public key id.
            signerInfo.sid.setid(sk!.getPublicKeyId());

            var signer = (Signer)signerInfo.signatureAlg.getObject();

            byte[] signedAttrsBytes;
            if (bstoresignedattributes)
            {
                // Signed attributes, in order: message digest of the content, content type,
                // signing certificate, then any caller attributes.
                byte[] contentDigest = hasher.EvalHash(c.getBytes());

                signerInfo.signedAttrs.add(new ObjectToken().setObject(MessageDigestEx.getoid(),
                    new MessageDigestEx(contentDigest)));
                signerInfo.signedAttrs.add(new ObjectToken().setObject(ContentType.getoid(),
                    new ContentType(c.getOID())));
                signerInfo.signedAttrs.add(new ObjectToken().setObject(SigningCertificateV2.getoid(),
                    new SigningCertificateV2()
                        .addCertId(new ESSCertIDv2().set(cert, signer.getHasher()))));
                
                if (attrs != null)
                {
                    for (var i = 0; i < attrs.count(); ++i) signerInfo.signedAttrs.add(attrs.at(i));
                }

                signedAttrsBytes = signerInfo.signedAttrs.getEncoded();
                // Overwrites the first tag byte of the encoding with 0x31 before signing;
                // VerifySignature does the same.
                signedAttrsBytes[0] = 0x31;
            }
            else
            {
                signedAttrsBytes = c.getBytes();
            }

            var signValue = sk.EvalDataSign(signedAttrsBytes, signerInfo.signatureAlg, signerInfo.digest);
            // For Dstu4145, the signer output is decoded as an octet string and only its value is
            // stored; a decoding failure throws 2022.
            if (cert.pkinfo.alg.getSignerOID() == Dstu4145Signer.getoid())
            {
                OctetString sigObject = new OctetString();
                try
                {
                    sigObject.DecodeByteArray(signValue);
                }
                catch (Exception)
                {
                    throw new CryptoLibException(2022,
                        $"CMSSignedData.SetSignature wrong signature format. Signer oid: {signerInfo.signatureAlg.getoid()}");
                }

                signerInfo.signature.value = sigObject.value;
            }
            else
                signerInfo.signature.value = signValue;

            signerInfos.add(signerInfo);
            if (cert != null) certificates.add((Certificate)Codec.copy(cert));
            // Detached mode drops the content after signing, leaving only the signature and
            // certificate.
            if (!storeContent) contentInfo.obj = null;
        }
        else throw new CryptoLibException(2021, $"CMSSignedData.SetSignature unknown CMS content with oid: {contentInfo.getoid()}");
    }

    /// <summary>
    /// Shared empty instance used as the factory template.
    /// </summary>
    public static new CMSSignedData factory = new();
}
