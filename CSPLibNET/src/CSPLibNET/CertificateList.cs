/*
 * Models a certificate revocation list as a sequence of the to-be-signed part, a signature
 * algorithm and a signature bit string. The constructor wires the fields into that structure once,
 * and signing and verification both work on the encoding of tbsCertList. toUACRL flattens the
 * decoded fields, selected extensions and revoked entries into a UACRL object.
 */
using System;
using CSPLibNET;

namespace CSPLibNET
{
     public class CertificateList:Sequence
     {


         public  Sequence tbsCertList = new  Sequence();
         public  ShortInteger version = new  ShortInteger();
         public  ObjectToken publicKeyOID = new  ObjectToken();
         public  RDNSequence	issuer	=	new RDNSequence();
         public  Time		thisUpdate	=	new Time(false);
         public 	Time		nextUpdate	=	new Time(false);
         /// <summary>
         /// Elements decode as CertListEntry instances through the factory prototype given in the
         /// constructor.
         /// </summary>
         public	Sequence	revokedCertificates	=	new Sequence();	//OPTIONAL
         public 	ObjectTokenList	extensions	=	new ObjectTokenList();	//EXPLICIT CONTEXT [0] OPTIONAL
         public  ObjectToken signatureAlg = new  ObjectToken();
         internal  BitString signature = new  BitString();


	
         public CertificateList() : base()
         {
             tbsCertList.add(version);
             // The second element of the to-be-signed part is held in publicKeyOID and written
             // without parameters, as is signatureAlg below.
             tbsCertList.add(publicKeyOID.NoParams());
             tbsCertList.add(issuer).add(thisUpdate).add(nextUpdate.optional()).
                 add(revokedCertificates.of(CertListEntry.factory).optional()).
                 add(Token.EXPLICIT(128, extensions.of(Certificate.ExtensionToken).optional()));
             add(tbsCertList);
             add(signatureAlg.NoParams());
             add(signature);
             // Version starts at 0 for newly built lists; decoding replaces it.
             version.value = 0;
         }

	
        public override object Clone() 
        {
            return new CertificateList();
        }

        /// <summary>
        /// Checks the signature over the current encoding of tbsCertList with the issuer
        /// certificate's public key and the algorithm in signatureAlg.
        /// </summary>
        public bool VerifySignature(Certificate issuer_cert)
        {
            return issuer_cert.pkinfo.VerifyDataSign(tbsCertList.getEncoded(), signature.value, signatureAlg, null);
        }

        /// <summary>
        /// Takes the algorithm OID from the key's signer object, then signs the encoding of
        /// tbsCertList at that moment, so every to-be-signed field must be filled in first; later
        /// changes leave the signature stale. Any signing failure becomes a CryptoLibException.
        /// </summary>
        public void SetSignature(Interface.PrivateKeyInfo sk)
        {
            signatureAlg.CreateObject(((Interface.Signer)sk.getAlgObject()).getSignerOID());
            try
            {
                signature.value = sk.EvalDataSign(tbsCertList.getEncoded(), signatureAlg, null);
            }
            catch (Exception exc)
            {
                throw new CryptoLibException(CryptoLibException.CryptoLibError.ERROR_SET_CRL_SIGNATURE, "CertificateList.SetSignature: " + exc.ToString());
            }
        }

         // Convert to UaCRL
         public UACRL toUACRL() {
	    UACRL uacrl = new UACRL();
 	    // Extensions that are absent leave the matching UACRL fields unset.
 	    AuthorityKeyIdentifierExt akid = (AuthorityKeyIdentifierExt)this.extensions.get(AuthorityKeyIdentifierExt.getoid());
	    if (akid != null) {
	    	// The authority key id's hex form fills both authorityKeyIdentifier and keyIdentifier.
	    	uacrl.authorityKeyIdentifier = Codec.toHexString(akid.id.value);
	    	uacrl.keyIdentifier = Codec.toHexString(akid.id.value);
            }
	    CrlNumberExt cnum = (CrlNumberExt)extensions.get(CrlNumberExt.getoid());
	    if (cnum != null) {
	    	uacrl.serialNumber = Codec.toHexString(cnum.par.value);
	   }
	    BaseCrlNumberExt baseCrl = (BaseCrlNumberExt)extensions.get(BaseCrlNumberExt.getoid());
	    if (baseCrl != null) {
	    	uacrl.baseSerialNumber = Codec.toHexString(baseCrl.par.value);
	    }
	    try {
	            FreshestCRLExt freshest = (FreshestCRLExt)extensions.get(Codec.ExtOID(Extension.FRESHESTCRLEXT));
	            if (freshest != null) {
		    	// Multiple names are joined into one string with ";" between them.
		    	uacrl.freshestCrl = freshest.getFullNames(";");
	    	    }
	    } catch (EDecode de) {
	    	throw new CryptoLibException(CryptoLibException.CryptoLibError.ERROR_CERT_LIST_DECODE, "Certificate. Error decode FreshestCRLExt: "+de);
	    }
	    try {
 	    	    // Decode errors in any of these extensions are rethrown as CryptoLibException with
 	    	    // ERROR_CERT_LIST_DECODE.
 	    	    CRLDistributionPointsExt crlDist = (CRLDistributionPointsExt)extensions.get(Codec.ExtOID(Extension.CRLDISTRIBUTIONPOINTSEXT));
	    	    if (crlDist != null) {
	    	    	uacrl.crlDistributionPoints = crlDist.getFullNames(";");
	    	    }
	    } catch (EDecode de) {
	    	throw new CryptoLibException(CryptoLibException.CryptoLibError.ERROR_CERT_LIST_DECODE, "Certificate. Error decode CRLDistributionPointsExt: "+de);
	    }
	    try {
 	    	   InfoAccessExt info = (InfoAccessExt)extensions.get(GeneralName.ID_PE_AUTHORITY_INFORMATION_ACCESS);
	    	   if (info != null) {
               // Only the first CA-issuers entry is read, and it is kept only when it is a URI.
               GeneralName name = info.get(GeneralName.ID_CA_ISSUERS, 0);
		    	if (name.gettype() == GeneralName.TypeIdUniformResourceIdentifier) {
		    		uacrl.issuerCertLocation = name.getString();
		    	}
	           }
	    } catch (EDecode de) {
	    	throw new CryptoLibException(CryptoLibException.CryptoLibError.ERROR_CERT_LIST_DECODE, "Certificate. Error decode AuthorityInfoAccess: "+de);
	    }

            uacrl.issuer = this.issuer.getvalue(Codec.NameOID(NameAttribute.commonName));
            uacrl.thisUpdate = this.thisUpdate.getTime();
            uacrl.nextUpdate = this.nextUpdate.getTime();
	    // The array has one slot per revoked entry; a slot stays null when its entry is null.
	    uacrl.revokedCertArray = new UARevokedCert[this.revokedCertificates.count()];
    	    for (int i = 0; i < this.revokedCertificates.count(); i++) {
       		CertListEntry entr = (CertListEntry)(this.revokedCertificates.at(i));
		    if (entr != null) {
			UARevokedCert revCert = new UARevokedCert();
			// convert some CertListEntry to UARevokedCert
			revCert.serialNumber = Codec.toHexString(entr.userCertificates.value);
			revCert.revocationDate = entr.revocationDate.getTime();
		    	// Reason code, subject key id and invalidity date are each copied only if that
		    	// extension exists on the entry.
		    	CrlReasonsExt crlReason = (CrlReasonsExt)entr.extensions.get(CrlReasonsExt.getoid());
	    	    	if (crlReason != null) {
	            		 revCert.crlReason = crlReason.par.value;
	    	      	}
    	        	SubjectKeyIdentifierExt subjKeyID = (SubjectKeyIdentifierExt)entr.extensions.get(SubjectKeyIdentifierExt.getoid());
	        	if (subjKeyID != null) {
                                revCert.subjectKeyIdentifier = Codec.toHexString(subjKeyID.id.value);
	    		}
            		InvalidityDateExt invDate = (InvalidityDateExt)entr.extensions.get(InvalidityDateExt.getoid());
	            	if (invDate != null) {
	                    revCert.invalidityDate = invDate.par.getTime();
		    }
			uacrl.revokedCertArray[i] = revCert;
     		    }
      	    }

	    return uacrl;
          }

	public static CertificateList factory = new CertificateList();
     }
}
