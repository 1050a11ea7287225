using System;

namespace CSPLibNET2
{
    /// <summary>
    /// signed and enveloped data recipient information
    /// </summary>
    public class RecipientInfo : Choice
    {
        public KeyAgreeRecipientInfo kari = new KeyAgreeRecipientInfo();
        public KeyTransRecipientInfo ktri = new KeyTransRecipientInfo();

        /// <summary>
        /// The KeyTransRecipientInfo alternative is untagged. The KeyAgreeRecipientInfo alternative
        /// is implicitly tagged 0xA1.
        /// </summary>
        public RecipientInfo()
        { add(ktri); add(Token.IMPLICIT(0xA1, kari)); }

        public override Object Clone()
        {
            return new RecipientInfo();
        }

        /** Static RecipientInfo for Eror2Obj */
        public static RecipientInfo factory = new RecipientInfo();

    }//RecipientInfo
}
