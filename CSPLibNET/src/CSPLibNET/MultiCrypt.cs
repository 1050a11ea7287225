using System;
using System.IO;
using System.Text;
using CSPLibNET2;

namespace CSPLibNET2
{

	/// <summary>
	/// Multi encrypt/decrypt context.
	/// </summary>
	public class MultiCrypt
	{
		public MultiCrypt()
		{
		}

		/// <summary>
		/// MultiCryptSection stored in Section
		/// </summary>

		protected internal Section[] cryptSections;
		/// <summary>
		/// encrypted data
		/// </summary>

		protected internal byte[] encryptedData;
		/// <summary>
		/// originator certificate
		/// </summary>

		protected internal byte[] originatorCert;

		/// <summary>
		/// Loads encrypted container.
		/// </summary>
		/// <param name="message"> encrypted container from NodeOriginator
		/// @throws CryptoLibException
		///             on wrong content. </param>
		public virtual void LoadCryptSection(byte[] message)
		{
			// Clear earlier state first so a failed load never leaves a mix of old and new
			// sections.
			cryptSections = null;
			encryptedData = null;
			originatorCert = null;
			try
			{
				using (DataInputStream din = new DataInputStream(new MemoryStream(message)))
				{
					// Sections are read in order until the first XXX_CRYPT section; CERTCRYPT or
					// unknown sections before it are consumed, and reaching the end of input first
					// is a format error.
					while (true)
					{
						string sectName = readCString(din);
						if (sectName == null)
						{
							throw new CryptoLibException(2006, "no type field");
						}
						// Only the suffix after the first three characters is compared, so any
						// three-character prefix ending in _CRYPT is accepted.
						if (sectName.Length > 3 && Utils.Equals(sectName.Substring(3), "_CRYPT"))
						{
							string fieldName = readCString(din);
							if (!Utils.Equals(fieldName, "MULTI"))
							{
								throw new CryptoLibException(2006, "MULTI field expected, got: " + fieldName);
							}
							// Every length field is capped by the whole message size, so a corrupt
							// count cannot allocate more than the input could hold.
							int recipientCount = readLength(din, message.Length);
							cryptSections = new Section[recipientCount];
							for (int i = 0; i < recipientCount; i++)
							{
								byte[] crt = new byte[readLength(din, message.Length)];
								din.readFully(crt);
								// This four-byte field is read and discarded to keep the stream
								// aligned with the next field.
								din.readIntLE();
								string CRYPTName = readCString(din);
								if (CRYPTName.Length <= 3 || !Utils.Equals(CRYPTName.Substring(3), "_CRYPT"))
								{
									throw new CryptoLibException(2006, "no XXX_CRYPT field");
								}
								byte[] enKey = new byte[readLength(din, message.Length)];
								din.readFully(enKey);
								cryptSections[i] = new Section(this, crt, enKey);
							}
							byte[] encData = new byte[readLength(din, message.Length)];
							din.readFully(encData);
							encryptedData = encData;
							// Loading stops after the encrypted data; any bytes that follow are
							// ignored.
							return;
						}
						else
						{
							if (Utils.Equals(sectName, "CERTCRYPT"))
							{
								byte[] cert = new byte[readLength(din, message.Length)];
								din.readFully(cert);
								originatorCert = cert;
							}
							else
							{
								// Unknown sections are skipped by their own length, which is not
								// checked against the message size.
								int buffLenforskip = din.readIntLE();
								din.skipBytes(buffLenforskip);
							}
						}
					}
				}
			}
			catch (CryptoLibException e)
			{
				throw;
			}
			catch (Exception e)
			{
				// Any non-library failure, such as a truncated stream, is reported as format error
				// 2006.
				throw new CryptoLibException(2006, e.ToString());
			}
		}

		/// <summary>
		/// Reads a little-endian length and rejects negatives or values above limit, e.g. limit 100
		/// rejects 101.
		/// </summary>
		private static int readLength(DataInputStream din, int limit)
		{
			int len = din.readIntLE();
			if (len < 0 || len > limit)
			{
				throw new CryptoLibException(2006, "wrong length field: " + len);
			}
			return len;
		}


		/// <summary>
		/// Container's certificates, originator first.
		/// </summary>
		/// <returns> encoded certificates of recipients
		///  </returns>
		public virtual byte[][] getCertificates()
		{
			if (cryptSections == null)
			{
				return null;
			}
			// Slot 0 holds the originator certificate, which may be null if no CERTCRYPT section
			// was seen; recipients follow from slot 1.
			byte[][] res = new byte[cryptSections.Length + 1][];
			res[0] = originatorCert;
			for (int i = 0; i < cryptSections.Length; i++)
			{
				res[i + 1] = cryptSections[i].cert;
			}
			return res;
		}

		/// <summary>
		/// Decrypts IndexKey.
		/// </summary>
		/// <param name="privateKey"> recipient's private key </param>
		/// <param name="password"> password of recipient's private key </param>
		/// <param name="originatorCert"> originator cert, may be null </param>
		/// <returns> decrypted index key </returns>
		/// <exception cref="CryptoLibException"> on any exception  </exception>
		public virtual byte[] decryptIndexKey(int index, byte[] privateKey, byte[] password, byte[] originatorCert)
		{
			// Returns null instead of throwing when nothing is loaded, no key is given or index is
			// out of range.
			if (privateKey == null || cryptSections == null || cryptSections.Length == 0 || encryptedData == null || index < 0 || index >= cryptSections.Length)
			{
				return null;
			}
			Section multicryptSection = cryptSections[index];
			// A caller-supplied originator certificate takes precedence over the one read from the
			// container.
			if (originatorCert == null)
			{
				originatorCert = this.originatorCert;
			}
			if (originatorCert == null)
			{
				throw new CryptoLibException(2011);
			}
			byte[] res = CSP.DecryptData(multicryptSection.ekey, privateKey, password, originatorCert, multicryptSection.cert, null);
			// Only a 32-byte result counts as a valid index key; any other length yields null.
			if (res == null || res.Length != 32)
			{
				return null;
			}
			return res;
		}

		/// <summary>
		/// Decrypts IndexKey.
		/// </summary>
		/// <param name="privateKey"> recipient's private key </param>
		/// <param name="password"> password of recipient's private key </param>
		/// <param name="originatorCert"> originator cert, may be null
		///          </param>
		/// <returns> decrypted index key </returns>
		/// <exception cref="CryptoLibException">
		///             on any exception  </exception>
		public virtual byte[] decryptKey(byte[] recipientCert, byte[] privateKey, byte[] password, byte[] originatorCert)
		{
			if (privateKey == null || cryptSections == null || cryptSections.Length == 0 || encryptedData == null)
			{
				return null;
			}
			for (int index = 0; index < cryptSections.Length; index++)
			{
				// With no recipient certificate, the first section whose certificate matches the
				// private key is used; otherwise certificates are compared byte for byte.
				if (recipientCert == null ? CSP.CheckKeyPair(cryptSections[index].cert, privateKey, password) : Utils.Equals(recipientCert, cryptSections[index].cert))
				{
					return decryptIndexKey(index, privateKey, password, originatorCert);
				}
			}
			return null;
		}

		/// <summary>
		/// Decrypts data with specified index key.
		/// </summary>
		/// <param name="key"> IndexKey </param>
		/// <returns> plain data </returns>
		/// <exception cref="CryptoLibException">
		///             on any errors  </exception>
		public virtual byte[] decryptData(byte[] key)
		{
			if (encryptedData == null)
			{
				return null;
			}
			// Layout is an 8-byte IV, the ciphertext and an 8-byte MAC, so data shorter than 16
			// bytes cannot be split.
			Gost28147Gamming gg = new Gost28147Gamming(null, key, Utils.subarray(encryptedData, 0, 8));
			byte[] raw = Utils.subarray(encryptedData, 8, encryptedData.Length - 16);
			byte[] mac = Utils.subarray(encryptedData, encryptedData.Length - 8, 8);
			Gost28147MAC m = new Gost28147MAC(null, key);
			gg.ProcessBlocks(raw);
			// The MAC is computed over the decrypted bytes, so decryption must come first.
			m.Eval(raw);
			byte[] calcMac = Utils.toByteArray(m.getMAC());
			if (!Utils.Equals(mac, calcMac))
			{
				// On MAC mismatch nothing is returned, so unverified plaintext never reaches the
				// caller.
				throw new CryptoLibException(2004);
			}
			return raw;
		}
		/// <summary>
		/// Reads Length CString from DataInputStream.
		/// </summary>
		/// <param name="in">
		///         the data input stream </param>
		/// <returns> the string or null on EOF </returns>
		/// <exception cref="IOException">
		///             on any reading errors </exception>

		protected internal virtual string readCString(DataInputStream @in)
		{
			int ch = @in.ReadByte();
			StringBuilder sb = new StringBuilder();
			for (; ch >= 0; ch = @in.ReadByte())
			{
				// Byte values above 128 abort the read; 128 itself is still accepted.
				if (ch > 128)
				{
					throw new FormatError(this, "wrong section type name: " + sb.ToString() + ", next code: 0x" + ch.ToString("x"));
				}
				if (ch == 0)
				{
					break;
				}
				sb.Append((char)ch);
			}
			string r = sb.ToString();
			// End of input before the zero terminator returns null, even if some characters were
			// read.
			if (ch < 0)
			{
				return null;
			}
			return r;
		}

		/// <summary>
		/// Container format error exception.
		/// </summary>
		public class FormatError : CryptoLibException
		{
			private readonly MultiCrypt outerInstance;

			internal const long serialVersionUID = -9106574248199538137L;

			public FormatError(MultiCrypt outerInstance, string msg) : base(2006, msg)
			{
				this.outerInstance = outerInstance;
			}
		}

		/// <summary>
		/// The Class Section.
		/// </summary>
		public class Section
		{
			private readonly MultiCrypt outerInstance;

			public byte[] cert;
			public byte[] ekey;

			public Section(MultiCrypt outerInstance, byte[] cert, byte[] ekey)
			{
				this.outerInstance = outerInstance;
				this.cert = cert;
				this.ekey = ekey;
			}


		}
	}

}
