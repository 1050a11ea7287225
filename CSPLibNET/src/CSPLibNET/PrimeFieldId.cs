
namespace CSPLibNET2
{
    /// <summary>
    /// Elliptic curve over prime field parameters
    /// </summary>
    public class PrimeFieldId : LongInteger
    {
        public PrimeFieldId()
        {
        }

        /// <summary>
        /// Not marked new, so it hides the base member if one exists.
        /// </summary>
        public static string getoid() { return "1.2.840.10045.1.1"; }

        public override object Clone()
        {
            return new PrimeFieldId();
        }
    }
}
