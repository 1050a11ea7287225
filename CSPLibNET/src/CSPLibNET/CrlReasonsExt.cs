/*
 * An extension whose content is an Enumerated built from names; each public constant is the index
 * of its name in that array.
 */
namespace CSPLibNET
{
    public class CrlReasonsExt: Extension
    {
        public const int unspecified = 0;
        public const int keyCompromise = 1;
        public const int cACompromise = 2;
        public const int affiliationChanged = 3;
        public const int superseded = 4;
        public const int cessationOfOperation = 5;
        public const int certificateHold = 6;
        public const int removeFromCRL = 8;
        public const int privilegeWithdrawn = 9;
        internal Enumerated par = new Enumerated(names);


        public CrlReasonsExt()
        {
            content=par;
        }
        public override object Clone()
        {
            return new CrlReasonsExt();
        }
        public static string getoid()
        {
            return Codec.ExtOID(21);
        }
        /// <summary>
        /// The "unused" entry fills index 7 so that removeFromCRL and privilegeWithdrawn line up
        /// with 8 and 9.
        /// </summary>
        internal static string[] names = new string[] { "unspecified", "keyCompromise",
 "cACompromise", "affiliationChanged","superseded","cessationOfOperation","certificateHold",
 "unused","removeFromCRL","privilegeWithdrawn"
 };
        /// <summary>
        /// Static fields initialise in textual order, so names is already assigned when this
        /// instance's constructor builds par.
        /// </summary>
        public static CrlReasonsExt factory=new CrlReasonsExt();
    }
}
