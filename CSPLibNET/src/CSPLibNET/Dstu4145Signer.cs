/*
 * Implements DSTU 4145 elliptic-curve signing over binary fields as an ASN.1 parameter sequence.
 * The sequence holds a choice between a named-curve OID and explicit curve fields, followed by a
 * hash token that can carry a DKE. Every crypto operation first builds a Dstu4145 context from
 * those fields in getCryptoContext. So parameters must be set by decoding, init or
 * ValidateParameters before signing, verifying, key generation or key agreement. The dstuformat
 * flag ties three things together: the OID suffix, the byte order of the explicit B and base point
 * fields, and the byte order of public keys.
 */
using System;
using static CSPLibNET2.Dstu4145Signer;

namespace CSPLibNET2
{
    public class Dstu4145Signer : Sequence, Interface.Signer, Interface.AsymmetricKeyGenerator, Interface.StoreOid, Interface.StoreDKE
    {
        /// <summary>
        /// Appended by getOID in DSTU format; e.g. DSTU4145OID plus this suffix gives exactly
        /// DSTU4145OID_DSTU.
        /// </summary>
        public static readonly string DSTU_FORMAT_SUFFIX = ".1.1";
        public static readonly string DSTU4145OID = "1.2.804.2.1.1.1.1.3.1.1";
        public static readonly string DSTU4145OID_DSTU = "1.2.804.2.1.1.1.1.3.1.1.1.1";
        public static readonly string DSTU4145_7564_256OID = "1.2.804.2.1.1.1.1.3.6.1.1";
        public static readonly string DSTU4145_7564_256OID_DSTU = "1.2.804.2.1.1.1.1.3.6.1.1.1.1";
        public static readonly string DSTU4145_OID_BASE = "1.2.804.2.1.1.1.1.3.";
        public static readonly string DSTU4145_7564_OID_BASE = "1.2.804.2.1.1.1.1.3.6.";

        public enum HashType { WithGost34311, WithDstu7564_256 }

        /// <summary>
        /// Shared instances for the four hash and format combinations. factory is the one
        /// encodeStdAlgorithm uses when no OID is given. Their fields are shared state for every
        /// caller that uses them.
        /// </summary>
        public static Dstu4145Signer dstuFactory = new Dstu4145Signer(HashType.WithGost34311, true);
        public static Dstu4145Signer bigEndianFactory = new Dstu4145Signer(HashType.WithGost34311, false);
        public static Dstu4145Signer dstuKupina256Factory = new Dstu4145Signer(HashType.WithDstu7564_256, true);
        public static Dstu4145Signer bigEndianKupina256Factory = new Dstu4145Signer(HashType.WithDstu7564_256, false);
        public static Dstu4145Signer factory = dstuFactory;

        /// <summary>
        /// OctetString wrapper for key bytes. rev defaults to the signer's format, so public keys
        /// are byte-flipped through Codec.reverse in DSTU format.
        /// </summary>
        internal class PublicKey : OctetString
        {
            private readonly Dstu4145Signer outerInstance;
            public bool rev;

            public PublicKey(Dstu4145Signer outerInstance) : this(outerInstance, outerInstance.dstuformat)
            {
            }

            public PublicKey(Dstu4145Signer outerInstance, bool _dstuformat) : base()
            {
                this.outerInstance = outerInstance;
                rev = _dstuformat;
            }
            public byte[] decode(byte[] encodedValue)
            {
                DecodeByteArray(encodedValue);
                return Codec.reverse(value, rev);
            }
            public byte[] encode(byte[] rawValue)
            {
                value = Codec.reverse(rawValue, rev);
                return EncodeByteArray();
            }
        }

        /// <summary>
        /// Signature octet strings always pass false for rev, so signature bytes keep their order
        /// in both formats, unlike public keys.
        /// </summary>
        internal class Signature : PublicKey
        {
            private readonly Dstu4145Signer outerInstance;

            internal Signature(Dstu4145Signer outerInstance) : base(outerInstance, false)
            {
                this.outerInstance = outerInstance;
            }
        }
        protected internal HashType hashType;
        protected internal string signerOid_;
        protected internal Interface.Hasher hasher_;

        /// <summary>
        /// Matches both the plain and the DSTU-format OID of the DSTU 7564 256-bit hash variant.
        /// </summary>
        public static bool isDstuKupina(string oid)
        {
            return Codec.Equals(oid, DSTU4145_7564_256OID) || Codec.Equals(oid, DSTU4145_7564_256OID_DSTU);
        }

        /// <summary>
        /// Accepts both GOST-hash OIDs and, through isDstuKupina, both DSTU 7564 ones.
        /// </summary>
        public static bool isDstu(string oid)
        {
            return Codec.Equals(oid, DSTU4145OID) || Codec.Equals(oid, DSTU4145OID_DSTU) || isDstuKupina(oid);
        }


        public Token hasherObject()
        {
            return (Token)hasher_;
        }

        public byte[] getDKE()
        {
            // The DKE lives in the hasher token. If that hasher does not implement StoreDKE,
            // getDKE returns null and setDKE does nothing.
            if (hasherObject() is Interface.StoreDKE)
            {
                return ((Interface.StoreDKE)(hasherObject())).getDKE();
            }
            return null;
        }

        public void setDKE(byte[] dke)
        {
            if (hasherObject() is Interface.StoreDKE)
            {
                ((Interface.StoreDKE)(hasherObject())).setDKE(dke);
            }
        }
        /// <summary>
        /// When true, getOID adds the suffix, and parB, parBP and public keys are byte-reversed
        /// compared with the false setting.
        /// </summary>
        protected internal bool dstuformat = true;
        public Choice curveNamedOrCommon = new Choice();
        public ObjectIdentifier namedCurve = new ObjectIdentifier();
        public Sequence ECBinary = new Sequence();
        public ShortInteger version = new ShortInteger();
        public ShortInteger parA = new ShortInteger();
        public ShortInteger parM = new ShortInteger();
        public OctetString parB = new OctetString();
        public LongInteger parN = new LongInteger();
        public Choice bpChoice = new Choice();
        public OctetString parBP = new OctetString();
        public Sequence binaryField = new Sequence();
        public Choice poly3or5 = new Choice();
        public ShortInteger trinomial = new ShortInteger();
        public Sequence pentanomial = new Sequence();
        public ShortInteger polyk = new ShortInteger();
        public ShortInteger polyj = new ShortInteger();
        public ShortInteger polyi = new ShortInteger();
        public Dstu4145Signer(HashType hashType, bool _dstuformat)
        {
            dstuformat = _dstuformat;
            // Element order defines the encoding: either a named-curve OID, or a sequence holding
            // an optional version tagged 128, then the field (m plus a trinomial or a k, j, i
            // pentanomial), then A, B and N, then a base point that is an octet string or NULL.
            base.add(curveNamedOrCommon.add(namedCurve).add(ECBinary.add(Token.EXPLICIT(128, version.optional()))
                .add(binaryField.add(parM).add(poly3or5.add(trinomial).add(pentanomial.add(polyk).add(polyj).add(polyi)).optional()))
                .add(parA).add(parB).add(parN).add(bpChoice.add(parBP).add(new Null()))));
            this.hashType = hashType;
            // Each hash type fixes both the hasher and the base signer OID. The hasher token is
            // added after the curve choice, making it the second element.
            switch (this.hashType)
            {
                case HashType.WithGost34311:
                    hasher_ = new Gost34311Hasher();
                    this.signerOid_ = DSTU4145OID;
                    break;
                case HashType.WithDstu7564_256:
                    hasher_ = new Dstu7564Hash256();
                    this.signerOid_ = DSTU4145_7564_256OID;
                    break;
            }
            add(hasherObject());
            base.optional();
        }

        /// <summary>
        /// Only explicit curve fields depend on format. parB and parBP are reversed in place only
        /// on an actual change, so a repeat call with the same value does nothing. For named curves
        /// only the flag changes.
        /// </summary>
        public void ConvertToFormat(bool newDstuFormat)
        {
            if (dstuformat != newDstuFormat)
            {
                if (curveNamedOrCommon.index == 1)
                {
                    Codec.reverseArray(parB.value);
                    Codec.reverseArray(parBP.value);
                }
                dstuformat = newDstuFormat;
            }
        }

        public virtual void setOID(string _oid)
        {
        }

        /// <summary>
        /// E.g. the GOST hasher in DSTU format gives 1.2.804.2.1.1.1.1.3.1.1.1.1; with dstuformat
        /// false the result is the bare signerOid_.
        /// </summary>
        public virtual string getOID()
        {
            if (!dstuformat)
            {
                return signerOid_;
            }
            else
            {
                return signerOid_ + DSTU_FORMAT_SUFFIX;
            }
        }

        /// <summary>
        /// The copy gets new, unset curve fields and its own new hasher; only the hash type and
        /// format carry over.
        /// </summary>
        public override object Clone()
        {
            return new Dstu4145Signer(hashType, dstuformat);
        }

        /// <summary>
        /// Only the result of Codec.copy is touched below, and a null copy means rejection.
        /// </summary>
        public virtual bool ValidateParameters(Codec @params)
        {
            if (@params is Dstu4145Signer)
            {
                Dstu4145Signer otherDstu = (Dstu4145Signer)Codec.copy(@params);
                if (otherDstu == null)
                {
                    return false;
                }
                // When the hash OIDs differ, the copy's hasher token is made optional before it is
                // copied or compared.
                if (!Utils.Equals(otherDstu.getHasher().getHasherOID(), getHasher().getHasherOID()))
                {
                    otherDstu.hasherObject().optional();
                }
                // If no curve is chosen yet (index below zero), this adopts the other's format and
                // content and accepts. Otherwise both format and full content must match.
                if (curveNamedOrCommon.index < 0)
                {
                    dstuformat = otherDstu.dstuformat;
                    CopyFrom(otherDstu);
                    return true;
                }
                else
                {
                    return dstuformat == otherDstu.dstuformat && EqualsTo(otherDstu);
                }
            }
            return false;
        }

        public virtual void DropParameters()
        {
            base.optional();
        }

        /// <summary>
        /// Hashes the message with this signer's own hasher, then signs the digest via EvalSign.
        /// </summary>
        public virtual byte[] EvalDataSign(byte[] message, Interface.Hasher exthasher, byte[] privateKey)
        {
            return EvalSign(getHasher().EvalHash(message), privateKey);
        }

        public virtual bool VerifyDataSign(byte[] message, Interface.Hasher exthasher, byte[] sign, byte[] publicKey)
        {
            return VerifySign(getHasher().EvalHash(message), sign, publicKey);
        }

        public virtual string getSignerOID()
        {
            return signerOid_;
        }

        public static string getoid()
        {
            return DSTU4145OID;
        }

        public virtual string getPKOID()
        {
            return DSTU4145OID;
        }

        public virtual Interface.Hasher getHasher()
        {
            return this.hasher_;
        }

        /// <summary>
        /// Throws code 2048 if the curve choice was never set. Index 0 builds the context from a
        /// named curve whose parameter id is the OID's last arc. Otherwise the explicit fields are
        /// used, with B and the base point byte-reversed in DSTU format and N taken as stored.
        /// </summary>
        protected internal virtual Dstu4145 getCryptoContext()
        {
            Dstu4145 dstu = null;
            if (!curveNamedOrCommon.isupdated())
            {
                throw new CryptoLibException(2048, "Dstu4145Signer.getCryptoContext: no parameters available");
            }
            try
            {
                if (curveNamedOrCommon.index == 0)
                {
                    // E.g. init(6) with the GOST hasher sets an OID ending in .2.6, and this reads
                    // back 6.
                    dstu = new Dstu4145(new Dstu4145Params((int)namedCurve.getValues().getLastElement()));
                }
                else
                {
                    BinaryBuffer convertedParB = new BinaryBuffer(Codec.reverse(parB.value, dstuformat));
                    if (poly3or5.index == 0)
                    {
                        // A trinomial supplies only k, so j and i are passed as 0.
                        dstu = new Dstu4145(parM.value, trinomial.value, 0, 0, parA.value, convertedParB);
                    }
                    else
                    {
                        dstu = new Dstu4145(parM.value, polyk.value, polyj.value, polyi.value, parA.value, convertedParB);
                    }
                    dstu.setN(new BinaryBuffer(parN.value));
                    // The base point is stored compressed and is decompressed on the new context.
                    dstu.setBP(dstu.decompressPoint(new BinaryBuffer(Codec.reverse(parBP.value, dstuformat))));
                }
                return dstu;
            }
            catch (Exception e)
            {
                // Any failure while building the context is rethrown as code 2048 with the
                // exception text appended.
                throw new CryptoLibException(2048, "Dstu4145Signer.getCryptoContext: " + e);
            }
        }

        /// <summary>
        /// Signs a precomputed digest. The raw signature is wrapped as an octet string with no byte
        /// reversal. Context errors surface as 2048, not 2042, since they are raised before the
        /// try.
        /// </summary>
        public virtual byte[] EvalSign(byte[] hash, byte[] privateKey)
        {
            Dstu4145 dstu = getCryptoContext();
            try
            {
                byte[] signature = dstu.calcSignature(hash, new BinaryBuffer(privateKey));
                return new Signature(this).encode(signature);
            }
            catch (Exception e)
            {
                throw new CryptoLibException(2042, "Dstu4145Signer.EvalSign: " + e);
            }
        }

        public virtual bool VerifySign(byte[] hash, byte[] sign, byte[] publicKey)
        {
            Dstu4145 dstu = getCryptoContext();
            try
            {
                // The public key goes through format-dependent reversal and point decompression,
                // while the signature is unwrapped as is.
                byte[] pkey = new PublicKey(this).decode(publicKey);
                return dstu.checkSignature(hash, dstu.decompressPoint(new BinaryBuffer(pkey)), new Signature(this).decode(sign));
            }
            catch (Exception e)
            {
                throw new CryptoLibException(2043, "Dstu4145Signer.VerifySign: " + e);
            }
        }

        public virtual bool VerifyKeyPair(byte[] privateKey, byte[] publicKey)
        {
            Dstu4145 dstu = getCryptoContext();
            try
            {
                // Checks the pair by recomputing the public point from the private key and
                // comparing it with the decoded, decompressed public key.
                ECPointBB calcedPk = dstu.calcPublicKey(new BinaryBuffer(privateKey));
                ECPointBB decodedPk = dstu.decompressPoint(new BinaryBuffer(new PublicKey(this).decode(publicKey)));
                return decodedPk.Equals(calcedPk);
            }
            catch (Exception e)
            {
                throw new CryptoLibException(2003, "Dstu4145Signer.VerifyKeyPair: " + e);
            }
        }

        public virtual Interface.KeyPair GenerateKeyPair(byte[] enthropy)
        {
            Dstu4145 dstu = getCryptoContext();
            try
            {
                // Seeds the context RNG with the hash of the entropy. The private key is returned
                // raw, and the public key as a compressed point in a format-dependent octet
                // string.
                dstu.initRNG(null, null, null, hasher_.EvalHash(enthropy));
                BinaryBuffer privateKey = dstu.genSecretKey();
                BinaryBuffer calcpk = dstu.compressPoint(dstu.calcPublicKey(privateKey));
                return new Interface.KeyPair(dstu.toByteArray(privateKey), new PublicKey(this).encode(dstu.toByteArray(calcpk)));
            }
            catch (Exception error)
            {
                throw new CryptoLibException(2003, "Dstu4145Signer.GenerateKeyPair: " + error);
            }
        }

        /// <summary>
        /// Builds encoded algorithm parameters for a named curve. With no OID, the default
        /// factory's getOID is used, and the created object must be a Dstu4145Signer. init runs
        /// before setDKE and before encoding.
        /// </summary>
        public static byte[] encodeStdAlgorithm(int paramsid, byte[] dke, string dstuOid = null)
        {
            ObjectToken o = new ObjectToken();
            Codec created = o.CreateObject(dstuOid ?? factory.getOID());
            if (created is Dstu4145Signer)
            {
                Dstu4145Signer algo = (Dstu4145Signer)created;
                algo.init(paramsid);
                algo.setDKE(dke);
                return o.getEncoded();
            }
            else
            {
                throw new CryptoLibException("can't create DSTU4145signer object");
            }
        }

        /// <summary>
        /// Only EDecode is mapped to code 2006; other exceptions from the calculation pass through
        /// unchanged. kf and isGostFieldElemSize go straight to the context.
        /// </summary>
        public virtual byte[] EvalSharedSecret(byte[] publicKey, byte[] privateKey, int kf, bool isGostFieldElemSize)
        {
            Dstu4145 dstu = getCryptoContext();
            try
            {
                byte[] pkey = new PublicKey(this).decode(publicKey);
                return dstu.ECDHCalculateSharedSecret(new BinaryBuffer(privateKey), dstu.decompressPoint(new BinaryBuffer(pkey)), kf, isGostFieldElemSize);
            }
            catch (EDecode e)
            {
                throw new CryptoLibException(2006, "Dstu4145Signer.EvalSharedSecret: WrongPublicKey " + e);
            }
        }

        /// <summary>
        /// Selects the named-curve branch and sets its OID to signerOid_ plus .2. plus the id, e.g.
        /// 1.2.804.2.1.1.1.1.3.1.1.2.6 for id 6 with the GOST hasher.
        /// </summary>
        public void init(int paramsid)
        {
            curveNamedOrCommon.select(namedCurve);
            namedCurve.value = signerOid_ + ".2." + Codec.IntToString(paramsid);
            updated();
        }
    }
}
