using System.Text;

namespace CSPLibNET2
{
	/// <summary>
	/// Token in ASN.1 for BOOLEAN; DER writes TRUE as FF.
	/// </summary>
	public class Boolean : Token
	{
		public bool value;

		public Boolean()
		{
			@in(Constants.BOOLEAN);
		}

		public override object Clone()
		{
			return new Boolean();
		}

		public override void DecodeBody(bytesource src)
		{
			// A BOOLEAN body is exactly one octet.
			if (src.length() != 1)
				throw new EDecode(src, "Invalid BOOLEAN");
			// Any nonzero octet reads as TRUE; encoding only ever writes FF or 00.
			value = src.get() != 0;
		}

		public override void EncodeBody(bytesink buf)
		{
			buf.append(value ? (byte)0xFF : (byte)0);
		}

		public override void PrintBody(StringBuilder buf, string indent)
		{
			buf.Append(value ? "TRUE" : "FALSE");
		}
	}
}
