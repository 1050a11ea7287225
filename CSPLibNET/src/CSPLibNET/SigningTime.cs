using System;

namespace CSPLibNET
{

    /// <summary>
    /// signed attribute of signed data as adopted in CMS syntax
    /// </summary>
    /// <remarks>
    /// This attribute specifies the time at which the signer (purportedly) performed the signing process. 
    /// </remarks>
    public class SigningTime : AttributeValues
    {
        /// <summary>
        /// The argument false to Time is passed as shown, unlike the Time(true) used in RevokedInfo
        /// and RecipientEncryptedKey.
        /// </summary>
        public Time time = new Time(false);

        public SigningTime() { add(time); }


		/// <summary>
		/// The given string is parsed into time by setTime.
		/// </summary>
		public  SigningTime(String tvalue) { add(time);
            time.setTime(tvalue);}

        public static string getoid()
        {
            return "1.2.840.113549.1.9.5";
        }

        public override object Clone()
        {
            return new SigningTime();
        }

    }//SigningTime
}
