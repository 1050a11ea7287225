using System.Collections.Generic;
using System;
using System.Text;

namespace CSPLibNET2
{
	////
	///<summary>Class contains object, identified by OID in ASN.1 code system.
	///It allow to create object according object registry, subject to decoding
	///Object value from byte array or from bytesource</summary>
	///<seealso cref="Codec.EObject"/>
	////
	
	public class ObjectToken : Token
	{
		////
		///<summary>Returns whether the parameters are exported with the object</summary>
		///
		public bool canExportParams()
		{
			return exportParams;
		}

		////
		///<summary>Determines the parameters to export with the object</summary>
		///
		protected bool exportParams = true;

		////
		///<summary>OID of the contained object</summary>
		///
		///<seealso cref="ObjectIdentifier"/>
		///<seealso cref="SafeBag"/>
		////
		
		public ObjectIdentifier oid = new ObjectIdentifier();

		////
		///<summary>Contained object, identified by the oid</summary>
		///
		public Codec obj = null;
		
		////
		///<summary>Default object to set up when on constructor</summary>
		///
		protected Codec defaultObject = null;
		
		////
		///<summary>Default constructor for creating UnknownObject on constructor</summary>
		///
		public ObjectToken()
			: base()
		{
			flags |= fNoHeader;
			IN(Asn1.SEQUENCE);
			// Oids missing from the registry decode into a clone of UnknownObject.factory.
			defaultObject = UnknownObject.factory;
		}
		
		////
		///<summary>Constructor for set up defined object on constructor</summary>
		///<param name="_defaultObject">The object to create on constructor</param>
		///
		public ObjectToken(Codec _defaultObject) : base()
		{
			flags |= fNoHeader;
			IN(Asn1.SEQUENCE);
			defaultObject = _defaultObject;
		}
		
		////
		///<summary>Constructor for set oid and object directly</summary>
		///<param name="_oid">needed oid of the object</param>
		///<param name="_object">according object with needed oid</param>
		///
		///<seealso cref="ObjectIdentifier"/>
		///<seealso cref="Codec"/>
		public ObjectToken(System.String _oid, Codec _object) : base()
		{
			flags |= fNoHeader;
			IN(Asn1.SEQUENCE);
			defaultObject = UnknownObject.factory;
			setObject(_oid, _object);
		}

		/// <summary>
		/// The copy gets its own object, created for the same oid and filled by CopyFrom, rather
		/// than sharing the source's. exportParams is not copied and stays true.
		/// </summary>
		public ObjectToken(ObjectToken o)
		{
			flags |= fNoHeader;
			IN(Asn1.SEQUENCE);

			defaultObject = o.defaultObject;

			if (o.obj != null)
				CreateObject(o.getoid()).CopyFrom(o.getObject());
			else
				oid.value = o.oid.value;
		}

		/// <summary>
		/// After this, EncodeBody writes only the OID. A later DecodeBody that finds parameters
		/// turns export back on. Returns this for chaining.
		/// </summary>
		public ObjectToken NoParams()
		{
			exportParams = false;
			return this;
		}
		
		////
		///<summary>Creates private object to return</summary>
		///<returns>new private object ObjectToken</returns>
		///
		///<seealso cref="Codec"/>
		public override Object Clone()
		{
			// Returns a fresh token with UnknownObject as its default, not a copy of oid, obj or
			// defaultObject.
			return new ObjectToken();
		}
		
		////
		///<summary>Return OID string value stored in class</summary>
		///
		///<seealso cref="ObjectIdentifier.value"/>
		public System.String getoid()
		{
			return oid.value;
		}
		
		////
		///<summary>A decoding method that make object from data in given source
		///if oid presents in data but object with this oid not registered, only
		///oid value is stored in fields.</summary>
		///
		///<param name="src">Source of decoded data</param>
		///
		///<seealso cref="ObjectToken.CreateObject"/>
		///<seealso cref="Codec.EObject" />
		public override void  DecodeBody(bytesource src)
		{
			// decode Object ID
			oid.Decode(src);
			// Cleared so a token decoded twice does not keep the earlier object.
			obj = null;
			
			// If parameters are present, the object is created and decoded, and exported again on
			// encode. If they are absent with export off, an empty object is still created so
			// getObject works. If they are absent with export on, obj stays null.
			if (!src.eof())
			{
				// decode Object
				CreateObject(oid.value);
				obj.Decode(src);
				exportParams = true;
			}
			else if (!exportParams)
			{
				CreateObject(oid.value);
			}
		}

		////
		///<summary>A Encoding method that buffers the object in seqeunce with making
		///its oid from given object stored in it.</summary>
		///
		///<param name="buf">destination to bufferize encoded data</param>
		///
		///<seealso cref="ObjectToken.CreateObject"/>
		///<seealso cref="Codec.EObject" ></seealso>
		///<seealso cref="bytesink" ></seealso>
		public override void  EncodeBody(bytesink buf)
		{
			// add OID to buffer
			oid.Encode(buf);
			
			// add Object to buffer
			if (obj != null && exportParams)
			{
				// If the object writes no bytes, an ASN.1 NULL is written in its place, so
				// exported parameters are never empty. The check compares the sink length before
				// and after.
				int len = buf.length();
				obj.Encode(buf);
				if (len == buf.length())
					// just add NULL
					new Null().Encode(buf);
			}
		}

		public override void  Print(System.Text.StringBuilder buf, System.String indent)
		{
			buf.Append("Object(");
			oid.PrintBody(buf, indent);
			buf.Append(") ");
			if (obj != null)
				obj.Print(buf, indent + "  ");
			else
				buf.Append(" not available ");
		}

		////
		///<summary>Creates the object registered for the given oid, or a copy of the
		///default object when the oid is not registered</summary>
		///
		///<param name="_oid">OID of the object in dotted notation</param>
		///<returns>the created object</returns>
		public Codec CreateObject(string _oid)
		{
			Codec registered = null;

			try
			{
				// The Dictionary indexer throws for an unknown oid and for a null one. Both land
				// here and leave registered null, so the default object is used.
				registered = (Codec)registry[_oid];
			}
			catch (Exception)
			{
			}

			// obj is set to the prototype's Clone result, not to the registry entry itself.
			if (registered == null)
				obj = (Codec)defaultObject.Clone();
			else
				obj = (Codec)registered.Clone();

			// A StoreOid object is told which oid it was created for. This matters where one
			// prototype is registered under several oids, as AltNameExt and InfoAccessExt are.
			if (obj is StoreOid)
				((StoreOid)obj).setOID(_oid);

			oid.value = _oid;
			updated();
			return obj;
		}

		public void FreeObject()
		{
			obj = null;
		}

		public bool hasObject()
		{
			return obj != null;
		}

		public Codec getObject()
		{
			// Throws 2000 when nothing was decoded or set. getObjectAnyway creates an object from
			// the oid instead.
			if (obj == null)
				throw new CryptoLibException(2000, "ObjectToken: no obj created on " + oid);
			return obj;
		}

		////
		///<summary>Returns the contained object, creating it from the oid if needed</summary>
		///
		public Codec getObjectAnyway()
		{
			// Creates the object from the oid on first use. Throws 2001 if no oid was ever set.
			if (obj == null)
			{
				if (oid.value == null)
					throw new CryptoLibException(2001, "ObjectToken.getObjectAnyway: null oid");
				return CreateObject(oid.value);
			}
			else
				return obj;
		}

		/// <summary>
		/// Stores the caller's instance as given, without cloning it or checking that it matches
		/// the oid.
		/// </summary>
		public ObjectToken setObject(string _oid, Codec _object)
		{
			oid.value = _oid;
			obj = _object;
			updated();
			return this;
		}

		/// <summary>
		/// The oid comes from the object itself. The object must also be a Codec, or the cast
		/// throws.
		/// </summary>
		public ObjectToken setObject(StoreOid _object)
		{
			oid.value = _object.getOID();
			obj = (Codec)_object;
			updated();
			return this;
		}

		public string getSignerHasherOID()
		{
			try
			{
				// Any failure becomes error 2011, whether there is no object, the object is not a
				// Signer, or the hasher is missing.
				return ((Signer)getObject()).getHasher().getHasherOID();
			}
			catch (Exception)
			{
				throw new CryptoLibException(2011, "PublicKeyInfo: no Hasher in obj: " + getoid());
			}
		}

		public string getSignerOID()
		{
			try
			{
				// Any failure, including an object that is not a Signer, becomes error 2012.
				return ((Signer)getObject()).getSignerOID();
			}
			catch (Exception)
			{
				throw new CryptoLibException(2012, "PublicKeyInfo: no Signer in obj: " + getoid());
			}
		}
		
		////
		///<summary>Registration of oid and object pairs to be aware of creating them 
		///from decoding data</summary>
		///
		///<param name="_oid">String of registered oid in dot-notation.</param>
		///<param name="o">codec object to instantiate on request</param>
		///
		///<returns>0 as error code</returns>
		///
		///<seealso cref="Codec"/>
		public static int register(string _oid, Codec o)
		{
			// This runs from the static initializer of regerrors. C# runs static field
			// initializers in textual order, so registry, declared above it, exists by then.
			// Dictionary.Add throws on a duplicate or null oid. The rethrow lets that escape the
			// static initializer, where it surfaces as a TypeInitializationException on first use
			// of ObjectToken.
			object o2 = null;

			try
			{
				registry.TryGetValue(_oid, out o2);
				registry.Add(_oid, o);
			}
			catch (Exception ex)
			{
				throw ex;
			}

			// Only 0 is ever returned, so regerrors always sums to 0 and failures show up only as
			// exceptions.
			return 0;
		}

		////
		///<summary>Registers the oid - object pair in global Registry for extensions</summary>
		///
		///<param name="id">Extension TAG value in big notation</param>
		///<param name="o">Codec object to register and create if needed</param>
		///
		///<seealso cref="Codec"/>
		///<returns>0 as error code</returns>
		///
		public static int registerExt(int id, Codec o)
		{
			// The string Codec.ExtOID builds from id is the registry key, so a clash with another
			// registration throws like any duplicate.
			register(Codec.ExtOID(id), o);
			return 0;
		}
		
		////
		///<summary>Stores object and according OID in memory any time ObjectToken is created</summary>
		///
		protected static Dictionary<string,object> registry = new Dictionary<string,object>();
		
		////
		///<summary>Factory object for ObjectToken</summary>
		///<seealso cref="ObjectToken"/>
		public static ObjectToken factory = new ObjectToken();
		
		////
		///<summary>Sum of the error codes of registering all known oid - object pairs
		///in the global token registry, so that they can be created on decoding</summary>
		///<seealso cref="Codec"/>
		///<seealso cref="ObjectToken.register" />
		///
		
		private static int regerrors =
			// Extension
				register("2.5.29", Extension.factory)   +
			// SubjectKeyIdentifierExt
				registerExt(14, SubjectKeyIdentifierExt.factory)   +
			// KeyUsageExt
				registerExt(15, KeyUsageExt.factory)   +
			// AuthorityKeyIdentifierExt
				registerExt(35, AuthorityKeyIdentifierExt.factory)   +
			// BasicConstraintsExt
				registerExt(19, BasicConstraintsExt.factory)   +
			// SubjectDirectoryAttributesExt
				registerExt(9, SubjectDirectoryAttributesExt.factory)   +
			// AltNameExt
				registerExt(17, AltNameExt.factory)   +
				registerExt(18, AltNameExt.factory)   +
			// CRLDistributionPointsExt
				registerExt(31, CRLDistributionPointsExt.factory)   +
			// FreshestCRLExt
				registerExt(46, FreshestCRLExt.factory)   +
			// ExtKeyUsageExt
				registerExt(37, ExtKeyUsageExt.factory)   +
			// CertificatePoliciesExt
				registerExt(32, CertificatePoliciesExt.factory)   +
			// BasicOCSPResponse
				register(BasicOCSPResponse.getoid(), BasicOCSPResponse.factory)   +
			// TSTInfo
				register(TSTInfo.getoid(), TSTInfo.factory)   +
			// CrlNumberExt
				register(CrlNumberExt.getoid(), CrlNumberExt.factory)   +
				register(BaseCrlNumberExt.getoid(), BaseCrlNumberExt.factory) +
			// CrlReasonsExt
				register(CrlReasonsExt.getoid(), CrlReasonsExt.factory)   +
			// InvalidityDateExt 
				register(InvalidityDateExt.getoid(), InvalidityDateExt.factory)   +
			// ExtensionReq
				register(ExtensionReq.getoid(), ExtensionReq.factory)   +
			// InfoAccessExt
				register("1.3.6.1.5.5.7.1.11", InfoAccessExt.factory)   +
				register("1.3.6.1.5.5.7.1.1", InfoAccessExt.factory) +
			// AttributeValues
				register("1.2.804.2.1.1.1.11.1.4.2.1", AttributeValues.factory)   +
				register("1.2.804.2.1.1.1.11.1.4.1.1", AttributeValues.factory)   +
			// GeneralName
				register("1.3.6.1.5.5.7.48.1", GeneralName.factory)   +
				register("1.3.6.1.5.5.7.48.2", GeneralName.factory)   +
				register("1.3.6.1.5.5.7.48.3", GeneralName.factory)   +
				register("1.3.6.1.5.5.7.48.5", GeneralName.factory)   +
			// PublicKeyIdentifierAttribute
				register(PublicKeyIdentifierAttribute.getoid(), PublicKeyIdentifierAttribute.factory)   +
				register(PublicKeyIdentifierAttributeP9.getoid(), new PublicKeyIdentifierAttributeP9()) +
			// Gost34311Hasher
				register(Gost34311Hasher.getoid(), Gost34311Hasher.factory)   +
			// GOST 28147-89
				register(Gost28147Cypher.ECBOID_OLD, Gost28147Cypher.ECBOptDke)   +
				register(Gost28147Cypher.CFBOID_OLD, Gost28147Cypher.CFBOptDke)   +
				register(Gost28147Cypher.ECBOID, Gost28147Cypher.ECB)   +
				register(Gost28147Cypher.OFBOID, Gost28147Cypher.OFB)   +
				register(Gost28147Cypher.CFBOID, Gost28147Cypher.CFB)   +
			// Dstu4145Signer
				register(Dstu4145Signer.getoid(), Dstu4145Signer.dstuFactory)   +
				register(Dstu4145Signer.getoid() + ".1.1", Dstu4145Signer.bigEndianFactory) +
			// SHA-1, SHA-256, SHA-512
				register(BaseHasher.SHA1OID, BaseHasher.SHA1)   +
				register(BaseHasher.SHA256OID, BaseHasher.SHA256)   +
				register(BaseHasher.SHA384OID, BaseHasher.SHA384)   +
				register(BaseHasher.SHA512OID, BaseHasher.SHA512)   +
				register(BaseHasher.MD2OID, BaseHasher.MD2)   +
				register(BaseHasher.MD4OID, BaseHasher.MD4)   +
				register(BaseHasher.MD5OID, BaseHasher.MD5)   +
			// RSA
				register(RSASigner.RSAOID, new RSASigner())   +
				register(RSASigner.MD2RSAOID, new RSASigner(BaseHasher.MD2))   +
				register(RSASigner.MD4RSAOID, new RSASigner(BaseHasher.MD4))   +
				register(RSASigner.MD5RSAOID, new RSASigner(BaseHasher.MD5))   +
				register(RSASigner.SHA1RSAOID, new RSASigner(BaseHasher.SHA1))   +
				register(RSASigner.SHA256RSAOID, new RSASigner(BaseHasher.SHA256))   +
				register(RSASigner.SHA384RSAOID, new RSASigner(BaseHasher.SHA384))   +
				register(RSASigner.SHA512RSAOID, new RSASigner(BaseHasher.SHA512))   +
			// Elliptic Curve Diffie-Hellman
				register(ECDHKeyExchanger.getoid(), ECDHKeyExchanger.factory)   +
				register("1.2.804.2.1.1.1.1.3.4", ECDHSPKeyExchanger.CofactorGostFactory)  +// GOST R 34.10 with cofactor
				register("1.2.804.2.1.1.1.1.3.5", ECDHSPKeyExchanger.StdGostFactory)  +// GOST R 34.10
				register("1.3.133.16.840.63.0.3", ECDHSPKeyExchanger.CofactorSha1Factory)  +// SHA-1 with Cofactor
				register("1.3.133.16.840.63.0.2", ECDHSPKeyExchanger.StdSha1Factory)  +// SHA-1
				register("1.3.132.1.14.1", ECDHSPKeyExchanger.CofactorSha256Factory)  +// SHA-256 with Cofactor
				register("1.3.132.1.11.1", ECDHSPKeyExchanger.StdSha256Factory)  +// SHA-256
				register("1.3.132.1.14.2", ECDHSPKeyExchanger.CofactorSha384Factory)  +// SHA-384 with Cofactor
				register("1.3.132.1.11.2", ECDHSPKeyExchanger.StdSha384Factory)  +// SHA-384
				register("1.3.132.1.14.3", ECDHSPKeyExchanger.CofactorSha512Factory)  +// SHA-512 with Cofactor
				register("1.3.132.1.11.3", ECDHSPKeyExchanger.StdSha512Factory) +// SHA-512
			// CMS
				register(CMSContent.dataOID, CMSContent.factory)   +
				register(CMSContent.signedDataOID, CMSSignedData.factory)   +
				register(CMSContent.envelopedDataOID, CMSEnvelopedData.factory)   +
			// Symmetric Cyphers
				register(DESCypher.OID[0], new DESCypher(0, false))   +
				register(DESCypher.TDEAOID[0], new DESCypher(0, true))   +
				register(AESCypher.OID128[0], new AESCypher(0, 128))   +
				register(AESCypher.OID192[0], new AESCypher(0, 192))   +
				register(AESCypher.OID256[0], new AESCypher(0, 256))   +

				register(DESCypher.OID[1], new DESCypher(1, false))   +
				register(DESCypher.TDEAOID[1], new DESCypher(1, true))   +
				register(AESCypher.OID128[1], new AESCypher(1, 128))   +
				register(AESCypher.OID192[1], new AESCypher(1, 192))   +
				register(AESCypher.OID256[1], new AESCypher(1, 256))   +

				register(DESCypher.OID[2], new DESCypher(2, false))   +
				register(DESCypher.TDEAOID[2], new DESCypher(2, true))   +
				register(AESCypher.OID128[2], new AESCypher(2, 128))   +
				register(AESCypher.OID192[2], new AESCypher(2, 192))   +
				register(AESCypher.OID256[2], new AESCypher(2, 256))   +

				register(DESCypher.OID[3], new DESCypher(3, false))   +
				register(DESCypher.TDEAOID[3], new DESCypher(3, true))   +
				register(AESCypher.OID128[3], new AESCypher(3, 128))   +
				register(AESCypher.OID192[3], new AESCypher(3, 192))   +
				register(AESCypher.OID256[3], new AESCypher(3, 256))   +

				register(DESCypher.OID[4], new DESCypher(4, false))   +
				register(DESCypher.TDEAOID[4], new DESCypher(4, true))   +
				register(AESCypher.OID128[4], new AESCypher(4, 128))   +
				register(AESCypher.OID192[4], new AESCypher(4, 192))   +
				register(AESCypher.OID256[4], new AESCypher(4, 256))   +
			// MessageDigest
				register(MessageDigestEx.getoid(), new MessageDigestEx())   +
			// Content-Type attribute
				register(ContentType.getoid(), new ContentType())   +
			// Signing-Certificate-V2 Attribute
				register(SigningCertificateV2.getoid(), new SigningCertificateV2())   +
			// SPUserNotice
				register(SPUserNotice.getoid(), new SPUserNotice())   +
			// SPuri
				register(SPuri.getoid(), new SPuri())   +
			// SignaturePolicyIdentifier
				register(SignaturePolicyIdentifier.getoid(), new SignaturePolicyIdentifier())   +
			// SigningTime
				register(SigningTime.getoid(), new SigningTime())   +
			// TimeStampToken
				register(TimeStamp.ContentTSFactory.getOID(), TimeStamp.ContentTSFactory)   +
				register(TimeStamp.SignatureTSFactory.getOID(), TimeStamp.SignatureTSFactory)   +
			// Complete Certificated Reference Attribute
				register(CompleteCertificateRefs.getoid(), new CompleteCertificateRefs())   +
			// Complete Revocation Reference Attribute
				register(CompleteRevocationRefs.getoid(), new CompleteRevocationRefs())   +
			// Certificate Values Attribute
				register(CertificateValues.getoid(), new CertificateValues())   +
			// Revocation Values Attribute
				register(RevocationValues.getoid(), new RevocationValues())   +
			// Qualified Certificate Satements : QcEuLimitValue
				register(QcEuLimitValue.getoid(), new QcEuLimitValue())   +
			// Qualified Certificate Satements : QCStatementsExt
				register(QCStatementsExt.getoid(), new QCStatementsExt())   +
			// OCSP Extensions : OcspNonceExt
				register(OcspNonceExt.getoid(), new OcspNonceExt())   +
			// CMSEncryptedData
				register(CMSEncryptedData.getoid(), new CMSEncryptedData())   +
			// PBES2-params
				register(PBES2.getoid(), new PBES2()) +
			// PBKDF2-params
				register(PBKDF2.getoid(), new PBKDF2()) +
			// HMAC-GOST-34-311
				register(HMACGost34311.getoid(), new HMACGost34311()) +
			// PKCS#12 Bags
				register(ShroudedKeyBag.getoid(), new ShroudedKeyBag())   +
				register(CertificateBag.getoid(), new CertificateBag())   +
				register(CrlBag.getoid(), new CrlBag())   +
			// Private Key Storage Parameters
				register(DALNEZAPrivateKeyPRNGParameters.getoid(), new DALNEZAPrivateKeyPRNGParameters()) +
			// Private Key Storage Parameters v.2
				register(DALNEZAPrivateKey2Parameters.getoid(), new DALNEZAPrivateKey2Parameters()) +
			// Private Key Storage Object v.2
				register(DALNEZAPrivateKey2Key.getoid(), new DALNEZAPrivateKey2Key()) +
			// PublicKeyIdentifierAttribute for PKCS#9
				register(DALNEZAPublicKeyIdentifierAttribute.getoid(), new DALNEZAPublicKeyIdentifierAttribute()) +
			// PublicKeyIdentifierAttribute for PKCS#9 SpecificationVersion #2
				register(DALNEZAPublicKey2IdentifierAttribute.getoid(), new DALNEZAPublicKey2IdentifierAttribute());
	}
}
