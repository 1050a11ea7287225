/*
 * Configures Dstu7564Hasher with size 256 and the DSTU7564_HASH256_OID identifier, which getoid
 * also returns.
 */
namespace CSPLibNET2
{
    internal class Dstu7564Hash256 : Dstu7564Hasher
    {
        public static string getoid()
        {
            return CSPLibNET2.Dstu7564Hasher.DSTU7564_HASH256_OID;
        }

        public Dstu7564Hash256() : base(256, getoid())
        {
        }
    }
}
