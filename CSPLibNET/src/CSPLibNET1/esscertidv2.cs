/*
 * Builds an ESSCertIDv2 that names a certificate by hash, issuer and serial number. Both setters
 * fill the same fields and wrap any failure in CryptoLibException.
 */
using System;

namespace CSPLibNET2
{
    public class ESSCertIDv2 : Sequence
    {
/*
        ESSCertIDv2 ::=  SEQUENCE {
           hashAlgorithm           AlgorithmIdentifier
                                      DEFAULT {algorithm id-sha256},
           certHash                 Hash,
           issuerSerial             IssuerSerial OPTIONAL
        }

         Hash ::= OCTET STRING

         IssuerSerial ::= SEQUENCE {
           issuer                   GeneralNames,
           serialNumber             CertificateSerialNumber
         }
*/
        public ObjectToken  hashAlgorithm = new ObjectToken();
        public OctetString  certHash = new OctetString();
        public Sequence     issuerSerial = new Sequence();
        public GeneralNames issuer = new GeneralNames();
        public LongInteger  serialNumber = new LongInteger();

        public ESSCertIDv2()
        {
            add(hashAlgorithm);
            add(certHash);
            // issuerSerial is nested inside the outer sequence, with issuer and serialNumber as
            // its two members.
            add(issuerSerial.add(issuer).add(serialNumber));
        }
        public override Object Clone() { return new ESSCertIDv2(); }

        /// <summary>
        /// Hashes the certificate's own encoding with the given hasher. The issuer is written only
        /// into an existing GeneralName with tag 132 at index 0, so without one it stays empty.
        /// </summary>
        public ESSCertIDv2 set(Certificate s, Hasher hasher)
        {
            try {
            hashAlgorithm.CreateObject(hasher.getHasherOID());
            certHash.value = hasher.EvalHash(s.EncodeByteArray());
            GeneralName gn = (GeneralName)issuer.get(132, 0);
            if (gn!=null) gn.value = s.issuer.EncodeByteArray();
            serialNumber.value = s.serialNumber.value;
            }
			catch (Exception e) { throw new CryptoLibException("Can't set ESSCertIDv2: " + e); }
            return this;
        }

        /// <summary>
        /// Hash (with the certificate key's hasher) over encodedCertificate when given, else over
        /// the certificate's encoding; issuer as a directoryName.
        /// </summary>
        public ESSCertIDv2 SetCertificate(Certificate s, byte[] encodedCertificate)
        {
            try {
            // The hasher comes from the certificate's own key info rather than from the caller.
            Hasher hasher = s.pkinfo.getHasher();
            hashAlgorithm.CreateObject(hasher.getHasherOID());
            // Given bytes are hashed exactly as supplied, so the hash does not depend on this
            // object's re-encoding.
            certHash.value = hasher.EvalHash(encodedCertificate != null ? encodedCertificate : s.EncodeByteArray());
            issuer.putDirectoryName(s.issuer);
            serialNumber.value = s.serialNumber.value;
            }
			catch (Exception e) { throw new CryptoLibException("Can't set ESSCertIDv2 Certificate: " + e); }
            return this;
        }

    }
    }
