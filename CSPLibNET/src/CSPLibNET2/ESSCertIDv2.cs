/*
 * Builds and checks an ESS certificate identifier: a hash algorithm, the hash of a whole encoded
 * certificate, and the issuer name with serial number. The set methods fill all three from a
 * certificate but differ in where the hasher comes from and how the issuer name is stored.
 * VerifyCertificate compares these values back against a certificate. Any exception inside these
 * methods is rethrown as a CryptoLibException.
 */
using System;

namespace CSPLibNET2
{
	// ESSCertIDv2 ::= SEQUENCE {
	// 		hashAlgorithm AlgorithmIdentifier DEFAULT {algorithm id-sha256},
	// 		certHash Hash,
	// 		issuerSerial IssuerSerial OPTIONAL
	// 		}
	// Hash ::= OCTET STRING
	// IssuerSerial ::= SEQUENCE {
	// 		issuer GeneralNames,
	// 		serialNumber CertificateSerialNumber
	// 		}
	public class ESSCertIDv2: Sequence
	{
		public ObjectToken
			hashAlgorithm = new ObjectToken();
		public OctetString
			certHash = new OctetString();
		public Sequence
			issuerSerial = new Sequence();
		public GeneralNames
			issuer = new GeneralNames();
		public UaSerialNumber
			serialNumber = new UaSerialNumber();
		public ESSCertIDv2() {
			add(hashAlgorithm.NoParams());
			add(certHash);
			add(issuerSerial.add(issuer).add(serialNumber));
		}

		public override  object Clone() {
			return new ESSCertIDv2();
    }
		
		// own utilities

		public ESSCertIDv2 set(Certificate s, Hasher hasher) {
			try {
				hashAlgorithm.CreateObject(hasher.getHasherOID());
				certHash.value = hasher.EvalHash(s.EncodeByteArray());
				// Only an existing context [4] name at index 0 is overwritten with the encoded
				// issuer; if there is none, issuer stays as it was.
				GeneralName gn = (GeneralName)issuer.get(TAG_CTX_PRIMITIVE+4, 0);
				if (gn != null)
					gn.value = s.issuer.EncodeByteArray();
				serialNumber.value = s.serialNumber.value;
			}
			catch (Exception x) {
				throw new CryptoLibException("Can't set ESSCertIDv2: " + x);
			}
			return this;
		}


		public ESSCertIDv2	SetCertificateHash(Certificate s, Hasher hasher) {
			try {
				hashAlgorithm.CreateObject(hasher.getHasherOID());
				certHash.value = hasher.EvalHash(s.EncodeByteArray());
				// Unlike set, this stores the issuer through putDirectoryName, so no prior entry
				// is needed.
				issuer.putDirectoryName(s.issuer);
				serialNumber.value = s.serialNumber.value;
			}
			catch (Exception x) {
				throw new CryptoLibException("Can't set ESSCertIDv2 CertificateHash: " + x);
			}
			return this;
		}

		// For compatibility
		// Not recommended otherwise. cert must be in the right state.
    public ESSCertIDv2 SetCertificate(Certificate s)
      {
        try
          {
            // The hasher comes from the signer of the certificate's own public key algorithm.
            // Without one, the error thrown here is itself rewrapped by the catch below.
            if ((s.pkinfo.alg.hasObject()) && (Signer)s.pkinfo.alg.getObject() != null)
            {
                Hasher hasher =  ((Signer)s.pkinfo.alg.getObject()).getHasher();
                hashAlgorithm.CreateObject(hasher.getHasherOID());
                certHash.value = hasher.EvalHash(s.EncodeByteArray());
                issuer.putDirectoryName(s.issuer);
                serialNumber.value = s.serialNumber.value;
            }
            else
            {
                throw new CryptoLibException("Can't get signature algorithm from certificate");
            }


          }
        catch (Exception x)
          {
            throw new CryptoLibException("Can't set ESSCertIDv2 Certificate: " + x);
          }
        return this;
      }

	public bool VerifyCertificate(Certificate s) {
		try {
			Codec hasherObj = (Codec)hashAlgorithm.getObject();
			Hasher hasher = (Hasher)hashAlgorithm.getObject();
			Signer signer = (Signer)s.pkinfo.alg.getObject();
			// A null hasher or signer skips the checks and returns false.
			if (hasher != null && signer != null) {
				// Issuer and serial number are checked first, using CMSContent.Same with the first
				// directory name.
				if (!CMSContent.Same(issuer.getDirectoryName(0), serialNumber.value, s))
					return false;
				// When the OIDs match, either hasher's result may equal certHash; otherwise only
				// the stored algorithm's hash is accepted.
				if (equals(hashAlgorithm.getoid(), signer.getHasher().getHasherOID()))
				{
					// Compatibility mode if hasher.getHasherOID() and signer.getHasher().getHasherOID() differ (ex: DefaultHasher3411 and HasherSHA256)
					return equals(hasher.EvalHash(s.getEncoded()), certHash.value) || equals(signer.getHasher().EvalHash(s.getEncoded()), certHash.value);
				}
				else
				{
					return equals(hasher.EvalHash(s.getEncoded()), certHash.value);
				}
			}
		}
		catch (Exception x) {
			throw new CryptoLibException("Can't verify ESSCertIDv2 Certificate: " + x);
		}
        	return false;
    }
	}
}
