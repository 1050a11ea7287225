using System;

namespace CSPLibNET
{
	/// <summary>
	/// Base class for message digest algorithms.
	/// </summary>
	public abstract class MessageDigest
	{
		/// <summary>
		/// Unknown has no case in either factory, so requesting it always ends in
		/// NoSuchAlgorithmException.
		/// </summary>
		public enum DigestType {Unknown, SHA1, SHA256, SHA512, SHA384, MD5, MD4, MD2, DSTU256, DSTU384, DSTU512}

		/// <summary>
		/// Static method for getting a MessageDigest object of the defined type
		/// </summary>
		/// <param name="type">algorithm</param>
		/// <returns>messaged digest object</returns>
		// throws NoSuchAlgorithmException

		public static MessageDigest getInstance(DigestType type)
		{
			// Each call builds a new object, so callers never share hashing state.
			switch (type)
			{
				case DigestType.SHA1:
					return new SHA();
				case DigestType.SHA256:
					return new SHA256();
				case DigestType.SHA512:
					return new SHA512();
				case DigestType.SHA384:
					return new SHA384();
				case DigestType.MD5:
					return new MD5();
				case DigestType.MD4:
					return new MD4();
				case DigestType.MD2:
					return new MD2();
				case DigestType.DSTU256:
					// The three DSTU entries share one class and differ only in the output size in
					// bits passed to it.
					return new Dstu7564(256);
				case DigestType.DSTU384:
					return new Dstu7564(384);
				case DigestType.DSTU512:
					return new Dstu7564(512);
			}

			throw new NoSuchAlgorithmException(type.ToString());
		} // getInstance

		/// <summary>
		/// Resets the hash value to inital one
		/// </summary>
		public abstract void reset();

		/// <summary>
		/// Method updated the hash value by the input data
		/// </summary>
		/// <param name="input">data</param>

		public abstract void update(byte[] input, int offset, int len);

		/// <summary>
		/// Convenience method
		/// </summary>

		public virtual void update(byte[] input)
		{
			// Hashes the whole array; a null array fails here on Length before reaching the
			// three-argument overload.
			this.update(input, 0, input.Length);
		} // update

		/// <summary>
		/// Returns whole hash value
		/// </summary>
		/// <returns>hash value</returns>

		public abstract byte[] digest();

		/// <summary>
		/// Method returns the digest length
		/// </summary>
		/// <returns>digest length</returns>

		public abstract int getDigestLength();

		/// <summary>
		/// Method returns the inner block size
		/// </summary>
		/// <returns>the inner block size</returns>

		public abstract int getBlockSize();

		/// <summary>
		/// Names are compared one at a time with Utils.Equals; the first match wins and each match
		/// returns a fresh object.
		/// </summary>
		public static MessageDigest getInstance(String algorithm)
		{
			// SHA-1 is served by the class named SHA, just as in the enum-based overload.
			if (Utils.Equals(algorithm, "SHA-1"))
			{
				return new SHA();
			}

			if (Utils.Equals(algorithm, "SHA-256"))
			{
				return new SHA256();
			}

			if (Utils.Equals(algorithm, "SHA-512"))
			{
				return new SHA512();
			}

			if (Utils.Equals(algorithm, "SHA-384"))
			{
				return new SHA384();
			}

			if (Utils.Equals(algorithm, "MD5"))
			{
				return new MD5();
			}

			if (Utils.Equals(algorithm, "MD4"))
			{
				return new MD4();
			}

			if (Utils.Equals(algorithm, "MD2"))
			{
				return new MD2();
			}

			if (Utils.Equals(algorithm, "DSTU-256"))
			{
				return new Dstu7564(256);
			}

			if (Utils.Equals(algorithm, "DSTU-384"))
			{
				return new Dstu7564(384);
			}

			if (Utils.Equals(algorithm, "DSTU-512"))
			{
				return new Dstu7564(512);
			}

			// Any name without a match, including one that only differs in spelling, ends here.
			throw new NoSuchAlgorithmException(algorithm);
		}
	} // MessageDigest

	/// <summary>
	/// The message is the requested algorithm followed by " not available", so "MD6" reads "MD6 not
	/// available".
	/// </summary>
	public class NoSuchAlgorithmException: System.Exception
	{
		public NoSuchAlgorithmException(string algorithm) : base(algorithm + " not available")
		{
		} // NoSuchAlgorithmException
	}
}
