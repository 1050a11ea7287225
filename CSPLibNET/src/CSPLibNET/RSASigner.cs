using System;
using Helpers=CSPLibNET2;

namespace CSPLibNET2
{
    /// <summary>
    /// RSA encryption implementation
    /// </summary>

    public class RSASigner : Null, Interface.Signer, Interface.AsymmetricKeyGenerator, Interface.Cypher
    {
        /// <summary>
        /// Object identifier of an algorithm defined in RFC 3370,3447 section 2.3
        /// </summary>
        public const string RSAOID = "1.2.840.113549.1.1.1";

        /// <summary>
        /// Object identifier of an algorithm defined in RFC 3370, 3447 section A.2.4
        /// 	md2WithRSAEncryption	md2	RSAPublicKey
        /// </summary>
        public const string MD2RSAOID = "1.2.840.113549.1.1.2";
        /// <summary>
        /// Object identifier of an algorithm defined in RFC 3370, 3447 section A.2.4
        /// </summary>
        public const string MD4RSAOID = "1.2.840.113549.1.1.3";
        /// <summary>
        /// Object identifier of an algorithm RFC 3370, 3447
        /// </summary>
        public const string MD5RSAOID = "1.2.840.113549.1.1.4";
        /// <summary>
        /// 	sha1WithRSAEncryption	sha-1	RSA-OAEP-Params
        /// </summary>
        public const string SHA1RSAOID = "1.2.840.113549.1.1.5";
        /// <summary>
        /// Object identifier of an algorithm defined in RFC 3370,3447 section 2.3
        /// </summary>
        public const string SHA256RSAOID = "1.2.840.113549.1.1.11";
        /// <summary>
        /// Object identifier of an algorithm defined in RFC 3370,3447 section 2.3
        /// </summary>
        public const string SHA384RSAOID = "1.2.840.113549.1.1.12";
        /// <summary>
        /// Object identifier of an algorithm defined in RFC 3370,3447 section 2.3
        /// </summary>
        public const string SHA512RSAOID = "1.2.840.113549.1.1.13";
        /// <summary>
        /// Common prefix of the RSA OIDs above. isRsa uses it as a plain string prefix test.
        /// </summary>
        public const String RSAOID_BASE = "1.2.840.113549.1.1.";
        public Hasher hasher;

        public static bool isRsa(string oid)
        {
            return Helpers.Codec.StartsWith(oid, RSAOID_BASE);
        }

        /*
          * Constructor
          */
        public RSASigner()
        {
            // The default constructor uses SHA-1 as the hasher.
            hasher = new BaseHasher(MessageDigest.DigestType.SHA1);
            optional();
        }

        public RSASigner(Interface.Hasher newhasher)
        {
            hasher = newhasher;
            optional();
        }

        /**
         * Clone method
         * @return new object
         */
        public override Object Clone()
        {
            // The clone gets its own copy of the hasher. When the hasher is not a Codec, Clone
            // throws.
            return new RSASigner(CloneHasher(hasher));
        }

        static Hasher CloneHasher(Hasher source)
        {
            if (source is Helpers.Codec)
                return (Hasher)((Helpers.Codec)source).Clone();
            else
            {
                throw new CryptoLibException("RSASigner: hasher is not cloneable.");
            }

        }

        /// <summary>
        /// Validate encryption parameters
        /// </summary>
        /// <param name="params"> Codec parameters of algorithm</param>
        /// <returns></returns>
        public virtual bool ValidateParameters(Helpers.Codec @params)
        {
            // Only an RSASigner parameter object counts as valid.
            return @params is RSASigner;
        }

        public virtual void DropParameters() { }

        /// <summary>
        /// Retreive algorithm object identifier (oid)
        /// </summary>
        /// <returns></returns>
        public static string getoid()
        {
            return RSAOID;
        }

        public virtual string getSignerOID()
        {
            return getoid();
        }

        public virtual string getPKOID()
        {
            return getoid();
        }

        public virtual string getCypherOID()
        {
            return getoid();
        }


        /// <summary>
        /// Always returns 0. No key length is derived here.
        /// </summary>
        public virtual int GetKeyLength()
        {
            return 0;
        }

        public virtual Interface.Hasher getHasher()
        {
            return this.hasher;
        }

        private static readonly System.Security.Cryptography.RandomNumberGenerator padRng =
            System.Security.Cryptography.RandomNumberGenerator.Create();

        // MEssage encryption according to PKCS#1 specification
        internal static byte[] EM_PKCS1(byte[] m, int emlen, byte header)
        {
            byte[] tmpbuf = new byte[emlen];
            int j = 0;
            tmpbuf[j++] = header;
            byte[] pad = new byte[1];
            for (; j < emlen - m.Length - 1; j++)
            {
                if (header == 0x02)
                {
                    do { padRng.GetBytes(pad); } while (pad[0] == 0);
                    tmpbuf[j] = pad[0];
                }
                else
                    tmpbuf[j] = (byte)0xFF;
            }
            tmpbuf[j++] = 0x00;
            for (int i = 0; i < m.Length; i++)
            {
                tmpbuf[j] = m[i];
                j++;
            }
            return tmpbuf;

        }

        // hash encryption accordin to EMSA_PKCS1
        public static byte[] EMSA_PKCS1(byte[] m, int emlen, ObjectToken hasher)
        {
            Sequence seq = new Sequence();
            OctetString om = new OctetString();
            seq.add(hasher).add(om);
            om.value = m;
            byte[] seqval = seq.getEncoded();

            byte[] tmpbuf = new byte[emlen];
            int j = 0;
            tmpbuf[j++] = 0x01;
            for (int i = 0; i < emlen - seqval.Length - 2; i++)
                tmpbuf[j++] = (byte)0xFF;
            tmpbuf[j++] = 0x00;
            System.Array.Copy(seqval, 0, tmpbuf, j, seqval.Length);
            return tmpbuf;
        }

        public static byte[] EMSA_PKCS1(byte[] m, int emlen) { return EM_PKCS1(m, emlen, 0x01); }
        public static byte[] EME_PKCS1(byte[] m, int emlen) { return EM_PKCS1(m, emlen, 0x02); }

        /// <summary>
        /// Eval message sign. Notes: input message must be a hash value
        /// </summary>
        /// <param name="hash">hash value of message</param>
        /// <param name="privateKey">binary private key</param>
        /// <returns>encrypted hash value</returns>
        public virtual byte[] EvalSign(byte[] hash, byte[] privateKey)
        {
            try
            {
                PrivateKey key = new PrivateKey();
                key.DecodeByteArray(privateKey);
                // The signing algorithm in the DigestInfo comes from this signer's hasher. The
                // hash argument must match that hasher.
                int emlen = round16(key.n.value.Length);
                ObjectToken tmp = new ObjectToken();
                tmp.CreateObject(this.getHasher().getHasherOID());
                // EMSA_PKCS1 is called with emlen - 1. Byte order is reversed before and after
                // RSA.Function, so that function works on reversed big-endian numbers.
                return Helpers.Codec.reverse(RSA.Function(Helpers.Codec.reverse(EMSA_PKCS1(hash, emlen - 1, tmp)),
                    key.d.value, key.n.value));
            }
            catch (System.Exception ex)
            {
                throw new CryptoLibException(2042,
                    "RSASigner.EvalSign: " + ex);
            }
        }

        /// <summary>
        /// Verify message sign. Message must be a hash value
        /// </summary>
        /// <param name="hash">hashed signed message</param>
        /// <param name="sign">rsa sign, 16 byte`s aligned</param>
        /// <param name="publicKey">62B00201003.....</param>
        /// <returns>result of sign verification</returns>
        public virtual bool VerifySign(byte[] hash, byte[] sign, byte[] publicKey)
        {
            try
            {
                RSASigner.PublicKey key = new PublicKey();
                key.DecodeByteArray(publicKey);
                // For example, a 256-byte modulus gives round16(256) = 256, so the padding block
                // is 255 bytes.
                int emlen = round16(key.n.value.Length);
                byte[] decrypted = Helpers.Codec.reverse(RSA.Function(Helpers.Codec.reverse(sign), key.e.value, key.n.value));
                ObjectToken tmp = new ObjectToken();
                tmp.CreateObject(this.getHasher().getHasherOID());                byte[] hashed = EMSA_PKCS1(hash, emlen - 1, tmp);
                
                // Only the first emlen - 1 bytes of the recovered block are compared with the
                // expected padded DigestInfo.
                return Utils.Equals(decrypted, 0, hashed, 0, emlen - 1);
            }
            catch (System.Exception e)
            {
                throw new CryptoLibException(2043,
                    "RSASigner.VerifySign: " + e);
            }
        }

        /// <summary>
        /// Eval message sign. Notes: input message must be a hash value
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="exthasher">hasher for evaluating <code>message</code></param>
        /// <param name="privateKey">binary private key</param>
        /// <returns>encrypted hash value</returns>
        public virtual byte[] EvalDataSign(byte[] message, Interface.Hasher exthasher, byte[] privateKey)
        {
            try
            {
                // The message is hashed with exthasher, and the DigestInfo OID comes from the
                // same hasher.
                byte[] hash = exthasher.EvalHash(message);

                PrivateKey key = new PrivateKey();
                key.DecodeByteArray(privateKey);
                int emlen = round16(key.n.value.Length);
                ObjectToken tmp = new ObjectToken();
                tmp.CreateObject(exthasher.getHasherOID());
                return Helpers.Codec.reverse(RSA.Function(Helpers.Codec.reverse(EMSA_PKCS1(hash, emlen - 1, tmp)),
                    key.d.value, key.n.value));
            }
            catch (System.Exception ex)
            {
                throw new CryptoLibException(2042,
                    "RSASigner.EvalSign: " + ex);
            }
        }

        /// <summary>
        /// Verify message sign. Message must be a hash value
        /// </summary>
        /// <param name="message">signed message</param>
        /// <param name="exthasher">hasher for evaluating <code>message</code></param>
        /// <param name="sign">rsa sign, 16 byte`s aligned</param>
        /// <param name="publicKey">61B00201003.....</param>
        /// <returns>result of sign verification</returns>
        public virtual bool VerifyDataSign(byte[] message, Interface.Hasher exthasher, byte[] sign, byte[] publicKey)
        {
            try
            {
                // As in signing, exthasher hashes the message and the DigestInfo OID comes from
                // exthasher as well.
                byte[] hash = exthasher.EvalHash(message);

                PublicKey key = new PublicKey();
                key.DecodeByteArray(publicKey);
                int emlen = round16(key.n.value.Length);
                byte[] decrypted = Helpers.Codec.reverse(RSA.Function(Helpers.Codec.reverse(sign), key.e.value, key.n.value));
                ObjectToken tmp = new ObjectToken();
                tmp.CreateObject(exthasher.getHasherOID());
                byte[] hashed = EMSA_PKCS1(hash, emlen - 1, tmp);
                return Utils.Equals(decrypted, 0, hashed, 0, emlen - 1);
            }
            catch (System.Exception e)
            {
                throw new CryptoLibException(2043,
                    "RSASigner.VerifySign: " + e);
            }
        }

        /// <summary>
        /// Verify Key Pair
        /// </summary>
        /// <param name="privateKey"></param>
        /// <param name="publicKey"></param>
        /// <returns></returns>
        public virtual bool VerifyKeyPair(byte[] privateKey, byte[] publicKey)
        {
            // Always returns true. No check on the keys is made.
            return true;
        }

        public virtual KeyPair GenerateKeyPair(byte[] enthropy)
        {
            throw new CryptoLibException(2047,
                "RSASigner.GenerateKeyPair: not implemented!");
        }

        /* 
        * Encrypt data according to [PKCS#1]
        *  EM = EME-PKCS1-v1_5 ( M, Len(N))
        *  C = EM**e modn    where N = p*q
        */
        public virtual byte[] Encrypt(byte[] data, byte[] key)
        {
            try
            {
                PublicKey pub = new PublicKey();
                pub.DecodeByteArray(key);
                int emlen = round16(pub.n.value.Length);
                // The block has type 0x02 padding and emlen - 1 bytes. data must leave room for at
                // least the header and the zero separator.
                return Helpers.Codec.reverse(RSA.Function(Helpers.Codec.reverse(EME_PKCS1(data, emlen - 1)), pub.e.value, pub.n.value));
            }
            catch (System.Exception ex)
            {
                throw new CryptoLibException(2023,
                                "RSASigner.Encrypt: " + ex);
            }
        }

        /* 
        * Decrypt data according to [PKCS#1]
        *  EM = C**d modn  where   n = p*q
        *  M= EME**-1(EM)
        */
        public virtual byte[] Decrypt(byte[] data, byte[] key)
        {
            try
            {
                PrivateKey pk = new PrivateKey();
                pk.DecodeByteArray(key);
                byte[] tmpbuf = RSA.Function(Helpers.Codec.reverse(data), pk.d.value, pk.n.value);
                // normally length of the tmpbuf must be round16(pk.n.value.Length).
                int n = round16(pk.n.value.Length);
                // normalize to number length
                tmpbuf = Helpers.Codec.reverse(tmpbuf);
                // Right-pads with zeros up to the rounded length. Zeros are added only at the end,
                // after the byte reversal.
                if (tmpbuf.Length < n)
                {
                    byte[] normbuf = new byte[n];
                    System.Array.Copy(tmpbuf, 0, normbuf, 0, tmpbuf.Length);
                    tmpbuf = normbuf;
                }

                // once more, separate header
                int j = 0;


                // Searches for the first 0x00 separator. When none is found, decryption fails with
                // 2044.
                for (; j < tmpbuf.Length && tmpbuf[j] != 0x00; j++) ;
                if (j >= tmpbuf.Length)
                {
                    throw new CryptoLibException(2044,
                                                            "RSASigner.Decrypt Error.");
                }
                // Copies from the byte after the separator, leaving out the last byte of the
                // buffer as well.
                return Helpers.Codec.subarray(tmpbuf, j + 1, tmpbuf.Length - j - 2);
            }
            catch (System.Exception ex)
            {
                throw new CryptoLibException(2044,"RSASigner.Decrypt: " + ex);
            }
        }


        // round to 16
        internal int round16(int n)
        {
            // Rounds to the nearest multiple of 16, not always upward. For example, 256 and 257
            // give 256, 248 gives 256, and 247 gives 240.
            return (n + 8) & (~15);
        }

        /// <summary>
        /// RSA public key as a SEQUENCE of the modulus n followed by the exponent e.
        /// </summary>
        public class PublicKey : Sequence
        {
            public LongInteger n = new LongInteger();
            public LongInteger e = new LongInteger();
            public PublicKey() { add(n).add(e); }
        }

        public class PrivateKey : Sequence
        {
            /// <summary>
            /// if n==p*q then state=0 else state=1
            /// </summary> 
            public LongInteger version = new LongInteger();
            public LongInteger n = new LongInteger();
            public LongInteger e = new LongInteger();
            public LongInteger d = new LongInteger();
            public LongInteger p = new LongInteger();
            public LongInteger q = new LongInteger();
            public LongInteger exp1 = new LongInteger();
            public LongInteger exp2 = new LongInteger();
            public LongInteger coeff = new LongInteger();

            /// <summary>
            /// Field order follows the RSA private key SEQUENCE. Decoding depends on this order.
            /// </summary>
            public PrivateKey()
            { add(version).add(n).add(e).add(d).add(p).add(q).add(exp1).add(exp2).add(coeff); }

        }

        // static RSA-sign encryption for [Interface.Signer] interface.
        public static RSASigner factory = new RSASigner();
    }


}
