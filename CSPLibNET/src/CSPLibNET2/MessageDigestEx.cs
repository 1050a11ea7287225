using System;

namespace CSPLibNET2
{

	/// <summary>
	/// AttributeValues for message digest OID 
	///		{iso(1) member(2) us(840) rsadsi(113549) pkcs(1) 9 4}
	///		MessageDigest ::= OCTET STRING
	/// </summary>
	public class MessageDigestEx : AttributeValues
	{
		//--------- constructors
		public MessageDigestEx()
		{
			add(digest);
		}

		public MessageDigestEx(byte[] digestValue)
		{
			add(digest);
			// The digest is copied, so later changes to the caller's array do not alter the
			// attribute.
			digest.value = Utils.clone(digestValue);
		}

		public static String getoid() { return "1.2.840.113549.1.9.4"; }
		public override object Clone() { return new MessageDigestEx(); }
		public OctetString digest = new OctetString(); //digest
	}

}
