using System.Text;

namespace CSPLibNET2
{
	/// <summary>
	/// Token in ASN.1 for ENUMERATED: an integer body under tag 10, printed by name when names are given.
	/// </summary>
	public class Enumerated : ShortInteger
	{
		internal string[] names;

		public Enumerated() : base(Constants.ENUMERATED)
		{
		}

		public Enumerated(string[] _names) : this()
		{
			names = _names;
		}

		public override object Clone()
		{
			return new Enumerated(names);
		}

		public override void PrintBody(StringBuilder buf, string indent)
		{
			if (names != null && value >= 0 && value < names.Length)
				buf.Append(names[value]);
			else
				base.PrintBody(buf, indent);
		}
	}
}
