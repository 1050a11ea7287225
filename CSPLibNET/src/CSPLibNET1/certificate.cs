/*
 * Models an X.509 certificate as a tree of ASN.1 tokens. The constructor links the fields into
 * tbsCertificate and the outer sequence in encoding order, so decoding fills the public fields.
 * The helpers read extensions by OID to get key identifiers, hash data, check the signature
 * against an issuer certificate and sign with a private key. They also flatten subject and
 * extension data into UASubjectInfo and UACertificateInfo. Signing and verifying both work on
 * tbsCertificate.getEncoded(), so field changes must come before signing.
 */
using System;
using CSPLibNET1;
namespace CSPLibNET1 {
public class Certificate : Sequence
{
    public Sequence  tbsCertificate = new Sequence();
    public ShortInteger	version = new ShortInteger();
    public LongInteger 	serialNumber = new LongInteger  ();
    public PublicKeyInfo pkinfo = new PublicKeyInfo();
    public ObjectToken 	publicKeyOID = new ObjectToken();
    public RDNSequence 	issuer = new RDNSequence();
    public Time 		notBefore = new Time();
    public Time 		notAfter = new Time();
    public RDNSequence 	subject = new RDNSequence();
    public ObjectTokenList extensions = new ObjectTokenList();
    public ObjectToken 	signatureAlg = new ObjectToken();
    private BitString 	signature = new BitString();
    /// <summary>
    /// Element prototype for the extensions list, built on the Extension factory.
    /// </summary>
    public static ObjectToken ExtensionToken = new ObjectToken(Extension.factory);
    
    
    public static Certificate factory = new Certificate();
    
    public Certificate()
    {
        // version and extensions are wrapped in explicit context tags, and notBefore and notAfter
        // go into an unnamed inner sequence.
        tbsCertificate.
        add(Token.EXPLICIT(128,version)).
        add(serialNumber).
        add(publicKeyOID).
        add(issuer).
        add(new Sequence().add(notBefore).add(notAfter)).
        add(subject).
        add(pkinfo).
        add(Token.EXPLICIT(131,extensions.of(ExtensionToken)));
        add(tbsCertificate);
        add(signatureAlg);
        add(signature);
    }
    
    /// <summary>
    /// Returns a fresh, empty certificate, not a copy of this one's values.
    /// </summary>
    public override Object Clone() { return new Certificate(); }

    public byte[] getSubjectKeyId()
    {
        SubjectKeyIdentifierExt ski = (SubjectKeyIdentifierExt) extensions.get(SubjectKeyIdentifierExt.getoid());
        // Falls back to an identifier computed by pkinfo when there is no subject key identifier
        // extension.
        if (ski == null) return pkinfo.getKeyId(); else return ski.id.value;
    }
    
    public byte[] getAuthorityKeyId() {
        AuthorityKeyIdentifierExt aki = (AuthorityKeyIdentifierExt) extensions.get(AuthorityKeyIdentifierExt.getoid());
        if (aki == null) return null; else return aki.id.value;
    }
    
    public void setAuthorityKeyId(byte[] keyid) {
        AuthorityKeyIdentifierExt aki = (AuthorityKeyIdentifierExt) extensions.get(AuthorityKeyIdentifierExt.getoid());
        // put supplies an authority key identifier extension when none exists, and that extension
        // then receives keyid.
        if (aki == null) aki = (AuthorityKeyIdentifierExt) extensions.put(AuthorityKeyIdentifierExt.getoid());
        aki.id.value = keyid;
    }
    
    public byte[] EvalDataHash(byte[] message)
    {
        // Builds a signer from the public key's algorithm OID and checks pkinfo's algorithm
        // parameters. It then hashes the message with that signer's hasher. It throws for a
        // non-signer algorithm or for rejected parameters.
        ObjectToken sg = new ObjectToken();
        sg.CreateObject(publicKeyOID.getoid());
        if (sg.getObject() is Signer) {
            Signer signer = (Signer)sg.getObject();
            if (signer.ValidateParameters(pkinfo.alg.getObject ()))
            return signer.getHasher ().EvalHash(message);
            else throw new CryptoLibException("Certificate::EvalDataHash: invalid hash parameters");
        }
        else throw new CryptoLibException("Certificate::EvalDataHash: unknown signature algorithm");
    }
    
    public bool VerifyDataSign(byte[] message, byte[] sign)
    {
        return pkinfo.VerifyDataSign(message, sign, publicKeyOID, null);
    }

    public bool VerifySignature(Certificate issuer_cert) {
        byte[] subjectKeyId = issuer_cert.getSubjectKeyId();
        byte[] authorityKeyId = getAuthorityKeyId();
        // The key identifiers are compared only when both sides have one. A mismatch throws code
        // 2001 rather than returning false.
        if (subjectKeyId != null && authorityKeyId != null &&
            !Codec.equals(subjectKeyId, authorityKeyId))
          throw new CryptoLibException(2001, "Certificate.VerifySignature: improper issuer. Needs:"+Codec.toHexString(authorityKeyId)+", got:"+Codec.toHexString(subjectKeyId));
        // The issuer's key algorithm OID must equal this certificate's signature algorithm OID, or
        // code 2002 is thrown.
        if (!Codec.equals(issuer_cert.publicKeyOID.getoid (), signatureAlg.getoid ()))
          throw new CryptoLibException(2002, "Certificate.VerifySignature: wrong signature algorithm");
        return issuer_cert.pkinfo.VerifyDataSign(tbsCertificate.getEncoded(), signature.value, signatureAlg, null);
    }
    
    public void SetSignature(PrivateKeyInfo sk) {
        // The signature algorithm and any authority key identifier update are set before
        // tbsCertificate is encoded. The identifier sits inside its extensions and so is covered
        // by the signature. An absent identifier is not added.
        signatureAlg.CreateObject(((Signer)sk.alg.getObject()).getSignerOID ());
        try {
          byte[] aki = getAuthorityKeyId();
          if (aki != null && !Codec.equals(aki, sk.getPublicKeyId())) setAuthorityKeyId(sk.getPublicKeyId());
            signature.value = sk.EvalDataSign(tbsCertificate.getEncoded(),signatureAlg, null);
        } catch (Exception e) {
          throw new CryptoLibException(2007, "Certificate.SetSignature: " + e);
        }
    }

    public UASubjectInfo getUASubjectInfo() {
        UASubjectInfo res = new UASubjectInfo();
        // Each field is read from the subject name by attribute OID.
        res.Name = subject.getvalue(Codec.NameOID(3));
        res.Obl = subject.getvalue(Codec.NameOID(8));
        res.Rayon = subject.getvalue(Codec.NameOID(7));
        res.PostalCode = subject.getvalue(Codec.NameOID(17));
        res.Adres = subject.getvalue(Codec.NameOID(9));
        res.Tel = subject.getvalue(Codec.NameOID(20));
        res.Qualifier = subject.getvalue(Codec.NameOID(46));
        res.Title = subject.getvalue(Codec.NameOID(12));
        res.Surname = subject.getvalue(Codec.NameOID(4));
        res.GivenName = subject.getvalue(Codec.NameOID(42));
        res.SerialNumber = subject.getvalue(Codec.NameOID(5));
        res.OrganizationName = subject.getvalue(Codec.NameOID(10));
        res.OrganizationalUnitName = subject.getvalue(Codec.NameOID(11));

        // EDRPOU and DRFO stay unset unless the subject directory attributes extension is present.
        SubjectDirectoryAttributesExt sd = (SubjectDirectoryAttributesExt) extensions.get(SubjectDirectoryAttributesExt.getoid());
        if (sd != null) {
        res.EDRPOU = sd.get(EDRPOUAttributeOID);
        res.DRFO = sd.get(DRFOAttributeOID);
        }

        try {
          // Email defaults to an empty string and takes the first rfc822Name of the alternative
          // name extension. Decode errors become code 2101.
          res.Email = "";
          AltNameExt sa = (AltNameExt)extensions.get(Codec.ExtOID (17));
          if (sa != null) res.Email = sa.names.getvalue(GeneralName.rfc822Name, 0);
        } catch (Codec.EDecode e) {
          throw new CryptoLibException(2101, "Certificate. Error decode SubjectAltName: " + e);
        }

        return res;
    }
    
    public UACertificateInfo toUACertificateInfo() {
        UACertificateInfo res = new UACertificateInfo();

        // SubjectAttr
        res.subject = getUASubjectInfo();
        
        // Other
        res.serialNumber = Codec.toHexString(serialNumber.value);
        res.subjectKeyIdentifier = Codec.toHexString(getSubjectKeyId());
        res.authorityKeyIdentifier = Codec.toHexString(getAuthorityKeyId());
        res.issuer = issuer.getvalue(Codec.NameOID(3));
        res.issuerID = issuer.getvalue(Codec.NameOID(5));
        res.dtBeg = notBefore.value;
        res.dtEnd = notAfter.value;

        // Each recognised extended key usage OID sets one TExtKeyUsage flag, and unrecognised OIDs
        // are ignored.
        res.ExtKeyUsage = 0;

        ExtKeyUsageExt eku = (ExtKeyUsageExt) extensions.@get(Codec.ExtOID(37));
        if (eku != null) 
        for (int i = 0; i < eku.par.count(); i++)
        {
          String s = eku.get(i).value;
          if (s.Equals(KeyUsageOCSP)) res.ExtKeyUsage |= TExtKeyUsage.ekuOCSP;
              else if (s.Equals(KeyUsageTSP)) res.ExtKeyUsage |= TExtKeyUsage.ekuTSP;
              else if (s.Equals(KeyUsageASr)) res.ExtKeyUsage |= TExtKeyUsage.ekuAuthServer;
              else if (s.Equals(KeyUsageACl)) res.ExtKeyUsage |= TExtKeyUsage.ekuAuthClient;
              else if (s.Equals(KeyUsageACd)) res.ExtKeyUsage |= TExtKeyUsage.ekuAuthCode;
              else if (s.Equals(KeyUsageAEm)) res.ExtKeyUsage |= TExtKeyUsage.ekuAuthEmail;
              else if (s.Equals(KeyUsageAny)) res.ExtKeyUsage |= TExtKeyUsage.ekuAnyUsage;
              else if (s.Equals(KeyUsageCertTypeDir)) res.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeDir;
              else if (s.Equals(KeyUsageCertTypeBuhg)) res.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeBuhg;
              else if (s.Equals("1.2.804.2.1.1.1.3.9")) res.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeStamp;
              else if (s.Equals(KeyUsageCertTypeSgNlNk)) res.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeSgNlNk;
              else if (s.Equals(KeyUsageCertTypeAdmReg)) res.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeAdmReg;
              else if (s.Equals(KeyUsageCertTypePhys)) res.ExtKeyUsage |= TExtKeyUsage.ekuCertTypePhys;
                      
        }
        res.KeyUsage = 0;

        KeyUsageExt ku = (KeyUsageExt) extensions.@get(Codec.ExtOID(15));
        // Only the first byte of the key usage value is kept.
        if (ku != null) 
           res.KeyUsage = ku.par.value[0];

        // Defaults are assigned before each lookup, so an absent extension leaves false, null or
        // 0.
        res.BasicConstraints = false;

        BasicConstraintsExt bc = (BasicConstraintsExt) 
              extensions.@get(Codec.ExtOID(19));
        if (bc != null) 
                res.BasicConstraints = bc.ca.value;
       
        try {
        CRLDistributionPointsExt cdp = (CRLDistributionPointsExt) extensions.@get(Codec.ExtOID(31));
        // CRL distribution point names are joined with ';'.
        if (cdp != null) res.CRLDistributionPoints = cdp.getFullNames(";");
        } catch (Codec.EDecode e) {
          throw new CryptoLibException(2104, "Certificate. Error decode CRLDistributionPointsExt: " + e);
        }

        try {
        res.accessCaRepository = null;
        res.accessTimeStamping = null;
        InfoAccessExt ai = (InfoAccessExt) extensions.@get(SubjectInfoAccessOID);
        if (ai != null)
        {
          // Only the first caRepository and timeStamping access locations are read.
          GeneralName n = ai.get(ad_caRepositoryOID,0);
          if (n != null) res.accessCaRepository = n.getString ();
          n = ai.get(ad_timestampingOID,0);
          if (n != null) res.accessTimeStamping = n.getString ();
        }
        } catch (Codec.EDecode e) {
          throw new CryptoLibException(2103, "Certificate. Error decode SubjectInfoAccessOID: " + e);
        }
        
        try {
        res.isQualified = false;
        CertificatePoliciesExt cp = (CertificatePoliciesExt) extensions.@get(CertificatePoliciesExt.getoid());
        if (cp != null) {
        		// isQualified is true only when the policies include QCPolicy.
        		if (cp.par.hasOID(QCPolicy)) res.isQualified = true;
        }
        } catch (Codec.EDecode e) {
          throw new CryptoLibException(2103, "Certificate. Error decode CertificatePoliciesExt: " + e);
        }
        
        try {
        res.hasLimitValue = false;
        QCStatementsExt qs = (QCStatementsExt) extensions.@get(QCStatementsExt.getoid());
        if (qs != null) {
            // The limit fields are copied only when a QcEuLimitValue statement exists, and
            // hasLimitValue records that.
            QcEuLimitValue euv = (QcEuLimitValue)qs.par.@get(QcEuLimitValue.getoid());
            if (euv != null) {
              res.currencyCode = euv.currency.value;
              res.amount = euv.amount.value;
              res.exponent = euv.exponent.value;
              res.hasLimitValue = true;
            }
        }
        } catch (Codec.EDecode e) {
          throw new CryptoLibException(2103, "Certificate. Error decode QCStatementsExt: " + e);
        }
        return res;
    }

};

}
