/*
 * Lays out a CMS SignerInfo as an ordered sequence: version, signer identifier, digest algorithm,
 * optional implicit [0] signed attributes, signature algorithm, signature value and optional
 * implicit [1] unsigned attributes.
 */
using System;

namespace CSPLibNET
{

    /// <summary>
    /// pkcs#7 SignerInfo
    /// </summary>
    public class SignerInfo : Sequence
    {
        /// <summary>
        /// IssuingDistributionPoint parameters
        /// </summary>
        public Choice name = new Choice();
        public RDN nameRelativeToCRLIssuer = new RDN();
        public GeneralNames fullName = new GeneralNames();
        public GeneralNames cRLIssuer = new GeneralNames();
        public BitString reasons = new BitString();


		public ShortInteger version=new ShortInteger();
		public SignerIdentifier sid=new SignerIdentifier();
		public ObjectToken digest = new ObjectToken();
    	public ObjectTokenList signedAttrs=new ObjectTokenList();
		public ObjectTokenList unsignedAttrs=new ObjectTokenList();
		public ObjectToken signatureAlg = new ObjectToken();
		public OctetString signature=new OctetString();

		/// <summary>
		/// The add order here is the encoding order, so fields must not be rearranged.
		/// </summary>
		public SignerInfo()
		{
			add(version);
			add(sid);
			add(digest.NoParams());
			add(Token.IMPLICIT(0xA0,signedAttrs.optional()));
			add(signatureAlg.NoParams());
			add(signature);
			add(Token.IMPLICIT(0xA1,unsignedAttrs.optional()));
			// version defaults to 1, the CMS value for a signer identified by issuer and serial
			// number.
			version.value=1;
		}

        public override Object Clone()
        {
            return new SignerInfo();
        }

        /** Static SignerInfo for Eror2Obj */
        public static SignerInfo factory = new SignerInfo();
    }//SignerInfo
}
