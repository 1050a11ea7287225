/*
 * Plain data holders that carry decoded certificates, requests, CRLs, CAdES signature data and
 * certificate references as strings, byte arrays and ints. Most classes are only public fields
 * plus a toString that writes one labelled line per field. Absent strings are printed as "<null>"
 * and byte arrays only by their length. UACADESrefs decodes its stored reference bytes through
 * CSP.CADES while printing, and UACertReference has two factories for the two ways of naming a
 * certificate. No class checks or links its fields; callers set and read them directly.
 */
using System;
using System.Text;

namespace CSPLibNET2
{

/// <summary>
/// Readable summary of one certificate; KeyUsage and ExtKeyUsage are int bit masks.
/// </summary>
public class UACertificateInfo
{public String  serialNumber=null;
 public String  subjectKeyIdentifier=null;
 public String  authorityKeyIdentifier=null;
 public String  issuer=null;
 public String  issuerID=null;
 public String  dtBeg=null;
 public String  dtEnd=null;
 public int     KeyUsage;
 public int     ExtKeyUsage;
 public bool    BasicConstraints;
 public UASubjectInfo subject=null;
 public String  CRLDistributionPoints=null;
 public String  CRLDeltaDistributionPoints=null;
 public String  accessCaRepository=null;
 public String  accessTimeStamping=null;
 public String  accessOCSP=null;
 public String  accessCaIssuers=null;
  
 public bool     isQualified;
 public bool     hasLimitValue;
 public String   currencyCode;           	 // "UAH","USD","EUR", etc
 /// <summary>
 /// The limit is amount times ten to the exponent in currencyCode. For example amount 5, exponent 3
 /// and "UAH" prints as "LimitValue:5 * 10 ^ 3 UAH", that is 5000 UAH.
 /// </summary>
 public int      amount;                 	 // LimitValue 
 public int      exponent;               	 // LimitValue Degree (from "ExtKeyUsage ")
  
 private String toString(String s) {if(s==null) return "<null>"; else return s;}
 /// <summary>
 /// The first three fields skip the helper, so a null there prints as an empty value. subject is
 /// dereferenced directly and must be set before printing, and the limit line appears only when
 /// hasLimitValue is true.
 /// </summary>
 public String toString()
  {return
   "sn:"+serialNumber
   +"\nsubjectKeyIdentifier:"+subjectKeyIdentifier
   +"\nauthorityKeyIdentifier:"+authorityKeyIdentifier
   +"\nissuer:"+toString(issuer)
   +"\nissuerID:"+toString(issuerID)
   +"\ndtBeg:"+toString(dtBeg)
   +"\ndtEnd:"+toString(dtEnd)
   +"\nKeyUsage:"+KeyUsage
   +"\nExtKeyUsage:"+ExtKeyUsage
   +"\nBasicConstraints:"+BasicConstraints
   +"\nCRLDistributionPoints:"+toString(CRLDistributionPoints)
   +"\naccessCaRepository:"+toString(accessCaRepository)
   +"\naccessTimeStamping:"+toString(accessTimeStamping)
   +"\naccessOCSP:"+toString(accessOCSP)
   +"\naccessCaIssuers:"+toString(accessCaIssuers)
   +"\nSUBJECT_INFO:\n"+subject.toString()
   +"\nisQualified:\n"+(isQualified?"Yes":"No")
   +"\nhasLimitValue:\n"+(hasLimitValue?"Yes":"No")
   +"\n"+(hasLimitValue?("LimitValue:"+amount+" * 10 ^ "+exponent+" "+currencyCode+"\n"):"")
   ;
  }
 }//UACertificateInfo
 
/// <summary>
/// Subject name attributes as separate strings; any of them may be null.
/// </summary>
public class UASubjectInfo
{public String EDRPOU;
 public String DRFO;
 public String Name;
 public String Email;
 public String Title;
 public String PostalCode;
 public String Obl;
 public String Rayon;
 public String Adres;
 public String Tel;
 
 public String Qualifier;
 public String Surname;
 public String GivenName;
 public String SerialNumber;
 public String OrganizationName;
 public String OrganizationalUnitName;
private String toString(String s) {if(s==null) return "<null>"; else return s;}
public String toString()
 {return
  "EDRPOU:"+ toString(EDRPOU)
  +"\nDRFO:"+ toString(DRFO)
  +"\nName:"+ toString(Name)
  +"\nEmail:"+ toString(Email)
  +"\nTitle:"+ toString(Title)
  +"\nPostalCode:"+ toString(PostalCode)
  +"\nObl:"+ toString(Obl)
  +"\nRayon:"+ toString(Rayon)
  +"\nAdres:"+ toString(Adres)
  +"\nTel:"+ toString(Tel)
  +"\nQualifier:"+ toString(Qualifier)
  +"\nSurname:"+ toString(Surname)
  +"\nGivenName:"+ toString(GivenName)
  +"\nSerialNumber:"+ toString(SerialNumber)
  +"\nOrganizationName:"+ toString(OrganizationName)
  +"\nOrganizationalUnitName:"+ toString(OrganizationalUnitName)
  +"\n";
 }
/// <summary>
/// Lets plain string concatenation and debuggers show the same text as toString.
/// </summary>
public override String ToString() {return toString();}

}//UASubjectInfo  
 
/// <summary>
/// One revoked-certificate entry of a CRL; crlReason stays 0 unless set.
/// </summary>
public class UARevokedCert
{public String serialNumber=null;
 public String revocationDate=null;
 public int    crlReason=0;
 public String invalidityDate=null;
 public String subjectKeyIdentifier=null;
 
private String toString(String s) {if(s==null) return "<null>"; else return s;}
public String toString()
 {return
  "\nserialNumber="+toString(serialNumber)
  +"\nrevocationDate="+toString(revocationDate)
  +"\ncrlReason="+crlReason
  +"\ninvalidityDate="+toString(invalidityDate)
  +"\nsubjectKeyIdentifier="+toString(subjectKeyIdentifier);
 }
}//UARevokedCert

/// <summary>
/// Readable CRL summary; a null revokedCertArray simply prints no entries.
/// </summary>
public class UACRL
{public String         keyIdentifier=null;
 public UASubjectInfo  issuer=null;
 public UARevokedCert[]revokedCertArray=null;
 public String         thisUpdate=null;
 public String         nextUpdate=null;
 public String         serialNumber=null;
 public String         baseSerialNumber=null;
 public String         freshestCrl=null;
 public String         authorityKeyIdentifier=null;
 public String         crlDistributionPoints=null;
 public String         issuerCertLocation=null;

private String toString(String s) {if(s==null) return "<null>"; else return s;}
/// <summary>
/// Each revoked entry is followed by a newline. issuer is dereferenced directly, so it must be set
/// before printing, and a null serialNumber prints as empty.
/// </summary>
public String toString()
 {StringBuilder sb=new StringBuilder();
  if(revokedCertArray!=null)
   {for(int i=0;i<revokedCertArray.Length;i++) sb.Append(revokedCertArray[i].toString()+"\n");
   }
  return
  "\nkeyIdentifier="+toString(keyIdentifier)
  +"\nissuer="+issuer.toString()
  +"\nthisUpdate="+toString(thisUpdate)
  +"\nnextUpdate="+toString(nextUpdate)
  +"\nserialNumber="+serialNumber
  +"\nbaseSerialNumber="+toString(baseSerialNumber)
  +"\nfreshestCrl="+toString(freshestCrl)
  +"\nauthorityKeyIdentifier="+toString(authorityKeyIdentifier)
  +"\ncrlDistributionPoints="+toString(crlDistributionPoints)
  +"\nissuerCertLocation="+toString(issuerCertLocation)
  +"\nrevokedCertArray=\n"+sb.ToString();
 }
}//UACRL
 
/// <summary>
/// Groups one encoded certificate with its encoded CRLs and OCSP responses; the constructor keeps
/// the caller's arrays by reference.
/// </summary>
public class UACADESCompleteCertInfo
{public byte[]    cert;
 public byte[][]  crls;
 public byte[][]  ocsps;
 public UACADESCompleteCertInfo(byte[] cert_,byte[][] crls_,byte[][] ocsps_)
  {cert=cert_; crls=crls_; ocsps=ocsps_;}
}//UACADESCompleteCertInfo
 
/// <summary>
/// certStored, crlStored and ocspStored are indexes paired with the references: crlStored[i]
/// belongs to crlRefs[i], and only values above 0 are printed.
/// </summary>
public class UACADESrefs
{public byte[]     certRef=null;
 public byte[][]   crlRefs=null;
 public byte[][]   ocspRefs=null;
 public int        certStored=0;
 public int[]      crlStored=null;
 public int[]      ocspStored=null;

private String toString(byte[] s) {if(s==null) return " <null>"; else return " ["+s.Length+"]\n";}
private String toString(UACADESReference s) {if(s==null) return " <null>"; else return s.toString()+"\n";}
public String toString()
 {StringBuilder sb=new StringBuilder();
  sb.Append("(UACADESrefs) {\n");
  if(certRef!=null)
    {sb.Append("certref ["+certRef.Length+"]\n");
     // The stored bytes are decoded by CSP.CADES and the decoded reference is printed after the
     // length.
     sb.Append(CSP.CADES.getCertReference(certRef).toString());
    }
  if(certStored>0) sb.Append("cert_index="+certStored+"\n");
  // crlRefs, ocspRefs and their stored arrays must be non-null, and each stored array must be at
  // least as long as its refs. Null entries are skipped, and numbering starts at 1, so crlRefs[0]
  // prints as "crlref#1".
  for(int i=0;i<crlRefs.Length;i++)
    if(crlRefs[i]!=null)
      {sb.Append("crlref#"+(i+1)+toString(crlRefs[i]));
       int stored=crlStored[i];
       if(stored>0)
         {sb.Append("crl_index="+stored+"\n");
         }
       sb.Append(CSP.CADES.getCrlReference(crlRefs[i]).toString());
      }
  for(int i=0;i<ocspRefs.Length;i++)
    if(ocspRefs[i]!=null)
      {sb.Append("ocsref#"+(i+1)+toString(ocspRefs[i]));
       int stored=ocspStored[i];
       if(stored>0)
         {sb.Append("ocs_index="+stored+"\n");
         }
       sb.Append(CSP.CADES.getOcspReference(ocspRefs[i]).toString());
      }
  sb.Append("} (UACADESrefs)\n");
  return sb.ToString();
 }
}//UACADESrefs

/// <summary>
/// Flat view of a CAdES signature: signed attributes, content and signature bytes, signer identity,
/// time stamps, embedded validation data and per-certificate references.
/// </summary>
public class UACADESInfo
{public String   signingTime=null;
 public String   sigPolicy=null;
 public String   spURI=null;
 public String   spUserNotice=null;
 public byte[]   contentTS=null;
 public byte[]   content=null;
 public byte[]   signerCert=null;
 public String   signerSerialNumber=null;
 public byte[]   signerCertHash=null;
 public String   signerKeyId=null;
 public byte[]   signatureTS=null;
 public byte[]   signature=null;
 public byte[][] certs=null;
 public byte[][] crls=null;
 public byte[][] ocsps=null;
 public UACADESrefs[] chain_refs=null;

private String toString(String s) {if(s==null) return " <null>\n"; else return s+"\n";}
private String toString(UACADESrefs s) {if(s==null) return " <null>\n"; else return s.toString();}
private String toString(byte[] s) {if(s==null) return " <null>\n"; else return " ["+s.Length+"]\n";}
/// <summary>
/// certs, crls, ocsps and chain_refs must all be non-null, though they may be empty. Null entries
/// in the first three are skipped, while a null chain_refs entry prints as "&lt;null&gt;".
/// </summary>
public String toString()
 {StringBuilder sb=new StringBuilder();
  sb.Append("(UACADESInfo) {\n");
  sb.Append("signingTime:"+toString(signingTime));
  sb.Append("sigPolicy:"+toString(sigPolicy));
  sb.Append("spURI:"+toString(spURI));
  sb.Append("spUserNotice:"+toString(spUserNotice));
  sb.Append("contentTS:"+toString(contentTS));
  sb.Append("content:"+toString(content));
  sb.Append("signerCert:"+toString(signerCert));
  sb.Append("signerSerialNumber:"+toString(signerSerialNumber));
  sb.Append("signerCertHash:"+toString(signerCertHash));
  sb.Append("signatureTS:"+toString(signatureTS));
  sb.Append("signature:"+toString(signature));
  for(int i=0;i<certs.Length;i++)
   {if(certs[i]!=null) sb.Append("\tcert#"+(i+1)+toString(certs[i]));
   }
  for(int i=0;i<crls.Length;i++)
   {if(crls[i]!=null) sb.Append("\tcrl#"+(i+1)+toString(crls[i]));
   }
  for(int i=0;i<ocsps.Length;i++)
   {if(ocsps[i]!=null) sb.Append("\tocsp#"+(i+1)+toString(ocsps[i]));
   }
  for(int i=0;i<chain_refs.Length;i++)
    sb.Append("\tcert_complete_ref#"+(i+1)+toString(chain_refs[i]));
  sb.Append("} (UACADESInfo)\n");
  return sb.ToString();
 }
}//UACADESInfo

/// <summary>
/// Readable summary of a certificate request; pkAlg is compared with the CSP algorithm constants.
/// </summary>
public class UARequestInfo
{public UASubjectInfo subject= new UASubjectInfo() ;
 public int      pkAlg;
 public String   pkAlgOid;
 public String   subjectKeyIdentifier;
 public bool     isQualified;
 public bool     hasLimitValue;
 public String   currencyCode;           	 // "UAH","USD","EUR", etc
 public int      amount;                 	 // LimitValue 
 public int      exponent;               	 // LimitValue Degree (from "ExtKeyUsage ")
 
 public int      KeyUsage;
 public int      ExtKeyUsage;
 /// <summary>
 /// These have the same values as the matching TExtKeyUsage fields but are const, so they can be
 /// used as switch case labels.
 /// </summary>
 public const int ekuCertTypeDir=65536;
 public const int ekuCertTypeBuhg=131072;
 public const int ekuCertTypeStamp=262144;
 public const int ekuCertTypeSgNlNk=524288;
 public const int ekuCertTypeAdmReg=1048576;
 public const int ekuCertTypePhys=2097152;
 
 public bool    BasicConstraints;
 
 /// <summary>
 /// Any value other than the three known constants maps to "ERROR_ALG".
 /// </summary>
 public static String getAlgType(int t)
  {if (t==CSP.DSTU4145_ALG) return "DSTU4145_ALG";
   else if (t==CSP.RSA_ALG) return "RSA_ALG";
   else if (t==CSP.OTHER_ALG) return "OTHER_ALG";
   else return "ERROR_ALG";
  }
  
 private String toString(String s) {if(s==null) return "<null>"; else return s;}
 /// <summary>
 /// BasicConstraints is appended last without a label, and a null subject prints as "null".
 /// </summary>
 public String toString()
  {return
   "subjectKeyIdentifier:"+subjectKeyIdentifier
   +"\npkAlgOid:"+pkAlgOid
   +"\npkAlg:"+getAlgType(pkAlg)
   +"\nKeyUsage:"+KeyUsage
   +"\nExtKeyUsage:"+ExtKeyUsage
   +"\nSUBJECT_INFO:\n"+((subject==null)?"null":subject.toString())
   +"\nisQualified:\n"+(isQualified?"Yes":"No")
   +"\nhasLimitValue:\n"+(hasLimitValue?"Yes":"No")
   +"\n"+(hasLimitValue?("LimitValue:"+amount+" * 10 ^ "+exponent+" "+currencyCode+"\n"):"")
   +BasicConstraints;
  }
 }//UARequestInfo
	
/// <summary>
/// Names a certificate either by key identifier or by serial number plus issuer; which fields are
/// non-null shows which form was used.
/// </summary>
public class UACertReference
{public String keyId=null;
 public String serialNumber=null;
 public UASubjectInfo issuerName=null;
 
 /// <summary>
 /// Only keyId is set; serialNumber and issuerName stay null.
 /// </summary>
 public static UACertReference ByKeyId(String keyId)
  {UACertReference ret=new UACertReference();
   ret.keyId=keyId;
   return ret;}
   
 /// <summary>
 /// Only serialNumber and issuerName are set; keyId stays null.
 /// </summary>
 public static UACertReference BySN(String serialNumber,UASubjectInfo issuerName)
  {UACertReference ret=new UACertReference();
   ret.serialNumber=serialNumber;
   ret.issuerName=issuerName;
   return ret;}
   
 }//UACertReference

/// <summary>
/// Pair of certificate references for the two sides of an exchange; either may be null.
/// </summary>
public class UAExchangeInfo
{public UACertReference originator=null;
 public UACertReference recipient=null;
 }

/// <summary>
/// One decoded CAdES reference; refType starts as cadesNoRef until a decoder sets it.
/// </summary>
public class UACADESReference
{public CadesRefType refType=CadesRefType.cadesNoRef;
 public String serialNumber=null;
 public String keyId=null;
 public UASubjectInfo issuerName=null;
 public String   producedAt=null;
 public String   hash=null;
 
private String toString(String s) {if(s==null) return " <null>\n"; else return s+"\n";}
private String toString(UASubjectInfo s) {if(s==null) return " <null>\n"; else return s.toString();}
private String toString(byte[] s) {if(s==null) return " <null>\n"; else return " ["+s.Length+"]\n";}
public String toString()
 {StringBuilder sb=new StringBuilder();
  sb.Append("(UACADESReference) {\n");
  // No newline follows the refType value, so the serialNumber text continues on the same line.
  sb.Append("\t refType:"+refType.ToString());
  sb.Append("\t serialNumber:"+toString(serialNumber));
  sb.Append("\t keyId:"+toString(keyId));
  sb.Append("\t issuerName:"+toString(issuerName));
  sb.Append("\t producedAt:"+toString(producedAt));
  sb.Append("\t hash:"+toString(hash));
  sb.Append("} (UACADESReference)\n");
  return sb.ToString();
 }
}
}
