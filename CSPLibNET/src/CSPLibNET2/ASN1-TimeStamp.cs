/*
 * Models RFC 3161 time-stamp structures as ASN.1 token trees built from the library's Sequence,
 * ObjectToken and primitive token classes. A client fills a TimeStampReq with a digest and,
 * optionally, a nonce and a certificate request flag. On the server side setUATSInfo turns that
 * request plus a UATSInfo into a signed response: the request's imprint and nonce go into a new
 * TSTInfo, which is wrapped in CMS signed data and signed. On the client side getUATSInfo flattens
 * a decoded response back into a UATSInfo. TimeStamp carries the token as a CMS attribute value,
 * and TExtKeyUsage lists bit flags for extended key usage and certificate types.
 */
using System;

namespace CSPLibNET2
{
/// <summary>
/// The add order fixes the element order of the encoded sequence: version, imprint, then the
/// optional policy, nonce, certReq and the extensions tagged with 160.
/// </summary>
public class TimeStampReq: Sequence           //RFC3161
{public ShortInteger version=new ShortInteger();
 public MessageImprint message=new MessageImprint();
 public ObjectIdentifier reqPolicy=new ObjectIdentifier();
 public LongInteger nonce=new LongInteger();
 public Boolean certReq=new Boolean();
 public ObjectTokenList extensions=new ObjectTokenList();
 public TimeStampReq()
  {add(version);add(message);add(reqPolicy.optional());add(nonce.optional());add(certReq.optional());
   add(Token.IMPLICIT(160,extensions.optional()).optional());
   // Plain value assignments here do not call updated(), so certReq still counts as unset until
   // SetIncludeCert runs.
   version.value=1;
   certReq.value=false;
  }

 /// <summary>
 /// Static prototype instance; Clone returns a fresh, empty request rather than copying this one's
 /// fields.
 /// </summary>
 public static TimeStampReq factory=new TimeStampReq();
 override public Object Clone()
  {return new TimeStampReq();}

 /// <summary>
 /// updated() marks the optional nonce as set; setUATSInfo copies the nonce into the token only
 /// when isupdated() reports it.
 /// </summary>
 public void SetNonce(byte[] nonceValue)
  {nonce.value=nonceValue;
   nonce.updated();
  }
 /// <summary>
 /// setUATSInfo embeds the TSA certificate only when certReq is both updated and true, so both
 /// steps here are required.
 /// </summary>
 public void SetIncludeCert()
  {certReq.value=true;
   certReq.updated();
  }
 /// <summary>
 /// The algorithm identifier is built from the OID string and the digest bytes are stored
 /// unchanged; nothing checks that the hash length matches the algorithm.
 /// </summary>
 public void Import(byte[] hash,String digestOid)
  {message.alg.CreateObject(digestOid);
   message.param.value=hash;
   message.param.updated();
  }
 /// <summary>
 /// Same as the OID overload, except the algorithm identifier is copied from an existing token.
 /// </summary>
 public void Import(byte[] hash,ObjectToken digest)
  {message.alg.CopyFrom(digest);
   message.param.value=hash;
   message.param.updated();
  }

}

/// <summary>
/// CMS content whose oid comes from getoid and whose payload is contentseq.
/// </summary>
public class TSTInfo: CMSContent
{public Sequence contentseq=new Sequence();
 public ShortInteger version=new ShortInteger();
 public ObjectIdentifier policy=new ObjectIdentifier();
 public MessageImprint message=new MessageImprint();
 public UaSerialNumber serialNumber=new UaSerialNumber();
 public Time genTime=new Time(true); 
 public Sequence accuracy=new Sequence();
 public Boolean ordering=new Boolean();
 public LongInteger nonce=new LongInteger();
 public GeneralNames tsa=new GeneralNames();
 public ObjectTokenList extensions=new ObjectTokenList();
 public TSTInfo()
  {oid=getoid();
   content=contentseq;
   // The chained add order is the TSTInfo field order: version, policy, imprint, serial, time,
   // then the optional accuracy, ordering and nonce, then tsa and extensions under tags 160 and
   // 161.
   contentseq.add(version).add(policy).add(message).add(serialNumber).add(genTime)
             .add(accuracy.of(AnyToken.factory).optional()).add(ordering.optional())
             .add(nonce.optional()).add(Token.IMPLICIT(160,tsa.optional()))
             .add(Token.IMPLICIT(161,extensions.of(Certificate.ExtensionToken).IN(49).optional()));                         
   // The policy is preset here, and setUATSInfo never changes it, so every token it builds carries
   // this policy OID.
   policy.value="1.2.804.2.1.1.1.1.2.3.1";
   version.value=1;
   ordering.value=false;
  }
 public override String getName() {return "TSTInfo";}

 public static TSTInfo factory=new TSTInfo();
 override public Object Clone()
  {return new TSTInfo();}

 /// <summary>
 /// Used both as this object's oid and by setUATSInfo as the content type when the TSTInfo is
 /// placed inside the signed data.
 /// </summary>
 public static String getoid() {return "1.2.840.113549.1.9.16.1.4";}
}


/// <summary>
/// Response made of a status block and an optional info token, which holds CMS signed data when the
/// status allows it.
/// </summary>
public class TimeStampResp: Sequence        //RFC3161
{public PKIStatusInfo status=new PKIStatusInfo();
 public ObjectToken    info=new ObjectToken();
 
 public TimeStampResp()
  {add(status).add(info.optional());
  }
 public static TimeStampResp factory=new TimeStampResp();
 override public Object Clone()
  {return new TimeStampResp();}

 public UATSInfo getUATSInfo()
  {UATSInfo ti=new UATSInfo();
   ti.status=status.code.value;
   // An absent failinfo is reported as 0, so callers need not check it separately.
   if(!status.failinfo.isupdated()) ti.failInfo=0;
   else ti.failInfo=status.failinfo.value;
   // Each level is type-checked. If info is absent, is not CMSSignedData or does not contain a
   // TSTInfo, only status and failInfo are filled and the other fields stay null.
   if(info.isupdated())
     {if(info.hasObject() && info.getObject() is CMSSignedData)
        {CMSSignedData cms=(CMSSignedData)info.getObject();
         if(cms.contentInfo.hasObject() && cms.contentInfo.getObject() is TSTInfo)
            {TSTInfo tstinfo=(TSTInfo)cms.contentInfo.getObject();
             ti.hash=tstinfo.message.param.value;
             ti.genTime=tstinfo.genTime.value;
             ti.serialNumber=Codec.toHexString(tstinfo.serialNumber.value);
            }
         // Only the first signer is read; any further signers are ignored.
         if(cms.signerInfos.count()>0)
            {SignerInfo si=(SignerInfo)cms.signerInfos.at(0);
             if(si!=null)
                {switch(si.sid.index)
                    {case 0:ti.signerIssuer=Certificate.getUASubjectInfo(si.sid.name);
                            ti.signerSerialNumber=Codec.toHexString(si.sid.sn.value);
                            break;
                     case 1:ti.signerKeyIdentifier=Codec.toHexString(si.sid.id.value);
                            break;
                     default:
                            throw new CryptoLibException(2013,
                            				"TimeStampResp.VerifySignature: No signer identification ");
                    }
                }
            }
         }
      }
   return ti;
  }//getUATSInfo
 /// <summary>
 /// Only status 0 produces a token. For any other status the info object is freed, so the response
 /// carries status and failInfo alone.
 /// </summary>
 public void setUATSInfo(UATSInfo ti,TimeStampReq req,Certificate tsa,PrivateKeyInfo tsakey)
  {status.code.value=ti.status;
   status.failinfo.value=ti.failInfo;
   if(ti.status==0)
     {CMSSignedData cms=new CMSSignedData();
      // storeContent embeds the TSTInfo in the signed data. includeCert starts false and is
      // switched on only by the request.
      cms.storeContent=true;
      cms.includeCert=false;
      info.setObject(CMSSignedData.getoid(),cms);
      TSTInfo tstinfo=new TSTInfo();
      tstinfo.useCMS=true;
      cms.contentInfo.setObject(TSTInfo.getoid(),tstinfo);
      // The imprint is copied from the request, so the stamped hash and its algorithm echo the
      // client's values exactly.
      tstinfo.message.CopyFrom(req.message);
      tstinfo.genTime.value=ti.genTime;
      if(req.nonce.isupdated())
        {tstinfo.nonce.value=req.nonce.value;tstinfo.nonce.updated();}
      if(req.certReq.isupdated() && req.certReq.value==true)cms.includeCert=true;
      // ti.serialNumber must be a hex string; it is decoded to bytes for the token.
      tstinfo.serialNumber.value=Codec.fromHexString(ti.serialNumber);
      // Signing is the last step, after every TSTInfo field and includeCert have been set; the
      // third argument is passed as null.
      cms.SetSignature(tsakey,tsa,null);
     }
   else info.FreeObject();
  }//setUATSInfo
  
 /// <summary>
 /// If getObject yields null this throws error 2012; otherwise the check is delegated to the CMS
 /// signed data.
 /// </summary>
 public bool VerifySignature(Certificate signer)
  {CMSSignedData cms=(CMSSignedData)info.getObject();
   if(cms!=null) return cms.VerifySignature(signer);
    else throw new CryptoLibException(2012,
    					       "TimeStampResp.VerifySignature: response info not available");
  }
 
}//TimeStampResp

/// <summary>
/// Flat result of a time-stamp exchange: the status codes plus, on success, the imprint, time,
/// token serial and signer identity.
/// </summary>
public class UATSInfo
 {public int     status;
  public int     failInfo;
  public byte[]  hash         =null;
  public String  genTime      =null;
  public String  signerKeyIdentifier=null;   
  public String  serialNumber =null;
  public String  signerSerialNumber=null;
  public UASubjectInfo signerIssuer=null;
  public byte[]  nonce		  =null;
  public byte[]  includedCert =null;

 private String toString(String s) {if(s==null) return "<null>"; else return s;}
 /// <summary>
 /// Missing strings print as "&lt;null&gt;" and the nonce is passed to Codec.toHexString; the hash
 /// is not printed.
 /// </summary>
 public String toString()
  {return
   "Status="+status
   +"\nfailInfo:"+failInfo
   +"\ngenTime:"+toString(genTime)
   +"\nsignerKeyIdentifier:"+toString(signerKeyIdentifier)
   +"\nsignerSerialNumber:"+toString(signerSerialNumber)
   +"\nsignerIssuer:"+((signerIssuer==null)?"null":signerIssuer.toString())
   +"\nnonce:"+Codec.toHexString(nonce)
   +"\nserialNumber:"+toString(serialNumber)
   +"\n";
  }
 }//UATSInfo

/// <summary>
/// Attribute value holding one token, tagged with the OID that says whether it stamps the content
/// or the signature.
/// </summary>
public class TimeStamp: AttributeValues, StoreOid
 {public static String ContentTSOid="1.2.840.113549.1.9.16.2.20";
  public static String SignatureTSOid="1.2.840.113549.1.9.16.2.14";
  private String oid=null;

  public static TimeStamp ContentTSFactory=new TimeStamp(ContentTSOid);
  public static TimeStamp SignatureTSFactory=new TimeStamp(SignatureTSOid);

  public ObjectToken stamp=new ObjectToken();

  public TimeStamp(String oidvalue)
   {add(stamp);
    oid=oidvalue;
   }

 public String getOID() {return oid;}
 public void setOID(String oidvalue) {oid=oidvalue;}   

 /// <summary>
 /// Copies the response's info token, that is the signed TSTInfo, into stamp.
 /// </summary>
 public TimeStamp(String oidvalue,TimeStampResp tsresp)
  {add(stamp);
   oid=oidvalue;
   stamp.CopyFrom(tsresp.info);
  }

 /// <summary>
 /// Holds an encoded TimeStampToken as it is (CADES).
 /// </summary>
 public TimeStamp(String oidvalue,byte[] encodedToken)
  {add(new EncodedToken(encodedToken));
   // The raw bytes are added in place of stamp, so stamp stays empty and getTSresponse on this
   // object returns an empty info.
   oid=oidvalue;
  }

 /// <summary>
 /// Only info is filled; status keeps its defaults, so the result is suited to VerifySignature, not
 /// to reading status.
 /// </summary>
 public TimeStampResp getTSresponse()
  {TimeStampResp ret=new TimeStampResp();
   ret.info.CopyFrom(stamp);
   return ret;
  }    

 /// <summary>
 /// Keeps the OID but returns an empty stamp.
 /// </summary>
 override public Object Clone()
  {return new TimeStamp(oid);}
 }//TimeStamp


/// <summary>
/// Each flag is a distinct power of two, so several can be OR-ed into one int mask.
/// </summary>
public class TExtKeyUsage
{public static int ekuNone=0;
 public static int ekuOCSP=2;
 public static int ekuTSP=4;
 public static int ekuAuthServer=8;
 public static int ekuAuthClient=16;
 public static int ekuAuthCode=32;
 public static int ekuAuthEmail=64;
 public static int ekuAnyUsage=512;
 public static int ekuCertTypeDir=65536;
 public static int ekuCertTypeBuhg=131072;
 public static int ekuCertTypeStamp=262144;
 public static int ekuCertTypeSgNlNk=524288;
 public static int ekuCertTypeAdmReg=1048576;
 public static int ekuCertTypePhys=2097152;
 public static int ekuCertTypeAdmCert=4194304;
 public static int ekuCertType7=8388608;
 public static int ekuCertType8=16777216;
 public static int ekuCertType9=33554432;
 public static int ekuCertType10=67108864;
 public static int ekuCertType11=134217728;
 /// <summary>
 /// Adds up to 16711680, the eight flags from ekuCertTypeDir through ekuCertType7; ekuCertType8 to
 /// ekuCertType11 are not included.
 /// </summary>
 public static int ekuCertTypes=65536+131072+262144+524288+1048576+2097152+4194304+8388608;
}//TExtKeyUsage
}
