/*
 * An attribute value holding a single OctetString digest, identified by the PKCS#9 messageDigest
 * OID.
 */
namespace CSPLibNET
{
	public class MessageDigestEx : AttributeValues
	{
		public OctetString digest = new OctetString();

		//------------------------------------------
		public MessageDigestEx()
		{
			add(digest);
		}

		//------------------------------------------
		public MessageDigestEx(byte[] digestValue)
		{
			add(digest);
			// Stores the result of Utils.clone(digestValue) rather than the caller's array
			// reference.
			digest.value = Utils.clone(digestValue);
		}

		//------------------------------------------
		public new static string getoid()
		{
			return Codec.PKCS9_messageDigest;
		}

		//------------------------------------------
		public override System.Object Clone()
		{
			return new MessageDigestEx();
		}
	}
}
