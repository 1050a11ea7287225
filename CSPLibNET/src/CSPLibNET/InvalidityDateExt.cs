namespace CSPLibNET
{
	/// <summary>
	/// The invalidity date is a non-critical CRL entry extension that provides the date on which it is known or suspected that the private key was compromised or that the certificate otherwise became invalid. This date may be earlier than the revocation date (CRLEntry), which is the date at which the CA processed the revocation.
	/// When a revocation is first posted by a CA, it may not be known that the key was compromised at that time. Subsequently, it may become evident that the compromise had occurred at an earlier date. Although CAs are already required to include the reasonCode CRL entry extension without having to recourse to this extension (see the 0), CAs may use this extension to convey to users more explicit information about the date back to which certificates and any certification path containing them should be considered invalid.
	/// </summary>
	public class InvalidityDateExt : Extension
	{
		/// <summary>
		/// Passed true to its constructor; this choice fixes how the invalidity time is encoded.
		/// </summary>
		internal Time par = new Time(true);

		//------------------------------------------
		public InvalidityDateExt()
		{
			content = par;
		}

		//------------------------------------------
		public override System.Object Clone()
		{
			return new InvalidityDateExt();
		}

		public static string getoid()
		{
			// The OID is built from the invalidityDate extension id, so lookup follows Codec's
			// extension OID table.
			return Codec.ExtOID(Codec.ExtID_invalidityDate);
		}

		public static InvalidityDateExt factory = new InvalidityDateExt();
	}
}
