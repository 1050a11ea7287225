using System;

namespace CSPLibNET2
{
    /// <summary>
    /// CMS SignedData. The order of the fields added to contentseq in the constructor fixes the
    /// encoding order: version, digestAlgorithms as a SET, encapsulated content, optional [0]
    /// certificates, optional [1] revocation info, then signerInfos.
    /// </summary>
    public class CMSSignedData : CMSContent
    {
        public Sequence contentseq = new Sequence();
        public ShortInteger version = new ShortInteger();
        public ObjectTokenList digestAlgorithms = new ObjectTokenList();
        public ObjectToken contentInfo = new ObjectToken();
        public Constructed certificates = new Constructed(); //optional , IMPLICIT [0]
        public Set revocationInfoChoices = new Set(); //optional , IMPLICIT [1]
        public Set signerInfos = new Set();

        public bool includeCert = true; //Включать сертификат подписчика в подписи
        public bool storeContent = true;  // Сохранять содержимое
        public bool forceExtendedSyntax = true; // Включить в подпись атрибуты по умолчанию
        public bool includeSigningTime = true; // Включать в подпись атрибуты по умолчанию
        public IdentificationMode signerIdent = IdentificationMode.imByKeyId; // Способ идентификации подписчика
        // Конструктор
        public CMSSignedData()
        {
            content = contentseq;
            contentseq.add(version).add(digestAlgorithms.IN(Constants.SET | Constants.CONSTRUCTED)).add(contentInfo)
                .add(Token.IMPLICIT(Constants.CONTEXT | Constants.CONSTRUCTED | 0, certificates.of(Certificate.factory).optional()))
                .add(Token.IMPLICIT(Constants.CONTEXT | Constants.CONSTRUCTED | 1, revocationInfoChoices.of(RevocationInfoChoice.factory).optional()))
                .add(signerInfos.of(SignerInfo.factory));

        }

        // Подписать c атрибутами по умолчанию. Атрибуты:  SigningTime, MessageDigest
        public CMSSignedData(CMSContent c, PrivateKeyInfo sk, Certificate cert, bool _storeContent): this()
        {
            oid = CMSContent.signedDataOID;
            storeContent = _storeContent;  // Сохранять содержимое
            contentInfo.setObject(c);
            SetSignature(sk, cert, null);
        }
        // Подписать со своими атрибутами. Attributes - атрибуты между Set и Сontent
        public CMSSignedData(CMSContent c, PrivateKeyInfo sk, Certificate cert, bool _storeContent, ObjectTokenList attrs)
            : this()
        {
            oid = CMSContent.signedDataOID;
            storeContent = _storeContent;  // Сохранять содержимое
            contentInfo.setObject(c);
            SetSignature(sk, cert, attrs);
        }

        public static string getoid()
        {
            return signedDataOID;
        }

        public override object Clone()
        {
            // Returns a new empty instance, not a copy of this object's fields.
            return new CMSSignedData();
        }

        public override string getName()
        {
            return "SignedData";
        }
        // Получить подписанное содержимое
        public CMSContent getContent()
        {
            if (!(contentInfo.getObject() is CMSContent))
                throw new CryptoLibException("CMSSignedData.getContent: invalid CMSContent type");
            return (CMSContent)contentInfo.getObject();
        }
        // Получить подписанное содержимое

        public override CMSContent getObject()
        {
            Codec cs = contentInfo.getObject();
            if (cs is CMSContent)
                return (CMSContent)cs;
            else
                return base.getObject();
        }

        // Проверить подпись
        public bool VerifySignature(Certificate signer)
        {
            return VerifySignature(signer, null);
        }
        //Если signer != null, то использовать для проверки эту подпись
        // Если есть  contentInfo,  то он обязательно встроенный объект.  Если его длина = 0, то задать встроенное содержимое параметром  
        public bool VerifySignature(Certificate signer, byte[] extdata)
        {
            byte[] extarr = null;       // Вычисленный или отсутствующий отсоединенный Content

            // Embedded content always wins. Its bytes replace extdata, so the parameter is used
            // only when the content is detached.
            if (contentInfo.hasObject() && contentInfo.getObject() is CMSContent)
            {
                CMSContent bd = (CMSContent)contentInfo.getObject();    // Объект содержимого
                extarr = bd.getBytes();         // Если содержимое есть, то получить его
                extdata = extarr;               // Использовать его для проверки подписи вместо параметра   
            }
            // With neither embedded nor supplied content there is nothing to hash, so this fails
            // with 10113.
            if (extdata == null)
                throw new CryptoLibException(10113, "CMSSignedData::VerifySignature: signed content not found");

            // Проверяем все установленные подписи
            for (int i = 0; i < signerInfos.count(); i++)
            {
                SignerInfo s = (SignerInfo)signerInfos.at(i);
                Certificate cert = null;
                // Получить проверяемый сертификат
                if (signer != null && (CMSContent.Same(s.sid.id, signer) || CMSContent.Same(s.sid.name, s.sid.sn.value, signer)))
                {
                    // A passed certificate is used only if it matches the sid by key id or by
                    // issuer and serial number. Otherwise the embedded certificates are searched.
                    cert = signer;
                }
                else
                {
                    for (int z = 0; z < certificates.count(); z++)
                    {
                        if (certificates.at(z) is Certificate)
                        {
                            Certificate cs = (Certificate)certificates.at(z);
                            // sid choice 1 is the subject key identifier, which SetSignature
                            // selects for imByKeyId. Any other choice is matched by issuer and
                            // serial number.
                            if (s.sid.index == 1)
                            {
                                if (CMSContent.Same(s.sid.id, cs))
                                {
                                    cert = cs;
                                    break;
                                }
                            }
                            else
                            {
                                if (CMSContent.Same(s.sid.name, s.sid.sn.value, cs))
                                {
                                    cert = cs;
                                    break;
                                }
                            }
                        }
                    }
                }
                // A signer info with no matching certificate is skipped. If none matches, the
                // method ends with error 2020.
                if (cert == null)
                {
                    continue;
                }
                // Проверить подпись
                byte[] signaturebytes=null;
                // Так как в CMS подписи ДСТУ хранятся в формате OCTET_STRING
                // то перекодировать их
                if (cert.pkinfo.alg.getSignerOID() == Dstu4145Signer.getoid()) signaturebytes = s.signature.getEncoded();
                else signaturebytes = s.signature.value;
                // Сравнить   MessageDigest в контенте и полученный при вычислении
                // Проверка RFC3852

                if (s.signedAttrs.count() > 0)
                {
                    Hasher h = s.digest.getObject();
                    if (h == null || s.signatureAlg.getObject()==null)
                        throw new CryptoLibException(10110, "CMSSignedData::VerifySignature: Can't get signer from certificate");

                    MessageDigestEx d = s.signedAttrs.get(MessageDigestEx.getoid()) as MessageDigestEx;
                    if (d == null)
                        throw new CryptoLibException(10110, "CMSSignedData::VerifySignature: MessageDigest signed attribute expected");

                    // The stored MessageDigest must equal the hash of the content. For DSTU
                    // hashers a mismatch is retried once with the DKE taken from the signer's
                    // certificate, since the hasher in memory may hold different nodes.
                    if (!Utils.equals(d.digest.value, h.EvalHash(extdata)))
                    {
                        // Может быть что это ДСТУ и в ReadDKE записаны другие узлы
                        // в этом случае сравнить digest
                        if (h is StoreDKE && cert.pkinfo.getHasher() is StoreDKE)
                        {
                            (h as StoreDKE).setDKE((cert.pkinfo.getHasher() as StoreDKE).getDKE());
                            if (!Utils.equals(d.digest.value, h.EvalHash(extdata)))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }

                    // Проверить, что контент данного типа c помощью aообщения типа  contentInfo.getoid()

                    ContentType ct = s.signedAttrs.get(ContentType.getoid()) as ContentType;
                    if (ct == null) throw new CryptoLibException(10110, 
                        "CMSSignedData::VerifySignature: ContentType signed attribute expected");

                    // A ContentType mismatch throws rather than returning false.
                    if (!ct.type.value.Equals(contentInfo.getoid()))
                        throw new CryptoLibException(10110, 
                            "CMSSignedData::VerifySignature: ContentType and ContentInfo have different oids");

                    // Если есть аттрибуты сертификата подписи, то проверить, что сертификат этот

                    SigningCertificateV2 s2 = (SigningCertificateV2)s.signedAttrs.get(SigningCertificateV2.getoid());
                    // If SigningCertificateV2 names a different serial number, this certificate
                    // belongs to another signer, so move on to the next signer info.
                    if (s2!=null && s2.certs.count() > 0 && !CMSContent.Same(s2.getCertId(0).serialNumber, cert.serialNumber))
                        continue; // Нашелся для одного а надо для другого

                    // The signature covers the encoded signed attributes with the first byte
                    // changed from the implicit [0] tag to the SET tag. These are the same bytes
                    // SetSignature signs. Without signed attributes, verification goes on only
                    // when content was embedded, and the signature covers the raw content bytes.
                    extarr = s.signedAttrs.getEncoded();
                    //Заменить тэг с [0] на Set перед подсчетом Hash
                    extarr[0] = Constants.SET | Constants.CONSTRUCTED;
                }
                else if (extdata == extarr)
                {
                }
                else
                    throw new CryptoLibException(10110, 
                        "CMSSignedData::VerifySignature: unknown CMS content with oid:"+contentInfo.getoid());

                // Returns the result for the first signer info that has a matching certificate and
                // passes the attribute checks; later signer infos are not checked. For DSTU keys
                // the signature is passed in its full OCTET STRING encoding, mirroring how
                // SetSignature strips it.
                return cert.pkinfo.VerifyDataSign(extarr, signaturebytes, s.signatureAlg, s.digest);
            }

            throw new CryptoLibException(2020, "CMSSignedData.VerifySignature can't locate any signer certificate");
        }

        //Подпись по умолчанию с атрибутами SigningTime и MessageDigest
        public void SetSignature(PrivateKeyInfo sk, Certificate cert)
        {
            // This overload always keeps the content embedded, whatever storeContent held before.
            storeContent = true;  // Сохранять содержимое всегда при дополнительном подписании
            SetSignature(sk, cert, null);
        }

        // Если attrs=null  - подпись со стандартными атрибутами: SigningTime and MessageDigest
        // Если attrs != null тогда подпись только с указанными атрибутами и  SigningTime and MessageDigest
        public void SetSignature(PrivateKeyInfo sk, Certificate cert, ObjectTokenList attrs)
        {

            // Signed attributes are used whenever any of these flags holds. Because
            // includeSigningTime defaults to true, the default path always signs attributes:
            // MessageDigest, ContentType, SigningCertificateV2, then any caller attributes.
            bool f_signed_attr = (forceExtendedSyntax || !storeContent || attrs != null) || includeSigningTime;
            // Version 1 for plain data content, 3 for any other content type.
            version.value = contentInfo.getoid().Equals(dataOID) ? 1 : 3;

            CMSContent c = (CMSContent)contentInfo.getObject();
            // Content must be present even for detached signing. It is hashed first and removed
            // only at the end when storeContent is false. Null content throws 2021.
            if (c != null)
            {
                SignerInfo si = new SignerInfo();
                // Задать тип хеширования для создания  SignerInfo
                si.digest.CreateObject(cert.publicKeyOID.getSignerHasherOID());
                Hasher h = si.digest.getObject();
                // Each digest OID is listed once, so a second signer with the same hash adds no
                // duplicate.
                if(digestAlgorithms.findObject(si.digest.getoid(),0)==null)
                   digestAlgorithms.add(new ObjectToken(si.digest.getoid(),null));
                // Задать тип подписи по типу ключа из сертификата и типу хеширования для создания  SignerInfo
                // Дополнительный контроль так как может быть ECDSA+SHA1 или ECDSA+SHA2. 
                si.signatureAlg.CreateObject(cert.GetPublicKeyOID());
                Signer s = si.signatureAlg.getObject();
                if (s == null)
                    throw new CryptoLibException(2023, "CMSSignedData.SetSignature Can't get signer from certificate " + cert.publicKeyOID.getoid());

                byte[] can;
                byte[] encsign;
                if (f_signed_attr)
                {
                    // Хеширование DKE из сертификата вместо того что в памяти, там может быть ДСТУ Ауру
                    if (CryptoLibDefines.CMS_USE_HASH_DKE_FROM_CERT )
                    {
                        // Only when the CryptoLibDefines switch is on and both hashers are
                        // StoreDKE does the hash use the certificate's DKE.
                        if (h is StoreDKE && cert.pkinfo.getHasher() is StoreDKE)
                        {
                            (h as StoreDKE).setDKE((cert.pkinfo.getHasher() as StoreDKE).getDKE());
                        }
                    }
                    //Получить hash от содержимого
                    byte[] ehash = h.EvalHash(c.getBytes());
                    
                    //Добавить атрибуты MessageDigest и ContentType
                    si.signedAttrs.add(new ObjectToken().setObject(MessageDigestEx.getoid(), new MessageDigestEx(ehash)));

                    si.signedAttrs.add(new ObjectToken().setObject(ContentType.getoid(), new ContentType(c.getOID())));

                    si.signedAttrs.add(new ObjectToken().setObject(SigningCertificateV2.getoid(), 
                        new SigningCertificateV2().addCertId(new ESSCertIDv2().SetCertificate(cert))));

                    // Атрибуты, заданные снаружи
                    if (attrs != null)
                    {
                        for (int i = 0; i < attrs.count(); i++)
                            si.signedAttrs.add(attrs.at(i));
                    }
                    // Вычислить подпись над  signedAttrs  

                    can = si.signedAttrs.getEncoded();
                    //Заменить тэг с [0] на Set перед подсчетом Hash
                    can[0] = Constants.SET | Constants.CONSTRUCTED;
                }
                else
                {
                    // Подпись только над данными
                    can = c.getBytes();
                }
                // can holds either the re-tagged signed attributes or the raw content bytes.
                encsign = sk.EvalDataSign(can, si.signatureAlg, si.digest);

                // Задать способ идентификации подписывающего в  sid по умолчанию по ключевому идентификатору

                switch (signerIdent)
                {
                    // Modes other than these two leave sid unset.
                    case IdentificationMode.imByKeyId:
                        si.sid.setid(cert.getSubjectKeyId());
                        si.sid.select(1);
                        break;
                    case IdentificationMode.imBySerialNumber:
                        si.sid.setsn(cert.issuer, cert.serialNumber.value);
                        si.sid.select(0);
                        break;
                }

                // DSTU signers return an encoded OCTET STRING, and only its value is stored. A
                // malformed encoding throws 2022.
                if (cert.pkinfo.alg.getSignerOID().Equals(Dstu4145Signer.getoid()))
                {
                    OctetString os = new OctetString();
                    try
                    {
                        os.DecodeByteArray(encsign);
                    }
                    catch (Exception)
                    {
                        throw new CryptoLibException(2022, "CMSSignedData.SetSignature wrong signature format. Signer oid: " + si.signatureAlg.getoid());
                    }
                    si.signature.value = os.value;
                }
                else si.signature.value = encsign;

                //Добавить в подписи
                signerInfos.add(si);
                // Добавить в  сертификаты
                if (includeCert)
                {
                    bool fd = false;
                    // The certificate is added only if no stored certificate already matches the
                    // new sid, so signing again with the same certificate adds no duplicate. Every
                    // entry is cast to Certificate here.
                    for (int i = 0; i < certificates.count() && !fd; i++)
                    {
                        Certificate ct = (Certificate)certificates.at(i);
                        switch (si.sid.index)
                        {
                            case 0:
                                if (CMSContent.Same(si.sid.name, si.sid.sn.value, ct))
                                {
                                    fd = true;
                                }
                                break;
                            case 1:
                                if (CMSContent.Same(si.sid.id, ct))
                                {
                                    fd = true;
                                }
                                break;
                        }
                    }
                    if (!fd)
                    {
                        certificates.add(Codec.copy(cert));
                    }
                }
                // Если подписаны с detached, то убрать контент
                if (!storeContent) contentInfo.obj = null;

            }
            else
                throw new CryptoLibException(2021, "CMSSignedData.SetSignature unknown CMS content with oid: " + contentInfo.getoid());

        }


        /// <summary>
        /// Prototype instance used as a factory; it holds no content.
        /// </summary>
        public static CMSSignedData factory = new CMSSignedData();
    }
}
