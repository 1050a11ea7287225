/*
 * Keeps its own Gost34311Hasher inside an HMAC and passes key and data straight through to it, so
 * SetKey must come before EvalHash.
 */
using System;

namespace CSPLibNET2
{
    /// <summary>
    /// HMAC over the hasher with the default DKE and a block size of 32.
    /// </summary>
    public class HMACGost34311 : Null, Interface.KeyedHasher
    {
        protected internal HMAC hmac = null;
        protected internal Gost34311Hasher hasher = null;

        public HMACGost34311()
        {
            // A new hasher has no DKE set, so every hash pass uses the default table.
            hasher = new Gost34311Hasher();
            hmac = new HMAC(hasher);
        }

        public virtual void SetKey(byte[] key_)
        {
            hmac.SetKey(key_);
        }

        public virtual byte[] EvalHash(byte[] data)
        {
            // EvalHMAC reads the key's length, so an unset key throws. A key over 32 bytes is
            // hashed first, and a shorter one is zero-padded to 32.
            return hmac.EvalHash(data);
        }

        public static String getoid()
        {
            return "1.2.804.2.1.1.1.1.1.2"; // gost28147-hmac
        }

        public override Object Clone()
        {
            return new HMACGost34311();
        }
    }
}
