namespace CSPLibNET
{
	/// <summary>
	///The key usage extension defines the purpose (e.g. encipherment, signature, certificate signing) of the key contained in the certificate. The usage restriction might be employed when a key that could be used for more than one operation is to be restricted. For example, when an RSA key should be used only for signing, the digitalSignature and nonRepudiation bits would be asserted. Likewise, when an RSA key should be used only for key management, the keyEncipherment bit would be asserted. When used, this extension should be marked critical.
	/// 
	/// id-ce-keyUsage OBJECT IDENTIFIER ::= { id-ce 15 }
	/// KeyUsage ::= BIT STRING { 
	/// digitalSignature        (0),
	/// nonRepudiation          (1),
	/// keyEncipherment         (2),
	/// dataEncipherment        (3),
	/// keyAgreement            (4),
	/// keyCertSign             (5),
	/// cRLSign                 (6),
	/// encipherOnly            (7),
	/// decipherOnly            (8) } --
	/// </summary>
	/// <remarks>
	/// This extension indicates a restricted set of keyed encryption algorithms that are
	///to be used with the certified key, when keyed encryption is supported by this key.
	///The keyUsage extension shall appear in end entity certificates only if the key usage
	///is restricted.If this extension is present in a certificate that indicates that the
	///subject public key is a DSA key, then the extension shall be marked critical.
	///</remarks>
	public class KeyUsageExt : Extension
	{
		/// <summary>
		/// The usage bits sit in a BIT STRING and are indexed as listed above, starting with
		/// digitalSignature at 0.
		/// </summary>
		internal BitString par = new BitString();

		//------------------------------------------
		public KeyUsageExt()
		{
			content = par;
		}

		//------------------------------------------
		public override System.Object Clone()
		{
			return new KeyUsageExt();
		}

		public static string getoid()
		{
			// Extension OID built from Codec's keyUsage id.
			return Codec.ExtOID(Codec.ExtID_keyUsage);
		}

		public static KeyUsageExt factory = new KeyUsageExt();
	}
}
