/*
 * Wraps CMS content in a context [0] constructed element whose body is either raw bytes in
 * contenttoken or a structured Token in content, which subclasses assign. Encode, Decode, getBytes
 * and Print check content first and fall back to contenttoken, while setBytes switches back to raw
 * bytes. Static helpers compare issuers, serial numbers and key identifiers with certificates and
 * keys.
 */
using System.Text;

namespace CSPLibNET2
{
	public class CMSContent: Codec, StoreOid, ByteStorage
	{
		public static string CMS = "1.2.840.113549.1.7."; // pkcs-7
		public static string dataOID = CMS+"1";
		public static string signedDataOID = CMS+"2";
		public static string envelopedDataOID = CMS+"3";
		public static string signedAndEnvelopedData = CMS+"4";
		public static string digestedData = CMS+"5";
		public static string encryptedData = CMS+"6";

		public static CMSContent factory = new CMSContent();


		protected string oid; // set for mandatory attributes
		protected Token content = null; // for incapsulated structures
		public AnyToken contenttoken = new AnyToken();

		// CMS structures always encodes encapsulated data as OCTET STRING
		// only for data this encoding depends of "useCMS" flag
		public bool useCMS = false;


		public CMSContent() {
		}

		/// <summary>
		/// Builds plain Data: the OID is the data type, and the bytes are held as an OCTET STRING.
		/// </summary>
		public CMSContent(byte[] data) : this() {
			oid = dataOID;
			contenttoken.IN(TAG_OCTET_STRING);
			contenttoken.value = data;
		}

		public static string getoid() {
			return dataOID;
		}

		/// <summary>
		/// Returns a new empty instance rather than a copy of this one's fields.
		/// </summary>
		public override object Clone() {
			return new CMSContent();
		}
		
		///** get inner object to handle
		// * - in case of Data manipulations with ContentInfo treat Data as parent structure
		// * - this method utilized in cases when it needs to treat Data as sub structure
		// * - this method should be overriden in child classes (Digest,Sign,...)
		// */
		public virtual CMSContent getObject() {
			throw new CryptoLibException(2110, "Can't get incapsulated CMSContent from CMS " + this.getName());
		}

		public override bytesource Decode (bytesource src) {
			// The body of the [0] wrapper is read first. When content is set and contenttoken came
			// back tagged OCTET STRING, content is decoded from what contenttoken returned;
			// otherwise it is decoded straight from the wrapper body.
			bytesource bs = new Token().IN(TAG_CTX_CONSTRUCTED+0).Decode(src);
			bytesource cs = contenttoken.Decode(new bytesource(bs));
			if (content != null) {
				if (contenttoken.hastag == TAG_OCTET_STRING)
					return content.Decode(cs);
				else
					return content.Decode(bs);
			}
			else
				return cs;
		}


		public override void Encode(bytesink buf)
		{
			Token header = new Token();
			header.IN(TAG_CTX_CONSTRUCTED+0);
			bytesink cs = new bytesink();
			if (content != null) {
				content.Encode(cs);
				contenttoken.value = cs.getBytes();
				// Content bytes are wrapped in an OCTET STRING for an OCTET STRING tag or when
				// useCMS is set; otherwise the encoded structure goes directly under [0].
				if (contenttoken.hastag == TAG_OCTET_STRING || useCMS) {
					cs = new bytesink();
					contenttoken.IN(TAG_OCTET_STRING).Encode(cs);
				}
			}
			else
				contenttoken.Encode(cs);
			header.putBody(buf, cs);
		}

		public void setOID(string _oid) {
			oid = _oid;
		}

		public	string getOID() {
			return oid;
		}

		public	byte[] getBytes() {
			if (content != null) {
				try {
					// Re-encodes content on each call, so the returned bytes follow the current
					// field values.
					contenttoken.value = content.EncodeByteArray();
				}
				catch (EEncode x) {
					throw new CryptoLibException("CMSContent.getBytes: " + x);
				}
			}
			return contenttoken.value;
		}

		public	void setBytes(byte[] value) {
			// Clearing content makes later Encode, getBytes and Print use these raw bytes.
			content = null;
			contenttoken.value = value;
			contenttoken.IN(TAG_OCTET_STRING);
		}

		public	virtual string getName() {
			return "Data";
		}

		public override void  Print(StringBuilder buf, string indent) {
			buf.Append(getName());
			buf.Append(" ");
			if (content != null)
				content.Print(buf, indent);
			else
				contenttoken.Print(buf, indent);
	}


		public	static byte[] TrimTrailingZeroes(byte[] v1)
		{
			int end = v1.Length;
			// Walks back over zero bytes. For example, {5,0,0} becomes {5}, and an all-zero array
			// becomes empty.
			while (end > 0 && v1[end-1] == 0)
				end--;
			if (end != v1.Length)
				return Utils.subarray (v1, 0, end);
			return v1;
		}
		public	static byte[] TrimLeadingHexZeroes(byte[] hexStr)
		{
			int front = 0;
			// Drops leading 0x30 bytes (ASCII '0'); for example, "007A" becomes "7A".
			while (front < hexStr.Length && hexStr[front] == 0x30)
				front++;
			if (front != 0)
				return Utils.subarray(hexStr, front, hexStr.Length-front);
			return hexStr;
		}

		public	static bool SameNumber(byte[] v1, byte[] v2)
		{
			// Arrays that differ only by trailing zero bytes, such as {1,2,0} and {1,2}, count as
			// equal.
			return Utils.equals(TrimTrailingZeroes (v1), TrimTrailingZeroes (v2));
		}


		public	static bool Same(LongInteger n1, LongInteger n2)
		{
			return SameNumber(n1.value, n2.value);
		}


		public	static bool Same(RDNSequence issuer, byte[] sn, Certificate cert)
		{
			// Only the issuer attribute selected by NameOID(3) is compared, not the whole name,
			// together with the serial number.
			return equals(issuer.getvalue(NameOID (3)), cert.issuer.getvalue(NameOID (3)))
			  	&& SameNumber(sn, cert.serialNumber.value);
		}
		public	static bool Same(IssuerAndSerialNumber isn, Certificate cert)
		{
			return Same(isn.issuer, isn.sn.value, cert);
		}
		public	static bool Same(OctetString keyid, PrivateKeyInfo sk)
		{
			return equals (keyid.value, sk.getPublicKeyId());
		}

		public	static bool Same(OctetString keyid, Certificate cert)
		{
			return equals (keyid.value, cert.getSubjectKeyId());
		}
	}
}
