namespace CSPLibNET1
{
/// <summary>   UAOCSPRequestInfo: OCSP Online certificate status check request prameters.
/// Only Gost34311Hasher and one request in requestList is possible now.
/// 
/// </summary>

public class UAOCSPRequestInfo
{

	public bool isSigned = false;

	// OCSP RequestInfo members
	public string certID = null;
	public string signerKeyIdentifier = null;
	public string issuerNameHash = null;
	public string issuerKeyHash = null;

	private string toString(string s)
	{
		if (s == null)
			return "<null>";
		return s;
	}

	/// <summary>
	/// Lowercase toString does not override ToString. certID is concatenated directly, so a null
	/// prints as empty text rather than &lt;null&gt;.
	/// </summary>
	public string toString()
	{
		return ("certId:" + certID + "\n" +
			"isSigned:" + isSigned + "\n" +
			"signerKeyIdentifier:" + toString(signerKeyIdentifier) + "\n" +
			"issuerNameHash:" + toString(issuerNameHash) + "\n" +
			"issuerKeyHash:" + toString(issuerKeyHash) + "\n");
	}

	public UAOCSPRequestInfo()
	{
	}
}
}
