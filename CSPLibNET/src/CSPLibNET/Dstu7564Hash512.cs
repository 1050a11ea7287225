/*
 * Configures Dstu7564Hasher with size 512 and the DSTU7564_HASH512_OID identifier, which getoid
 * also returns.
 */
using System;

namespace CSPLibNET2
{
    internal class Dstu7564Hash512 : Dstu7564Hasher
    {
        public static String getoid()
        {
            return CSPLibNET2.Dstu7564Hasher.DSTU7564_HASH512_OID;
        }

        public Dstu7564Hash512() : base(512, getoid())
        {
        }
    }
}
