namespace CSPLibNET1
{
using System;
using System.Text;

/// <summary> Timestamping StatusInfo object.
/// 
/// PKIStatusInfo ::= SEQUENCE {
///     status        INTEGER,
///    failinfo        INTEGER {
///        badAlg                (0),
///        badRequest            (2),
///        badDataFormat         (5),
///        timeNotAvailable      (14),
///        unacceptedPolicy      (15),
///        unacceptedExtension   (16),
///        addInfoNotAvailable   (17),
///         systemFailure         (25) },  OPTIONAL
///   }
/// PKIStatus ::= INTEGER {
///   granted          (0),
/// 
///   -- you got exactly what you asked for
/// 
///   grantedWithMods  (1),
/// 
///   -- you got something like what you asked for;
///   -- the requester is responsible for ascertaining the differences
/// 
///   rejection        (2),
/// 
///   -- you don't get it, more information elsewhere in the message
/// 
///   waiting          (3),
/// 
///   -- the request body part has not yet been processed,
///   -- expect to hear more later
/// 
///   revocationWarning(4),
/// 
///   -- this message contains a warning that a revocation is imminent
/// 
///   revocationNotification(5),
/// 
///   -- notification that a revocation has occurred
/// 
///   keyUpdateWarning     (6)
/// 
///   -- update already done for the oldCertId specified
///   -- in CertReqMsg
/// 
/// </summary>

public class PKIStatusInfo : Sequence
{
	public ShortInteger code = new ShortInteger();
	public ShortInteger failinfo = new ShortInteger();

	public static PKIStatusInfo factory = new PKIStatusInfo();

	public PKIStatusInfo()
	{
		@add(code);
		@add(failinfo.IN(3).optional());
	}

    public override System.Object Clone()
    {
        return new PKIStatusInfo();
    }


    public override void PrintBody(StringBuilder buf, string indent)
    {
        buf.Append("PKIStatus: ");
        // statusName is indexed by code, so its order must match the status constants. Codes 6 and
        // above, such as keyUpdateWarning, print WRONG_STATUS.
        buf.Append(code.value < statusName.Length ? statusName[code.value] : "WRONG_STATUS ");
        // The number is appended in every case, e.g. code 3 prints "PKIStatus: waiting:3".
        buf.Append(":" + CSPLibNET1.Codec.IntToString(code.value));

        // Failure info is printed only when failinfo was set.
        if (failinfo.isupdated())
        {
            string failureinfo;
            switch (failinfo.value)
            {
                case badAlg:
                    failureinfo = "BadAlgorithm";
                    break;
                case badRequest:
                    failureinfo = "BadRequest";
                    break;
                case badDataFormat:
                    failureinfo = "BadDataFormat";
                    break;
                case timeNotAvailable:
                    failureinfo = "timeNotAvailable";
                    break;
                case unacceptedPolicy:
                    failureinfo = "unacceptedPolicy";
                    break;
                case unacceptedExtension:
                    failureinfo = "unacceptedExtension";
                    break;
                case addInfoNotAvailable:
                    failureinfo = "addInfoNotAvailable";
                    break;
                case systemFailure:
                    failureinfo = "systemFailure";
                    break;
                // Unlisted values still print their number, e.g. 3 gives "
                // WRONG_FAILURE_STATUS:3".
                default:
                    failureinfo = "WRONG_FAILURE_STATUS";
                    break;
            }

            buf.Append(" " + failureinfo + ":" + Codec.IntToString(failinfo.value));
        }
    }

	// values for status attribute
	public const int granted = 0;
	public const int grantedWithMods = 1;
	public const int rejection = 2;
	public const int waiting = 3;
	public const int revocationWarning = 4;
	public const int revocationNotification = 5;
	/// <summary>
	/// Equals the length of statusName. keyUpdateWarning (6) from the schema has no constant or
	/// name here.
	/// </summary>
	public const int maxPKIStatus = 6;

	// values for failInfo attribute
	public const int badAlg = 0;
	public const int badRequest = 2;
	public const int badDataFormat = 5;
	public const int timeNotAvailable = 14;
	public const int unacceptedPolicy = 15;
	public const int unacceptedExtension = 16;
	public const int addInfoNotAvailable = 17;
	public const int systemFailure = 25;

	/// <summary>
	/// Six names for codes 0 to 5, in constant order.
	/// </summary>
	private static string[] statusName = {"granted", "grantedWithMods", "rejection", "waiting", "revocationWarning", "revocationNotification"};
}
}
