/*
 * Encodes a PKI status as a required integer code plus an optional failure-info integer. PrintBody
 * renders both as readable names followed by their numbers. Status constants 0 through 5 index
 * statusName, and maxPKIStatus is one past the last of them.
 */
using System;
using System.Text;

namespace CSPLibNET2
{
	/// <summary>
	/// PKI status info
	/// CSPLibNET Framework
	/// File created on 21.09.2004 15:38:16
	/// </summary>
	public class PKIStatusInfo : Sequence
	{
		public const int granted = 0;
		public const int grantedWithMods = 1;
		public const int rejection = 2;
		public const int waiting = 3;
		public const int revocationWarning = 4;
		public const int revocationNotification = 5;
		public const int maxPKIStatus = 6;
		public const int badAlg = 0;
		public const int badRequest = 2;
		public const int badDataFormat = 5;
		public const int timeNotAvailable = 14;
		public const int unacceptedPolicy = 15;
		public const int unacceptedExtension = 16;
		public const int addInfoNotAvailable = 17;
		public const int systemFailure = 25;
		static String[] statusName = { "granted", "grantedWithMods", "rejection", "waiting", "revocationWarning", "revocationNotification" };
		public ShortInteger code = new ShortInteger();
		public ShortInteger failinfo = new ShortInteger();
		public static PKIStatusInfo factory = new PKIStatusInfo();
		public PKIStatusInfo()
			: base()
		{
			add(code);
			// failinfo is optional; PrintBody shows it only when it has been set.
			add(failinfo.IN(3).optional());
		}
		public override Object Clone()
		{
			return new PKIStatusInfo();
		}

		public override void PrintBody(StringBuilder buf, String indent)
		{
			buf.Append("PKIStatus: ");
			// A code of 6 or more, past the name table, prints WRONG_STATUS but still shows the
			// number.
			buf.Append(code.value < statusName.Length ? statusName[code.value] : "WRONG_STATUS ");
			buf.Append(":" + IntToString(code.value));
			if (failinfo.isupdated())
			{
				String fs;
				// A failure value outside the eight listed constants, for example 3, prints
				// WRONG_FAILURE_STATUS next to its number.
				switch (failinfo.value)
				{
					case badAlg: fs = "BadAlgorithm"; break;
					case badRequest: fs = "BadRequest"; break;
					case badDataFormat: fs = "BadDataFormat"; break;
					case timeNotAvailable: fs = "timeNotAvailable"; break;
					case unacceptedPolicy: fs = "unacceptedPolicy"; break;
					case unacceptedExtension: fs = "unacceptedExtension"; break;
					case addInfoNotAvailable: fs = "addInfoNotAvailable"; break;
					case systemFailure: fs = "systemFailure"; break;
					default: fs = "WRONG_FAILURE_STATUS"; break;
				}
				buf.Append(" " + fs + ":" + IntToString(failinfo.value));
			}
		}
	}
}
