
namespace CSPLibNET2
{
    /// <summary>
    /// Encoded with tag 19; the first base argument is passed as given.
    /// </summary>
    public class PrintableString : AnyString
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public PrintableString()
            : base(524288, 19)
        {

        }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <returns>new object</returns>
        public override object Clone()
        {
            return new PrintableString();
        }
    }
}
