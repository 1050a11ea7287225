using System;

namespace CSPLibNET
{

    /// <summary>
    /// https://datatracker.ietf.org/doc/html/rfc3739
    /// </summary>
    /*   -- Monetary value
    * MonetaryValue ::= SEQUENCE {
    *   currency Iso4217CurrencyCode,    
    *  amount INTEGER, 
    *  exponent INTEGER 
    *  -- value = amount * 10^exponent
    *   }
    *    
    *    Iso4217CurrencyCode ::= CHOICE {
    *      alphabetic  PrintableString (SIZE (3)), -- Recommended 
    *      numeric     INTEGER (1..999) }
    *	
    *  -- alphabetic contains three-character country codes as 
    *  -- defined in ISO 4217 [IANA-DONE] 
    * 
    *  -- numeric contains three-digit country codes as defined
    * -- in ISO 4217 (period 999)   
    * 
    */
    public class QcEuLimitValue : Sequence
    {
        // Iso4217CurrencyCode
        public PrintableString currency = new PrintableString();
        /// <summary>
        /// The value is amount * 10^exponent. For example, amount 5 with exponent 3 gives 5000 in
        /// the currency.
        /// </summary>
        public ShortInteger amount = new ShortInteger();
        public ShortInteger exponent = new ShortInteger();

        /// <summary>
        /// Fields are added in the ASN.1 order: currency, amount, exponent.
        /// </summary>
        public QcEuLimitValue()
        {
            add(currency);
            add(amount);
            add(exponent);
        }

        /// <summary>
        /// OID of the QcEuLimitValue statement.
        /// </summary>
        public static string getoid()
        {
            return "0.4.0.1862.1.2";
        }

        public override Object Clone()
        {
            return new QcEuLimitValue();
        }


    }//QcEuLimitValue
}
