/*
 * Configures Dstu7564Hasher with size 384 and the DSTU7564_HASH384_OID identifier, which getoid
 * also returns.
 */
using System;

namespace CSPLibNET2
{
    internal class Dstu7564Hash384 : Dstu7564Hasher
    {
        public static String getoid()
        {
            return CSPLibNET2.Dstu7564Hasher.DSTU7564_HASH384_OID;
        }

        public Dstu7564Hash384() : base(384, getoid())
        {
        }
    }
}
