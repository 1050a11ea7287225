/*
 * Models SubjectPublicKeyInfo as a sequence of an algorithm token and a BIT STRING holding the raw
 * key bytes, and uses it to verify signatures, hash data, wrap keys and derive key identifiers.
 * Most operations resolve the object held by alg, cast it to the role they need (Signer, Hasher,
 * Cypher or AsymmetricKeyGenerator) and pass getBytes() as the key. The algorithm must therefore
 * be set or decoded before they are called. Failures surface as CryptoLibException with a numeric
 * code, usually carrying the original exception text. The key-generation methods write the new
 * public key back into this object.
 */
using System;

namespace CSPLibNET2
{
    /*
    From RFC 5280
    SubjectPublicKeyInfo  ::=  SEQUENCE  {
         algorithm            AlgorithmIdentifier,
         subjectPublicKey     BIT STRING  }
    */

    /// <summary>
    /// subjectPublicKeyInfo parser
    /// </summary>
    public class PublicKeyInfo : Sequence, Interface.ByteStorage
    {
        /// <summary>
        /// pk algorithm
        /// </summary>
        public ObjectToken alg = new ObjectToken();

        /// <summary>
        /// pk value
        /// </summary>
        internal BitString publicKey = new BitString();


        /// <summary>
        /// Returns the BIT STRING's value, which every algorithm call below receives as the key.
        /// </summary>
        public virtual byte[] getBytes()
        {
            return publicKey.value;
        }

        public virtual void setBytes(byte[] value)
        {
            publicKey.value = value;
        }

        public PublicKeyInfo()
        { add(alg).add(publicKey); }

        /// <summary>
        /// Clone returns a new empty instance; neither the algorithm nor the key bytes are carried
        /// over.
        /// </summary>
        public override Object Clone()
        {
            return new PublicKeyInfo();
        }

        // GetAlgParams returns setings of encryptin algirithm
        public Codec getAlgParams()
        {
            return alg.getObject();
        }

        // getSigner  -  get Signer from subjectPublicKeyInfo
        public virtual Interface.Signer getSigner()
        {
            return (Interface.Signer)alg.getObjectAnyway();
        }

        /// <summary>
        /// With no instantiated algorithm object, the OID is read straight from the token;
        /// otherwise the Signer reports its own OID.
        /// </summary>
        public string getSignerOID()
        {
            if (!alg.hasObject())
            {
                return alg.getoid();
            }
            return ((Interface.Signer)alg.getObjectAnyway()).getSignerOID();
        }

        // getHasher - get hasher from subjectPublicKeyInfo
        public virtual Interface.Hasher getHasher()
        {
            return ((Interface.Signer)alg.getObjectAnyway()).getHasher();
        }

        /// <summary>
        /// Verify message signature
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="sign">signature</param>
        /// <param name="signerAlg">signer algorithm </param>
        /// <param name="hasherAlg">hasher algorithm</param>
        /// <returns>validation result</returns>
        public virtual bool VerifyDataSign(byte[] message, byte[] sign, ObjectToken signerAlg, ObjectToken hasherAlg)
        {
            // Works on a new ObjectToken built from signerAlg and forces its algorithm object to
            // be created; verification goes on only when that object is a Signer, else error 2026.
            ObjectToken signeralg_ = new ObjectToken(signerAlg);
            signeralg_.getObjectAnyway();
            if (signeralg_.getObject() is Interface.Signer)
            {
                Interface.Signer signer_ = (Interface.Signer)signeralg_.getObject();
                // The signer must accept the parameters decoded from this key's algorithm, so a
                // signature algorithm that does not fit the key is rejected with 2022 before any
                // arithmetic.
                if (!signer_.ValidateParameters(this.alg.getObject()))
                {
                    throw new CryptoLibException(2022,
                                 "PublickeyInfo::VerifyDataSign. Unacceptable signer parameters");
                }
                // An explicit hasherAlg must resolve to a Hasher that also accepts the key
                // parameters, otherwise 2025 or 2022; when it is null the signer's own hasher is
                // used instead.
                if (hasherAlg != null)
                {
                    ObjectToken hasheralg_ = new ObjectToken(hasherAlg);
                    hasheralg_.getObjectAnyway();
                    if (hasheralg_.getObject() is Interface.Hasher)
                    {
                        Interface.Hasher hasher_ = (Interface.Hasher)hasheralg_.getObject();
                        if (!hasher_.ValidateParameters(this.alg.getObject()))
                        {
                            throw new CryptoLibException(2022,
                                     "PublickeyInfo::VerifyDataSign. Unacceptable hasher parameters");
                        }
                        return signer_.VerifyDataSign(message, hasher_, sign, getBytes());

                    }
                    throw new CryptoLibException(2025,
                                 "PublickeyInfo::VerifyDataSign. No hasher available");


                }
                return signer_.VerifyDataSign(message, signer_.getHasher(), sign, getBytes());
            }
            throw new CryptoLibException(2026,
                         "PublickeyInfo::VerifyDataSign. No verifier available");
        }

        // encrypt key by public key
        public virtual byte[] EncryptKey(byte[] key)
        {
            // The as-cast turns an algorithm that cannot encrypt into error 2029 instead of a cast
            // exception.
            Interface.Cypher pki_ = this.alg.getObjectAnyway() as Interface.Cypher;
            if (pki_ != null)
            {
                return pki_.Encrypt(key, this.getBytes());
            }
            throw new CryptoLibException(2029,
                                     "PublicKeyInfo::EncryptKey. No Cypher available");
        }


        // Eval data hash 
        public virtual byte[] EvalDataHash(byte[] message)
        {
            // Reads alg.getObject() without forcing creation; a null result or a non-Signer object
            // fails inside the try and becomes error 2025.
            try
            {
                return ((Interface.Signer)alg.getObject()).getHasher().EvalHash(message);
            }
            catch (Exception ex)
            {
                throw new CryptoLibException(2025,
                                        "no hasher available: " + ex);
            }
        }

        // VerifyHashSign
        public virtual bool VerifyHashSign(byte[] hash, byte[] sign)
        {
            try
            {
                return ((Interface.Signer)alg.getObject()).VerifySign(hash, sign, this.getBytes());
            }
            catch (Exception ex)
            {
                throw new CryptoLibException(2043,
                                         "VerifyHashSign: " + ex);
            }

        }

        // VerifyKeyPair
        public virtual bool VerifyKeyPair(byte[] privateKey)
        {
            // Delegates the pairing check to the Signer with this object's public key; any
            // exception, including a non-Signer algorithm, is reported as 2006.
            try
            {
                return ((Interface.Signer)alg.getObject()).VerifyKeyPair(privateKey, this.getBytes());
            }
            catch (Exception e)
            {
                throw new CryptoLibException(2006,
                                        "VerifyKeyPair:" + e);
            }
        }

        public virtual PrivateKeyInfo GenerateNewKey(byte[] enthropy)
        {
            try
            {
                // The algorithm object must be an AsymmetricKeyGenerator; the caller's entropy is
                // passed to it unchanged.
                Interface.KeyPair keypair_ = ((Interface.AsymmetricKeyGenerator)alg.getObject()).GenerateKeyPair(enthropy);

                // The new public key replaces this object's key bytes before the private key info
                // is built, so the returned PrivateKeyInfo is paired with this updated instance.
                this.setBytes(keypair_.publicKey);
                // A null key is rejected, but the 2026 raised here is caught below and reported as
                // 2047 like every other failure.
                if (publicKey.value == null)
                {
                    throw new CryptoLibException(2026, "wrong publickey format.");
                }
                return new PrivateKeyInfo(keypair_.privateKey, this);
            }
            catch (Exception ex)
            {
                throw new CryptoLibException(2047,
                                              "GenerateNewKey: " + ex);
            }
        }

        /// <summary>
        /// Hashes the encoded BIT STRING body of the key. RSA keys always use SHA-1. Keys whose
        /// signer hasher OID equals the Gost34311Hasher OID use Dstu7564Hash256 only when ver is 1.
        /// Every other case, including ver 0 for those keys, falls back to EvalDataHash and so to
        /// the signer's hasher.
        /// </summary>
        public byte[] getKeyId(int ver = 0)
        {
            try
            {
                bytesink bs = new bytesink();
                publicKey.EncodeBody(bs);

                Interface.Signer encryptor_ = alg.getObjectAnyway() as Interface.Signer;
                if (encryptor_ != null && Codec.Equals(encryptor_.getSignerOID(), RSASigner.getoid()))
                {
                    return new BaseHasher(MessageDigest.DigestType.SHA1).EvalHash(bs.getBytes());
                }
                if (Codec.Equals(alg.getSignerHasherOID(), Gost34311Hasher.getoid()))
                {
                    if (ver == 1)
                    {
                        return new Dstu7564Hash256().EvalHash(bs.getBytes());
                    }
                }

                return this.EvalDataHash(bs.getBytes());
            }
            catch (Exception ex)
            {
                throw new CryptoLibException(2000,
                                             "PublicKeyInfo.getKeyId: " + ex);
            }
        }

        /// <summary>
        /// The algorithm is decoded first, and a decode error becomes 2006 before the key bytes are
        /// touched. A null newPublicKey is stored as an empty array rather than null.
        /// </summary>
        public void Import(byte[] encodedAlg, byte[] newPublicKey)
        {
            try
            {
                this.alg.DecodeByteArray(encodedAlg);

            }
            catch (EDecode ede)
            {
                throw new CryptoLibException(2006,
                                             "PublicKeyInfo::Import error " + ede);
            }
            if (newPublicKey != null)
            {
                this.setBytes(newPublicKey);
            }
            else
            {
                this.publicKey.value = new byte[0];
            }
        }

        /**
        * Generates new Keypair for encryption object in alg
        */
        public void GenerateNewKeys(Interface.PrivateKeyInfo prvKI, int keysize)
        {
            // The generator is seeded with fresh random bytes, so every call gives a new key pair.
            if (alg.hasObject() && alg.getObject() is Interface.AsymmetricKeyGenerator)
            {
                Interface.KeyPair keyPair = ((Interface.AsymmetricKeyGenerator)alg.getObject()).GenerateKeyPair(new Dstu4145Rng().NextBytes(32));
                // The public half is stored here before prvKI.set receives this object, so the
                // private key info refers to the updated public key.
                setBytes(keyPair.publicKey);

                if (alg.hasObject() && alg.getObject() is Interface.Signer)
                {
                    if (Utils.Equals(((Interface.Signer)alg.getObject()).getSignerOID(), RSASigner.getoid()))
                    {
                        // For an RSA signer, the token's OID is saved and replaced with the plain
                        // RSA OID while prvKI.set runs, then restored. The private key info is
                        // thus built under the base RSA algorithm, and this object keeps its
                        // former OID afterwards.
                        string oid = alg.getSignerOID();
                        alg.CreateObject(RSASigner.getoid());
                        prvKI.set(keyPair.privateKey, this);
                        alg.CreateObject(oid);
                    }
                    else
                    {
                        prvKI.set(keyPair.privateKey, this);
                    }
                }
            }
            else
            {
                throw new CryptoLibException(2026,
                            "PublicKeyInfo::GenerateNewKeys. No key generator available");
            }
        }


        public static PublicKeyInfo factory = new PublicKeyInfo();
    }
}
