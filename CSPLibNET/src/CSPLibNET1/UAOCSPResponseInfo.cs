/*
 * Carries the OCSP response data as flat values between callers and OCSPResponse. Binary
 * identifiers and hashes are kept as hex strings, and statuses and the CRL reason as integers.
 * revocationDate and crlReason are filled only for a revoked certStatus.
 */
namespace CSPLibNET1
{
/// <summary> UAOCSPResponseInfo: OCSP Online certificate status check response prameters
/// </summary>
public class UAOCSPResponseInfo
{
	// OCSP ResponseInfo members
	public int status = 0;
	public string certID = null;
	public int certStatus = 0;
	public string revocationDate = null;
	public int crlReason = 0;
	public string producedAt = null;
	public string signerKeyIdentifier = null;
	public string thisUpdate = null;
	public string issuerNameHash = null;
	public string issuerKeyHash = null;

	/// <summary>
	/// Stands in "&lt;null&gt;" for a missing value, so that unset fields can be told apart from
	/// empty strings in the text below.
	/// </summary>
	private string toString(string s)
	{
		if (s == null)
			return "<null>";
		return s;
	}

	public string toString()
	{
		// Builds a readable dump of all fields with one field per line, for logs and debugging.
		return ("Status=" + status + "certId:" + certID + "\n" + 
			"certStatus:" + certStatus + "\n" + 
			"revocationDate:" + toString(revocationDate) + "\n" + 
			"crlReason:" + crlReason + "\n" + 
			"producedAt:" + toString(producedAt) + "\n" + 
			"thisUpdate:" + toString(thisUpdate) + "\n" + 
			"signerKeyIdentifier:" + toString(signerKeyIdentifier) + "\n" + 
			"issuerNameHash:" + toString(issuerNameHash) + "\n" + 
			"issuerKeyHash:" + toString(issuerKeyHash) + "\n");
	}

	public UAOCSPResponseInfo()
	{
	}
}
}
