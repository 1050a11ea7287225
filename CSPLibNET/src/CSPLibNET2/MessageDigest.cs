using System;
namespace CSPLibNET2
{
	////
	///<summary>Wrapper class for access to HASH digest functions.
	///For obtain it use factory-method getInstance()</summary>
	///<seealso cref="Hasher"/>
	///
	public abstract class MessageDigest
	{
		///<summary>Names of DigestType as MessageDigest.DigestType.X</summary>
		public static class DigestType
		{
			public const CSPLibNET2.DigestType SHA1 = CSPLibNET2.DigestType.SHA1, SHA256 = CSPLibNET2.DigestType.SHA256,
				SHA512 = CSPLibNET2.DigestType.SHA512, SHA384 = CSPLibNET2.DigestType.SHA384, MD5 = CSPLibNET2.DigestType.MD5,
				MD4 = CSPLibNET2.DigestType.MD4, MD2 = CSPLibNET2.DigestType.MD2;
		}

		////
		///<summary>Resets the Hasher to initial state</summary>
		///
		///<seealso cref="Hasher"/>
		public abstract void reset();

		////
		///<summary>Adds bytes from byte array to hashing value from offset position to len bytes</summary>
		///
		///<param name="input">array of bytes to add</param>
		///<param name="offset">index position in bytes array to add from</param>
		///<param name="len">number of bytes to add to hashing</param>
		///<seealso cref="Hasher"/>
		public abstract void update(byte[] input, int offset, int len);

		////
		///<summary>Calculates the digest for the added bytes. After this call
		///the value of the hasher is set to its initial value.
		///<returns> byte array containing the requested digest</returns></summary>
		///
		///<seealso cref="Hasher"/>
		public abstract byte[] digest();

		////
		///<summary>Size of the digested value in bytes</summary>
		///
		///<seealso cref="Hasher"/>
		public abstract int getDigestLength();

		////
		///<summary>Size of hashing block</summary>
		///
		///<seealso cref="Hasher"/>
		public abstract int getBlockSize();

		////
		///<summary>Returns a message digest object that implements the specified digest algorithm.</summary>
		///<param name="type">message digest algorithm to use</param>
		///<returns> new MessageDigest instance of hasher according.</returns>
		///<exception>NoSuchAlgorithmException if hasher with type digest is not available</exception>
		public static MessageDigest getInstance(CSPLibNET2.DigestType type)
		{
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
				default:
					throw new NoSuchAlgorithmException(type.ToString());
			}
		}


	}


	public class NoSuchAlgorithmException : Exception
	{
		public NoSuchAlgorithmException(string algorithm)
			: base(algorithm + " MessageDigest not available")
		{
		}
	}

}
