/*
 * Maps an object identifier string to an instance of the codec registered for it, so that an
 * identifier followed by optional parameters decodes into, and encodes from, a matching typed
 * object. A single static registry, filled when the class is initialized, holds one prototype per
 * identifier. CreateObject clones the prototype, or the per-token default for unknown identifiers,
 * and DecodeBody, the copy constructor, getObjectAnyway and ObjectTokenList.put all rely on it.
 * Encoding writes the identifier and then, unless NoParams was called, the object's own encoding.
 * Decoding reads the identifier and creates the object only when parameter bytes follow or
 * NoParams is set.
 */
using System;
using System.Collections.Generic;

namespace CSPLibNET2
{
    public class ObjectToken : Token
    {
        /// <summary>
        /// Shared by every token and keyed by the exact identifier string. It holds prototypes that
        /// are only ever cloned, never handed out. It is declared before regerrors so that it
        /// already exists when regerrors' initializer calls register.
        /// </summary>
        protected internal static Dictionary<string, Codec> registry = new Dictionary<string, Codec>();
        /// <summary>
        /// The typed parameters for oid. It is null until CreateObject, setObject or decoding with
        /// parameters fills it, and FreeObject sets it back to null.
        /// </summary>
        protected internal Codec @object;
        /// <summary>
        /// Prototype cloned by CreateObject when the identifier has no registry entry;
        /// UnknownObject.factory unless a constructor is given another.
        /// </summary>
        protected internal Codec defaultObject;
        /// <summary>
        /// Empty prototype; ObjectTokenList uses it as its element type and Clone returns a fresh
        /// empty token like it.
        /// </summary>
        public static ObjectToken factory = new ObjectToken();
        protected internal ObjectIdentifier oid = new ObjectIdentifier();
        /// <summary>
        /// When false, EncodeBody writes the identifier alone, and DecodeBody still creates an
        /// empty object when no parameter bytes follow.
        /// </summary>
        protected internal bool exportParams = true;

        public bool canExportParams()
        {
            return exportParams;
        }

        public ObjectToken()
        {
            // Every constructor either sets these two things itself or chains to one that does; a
            // new constructor has to keep that.
            flags |= 8;
            @in(48);
            this.defaultObject = UnknownObject.factory;
        }
        public ObjectToken(byte[] source) : this()
        {
            // Decoding runs after the default constructor has set defaultObject, so an
            // unregistered identifier decodes into an UnknownObject.
            DecodeByteArray(source);
        }
        public ObjectToken(Codec _defaultObject)
        {
            flags |= 8;
            @in(48);
            this.defaultObject = _defaultObject;
        }
        /// <summary>
        /// create Token with defined ObjectID and empty object
        /// </summary>
        /// <param name="_oid"></param>
        /// <param name="_object"></param>
        public ObjectToken(string _oid, Codec _object)
        {
            flags |= 8;
            @in(48);
            defaultObject = UnknownObject.factory;
            // The given codec is stored as it is, with no registry lookup and no clone.
            // ObjectTokenList.addOID passes null here, which leaves a token holding only an
            // identifier.
            setObject(_oid, _object);
        }
        public ObjectToken(ObjectToken o) : this(o.defaultObject)
        {
            // A source with an object gets a freshly created object of the registered type, or of
            // the source's default, filled by CopyFrom, so the two tokens share no object
            // instance. Without an object, only the identifier string is copied.
            if (o.@object != null)
                CreateObject(o.getoid()).CopyFrom(o.getObject());
            else
                oid.value = o.oid.value;
            exportParams = o.canExportParams();
        }
        /// <summary>
        /// not export Params while encoding
        /// </summary>
        /// <returns></returns>
        public ObjectToken NoParams()
        {
            // Returns this so the call can be chained while building a structure, as in
            // signatureAlg.NoParams().
            exportParams = false;
            return this;
        }
        public override object Clone()
        {
            // Returns a new empty token rather than a copy of this one, so it acts as the factory
            // used when decoding lists; the copy constructor is the deep-copy path.
            return new ObjectToken();
        }
        public string getoid()
        {
            return oid.value;
        }
        public override void DecodeBody(bytesource src)
        {
            // Any earlier object is dropped before the parameters are looked at, so a token
            // decoded twice never keeps a stale object.
            oid.Decode(src);
            @object = null;
            if (!src.eof())
            {
                // CreateObject also stores the identifier and marks the token updated, and the
                // object is then decoded from the remaining bytes.
                CreateObject(oid.value);
                @object.Decode(src);
                // Parameters were present in the input, so re-encoding writes them back even if
                // NoParams had been set.
                exportParams = true;
            }
            else
            {
                // With no parameter bytes, a NoParams token still gets an empty object of the
                // registered type, while a default token ends with hasObject() false. For example,
                // an identifier with no parameters decoded into signatureAlg of an OCSP request
                // yields an empty signer object.
                if (!exportParams)
                {
                    CreateObject(oid.value);
                }
            }
        }
        /// <summary>
        /// Built by calling register for every entry while the class is initialized; each call
        /// returns 0, so the sum is 0. Several codecs appear under more than one identifier, such
        /// as AltNameExt for extensions 17 and 18. This is harmless because the keys differ, but
        /// repeating a key makes register throw and fails class initialization.
        /// </summary>
        internal static int regerrors = register("2.5.29", Extension.factory)
            + registerExt(14, SubjectKeyIdentifierExt.factory)
            + registerExt(15, KeyUsageExt.factory)
            + registerExt(35, AuthorityKeyIdentifierExt.factory)
            + registerExt(19, BasicConstraintsExt.factory)
            + registerExt(9, SubjectDirectoryAttributesExt.factory)
            + registerExt(17, AltNameExt.factory)
            + registerExt(18, AltNameExt.factory)
            + registerExt(31, CRLDistributionPointsExt.factory)
            + registerExt(46, FreshestCRLExt.factory)
            + registerExt(37, ExtKeyUsageExt.factory)
            + registerExt(32, CertificatePoliciesExt.factory)
            + register(CSPLibNET2.BasicOCSPResponse.getoid(), CSPLibNET2.BasicOCSPResponse.factory)
            + register(CSPLibNET2.TSTInfo.getoid(), CSPLibNET2.TSTInfo.factory)
            + register(CSPLibNET2.CrlNumberExt.getoid(), CSPLibNET2.CrlNumberExt.factory)
            + register(CSPLibNET2.BaseCrlNumberExt.getoid(), CSPLibNET2.BaseCrlNumberExt.factory)
            + register(CSPLibNET2.CrlReasonsExt.getoid(), CSPLibNET2.CrlReasonsExt.factory)
            + register(CSPLibNET2.InvalidityDateExt.getoid(), CSPLibNET2.InvalidityDateExt.factory)
            + register(CSPLibNET2.ExtensionReq.getoid(), CSPLibNET2.ExtensionReq.factory)
            + register("1.3.6.1.5.5.7.1.11", CSPLibNET2.InfoAccessExt.factory)
            + register("1.3.6.1.5.5.7.1.1", CSPLibNET2.InfoAccessExt.factory)
            + register("1.2.804.2.1.1.1.11.1.4.2.1", CSPLibNET2.AttributeValues.factory)
            + register("1.2.804.2.1.1.1.11.1.4.1.1", CSPLibNET2.AttributeValues.factory)
            + register("1.2.804.2.1.1.1.11.1.4.11.1", CSPLibNET2.AttributeValues.factory)
            + register("1.3.6.1.5.5.7.48.1", CSPLibNET2.GeneralName.factory)
            + register("1.3.6.1.5.5.7.48.2", CSPLibNET2.GeneralName.factory)
            + register("1.3.6.1.5.5.7.48.3", CSPLibNET2.GeneralName.factory)
            + register("1.3.6.1.5.5.7.48.5", CSPLibNET2.GeneralName.factory)
            + register(CSPLibNET2.PublicKeyIdentifierAttribute.getoid(), CSPLibNET2.PublicKeyIdentifierAttribute.factory)
            + register(CSPLibNET2.PublicKeyIdentifierAttributeP9.getoid(), new PublicKeyIdentifierAttributeP9())
            + register(CSPLibNET2.CertificateAttributeP12.getoid(), CSPLibNET2.CertificateAttributeP12.factory)
            + register(CSPLibNET2.Gost34311Hasher.getoid(), Gost34311Hasher.factory)
            + register("1.2.804.2.1.1.1.1.1.1", CSPLibNET2.Gost28147Cypher.ECBOptDke)
            + register("1.2.804.2.1.1.1.1.1.3", CSPLibNET2.Gost28147Cypher.CFBOptDke)
            + register("1.2.804.2.1.1.1.1.1.1.1", CSPLibNET2.Gost28147Cypher.ECB)
            + register("1.2.804.2.1.1.1.1.1.1.2", CSPLibNET2.Gost28147Cypher.OFB)
            + register("1.2.804.2.1.1.1.1.1.1.3", CSPLibNET2.Gost28147Cypher.CFB)
            + register(Dstu7624G256.OFBOID, Dstu7624G256.OFB)
            + register(Dstu7624G256.CFBOID, Dstu7624G256.CFB)
            + register(Dstu7624G256.CBCOID, Dstu7624G256.CBC)
            + register(Dstu7564Hasher.DSTU7564_HMAC256_OID, new Dstu7564Hasher(256, Dstu7564Hasher.DSTU7564_HMAC256_OID))
            + register(Dstu7564Hasher.DSTU7564_HMAC384_OID, new Dstu7564Hasher(384, Dstu7564Hasher.DSTU7564_HMAC384_OID))
            + register(Dstu7564Hasher.DSTU7564_HMAC512_OID, new Dstu7564Hasher(512, Dstu7564Hasher.DSTU7564_HMAC512_OID))
            + register(Dstu4145Signer.DSTU4145OID_DSTU, CSPLibNET2.Dstu4145Signer.dstuFactory)
            + register(Dstu4145Signer.DSTU4145OID, CSPLibNET2.Dstu4145Signer.bigEndianFactory)
            + register(Dstu4145Signer.DSTU4145_7564_256OID_DSTU, CSPLibNET2.Dstu4145Signer.dstuKupina256Factory)
            + register(Dstu4145Signer.DSTU4145_7564_256OID, CSPLibNET2.Dstu4145Signer.bigEndianKupina256Factory)
            + register("1.3.14.3.2.26", CSPLibNET2.BaseHasher.SHA1)
            + register("2.16.840.1.101.3.4.2.1", CSPLibNET2.BaseHasher.SHA256)
            + register("2.16.840.1.101.3.4.2.2", CSPLibNET2.BaseHasher.SHA384)
            + register("2.16.840.1.101.3.4.2.3", CSPLibNET2.BaseHasher.SHA512)
            + register("1.2.840.113549.2.2", CSPLibNET2.BaseHasher.MD2)
            + register("1.2.840.113549.2.4", CSPLibNET2.BaseHasher.MD4)
            + register("1.2.840.113549.2.5", CSPLibNET2.BaseHasher.MD5)
            + register(Dstu7564Hash256.getoid(), new Dstu7564Hash256())
            + register(Dstu7564Hash384.getoid(), new Dstu7564Hash384())
            + register(Dstu7564Hash512.getoid(), new Dstu7564Hash512())
            + register(Gost28147Wrapper.getoid(), Gost28147Wrapper.factory)
            + register(Dstu7624Wrapper.getoid(), Dstu7624Wrapper.factory)
            + register(TDEAKeyWrapper.getoid(), TDEAKeyWrapper.factory)
            + register("1.2.840.113549.1.1.1", new RSASigner())
            + register("1.2.840.113549.1.1.2", new RSASigner(BaseHasher.MD2))
            + register("1.2.840.113549.1.1.3", new RSASigner(BaseHasher.MD4))
            + register("1.2.840.113549.1.1.4", new RSASigner(BaseHasher.MD5))
            + register("1.2.840.113549.1.1.5", new RSASigner(BaseHasher.SHA1))
            + register("1.2.840.113549.1.1.11", new RSASigner(BaseHasher.SHA256))
            + register("1.2.840.113549.1.1.12", new RSASigner(BaseHasher.SHA384))
            + register("1.2.840.113549.1.1.13", new RSASigner(BaseHasher.SHA512))
            + register(CSPLibNET2.ECDHKeyExchanger.getoid(), CSPLibNET2.ECDHKeyExchanger.factory)
            + register("1.2.840.10045.4.1", CSPLibNET2.EcdsaSigner.factory)
            + register("1.2.840.10045.2.1", CSPLibNET2.EcdsaSigner.factory)
            + register("1.2.840.10045.4.3.2", new EcdsaSigner(MessageDigest.DigestType.SHA256, "1.2.840.10045.4.3.2"))
            + register("1.2.840.10045.4.3.3", new EcdsaSigner(MessageDigest.DigestType.SHA384, "1.2.840.10045.4.3.3"))
            + register("1.2.840.10045.4.3.4", new EcdsaSigner(MessageDigest.DigestType.SHA512, "1.2.840.10045.4.3.4"))
            + register(CSPLibNET2.CMSContent.dataOID, CSPLibNET2.CMSContent.factory)
            + register(CSPLibNET2.CMSContent.signedDataOID, CSPLibNET2.CMSSignedData.factory)
            + register(CSPLibNET2.CMSContent.envelopedDataOID, CSPLibNET2.CMSEnvelopedData.factory)
            + register(DESCypher.OID[0], new DESCypher(0, false, true))
            + register(DESCypher.TDEAOID[0], new DESCypher(0, true, true))
            + register(AESCypher.OID128[0], new AESCypher(0, 128))
            + register(AESCypher.OID192[0], new AESCypher(0, 192))
            + register(AESCypher.OID256[0], new AESCypher(0, 256))
            + register(DESCypher.OID[1], new DESCypher(1, false, true))
            + register(DESCypher.TDEAOID[1], new DESCypher(1, true, true))
            + register(AESCypher.OID128[1], new AESCypher(1, 128))
            + register(AESCypher.OID192[1], new AESCypher(1, 192))
            + register(AESCypher.OID256[1], new AESCypher(1, 256))
            + register(DESCypher.OID[2], new DESCypher(2, false, true))
            + register(DESCypher.TDEAOID[2], new DESCypher(2, true, true))
            + register(AESCypher.OID128[2], new AESCypher(2, 128))
            + register(AESCypher.OID192[2], new AESCypher(2, 192))
            + register(AESCypher.OID256[2], new AESCypher(2, 256))
            + register(DESCypher.OID[3], new DESCypher(3, false, true))
            + register(DESCypher.TDEAOID[3], new DESCypher(3, true, true))
            + register(AESCypher.OID128[3], new AESCypher(3, 128))
            + register(AESCypher.OID192[3], new AESCypher(3, 192))
            + register(AESCypher.OID256[3], new AESCypher(3, 256))
            + register(DESCypher.OID[4], new DESCypher(4, false, true))
            + register(DESCypher.TDEAOID[4], new DESCypher(4, true, true))
            + register(AESCypher.OID128[4], new AESCypher(4, 128))
            + register(AESCypher.OID192[4], new AESCypher(4, 192))
            + register(AESCypher.OID256[4], new AESCypher(4, 256))
            + register("1.2.804.2.1.1.1.1.3.4", EcdhKeyExchanger.CofactorGostFactory)
            + register("1.2.804.2.1.1.1.1.3.5", EcdhKeyExchanger.StdGostFactory)
            + register("1.2.804.2.1.1.1.1.3.7", EcdhKeyExchanger.CofactorDstuFactory)
            + register("1.2.804.2.1.1.1.1.3.8", EcdhKeyExchanger.StdDstuFactory)
            + register("1.3.133.16.840.63.0.3", EcdhKeyExchanger.CofactorSha1Factory)
            + register("1.3.133.16.840.63.0.2", EcdhKeyExchanger.StdSha1Factory)
            + register("1.3.132.1.14.1", EcdhKeyExchanger.CofactorSha256Factory)
            + register("1.3.132.1.11.1", EcdhKeyExchanger.StdSha256Factory)
            + register("1.3.132.1.14.2", EcdhKeyExchanger.CofactorSha384Factory)
            + register("1.3.132.1.11.2", EcdhKeyExchanger.StdSha384Factory)
            + register("1.3.132.1.14.3", EcdhKeyExchanger.CofactorSha512Factory)
            + register("1.3.132.1.11.3", EcdhKeyExchanger.StdSha512Factory)
            + register(CSPLibNET2.MessageDigestEx.getoid(), new MessageDigestEx())
            + register(CSPLibNET2.ContentType.getoid(), new ContentType())
            + register(CSPLibNET2.SigningCertificateV2.getoid(), new SigningCertificateV2())
            + register(CSPLibNET2.SPUserNotice.getoid(), new SPUserNotice())
            + register(CSPLibNET2.SPuri.getoid(), new SPuri())
            + register(CSPLibNET2.SignaturePolicyIdentifier.getoid(), new SignaturePolicyIdentifier())
            + register(CSPLibNET2.SigningTime.getoid(), new SigningTime())
            + register(CSPLibNET2.TimeStamp.ContentTSFactory.getOID(), TimeStamp.ContentTSFactory)
            + register(CSPLibNET2.TimeStamp.SignatureTSFactory.getOID(), TimeStamp.SignatureTSFactory)
            + register(CSPLibNET2.CompleteCertificateRefs.getoid(), new CompleteCertificateRefs())
            + register(CSPLibNET2.CompleteRevocationRefs.getoid(), new CompleteRevocationRefs())
            + register(CSPLibNET2.CertificateValues.getoid(), new CertificateValues())
            + register(CSPLibNET2.RevocationValues.getoid(), new RevocationValues())
            + register(CSPLibNET2.QcEuLimitValue.getoid(), new QcEuLimitValue())
            + register(CSPLibNET2.QCStatementsExt.getoid(), new QCStatementsExt())
            + register(CSPLibNET2.OcspNonceExt.getoid(), new OcspNonceExt())
            + register(CSPLibNET2.CMSEncryptedData.getoid(), new CMSEncryptedData())
            + register(CSPLibNET2.HMACGost34311.getoid(), new HMACGost34311())
            + register(CSPLibNET2.PBES2.getoid(), new PBES2())
            + register(CSPLibNET2.PBESha3DESCBC.getoid(), new PBESha3DESCBC())
            + register(CSPLibNET2.PBKDF2.getoid(), new PBKDF2())
            + register(CSPLibNET2.ShroudedKeyBag.getoid(), new ShroudedKeyBag())
            + register(CSPLibNET2.CertificateBag.getoid(), new CertificateBag())
            + register(CSPLibNET2.CrlBag.getoid(), new CrlBag())
            + register(CSPLibNET2.DALNEZAPrivateKeyPRNGParameters.getoid(), new DALNEZAPrivateKeyPRNGParameters())
            + register(CSPLibNET2.DALNEZAPrivateKey2Parameters.getoid(), new DALNEZAPrivateKey2Parameters())
            + register(CSPLibNET2.DALNEZAPrivateKey2Key.getoid(), new DALNEZAPrivateKey2Key())
            + register(CSPLibNET2.DALNEZAPublicKeyIdentifierAttribute.getoid(), new DALNEZAPublicKeyIdentifierAttribute())
            + register(CSPLibNET2.DALNEZAPublicKey2IdentifierAttribute.getoid(), new DALNEZAPublicKey2IdentifierAttribute())
            + register(CSPLibNET2.PrimeFieldId.getoid(), new PrimeFieldId())
            ;

        public override void EncodeBody(bytesink buf)
        {
            oid.Encode(buf);
            // Parameters are written only when an object exists and export is allowed; otherwise
            // the output is the identifier alone.
            if ((@object != null) && exportParams)
            {
                // Records the sink length so the code can tell whether the object wrote anything.
                int a = buf.length();
                @object.Encode(buf);
                if (a == buf.length())
                {
                    // An object that encodes to zero bytes is replaced on the wire by a Null
                    // token, so the identifier is still followed by a parameters field.
                    new Null().Encode(buf);
                }
            }
        }
        /// <summary>
        /// register OID to Class mapping in registry
        /// </summary>
        /// <param name="_oid"></param>
        /// <param name="o"></param>
        /// <returns></returns>
        public static int register(string _oid, Codec o)
        {
            Codec a = null;
            try
            {
                // The lookup result in a is not used; the Add that follows is what enforces one
                // prototype per identifier.
                registry.TryGetValue(_oid, out a);
                // Dictionary.Add throws ArgumentException on a duplicate identifier, and the catch
                // rethrows it unchanged.
                registry.Add(_oid, o);
            }
            catch (Exception)
            {
                throw;
            }
            // Returns 0 so that calls can be summed in the regerrors initializer.
            return 0;
        }
        /// <summary>
        /// register OID for Extension to be used in Extensions container
        /// </summary>
        /// <param name="id"></param>
        /// <param name="o"></param>
        /// <returns></returns>
        public static int registerExt(int id, Codec o)
        {
            // Registers the codec under the identifier built by Codec.ExtOID from the number, such
            // as 14 or 35 in the regerrors list, so that extension containers resolve it by full
            // identifier.
            register(Codec.ExtOID(id), o);
            return 0;
        }
        public override void Print(System.Text.StringBuilder buf, string indent)
        {
            // Output has the form Object(identifier) followed by the object printed one TAB
            // deeper, or by not available when there is no object.
            buf.Append("Object(");
            oid.PrintBody(buf, indent);
            buf.Append(") ");

            if (@object != null)
            {
                @object.Print(buf, indent + TAB);
            }
            else
            {
                buf.Append(" not available ");
            }
        }
        /// <summary>
        /// create Object by given OID
        /// </summary>
        /// <param name="_oid"></param>
        /// <returns></returns>
        public Codec CreateObject(string _oid)
        {
            // regerrors is only ever the sum of register results, which are 0, so this check
            // cannot pass in the shown code.
            if (regerrors > 0)
                throw new Exception("Registry initialization error");
            Codec a = null;
            try
            {
                // A missing identifier throws KeyNotFoundException, and a null one throws
                // ArgumentNullException; both are swallowed and leave a null, which falls through
                // to the default prototype.
                a = registry[_oid];
            }
            catch (Exception)
            {
            }
            if (a == null)
            {
                // An unknown identifier still produces an object, a clone of defaultObject, so
                // callers never receive null from this method.
                @object = (Codec)defaultObject.Clone();
            }
            else
            {
                // Cloning the prototype means the registered instance is never changed or shared
                // between tokens.
                @object = (Codec)a.Clone();
            }
            // Codecs that store their own identifier learn the one they were created under, which
            // matters when one prototype serves several identifiers, such as GeneralName under the
            // four 1.3.6.1.5.5.7.48 arcs.
            if (@object is StoreOid)
                ((StoreOid)@object).setOID(_oid);
            oid.value = _oid;
            // Any existing object is replaced, and the token is marked updated so that containers
            // treat it as present.
            updated();
            return @object;
        }
        /// <summary>
        /// remove object
        /// </summary>
        public void FreeObject()
        {
            // Only the object is cleared; the identifier stays, so getObjectAnyway can rebuild an
            // empty object from it later.
            @object = null;
        }
        /// <summary>
        /// check if there is created and initizalized object
        /// </summary>
        /// <returns></returns>
        public bool hasObject()
        {
            return @object != null;
        }

        /// <summary>
        /// get object or null without exceptions
        /// </summary>
        /// <returns></returns>
        public Codec getObjectOrNull()
        {
            return @object;
        }
        /// <summary>
        /// get object may be with exception
        /// </summary>
        /// <returns></returns>
        public Codec getObject()
        {
            // Unlike getObjectOrNull, an absent object is an error here, and the message includes
            // the identifier text.
            if (@object == null)
                throw new CryptoLibException(CryptoLibErrors.NO_INFO, "ObjectToken.getObject: no object created on " + @oid?.ToString());
            return @object;
        }
        /// <summary>
        /// get object, creating it from the OID if absent
        /// </summary>
        /// <returns></returns>
        public Codec getObjectAnyway()
        {
            if (@object == null)
            {
                // Without an identifier there is nothing to look up, so this throws instead of
                // cloning the default.
                if (oid.value == null)
                    throw new CryptoLibException(CryptoLibErrors.NO_INFO, "ObjectToken.getObjectAnyway: null oid");
                // Creates and keeps the object, so later calls return the same instance.
                return CreateObject(oid.value);
            }
            return @object;
        }
        /// <summary>
        /// Set codec
        /// </summary>
        /// <param name="_oid"></param>
        /// <param name="_object"></param>
        /// <returns></returns>
        public ObjectToken setObject(string _oid, Codec _object)
        {
            // Stores the caller's instance itself, with no clone and no registry check, so later
            // changes through either reference are seen by both.
            oid.value = _oid;
            @object = _object;
            updated();
            return this;
        }
        public ObjectToken setObject(StoreOid _object)
        {
            // The identifier is taken from the object itself. The cast to Codec throws if the
            // StoreOid implementation is not a Codec.
            oid.value = _object.getOID();
            @object = (Codec)_object;
            updated();
            return this;
        }
        /// <summary>
        /// get hasher OID of the Signer object if available
        /// to be involved when verify / sign using this object
        /// </summary>
        /// <returns></returns>
        /// <exception cref="CryptoLibException">: Signer is not in the @object</exception>
        public string getSignerHasherOID()
        {
            try
            {
                // A missing object, an object that is not a Signer, or any failure while reading
                // the hasher all end in the same CryptoLibException below.
                return ((Signer)getObject()).getHasher().getHasherOID();
            }
            catch (Exception)
            {
                throw new CryptoLibException(CryptoLibErrors.WRONG_PARAMETERS, "PublicKeyInfo: no Hasher in object: " + getoid());
            }
        }
        /// <summary>
        /// get Signer object OID if available
        /// to be involved when verify / sign using this object
        /// </summary>
        /// <returns></returns>
        /// <exception cref="CryptoLibException">: Signer is not in the @object</exception>
        public string getSignerOID()
        {
            try
            {
                // Same pattern as getSignerHasherOID: any failure, including the absence of an
                // object, is reported as WRONG_PARAMETERS.
                return ((Signer)getObject()).getSignerOID();
            }
            catch (Exception)
            {
                throw new CryptoLibException(CryptoLibErrors.WRONG_PARAMETERS, "PublicKeyInfo: no Signer in object: " + getoid());
            }
        }
        public string getObjectOID()
        {
            // Prefers the identifier stored in the object, which can differ from oid after
            // setObject(string, Codec). A missing object throws through getObject.
            if (getObject() is StoreOid)
            {
                return ((StoreOid)getObject()).getOID();
            }
            return oid.value;
        }
    }
}
