/*
 * Declares ASN.1 structures used for signed data: a signer identifier, a signer info record and a
 * message imprint. Each one builds its encoding layout in its constructor by adding member tokens
 * in order, so the order of the add calls fixes the field order.
 */
using System.Security.Cryptography;

namespace CSPLibNET2 {
	public class SignerIdentifier : Choice {
		public Sequence issuerAndSN = new Sequence();
		public RDNSequence name = new RDNSequence();
		public LongInteger sn = new LongInteger();
		public OctetString id = new OctetString();
		public SignerIdentifier() {
			// Alternative 0 is issuer name plus serial number. Alternative 1 is the id tagged
			// explicitly with 0x80. setsn and setid select by these positions.
			add(issuerAndSN.add(name).add(sn));
			add(Token.EXPLICIT(0x80,id));
		}
		/// <summary>
		/// Returns a new empty instance and does not copy the current values.
		/// </summary>
		public override object Clone() {
			return new SignerIdentifier();
		}
		public void setsn(RDNSequence _name,byte [] snvalue) {
			name.CopyFrom(_name);
			// The serial bytes are cloned, so later changes to the caller's array don't reach this
			// object.
			sn.value = (byte[])snvalue.Clone();
			select(0);
		}
		public void setid(byte [] idvalue) {
			id.value = (byte[])idvalue.Clone();
			select(1);
		}
		
	}

	public class SignerInfo : Sequence {
		public Choice name = new Choice();
		public RDN nameRelativeToCRLIssuer = new RDN();
		public GeneralNames fullName = new GeneralNames();	
			
		public GeneralNames cRLIssuer = new GeneralNames();
		public BitString reasons = new BitString();

		public ShortInteger version = new ShortInteger();
		public SignerIdentifier sid = new SignerIdentifier();
		public ObjectToken digest = new ObjectToken();
		public ObjectTokenList signedAttrs = new ObjectTokenList();
		public ObjectTokenList unsignedAttrs = new ObjectTokenList();
		public ObjectToken signatureAlg = new ObjectToken();
		public OctetString signature = new OctetString();
		public SignerInfo() {
			add(version);	
			add(sid);
			add(digest);
			// The signed and unsigned attribute lists are optional and implicitly tagged 0xa0 and
			// 0xa1. They sit around signatureAlg and signature, in that order.
			add(Token.IMPLICIT(0xa0,signedAttrs.optional()));
			add(signatureAlg);
			add(signature);
			add(Token.IMPLICIT(0xa1,unsignedAttrs.optional()));
			// Defaults the version field to 1 for every new instance.
			version.value=1;
		}
		public override object Clone() {
			return new SignerInfo();
		}
		public static SignerInfo factory = new SignerInfo();
	}
	public class MessageImprint : Sequence  {
		public ObjectToken alg = new ObjectToken();
		public  OctetString param = new OctetString();
		public  MessageImprint() {
			add(alg);
			// The parameter octet string is optional and may be absent after the algorithm
			// identifier.
			add(param.optional());
		}
		public override object Clone() {
			return new MessageImprint();
		}
		public static MessageImprint factory = new MessageImprint();
	}
}
