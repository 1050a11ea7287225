/*
 * Attribute value set holding a single octet-string identifier, with a fixed OID, a Clone that
 * returns an empty instance, and a shared factory instance.
 */
namespace CSPLibNET2
{
	public class PublicKeyIdentifierAttribute : Set
	{
		public OctetString id = new OctetString();

		public PublicKeyIdentifierAttribute()
		{
			add(id);
		}

		public static string getoid()
		{
			return "1.3.6.1.4.1.129129.1.1.2.1";
		}

		public override object Clone()
		{  
			return new PublicKeyIdentifierAttribute();
		}

		public static PublicKeyIdentifierAttribute factory = new PublicKeyIdentifierAttribute();
	}
}
