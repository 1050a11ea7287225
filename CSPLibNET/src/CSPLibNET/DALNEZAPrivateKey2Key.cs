/*
 * A set with a single BIT STRING child for key bytes, identified by the fixed OID from getoid;
 * Clone gives an empty one.
 */
using System;

namespace CSPLibNET2
{
    public class DALNEZAPrivateKey2Key : Set
    {
        public BitString key = new BitString();

        public DALNEZAPrivateKey2Key()
        {
            add(key);
        }

        public static String getoid()
        {
            return "1.3.6.1.4.1.19398.1.1.2.3"; // id-dalneza-private-key;
        }

        public override Object Clone()
        {
            return new DALNEZAPrivateKey2Key();
        }

    }
}
