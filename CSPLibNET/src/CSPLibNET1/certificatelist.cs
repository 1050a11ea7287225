/*
 * Models a certificate revocation list as a Sequence whose tbsCertList part holds the version,
 * algorithm OID, issuer, update times, revoked entries and extensions, followed by the outer
 * signature algorithm and signature bits. The constructor wires the fields into encoding order, so
 * decoding fills the public fields directly. SetSignature signs the tbsCertList encoding with a
 * private key, and VerifySignature checks that encoding against an issuer certificate's key.
 * toUACRL copies the decoded values and selected extensions into a UACRL, turning binary
 * identifiers into hex strings.
 */
using System;
namespace CSPLibNET2
{
    /// <summary>
    /// CRL layout. Optional fields may be missing from the encoding, and the signature covers
    /// tbsCertList only.
    /// </summary>
    public class CertificateList : Sequence
    {
        public Sequence     tbsCertList = new Sequence();
        public ShortInteger version = new ShortInteger();
        public ObjectToken  publicKeyOID = new ObjectToken();
        public RDNSequence  issuer = new RDNSequence();
        public Time         thisUpdate = new Time(false);
        public Time         nextUpdate = new Time(false);
        public Sequence     revokedCertificates = new Sequence();
        public ObjectTokenList extensions = new ObjectTokenList();
        public ObjectToken  signatureAlg = new ObjectToken();
        private BitString   signature = new BitString();

        public static CertificateList factory = new CertificateList();
        public CertificateList()
        {
            // version is encoded without an explicit tag, unlike in Certificate. The extensions
            // sit under context tag [0].
            tbsCertList.add(version).
              add(publicKeyOID).
              add(issuer).
              add(thisUpdate).
              add(nextUpdate.optional()).
              add(revokedCertificates.of(CertListEntry.factory).optional()).
              add(Token.EXPLICIT(128,extensions.of(Certificate.ExtensionToken).optional()));
            // The order of these adds is the order of fields in the encoding, so they must not be
            // reordered.
            add(tbsCertList);
            add(signatureAlg);
            add(signature);
            // The version starts at 0.
            version.value = 0;
        }
        /// <summary>
        /// Builds a fresh, empty CRL rather than copying any decoded values.
        /// </summary>
        public override Object Clone() { return new CertificateList(); }

        public bool VerifySignature(Certificate issuer_cert)
        {
            // The issuer certificate's publicKeyOID must equal the outer signatureAlg OID. A
            // mismatch throws code 2302 instead of returning false.
            if (!Codec.equals(issuer_cert.publicKeyOID.getoid(), signatureAlg.getoid()))
              throw new CryptoLibException(2302, "CertificateList.VerifySignature: wrong signature algorithm");
            // tbsCertList is re-encoded from the current field values, so any field changed after
            // decoding changes what is verified.
            return issuer_cert.pkinfo.VerifyDataSign(tbsCertList.getEncoded(),signature.value, signatureAlg, null);
        }

        public void SetSignature(PrivateKeyInfo sk) {
            // Only the outer signatureAlg is set here. The inner publicKeyOID keeps whatever value
            // the caller gave it.
            signatureAlg.CreateObject(((Signer)sk.alg.getObject()).getSignerOID());
            try {
            signature.value = sk.EvalDataSign(tbsCertList.getEncoded(),signatureAlg, null);
            } catch (Exception e) {
              // Any signing failure is rethrown as code 2303 with the original message.
              // signatureAlg has already been overwritten by then.
              throw new CryptoLibException(2303, "CertificateList.SetSignature: " + e);
            }
        }

        public UACRL toUACRL() {
	        UACRL res = new UACRL();
	
            // Each extension lookup is checked for null, so a missing extension leaves the
            // matching UACRL field unset.
            AuthorityKeyIdentifierExt aki = (AuthorityKeyIdentifierExt) extensions.get(
                      AuthorityKeyIdentifierExt.getoid());
            if (aki!=null) res.keyIdentifier = Codec.toHexString(aki.id.value);
  
            CrlNumberExt cn = (CrlNumberExt) extensions.get(
                      CrlNumberExt.getoid());
            // The CRL number extension, not a certificate serial, fills the UACRL serialNumber.
            if (cn!=null) res.serialNumber = Codec.toHexString(cn.par.value);

            res.issuer = Certificate.getUASubjectInfo(issuer);
            
            res.thisUpdate = thisUpdate.value;
            // nextUpdate is optional, so this may hold an unset value.
            res.nextUpdate = nextUpdate.value;

            // Entries that decode as null leave a null slot in the array, so indices stay aligned
            // with revokedCertificates.
            res.revokedCertArray = new UARevokedCert[(int)revokedCertificates.count()];
    
            // count() is evaluated on every pass, so it matches the array length built above only
            // while revokedCertificates is unchanged.
            for (int i = 0; i < revokedCertificates.count(); i++) {
            CertListEntry p = (CertListEntry)revokedCertificates.at(i);
             if (p != null) {
                UARevokedCert c = new UARevokedCert();
                // The raw INTEGER body bytes become hex, so serial numbers of any length survive.
                c.serialNumber = Codec.toHexString(p.userCertificates.value);
                c.revocationDate = p.revocationDate.value;

                CrlReasonsExt r = (CrlReasonsExt) p.extensions.get(
                          CrlReasonsExt.getoid());
                if (r!=null)  c.crlReason = r.par.value;
                
                SubjectKeyIdentifierExt ski = (SubjectKeyIdentifierExt) p.extensions.get(
                          SubjectKeyIdentifierExt.getoid());
                if (ski!=null)  c.subjectKeyIdentifier = Codec.toHexString(ski.id.value);

                InvalidityDateExt id = (InvalidityDateExt) p.extensions.get(
                          InvalidityDateExt.getoid());
                if (id!=null)  c.invalidityDate = id.par.value;

                res.revokedCertArray[i] = c;
             }
            }
            return res;
        }
    }
}
