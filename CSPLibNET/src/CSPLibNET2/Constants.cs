/*
 * Shared numeric and string constants for ASN.1 coding and certificate handling. They cover
 * universal tag numbers and class bits, check masks, numeric arcs that Codec.ExtOID and
 * Codec.NameOID append to OID prefixes, full OID strings, cipher mode numbers with their names,
 * and a tag-name table. Codec derives from this class, so its members use these names unqualified,
 * as GetASNTagName does with CONSTRUCTED and ASNTagNames.
 */
namespace CSPLibNET2 {
  // Constants
  public class Constants {
    // Universal types
    public const int BOOLEAN          =  0x01;
    /// <summary>
    /// Universal tag numbers; OR-ing in CONSTRUCTED gives the tag byte of a constructed form, so
    /// SET | CONSTRUCTED is 0x31 and SEQUENCE | CONSTRUCTED is 0x30.
    /// </summary>
    public const int INTEGER          =  0x02;
    public const int BIT_STRING       =  0x03;
    public const int OCTET_STRING     =  0x04;
    public const int NULL             =  0x05;
    public const int OBJECT_IDENTIFIER=  0x06;
    public const int EXTERNAL         =  0x08;
    public const int ENUMERATED       =  0x0a;
    public const int SEQUENCE         =  0x10;
    public const int SET              =  0x11;

    /// <summary>
    /// String and time tags; UTF8_STRING is listed out of numeric order at 0x0c.
    /// </summary>
    public const int NUMERIC_STRING   =  0x12;  // '0'..'9'','
    public const int PRINTABLE_STRING =  0x13;  // [0-9a-z]
    public const int T61_STRING       =  0x14;  // see RFC 410
    public const int VIDEOTEXT_STRING =  0x15;  // obsolete T.101
    public const int IA5_STRING       =  0x16;  // seven-bit ascii (weird)
    public const int UTC_TIME         =  0x17;  // Datetime format YYMMDDhhmmssZ
    public const int GENERALIZED_TIME =  0x18;  // YYYYMMDDhhmmss.sZ
    public const int GRAPHIC_STRING   =  0x19;  // obsolete T.100
    public const int VISIBLE_STRING   =  0x1a;  // ISO.64 
    public const int GENERAL_STRING   =  0x1b;  // obsolete T.116,T.61
    public const int UNIVERSAL_STRING =  0x1c;  // UTF-32
    public const int BMP_STRING       =  0x1e;  // ISO 10646 Basic Plane subset
    public const int UTF8_STRING      =  0x0c;  // UTF-8 t.61 (ISO IEC 10646-1)
    /// <summary>
    /// Aliases with the same values as UTC_TIME and GENERALIZED_TIME.
    /// </summary>
    public const int TAG_UTCTime      =  UTC_TIME;          // names used by Time
    public const int TAG_GeneralizedTime = GENERALIZED_TIME;
    /// <summary>
    /// Indexed by the MODE_ values, so cypherModesName[MODE_CBC] is "CBC"; the two lists must stay
    /// in the same order.
    /// </summary>
    public static readonly string[] cypherModesName = new string[]{"ECB","CBC","OFB","CFB","CTR"};

    // Tag functions
    public const int CONSTRUCTED      =  0x20;
    /// <summary>
    /// Class bits sit in the top two bits of a tag byte. PRIVATE (0xC0) is APPLICATION | CONTEXT,
    /// so masking a tag with all three yields 0 for universal or exactly one of these values.
    /// </summary>
    public const int APPLICATION      =  0x40;
    public const int CONTEXT          =  0x80;
    public const int PRIVATE          =  0xC0;

    // Check constants for BlockCodec
    public const int checkNONE        =  0x010000;  // w/o checks
    /// <summary>
    /// Each mask carries 0x010000 plus tag-byte bits shifted left by 8: 0x1F00 covers the tag
    /// number, 0x2000 is CONSTRUCTED, and 0xC000 the class bits. checkALL (0x01FF00) is their
    /// union.
    /// </summary>
    public const int checkTAG         =  0x011F00;
    public const int checkCONSTRUCTED =  0x012000;
    public const int checkSPECIFIC    =  0x01C000;
    public const int checkALL       =  0x01FF00; // w/o bits of TAG (0x001f) and context

    // Various Identifiers
    public const int IDsubjectDirectoryAttributes           =  9;
    public const int IDsubjectKeyIdentifier                 =  14;  
    public const int IDkeyUsage                             =  15;
    public const int IDprivateKeyUsagePeriod                =  16;
    public const int IDsubjectAltName                       =  17;
    public const int IDissuerAltName                        =  18;
    public const int IDbasicConstraints                     =  19;
    public const int IDcRLNumber                            =  20;
    public const int IDcRLReason                            =  21;
    public const int IDexpirationDate_Deprecated            =  22;
    public const int IDinstructionCode                      =  23;
    public const int IDinvalidityDate                       =  24;
    public const int IDcRLDistributionPoints_Deprecated     =  25;
    public const int IDissuingDistributionPoint_Deprecated  =  26;
    public const int IDdeltaCRLIndicator                    =  27;
    public const int IDissuingDistributionPoint             =  28;
    public const int IDcertificateIssuer                    =  29;
    public const int IDnameConstraints                      =  30;
    public const int IDcRLDistributionPoints                =  31;
    public const int IDcertificatePolicies                  =  32;
    public const int IDpolicyMappings                       =  33;
    public const int IDpolicyConstraints_Deprecated         =  34;
    public const int IDauthorityKeyIdentifier               =  35;
    public const int IDpolicyConstraints                    =  36;
    public const int IDextKeyUsage                          =  37;
    public const int IDfreshestCRL = 46;


    // RFC 2256 Attributes

    public const int IDobjectClass                 =  0;
    public const int IDaliasedEntryName            =  1;
    public const int IDknowledgeInformation        =  2;
    public const int IDcommonName                  =  3;
    public const int IDsurname                     =  4;
    public const int IDserialNumber                =  5;
    public const int IDcountryName                 =  6;
    public const int IDlocalityName                =  7;
    public const int IDstateOrProvinceName         =  8;
    public const int IDstreetAddress               =  9;
    public const int IDorganizationName            =  10;
    public const int IDorganizationalUnitName      =  11;
    public const int IDtitle                       =  12;
    public const int IDdescription                 =  13;
    public const int IDsearchGuide                 =  14;
    public const int IDbusinessCategory            =  15;
    public const int IDpostalAddress               =  16;
    public const int IDpostalCode                  =  17;
    public const int IDpostOfficeBox               =  18;
    public const int IDphysicalDeliveryOfficeName  =  19;
    public const int IDtelephoneNumber             =  20;
    public const int IDtelexNumber                 =  21;
    public const int IDteletexTerminalIdentifier   =  22;
    public const int IDfacsimileTelephoneNumber    =  23;
    public const int IDx121Address                 =  24;
    public const int IDinternationalISDNNumber     =  25;
    public const int IDregisteredAddress           =  26;
    public const int IDdestinationIndicator        =  27;
    public const int IDpreferredDeliveryMethod     =  28;
    public const int IDpresentationAddress         =  29;
    public const int IDsupportedApplicationContext =  30;
    public const int IDmember                      =  31;
    public const int IDowner                       =  32;
    public const int IDroleOccupant                =  33;
    public const int IDseeAlso                     =  34;
    public const int IDuserPassword                =  35;
    public const int IDuserCertificate             =  36;
    public const int IDcaCertificate               =  37;
    public const int IDauthorityRevocationList     =  38;
    public const int IDcertificateRevocationList   =  39;
    public const int IDcrossCertificatePair        =  40;
    public const int IDname                        =  41;
    public const int IDgivenName                   =  42;
    public const int IDinitials                    =  43;
    public const int IDgenerationQualifier         =  44;
    public const int IDuniqueIdentifier            =  45;
    public const int IDdnQualifier                 =  46;
    public const int IDenhancedSearchGuide         =  47;

    // MS  attributes
    public const int IDprotocolInformation         =  48;
    /// <summary>
    /// Continues the NameOID numbering after IDenhancedSearchGuide.
    /// </summary>
    public const int IDdistinguishedName           =  49;
    public const int IDuniqueMember                =  50;
    public const int IDhouseIdentifier             =  51;

    // ETSI  attributes
    public const int IDsupportedAlgorithms         =  52;
    public const int IDdeltaRevocationList         =  53;

    // DRFO attribute
    public const string CertificateExtensionOID="2.5.29";
    /// <summary>
    /// The EDRPOU and DRFO attribute OIDs both extend this OID, with ".2.1" and ".1.1".
    /// </summary>
    public const string subjectDirectoryAttributesOID="1.2.804.2.1.1.1.11.1.4";
    public const string EDRPOUAttributeOID="1.2.804.2.1.1.1.11.1.4.2.1";
    public const string DRFOAttributeOID="1.2.804.2.1.1.1.11.1.4.1.1";

    /// <summary>
    /// Both sit under 1.3.6.1.5.5.7.1, the arc of QCStatementsOID too.
    /// </summary>
    public const string AuthorityInfoAccessOID="1.3.6.1.5.5.7.1.1";
    public const string SubjectInfoAccessOID="1.3.6.1.5.5.7.1.11";

    /// <summary>
    /// Access method OIDs under 1.3.6.1.5.5.7.48; ocspNonceOID is ad_ocspOID followed by ".2".
    /// </summary>
    public const string ad_ocspOID = "1.3.6.1.5.5.7.48.1";
    public const string ad_caIssuersOID = "1.3.6.1.5.5.7.48.2";
    public const string ad_timestampingOID = "1.3.6.1.5.5.7.48.3";
    public const string ad_caRepositoryOID = "1.3.6.1.5.5.7.48.5";

    /// <summary>
    /// KeyUsageCA, KeyUsageOSt and KeyUsageCertTypeStamp hold the same string, so comparing an OID
    /// against them cannot tell them apart.
    /// </summary>
    public const string KeyUsageCA="1.2.804.2.1.1.1.3.9"; // Enchanted Key Usage
    public const string KeyUsageOCSP="1.3.6.1.5.5.7.3.9";
    public const string KeyUsageTSP="1.3.6.1.5.5.7.3.8";

    /// <summary>
    /// Extended key usage purposes under 1.3.6.1.5.5.7.3, the arc KeyUsageOCSP and KeyUsageTSP also
    /// use. KeyUsageAny is ExtOID(IDextKeyUsage) followed by ".0".
    /// </summary>
    public const string KeyUsageASr="1.3.6.1.5.5.7.3.1";
    public const string KeyUsageACl="1.3.6.1.5.5.7.3.2";
    public const string KeyUsageACd="1.3.6.1.5.5.7.3.3";
    public const string KeyUsageAEm="1.3.6.1.5.5.7.3.4";

    public const string KeyUsageOSt="1.2.804.2.1.1.1.3.9";
    public const string KeyUsageRCl="1.2.804.2.1.1.1.3.10";
    public const string KeyUsageAny="2.5.29.37.0";

    /// <summary>
    /// Certificate types numbered 1 to 11 under one arc, except the stamp type, which reuses the
    /// 1.2.804.2.1.1.1.3.9 value.
    /// </summary>
    public const string KeyUsageCertTypeDir ="1.2.804.2.1.1.1.11.36865753.1";
    public const string KeyUsageCertTypeBuhg="1.2.804.2.1.1.1.11.36865753.2";
    public const string KeyUsageCertTypeStamp ="1.2.804.2.1.1.1.3.9";
    public const string KeyUsageCertTypeSgNlNk ="1.2.804.2.1.1.1.11.36865753.3";
    public const string KeyUsageCertTypeAdmReg ="1.2.804.2.1.1.1.11.36865753.4";
    public const string KeyUsageCertTypePhys ="1.2.804.2.1.1.1.11.36865753.5";
    public const string KeyUsageCertTypeAdmCert ="1.2.804.2.1.1.1.11.36865753.6";
    public const string KeyUsageCertType7 ="1.2.804.2.1.1.1.11.36865753.7";
    public const string KeyUsageCertType8 ="1.2.804.2.1.1.1.11.36865753.8";
    public const string KeyUsageCertType9 ="1.2.804.2.1.1.1.11.36865753.9";
    public const string KeyUsageCertType10 ="1.2.804.2.1.1.1.11.36865753.10";
    public const string KeyUsageCertType11 ="1.2.804.2.1.1.1.11.36865753.11";

    public const string QCPolicy = "1.2.804.2.1.1.1.2.2";
    public const string QCStatementsOID = "1.3.6.1.5.5.7.1.3";// QC Statements from RFC 3739
    public const string QcEuLimitValueOID = "0.4.0.2" ;// QC Statement to be included in the Certificate Compliance Statement
    public const string QcComplianceOID = "1.2.804.2.1.1.1.2.1" ;// QC Statement to be included in the Certificate Compliance Statement
    public const string altNameAddressOID = "1.3.6.1.4.1.19398.1.1.4.2";
    public const string altNamePhoneOID = "1.3.6.1.4.1.19398.1.1.4.1";

  // Modes

  public const int MODE_ECB = 0;  // Must be like Backend Utils.BlockCipher
  public const int MODE_CBC = 1;
  public const int MODE_OFB = 2;
  public const int MODE_CFB = 3;
  public const int MODE_CTR = 4;

  // Some common Sequence Identifiers

  public const string ocspNonceOID="1.3.6.1.5.5.7.48.1.2";

  // PKCS 12 part 10.1

  public const string bagTypeOID			 = "1.2.840.113549.1.12.10.1.";		// PKCS#12 BagIds
  /// <summary>
  /// bagTypeOID ends with a dot, so each bag OID is bagTypeOID plus one digit; bagTypeOID + "3"
  /// equals certBagOID.
  /// </summary>
  public const string keyBagOID				 = "1.2.840.113549.1.12.10.1.1";
  public const string pkcs8ShroudedKeyBagOID = "1.2.840.113549.1.12.10.1.2";
  public const string certBagOID			 = "1.2.840.113549.1.12.10.1.3";
  public const string crlBagOID				 = "1.2.840.113549.1.12.10.1.4";
  public const string secretBagOID			 = "1.2.840.113549.1.12.10.1.5";
  public const string safeContentsBagOID   	 = "1.2.840.113549.1.12.10.1.6";


  /// <summary>
  /// Indexed by the low five bits of a tag in Codec.GetASNTagName; its 32 entries cover every value
  /// 0..31, with empty strings for numbers that have no name here.
  /// </summary>
  public static string [] ASNTagNames={
  "EOC",
  "BOOLEAN",
  "INTEGER",
  "BIT_STRING",
  "OCTET_STRING",
  "NULL",
  "OBJECT_IDENTIFIER",
  "OBJECT_DESCRIPTOR",
  "EXTERNA_INSTANCE",
  "REAL",
  "ENUMERATED",
  "EMBEDDED_PDV",
  
  "UTF8String",
  "",
  "",
  "",
  
  "SEQUENCE",
  "SET",
  
  "NumericString",
  "PrintableString",
  "T61String",
  "VideotexString",
  "IA5String",
  "UTCTime",
  "GeneralizedTime",
  "GraphicString",
  "ISO64String",
  "GeneralString",
  "UniversalString",
  "",
  "BMPString",
  ""
  };
  }
}
