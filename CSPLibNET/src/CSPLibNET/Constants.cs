/*
 * Holds shared constants for ASN.1 handling and certificate work. These include universal tag
 * numbers with a name table, tag class and constructed bits, check masks, and cipher mode indexes
 * with their names. There are also numbers that Codec.ExtOID and Codec.NameOID turn into extension
 * and name attribute OIDs. Fixed OID strings cover extensions, access methods, key usages,
 * qualified-certificate statements and bag types. Values are combined with one another, such as
 * SET with CONSTRUCTED, so changing one shifts every tag built from it.
 */
namespace CSPLibNET {

public static class Constants
{
    /// <summary>
    /// Indexed by tag &amp; 0x1f in Codec.GetASNTagName. It has 32 entries, so every five-bit value
    /// has one; an empty entry leaves the printed name blank apart from any ".." suffix.
    /// </summary>
    public static readonly string[] ASNTagNames = new string[]{"EOC","BOOLEAN","INTEGER", //0..2
                                                         "BIT_STRING", "OCTET_STRING","NULL", //3..5
                                                         "OBJECT_IDENTIFIER","OBJECT_DESCRIPTOR","EXTERNA_INSTANCE",//6..8
                                                         "REAL","ENUMERATED","EMBEDDED_PDV",   //9..B
                                                         "UTF8String","", "","", //C..F
                                                         "SEQUENCE","SET","NumericString",   //10..12
                                                         "PrintableString","T61String","VideotexString", //13..15
                                                         "IA5String","UTCTime","GeneralizedTime",        //16..18
                                                         "GraphicString","ISO64String","GeneralString",  // 19..1B
                                                         "UniversalString","BMPString","",""};
    /// <summary>
    /// Universal tag numbers as they appear in the low five bits of a tag byte.
    /// </summary>
    public const int BOOLEAN = 1;
    public const int INTEGER = 2;
    public const int BIT_STRING = 3;
    public const int OCTET_STRING = 4;
    public const int NULL = 5;
    public const int OBJECT_IDENTIFIER = 6;
    public const int EXTERNAL = 8;
    public const int ENUMERATED = 10;

    /// <summary>
    /// Adding CONSTRUCTED gives the usual tag bytes: SEQUENCE 16 becomes 0x30 and SET 17 becomes
    /// 0x31. That 49 is used for the digest algorithm set and written over the first byte of signed
    /// attributes in CMSSignedData.
    /// </summary>
    public const int SEQUENCE = 16;
    public const int SET = 17;
    public const int NUMERIC_STRING = 18;
    public const int PRINTABLE_STRING = 19;
    public const int T61_STRING = 20;
    public const int VIDEOTEXT_STRING = 21;
    public const int IA5_STRING = 22;
    public const int UTC_TIME = 23;
    public const int GENERALIZED_TIME = 24;
    public const int GRAPHIC_STRING = 25;
    public const int VISIBLE_STRING =26;
    public const int GENERAL_STRING = 27;
    public const int UNIVERSAL_STRING = 28;
    public const int BMP_STRING = 30;
    public const int UTF8_STRING = 12;

// ASN1 types flags
    public const int CONSTRUCTED = 0x20; // HighestBit 5 of tag
    /// <summary>
    /// Codec.GetASNTagName masks a tag with 0xC0 and compares it with these three class values. A 0
    /// in those bits means universal and selects the name table, while CONSTRUCTED is tested
    /// separately for the ".." suffix.
    /// </summary>
    public const int APPLICATION = 0x40; //
    public const int CONTEXT =      0x80; // Context
    public const int PRIVATE =      0xC0; // Private

    /// <summary>
    /// Each check value sets bit 0x10000, and the rest are tag bits shifted left by 8: 0x1F00 is
    /// the tag-number mask 0x1F, 0x2000 is CONSTRUCTED 0x20, and 0xC000 is the class bits 0xC0.
    /// checkALL is the OR of checkTAG, checkCONSTRUCTED and checkSPECIFIC.
    /// </summary>
    public const int checkNONE  =   0x10000;
    public const int checkTAG   =     0x11F00;
    public const int checkCONSTRUCTED = 0x12000;
    public const int checkSPECIFIC   = 0x1C000;
    public const int checkALL        = 0x1FF00;
    /// <summary>
    /// The order matches the MODE_ values below, so cypherModesName[MODE_CFB] is "CFB".
    /// </summary>
    public static readonly string[] cypherModesName = new string[]{"ECB","CBC","OFB","CFB","CTR"};

    public const int  IDsubjectDirectoryAttributes   = 9;
    public const int  IDsubjectKeyIdentifier         = 14;
    public const int  IDkeyUsage                     = 15;
    public const int  IDprivateKeyUsagePeriod        = 16;
    public const int  IDsubjectAltName               = 17;
    public const int  IDissuerAltName                = 18;
    public const int  IDbasicConstraints             = 19;
    public const int  IDcRLNumber                    = 20;
    public const int  IDcRLReason                    = 21;
    public const int  IDexpirationDate_Deprecated    = 22;
    public const int  IDinstructionCode              = 23;
    public const int  IDinvalidityDate               = 24;
    public const int  IDcRLDistributionPoints_Deprecated = 25;
    public const int  IDissuingDistributionPoint_Deprecated  = 26;
    public const int  IDdeltaCRLIndicator            = 27;
    public const int  IDissuingDistributionPoint  = 28;
    public const int  IDcertificateIssuer            = 29;
    public const int  IDnameConstraints              = 30;
    public const int  IDcRLDistributionPoints        = 31;
    public const int  IDcertificatePolicies          = 32;
    public const int  IDpolicyMappings               = 33;
    public const int  IDpolicyConstraints_Deprecated = 34;
    public const int  IDauthorityKeyIdentifier       = 35;
    public const int  IDpolicyConstraints            = 36;
    public const int  IDextKeyUsage                  = 37;
    public const int  IDfreshestCRL                  = 46;
    public const int  IDobjectClass                     = 0;
    public const int  IDaliasedEntryName                = 1;
    public const int  IDknowledgeInformation            = 2;
    public const int  IDcommonName                      = 3;
    public const int  IDsurname                         = 4;
    public const int  IDserialNumber                    = 5;
    public const int  IDcountryName                     = 6;
    public const int  IDlocalityName                    = 7;
    public const int  IDstateOrProvinceName             = 8;
    public const int  IDstreetAddress                   = 9;
    public const int  IDorganizationName                = 10;
    public const int  IDorganizationalUnitName          = 11;
    public const int  IDtitle                           = 12;
    public const int  IDdescription                     = 13;
    public const int  IDsearchGuide                     = 14;
    public const int  IDbusinessCategory                = 15;
    public const int  IDpostalAddress                   = 16;
    public const int  IDpostalCode                      = 17;
    public const int  IDpostOfficeBox                   = 18;
    public const int  IDphysicalDeliveryOfficeName      = 19;
    public const int  IDtelephoneNumber                 = 20;
    public const int  IDtelexNumber                     = 21;
    public const int  IDteletexTerminalIdentifier       = 22;
    public const int  IDfacsimileTelephoneNumber        = 23;
    public const int  IDx121Address                     = 24;
    public const int  IDinternationalISDNNumber         = 25;
    public const int  IDregisteredAddress               = 26;
    public const int  IDdestinationIndicator            = 27;
    public const int  IDpreferredDeliveryMethod         = 28;
    public const int  IDpresentationAddress             = 29;
    public const int  IDsupportedApplicationContext     = 30;
    public const int  IDmember                          = 31;
    public const int  IDowner                           = 32;
    public const int  IDroleOccupant                    = 33;
    public const int  IDseeAlso                         = 34;
    public const int  IDuserPassword                    = 35;
    public const int  IDuserCertificate                 = 36;
    public const int  IDcaCertificate                   = 37;
    public const int  IDauthorityRevocationList         = 38;
    public const int  IDcertificateRevocationList       = 39;
    public const int  IDcrossCertificatePair            = 40;
    public const int  IDname                            = 41;
    public const int  IDgivenName                       = 42;
    public const int  IDinitials                        = 43;
    public const int  IDgenerationQualifier             = 44;
    public const int  IDuniqueIdentifier                = 45;
    public const int  IDdnQualifier                     = 46;
    public const int  IDenhancedSearchGuide             = 47;
    public const int  IDprotocolInformation             = 48;
    public const int  IDdistinguishedName               = 49;
    public const int  IDuniqueMember                    = 50;
    public const int  IDhouseIdentifier                 = 51;
    public const int  IDsupportedAlgorithms             = 52;
    public const int  IDdeltaRevocationList             = 53;

    // some relevant OIDs

    public const string CertificateExtensionOID = "2.5.29"; // X.509 certificate extensions base
    public const string subjectDirectoryAttributesOID = "1.2.804.2.1.1.1.11.1.4";
    /// <summary>
    /// These three attribute OIDs extend subjectDirectoryAttributesOID with further arcs.
    /// </summary>
    public const string EDRPOUAttributeOID     = "1.2.804.2.1.1.1.11.1.4.2.1";
    public const string DRFOAttributeOID       = "1.2.804.2.1.1.1.11.1.4.1.1";
    public const string EDDRUAttributeOID      = "1.2.804.2.1.1.1.11.1.4.11.1";
    public const string AuthorityInfoAccessOID = "1.3.6.1.5.5.7.1.1";
    public const string SubjectInfoAccessOID   = "1.3.6.1.5.5.7.1.11"; 
    /// <summary>
    /// The ad_ OIDs share the prefix 1.3.6.1.5.5.7.48 and differ only in the last arc; ocspNonceOID
    /// further extends ad_ocspOID.
    /// </summary>
    public const string ad_ocspOID = "1.3.6.1.5.5.7.48.1";
    public const string ad_caIssuersOID = "1.3.6.1.5.5.7.48.2";
    public const string ad_timestampingOID = "1.3.6.1.5.5.7.48.3";
    public const string ad_caRepositoryOID = "1.3.6.1.5.5.7.48.5";
        
    /// <summary>
    /// KeyUsageCA and KeyUsageCertTypeStamp hold the same string, so a comparison with either
    /// matches both.
    /// </summary>
    public const string KeyUsageCA        = "1.2.804.2.1.1.1.3.9";
    public const string KeyUsageOCSP      = "1.3.6.1.5.5.7.3.9";
    public const string KeyUsageTSP       = "1.3.6.1.5.5.7.3.8";

    public const string KeyUsageASr       = "1.3.6.1.5.5.7.3.1";
    public const string KeyUsageACl       = "1.3.6.1.5.5.7.3.2";
    public const string KeyUsageACd       = "1.3.6.1.5.5.7.3.3";
    public const string KeyUsageAEm       = "1.3.6.1.5.5.7.3.4";
    public const string KeyUsageAny       = "2.5.29.37.0";
    public const string KeyUsageCertTypeStamp = "1.2.804.2.1.1.1.3.9";

    /// <summary>
    /// The certificate type values share one prefix and differ only in the last arc, 1 to 11.
    /// </summary>
    public const string KeyUsageCertTypeDir    = "1.2.804.2.1.1.1.11.36865753.1";

    public const string KeyUsageCertTypeBuhg   = "1.2.804.2.1.1.1.11.36865753.2";
    public const string KeyUsageCertTypeSgNlNk = "1.2.804.2.1.1.1.11.36865753.3";
    public const string KeyUsageCertTypeAdmReg = "1.2.804.2.1.1.1.11.36865753.4";
    public const string KeyUsageCertTypePhys   = "1.2.804.2.1.1.1.11.36865753.5";
    public const string KeyUsageCertTypeAdmCert= "1.2.804.2.1.1.1.11.36865753.6";
    public const string KeyUsageCertType7      = "1.2.804.2.1.1.1.11.36865753.7";
    public const string KeyUsageCertType8      = "1.2.804.2.1.1.1.11.36865753.8";
    public const string KeyUsageCertType9      = "1.2.804.2.1.1.1.11.36865753.9";
    public const string KeyUsageCertType10     = "1.2.804.2.1.1.1.11.36865753.10";
    public const string KeyUsageCertType11     = "1.2.804.2.1.1.1.11.36865753.11";

    public const string QCPolicy = "1.2.804.2.1.1.1.2.2";

    // QCStatements
    public const string QCStatementsOID = "1.3.6.1.5.5.7.1.3"; // id-pe-qcStatements
    public const string QcEuLimitValueOID = "0.4.0.1862.1.2"; // id-etsi-qcs-QcLimitValue
    public const string QcSSCDOID = "0.4.0.1862.1.4"; // id-etsi-qcs-QcSSCD
    public const string OldQcSSCDOID = "0.4.0.4"; 
    public const string QcComplianceOID = "1.2.804.2.1.1.1.2.1"; // id-qcs-pkixQCSyntax-v1

    /// <summary>
    /// Indexes into cypherModesName, 0 to 4.
    /// </summary>
    public const int MODE_ECB = 0;
    public const int MODE_CBC = 1;
    public const int MODE_OFB = 2;
    public const int MODE_CFB = 3;
    public const int MODE_CTR = 4;

    public const string ocspNonceOID = "1.3.6.1.5.5.7.48.1.2";

    /// <summary>
    /// Ends with a dot, so each bag OID is formed by appending one digit; keyBagOID is
    /// "1.2.840.113549.1.12.10.1.1".
    /// </summary>
    public const string bagTypeOID = "1.2.840.113549.1.12.10.1.";
    public const string keyBagOID = bagTypeOID + "1";
    public const string pkcs8ShroudedKeyBagOID = bagTypeOID + "2";
    public const string certBagOID = bagTypeOID + "3";
    public const string crlBagOID = bagTypeOID + "4";
    public const string secretBagOID = bagTypeOID + "5";
    public const string safeContentsBagOID = bagTypeOID + "6";
    /// <summary>
    /// The two altName OIDs share one prefix and differ only in the last arc.
    /// </summary>
    public const string altNameAddressOID = "1.3.6.1.4.1.19398.1.1.4.2";
    public const string altNamePhoneOID = "1.3.6.1.4.1.19398.1.1.4.1";

    /// <summary>
    /// Has the same form as NameOID(97), so it sits in the same arc as the name attribute numbers,
    /// though no ID constant holds 97.
    /// </summary>
    public const string SubjectNameOrganizationOID = "2.5.4.97";

    public const string KeyEDRPOU = "NTRUA-";
    public const string KeyDRFO1 = "TINUA-";
    public const string KeyDRFO2 = "TAXUA-";
    public const string KeyEDDRU = "PNOUA-";

}
}
