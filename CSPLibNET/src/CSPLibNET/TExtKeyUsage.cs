/*
 * Wraps an integer of extended key usage flags and turns it into a JSON array that names each flag
 * set in it. Apart from ekuNone and the combined ekuCertTypes, each constant is a single-bit mask.
 * printJson tests value against these masks in declaration order and writes one string for each
 * match. ToString returns that same array through JsonPrinter.Print.
 */
namespace CSPLibNET
{
	using System;

	public sealed class TExtKeyUsage : JsonPrinter.Printable
	{
		public const int ekuNone = 0;
		public const int ekuOCSP = 2;
		public const int ekuTSP = 4;
		public const int ekuAuthServer = 8;
		public const int ekuAuthClient = 16;
		public const int ekuAuthCode = 32;
		public const int ekuAuthEmail = 64;
		public const int ekuAnyUsage = 512;
		/// <summary>
		/// The certificate-type flags occupy bits 16 through 27, from 65536 up to 134217728.
		/// </summary>
		public const int ekuCertTypeDir = 65536;
		public const int ekuCertTypeBuhg = 131072;
		public const int ekuCertTypeStamp = 262144;
		public const int ekuCertTypeSgNlNk = 524288;
		public const int ekuCertTypeAdmReg = 1048576;
		public const int ekuCertTypePhys = 2097152;
		public const int ekuCertTypeAdmCert = 4194304;
		public const int ekuCertType7 = 8388608;
		public const int ekuCertType8 = 16777216;
		public const int ekuCertType9 = 33554432;
		public const int ekuCertType10 = 67108864;
		public const int ekuCertType11 = 134217728;
		/// <summary>
		/// Equals the sum of the twelve certificate-type flags above (65536 + 131072 + ... +
		/// 134217728 = 268369920), so value &amp; ekuCertTypes keeps only those bits. printJson
		/// never tests it, so it adds no name to the output.
		/// </summary>
		public const int ekuCertTypes = 268369920;
		public int value;

		public TExtKeyUsage(int value)
		{
			this.value = value;
		}

		public override String ToString()
		{
            return JsonPrinter.Print(this);
		}
	
		#region Json
		/// <summary>
		/// Names come out in the order of the checks, not sorted. Set bits with no named constant,
		/// such as 1, 128 or 1024, are left out without notice. For value 24 (8 | 16) the array is
		/// ["ekuAuthServer", "ekuAuthClient"], and for 0 it is empty.
		/// </summary>
		public void printJson(JsonPrinter printer)
		{
			JsonPrinter arr = printer.openArrayPrinter();
			if ((value & ekuNone) != 0)
			{
				arr.startField();
				arr.printValue("ekuNone");
			}
			if ((value & ekuOCSP) != 0)
			{
				arr.startField();
				arr.printValue("ekuOCSP");
			}
			if ((value & ekuTSP) != 0)
			{
				arr.startField();
				arr.printValue("ekuTSP");
			}
			if ((value & ekuAuthServer) != 0)
			{
				arr.startField();
				arr.printValue("ekuAuthServer");
			}
			if ((value & ekuAuthClient) != 0)
			{
				arr.startField();
				arr.printValue("ekuAuthClient");
			}
			if ((value & ekuAuthCode) != 0)
			{
				arr.startField();
				arr.printValue("ekuAuthCode");
			}
			if ((value & ekuAuthEmail) != 0)
			{
				arr.startField();
				arr.printValue("ekuAuthEmail");
			}
			if ((value & ekuAnyUsage) != 0)
			{
				arr.startField();
				arr.printValue("ekuAnyUsage");
			}
			if ((value & ekuCertTypeDir) != 0)
			{
				arr.startField();
				arr.printValue("ekuCertTypeDir");
			}
			if ((value & ekuCertTypeBuhg) != 0)
			{
				arr.startField();
				arr.printValue("ekuCertTypeBuhg");
			}
			if ((value & ekuCertTypeStamp) != 0)
			{
				arr.startField();
				arr.printValue("ekuCertTypeStamp");
			}
			if ((value & ekuCertTypeSgNlNk) != 0)
			{
				arr.startField();
				arr.printValue("ekuCertTypeSgNlNk");
			}
			if ((value & ekuCertTypeAdmReg) != 0)
			{
				arr.startField();
				arr.printValue("ekuCertTypeAdmReg");
			}
			if ((value & ekuCertTypePhys) != 0)
			{
				arr.startField();
				arr.printValue("ekuCertTypePhys");
			}
			if ((value & ekuCertTypeAdmCert) != 0)
			{
				arr.startField();
				arr.printValue("ekuCertTypeAdmCert");
			}
			if ((value & ekuCertType7) != 0)
			{
				arr.startField();
				arr.printValue("ekuCertType7");
			}
			if ((value & ekuCertType8) != 0)
			{
				arr.startField();
				arr.printValue("ekuCertType8");
			}
			if ((value & ekuCertType9) != 0)
			{
				arr.startField();
				arr.printValue("ekuCertType9");
			}
			if ((value & ekuCertType10) != 0)
			{
				arr.startField();
				arr.printValue("ekuCertType10");
			}
			if ((value & ekuCertType11) != 0)
			{
				arr.startField();
				arr.printValue("ekuCertType11");
			}
			// The array is closed even when no element was written, giving an empty array.
			arr.closePrinter();
		}
		#endregion
	}
}
