/*
 * Models the revocation-values attribute, whose value is a choice between two layouts of the same
 * three optional lists: CRLs, OCSP responses and other revocation values. The actual layout tags
 * each list explicitly and the obsolete one implicitly.
 */
using System;

namespace CSPLibNET
{

    /*
        RevocationValues ::= SEQUENCE
        {
            crlVals [0] SEQUENCE OF CertificateList OPTIONAL,
            ocspVals [1] SEQUENCE OF BasicOCSPResponse OPTIONAL,
            otherRevVals [2] OtherRevVals OPTIONAL
        }
     */
        /// <summary>
        /// RevocationValues attribute
        /// </summary>
    public class RevocationValues : AttributeValues
    {
        public HeuristicChoice choice = new HeuristicChoice();
        public Sequence s1 = new Sequence();
        public Sequence crlVals = new Sequence();
        public Sequence ocspVals = new Sequence();
        public ObjectTokenList otherRevVals = new ObjectTokenList();


		internal Sequence obsolete=new Sequence();
		internal Sequence actual=new Sequence();

		public RevocationValues():base()
		{
            // revocationvalues === actual ... tagged obsolete
            add(choice);
			// Both alternatives hold the very same crlVals, ocspVals and otherRevVals objects, so
			// the values land in the same fields whichever tagging form is used.
			choice.add(actual);
			choice.add(obsolete);
			crlVals.of(new CertificateList()).optional();
			ocspVals.of(new BasicOCSPResponseCache()).optional();
			otherRevVals.optional();
			obsolete.add(new ImplicitToken(0xA0,crlVals).optional())
					 .add(new ImplicitToken(0xA1,ocspVals).optional())
					 .add(new ImplicitToken(0xA2,otherRevVals).optional());
			actual.add(new Explicit(0xA0,crlVals).optional())
					 .add(new Explicit(0xA1,ocspVals).optional())
					 .add(new Explicit(0xA2,otherRevVals).optional());
	        // The constructor selects the explicit layout, so a newly built attribute starts in
	        // that form.
	        actualize();
		}

        // set select to actual
		internal void actualize()
		{ choice.select(actual);}


        public static string getoid()
        {
            return "1.2.840.113549.1.9.16.2.24";
        }
        
        public override Object Clone()
        {
            return new RevocationValues();
        }
        
    }//RevocationValues
}
