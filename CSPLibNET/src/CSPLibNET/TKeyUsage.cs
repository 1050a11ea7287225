/*
 * Wraps an integer of key usage flags and lists the names of the set flags as a JSON array. The
 * masks are checked in declaration order, from kuDigitalSignature down to kuDecipherOnly.
 */
namespace CSPLibNET2
{
	using System;

	public sealed class TKeyUsage : JsonPrinter.Printable
	{
		public const int kuDigitalSignature = 128;
		public const int kuNonRepudiation = 64;
		public const int kuKeyEncipherment = 32;
		public const int kuDataEncipherment = 16;
		public const int kuKeyAgreement = 8;
		public const int kuKeyCertSign = 4;
		public const int kuCrlSign = 2;
		public const int kuEncipherOnly = 1;
		/// <summary>
		/// The eight named flags above fill bits 0 to 7, and this one is bit 15. Bits 8 to 14 have
		/// no name, so they never appear in the output.
		/// </summary>
		public const int kuDecipherOnly = 32768;
		public int value;

		public TKeyUsage(int value)
		{
			this.value = value;
		}

		public override String ToString()
		{
			return JsonPrinter.Print(this);
		}
	
		#region Json
		/// <summary>
		/// For value 192 (128 + 64) the array is ["kuDigitalSignature", "kuNonRepudiation"]; a
		/// value of 0 gives an empty array.
		/// </summary>
		public void printJson(JsonPrinter printer)
		{
			JsonPrinter arr = printer.openArrayPrinter();
			if ((value & kuDigitalSignature) != 0)
			{
				arr.startField();
				arr.printValue("kuDigitalSignature");
			}
			if ((value & kuNonRepudiation) != 0)
			{
				arr.startField();
				arr.printValue("kuNonRepudiation");
			}
			if ((value & kuKeyEncipherment) != 0)
			{
				arr.startField();
				arr.printValue("kuKeyEncipherment");
			}
			if ((value & kuDataEncipherment) != 0)
			{
				arr.startField();
				arr.printValue("kuDataEncipherment");
			}
			if ((value & kuKeyAgreement) != 0)
			{
				arr.startField();
				arr.printValue("kuKeyAgreement");
			}
			if ((value & kuKeyCertSign) != 0)
			{
				arr.startField();
				arr.printValue("kuKeyCertSign");
			}
			if ((value & kuCrlSign) != 0)
			{
				arr.startField();
				arr.printValue("kuCrlSign");
			}
			if ((value & kuEncipherOnly) != 0)
			{
				arr.startField();
				arr.printValue("kuEncipherOnly");
			}
			if ((value & kuDecipherOnly) != 0)
			{
				arr.startField();
				arr.printValue("kuDecipherOnly");
			}
			arr.closePrinter();
		}
		#endregion
	}
}
