/*
 * Implements password-based encryption schemes as ASN.1 parameter sequences. PBES2 derives a key
 * through its PBKDF2 parameters and hands it to the cipher object registered under
 * encryptionScheme. On its first Encrypt with empty parameters it fills in a random 32-byte salt,
 * 10000 iterations, HMAC GOST 34.311 and a GOST 28147 cipher. PBKDF2 runs the derivation loop
 * itself over a registry-supplied keyed hasher, or passes the HMAC-SHA cases to BouncyCastle.
 * PBESha3DESCBC derives a triple-DES key and IV with the PKCS#12 generator and runs CBC with
 * padding.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace CSPLibNET2
{
	/// <summary>
	/// PBKDF2-params (RFC 8018): salt, iterationCount, keyLength OPTIONAL, prf OPTIONAL
	/// (hmacWithSHA1 when absent). A prf the registry knows as a KeyedHasher (HMAC GOST 34.311)
	/// is run here; the HMAC-SHA prfs are BouncyCastle's Pkcs5S2ParametersGenerator.
	/// </summary>
	public class PBKDF2 : Sequence
	{
		public OctetString salt = new OctetString();
		public ShortInteger iterationCount = new ShortInteger();
		public ShortInteger keyLength = new ShortInteger();
		public ObjectToken prf = new ObjectToken();

		public PBKDF2()
		{
			add(salt);
			add(iterationCount);
			add(keyLength.optional());
			add(prf.optional());
		}

		public static string getoid()
		{
			return "1.2.840.113549.1.5.12";
		}

		public override object Clone()
		{
			return new PBKDF2();
		}

		public byte[] DeriveKey(byte[] password, int keyLen)
		{
			// A prf object that is a KeyedHasher takes the hand-written loop; anything else,
			// including an absent prf, falls through to the OID switch below.
			if (prf.getObjectOrNull() is Interface.KeyedHasher)
			{
				Interface.KeyedHasher mac = (Interface.KeyedHasher)prf.getObject();
				mac.SetKey(password);
				byte[] key = new byte[keyLen];
				// Block i yields U1 = PRF(salt || i as four big-endian bytes), Uk = PRF(Uk-1), and
				// T = U1 xor ... xor Uc. Blocks are appended until keyLen bytes are filled, so a
				// 32-byte hasher with keyLen 40 gives block 1 whole and the first 8 bytes of block
				// 2.
				for (int done = 0, block = 1; done < keyLen; block++)
				{
					byte[] u = mac.EvalHash(Utils.arrayconcat(salt.value, new byte[] { (byte)(block >> 24), (byte)(block >> 16), (byte)(block >> 8), (byte)block }));
					byte[] t = Utils.clone(u);
					for (int i = 1; i < iterationCount.value; i++)
					{
						u = mac.EvalHash(u);
						for (int j = 0; j < t.Length; j++)
							t[j] ^= u[j];
					}
					int n = System.Math.Min(t.Length, keyLen - done);
					Utils.bytearraycopy(t, 0, key, done, n);
					done += n;
				}
				return key;
			}
			IDigest digest;
			switch (prf.getoid())
			{
				// An absent prf (null OID) means hmacWithSHA1, the RFC 8018 default.
				case null:
				case "1.2.840.113549.2.7": digest = new Sha1Digest(); break;
				case "1.2.840.113549.2.9": digest = new Sha256Digest(); break;
				case "1.2.840.113549.2.10": digest = new Sha384Digest(); break;
				case "1.2.840.113549.2.11": digest = new Sha512Digest(); break;
				default: throw new CryptoLibException("PBKDF2: unknown prf " + prf.getoid());
			}
			Pkcs5S2ParametersGenerator gen = new Pkcs5S2ParametersGenerator(digest);
			gen.Init(password, salt.value, iterationCount.value);
			// The algorithm name only picks the key-parameter type; the key is keyLen * 8 bits of
			// PBKDF2 output, so keyLen 32 gives 256 bits.
			return ((KeyParameter)gen.GenerateDerivedParameters("AES", keyLen * 8)).GetKey();
		}
	}

	/// <summary>
	/// PBES2-params (RFC 8018): keyDerivationFunc (PBKDF2) and encryptionScheme, a registered
	/// Cypher. A new object encrypts with PBKDF2 over HMAC GOST 34.311 and GOST 28147 CFB.
	/// </summary>
	public class PBES2 : Sequence
	{
		public ObjectToken keyDerivationFunc = new ObjectToken();
		public ObjectToken encryptionScheme = new ObjectToken();

		public PBES2()
		{
			add(keyDerivationFunc);
			add(encryptionScheme);
		}

		public static string getoid()
		{
			return "1.2.840.113549.1.5.13";
		}

		public override object Clone()
		{
			return new PBES2();
		}

		public byte[] Encrypt(byte[] data, byte[] password)
		{
			// Parameters are generated only when none are present, so a decoded or already-used
			// object keeps its stored salt and cipher.
			if (!keyDerivationFunc.hasObject())
			{
				PBKDF2 kdf = (PBKDF2)keyDerivationFunc.CreateObject(PBKDF2.getoid());
				Dstu4145Rng rng = new Dstu4145Rng();
				kdf.salt.setValue(rng.NextBytes(32));
				kdf.iterationCount.value = 10000;
				kdf.prf.CreateObject(HMACGost34311.getoid());
				// GOST 28147 CFB; generating a key draws its IV
				((Interface.SymmetricKeyGenerator)encryptionScheme.CreateObject("1.2.804.2.1.1.1.1.1.1.3")).GenerateKey(rng.NextBytes(32));
				updated();
			}
			return getCypher().Encrypt(data, DeriveKey(password));
		}

		/// <summary>
		/// Both keyDerivationFunc and encryptionScheme must already hold objects; unlike Encrypt,
		/// nothing is generated here.
		/// </summary>
		public byte[] Decrypt(byte[] data, byte[] password)
		{
			return getCypher().Decrypt(data, DeriveKey(password));
		}

		internal Interface.Cypher getCypher()
		{
			return (Interface.Cypher)encryptionScheme.getObject();
		}

		internal byte[] DeriveKey(byte[] password)
		{
			PBKDF2 kdf = (PBKDF2)keyDerivationFunc.getObject();
			// A keyLength present in the parameters overrides the cipher's own key length.
			return kdf.DeriveKey(password, kdf.keyLength.present() ? kdf.keyLength.value : getCypher().GetKeyLength());
		}
	}

	/// <summary>
	/// pbeWithSHAAnd3-KeyTripleDES-CBC (PKCS#12): pkcs-12PbeParams salt and iterations; key and
	/// IV derived with BouncyCastle's Pkcs12ParametersGenerator over SHA-1.
	/// </summary>
	public class PBESha3DESCBC : Sequence
	{
		public OctetString salt = new OctetString();
		public ShortInteger iterations = new ShortInteger();

		public PBESha3DESCBC()
		{
			add(salt);
			add(iterations);
		}

		public static string getoid()
		{
			return "1.2.840.113549.1.12.1.3";
		}

		public override object Clone()
		{
			return new PBESha3DESCBC();
		}

		/// <summary>
		/// password in the PKCS#12 form (UTF-16BE with two zero bytes at the end).
		/// </summary>
		public byte[] Decrypt(byte[] data, byte[] password)
		{
			return Crypt(data, password, false);
		}

		public byte[] Encrypt(byte[] data, byte[] password)
		{
			return Crypt(data, password, true);
		}

		internal byte[] Crypt(byte[] data, byte[] password, bool encrypt)
		{
			Pkcs12ParametersGenerator gen = new Pkcs12ParametersGenerator(new Sha1Digest());
			// The same password, salt and iteration count give the same key and IV, so decryption
			// reproduces what encryption used.
			gen.Init(password, salt.value, iterations.value);
			PaddedBufferedBlockCipher c = new PaddedBufferedBlockCipher(new CbcBlockCipher(new DesEdeEngine()));
			// 192 bits of key and 64 bits of IV, one DES block, as CBC needs.
			c.Init(encrypt, gen.GenerateDerivedParameters("DESEDE", 192, 64));
			// DoFinal adds PKCS#7 padding when encrypting and strips it when decrypting.
			return c.DoFinal(data);
		}
	}
}
