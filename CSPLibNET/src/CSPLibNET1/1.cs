namespace CSPLibNET2 {
    public class Extension : Codec, StoreOid {
        private string oid;
        // may have Token content if Token decoding is requested
        // content.decode(pars) is to be invoked inside decode()
        // DO NOT set content in constructor 
        // prints content instead of pars if content != null
        protected Token content = null;
        public Boolean critical = new Boolean(); // optional, DEFAULT FALSE
        public OctetString pars = new OctetString();
        /// <summary>
        /// Every subclass constructor chains here, so critical is optional in all of them, matching
        /// its DEFAULT FALSE.
        /// </summary>
        public Extension() {
            ((Token)critical).optional();
        }
        /// <summary>
        /// Returns a new default instance of this type; no field, OID or content is carried over.
        /// </summary>
        public override object Clone() { return new Extension(); }

        /// <summary>
        /// Reads critical first, then the octet string. Then, if a typed content is attached, it is
        /// decoded from the source that pars.Decode returns rather than from src. Without content,
        /// that source is handed back unchanged.
        /// </summary>
        public override bytesource Decode(bytesource src) {
            critical.Decode(src);
            bytesource b = pars.Decode(src);
            if (content != null)
                return content.Decode(b);
            else
                return b;
        }
        /// <summary>
        /// When content is set, its fresh encoding replaces pars.value before pars is written. Any
        /// bytes put into pars by hand are then overwritten, so pars always mirrors content on
        /// output.
        /// </summary>
        public override void Encode(bytesink buf) {
            critical.Encode(buf);
            if (content != null) { // if content exists, place encoded data into pars
                pars.value = content.EncodeByteArray();
            }
            pars.Encode(buf);
        }
        ////////////////////////////
        public void setOID(string _oid) { oid = _oid; }

        public string getOID() { return oid; }
        public string getName() {
            if (oid != null && oid.StartsWith("2.5.29.") &&
                !(oid.Length > 10)) {
                int n = StringToInt(oid.Substring(7));
                if (n > 0 && !(n > names.Length))
                    return names[n - 1];
            }
            return "";
        }
        /// <summary>
        /// The critical flag is printed only once it has been set or decoded. The typed content is
        /// preferred over the raw octet string when both exist.
        /// </summary>
        public override void Print(System.Text.StringBuilder buf, string indent) {
            buf.Append(getName());
            if (critical.isupdated())
                buf.Append(critical.value ? ", critical" : ", noncritical");
            buf.Append(", params:");
            if (content != null)
                content.Print(buf, indent);
            else
                pars.Print(buf, indent);
        }
        /// <summary>
        /// Shared prototype instance; each subclass declares its own.
        /// </summary>
        public static Extension factory = new Extension();
        /// <summary>
        /// Position matters: entry i names arc 2.5.29.(i + 1), so the list has to stay gapless and
        /// in arc order. For example, index 36 is 37, extKeyUsage. The trailing spaces separate the
        /// name from what Print appends next.
        /// </summary>
        static string[] names = new string[]
                                    {
                                        // deprecated numeric keys
                                        "authorityKeyIdentifier Deprecated, use (2 5 29 35) instead ",// OLD_AUTHORITY_KEY_IDENTIFIER_EXT                             
                                        "keyAttributes Obsolete, use keyUsage/extKeyUsage instead ",// OLD_KEY_ATTRIBUTES
                                        "certificatePolicies Deprecated, use (2 5 29 32) instead ",// OLD_CERTIFICATE_POLICIES
                                        "keyUsageRestriction Obsolete, use keyUsage/extKeyUsage instead",// OLD_KEY_USAGE_RESTRICTION
                                        "policyMapping Deprecated, use (2 5 29 33) instead ",// OLD_POLICY_MAPPINGS
                                        "subtreesConstraint Obsolete, use nameConstraints instead ",// OLD_SUBTREES_CONSTRAINT
                                        "subjectAltName Deprecated, use (2 5 29 17) instead ",// OLD_SUBJECT_ALT_NAME
                                        "issuerAltName Deprecated, use (2 5 29 18) instead ",// OLD_ISSUER_ALT_NAME
                                        "subjectDirectoryAttributes ",// OLD_SUBJECT_DIRECTORY_ATTRIBUTES
                                        "basicConstraints Deprecated, use (2 5 29 19) instead ",// OLD_BASIC_CONSTRAINTS
                                        "nameConstraints Deprecated, use (2 5 29 30) instead ",// OLD_NAME_CONSTRAINTS
                                        "policyConstraints Deprecated, use (2 5 29 36) instead ",// OLD_POLICY_CONSTRAINTS
                                        // PKIX numeric keys
                                        "basicConstraints Deprecated, use (2 5 29 19) instead ",// BASIC_CONSTRAINTS = OLD_BASIC_CONSTRAINTS
                                        "subjectKeyIdentifier ",// SUBJECT_KEY_IDENTIFIER
                                        "keyUsage ",// KEY_USAGE
                                        "privateKeyUsagePeriod ",// PRIVATE_KEY_USAGE
                                        "subjectAltName ",// SUBJECT_ALT_NAME
                                        "issuerAltName ",// ISSUER_ALT_NAME
                                        "basicConstraints ",// BASIC_CONSTRAINTS
                                        "cRLNumber ",// CRL_NUMBER
                                        "cRLReason ",// REASON_CODE
                                        "expirationDate Deprecated, alternative OID uncertain ",//   EXPIRATION_DATE:
                                        "instructionCode ",//   INSTRUCTION_CODE:              
                                        "invalidityDate ",//   INVALIDITY_DATE              
                                        "cRLDistributionPoints Deprecated, use (2 5 29 31) instead ",//   CRL_DISTRIBUTION_POINTS:    
                                        "issuingDistributionPoint Deprecated, use (2 5 29 28) instead ",//   ISSUING_DISTRIBUTION_POINT:     
                                        "deltaCRLIndicator ",//   DELTA_CRL_INDICATOR:           
                                        "issuingDistributionPoint ",//   ISSUING_DISTRIBUTION_POINT:     
                                        "certificateIssuer ",//   CERTIFICATE_ISSUER:             
                                        "nameConstraints ",//   NAME_CONSTRAINTS:              
                                        "cRLDistributionPoints ",//   CRL_DISTRIBUTION_POINTS:        
                                        "certificatePolicies ",//   CERTIFICATE_POLICIES:           
                                        "policyMappings ",//   POLICY_MAPPINGS:               
                                        "policyConstraints Deprecated, use (2 5 29 36) instead ",//  OLD_POLICY_CONSTRAINTS:         
                                        "authorityKeyIdentifier ",//   AUTHORITY_KEY_IDENTIFIER:      
                                        "policyConstraints ",//   POLICY_CONSTRAINTS:            
                                        "extKeyUsage "// EXTENDED_KEY_USAGE, 
                                    };

    }
    /////////////////////////////////////////////////////////////////////////
    // OID 2.5.29.15//
    public class KeyUsageExt : Extension {
        public BitString par = new BitString();
        /// <summary>
        /// The bit string travels inside the pars octet string.
        /// </summary>
        public KeyUsageExt() { content = par; }
        public override object Clone() { return new KeyUsageExt(); }
        public static string getoid() { return ExtOID(15); }

        public static KeyUsageExt factory = new KeyUsageExt();
    }
    /////////////////////////////////////////////////////////////////////////
    // OID 2.5.29.37//
    public class ExtKeyUsageExt : Extension {
        public Sequence par = new Sequence(); // from ObjectIdentifier.factory

        public ExtKeyUsageExt() {
            content = par;
            par.of(ObjectIdentifier.factory);
        }
        public override object Clone() { return new ExtKeyUsageExt(); }
        public static string getoid() { return ExtOID(37); }
        /// <summary>
        /// Returns null when i is past the end or the element is not an ObjectIdentifier.
        /// </summary>
        public ObjectIdentifier get(int i) {
            return ((i < par.count()) && (par.at(i) is ObjectIdentifier)) ?
                       (ObjectIdentifier)par.at(i) :
                       null;
        }
        /// <summary>
        /// Builds a new ObjectIdentifier on every call and appends it.
        /// </summary>
        public void put(string _oid) {
            ObjectIdentifier d = new ObjectIdentifier();
            d.value = _oid;
            par.add(d);
        }
        public static ExtKeyUsageExt factory = new ExtKeyUsageExt();

    }
    /////////////////////////////////////////////////////////////////////////
    //PolicyInformation ::= SEQUENCE: 
    //  {policyIdentifier,
    //   policyQualifier OPTIONAL}//
    public class PolicyInformation : Sequence {
        public ObjectIdentifier oid = new ObjectIdentifier();
        public AnyToken qualifier = new AnyToken();
        /// <summary>
        /// The OID is always encoded first, and the qualifier may be absent.
        /// </summary>
        public PolicyInformation() { add(oid).add(qualifier.optional()); }
        public PolicyInformation(string _oid)
            : this() {
            oid.value = _oid;
        }
        public override object Clone() { return new PolicyInformation(); }
        public static PolicyInformation factory = new PolicyInformation();
    }
    /////////////////////////////////////////////////////////////////////////
    // OID 2.5.29.32//
    public class CertificatePoliciesExt : Extension {
        public ObjectTokenList par = new ObjectTokenList();
        /// <summary>
        /// Starts out critical, and updated() flags the value as set so Print reports it. Callers
        /// wanting a noncritical extension must overwrite it.
        /// </summary>
        public CertificatePoliciesExt() {
            content = par;
            critical.value = true; critical.updated();
        }
        public override object Clone() { return new CertificatePoliciesExt(); }
        public static string getoid() { return ExtOID(32); }

        public static CertificatePoliciesExt factory = new CertificatePoliciesExt();
    }
    /////////////////////////////////////////////////////////////////////////
    public class AltNameExt : Extension { // SubjectAltName or IssuerAltName
        public GeneralNames names = new GeneralNames();

        public AltNameExt() {
            content = names;
        }
        public override object Clone() { return new AltNameExt(); }
        public static AltNameExt factory = new AltNameExt();
    }
    /////////////////////////////////////////////////////////////////////////
    // OID 2.5.29.35//
    public class AuthorityKeyIdentifierExt : Extension {
        public Sequence par = new Sequence();
        public OctetString id = new OctetString();
        public AnyToken authorityCertIssuer = new AnyToken();
        public AnyToken authoritySerialNumber = new AnyToken();

        /// <summary>
        /// Only the key id is required in this layout; issuer and serial number are optional. Add
        /// order fixes encoding order.
        /// </summary>
        public AuthorityKeyIdentifierExt() {
            content = par;
            par.add(Token.IMPLICIT(128, id));
            par.add(Token.IMPLICIT(73601, authorityCertIssuer.optional()));
            par.add(Token.IMPLICIT(73602, authoritySerialNumber.optional()));
        }
        public override object Clone() { return new AuthorityKeyIdentifierExt(); }
        public static string getoid() { return ExtOID(35); }

        public static AuthorityKeyIdentifierExt factory = new AuthorityKeyIdentifierExt();
    }
    /////////////////////////////////////////////////////////////////////////
    // OID 2.5.29.19 //
    public class BasicConstraintsExt : Extension {
        /// <summary>
        /// Both fields are optional, so the SEQUENCE may carry neither, either, or both.
        /// </summary>
        public Sequence par = new Sequence();
        public Boolean ca = new Boolean();
        public ShortInteger pathLen = new ShortInteger();

        public BasicConstraintsExt() {
            content = par;
            par.add(((Token)ca).optional());
            par.add(((Token)pathLen).optional());
            // ca gets the value false without updated(), unlike the critical flag in
            // CertificatePoliciesExt, so it is not flagged as set.
            ca.value = false;
        }
        public override object Clone() { return new BasicConstraintsExt(); }
        public static string getoid() { return ExtOID(19); }

        public static BasicConstraintsExt factory = new BasicConstraintsExt();
    }
    /////////////////////////////////////////////////////////////////////////
    // OID 1.3.6.1.5.5.7.1.1
    //AuthorityInfoAccessSyntax  ::=
    //     	SEQUENCE SIZE (1..MAX) OF AccessDescription

    //AccessDescription  ::=  SEQUENCE {
    //		accessMethod          OBJECT IDENTIFIER,
    //		accessLocation        GeneralName  }//
    public class InfoAccessExt : Extension {
        public ObjectTokenList par = new ObjectTokenList(); // GeneralName is stored as a Token
        public InfoAccessExt() { content = par; }

        public override object Clone() { return new InfoAccessExt(); }

        //	SubjectInfoAccess (or AuthorityInfoAccess)
        //	do not use this constructor to embed GeneralName with complex choice of option like GeneralNameDirName
        public void put(string _oid, int GeneralNameType, string location) {
            ObjectToken av = new ObjectToken();
            GeneralName p = (GeneralName)av.CreateObject(_oid);
            if (p != null) {
                p.setString(GeneralNameType, location);
                par.add(av);
            }
            else
                throw new EEncode("InfoAccess.put: wrong AccessMethod oid:" + _oid);
        }
        /// <summary>
        /// The result is cast to GeneralName; a null lookup passes through as null.
        /// </summary>
        public GeneralName get(string _oid, int skipcount) {
            return (GeneralName)par.get(_oid, skipcount);
        }

        public static InfoAccessExt factory = new InfoAccessExt();
    }
    /////////////////////////////////////////////////////////////////////////
    /*
     * SET OF DirectoryString { PrintableString } (SIZE (1..MAX))
     */
    public class AttributeValues : Set {
        // Subclasses (MessageDigestEx, ContentType, ...) decode into the values their constructors add;
        // only a plain AttributeValues reads its values by the AnyString pattern.
        public AttributeValues() { if (GetType() == typeof(AttributeValues)) of(AnyString.factory); }
        public override object Clone() { return new AttributeValues(); }
        /// <summary>
        /// Requires at least one value, as SIZE (1..MAX) demands. The last value is written after
        /// the loop so no trailing separator appears.
        /// </summary>
        public override void Print(System.Text.StringBuilder buf, string indent) {
            for (int i = 0; i < count() - 1; ++i) {
                at(i).Print(buf, indent);
                buf.Append(";");
            }
            at(count() - 1).Print(buf, indent);
        }
        /// <summary>
        /// Joins the raw string values with ';', for example values A, B and C give "A;B;C". Every
        /// element must be an AnyString or the cast throws.
        /// </summary>
        public string getvalues() {
            System.Text.StringBuilder buf = new System.Text.StringBuilder();
            for (int i = 0; i < count() - 1; ++i) {
                buf.Append(((AnyString)at(i)).value);
                buf.Append(";");
            }
            buf.Append(((AnyString)at(count() - 1)).value);
            return buf.ToString();
        }
        /// <summary>
        /// Each call appends one value, always as a PrintableString.
        /// </summary>
        public void putvalue(string v) {
            AnyString src = AnyString.newPrintableString();
            src.value = v;
            add(src);
        }
        public static AttributeValues factory = new AttributeValues();
    }
    /////////////////////////////////////////////////////////////////////////
    //    SubjectDirectoryAttributes 2.5.29.9
    //    SubjectDirectoryAttributes  ::= SEQUENCE OF Attribute OPTIONAL
    //    Attribute  ::= SEQUENCE {
    //        type      AttributeType,
    //        values    SET OF AttributeValue }
    //    AttributeType ::= OBJECT IDENTIFIER
    //    AttributeValue ::= Any DEFINED BY AttributeType//
    public class SubjectDirectoryAttributesExt : Extension {
        private ObjectTokenList par = new ObjectTokenList();

        public SubjectDirectoryAttributesExt() { content = par; }

        public override object Clone() { return new SubjectDirectoryAttributesExt(); }
        public static string getoid() { return ExtOID(9); }

        /// <summary>
        /// Only the first attribute with this OID is read. When there is none, the result is ""
        /// rather than null.
        /// </summary>
        public string get(string _oid) {
            AttributeValues av = (AttributeValues)par.get(_oid, 0);
            return (av != null) ? av.getvalues() : "";
        }
        /// <summary>
        /// The token returned for the OID must be an AttributeValues, otherwise the cast throws.
        /// </summary>
        public void put(string _oid, string s) {
            ((AttributeValues)par.put(_oid)).putvalue(s);
        }

        public static SubjectDirectoryAttributesExt factory = new SubjectDirectoryAttributesExt();
    }
    /////////////////////////////////////////////////////////////////////////
    // OID 2.5.29.14   
    public class SubjectKeyIdentifierExt : Extension {
        public OctetString id = new OctetString();

        public SubjectKeyIdentifierExt() { content = id; }
        public override object Clone() { return new SubjectKeyIdentifierExt(); }
        public static string getoid() { return ExtOID(14); }


        public static SubjectKeyIdentifierExt factory = new SubjectKeyIdentifierExt();
    }
    /////////////////////////////////////////////////////////////////////////
    //DistributionPoint            ::= SEQUENCE {
    //            distributionPoint       [0]   EXPLICIT DistributionPointName OPTIONAL,
    //            reasons                 [1]   IMPLICIT ReasonFlags OPTIONAL,
    //            cRLIssuer               [2]   IMPLICIT GeneralNames OPTIONAL }
    //DistributionPointName ::= 
    //            CHOICE { fullName                [0] IMPLICIT GeneralNames,
    //                     nameRelativeToCRLIssuer [1] IMPLICIT  RelativeDistinguishedName }//
    public class DistributionPoint : Sequence {
        public Choice name = new Choice();
        public RDN nameRelativeToCRLIssuer = new RDN();
        public GeneralNames fullName = new GeneralNames(); // crl locations
        public GeneralNames cRLIssuer = new GeneralNames();
        public BitString reasons = new BitString();

        /// <summary>
        /// Add order fixes encoding order. The tags 128, 129 and 130 line up with [0], [1] and [2]
        /// in the layout above. All three members are optional, and the name is a choice between
        /// the full GeneralNames and the relative RDN.
        /// </summary>
        public DistributionPoint() {
            add(Token.EXPLICIT(128,
               name.
               add(Token.IMPLICIT(122784, fullName)).
               add(Token.IMPLICIT(122785, nameRelativeToCRLIssuer)).optional()));
            add(Token.IMPLICIT(129, reasons).optional());
            add(Token.IMPLICIT(130, cRLIssuer).optional());
        }
        public override object Clone() { return new DistributionPoint(); }
        public static DistributionPoint factory = new DistributionPoint();
    }
    /////////////////////////////////////////////////////////////////////////
    // OID 2.5.29.31
    // cRLDistributionPoints
    public class CRLDistributionPointsExt : Extension {
        public Sequence par = new Sequence(); // from DistributionPoint.factory

        public CRLDistributionPointsExt() {
            content = par;
            par.of(DistributionPoint.factory);
        }
        public override object Clone() { return new CRLDistributionPointsExt(); }
        public static string getoid() { return ExtOID(31); }
        /// <summary>
        /// Returns null when i is past the end or the element is not a DistributionPoint.
        /// </summary>
        public DistributionPoint get(int i) {
            return ((i < par.count()) && (par.at(i) is DistributionPoint)) ?
                       (DistributionPoint)par.at(i) :
                       null;
        }

        /// <summary>
        /// Collects fullName from each point that has it set, skipping points that carry only a
        /// relative name or none. The delimiter goes only between collected names, for example two
        /// full names with ", " give "a, b". Returns "" when none qualify.
        /// </summary>
        public string getFullNames(string delimeter) {
            System.Text.StringBuilder buf = new System.Text.StringBuilder();
            bool first = true;
            for (int i = 0; i < par.count(); ++i) {
                DistributionPoint p = get(i);
                if ((p != null) && (p.fullName.isupdated())) {
                    if (first)
                        first = false;
                    else
                        buf.Append(delimeter);
                    buf.Append(p.fullName.getvalue(checkNONE, 0));
                }
            }
            return buf.ToString();
        }

        public static CRLDistributionPointsExt factory = new CRLDistributionPointsExt();
    }
    /////////////////////////////////////////////////////////////////////////
    //     id-ce-cRLReasons OBJECT IDENTIFIER ::= { id-ce 21 }
    //The cRLReason indicates the reason for the certificate revocation.
    //A reason code is a non-critical CRL entry extension that identifies 
    //the reason for the certificate revocation.
    //CRLReason ::= ENUMERATED {
    //    unspecified             (0),
    //    keyCompromise           (1),           
    //    cACompromise            (2),           
    //    affiliationChanged      (3),           
    //    superseded              (4),           
    //    cessationOfOperation    (5),           
    //    certificateHold         (6),
    //    removeFromCRL           (8) }//
    public class CrlReasonsExt : Extension {
        public Enumerated par = new Enumerated(names); // CrlReasons

        public CrlReasonsExt() {
            content = par;
        }
        public override object Clone() { return new CrlReasonsExt(); }
        public static string getoid() { return ExtOID(21); }

        public static int unspecified = 0;
        public static int keyCompromise = 1;
        public static int cACompromise = 2;
        public static int affiliationChanged = 3;
        public static int superseded = 4;
        public static int cessationOfOperation = 5;
        public static int certificateHold = 6;
        public static int removeFromCRL = 8;

        /// <summary>
        /// Static initializers run in text order, and the instance initializer of par reads names.
        /// So names must stay above factory: if factory were built first, par would get a null
        /// label array.
        /// </summary>
        static string[] names =
            new string[] { "unspecified","keyCompromise","cACompromise","affiliationChanged", "superseded",
                                "cessationOfOperation","certificateHold","unused","removeFromCRL" };
        public static CrlReasonsExt factory = new CrlReasonsExt();
    }
    /////////////////////////////////////////////////////////////////////////
    //     id-ce-cRLNumber OBJECT IDENTIFIER ::= { id-ce 20 }
    //     CRLNumber ::= INTEGER (0..MAX)//
    public class CrlNumberExt : Extension {
        public LongInteger par = new LongInteger();
        public CrlNumberExt() {
            content = par;
        }
        public override object Clone() { return new CrlNumberExt(); }
        public static string getoid() { return ExtOID(20); }

        public static CrlNumberExt factory = new CrlNumberExt();
    }
    /////////////////////////////////////////////////////////////////////////
    // id-ce-invalidityDate OBJECT IDENTIFIER ::= { id-ce 24 }
    // InvalidityDate ::=  GeneralizedTime//
    public class InvalidityDateExt : Extension {
        public Time par = new Time(false);
        public InvalidityDateExt() {
            content = par;
        }
        public override object Clone() { return new InvalidityDateExt(); }
        public static string getoid() { return ExtOID(24); }

        public static InvalidityDateExt factory = new InvalidityDateExt();
    }
    /////////////////////////////////////////////////////////////////////////
    /* RFC 3126 OID id-aa-ets-sigPolicyId

    SignaturePolicyId ::= SEQUENCE {
        sigPolicyId           SigPolicyId,
        sigPolicyHash         SigPolicyHash,
        sigPolicyQualifiers   SEQUENCE SIZE (1..MAX) OF
        SigPolicyQualifierInfo OPTIONAL}*/
    public class SignaturePolicyIdentifier : Sequence {
        public ObjectIdentifier sigPolicyId = new ObjectIdentifier();
        public ObjectTokenList sigPolicyQualifiers = new ObjectTokenList(); 
        /// <summary>
        /// The policy id is encoded first, and the qualifiers may be absent.
        /// </summary>
        public SignaturePolicyIdentifier() {
            add(sigPolicyId);
            add(sigPolicyQualifiers.optional());
        }
        public static string getoid() { return "1.2.840.113549.1.9.16.2.15"; }
        public override object Clone() { return new SignaturePolicyIdentifier(); }
    }
    /////////////////////////////////////////////////////////////////////////
    // The profile requires that signed time is specified in Zulu time. RFC 3280 contains the following guidance: 
    // The fields in a Time are given in fixed lengths so that the simple DER comparison operation suffices for sorting purposes. 
    // This profile requires the Z designation and does not permit the use of the local time zone. 
    // It also requires the seconds field and forbids use of leap seconds. 
    // ETSI TS 101 862 adds constraint to this: The fields in a Time shall be given in fixed lengths to facilitate 
    // the simple DER comparison operation suffices for sorting.
    public class SigningTime : Time {

        public SigningTime() : base() { }
        public SigningTime(string tvalue)
            : base() {
            value = tvalue;
        }
        public static string getoid() { return "1.2.840.113549.1.9.5"; }
        public override object Clone() { return new SigningTime(); }
    }
    /////////////////////////////////////////////////////////////////////////
    /*RFC 3126 OID 1.2.840.113549.1.9.16.5.1
    SPuri ::= IA5String  */
    public class SPuri : AnyString {
        public SPuri() : base() { }
        /// <summary>
        /// The IA5String tag is set only here. Clone and the parameterless constructor leave it at
        /// the base default. updated() marks the value as set.
        /// </summary>
        public SPuri(string _uri)
            : base() {
            hastag = Constants.IA5_STRING;
            value = _uri;
            updated();
        }
        public static string getoid() { return "1.2.840.113549.1.9.16.5.1"; }
        public override object Clone() { return new SPuri(); }
    }
    /////////////////////////////////////////////////////////////////////////
    /*RFC 3126 OID 1.2.840.113549.1.9.16.5.2
    SPUserNotice ::= SEQUENCE {
        noticeRef        Sequence {
            Organization     DisplayText,
            noticeNumbers    SEQUENCE OF INTEGER }  OPTIONAL,
        explicitText     DisplayText OPTIONAL}*/
    public class SPUserNotice : Sequence {
        public Sequence noticeRef = new Sequence();
        public AnyString Organization = new AnyString();
        public Sequence noticeNumbers = new Sequence(); // ShortInteger type would assume constructed tag
        public AnyString explicitText = new AnyString();

        /// <summary>
        /// The whole noticeRef, that is organization plus numbers, is one optional member, followed
        /// by the optional explicit text.
        /// </summary>
        public SPUserNotice()
            : base() {
            add(noticeRef.add(Organization).add(noticeNumbers).optional());
            add(explicitText.optional());
        }
        public SPUserNotice(string text)
            : this() {
            settext(text);
        }
        /// <summary>
        /// Always tags the text as IA5String and marks it set. noticeRef is left unset. Returns
        /// this so calls can be chained.
        /// </summary>
        private SPUserNotice settext(string text) {
            explicitText.hastag = Constants.IA5_STRING;
            explicitText.value = text;
            explicitText.updated();
            return this;
        }

        public static string getoid() { return "1.2.840.113549.1.9.16.5.2"; }
        public override object Clone() { return new SPUserNotice(); }
    }

    /////////////////////////////////////////////////////////////////////////
    /*
    RFC 3739 Qualified Certificates Profile, OID 1.3.6.1.5.5.7.1.3
    Qualified certificates are certificates that have at least:
    - that the certificate is a Qualified certificate by id-etsi-qcs-
    QcCompliance (0.4.0.1862.1.1);
    - the name of the authority that makes the statement;
    - extended statements whose explicitness, the name and where
    necessary the limitation of scope, are clearly defined by the naming
    authority;
    - liability limits, if any;
    - the period of time the information is archived (if archived);
    - procedures for revocation of the certificate;
    - the language of the statement, if other than English for European. QcStatements takes the critical attribute also, based 
    on the criticalness of it, the applicability to the Qualified certificate profile.    
    QCStatement ::= SEQUENCE {
    statementId        OBJECT IDENTIFIER,
    statementInfo      ANY DEFINED BY statementId OPTIONAL}*/
    class QCStatementsExt : Extension {
        public ObjectTokenList par = new ObjectTokenList(); // identified by OID

        public QCStatementsExt() { content = par; }
        public static string getoid() { return QCStatementsOID; }
        public override object Clone() { return new QCStatementsExt(); }
    }
    /////////////////////////////////////////////////////////////////////////
    // RFC 3739 Section 3.2.6.id-etsi-qcs-QcLimitValue
    // QcEuLimitValue ::= SEQUENCE {
    // currency                     Iso4217Currency, (PRINTABLE_STRING(3))
    // amount                       INTEGER,
    // exponent                     INTEGER} --(10^exponent)
    // The authority allows the certificate issuer to specify the monetary limit for the transactions.
    // OID  0.4.0.1862.1.2, id-etsi-qcs-QcLimitValue
    public class QcEuLimitValue : Sequence {
        public PrintableString currency = new PrintableString();
        public ShortInteger amount = new ShortInteger();
        public ShortInteger exponent = new ShortInteger();
        public QcEuLimitValue() {
            add(currency);
            add(amount);
            add(exponent);
        }
        public static string getoid() { return QcEuLimitValueOID; }
        public override object Clone() { return new QcEuLimitValue(); }
    }
    /////////////////////////////////////////////////////////////////////////
    // OID1.2.840.113549.1.9.14
    // used in PKCS#10 v1
    public class ExtensionReq : Set { // from ObjectTokenList.factory
        public ExtensionReq()
            : base() {
            of(ObjectTokenList.factory);
        }
        public static string getoid() { return "1.2.840.113549.1.9.14"; }
        public override object Clone() { return new ExtensionReq(); }
        public static ExtensionReq factory = new ExtensionReq();
    }
}
