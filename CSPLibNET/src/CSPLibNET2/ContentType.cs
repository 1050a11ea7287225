using System;

namespace CSPLibNET2
{
	/// <summary>
	/// AttributeValues for PKCS#9 content type attribute - cause is single must be AttributeValues not Set
	///		{ iso(1) member-body(2) US(840) rsadsi(113549) pkcs(1) pkcs-9(9) contentType (3) }
	/// </summary>
	public class ContentType : AttributeValues
	{
		public ContentType()
		{
			// The single OID value is wrapped as AttributeValues, so it encodes as a one-element
			// attribute value set.
			add(type);
		}
		public ContentType(String _value)
		{
			add(type);
			type.value = _value;
		}
		//----------------
		public static String getoid() { return "1.2.840.113549.1.9.3"; }
		public override object Clone() { return new ContentType(); }
		public ObjectIdentifier type = new ObjectIdentifier(); // content type
	}
}
