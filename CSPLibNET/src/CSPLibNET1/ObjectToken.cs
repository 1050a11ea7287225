/*
 * Pairs an object identifier with an optional object whose type is chosen by that identifier. A
 * static registry maps dotted OID strings to prototype Codec instances. On decode the token reads
 * the OID, clones the matching prototype, or the default object if none is registered, and decodes
 * the rest of the body into it. Encoding writes the OID and then the object, if there is one.
 */
namespace CSPLibNET1 {
using System;
using System.Collections.Generic;
using System.Text;
public class ObjectToken: Token
{
  /// <summary>
  /// Declared before regerrors so it exists when that initializer runs; static field initializers
  /// run in textual order, and register would otherwise reach a null dictionary.
  /// </summary>
  protected static Dictionary<string, object> registry = new Dictionary<string, object >();
  public ObjectIdentifier oid = new ObjectIdentifier();
  public Codec       obj = null;
  public static ObjectToken factory = new ObjectToken();
  protected Codec defaultObject = null;
  /// <summary>
  /// Each register call returns 0, so summing the calls lets one static initializer fill the
  /// registry when the class is first used. Dictionary.Add throws on a repeated OID, which would
  /// make the type's initialization fail.
  /// </summary>
  private static int regerrors = 
  register("2.5.29", Extension.factory) +
  registerExt(id_subjectKeyIdentifier, SubjectKeyIdentifierExt.factory) +
  registerExt(id_keyUsage, KeyUsageExt.factory) +
  registerExt(id_authorityKeyIdentifier, AuthorityKeyIdentifierExt.factory) +
  registerExt(id_basicConstraints, BasicConstraintsExt.factory) +
  registerExt(id_subjectDirectoryAttributes, SubjectDirectoryAttributesExt.factory) +
  registerExt(id_subjectAltName, AltNameExt.factory) +
  registerExt(id_issuerAltName, AltNameExt.factory) +
  registerExt(id_cRLDistributionPoints, CRLDistributionPointsExt.factory) +
  registerExt(id_extKeyUsage, ExtKeyUsageExt.factory) +
  registerExt(id_certificatePolicies, CertificatePoliciesExt.factory) +
  register(BasicOCSPResponse.getoid(),BasicOCSPResponse.factory) +
  register(TSTInfo.getoid(),TSTInfo.factory) +
  register(CrlNumberExt.getoid(),CrlNumberExt.factory) +
  register(CrlReasonsExt.getoid(),CrlReasonsExt.factory) +
  register(InvalidityDateExt.getoid(),InvalidityDateExt.factory) +
  register(ExtensionReq.getoid(),ExtensionReq.factory) +
  register("1.3.6.1.5.5.7.1.11",InfoAccessExt.factory) +
  register("1.3.6.1.5.5.7.1.1", InfoAccessExt.factory)  +
  register("1.2.804.2.1.1.1.11.1.4.2.1", AttributeValues.factory)  +
  register("1.2.804.2.1.1.1.11.1.4.1.1", AttributeValues.factory)  +
  register("1.3.6.1.5.5.7.48.1", GeneralName.factory) +
  register("1.3.6.1.5.5.7.48.2", GeneralName.factory) +
  register("1.3.6.1.5.5.7.48.3", GeneralName.factory) +
  register("1.3.6.1.5.5.7.48.5", GeneralName.factory) +
  register(PublicKeyIdentifierAttribute.getoid(), PublicKeyIdentifierAttribute.factory)+
  register(Gost34311Hasher.getoid(), Gost34311Hasher.factory)+
  register(Gost28147Cypher.ECBOID,     Gost28147Cypher.ECB )+
  register(Gost28147Cypher.OFBOID,     Gost28147Cypher.OFB )+
  register(Gost28147Cypher.CFBOID,     Gost28147Cypher.CFB )+
  register(Dstu4145Signer.getoid(), Dstu4145Signer.dstuFactory) +
  register(Dstu4145Signer.getoid()+".1.1", Dstu4145Signer.bigEndianFactory) +
  register(BaseHasher.SHA1OID,   BaseHasher.SHA1   )+
  register(BaseHasher.SHA256OID, BaseHasher.SHA256 )+
  register(BaseHasher.SHA384OID, BaseHasher.SHA384 )+
  register(BaseHasher.SHA512OID, BaseHasher.SHA512 )+
  register(BaseHasher.MD2OID,    BaseHasher.MD2    )+
  register(BaseHasher.MD4OID,    BaseHasher.MD4    )+
  register(BaseHasher.MD5OID,    BaseHasher.MD5    )+
  register(RSASigner.RSAOID,     new RSASigner()                    )+
  register(RSASigner.MD2RSAOID,  new RSASigner((Hasher)BaseHasher.MD2)   )+
  register(RSASigner.MD4RSAOID,  new RSASigner((Hasher)BaseHasher.MD4)   )+
  register(RSASigner.MD5RSAOID,  new RSASigner((Hasher)BaseHasher.MD5)   )+
  register(RSASigner.SHA1RSAOID, new RSASigner((Hasher)BaseHasher.SHA1)  )+
  register(RSASigner.SHA256RSAOID,new RSASigner((Hasher)BaseHasher.SHA256))+
  register(RSASigner.SHA384RSAOID,new RSASigner((Hasher)BaseHasher.SHA384))+
  register(RSASigner.SHA512RSAOID,new RSASigner((Hasher)BaseHasher.SHA512))+
  register(ECDHKeyExchanger.getoid(),  ECDHKeyExchanger.factory)+
  register(ECDHKeyExchanger5.getoid(),  ECDHKeyExchanger5.factory)+
  register(CMSContent.dataOID, CMSContent.factory)           +
  register(CMSContent.signedDataOID, CMSSignedData.factory)  +
  register(CMSContent.envelopedDataOID, CMSEnvelopedData.factory) +
  register(DESCypher.OID[0], new DESCypher(0,false))    +
  register(DESCypher.TDEAOID[0], new DESCypher(0,true))    +
  register(AESCypher.OID128[0], new AESCypher(0,128)) +
  register(AESCypher.OID192[0], new AESCypher(0,192)) +
  register(AESCypher.OID256[0], new AESCypher(0,256)) +
  register(DESCypher.OID[1], new DESCypher(1,false))    +
  register(DESCypher.TDEAOID[1], new DESCypher(1,true))    +
  register(AESCypher.OID128[1], new AESCypher(1,128)) +
  register(AESCypher.OID192[1], new AESCypher(1,192)) +
  register(AESCypher.OID256[1], new AESCypher(1,256)) +
  register(DESCypher.OID[2], new DESCypher(2,false))    +
  register(DESCypher.TDEAOID[2], new DESCypher(2,true))    +
  register(AESCypher.OID128[2], new AESCypher(2,128)) +
  register(AESCypher.OID192[2], new AESCypher(2,192)) +
  register(AESCypher.OID256[2], new AESCypher(2,256)) +
  register(DESCypher.OID[3], new DESCypher(3,false))    +
  register(DESCypher.TDEAOID[3], new DESCypher(3,true))    +
  register(AESCypher.OID128[3], new AESCypher(3,128)) +
  register(AESCypher.OID192[3], new AESCypher(3,192)) +
  register(AESCypher.OID256[3], new AESCypher(3,256)) +
  register(DESCypher.OID[4], new DESCypher(4,false))    +
  register(DESCypher.TDEAOID[4], new DESCypher(4,true))    +
  register(AESCypher.OID128[4], new AESCypher(4,128)) +
  register(AESCypher.OID192[4], new AESCypher(4,192)) +
  register(AESCypher.OID256[4], new AESCypher(4,256)) +
  register(MessageDigestEx.getoid(), new MessageDigestEx()) +
  register(ContentType.getoid(), new ContentType())  +
  register(SigningCertificateV2.getoid(), new SigningCertificateV2()) +
  register(SPUserNotice.getoid(), new SPUserNotice())  +
  register(SPuri.getoid(), new SPuri())  +
  register(SignaturePolicyIdentifier.getoid(), new SignaturePolicyIdentifier()) +
  register(SigningTime.getoid(), new SigningTime()) +
  register(TimeStamp.ContentTSFactory.getOID(), TimeStamp.ContentTSFactory) +
  register(TimeStamp.SignatureTSFactory.getOID(), TimeStamp.SignatureTSFactory) +
  register(QcEuLimitValue.getoid(), new QcEuLimitValue()) +
  register(QCStatementsExt.getoid(), new QCStatementsExt())
  ;

  public ObjectToken(): base()
  {
    flags |= (byte)Token.fNoHeader;
    IN(48);
    // OIDs with no registry entry fall back to clones of this object.
    defaultObject =  UnknownObject.factory;
  }
  public ObjectToken(Codec _defaultObject): base()
  {
    flags |= (byte)Token.fNoHeader;
    IN(48);
    defaultObject =  _defaultObject;
  }
  public ObjectToken(string _oid, Codec _object) : base()
  {
    flags |= (byte)Token.fNoHeader;
    IN(48);
    defaultObject =  UnknownObject.factory;
    setObject(_oid, _object);
  }
  public ObjectToken(ObjectToken o) : base()
  {
    flags |= (byte)Token.fNoHeader;
    IN(48);
    defaultObject = o.defaultObject;
    // The copy gets its own object, built from the source OID and filled by CopyFrom; a source
    // without an object passes on only its OID string.
    if( o.obj != null)
      CreateObject(o.getoid()).CopyFrom(o.getObject());
    else
      oid.value  = o.oid.value;
  }
  public override object Clone()
  {
    // Returns a fresh empty token, not a copy; the copy constructor does the copying.
    return new ObjectToken();
  }
  public string getoid()
  {
    return oid.value;
  }
  public override void DecodeBody(bytesource src) 
  {
    oid.Decode(src);
    // Cleared first so that a body holding only the OID leaves no object from an earlier decode.
    obj = null;
    if (!src.eof())
    {
      CreateObject(oid.value);
      obj.Decode(src);
    }
  }

  public override void EncodeBody(bytesink buf) 
  {
    oid.Encode(buf);
    if (obj != null) 
    {
      int start_length = buf.length();
      obj.Encode(buf);
      // If the object wrote no bytes, a Null encoding fills the slot so that something follows the
      // OID.
      if(start_length == buf.length())
	new Null().Encode(buf);
    }
  }

  public override void Print(StringBuilder buf, string indent) 
  {
    buf.Append("Object(");
    oid.PrintBody(buf, indent);
    buf.Append(") ");
    if(obj!=null)
      obj.Print(buf, indent +"  ");
    else
      buf.Append(" not available ");
  }
  // Publics

  public   Codec CreateObject(string _oid)
  {
    Codec o=null;
    try
    {
      // An unregistered or null OID makes the indexer throw; the exception is swallowed and the
      // default object is used instead.
      o = (Codec)registry[_oid];
    }catch(Exception){}

    if(o==null)
      obj = (Codec)defaultObject.Clone();
    else
      obj = (Codec)o.Clone();
    
    // Objects implementing StoreOid are told which OID created them, because one prototype can be
    // registered under several OIDs, as InfoAccessExt is.
    if (obj is StoreOid) ((StoreOid)obj).setOID(_oid);
    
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
    // Unlike getObjectAnyway, this never creates an object, so a token decoded with only an OID
    // throws 2000 here.
    if (obj == null)
      throw new CryptoLibException(2000, "ObjectToken: no obj created on " + oid );
    return  obj;
  }

  public Codec getObjectAnyway()
  {
    if (obj == null)
    {
      if (oid.value == null)
	
	throw new CryptoLibException(2001,"ObjectToken.getObjectAnyway: null oid");
      // Without an object, builds one from the stored OID, from the registry or the default, and
      // keeps it in obj.
      return CreateObject(oid.value); 
    }
    return obj;
  }

  public ObjectToken setObject(string _oid, Codec _object)
  {
    oid.value = _oid;
    // Stores the given object as is, without cloning, so later changes to it show in this token.
    obj = _object;
    updated();
    return this;
  }
  public ObjectToken setObject(StoreOid _object)
  {
    oid.value = _object.getOID();
    // The double cast through object lets the interface value be stored as a Codec; it fails at
    // run time if the object is not a Codec.
    obj = (Codec)(object)_object;
    updated();
    return this;
  }
  public string getSignerHasherOID()
  {
    try {
      // Any failure, whether there is no object, the object is not a Signer, or it has no hasher,
      // becomes CryptoLibException 2011.
      return ((Signer)(object)getObject()).getHasher().getHasherOID();
    }catch(System.Exception)
    {
      throw new CryptoLibException(2011,"PublicKeyInfo: no Hasher in obj: " + getoid());
    }
  }
  public string getSignerOID()
  {
    try{
      // As above, any failure here becomes code 2012.
      return ((Signer)(object)getObject()).getSignerOID();
    }catch(System.Exception)
    {
      throw new CryptoLibException(2012, "PublicKeyInfo: no Signer in obj: "+getoid());
    }
  }

  
  public static int register(string _oid, Codec o)
  {
    registry.Add(_oid,o);
    return 0;
  }

  public static int registerExt(int id, Codec o)
  {
    // Builds the full OID string from the number with Codec.ExtOID before registering.
    register(Codec.ExtOID(id), o);
    return 0;
  }


};
}
