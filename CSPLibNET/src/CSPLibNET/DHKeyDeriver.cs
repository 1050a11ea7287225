

/*
 * Derives a key-encryption key from an elliptic-curve Diffie-Hellman shared secret. Curve
 * parameters come from setDstuParams or setEcdsaParams, the wrapping OID from SetWrapperOid, and
 * the peer key and ukm from SetParameters. DeriveKey calls EvalKEK, which computes the shared
 * secret and stretches it by hashing it with a counter and an encoded context. A single cloned
 * hasher is reused and re-initialised for every block.
 */
namespace CSPLibNET2
{
    internal class DHKeyDeriver : Null, KeyDeriviationFunction
    {
        internal bool m_useCofactor;
        internal Hasher m_hasher;
        internal Codec m_params;
        internal string m_wrapperOid;
        internal byte[] m_ukm;
        internal byte[] m_publicKey;

        public DHKeyDeriver(bool useCofactor, Hasher hasher)
        {
            m_useCofactor = useCofactor;
            m_hasher = CloneHasher(hasher);
        }
        /// <summary>
        /// Only a hasher that is also a Codec can be cloned; any other hasher makes the constructor
        /// throw.
        /// </summary>
        private static Hasher CloneHasher(Hasher hasher)
        {
            Codec c = hasher as Codec;
            if (c != null)
                return (Hasher)c.Clone();
            throw new CryptoLibException("DHKeyDeriver: hasher is not cloneable.");
        }

        public byte[] DeriveKey(byte[] key, int derivedKeyLen)
        {
            // A requested length of zero or less falls back to 32 bytes.
            int keylen = derivedKeyLen > 0 ? derivedKeyLen : 32;
            return EvalKEK(m_publicKey, key, m_ukm, keylen);
        }

        public byte[] EvalSharedSecret(byte[] publicKey, byte[] privateKey)
        {
            Codec p = getParams();
            if (p == null)
                throw new CryptoLibException("DHKeyDeriver.EvalSharedSecret: curve params not loaded.");

            if (p is Dstu4145Signer)
            {
                // The reverse flag is set only for a Gost34311Hasher, and the returned bytes are
                // reversed before they are used.
                int cofactor = m_useCofactor ? 0 : 1;
                bool reverse = m_hasher is Gost34311Hasher;
                byte[] shared = ((Dstu4145Signer)m_params).EvalSharedSecret(publicKey, privateKey, cofactor, reverse);
                Codec.reverseArray(shared);
                return shared;
            }
            if (p is EcdsaSigner)
            {
                int cofactor = m_useCofactor ? 0 : 1;
                return ((EcdsaSigner)m_params).EvalSharedSecret(publicKey, privateKey, cofactor);
            }
            throw new CryptoLibException("DHKeyDeriver.EvalSharedSecret: algorithm not supported for ECDH.");
        }

        public byte[] EvalKEK(byte[] publicKey, byte[] privateKey, byte[] ukm, int kekSize)
        {
            byte[] sharedSecret = EvalSharedSecret(publicKey, privateKey);

            // The context holds the wrapper OID with a NULL parameter, the ukm under tag 128 when
            // it is non-empty, and the output size in bits under tag 130; for example, 32 bytes
            // gives 256.
            int keyBits = kekSize * 8;
            byte[] sizeOfOutput = new byte[4];
            Utils.bytearraysetDwordLe(sizeOfOutput, 0, keyBits);
            Sequence contextData = new Sequence();
            Sequence algorithmIdentifier = new Sequence();
            algorithmIdentifier.add(new ObjectIdentifier(m_wrapperOid));
            algorithmIdentifier.add(new Null());
            contextData.add(algorithmIdentifier);
            if (ukm != null && ukm.Length > 0)
                contextData.add(new Explicit(128, new OctetString(ukm)));
            contextData.add(new Explicit(130, new OctetString(sizeOfOutput)));

            byte[] kek = new byte[kekSize];
            int filled = 0;
            int counter = 1;

            Hasher h = m_hasher;
            // With DSTU parameters, the GOST hasher receives the DKE from those parameters before
            // hashing.
            if (h is Gost34311Hasher && m_params is Dstu4145Signer)
                ((Gost34311Hasher)h).setDKE(((Dstu4145Signer)m_params).getDKE());

            byte[] contextBytes = contextData.getEncoded();
            byte[] counterBuf = new byte[4];
            // Each block hashes sharedSecret, a four-byte counter starting at 1, and the context;
            // only the last counter byte is written. Blocks are concatenated and the last one is
            // cut short: with 32-byte hashes and kekSize 40, there are two blocks, the second
            // trimmed to 8 bytes.
            while (filled < kekSize)
            {
                counterBuf[3] = (byte)counter;
                h.InitHash();
                h.UpdateHash(sharedSecret);
                h.UpdateHash(counterBuf);
                h.UpdateHash(contextBytes);
                byte[] chunk = h.FinalHash();
                int n = filled + chunk.Length > kekSize ? kekSize - filled : chunk.Length;
                Utils.bytearraycopy(chunk, 0, kek, filled, n);
                filled += n;
                counter++;
            }
            return kek;
        }

        public void SetParameters(byte[] publicKey, byte[] ukm)
        {
            m_publicKey = publicKey;
            m_ukm = ukm;
        }

        public void SetWrapperOid(string oid) { m_wrapperOid = oid; }
        public Hasher getHasher() { return m_hasher; }
        public bool useCofactor() { return m_useCofactor; }
        public Codec getParams() { return m_params; }
        public void setDstuParams(Dstu4145Signer @params)
        {
            // Stores a new instance filled by CopyFrom rather than keeping the caller's object.
            m_params = new Dstu4145Signer(@params.hashType, @params.dstuformat);
            m_params.CopyFrom(@params);
        }
        public void setEcdsaParams(EcdsaSigner @params)
        {
            m_params = new EcdsaSigner();
            m_params.CopyFrom(@params);
        }
    }
}
