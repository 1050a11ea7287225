/*
 * Holds the shared integer and string constants: ASN.1 universal tag numbers, tag class and
 * constructed bits, check flags, X.509 extension and directory attribute numbers, OID strings, and
 * cipher mode numbers. Codec derives from this class, so its tag naming and exceptions use
 * ASNTagNames and these values without qualification. The extension and attribute numbers are only
 * the final arc of an OID; ExtOID and NameOID prepend 2.5.29 and 2.5.4 to build the full string.
 * Several names share a value, so a comparison against one of them also matches the others.
 */
using System;

namespace CSPLibNET1
{
    /// <summary>
    /// Constants
    /// </summary>
    public class Constants
    {
	// Universal
	public const int BOOLEAN=1;
	/// <summary>
	/// Universal tag numbers fill the low 5 bits of a tag byte and carry no class bits. They also
	/// index ASNTagNames, where INTEGER=2 prints as "INTEGER".
	/// </summary>
	public const int INTEGER=2;
	public const int BIT_STRING=3;
	public const int OCTET_STRING=4;
	public const int NULL=5;
	public const int OBJECT_IDENTIFIER=6;
	public const int EXTERNAL=8;
	public const int ENUMERATED=10;

	/// <summary>
	/// Combined with CONSTRUCTED, SEQUENCE gives the tag byte 0x30, which GetASNTagName prints as
	/// "SEQUENCE..".
	/// </summary>
	public const int SEQUENCE=16;
	public const int SET=17;
	public const int NUMERIC_STRING=18;
	public const int PRINTABLE_STRING=19;
	public const int T61_STRING=20;
	public const int VIDEOTEXT_STRING=21;
	public const int IA5_STRING=22;
	public const int UTC_TIME=23;
	public const int GENERALIZED_TIME=24;
	public const int GRAPHIC_STRING=25;
	public const int VISIBLE_STRING=26;
	public const int GENERAL_STRING=27;
	public const int UNIVERSAL_STRING=28;
	public const int BMP_STRING=30;
	/// <summary>
	/// Placed out of numeric order; its value 12 matches the "UTF8String" slot in ASNTagNames.
	/// </summary>
	public const int UTF8_STRING=12;

	/* for  BEREncodingWrapper */
	public const int CONSTRUCTED=0x20;
	/// <summary>
	/// The class values 0x40, 0x80 and 0xC0 occupy the top two bits of a tag byte; they match the
	/// 64, 128 and default cases in GetASNTagName.
	/// </summary>
	public const int APPLICATION=0x40;
	public const int CONTEXT=0x80;
	public const int PRIVATE=0xC0;
    
    /***************
     * check flags
     ***************/
	public const int checkNONE = 0x010000;
	/// <summary>
	/// Each check flag has 0x010000 set, and its second byte is a tag-byte mask. Here 0x1F covers
	/// the tag number bits.
	/// </summary>
	public const int checkTAG  = 0x011F00;
	/// <summary>
	/// 0x20 in the second byte lines up with the CONSTRUCTED bit.
	/// </summary>
	public const int checkCONSTRUCTED = 0x012000;
	/// <summary>
	/// 0xC0 in the second byte lines up with the class bits APPLICATION, CONTEXT and PRIVATE.
	/// </summary>
	public const int checkSPECIFIC = 0x01C000;
	/// <summary>
	/// 0xFF, the union of 0x1F, 0x20 and 0xC0, covers every bit of a tag byte.
	/// </summary>
	public const int checkALL = 0x01FF00;


	/* ASN.1 universal tag names */
	public static String[] ASNTagNames=
	{"EOC","BOOLEAN","INTEGER","BIT_STRING","OCTET_STRING","NULL","OBJECT_IDENTIFIER",
	"OBJECT_DESCRIPTOR","EXTERNA_INSTANCE","REAL","ENUMERATED","EMBEDDED_PDV","UTF8String",
	"","","","SEQUENCE",
	"SET","NumericString","PrintableString","T61String","VideotexString","IA5String",
	"UTCTime","GeneralizedTime","GraphicString","ISO64String","GeneralString",
	"UniversalString" ,"BMPString","",""};

	/* X.509v3 certificate extensions numbers */

	public const int        IDsubjectDirectoryAttributes                 = 9;
	public const int        IDsubjectKeyIdentifier                       = 14;
	public const int        IDkeyUsage                                   = 15;
	public const int        IDprivateKeyUsagePeriod                      = 16;
	public const int        IDsubjectAltName                             = 17;
	public const int        IDissuerAltName                              = 18;
	public const int        IDbasicConstraints                           = 19;
	public const int        IDcRLNumber                                  = 20;
	public const int        IDcRLReason                                  = 21;
	/// <summary>
	/// Both the deprecated and current variants are kept as separate numbers, so each one maps to
	/// its own OID.
	/// </summary>
	public const int        IDexpirationDate_Deprecated                  = 22;
	public const int        IDinstructionCode                            = 23;
	public const int        IDinvalidityDate                             = 24;
	public const int        IDcRLDistributionPoints_Deprecated           = 25;
	public const int        IDissuingDistributionPoint_Deprecated        = 26;
	public const int        IDdeltaCRLIndicator                          = 27;
	public const int        IDissuingDistributionPoint                   = 28;
	public const int        IDcertificateIssuer                          = 29;
	public const int        IDnameConstraints                            = 30;
	public const int        IDcRLDistributionPoints                      = 31;
	public const int        IDcertificatePolicies                        = 32;
	public const int        IDpolicyMappings                             = 33;
	public const int        IDpolicyConstraints_Deprecated               = 34;
	public const int        IDauthorityKeyIdentifier                     = 35;
	public const int        IDpolicyConstraints                          = 36;
	public const int        IDextKeyUsage                                = 37;


	/* X.509v3 directory name and CMS attributes */
	public const int        IDobjectClass                              = 0;
	public const int        IDaliasedEntryName                         = 1;
	public const int        IDknowledgeInformation                     = 2;
	public const int        IDcommonName                               = 3;
	public const int        IDsurname                                  = 4;
	public const int        IDserialNumber                             = 5;
	public const int        IDcountryName                              = 6;
	public const int        IDlocalityName                             = 7;
	public const int        IDstateOrProvinceName                      = 8;
	/// <summary>
	/// Shares the value 9 with IDsubjectDirectoryAttributes, but the two are told apart by the arc
	/// they are paired with: 2.5.4 here and 2.5.29 there.
	/// </summary>
	public const int        IDstreetAddress                            = 9;
	public const int        IDorganizationName                         = 10;
	public const int        IDorganizationalUnitName                   = 11;
	public const int        IDtitle                                    = 12;
	public const int        IDdescription                              = 13;
	public const int        IDsearchGuide                              = 14;
	public const int        IDbusinessCategory                         = 15;
	public const int        IDpostalAddress                            = 16;
	public const int        IDpostalCode                               = 17;
	public const int        IDpostOfficeBox                            = 18;
	public const int        IDphysicalDeliveryOfficeName               = 19;
	public const int        IDtelephoneNumber                          = 20;
	public const int        IDtelexNumber                              = 21;
	public const int        IDteletexTerminalIdentifier                = 22;
	public const int        IDfacsimileTelephoneNumber                 = 23;
	public const int        IDx121Address                              = 24;
	public const int        IDinternationalISDNNumber                  = 25;
	public const int        IDregisteredAddress                        = 26;
	public const int        IDdestinationIndicator                     = 27;
	public const int        IDpreferredDeliveryMethod                  = 28;
	public const int        IDpresentationAddress                      = 29;
	public const int        IDsupportedApplicationContext              = 30;
	public const int        IDmember                                   = 31;
	public const int        IDowner                                    = 32;
	public const int        IDroleOccupant                             = 33;
	public const int        IDseeAlso                                  = 34;
	public const int        IDuserPassword                             = 35;
	public const int        IDuserCertificate                          = 36;
	public const int        IDcaCertificate                            = 37;
	public const int        IDauthorityRevocationList                  = 38;
	public const int        IDcertificateRevocationList                = 39;
	public const int        IDcrossCertificatePair                     = 40;
	public const int        IDname                                     = 41;
	public const int        IDgivenName                                = 42;
	public const int        IDinitials                                 = 43;
	public const int        IDgenerationQualifier                      = 44;                    
	public const int        IDuniqueIdentifier                         = 45;
	public const int        IDdnQualifier                              = 46;
	public const int        IDenhancedSearchGuide                      = 47;                 
	public const int        IDprotocolInformation                      = 48;                  
	public const int        IDdistinguishedName                        = 49;                  
	public const int        IDuniqueMember                             = 50;                  
	public const int        IDhouseIdentifier                          = 51;
	public const int        IDsupportedAlgorithms                      = 52;                 
	/// <summary>
	/// Attribute numbers run without gaps from 0 to 53.
	/// </summary>
	public const int        IDdeltaRevocationList                      = 53;                  

	/// <summary>
	/// The same prefix that ExtOID builds on.
	/// </summary>
	public const String CertificateExtensionOID        = "2.5.29";
	public const String subjectDirectoryAttributesOID  = "1.2.804.2.1.1.1.11.1.4";
	/// <summary>
	/// Both this OID and DRFOAttributeOID below lie under the subjectDirectoryAttributesOID arc,
	/// ending in .2.1 and .1.1 respectively.
	/// </summary>
	public const String EDRPOUAttributeOID             = "1.2.804.2.1.1.1.11.1.4.2.1";
	public const String DRFOAttributeOID               = "1.2.804.2.1.1.1.11.1.4.1.1";

	/* extension IDs */
	public const String AuthorityInfoAccessOID         = "1.3.6.1.5.5.7.1.1";
	public const String SubjectInfoAccessOID           = "1.3.6.1.5.5.7.1.11";

	/** AccessDescription type OID says that there is a URL to distribute OCSP requests*/
	public const String ad_ocspOID                     = "1.3.6.1.5.5.7.48.1";
	/** AccessDescription type OID says that there is a URL to distribute the certificate of the CA */
	public const String ad_caIssuersOID                = "1.3.6.1.5.5.7.48.2";
	/** AccessDescription type OID says that there is a URL of special packaged Timestamps NOT CAdES*/
	public const String ad_timestampingOID             = "1.3.6.1.5.5.7.48.3";
	/** AccessDescription type OID says that there is a URL of a directory service for determining status CA */
	public const String ad_caRepositoryOID             = "1.3.6.1.5.5.7.48.5";
	/* KeyUsage OIDs */
	/** key usage: all for needs certificate verification, OCSP, TSP */
	public const String KeyUsageCA                     = "1.2.804.2.1.1.1.3.9";            
	/** key usage: OCSP Signatures */
	public const String KeyUsageOCSP                   = "1.3.6.1.5.5.7.3.9";   
	/** key usage: TSP Signatures */
	public const String KeyUsageTSP                    = "1.3.6.1.5.5.7.3.8";

	/** Not registered key usage used in CZA card. It assigns to the key AuthenticationCode */        
	public const String KeyUsageASr                    = "1.3.6.1.5.5.7.3.1";   
	/** Not registered key usage used in CZA card. It assigns to the key AuthenticationCode */        
	public const String KeyUsageACl                    = "1.3.6.1.5.5.7.3.2"; 
	/** Not registered key usage used in CZA card. It assigns to the key MasterKEK */   
	public const String KeyUsageACd                    = "1.3.6.1.5.5.7.3.3"; 
	/** Not registered key usage used in CZA card. It assigns to the key PrivateDES */   
	public const String KeyUsageAEm                    = "1.3.6.1.5.5.7.3.4";     
	/** Not registered key usage used for ASCP */                   
	public const String KeyUsageOSt                    = "1.2.804.2.1.1.1.3.9";
	/** Not registered key usage used in ASCP to revoke keys */           
	public const String KeyUsageRCl                    = "1.2.804.2.1.1.1.3.10";

	/// <summary>
	/// Equals ExtOID(IDextKeyUsage)+".0".
	/// </summary>
	public const String KeyUsageAny                    = "2.5.29.37.0"; 

	/// <summary>
	/// The certificate-type OIDs differ only in their last arc, numbered 1 to 5, except Stamp.
	/// </summary>
	public const String KeyUsageCertTypeDir            = "1.2.804.2.1.1.1.11.36865753.1";
	public const String KeyUsageCertTypeBuhg           = "1.2.804.2.1.1.1.11.36865753.2";
	/// <summary>
	/// Has the same value as KeyUsageCA and KeyUsageOSt, so a check against any one of the three
	/// also matches the other two.
	/// </summary>
	public const String KeyUsageCertTypeStamp          = "1.2.804.2.1.1.1.3.9";
	public const String KeyUsageCertTypeSgNlNk         = "1.2.804.2.1.1.1.11.36865753.3";
	public const String KeyUsageCertTypeAdmReg         = "1.2.804.2.1.1.1.11.36865753.4";
	public const String KeyUsageCertTypePhys           = "1.2.804.2.1.1.1.11.36865753.5";

	/* QCStatements extension OIDs */
	public const String QCPolicy                       = "1.2.804.2.1.1.1.2.2";
	/// <summary>
	/// Lies on the same 1.3.6.1.5.5.7.1 arc as AuthorityInfoAccessOID and SubjectInfoAccessOID.
	/// </summary>
	public const String QCStatementsOID                = "1.3.6.1.5.5.7.1.3";
	public const String QcEuLimitValueOID              = "0.4.0.2";
	/// <summary>
	/// Shares the 1.2.804.2.1.1.1.2 arc with QCPolicy, ending in .1 where QCPolicy ends in .2.
	/// </summary>
	public const String QcComplianceOID                = "1.2.804.2.1.1.1.2.1";

	/**
	* These modes are used internally to give the diffrent
	* cypher-modes a numeric value.
	*/
	public const int MODE_ECB  = 0;
	/// <summary>
	/// Mode numbers are consecutive from 0 to 4, and each is distinct.
	/// </summary>
	public const int MODE_CBC  = 1;
	public const int MODE_OFB  = 2;
	public const int MODE_CFB  = 3;
	/// <summary>
	/// The highest mode number; a new mode would need a value not already used here.
	/// </summary>
	public const int MODE_CTR  = 4;
   
    }
}
