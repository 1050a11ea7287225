namespace CSPLibNET2
{
	/// <summary>
	/// Hasher over one of the library's MessageDigest classes, chosen by DigestType. The
	/// statics are the prototypes the OID registry and the key exchangers use.
	/// </summary>
	public class BaseHasher : Null, Interface.Hasher
	{
		public static readonly BaseHasher SHA1 = new BaseHasher(DigestType.SHA1);
		public static readonly BaseHasher SHA256 = new BaseHasher(DigestType.SHA256);
		public static readonly BaseHasher SHA384 = new BaseHasher(DigestType.SHA384);
		public static readonly BaseHasher SHA512 = new BaseHasher(DigestType.SHA512);
		public static readonly BaseHasher MD2 = new BaseHasher(DigestType.MD2);
		public static readonly BaseHasher MD4 = new BaseHasher(DigestType.MD4);
		public static readonly BaseHasher MD5 = new BaseHasher(DigestType.MD5);
		public static readonly Dstu7564Hasher DSTU256 = new Dstu7564Hasher(256, Dstu7564Hasher.DSTU7564_HASH256_OID);

		internal DigestType m_type;
		internal MessageDigest m_digest;

		public BaseHasher(DigestType type)
		{
			// Parameters are absent or NULL, so the base adds nothing to an encoding.
			optional();
			m_type = type;
			m_digest = MessageDigest.getInstance(type);
		}

		/// <summary>
		/// Clone makes a fresh digest of the same type; a hash in progress is not carried over.
		/// </summary>
		public override object Clone()
		{
			return new BaseHasher(m_type);
		}

		public byte[] EvalHash(byte[] data)
		{
			// The digest is reset first, so any unfinished UpdateHash input is discarded.
			InitHash();
			UpdateHash(data);
			return FinalHash();
		}

		public string getHasherOID()
		{
			switch (m_type)
			{
				case DigestType.SHA1: return "1.3.14.3.2.26";
				case DigestType.SHA256: return "2.16.840.1.101.3.4.2.1";
				case DigestType.SHA384: return "2.16.840.1.101.3.4.2.2";
				case DigestType.SHA512: return "2.16.840.1.101.3.4.2.3";
				case DigestType.MD2: return "1.2.840.113549.2.2";
				case DigestType.MD4: return "1.2.840.113549.2.4";
				// Any other type, MD5 included, gets the MD5 OID.
				default: return "1.2.840.113549.2.5";
			}
		}

		public bool ValidateParameters(Codec @params)
		{
			return true;
		}

		public void DropParameters()
		{
			optional();
		}

		public void InitHash()
		{
			m_digest.reset();
		}

		public void UpdateHash(byte[] data)
		{
			// Null data is taken as empty input.
			if (data != null)
				m_digest.update(data, 0, data.Length);
		}

		public byte[] FinalHash()
		{
			return m_digest.digest();
		}

		public int getBlockSize()
		{
			return m_digest.getBlockSize();
		}

		public int getHashSize()
		{
			return m_digest.getDigestLength();
		}
	}
}
