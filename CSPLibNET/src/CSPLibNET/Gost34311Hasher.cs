/*
 * Computes the GOST 34.311 hash and is also an optional OCTET STRING token whose value is the DKE.
 * A null value means the shared defaultdke is used, and setDKE marks the token updated or optional
 * to match. Hashing runs in one call with EvalHash, or in steps with InitHash, UpdateHash and
 * FinalHash on the hasher field. Each EvalHash or InitHash builds a new engine from the current
 * DKE. ValidateParameters takes DKE parameters from another hasher or from a signer and either
 * adopts or compares them.
 */
using System;

namespace CSPLibNET2
{
    public class Gost34311Hasher : OctetString, Interface.Hasher, Interface.StoreDKE
    {
        public static Gost34311Hasher factory = new Gost34311Hasher();
        public static readonly byte[] oldDefaultdke =
        {
            0x4a, 0x92, 0xd8, 0x0e, 0x6b, 0x1c, 0x7f, 0x53, 0xeb, 0x4c, 0x6d, 0xfa, 0x23, 0x81, 0x07, 0x59,
            0x58, 0x1d, 0xa3, 0x42, 0xef, 0xc7, 0x60, 0x9b, 0x7d, 0xa1, 0x08, 0x9f, 0xe4, 0x6c, 0xb2, 0x53,
            0x6c, 0x71, 0x5f, 0xd8, 0x4a, 0x9e, 0x03, 0xb2, 0x4b, 0xa0, 0x72, 0x1d, 0x36, 0x85, 0x9c, 0xfe,
            0xdb, 0x41, 0x3f, 0x59, 0x0a, 0xe7, 0x68, 0x2c, 0x1f, 0xd0, 0x57, 0xa4, 0x92, 0x3e, 0x6b, 0x8c
        };

        public static readonly byte[] defaultdke =
        {
            0xa9, 0xd6, 0xeb, 0x45, 0xf1, 0x3c, 0x70, 0x82, 0x80, 0xc4, 0x96, 0x7b, 0x23, 0x1f, 0x5e, 0xad,
            0xf6, 0x58, 0xeb, 0xa4, 0xc0, 0x37, 0x29, 0x1d, 0x38, 0xd9, 0x6b, 0xf0, 0x25, 0xca, 0x4e, 0x17,
            0xf8, 0xe9, 0x72, 0x0d, 0xc6, 0x15, 0xb4, 0x3a, 0x28, 0x97, 0x5f, 0x0b, 0xc1, 0xde, 0xa3, 0x64,
            0x38, 0xb5, 0x64, 0xea, 0x2c, 0x17, 0x9f, 0xd0, 0x12, 0x3e, 0x6d, 0xb8, 0xfa, 0xc5, 0x79, 0x04
        };
        internal Gost34311 hasher = null;
        /// <summary>
        /// Static, so one IV value is shared by all instances and passed to every engine.
        /// </summary>
        internal static byte[] iv = null;

        public Gost34311Hasher()
        {
            // Starts as an absent optional parameter with no DKE, so hashing uses defaultdke.
            base.optional();
            this.value = null;
        }

        public static String getoid()
        {
            return "1.2.804.2.1.1.1.1.2.1"; // dstu4145-gost3411-medium
        }

        public override Object Clone()
        {
            return new Gost34311Hasher();
        }

        public virtual byte[] EvalHash(byte[] data)
        {
            // Builds a new engine on each call, so earlier InitHash or UpdateHash state is
            // discarded.
            hasher = new Gost34311(Gost28147Cypher.dke2sbox((value != null ? value : defaultdke)), iv);
            if (data != null)
            {
                // Null data hashes as empty input.
                hasher.Update(data, 0, (uint)data.Length);
            }
            return hasher.Final();
        }

        public virtual String getHasherOID()
        { return getoid(); }

        public virtual byte[] getDKE()
        { return value; }

        public virtual void setDKE(byte[] dke)
        {
            value = dke;
            if (dke != null)
            {
                updated();
            }
            else
            {
                optional();
            }
        }

        public virtual bool ValidateParameters(Codec @params)
        {
            if (@params is Gost34311Hasher)
            {
                // A hasher with no DKE of its own adopts the other's parameters and accepts;
                // otherwise the two must be equal.
                if (!isupdated())
                {
                    CopyFrom(@params);
                    return true;
                }
                return EqualsTo(@params);
            }
            else if (@params is Dstu4145Signer)
            {
                if (!isupdated())
                {
                    CopyFrom(((Dstu4145Signer)@params).hasherObject());
                    return true;
                }
                return EqualsTo(((Dstu4145Signer)@params).hasherObject());
            }
            // Any other parameter type is rejected.
            return false;
        }

        public virtual void DropParameters() { optional(); }

        public virtual void InitHash()
        {
            hasher = new Gost34311(Gost28147Cypher.dke2sbox(value != null ? value : defaultdke), iv);
        }

        public virtual void UpdateHash(byte[] data)
        {
            // UpdateHash and FinalHash need an engine from a prior InitHash or EvalHash on this
            // instance.
            if (hasher == null)
            {
                throw new CryptoLibException("Gost34311Hasher not initialized while UpdateHash");
            }
            if (data != null)
            {
                hasher.Update(data, 0, (uint)data.Length);
            }
        }

        public virtual byte[] FinalHash()
        {
            if (hasher == null)
            {
                throw new CryptoLibException("Gost34311Hasher not initialized while FinalHash");
            }
            return hasher.Final();
        }

        public virtual int getBlockSize()
        {
            // HMAC takes this value as its key block length.
            return 32;
        }

        public virtual int getHashSize()
        {
            return 32;
        }
    }
}
