/*
 * Represents the ASN.1 NULL type, whose body must be empty.
 */
namespace CSPLibNET2
{
	/// <summary>
	/// Token in ASN.1 for NULL.
	/// </summary>
	public class Null : Token
	{
		//------------------------------------------
		public Null()
		{
			@in(Constants.NULL);
		}

		//------------------------------------------
		public override System.Object Clone()
		{
			return new Null();
		}

		//------------------------------------------
		public override void DecodeBody(bytesource src)
		{
			// Any body byte makes the value invalid, so a NULL with content fails decoding with
			// EDecode.
			if (!src.eof())
			{
				throw new EDecode(src, "Invalid NULL");
			}
		}

		//------------------------------------------
		public override void PrintBody(System.Text.StringBuilder buf, string indent)
		{
			buf.Append("NULL");
		}
	}
}
