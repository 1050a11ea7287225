/*
 * Computes HMAC over any Interface.Hasher. A key longer than the block size is hashed first,
 * otherwise it is placed in a block-sized buffer, and the result drives an inner and an outer hash
 * pass with XOR pads. SetKey must be called before EvalHash.
 */
namespace CSPLibNET2
{
    public class HMAC : Interface.KeyedHasher
    {
        protected internal byte[] key = null;
        protected internal Interface.Hasher hasher = null;
        public static void xorbyte(byte[] dest, byte b)
        {
            for (int i = 0; i < dest.Length; i++)
            {
                dest[i] = (byte)(dest[i] ^ b);
            }
        }

        public static byte[] EvalHMAC(Interface.Hasher hasher, int blockSize, byte[] key, byte[] data)
        {
            byte[] derivedkey;
            // A key longer than blockSize is replaced by its hash.
            if (key.Length > blockSize)
            {
                hasher.InitHash();
                hasher.UpdateHash(key);
                derivedkey = hasher.FinalHash();
            }
            else
            {
                derivedkey = new byte[blockSize];
                // A shorter key goes into a blockSize-byte buffer, with 0x00 passed as the fill
                // value.
                Utils.bytearraycopy(key, 0, derivedkey, 0, blockSize, 0x00);
            }
            // Inner pad: every key byte XOR 0x36.
            xorbyte(derivedkey, 0x36);
            hasher.InitHash();
            hasher.UpdateHash(derivedkey);
            hasher.UpdateHash(data);
            byte[] tth = hasher.FinalHash();
            // derivedkey already holds key XOR 0x36, and 0x36 XOR 0x6A is 0x5C, so this turns it
            // into the outer pad, key XOR 0x5C.
            xorbyte(derivedkey, 0x6A);
            hasher.InitHash();
            hasher.UpdateHash(derivedkey);
            hasher.UpdateHash(tth);
            return hasher.FinalHash();
        }

        public HMAC(Interface.Hasher hasher_)
        { hasher = hasher_; }

        public virtual void SetKey(byte[] key_)
        {
            key = key_;
        }

        public virtual byte[] EvalHash(byte[] data)
        {
            return EvalHMAC(hasher, hasher.getBlockSize(), key, data);
        }
    }
}
