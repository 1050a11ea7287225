/*
 * Builds, encrypts and opens CMS EnvelopedData structures. Content is encrypted under a freshly
 * generated symmetric key, and that key is then wrapped for a recipient by key transport or by key
 * agreement, each wrapping stored as one RecipientInfo. Encryption runs EncryptorCreate, then
 * SymmetricEncryptData, then one EncryptKey overload, all working on the CMSEnvelopedData held
 * inside one ObjectToken; the EncryptData overloads chain these steps in that order. Decryption
 * reverses it: DecryptKey searches recipientInfos for an entry matching the caller's certificates
 * or private key and unwraps the key, then SymmetricDecrypt rebuilds the inner content. The Enum
 * methods only read recipientInfos and report identifiers as hex strings.
 */
using System;

namespace CSPLibNET2
{
    /// <summary>
    /// Holds the EnvelopedData fields as separate objects. The constructor chains them into
    /// contentseq, and that sequence becomes the content, so the fields and the sequence refer to
    /// the same objects.
    /// </summary>
    public class CMSEnvelopedData : CMSContent
    {
        public Sequence contentseq = new Sequence();
        public ShortInteger version = new ShortInteger();
        public OriginatorInfo originatorInfo = new OriginatorInfo();
        /// <summary>
        /// Each EncryptKey call appends one RecipientInfo here. DecryptKey and the Enum methods
        /// walk the entries in index order.
        /// </summary>
        public Set recipientInfos = new Set();// of RecipientInfo 
        public EncryptedContentInfo encryptedContentInfo = new EncryptedContentInfo();
        public ObjectTokenList unprotectedAttrs = new ObjectTokenList();

        /// <summary>
        /// A static instance created when the type loads. Clone does not copy it; Clone builds a
        /// new empty instance.
        /// </summary>
        public static CMSEnvelopedData factory = new CMSEnvelopedData();

        public CMSEnvelopedData()
        {
            oid = envelopedDataOID;
            content = contentseq;
            // The element order is positional and must stay as written: version, originatorInfo
            // under implicit tag 0xA0 (optional), recipientInfos using RecipientInfo.factory as
            // the element template, encryptedContentInfo, then unprotectedAttrs under implicit tag
            // 0xA1 (optional).
            contentseq.add(version).add(Token.IMPLICIT(0xA0, originatorInfo.optional())).add(recipientInfos.of(RecipientInfo.factory)).add(encryptedContentInfo).add(Token.IMPLICIT(0xA1, unprotectedAttrs.optional()));
        }

        public static String getoid()
        {
            return envelopedDataOID;
        }

        public override Object Clone()
        {
            // Returns a new instance with the constructor's empty layout. None of this object's
            // field values are carried over.
            return new CMSEnvelopedData();
        }

        public override String getName()
        {
            return "EnvelopedData";
        }
        
        /// <summary>
        /// Prepares the envelope for symmetric encryption without encrypting anything. It creates
        /// the CMSEnvelopedData inside the token and the data cipher named by dataEncryptorOID,
        /// then returns a new key. That key is held only by the caller, so it must be passed to
        /// EncryptKey to reach any recipient.
        /// </summary>
        public static byte[] EncryptorCreate(ObjectToken envelope, String dataEncryptorOID, byte[] encrdke)
        {
            //Store ENCRYPTED data !!!
            CMSEnvelopedData cmsenv = (CMSEnvelopedData)envelope.CreateObject(getoid());
            // Version 2 and the plain data OID act as defaults here. SymmetricEncryptData
            // overwrites the content type, and the key-agreement EncryptKey raises the version to
            // 3.
            cmsenv.version.value = 2;
            cmsenv.encryptedContentInfo.type.value = dataOID;

            Codec data_encryptor = cmsenv.encryptedContentInfo.encrAlg.CreateObject(dataEncryptorOID);
            // Both interfaces are required: Cypher for the later Encrypt call and
            // SymmetricKeyGenerator for GenerateKey. An OID whose object lacks either one throws
            // error 2008.
            if (!(data_encryptor is Cypher) || !(data_encryptor is SymmetricKeyGenerator))
                throw new CryptoLibException(2008, "SymmetricEncryptData: Can't create Symmetric Cypher with oid " + dataEncryptorOID);
            Cypher cypher = (Cypher)data_encryptor;

            // GenerateKey is called with a null argument.
            byte[] key = ((SymmetricKeyGenerator)cypher).GenerateKey(null);

            // The DKE is passed only when the cipher implements StoreDKE and encrdke is non-null.
            // Otherwise it is silently skipped.
            if (cypher is StoreDKE && encrdke != null)
                ((StoreDKE)cypher).setDKE(encrdke);

            return key;
        }

        /// <summary>
        /// Fills encryptedContentInfo with the encrypted bytes of data and returns the symmetric
        /// key used. It must run before any EncryptKey call, because EncryptorCreate replaces the
        /// token's object with a fresh CMSEnvelopedData.
        /// </summary>
        public static byte[] SymmetricEncryptData(ObjectToken envelope, CMSContent data, byte[] encrdke, String dataEncryptorOID)
        {
            byte[] key = EncryptorCreate(envelope, dataEncryptorOID, encrdke);
            // Reads back the object that EncryptorCreate just stored in the same token.
            CMSEnvelopedData cmsenv = (CMSEnvelopedData)envelope.getObject();
            // Replaces the default data OID with the real content type. SymmetricDecrypt later
            // uses this OID to choose which class to rebuild the plaintext into.
            cmsenv.encryptedContentInfo.type.value = data.getOID();
            // Reuses the cipher instance that EncryptorCreate created and possibly gave a DKE, so
            // the DKE applies to this encryption.
            Cypher cypher = (Cypher)cmsenv.encryptedContentInfo.encrAlg.getObject();

            cmsenv.encryptedContentInfo.encrContent.value = cypher.Encrypt(data.getBytes(), key);
            // updated() is called after assigning value directly. The same pattern is used for ukm
            // and originatorInfo further down.
            cmsenv.encryptedContentInfo.encrContent.updated();

            return key;
        }

        /// <summary>
        /// Adds one key-transport RecipientInfo that encrypts the symmetric key with the recipient
        /// certificate's public key. Note that recipient.pkinfo is read before the envelope type
        /// check runs.
        /// </summary>
        public static ObjectToken EncryptKey(ObjectToken envelope, byte[] key, Certificate recipient, byte[] encrdke, String keyEncryptorOID)
        {
            PublicKeyInfo subPkey = recipient.pkinfo;
            if (!(envelope.getObject() is CMSEnvelopedData))
                throw new CryptoLibException(2006, "EncryptKey: envelope isn't a CMSEnvelopedData");
            CMSEnvelopedData cmsenv = (CMSEnvelopedData)envelope.getObject();
            RecipientInfo keyTransportInfo = new RecipientInfo();
            // Choice 0 selects the key-transport alternative (ktri). DecryptKey and the Enum
            // methods read index 0 the same way.
            keyTransportInfo.select(0);
            KeyTransRecipientInfo transportinfo = keyTransportInfo.ktri;
            transportinfo.version.value = 2;

            // The recipient is always identified by subject key identifier (rid choice 1). So
            // EnumRecipientsPKID lists this entry and EnumRecipientsSN does not.
            transportinfo.rid.select(1);
            transportinfo.subjectKeyIdentifier.value = Utils.getCopy(recipient.getSubjectKeyId());

            Codec decoder = transportinfo.encrAlg.CreateObject(keyEncryptorOID);
            // The key cipher must implement both Cypher and AsymmetricKeyGenerator. Otherwise
            // error 2008 is thrown and nothing is added to recipientInfos.
            if (decoder is Cypher && decoder is AsymmetricKeyGenerator)
            {
                if (decoder is StoreDKE && encrdke != null)
                    ((StoreDKE)decoder).setDKE(encrdke);

                ((AsymmetricKeyGenerator)decoder).ValidateParameters(subPkey.alg.getObject());

                // The preceding ValidateParameters call, made with the recipient's key algorithm
                // object, and the DropParameters call after this line bracket this single Encrypt.
                // It encrypts the symmetric key with the recipient's public key bytes.
                transportinfo.encryptedKey.value = ((Cypher)decoder).Encrypt(key, subPkey.getBytes());

                ((AsymmetricKeyGenerator)decoder).DropParameters();
                // The entry is appended only after a successful encryption. An exception earlier
                // leaves recipientInfos unchanged.
                cmsenv.recipientInfos.add(keyTransportInfo);
            }
            else
                throw new CryptoLibException(2008, "Can't create Asymmetric Cypher with oid " + keyEncryptorOID);

            // Returns the same token that was passed in. Repeated calls on it add further
            // recipients to one envelope.
            return envelope;
        }

        /// <summary>
        /// Adds one key-agreement RecipientInfo. The symmetric key is wrapped under a secret agreed
        /// between an originator private key (sk, or a fresh ephemeral one) and the recipient's
        /// public key. Option bit 0x04 forces the ephemeral key, and option bit 0x02 embeds the
        /// originator certificate.
        /// </summary>
        public static ObjectToken EncryptKey(ObjectToken envelope, byte[] key, Certificate originator, Interface.PrivateKeyInfo sk, Certificate recipient, byte[] encrdke, String keyAgreementOID, int options)
        {
            Interface.PrivateKeyInfo ownersk = sk;

            if (!(envelope.getObject() is CMSEnvelopedData))
                throw new CryptoLibException(2006, "EncryptKey: envelope isn't a CMSEnvelopedData");

            CMSEnvelopedData cmsenv = (CMSEnvelopedData)envelope.getObject();
            // The key-agreement form sets the whole envelope to version 3, replacing the 2 written
            // by EncryptorCreate.
            cmsenv.version.value = 3;

            RecipientInfo keyAgreeInfo = new RecipientInfo();
            // Choice 1 selects the key-agreement alternative (kari).
            keyAgreeInfo.select(1);
            KeyAgreeRecipientInfo agreeinfo = keyAgreeInfo.kari;

            Codec decoder = agreeinfo.encrAlg.CreateObject(keyAgreementOID);
            if (!(decoder is KeyExchanger))
                throw new CryptoLibException(2008, "Can't create KeyExchanger with oid " + keyAgreementOID);
            KeyExchanger KeyAgr = (KeyExchanger)decoder;

            // Takes the ephemeral path when option bit 0x04 is set, or when the exchanger rejects
            // the parameters of either sk or the recipient key. For example, options = 4 always
            // takes this path. options = 2 takes it only if a parameter check fails. Because of
            // short-circuit evaluation, the recipient parameters are checked only when sk's
            // parameters pass.
            if ((options & (int)0x04) != 0 || ((KeyExchanger)KeyAgr).ValidateParameters(sk.getAlgObject()) == false || KeyAgr.ValidateParameters(recipient.pkinfo.alg.getObject()) == false)
            {
                // Discards the exchanger that was used only for the parameter checks. A new one is
                // created once the ephemeral key exists.
                agreeinfo.encrAlg.FreeObject();

                // Originator choice 2 embeds the originator public key itself. DecryptKey treats
                // this choice as ephemeral (orgign).
                agreeinfo.originator.select(2);
                agreeinfo.originatorKey.alg.CreateObject(recipient.pkinfo.alg.getoid());
                // The ephemeral key takes the recipient key's algorithm OID and copies its
                // parameters, so both keys share the same domain for the agreement.
                agreeinfo.originatorKey.alg.CopyFrom(recipient.pkinfo.alg);

                if (agreeinfo.originatorKey.alg.getObject() is AsymmetricKeyGenerator)
                {
                    // GenerateKeyPair is called with the fixed three-byte argument shown. A
                    // non-generator recipient algorithm throws error 2028 instead.
                    KeyPair kp = ((AsymmetricKeyGenerator)agreeinfo.originatorKey.alg.getObject()).GenerateKeyPair(new byte[] { 1, 2, 3 }); // UEK parameters 
                    agreeinfo.originatorKey.setBytes(kp.publicKey);
                    // From here on ownersk is the ephemeral private key, bound to the embedded
                    // originatorKey. The caller's sk no longer takes part in the agreement.
                    ownersk = new PrivateKeyInfo(kp.privateKey, agreeinfo.originatorKey);

                    // A fresh exchanger replaces the freed one. It is validated only against the
                    // recipient's parameters, which the ephemeral key copied.
                    decoder = agreeinfo.encrAlg.CreateObject(keyAgreementOID);
                    if (!(decoder is KeyExchanger))
                        throw new CryptoLibException(2008, "Can't create KeyExchanger with oid " + keyAgreementOID);
                    KeyAgr = (KeyExchanger)decoder;
                    KeyAgr.ValidateParameters(recipient.pkinfo.alg.getObject());

                    ((Signer)agreeinfo.originatorKey.alg.getObject()).DropParameters();
                }
                else
                    throw new CryptoLibException(2028, "Wrong recipient asymmetric key algorithm ");

            }
            else
            {
                // Static path: the originator is named by its certificate's issuer and serial when
                // one is given, otherwise by sk's public key id.
                if (originator != null)
                {
                    agreeinfo.originator.select(0);
                    agreeinfo.issuerAndSerialNumber.issuer.CopyFrom(originator.issuer);
                    agreeinfo.issuerAndSerialNumber.sn.value = originator.serialNumber.value;
                }
                else
                {
                    agreeinfo.originator.select(1);
                    // Public key id variant 0 is used here. DecryptKey and the error text in
                    // DecryptKey use the same variant.
                    agreeinfo.subjectKeyIdentifier.value = sk.getPublicKeyId(0);
                }
            }

            agreeinfo.version.value = 3;

            // Fresh random UKM with the length the exchanger asks for. It is stored in the
            // envelope so that DecryptKey can pass the same value back to DecryptKeyAgree.
            agreeinfo.ukm.value = new Dstu4145Rng().NextBytes(KeyAgr.sizeofUKM());
            agreeinfo.ukm.updated();

            // decoder refers to the exchanger that is actually used: the original one on the
            // static path, or the recreated one on the ephemeral path.
            if (decoder is StoreDKE && encrdke != null)
                ((StoreDKE)decoder).setDKE(encrdke);

            // Clearing keys ensures this kari carries exactly one RecipientEncryptedKey.
            agreeinfo.keys.clear();

            RecipientEncryptedKey agreeenckey = new RecipientEncryptedKey();
            // The recipient id form follows whether an originator certificate was given, not the
            // recipient. With a certificate, the recipient's issuer and serial are used. Without
            // one, the recipient's subject key identifier is used.
            if (originator != null)
            {
                agreeenckey.rid.select(0);
                agreeenckey.issuerAndSerialNumber.issuer.CopyFrom(recipient.issuer);
                agreeenckey.issuerAndSerialNumber.sn.value = recipient.serialNumber.value;

                // Option bit 0x02 adds the originator certificate to originatorInfo. For example,
                // options = 6 both forces an ephemeral key and embeds the certificate. DecryptKey
                // falls back to the first certificate stored here when it receives no originator.
                if ((options & (int)0x02) != 0)
                {
                    cmsenv.originatorInfo.certs.add(originator);
                    cmsenv.originatorInfo.updated();
                }
            }
            else
            {
                agreeenckey.rid.select(1);
                agreeenckey.subjectKeyIdentifier.value = recipient.getSubjectKeyId();
            }
            // Wraps the symmetric key under the agreed secret, using ownersk (the static or the
            // ephemeral key), the recipient's public key bytes and the UKM stored above.
            agreeenckey.encryptedKey.value = ownersk.EncryptKeyAgree(KeyAgr, key, recipient.pkinfo.getBytes(), agreeinfo.ukm.value);

            agreeinfo.keys.add(agreeenckey);
            cmsenv.recipientInfos.add(keyAgreeInfo);

            return envelope;
        }

        /// <summary>
        /// One-call encryption for a single key-transport recipient. A new token is filled by
        /// SymmetricEncryptData, and the same DKE goes to both ciphers.
        /// </summary>
        public static ObjectToken EncryptData(CMSContent data, Certificate recipient, byte[] encrdke, String dataEncryptorOID, String keyEncryptorOID)
        {
            ObjectToken env = new ObjectToken();

            byte[] key = SymmetricEncryptData(env, data, encrdke, dataEncryptorOID);

            return EncryptKey(env, key, recipient, encrdke, keyEncryptorOID);
        }

        /// <summary>
        /// One-call encryption for a single key-agreement recipient. The order is the same as in
        /// the key-transport overload: encrypt the content first, then add the RecipientInfo.
        /// </summary>
        public static ObjectToken EncryptData(CMSContent data, Certificate originator, Interface.PrivateKeyInfo sk, Certificate recipient, byte[] encrdke, String dataEncryptorOID, String keyAgreementOID, int options)
        {
            ObjectToken env = new ObjectToken();
            byte[] key = SymmetricEncryptData(env, data, encrdke, dataEncryptorOID);
            return EncryptKey(env, key, originator, sk, recipient, encrdke, keyAgreementOID, options);
        }

        /// <summary>
        /// Decrypts encryptedContentInfo with an already unwrapped symmetric key. It returns a new
        /// CMSContent whose class is chosen by the stored content type.
        /// </summary>
        public static CMSContent SymmetricDecrypt(ObjectToken envelope, byte[] key, byte[] encrdke)
        {
            // A null key, or one shorter than 4 bytes, is rejected with error 2012 before the
            // envelope is inspected.
            if (key == null || key.Length < 4) // key generation error
                throw new CryptoLibException(2012, "No encryption key ");

            if (envelope == null || !(envelope.getObject() is CMSEnvelopedData))
                throw new CryptoLibException(2006, "DecryptData: Wrong envelope format! must be CMSEnvelopedData token");

            CMSEnvelopedData cmsenv = (CMSEnvelopedData)envelope.getObject();
            // The cipher object comes from the algorithm OID decoded into the envelope. An OID
            // with no Cypher behind it throws error 2029.
            if (!(cmsenv.encryptedContentInfo.encrAlg.getObject() is Cypher))
            {
                throw new CryptoLibException(2029, "DecryptData: Unknown encryption algorithm " + cmsenv.encryptedContentInfo.encrAlg.getoid());
            }
            Cypher decoder = (Cypher)cmsenv.encryptedContentInfo.encrAlg.getObject();

            if (decoder is StoreDKE && encrdke != null)
                ((StoreDKE)decoder).setDKE(encrdke);

            byte[] pt = null;
            try
            {
                // Any exception from Decrypt is rethrown as error 2044 with the original exception
                // text appended. A wrong key therefore surfaces here, not as a separate check.
                pt = (byte[])decoder.Decrypt(cmsenv.encryptedContentInfo.encrContent.value, key);
            }
            catch (Exception ex)
            {
                throw new CryptoLibException(2044, "Can't decrypt Object: " + ex);
            }
            ObjectToken inner = new ObjectToken();
            // A fresh ObjectToken creates the content class from the type OID that
            // SymmetricEncryptData stored. The cast assumes that class derives from CMSContent.
            CMSContent ptobj = (CMSContent)inner.CreateObject(cmsenv.encryptedContentInfo.type.value);
            ptobj.setBytes(pt);
            return ptobj;
        }// public static CMSContent SymmetricDecrypt(ObjectToken envelope, byte[] key, byte[] encrdke)

        /// <summary>
        /// Finds the first RecipientInfo that matches the given certificates or private key and
        /// unwraps the symmetric key from it. originator and recipient are optional; when missing,
        /// sk's public key id and the originatorInfo certificates are used instead.
        /// </summary>
        public static byte[] DecryptKey(ObjectToken envelope, Certificate originator, Interface.PrivateKeyInfo sk, Certificate recipient, byte[] encrdke)
        {
            if (envelope == null || !(envelope.getObject() is CMSEnvelopedData))
                throw new CryptoLibException(2006, "DecryptKey: Wrong envelope format! must be CMSEnvelopedData token");

            CMSEnvelopedData cmsenv = (CMSEnvelopedData)envelope.getObject();
            // The content type must begin with the CMS prefix. Otherwise error 2006 is thrown
            // before any recipient is examined.
            if (!cmsenv.encryptedContentInfo.type.value.Substring(0, CMS.Length).Equals(CMS))
                throw new CryptoLibException(2006, "DecryptKey: Unexpected encryptedContent " + cmsenv.encryptedContentInfo.type.value + ", expected: " + CMSContent.getoid());

            if (!(cmsenv.encryptedContentInfo.encrAlg.getObject() is Cypher))
            {
                throw new CryptoLibException(2029, "DecryptKey: Unknown encryption algorithm " + cmsenv.encryptedContentInfo.encrAlg.getoid());
            }

            // With no originator passed in, the first certificate in originatorInfo is used, if
            // one is present. EncryptKey stores it there when option bit 0x02 is set.
            if (originator == null && cmsenv.originatorInfo.certs.count() > 0)
            {
                if (cmsenv.originatorInfo.certs.at(0) is Certificate)
                    originator = (Certificate)cmsenv.originatorInfo.certs.at(0);
            }

            byte[] key = null;
            // Entries are tried in order and the loop stops at the first that yields a key. An
            // entry matching the recipient but failing its algorithm checks throws rather than
            // moving on to later entries.
            for (int i = 0; i < cmsenv.recipientInfos.count(); i++)
            {
                RecipientInfo recipinfo = (RecipientInfo)cmsenv.recipientInfos.at(i);
                switch (recipinfo.index)
                {
                    case 0:
                        {
                            KeyTransRecipientInfo trinfo = recipinfo.ktri;
                            // Inside these switches, continue applies to the enclosing for loop,
                            // so a mismatch skips straight to the next RecipientInfo.
                            switch (trinfo.rid.index)
                            {
                                case 0:
                                    if (recipient == null)
                                        continue;
                                    if (!Same(trinfo.issuerAndSerialNumber, recipient))
                                        continue;
                                    break;
                                case 1:
                                    {
                                        if (recipient != null)
                                        {
                                            if (!Same(trinfo.subjectKeyIdentifier, recipient))
                                                continue;
                                        }
                                        else
                                        {
                                            // With no recipient certificate, a subject-key-id
                                            // entry is matched against sk's public key id variant
                                            // 0. Issuer-and-serial entries need the recipient
                                            // certificate and are skipped without it.
                                            if (!Codec.Equals(trinfo.subjectKeyIdentifier.value, sk.getPublicKeyId(0)))
                                                continue;
                                        }
                                        break;
                                    }
                                default:
                                    continue;
                            }
                            // Reached only for a matching entry. From here on, failures throw
                            // errors 2030, 2029 or 2028 instead of skipping the entry.
                            if (!(sk.getAlgObject() is Cypher))
                            {
                                throw new CryptoLibException(2030, "DecryptKey: can't decrypt key with algorithm  " + sk.getAlgOid());
                            }
                            Cypher skDecoder = (Cypher)sk.getAlgObject();

                            if (!(trinfo.encrAlg.getObject() is Cypher))
                            {
                                throw new CryptoLibException(2029, "DecryptKey: unknown keyTransport algorithm  " + trinfo.encrAlg.getoid());
                            }
                            // The private key's algorithm and the entry's key-transport algorithm
                            // must report the same cipher OID.
                            if (!Codec.Equals(skDecoder.getCypherOID(), ((Cypher)trinfo.encrAlg.getObject()).getCypherOID()))
                            {
                                throw new CryptoLibException(2028, "DecryptKey: needs another algorithm to decrypt key Required:" + trinfo.encrAlg.getoid() + ", privateKey provide:" + sk.getAlgOid());
                            }

                            if (skDecoder is StoreDKE && encrdke != null)
                                ((StoreDKE)skDecoder).setDKE(encrdke);

                            // Decrypts the wrapped key with sk's key bytes. The result ends the
                            // outer loop through the key check below.
                            key = (byte[])skDecoder.Decrypt(trinfo.encryptedKey.value, sk.getBytes());
                            break;
                        }
                    case 1:
                        {
                            KeyAgreeRecipientInfo otherinfo = recipinfo.kari;
                            PublicKeyInfo orgPubKey = null;
                            bool orgign = false;
                            // Choices 0 and 1 name a static originator, which must match the
                            // originator certificate; that certificate's public key is then used.
                            // Choice 2 carries an ephemeral key inside the entry.
                            switch (otherinfo.originator.index)
                            {
                                case 0:
                                    if (originator == null || !Same(otherinfo.issuerAndSerialNumber, originator))
                                        continue;
                                    orgPubKey = originator.pkinfo;
                                    break;
                                case 1:
                                    if (originator == null || !Same(otherinfo.subjectKeyIdentifier, originator))
                                        continue;
                                    orgPubKey = originator.pkinfo;
                                    break;
                                case 2:
                                    // orgign marks the ephemeral case, in which parameters come
                                    // from the recipient side rather than from orgPubKey.
                                    orgPubKey = otherinfo.originatorKey;
                                    orgign = true;
                                    break;
                                default:
                                    throw new CryptoLibException(2011, "DecryptKey: Originator skipped !");
                            }

                            if (otherinfo.encrAlg.getObject() is KeyExchanger)
                            {
                                // Each RecipientEncryptedKey is tried in order. Inside the id
                                // switch, continue moves to the next key, not to the next
                                // RecipientInfo.
                                for (int j = 0; j < otherinfo.keys.count(); j++)
                                {
                                    RecipientEncryptedKey otherkey = (RecipientEncryptedKey)otherinfo.keys.at(j);
                                    switch (otherkey.rid.index)
                                    {
                                        case 0:
                                            if (recipient == null)
                                                continue;
                                            if (!Same(otherkey.issuerAndSerialNumber, recipient))
                                                continue;
                                            break;
                                        case 1:
                                            {
                                                if (recipient != null)
                                                {
                                                    if (!Same(otherkey.subjectKeyIdentifier, recipient))
                                                        continue;
                                                }
                                                else
                                                {
                                                    if (!Same(otherkey.subjectKeyIdentifier, sk))
                                                        continue;
                                                }
                                                break;
                                            }
                                        default:
                                            continue;
                                    }

                                    KeyExchanger keyAG = (KeyExchanger)otherinfo.encrAlg.getObject();
                                    // The exchanger is validated against the originator's key
                                    // algorithm. In the ephemeral case it is validated against the
                                    // recipient certificate's algorithm, or sk's when no
                                    // certificate is given, matching how EncryptKey copied the
                                    // recipient parameters into the ephemeral key. A rejection
                                    // throws error 2023.
                                    if (!keyAG.ValidateParameters(orgign ? (recipient != null ? recipient.pkinfo.alg.getObject() : sk.getAlgObject()) : orgPubKey.alg.getObject()))
                                    {
                                        throw new CryptoLibException(2023, "DecryptData: KeyExchanger parameters doesn't match ! " + otherinfo.encrAlg.getoid());
                                    }

                                    if (keyAG is StoreDKE && encrdke != null)
                                        ((StoreDKE)keyAG).setDKE(encrdke);

                                    // Uses the originator public key bytes and the stored UKM, the
                                    // same inputs EncryptKey gave to EncryptKeyAgree.
                                    key = (byte[])sk.DecryptKeyAgree(keyAG, otherkey.encryptedKey.value, orgPubKey.getBytes(), otherinfo.ukm.value);
                                    // Leaves the key loop after the first matching key. The key
                                    // check after the outer switch then ends the RecipientInfo
                                    // loop.
                                    break;
                                }
                            }
                            else
                            {
                                throw new CryptoLibException(2028, "DecryptKey: Can't decrypt with algorithm " + otherinfo.encrAlg.getoid());
                            }
                            break;
                        }
                }//switch(recipinfo.index)

                // A non-null key means a matching entry was decrypted, so no later entries are
                // examined.
                if (key != null)
                    break;
            }
            if (key == null)
            {
                // No usable entry: the error reports sk's public key id in hex, even when matching
                // was attempted by certificate.
                throw new CryptoLibException(2012, "Can't find recipient with key id: " + Codec.toHexString(sk.getPublicKeyId(0)));
            }
            return key;
        }// public static byte[] DecryptKey(ObjectToken envelope, Certificate originator, PrivateKeyInfo sk, Certificate recipient, byte[] encrdke)

        /// <summary>
        /// Unwraps the key for the caller, then decrypts the content. DecryptKey already throws
        /// when no key is found, so this method returns an empty CMSContent only for a key shorter
        /// than 4 bytes.
        /// </summary>
        public static CMSContent DecryptData(ObjectToken envelope, Certificate originator, Interface.PrivateKeyInfo sk, Certificate recipient, byte[] encrdke)
        {
            byte[] key = DecryptKey(envelope, originator, sk, recipient, encrdke);

            if (key == null || key.Length < 4) // key generation error
                return new CMSContent();

            return SymmetricDecrypt(envelope, key, encrdke);
        }// public static CMSContent DecryptData(ObjectToken envelope, Certificate originator, PrivateKeyInfo sk, Certificate recipient, byte[] encrdke)

        //Recipient interface
        public static UAExchangeInfo[] enumExchanges(ObjectToken envelope)
        {
            // Lists one UAExchangeInfo per key-transport entry and one per key in each
            // key-agreement entry. The Enum methods throw error 2006 for a missing or
            // non-EnvelopedData token, and otherwise never decrypt anything.
            System.Collections.Generic.List<UAExchangeInfo> exchanges = new System.Collections.Generic.List<UAExchangeInfo>();
            if (envelope == null || !(envelope.getObject() is CMSEnvelopedData))
                throw new CryptoLibException(2006, "EnumerateExchanges: Wrong envelope format! must be CMSEnvelopedData token");

            CMSEnvelopedData cmsenv = (CMSEnvelopedData)envelope.getObject();

            for (int i = 0; i < cmsenv.recipientInfos.count(); i++)
            {
                RecipientInfo riinfo = (RecipientInfo)cmsenv.recipientInfos.at(i);
                switch (riinfo.index)
                {
                    case 0:
                        {
                            KeyTransRecipientInfo trinfo = riinfo.ktri;
                            UAExchangeInfo exchange = new UAExchangeInfo();
                            exchange.recipient = new UACertReference();
                            // Each recipient id choice fills a different field: serial and issuer
                            // name for choice 0, or keyId for choice 1. Other choices leave the
                            // reference empty.
                            switch (trinfo.rid.index)
                            {
                                case 0:
                                    exchange.recipient.serialNumber = Codec.toHexString(trinfo.issuerAndSerialNumber.sn.value);
                                    exchange.recipient.issuerName = Certificate.getUASubjectInfo(trinfo.issuerAndSerialNumber.issuer);
                                    break;
                                case 1:
                                    {
                                        exchange.recipient.keyId = Codec.toHexString(trinfo.subjectKeyIdentifier.value);
                                        break;
                                    }
                            }
                            exchanges.Add(exchange);
                            break;
                        }
                    case 1:
                        {
                            KeyAgreeRecipientInfo otherinfo = riinfo.kari;
                            // One originator reference is shared by every exchange built from this
                            // entry's keys. Originator choice 2 (embedded ephemeral key) leaves
                            // all of its fields unset.
                            UACertReference orig_ref = new UACertReference();
                            // A key-agreement entry whose algorithm is not a KeyExchanger
                            // contributes no exchanges.
                            if (otherinfo.encrAlg.getObject() is KeyExchanger)
                            {
                                switch (otherinfo.originator.index)
                                {
                                    case 0:
                                        orig_ref.serialNumber = Codec.toHexString(otherinfo.issuerAndSerialNumber.sn.value);
                                        orig_ref.issuerName = Certificate.getUASubjectInfo(otherinfo.issuerAndSerialNumber.issuer);
                                        break;
                                    case 1:
                                        orig_ref.keyId = Codec.toHexString(otherinfo.subjectKeyIdentifier.value);
                                        break;
                                }
                                for (int j = 0; j < otherinfo.keys.count(); j++)
                                {
                                    UAExchangeInfo exchange = new UAExchangeInfo();
                                    exchange.originator = orig_ref;
                                    exchange.recipient = new UACertReference();
                                    RecipientEncryptedKey otherkey = (RecipientEncryptedKey)otherinfo.keys.at(j);
                                    switch (otherkey.rid.index)
                                    {
                                        case 0:
                                            exchange.recipient.serialNumber = Codec.toHexString(otherkey.issuerAndSerialNumber.sn.value);
                                            exchange.recipient.issuerName = Certificate.getUASubjectInfo(otherkey.issuerAndSerialNumber.issuer);
                                            break;
                                        case 1:
                                            {
                                                exchange.recipient.keyId = Codec.toHexString(otherkey.subjectKeyIdentifier.value);
                                                break;
                                            }
                                    }
                                    exchanges.Add(exchange);
                                }//for(int j=0;j<otherinfo.keys.count();j++)
                            }
                            break;
                        }
                }//switch(recipinfo.index)
            }
            return (UAExchangeInfo[])exchanges.ToArray();
        }

        /// <summary>
        /// Collects, as hex, the subject key identifiers of recipients named by key id (choice 1).
        /// Issuer-and-serial recipients are left out.
        /// </summary>
        public static String[] EnumRecipientsPKID(ObjectToken envelope)
        {
            System.Collections.Generic.List<String> exchanges = new System.Collections.Generic.List<String>();
            if (envelope == null || !(envelope.getObject() is CMSEnvelopedData))
                throw new CryptoLibException(2006, "EnumRecipientsPKID: Wrong envelope format! must be CMSEnvelopedData token");

            CMSEnvelopedData cmsenv = (CMSEnvelopedData)envelope.getObject();

            for (int i = 0; i < cmsenv.recipientInfos.count(); i++)
            {
                RecipientInfo riinfo = (RecipientInfo)cmsenv.recipientInfos.at(i);
                switch (riinfo.index)
                {
                    case 0:
                        {
                            KeyTransRecipientInfo trinfo = riinfo.ktri;
                            switch (trinfo.rid.index)
                            {
                                case 1:
                                    exchanges.Add(Codec.toHexString(trinfo.subjectKeyIdentifier.value));
                                    break;
                            }
                            break;
                        }
                    case 1:
                        {
                            KeyAgreeRecipientInfo otherinfo = riinfo.kari;
                            // Key-agreement entries are read only when their algorithm is a
                            // KeyExchanger, as in enumExchanges.
                            if (otherinfo.encrAlg.getObject() is KeyExchanger)
                            {
                                for (int j = 0; j < otherinfo.keys.count(); j++)
                                {
                                    RecipientEncryptedKey otherkey = (RecipientEncryptedKey)otherinfo.keys.at(j);
                                    switch (otherkey.rid.index)
                                    {
                                        case 1:
                                            {
                                                exchanges.Add(Codec.toHexString(otherkey.subjectKeyIdentifier.value));
                                                break;
                                            }
                                    }
                                }//for(int j=0;j<otherinfo.keys.count();j++)
                            }
                            break;
                        }
                }//switch(recipinfo.index)
            }
            // Copies the list into an array in insertion order. Duplicate identifiers are kept.
            String[] arresult = new String[exchanges.Count];
            int indx = 0;
            foreach (String s in exchanges)
                arresult[indx++] = s;
            return arresult;
        }

        /// <summary>
        /// The counterpart of EnumRecipientsPKID: it collects hex serial numbers of recipients
        /// named by issuer and serial (choice 0), from both key-transport entries and key-agreement
        /// keys.
        /// </summary>
        public static String[] EnumRecipientsSN(ObjectToken envelope)
        {
            System.Collections.Generic.List<String> exchanges = new System.Collections.Generic.List<String>();
            if (envelope == null || !(envelope.getObject() is CMSEnvelopedData))
                throw new CryptoLibException(2006, "EnumRecipientsSN: Wrong envelope format! must be CMSEnvelopedData token");

            CMSEnvelopedData cmsenv = (CMSEnvelopedData)envelope.getObject();

            for (int i = 0; i < cmsenv.recipientInfos.count(); i++)
            {
                RecipientInfo riinfo = (RecipientInfo)cmsenv.recipientInfos.at(i);
                switch (riinfo.index)
                {
                    case 0:
                        {
                            KeyTransRecipientInfo trinfo = riinfo.ktri;
                            switch (trinfo.rid.index)
                            {
                                case 0:
                                    exchanges.Add(Codec.toHexString(trinfo.issuerAndSerialNumber.sn.value));
                                    break;
                            }
                            break;
                        }
                    case 1:
                        {
                            KeyAgreeRecipientInfo otherinfo = riinfo.kari;
                            if (otherinfo.encrAlg.getObject() is KeyExchanger)
                            {
                                for (int j = 0; j < otherinfo.keys.count(); j++)
                                {
                                    RecipientEncryptedKey otherkey = (RecipientEncryptedKey)otherinfo.keys.at(j);
                                    switch (otherkey.rid.index)
                                    {
                                        case 0:
                                            {
                                                exchanges.Add(Codec.toHexString(otherkey.issuerAndSerialNumber.sn.value));
                                                break;
                                            }
                                    }
                                }//for(int j=0;j<otherinfo.keys.count();j++)
                            }
                            break;
                        }
                }//switch(recipinfo.index)
            }
            String[] arresult = new String[exchanges.Count];
            int indx = 0;
            foreach (String s in exchanges)
                arresult[indx++] = s;
            return arresult;
        }

        /// <summary>
        /// Reports hex key ids of key-agreement originators named by subject key identifier. Unlike
        /// the recipient enumerations, it does not check that the entry's algorithm is a
        /// KeyExchanger.
        /// </summary>
        public static String[] EnumOriginatorsPKID(ObjectToken envelope)
        {
            System.Collections.Generic.List<String> exchanges = new System.Collections.Generic.List<String>();
            if (envelope == null || !(envelope.getObject() is CMSEnvelopedData))
                throw new CryptoLibException(2006, "EnumOriginatorsPKID: Wrong envelope format! must be CMSEnvelopedData token");

            CMSEnvelopedData cmsenv = (CMSEnvelopedData)envelope.getObject();

            for (int i = 0; i < cmsenv.recipientInfos.count(); i++)
            {
                RecipientInfo riinfo = (RecipientInfo)cmsenv.recipientInfos.at(i);
                switch (riinfo.index)
                {
                    case 1:
                        {
                            KeyAgreeRecipientInfo otherinfo = riinfo.kari;
                            // Only originator choice 1 is collected. Certificate-named originators
                            // and embedded ephemeral keys are skipped.
                            switch (otherinfo.originator.index)
                            {
                                case 1:
                                    exchanges.Add(Codec.toHexString(otherinfo.subjectKeyIdentifier.value));
                                    break;
                            }
                            break;
                        }
                }//switch(recipinfo.index)
            }
            String[] arresult = new String[exchanges.Count];
            int indx = 0;
            foreach (String s in exchanges)
                arresult[indx++] = s;
            return arresult;
        }

        /// <summary>
        /// Reports hex serial numbers of key-agreement originators named by issuer and serial
        /// (choice 0). Key-transport entries have no originator field and are ignored.
        /// </summary>
        public static String[] EnumOriginatorsSN(ObjectToken envelope)
        {
            System.Collections.Generic.List<String> exchanges = new System.Collections.Generic.List<String>();
            if (envelope == null || !(envelope.getObject() is CMSEnvelopedData))
                throw new CryptoLibException(2006, "EnumRecipientsPKID: Wrong envelope format! must be CMSEnvelopedData token");

            CMSEnvelopedData cmsenv = (CMSEnvelopedData)envelope.getObject();

            for (int i = 0; i < cmsenv.recipientInfos.count(); i++)
            {
                RecipientInfo riinfo = (RecipientInfo)cmsenv.recipientInfos.at(i);
                switch (riinfo.index)
                {
                    case 1:
                        {
                            KeyAgreeRecipientInfo otherinfo = riinfo.kari;
                            switch (otherinfo.originator.index)
                            {
                                case 0:
                                    exchanges.Add(Codec.toHexString(otherinfo.issuerAndSerialNumber.sn.value));
                                    break;
                            }
                            break;
                        }
                }//switch(recipinfo.index)
            }
            String[] arresult = new String[exchanges.Count];
            int indx = 0;
            foreach (String s in exchanges)
                arresult[indx++] = s;
            return arresult;
        }

    }
}
