namespace CSPLibNET2
{
#if CSPLIB_DUPLICATE
    public class Certificate : Sequence
    {
        /// <summary>
        /// Fields are wired into the DER layout by the constructor, so assigning a new instance to
        /// any of them detaches it from the encoded structure; mutate their values in place
        /// instead.
        /// </summary>
        public Sequence tbsCertificate = new Sequence();
        public Time notBefore = new Time(false);
        public Time notAfter = new Time(false);
        public ObjectTokenList extensions = new ObjectTokenList();
        internal BitString signature = new BitString();
        public RDNSequence subject = new RDNSequence();
        public RDNSequence issuer = new RDNSequence();
        public ShortInteger version = new ShortInteger();
        public UaSerialNumber serialNumber = new UaSerialNumber();
        public PublicKeyInfo pkinfo = new PublicKeyInfo();
        public ObjectToken publicKeyOID = new ObjectToken();
        public ObjectToken publicKeyAlgorithm = new ObjectToken();
        public ObjectToken signatureAlg = new ObjectToken();
        /// <summary>
        /// When true, ImportSubjectInfo also writes tax and registry identifiers into subject name
        /// attributes with NTRUA-, TINUA- or PNOUA- prefixes, besides the subject directory
        /// attributes extension. The flag is static, so it affects every certificate built in the
        /// process.
        /// </summary>
        public static bool UseETSI_319_Locations = false;

        public Certificate() : base()
        {
            // Order follows the X.509 TBSCertificate: version [0], serial, signature algorithm,
            // issuer, validity, subject, key info, extensions [3]. Reordering changes the encoding
            // and breaks every signature over it.
            tbsCertificate
                .add(Token.EXPLICIT(0x80, version))
                .add(serialNumber)
                .add(publicKeyOID.NoParams())
                .add(issuer)
                .add(new Sequence().add(notBefore).add(notAfter))
                .add(subject)
                .add(pkinfo)
                .add(Token.EXPLICIT(0x83, extensions.of(ExtensionToken)));
            // The outer certificate is tbsCertificate, signature algorithm, signature value;
            // VerifySignature and SetSignature hash only the encoded tbsCertificate.
            add(tbsCertificate);
            add(signatureAlg.NoParams());
            add(signature);
        }

        public override object Clone()
        {
            // Clone returns an empty instance used as a decoding template, not a copy of this
            // certificate's contents.
            return new Certificate();
        }

        public string GetPublicKeyOID()
        {
            return publicKeyOID.getoid();
        }

        /// <summary>
        /// Uses the algorithm named by the certificate's public key OID only if it is a signer that
        /// accepts the key parameters; otherwise it falls back to the algorithm stored in the key
        /// info.
        /// </summary>
        public ObjectToken GetPublicKeyAlgorithm()
        {
            publicKeyAlgorithm.CreateObject(GetPublicKeyOID());
            return publicKeyAlgorithm.getObject() is Interface.Signer &&
                (publicKeyAlgorithm.getObject() as Interface.Signer).ValidateParameters(pkinfo.getAlgParams())
                ? publicKeyAlgorithm : pkinfo.alg;
        }

        /// <summary>
        /// Without a subject key identifier extension, the id is derived from the public key, so
        /// this never returns the extension's absence as null.
        /// </summary>
        public byte[] getSubjectKeyId()
        {
            var ext = (SubjectKeyIdentifierExt)extensions.get(SubjectKeyIdentifierExt.getoid());
            return ext == null ? pkinfo.getKeyId(0) : ext.id.value;
        }

        /// <summary>
        /// Returns null when the extension is absent, which VerifySignature treats as "no issuer
        /// check".
        /// </summary>
        public byte[] getAuthorityKeyId()
        {
            var ext = (AuthorityKeyIdentifierExt)extensions.get(AuthorityKeyIdentifierExt.getoid());
            return ext == null ? null : ext.id.value;
        }

        /// <summary>
        /// Creates the authority key identifier extension if it is missing, so calling this always
        /// leaves the extension present.
        /// </summary>
        public void setAuthorityKeyId(byte[] keyid)
        {
            var ext = (AuthorityKeyIdentifierExt)extensions.get(AuthorityKeyIdentifierExt.getoid());
            if (ext == null)
            {
                ext = (AuthorityKeyIdentifierExt)extensions.put(AuthorityKeyIdentifierExt.getoid());
            }
            ext.id.value = keyid;
        }

        /// <summary>
        /// Hashes with the hasher of the signer chosen by the public key OID. Throws 2022 when the
        /// signer rejects the key parameters and 2027 when the OID does not name a signer.
        /// </summary>
        public virtual byte[] EvalDataHash(byte[] message)
        {
            var signAlg = new ObjectToken();
            signAlg.CreateObject(GetPublicKeyOID());
            if (signAlg.getObject() is Interface.Signer)
            {
                var signer = (Interface.Signer)signAlg.getObject();
                if (signer.ValidateParameters(pkinfo.alg.getObject()))
                    return signer.getHasher().EvalHash(message);
                else
                    throw new CryptoLibException(2022,
                        $"{nameof(Certificate)}::{(nameof(EvalDataHash))}: invalid hash parameters");
            }
            else
                throw new CryptoLibException(2027,
                        $"{nameof(Certificate)}::{(nameof(EvalDataHash))}: unknown signature algorithm");
        }

        public virtual bool VerifyDataSign(byte[] message, byte[] sign)
        {
            return pkinfo.VerifyDataSign(message, sign, GetPublicKeyAlgorithm());
        }

        /// <summary>
        /// The key identifier check runs only when both ids are present; if they differ it throws
        /// 2010 instead of returning false. Otherwise the result is the issuer key's verdict over
        /// the encoded tbsCertificate.
        /// </summary>
        public bool VerifySignature(Certificate issuer_cert)
        {
            byte[] issuer_id = issuer_cert.getSubjectKeyId();
            byte[] authority_id = this.getAuthorityKeyId();
            if (issuer_id != null && authority_id != null && !Codec.Equals(issuer_id, authority_id))
                throw new CryptoLibException(2010,
                    $"{nameof(Certificate)}.{(nameof(VerifySignature))}: improper issuer. Needs:" + 
                    Codec.toHexString(authority_id) + ", got:" + Codec.toHexString(issuer_id));
            return issuer_cert.pkinfo.VerifyDataSign(this.tbsCertificate.getEncoded(), this.signature.value, this.signatureAlg);
        }

        /// <summary>
        /// The signature algorithm is derived from this certificate's own public key OID before
        /// signing. Any failure, including in key id lookup, is rethrown as 2042.
        /// </summary>
        public void SetSignature(Certificate issuercert, Interface.PrivateKeyInfo sk)
        {
            signatureAlg.CreateObject(GetPublicKeyOID());
            try
            {
                // An existing authority key identifier that differs from the signing key's id is
                // overwritten before encoding, so the signed tbsCertificate names the actual
                // signer. An absent one is left absent.
                var authority_id = this.getAuthorityKeyId();
                if (authority_id != null && !Codec.Equals(authority_id, sk.getPublicKeyId(0)))
                    this.setAuthorityKeyId(sk.getPublicKeyId(0));
                this.signature.value = sk.EvalDataSign(this.tbsCertificate.getEncoded(), signatureAlg);
            }
            catch (System.Exception e)
            {
                throw new CryptoLibException(2042, $"{nameof(Certificate)}.{nameof(SetSignature)}: {e}");
            }
        }

        /// <summary>
        /// Copies only plain name attributes; tax and registry identifiers and e-mail are added by
        /// ExportSubjectInfo.
        /// </summary>
        public static UASubjectInfo getUASubjectInfo(RDNSequence subject)
        {
            var info = new UASubjectInfo();
            info.setCommonName(subject.getvalue(Codec.NameOID(Codec.NameIndex.AttributeCommonName)));
            info.setProvince(subject.getvalue(Codec.NameOID(Codec.NameIndex.AttributeStateOrProvinceName)));
            info.setLocality(subject.getvalue(Codec.NameOID(Codec.NameIndex.AttributeLocalityName)));
            info.setPostalCode(subject.getvalue(Codec.NameOID(Codec.NameIndex.AttributePostalCode)));
            info.setAddress(subject.getvalue(Codec.NameOID(Codec.NameIndex.AttributeStreetname)));
            info.setTel(subject.getvalue(Codec.NameOID(Codec.NameIndex.AttributeTelephone)));
            info.setQualifier(subject.getvalue(Codec.NameOID(Codec.NameIndex.AttributeQualifier)));
            info.setTitle(subject.getvalue(Codec.NameOID(Codec.NameIndex.AttributeTitle)));
            info.setSurname(subject.getvalue(Codec.NameOID(Codec.NameIndex.AttributeSurname)));
            info.setGivenName(subject.getvalue(Codec.NameOID(Codec.NameIndex.AttributeGivenName)));
            info.setSerialNumber(subject.getvalue(Codec.NameOID(Codec.NameIndex.AttributeSerialNumber)));
            info.setOrganizationName(subject.getvalue(Codec.NameOID(Codec.NameIndex.AttributeOrganizationName)));
            info.setOrganizationalUnitName(subject.getvalue(Codec.NameOID(Codec.NameIndex.AttributeOrganizationalUnitName)));
            return info;
        }

        /// <summary>
        /// Writes with setvalue, unlike ImportSubjectInfo, which uses setnewvalue.
        /// </summary>
        public static void setUASubjectInfo(UASubjectInfo si, RDNSequence subject)
        {
            subject.setvalue(Codec.NameOID(Codec.NameIndex.AttributeCommonName), si.commonName);
            subject.setvalue(Codec.NameOID(Codec.NameIndex.AttributeStateOrProvinceName), si.province);
            subject.setvalue(Codec.NameOID(Codec.NameIndex.AttributeLocalityName), si.locality);
            subject.setvalue(Codec.NameOID(Codec.NameIndex.AttributePostalCode), si.postalCode);
            subject.setvalue(Codec.NameOID(Codec.NameIndex.AttributeStreetname), si.address);
            subject.setvalue(Codec.NameOID(Codec.NameIndex.AttributeTelephone), si.tel);
            subject.setvalue(Codec.NameOID(Codec.NameIndex.AttributeQualifier), si.qualifier);
            subject.setvalue(Codec.NameOID(Codec.NameIndex.AttributeTitle), si.title);
            subject.setvalue(Codec.NameOID(Codec.NameIndex.AttributeSurname), si.surname);
            subject.setvalue(Codec.NameOID(Codec.NameIndex.AttributeGivenName), si.givenName);
            subject.setvalue(Codec.NameOID(Codec.NameIndex.AttributeSerialNumber), si.serialNumber);
            subject.setvalue(Codec.NameOID(Codec.NameIndex.AttributeOrganizationName), si.organizationName);
            subject.setvalue(Codec.NameOID(Codec.NameIndex.AttributeOrganizationalUnitName), si.organizationalUnitName);
        }

        /// <summary>
        /// extensions may be null. In that case only the subject name is filled, and identifiers
        /// and e-mail are not stored anywhere.
        /// </summary>
        public static void ImportSubjectInfo(UASubjectInfo si, RDNSequence subject, ObjectTokenList extensions)
        {
            subject.setnewvalue(Codec.NameOID(Codec.NameIndex.AttributeCommonName), si.commonName);
            subject.setnewvalue(Codec.NameOID(Codec.NameIndex.AttributeStateOrProvinceName), si.province);
            subject.setnewvalue(Codec.NameOID(Codec.NameIndex.AttributeLocalityName), si.locality);
            subject.setnewvalue(Codec.NameOID(Codec.NameIndex.AttributePostalCode), si.postalCode);
            subject.setnewvalue(Codec.NameOID(Codec.NameIndex.AttributeStreetname), si.address);
            subject.setnewvalue(Codec.NameOID(Codec.NameIndex.AttributeTelephone), si.tel);
            subject.setnewvalue(Codec.NameOID(Codec.NameIndex.AttributeQualifier), si.qualifier);
            subject.setnewvalue(Codec.NameOID(Codec.NameIndex.AttributeTitle), si.title);
            subject.setnewvalue(Codec.NameOID(Codec.NameIndex.AttributeSurname), si.surname);
            subject.setnewvalue(Codec.NameOID(Codec.NameIndex.AttributeGivenName), si.givenName);
            subject.setnewvalue(Codec.NameOID(Codec.NameIndex.AttributeSerialNumber), si.serialNumber);
            subject.setnewvalue(Codec.NameOID(Codec.NameIndex.AttributeOrganizationName), si.organizationName);
            subject.setnewvalue(Codec.NameOID(Codec.NameIndex.AttributeOrganizationalUnitName), si.organizationalUnitName);

            // Country defaults to "UA" when the subject has none. The Length check assumes
            // getvalue returns an empty string, not null, for a missing attribute.
            string countryName = subject.getvalue(Codec.NameOID(Codec.NameIndex.AttributeCountryName));
            if (countryName.Length == 0)
                countryName = "UA";
            subject.setnewvalue(Codec.NameOID(Codec.NameIndex.AttributeCountryName), countryName);

            if (extensions != null)
            {
                // The subject directory attributes extension is created only if at least one
                // identifier is non-empty.
                if (!Utils.stringEmpty(si.EDRPOU) || !Utils.stringEmpty(si.DRFO) || !Utils.stringEmpty(si.EDDRU))
                {
                    if (Certificate.UseETSI_319_Locations)
                    {
                        if (!Utils.stringEmpty(si.EDRPOU))
                            subject.setnewvalue("2.5.4.97", "NTRUA-" + si.EDRPOU);
                        // Only one value fits the serialNumber attribute: DRFO takes precedence
                        // and EDDRU is written only when DRFO is empty. The extension below still
                        // records both.
                        if (!Utils.stringEmpty(si.DRFO))
                            subject.setnewvalue(Codec.NameOID(Codec.NameIndex.AttributeSerialNumber), "TINUA-" + si.DRFO);
                        else if (!Utils.stringEmpty(si.EDDRU))
                            subject.setnewvalue(Codec.NameOID(Codec.NameIndex.AttributeSerialNumber), "PNOUA-" + si.EDDRU);
                    }

                    var ext = ((SubjectDirectoryAttributesExt)extensions.put(SubjectDirectoryAttributesExt.getoid()));
                    if (ext != null)
                    {
                        if (!Utils.stringEmpty(si.EDRPOU))
                            ext.put("1.2.804.2.1.1.1.11.1.4.2.1", si.EDRPOU);
                        if (!Utils.stringEmpty(si.DRFO))
                            ext.put("1.2.804.2.1.1.1.11.1.4.1.1", si.DRFO);
                        if (!Utils.stringEmpty(si.EDDRU))
                            ext.put("1.2.804.2.1.1.1.11.1.4.11.1", si.EDDRU);
                    }
                }

                // E-mail is stored as an rfc822Name in subject alternative names; encoding errors
                // become CryptoLibException 2006.
                if (!Utils.stringEmpty(si.email))
                {
                    var altn = ((AltNameExt)extensions.put(Codec.ExtOID(Codec.ExtIndex.extSubjectAltName)));
                    if (altn != null)
                    {
                        try
                        {
                            altn.names.putvalue(AltNameToken.nameRfc822Name, si.email);
                        }
                        catch (EEncode e)
                        {
                            throw new CryptoLibException(2006, "ImportSubjectInfo error: " + e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a self-issued certificate. Subject, issuer and extensions are cleared, and the
        /// issuer is a copy of the subject.
        /// </summary>
        public void Import(UACertificateInfo ci, PublicKeyInfo pki)
        {
            subject.clear();
            issuer.clear();
            extensions.clear();
            // Version value 2 is encoded as X.509 v3, which extensions require.
            version.value = 2;
            var serial = Codec.fromHexString(ci.serialNumber);
            // A missing or unparsable hex serial is replaced by 8 random bytes.
            if (serial == null || serial.Length == 0)
            {
                serialNumber.value = new Dstu4145Rng().NextBytes(8);
            }
            else
            {
                serialNumber.value = serial;
            }
            publicKeyOID.oid.value = pki.getSignerOID();
            notBefore.setValue(ci.getValidAfter());
            notAfter.setValue(ci.getValidBefore());

            // Passes null extensions, so identifiers and e-mail from ci.subject are not written
            // here; call ImportSubjectInfo with the extension list if they are needed.
            Certificate.ImportSubjectInfo(ci.subject, this.subject, null);
            issuer.CopyFrom(this.subject);
            pkinfo.CopyFrom(pki);
            // Subject and authority key identifiers are equal because the certificate is
            // self-issued.
            var keyid = pkinfo.getKeyId(0); /* by spec RFC3280 */
            ((SubjectKeyIdentifierExt)extensions.put(SubjectKeyIdentifierExt.getoid())).id.setBytes(keyid);
            ((AuthorityKeyIdentifierExt)extensions.put(AuthorityKeyIdentifierExt.getoid())).id.setBytes(keyid);
            ((KeyUsageExt)extensions.put(KeyUsageExt.getoid())).par.setBytes(new byte[] { (byte)ci.keyUsage });
        }

        internal static string decodeUtf8String(bytesource encodedToken)
        {
            var anyString = AnyString.newUTF8String();
            anyString.Decode(encodedToken);
            return anyString.value;
        }

        /// <summary>
        /// Prefixed name attributes take precedence; extension values fill only identifiers still
        /// empty. For example, a serialNumber of "TINUA-1234567890" yields DRFO "1234567890".
        /// </summary>
        public static UASubjectInfo ExportSubjectInfo(RDNSequence subject, ObjectTokenList extensions)
        {
            var subjdrfo = getUASubjectInfo(subject);
            string buf = subject.getvalue("2.5.4.97");
            string EDRPOU_prefix = "NTRUA-";
            // Text before the prefix is skipped because the value is taken from just after the
            // first occurrence of the prefix.
            int pos = buf.IndexOf(EDRPOU_prefix, 0);
            if (pos >= 0)
                subjdrfo.EDRPOU = buf.Substring(pos + EDRPOU_prefix.Length);
            buf = subject.getvalue(Codec.NameOID(Codec.NameIndex.AttributeSerialNumber));
            string DRFO_prefix = "TINUA-";
            pos = buf.IndexOf(DRFO_prefix, 0);
            if (pos >= 0)
                subjdrfo.DRFO = buf.Substring(pos + DRFO_prefix.Length);
            else
            {
                // TAXUA- is read as DRFO too, although Import only ever writes TINUA-.
                DRFO_prefix = "TAXUA-";
                pos = buf.IndexOf(DRFO_prefix, 0);
                if (pos >= 0)
                    subjdrfo.DRFO = buf.Substring(pos + DRFO_prefix.Length);
                else
                {
                    string EDDRU_prefix = "PNOUA-";
                    pos = buf.IndexOf(EDDRU_prefix, 0);
                    if (pos >= 0)
                        subjdrfo.EDDRU = buf.Substring(pos + EDDRU_prefix.Length);
                }
            }
            if (extensions != null)
            {
                var subjectDirectoryAttributes = (SubjectDirectoryAttributesExt)extensions.get(SubjectDirectoryAttributesExt.getoid());
                if (subjectDirectoryAttributes != null)
                {
                    if (Utils.stringEmpty(subjdrfo.EDRPOU))
                    {
                        var EDRPOUValue = subjectDirectoryAttributes.get("1.2.804.2.1.1.1.11.1.4.2.1");
                        if (!Utils.stringEmpty(EDRPOUValue))
                            subjdrfo.EDRPOU = EDRPOUValue;
                    }
                    if (Utils.stringEmpty(subjdrfo.DRFO))
                    {
                        var DRFOValue = subjectDirectoryAttributes.get("1.2.804.2.1.1.1.11.1.4.1.1");
                        if (!Utils.stringEmpty(DRFOValue))
                            subjdrfo.DRFO = DRFOValue;
                    }
                    if (Utils.stringEmpty(subjdrfo.EDDRU))
                    {
                        var EDDRUValue = subjectDirectoryAttributes.get("1.2.804.2.1.1.1.11.1.4.11.1");
                        if (!Utils.stringEmpty(EDDRUValue))
                            subjdrfo.EDDRU = EDDRUValue;
                    }
                }
                var altname = (AltNameExt)extensions.get(Codec.ExtOID(Codec.ExtIndex.extSubjectAltName));
                if (altname != null)
                {
                    // Address and phone are taken from otherName entries in the alternative names
                    // and override values from the subject name.
                    try
                    {
                        subjdrfo.email = altname.names.getvalue(AltNameToken.nameRfc822Name);
                        var otherName = altname.names.getOtherName("1.3.6.1.4.1.19398.1.1.4.2");
                        if (otherName != null)
                            subjdrfo.address = Certificate.decodeUtf8String(otherName);
                        otherName = altname.names.getOtherName("1.3.6.1.4.1.19398.1.1.4.1");
                        if (otherName != null)
                            subjdrfo.tel = Certificate.decodeUtf8String(otherName);
                    }
                    catch (EDecode e)
                    {
                        throw new CryptoLibException(2006, $"ExportSubjectInfo error: " + e);
                    }
                }

            }

            return subjdrfo;
        }

        /// <summary>
        /// Returns a bitmask of the known extended key usage OIDs. Unknown OIDs are appended to
        /// extKeyUsageExt, which must be non-null when any appear. Bits must match
        /// ImportExtendedKeyUsage exactly so the two round-trip.
        /// </summary>
        public static int ExportExtendedKeyUsage(ObjectTokenList extensions, System.Collections.Generic.List<string> extKeyUsageExt)
        {
            int extKeyUsage = 0;
            if (extensions != null)
            {
                var extKeyUsagePresent = (ExtKeyUsageExt)(extensions.get(Codec.ExtOID(Codec.ExtIndex.extExtKeyUsage)));
                if (extKeyUsagePresent != null)
                {
                    for (int i = 0; i < extKeyUsagePresent.par.count(); i++)
                    {
                        var extKeyUsageOID = extKeyUsagePresent.get(i).value;
                        if (extKeyUsageOID.Equals("1.3.6.1.5.5.7.3.9"))
                            extKeyUsage |= 0x02;
                        else if (extKeyUsageOID.Equals("1.3.6.1.5.5.7.3.8"))
                            extKeyUsage |= 0x04;
                        else if (extKeyUsageOID.Equals("1.3.6.1.5.5.7.3.1"))
                            extKeyUsage |= 0x08;
                        else if (extKeyUsageOID.Equals("1.3.6.1.5.5.7.3.2"))
                            extKeyUsage |= 0x10;
                        else if (extKeyUsageOID.Equals("1.3.6.1.5.5.7.3.3"))
                            extKeyUsage |= 0x20;
                        else if (extKeyUsageOID.Equals("1.3.6.1.5.5.7.3.4"))
                            extKeyUsage |= 0x40;
                        else if (extKeyUsageOID.Equals("2.5.29.37.0"))
                            extKeyUsage |= 0x200;
                        else if (extKeyUsageOID.Equals("1.2.804.2.1.1.1.3.9"))
                            extKeyUsage |= 0x40000;
                        else if (extKeyUsageOID.Equals("1.2.804.2.1.1.1.11.36865753.1"))
                            extKeyUsage |= 0x10000;
                        else if (extKeyUsageOID.Equals("1.2.804.2.1.1.1.11.36865753.2"))
                            extKeyUsage |= 0x20000;
                        else if (extKeyUsageOID.Equals("1.2.804.2.1.1.1.11.36865753.3"))
                            extKeyUsage |= 0x80000;
                        else if (extKeyUsageOID.Equals("1.2.804.2.1.1.1.11.36865753.4"))
                            extKeyUsage |= 0x100000;
                        else if (extKeyUsageOID.Equals("1.2.804.2.1.1.1.11.36865753.5"))
                            extKeyUsage |= 0x200000;
                        else if (extKeyUsageOID.Equals("1.2.804.2.1.1.1.11.36865753.6"))
                            extKeyUsage |= 0x400000;
                        else if (extKeyUsageOID.Equals("1.2.804.2.1.1.1.11.36865753.7"))
                            extKeyUsage |= 0x800000;
                        else if (extKeyUsageOID.Equals("1.2.804.2.1.1.1.11.36865753.8"))
                            extKeyUsage |= 0x1000000;
                        else if (extKeyUsageOID.Equals("1.2.804.2.1.1.1.11.36865753.9"))
                            extKeyUsage |= 0x2000000;
                        else if (extKeyUsageOID.Equals("1.2.804.2.1.1.1.11.36865753.10"))
                            extKeyUsage |= 0x4000000;
                        else if (extKeyUsageOID.Equals("1.2.804.2.1.1.1.11.36865753.11"))
                            extKeyUsage |= 0x8000000;
                        else
                            extKeyUsageExt.Add(extKeyUsageOID);
                    }
                }
            }
            return extKeyUsage;
        }

        // Set extension ExtensionTokenData::ExtendedKeyUsage by definition value of parameter
        public static void ImportExtendedKeyUsage(int extKeyUsage, string[] extKeyUsageExt, ObjectTokenList extensions)
        {
            // Nothing is created when the mask is 0 and there are no extra OIDs, so the extension
            // is never added empty.
            if (extKeyUsage != 0 || (extKeyUsageExt != null && extKeyUsageExt.Length != 0))
            {
                var cpei = (ExtKeyUsageExt)extensions.put(ExtKeyUsageExt.getoid());
                if (cpei != null)
                {
                    if ((extKeyUsage & 0x02) != 0)
                        cpei.put("1.3.6.1.5.5.7.3.9");
                    if ((extKeyUsage & 0x04) != 0)
                        cpei.put("1.3.6.1.5.5.7.3.8");
                    if ((extKeyUsage & 0x08) != 0)
                        cpei.put("1.3.6.1.5.5.7.3.1");
                    if ((extKeyUsage & 0x10) != 0)
                        cpei.put("1.3.6.1.5.5.7.3.2");
                    if ((extKeyUsage & 0x20) != 0)
                        cpei.put("1.3.6.1.5.5.7.3.3");
                    if ((extKeyUsage & 0x40) != 0)
                        cpei.put("1.3.6.1.5.5.7.3.4");
                    if ((extKeyUsage & 0x200) != 0)
                        cpei.put("2.5.29.37.0");
                    if ((extKeyUsage & 0x40000) != 0)
                        cpei.put("1.2.804.2.1.1.1.3.9");
                    if ((extKeyUsage & 0x10000) != 0)
                        cpei.put("1.2.804.2.1.1.1.11.36865753.1");
                    if ((extKeyUsage & 0x20000) != 0)
                        cpei.put("1.2.804.2.1.1.1.11.36865753.2");
                    if ((extKeyUsage & 0x80000) != 0)
                        cpei.put("1.2.804.2.1.1.1.11.36865753.3");
                    if ((extKeyUsage & 0x100000) != 0)
                        cpei.put("1.2.804.2.1.1.1.11.36865753.4");
                    if ((extKeyUsage & 0x200000) != 0)
                        cpei.put("1.2.804.2.1.1.1.11.36865753.5");
                    if ((extKeyUsage & 0x400000) != 0)
                        cpei.put("1.2.804.2.1.1.1.11.36865753.6");
                    if ((extKeyUsage & 0x800000) != 0)
                        cpei.put("1.2.804.2.1.1.1.11.36865753.7");
                    if ((extKeyUsage & 0x1000000) != 0)
                        cpei.put("1.2.804.2.1.1.1.11.36865753.8");
                    if ((extKeyUsage & 0x2000000) != 0)
                        cpei.put("1.2.804.2.1.1.1.11.36865753.9");
                    if ((extKeyUsage & 0x4000000) != 0)
                        cpei.put("1.2.804.2.1.1.1.11.36865753.10");
                    if ((extKeyUsage & 0x8000000) != 0)
                        cpei.put("1.2.804.2.1.1.1.11.36865753.11");
                    if (extKeyUsageExt != null && extKeyUsageExt.Length != 0)
                    {
                        for (int i = 0; i < extKeyUsageExt.Length; i++)
                            cpei.put(extKeyUsageExt[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Issuer details come from the issuer name but are combined with this certificate's
        /// extensions, so identifiers found in the extensions are reported for both subject and
        /// issuer.
        /// </summary>
        public UACertificateInfo toUACertificateInfo()
        {
            var info = new UACertificateInfo();

            // Subject data.
            info.subject = ExportSubjectInfo(this.subject, this.extensions);

            // Certificate data.
            info.serialNumber = Codec.toHexString(serialNumber.value); // Number of certificate
            info.subjectKeyIdentifier = Codec.toHexString(this.getSubjectKeyId());
            info.authorityKeyIdentifier = Codec.toHexString(this.getAuthorityKeyId());
            info.issuer = issuer.getvalue(Codec.NameOID(Codec.NameIndex.AttributeCommonName));
            info.issuerID = issuer.getvalue(Codec.NameOID(Codec.NameIndex.AttributeSerialNumber));
            info.validAfter = notBefore.getTime();
            info.validBefore = notAfter.getTime();

            info.pkAlgOid = (this.pkinfo.alg.getoid());
            info.pkAlg = (CSP.OidToAlg(this.pkinfo.alg.getSignerOID()));

            // Issuer data.
            info.issuerName = (ExportSubjectInfo(this.issuer, this.extensions));

            // Extended key usage present in certificate
            var extKeyUsageExt = new System.Collections.Generic.List<string>();
            info.extKeyUsage = (ExportExtendedKeyUsage(this.extensions, extKeyUsageExt));
            info.extKeyUsageExt = extKeyUsageExt.Count > 0 ? extKeyUsageExt.ToArray() : null;

            info.keyUsage = 0;
            var keyusagepresent = (KeyUsageExt)extensions.get(Codec.ExtOID(Codec.ExtIndex.extKeyUsage));
            if (keyusagepresent != null)
                info.keyUsage = keyusagepresent.par.value.Length == 0 ? 0 : Utils.byteToInt(keyusagepresent.par.value[0]);

            info.basicConstraints = false;
            var constraintspresent = (BasicConstraintsExt)extensions.get(Codec.ExtOID(Codec.ExtIndex.extBasicConstraints));
            if (constraintspresent != null)
                info.basicConstraints = constraintspresent.ca.value;

            // Get Delta CRL distribution points.
            try
            {
                var pointspresent = (FreshestCRLExt)extensions.get(Codec.ExtOID(Codec.ExtIndex.extFreshestCRL));
                if (pointspresent != null)
                    info.crlDeltaDistributionPoints = pointspresent.getFullNames(";");
            }
            catch (EDecode e)
            {
                throw new CryptoLibException(2006, 
                    $"{nameof(Certificate)}. Error decode CRLDistributionPointsExt: " + e);
            }

            // Get CRL distribution points.
            try
            {
                var pointspresent = (CRLDistributionPointsExt)extensions.get(Codec.ExtOID(Codec.ExtIndex.extCRLDistributionPoints));
                if (pointspresent != null)
                    info.crlDistributionPoints = pointspresent.getFullNames(";");
            }
            catch (EDecode e)
            {
                throw new CryptoLibException(2006, 
                    $"{nameof(Certificate)}. Error decode CRLDistributionPointsExt: " + e);
            }

            // Get Subject Information Access.
            try
            {
                // Access fields are reset to null first, so an absent extension or absent method
                // leaves them null rather than stale. Only the first entry of each method is read.
                info.accessCaRepository = null;
                info.accessTimeStamping = null;
                var infoAccessPresent = (InfoAccessExt)extensions.get("1.3.6.1.5.5.7.1.11");
                if (infoAccessPresent != null)
                {
                    var infoAccess = infoAccessPresent.get("1.3.6.1.5.5.7.48.5", 0);
                    if (infoAccess != null)
                        info.accessCaRepository = infoAccess.getString();
                    infoAccess = infoAccessPresent.get("1.3.6.1.5.5.7.48.3", 0);
                    if (infoAccess != null)
                        info.accessTimeStamping = infoAccess.getString();
                }
            }
            catch (EDecode e)
            {
                throw new CryptoLibException(2006, 
                    $"{nameof(Certificate)}. Error decode SubjectInfoAccessOID: " + e);
            }

            // Get Authority Information Access.
            try
            {
                info.accessOCSP = null;
                info.accessCaIssuers = null;
                var infoAccessPresent = (InfoAccessExt)extensions.get("1.3.6.1.5.5.7.1.1");
                if (infoAccessPresent != null)
                {
                    var infoAccess = infoAccessPresent.get("1.3.6.1.5.5.7.48.1", 0);
                    if (infoAccess != null)
                        info.accessOCSP = infoAccess.getString();
                    infoAccess = infoAccessPresent.get("1.3.6.1.5.5.7.48.2", 0);
                    if (infoAccess != null)
                        info.accessCaIssuers = infoAccess.getString();
                }
            }
            catch (EDecode e)
            {
                throw new CryptoLibException(2006, 
                    $"{nameof(Certificate)}. Error decode AuthorityInfoAccessOID: " + e);
            }

            // Is certificate qualified
            info.qualified = false;
            var CertificatePolicies = (CertificatePoliciesExt)extensions.get(CertificatePoliciesExt.getoid());
            // The certificate counts as qualified only when the certificate policies contain this
            // policy OID.
            if (CertificatePolicies != null && CertificatePolicies.par.hasOID("1.2.804.2.1.1.1.2.2"))
                info.qualified = true;

            // currencyCode, amount and exponent are set only when limitValue becomes true;
            // otherwise they keep their defaults.
            info.limitValue = false;
            info.keyInDevice = false;
            var qCStatementsPresent = (QCStatementsExt)extensions.get(QCStatementsExt.getoid());
            if (qCStatementsPresent != null)
            {
                var qcEuLimitValue = (QcEuLimitValue)qCStatementsPresent.par.get(QcEuLimitValue.getoid());
                if (qcEuLimitValue != null)
                {
                    info.currencyCode = qcEuLimitValue.currency.value;
                    info.amount = qcEuLimitValue.amount.value;
                    info.exponent = qcEuLimitValue.exponent.value;
                    info.limitValue = true;
                }
                if (qCStatementsPresent.par.hasOID("0.4.0.1862.1.4") || 
                    qCStatementsPresent.par.hasOID("0.4.0.4"))
                    info.keyInDevice = true;
            }

            return info;
        }

        /// <summary>
        /// ExtensionToken must be initialised before factory because the Certificate constructor
        /// reads it; static initialisers run in textual order.
        /// </summary>
        public static ObjectToken ExtensionToken = new ObjectToken(Extension.factory);
        public static Certificate factory = new Certificate();
    }
#endif

    internal class CertificateAttributeP12 : Explicit
    {
        public static string getoid()
        {
            return "1.2.840.113549.1.9.22.1";
        }

        public override object Clone()
        {
            return new CertificateAttributeP12();
        }

        public byte[] certBytes()
        {
            return (this.inner as OctetString).value;
        }

        private CertificateAttributeP12() : base(0xA0, new OctetString()) { }
        public static CertificateAttributeP12 factory = new CertificateAttributeP12();
    }

    public class CertificateBag : SafeBag
    {
        /// <summary>
        /// The second argument, 64 * 1024, is passed to the SafeBag base, likely a size limit for
        /// the bag content.
        /// </summary>
        public CertificateBag() : base((int)SafeBag.SafeBagType.certType, 64 * 1024)
        {
        }

        public static string getoid()
        {
            return "1.2.840.113549.1.12.10.1.3";
        }

        public override object Clone()
        {
            return new CertificateBag();
        }

        public byte[] getLocalPublicKeyId()
        {
            var presentAttribute = bagAttributes.get(PublicKeyIdentifierAttributeP9.getoid());
            return presentAttribute != null && presentAttribute is PublicKeyIdentifierAttribute ? ((PublicKeyIdentifierAttribute)presentAttribute).id.value : null;
        }

        public void setLocalPublicKeyId(byte[] id)
        {
            if (id != null)
            {
                // All existing bag attributes are removed, not just the key id; a null id leaves
                // them untouched.
                bagAttributes.clear();
                ((PublicKeyIdentifierAttributeP9)this.bagAttributes.put(PublicKeyIdentifierAttributeP9.getoid())).id.value = id;
                this.bagAttributes.updated();
            }
        }

        /// <summary>
        /// Accepts either a bare OCTET STRING or a SEQUENCE holding the PKCS#9 x509Certificate
        /// attribute. Empty content, any other tag, or a decode error returns null.
        /// </summary>
        public byte[] certBytes()
        {
            if (value.Length != 0)
            {
                try
                {
                    var token = new AnyToken();
                    token.DecodeByteArray(value);
                    if (token.hastag == 0x04)
                        return token.value;
                    else if (token.hastag == 0x30)
                    {
                        var o = new ObjectToken();
                        o.DecodeByteArray(value);
                        if (o.getObject() is CertificateAttributeP12)
                            return ((CertificateAttributeP12)(o.getObject())).certBytes();
                    }
                }
                catch (EDecode) { }
            }
            return null;
        }
    }

#if CSPLIB_DUPLICATE
    public class CertificateId : Sequence
    {
        public ObjectToken hashAlgorithm = new ObjectToken();
        public OctetString issuerNameHash = new OctetString();
        public OctetString issuerKeyHash = new OctetString();
        public UaSerialNumber serialNumber = new UaSerialNumber();

        public CertificateId()
        {
            add(hashAlgorithm.NoParams())
            .add(issuerNameHash)
            .add(issuerKeyHash)
            .add(serialNumber);
        }

        public override object Clone()
        {
            return new CertificateId();
        }
    }
#endif
}
