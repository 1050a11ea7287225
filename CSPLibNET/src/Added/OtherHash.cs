/*
 * Holds a certificate hash as one of two choice alternatives and checks data against it. EvalHash
 * always fills the second alternative with a GOST 34.311 digest and its algorithm OID, then
 * selects it. VerifyHash recomputes the hash with SHA-1 for alternative 0, or with the hasher
 * object stored in hashAlgorithm for alternative 1, and compares the bytes with getValue.
 */
namespace CSPLibNET2
{
	/// <summary>
	/// CAdES OtherHash ::= CHOICE { sha1Hash OCTET STRING, otherHash SEQUENCE { hashAlgorithm, hashValue } }.
	/// New values are made with GOST 34.311 under the otherHash alternative.
	/// </summary>
	public class OtherHash : Choice
	{
		public OctetString sha1Hash = new OctetString();
		public Sequence otherHash = new Sequence();
		public ObjectToken hashAlgorithm = new ObjectToken();
		public OctetString hashValue = new OctetString();

		public OtherHash()
		{
			otherHash.add(hashAlgorithm).add(hashValue);
			add(sha1Hash).add(otherHash);
		}

		public override object Clone()
		{
			return new OtherHash();
		}

		public byte[] getValue()
		{
			if (index == 0)
				return sha1Hash.value;
			if (index == 1)
				return hashValue.value;
			// For any other index VerifyHash returns false before it needs this value.
			return null;
		}

		public void EvalHash(byte[] data)
		{
			Gost34311Hasher hasher = new Gost34311Hasher();
			hashAlgorithm.setObject(Gost34311Hasher.getoid(), hasher);
			hashValue.setValue(hasher.EvalHash(data));
			select(1);
			updated();
		}

		public bool VerifyHash(byte[] data)
		{
			byte[] hash;
			if (index == 0)
				hash = new BaseHasher(MessageDigest.DigestType.SHA1).EvalHash(data);
			else if (index == 1)
				hash = ((Hasher)hashAlgorithm.getObjectAnyway()).EvalHash(data);
			else
				return false;
			return Codec.equals(hash, getValue());
		}
	}
}
