/*
 * Holds a password-protected container: an authenticated-safe content whose bytes encode a list of
 * entries, plus MAC data over those bytes. Decode fills the entry list from the content, the Add
 * methods append entries, and the Get methods walk entries by index. Export encodes the list back
 * into the content and computes a fresh HMAC over it. The password set at construction or by
 * SetPassword is shared by certificate encryption and the MAC, and Verify recomputes the MAC from
 * the stored salt and iteration count.
 */
using System;

namespace CSPLibNET2
{
	public class PfxContainer : Sequence
	{
		/// <summary>
		/// Raw password bytes as given; each use converts them, with cp1251ToUtf8 for encryption
		/// and Pkcs12PasswordFormat for the MAC.
		/// </summary>
		protected byte[] pwd;

		public ShortInteger version = new ShortInteger();
		public ObjectToken authSafe = new ObjectToken();

		/// <summary>
		/// Not part of the encoded sequence; Decode fills it from authSafe's content and Export
		/// writes it back.
		/// </summary>
		public ObjectTokenList authSafeSeq = new ObjectTokenList();
		public Sequence macData = new Sequence();
		public Sequence mac = new Sequence();
		public ObjectToken digestAlgorithm = new ObjectToken();
		public OctetString digestValue = new OctetString();
		public OctetString macSalt = new OctetString();
		public ShortInteger iterations = new ShortInteger();

		public PfxContainer(byte[] password)
		{
			add(version);
			add(authSafe);
			// The MAC structure and the iteration count are marked optional.
			add(macData.add(mac.add(digestAlgorithm).add(digestValue).optional()).add(macSalt).add(iterations.optional()));
			version.value = 3;
			iterations.value = 1;
			SetPassword(password, 0);
		}

		/// <summary>
		/// A non-positive iterCount keeps the current iteration count, which is how the constructor
		/// leaves it at 1.
		/// </summary>
		public void SetPassword(byte[] password, int iterCount)
		{
			pwd = password;
			if (iterCount > 0)
				iterations.value = iterCount;
		}

		/// <summary>
		/// Puts an encrypted-data entry into the list and encrypts the encoded bag list with PBES2
		/// under the password. Each certificate is carried in a ShroudedKeyBag, a bag type that
		/// GetCertificate also accepts.
		/// </summary>
		public void AddCertificates(byte[][] certs)
		{
			CMSEncryptedData enc = authSafeSeq.put(CMSEncryptedData.getoid()) as CMSEncryptedData;
			if (enc != null)
			{
				enc.encryptedContentInfo.type.value = CMSContent.getoid();
				PBES2 pbes = enc.encryptedContentInfo.encrAlg.CreateObject(PBES2.getoid()) as PBES2;
				if (pbes != null)
				{
					ObjectTokenList certseq = new ObjectTokenList();
					foreach (byte[] cert in certs)
					{
						ShroudedKeyBag bag = certseq.put(ShroudedKeyBag.getoid()) as ShroudedKeyBag;
						bag.value = cert;
					}
					enc.encryptedContentInfo.encrContent.value = pbes.Encrypt(certseq.EncodeByteArray(), Utils.cp1251ToUtf8(pwd));
					enc.encryptedContentInfo.encrContent.updated();
				}
				else throw new Exception("Can't make PBES2");
			}
			else throw new Exception("Can't make CMSEncryptedData in authSafeSeq");
		}

		/// <summary>
		/// Adds an unencrypted content entry holding one bag with the given key bytes and, when one
		/// is supplied, the public key identifier.
		/// </summary>
		public void AddShroudedKey(byte[] pk8, byte[] pkId)
		{
			CMSContent content = authSafeSeq.put(CMSContent.getoid()) as CMSContent;
			if (content != null)
			{
				ObjectTokenList bags = new ObjectTokenList();
				ShroudedKeyBag bag = bags.put(ShroudedKeyBag.getoid()) as ShroudedKeyBag;
				bag.value = pk8;
				if (pkId != null)
					bag.setLocalPublicKeyId(pkId);
				content.setBytes(bags.EncodeByteArray());
			}
			else throw new Exception("Can't make CMSEncryptedData");
		}

		/// <summary>
		/// Counts bags across all encrypted-data entries in order, with ctype selecting the next
		/// entry carrying that OID. The index is global across entries: two entries of three bags
		/// each make index 4 the second bag of the second entry. Bags with empty values still use
		/// up an index. Throws EWrongIndex with the number of bags seen when the index is not
		/// reached.
		/// </summary>
		public byte[] GetCertificate(int index)
		{
			int certIndex = 0;
			int ctype = 0;
			while (true)
			{
				Codec ct = authSafeSeq.get(CMSEncryptedData.getoid(), ctype);
				if (ct == null) break;
				if (ct is CMSEncryptedData)
				{
					CMSEncryptedData enc = ct as CMSEncryptedData;
					if (enc.encryptedContentInfo.encrAlg.getObject() is PBES2)
					{
						PBES2 pbes = enc.encryptedContentInfo.encrAlg.getObject() as PBES2;
						ObjectTokenList bags = new ObjectTokenList();
						bags.DecodeByteArray(pbes.Decrypt(enc.encryptedContentInfo.encrContent.value, Utils.cp1251ToUtf8(pwd)));
						for (int i = 0; i < bags.count(); i++)
						{
							ObjectToken obt = bags.at(i) as ObjectToken;
							if (obt.getObject() is ShroudedKeyBag)
							{
								ShroudedKeyBag skb = obt.getObject() as ShroudedKeyBag;
								if (certIndex == index && skb.value != null && skb.value.Length != 0)
								{
									return skb.value;
								}
								certIndex++;
							}
							else if (obt.getObject() is CertificateBag)
							{
								CertificateBag skb = obt.getObject() as CertificateBag;
								if (certIndex == index && skb.value != null && skb.value.Length != 0)
								{
									return skb.certBytes();
								}
								certIndex++;
							}
						}
					}
				}
				ctype++;
			}
			throw new EWrongIndex(certIndex, "Certificate not found");
		}

		/// <summary>
		/// Same walk over the content entries; returns the key bytes and sets pkId from the
		/// matching bag.
		/// </summary>
		public byte[] GetShroudedKey(int index, out byte[] pkId)
		{
			int keyIndex = 0;
			int ctype = 0;
			while (true)
			{
				Codec ct = authSafeSeq.get(CMSContent.getoid(), ctype);
				if (ct == null) break;
				if (ct is CMSContent)
				{
					CMSContent enc = ct as CMSContent;
					ObjectTokenList bags = new ObjectTokenList();
					bags.DecodeByteArray(enc.getBytes());
					for (int i = 0; i < bags.count(); i++)
					{
						if (bags.count() > 0 && bags.at(i) is ObjectToken)
						{
							ObjectToken skmark = bags.at(i) as ObjectToken;
							if (skmark.getObject() is ShroudedKeyBag)
							{
								ShroudedKeyBag skb = skmark.getObject() as ShroudedKeyBag;
								if (keyIndex == index && skb.value != null && skb.value.Length != 0)
								{
									pkId = skb.getLocalPublicKeyId();
									return skb.value;
								}
								keyIndex++;
							}
						}
					}
				}
				ctype++;
			}
			throw new EWrongIndex(keyIndex, "Shrouded key not found");
		}

		/// <summary>
		/// After the base decode, the entry list is decoded from the content bytes only when
		/// authSafe holds a CMSContent; otherwise the list stays as it was.
		/// </summary>
		public override bytesource Decode(bytesource src)
		{
			bytesource ret = base.Decode(src);
			if (authSafe.getObject() is CMSContent)
			{
				CMSContent cont = authSafe.getObject() as CMSContent;
				byte[] value = cont.getBytes();
				authSafeSeq.DecodeByteArray(value);
			}
			return ret;
		}

		/// <summary>
		/// Converts from the system default code page to UTF-16 little-endian and appends a
		/// two-byte zero terminator, as the PKCS#12 password format requires.
		/// </summary>
		public static byte[] Pkcs12PasswordFormat(byte[] password)
		{
			byte[] arrpw = System.Text.Encoding.Convert(System.Text.Encoding.GetEncoding(0), System.Text.Encoding.Unicode, password);
			return Utils.arrayconcat(arrpw, new byte[2] { 0, 0 });
		}

		/// <summary>
		/// Rounds up to a multiple of block, e.g. roundup(33, 32) = 64 and roundup(0, 32) = 0.
		/// </summary>
		static public int roundup(int value, int block)
		{
			return ((value + block - 1) / block) * block;
		}

		/// <summary>
		/// Repeats src cyclically to fill dest; src must be non-empty whenever dest is.
		/// </summary>
		static public void fill(byte[] dest, byte[] src)
		{
			for (int i = 0; i < dest.Length; i++)
				dest[i] = src[i % src.Length];
		}

		/// <summary>
		/// Applies the hash iter times in total, and any iter below 2 gives a single hash.
		/// </summary>
		static public byte[] RepHash(Hasher hasher, int iter, byte[] data)
		{
			byte[] ret = hasher.EvalHash(data);
			for (int i = 1; i < iter; i++)
				ret = hasher.EvalHash(ret);
			return ret;
		}

		/// <summary>
		/// Builds the PKCS#12-style input: 32 bytes of ID 3 for MAC material, then salt and
		/// password each repeated to a multiple of 32 bytes. With a 32-byte salt and a 10-byte
		/// password the input is 32 + 32 + 32 = 96 bytes, which is then hashed iter times.
		/// </summary>
		static public byte[] Pkcs12DeriveGostMacKey(Hasher hasher, byte[] salt, byte[] password, int iter)
		{
			byte MacKeyMaterial = 3;
			int u = 32;
			byte[] D = new byte[u];
			Utils.arrayset(D, 0, D.Length, MacKeyMaterial);
			byte[] xpwd = new byte[roundup(password.Length, u)];
			byte[] xslt = new byte[roundup(salt.Length, u)];
			fill(xpwd, password);
			fill(xslt, salt);
			byte[] encpar = Utils.arraysconcat(new byte[][] { D, xslt, xpwd });
			return RepHash(hasher, iter, encpar);
		}

		/// <summary>
		/// Re-encodes the entry list into a new content and uses the GOST 34.311 hasher, a fresh
		/// 32-byte salt and 1000 iterations, overriding SetPassword's count. The HMAC is computed
		/// over exactly the bytes stored in the content.
		/// </summary>
		public byte[] Export()
		{
			CMSContent cont = authSafe.CreateObject(CMSContent.getoid()) as CMSContent;
			if (cont == null)
				throw new System.Exception("Wrong pfx.authSafe format");
			bytesink sink = new bytesink();
			authSafeSeq.Encode(sink);
			Gost34311Hasher hasher = digestAlgorithm.CreateObject(Gost34311Hasher.getoid()) as Gost34311Hasher;
			macSalt.value = new Dstu4145Rng().nextBytes(32);
			iterations.value = 1000;
			byte[] pwd = Pkcs12PasswordFormat(this.pwd);
			byte[] deriveKey = Pkcs12DeriveGostMacKey(hasher, macSalt.value, pwd, iterations.value);
			HMAC hmac = new HMAC(hasher);
			hmac.SetKey(deriveKey);
			byte[] data = sink.getBytes();
			cont.setBytes(data);
			digestValue.value = hmac.EvalHash(data);
			mac.updated();
			iterations.updated();
			return EncodeByteArray();
		}

		/// <summary>
		/// Throws if the content or digest algorithm has the wrong type; otherwise returns whether
		/// the stored digest equals the HMAC recomputed from the stored salt and iterations.
		/// </summary>
		public bool Verify()
		{
			if (!(authSafe.getObject() is CMSContent))
				throw new System.Exception("Wrong pfx.authSafe format");
			CMSContent content = authSafe.getObject() as CMSContent;
			if(!(digestAlgorithm.getObject() is Gost34311Hasher))
				throw new System.Exception("Wrong pfx.digestAlgorithm: Gost34311 required.");
			Gost34311Hasher hasher = digestAlgorithm.getObject() as Gost34311Hasher;
			byte[] pwd = Pkcs12PasswordFormat(this.pwd);
			byte[] deriveKey = Pkcs12DeriveGostMacKey(hasher, macSalt.value, pwd, iterations.value);
			HMAC hmac = new HMAC(hasher);
			hmac.SetKey(deriveKey);
			byte[] data = content.getBytes();
			byte[] check = hmac.EvalHash(data);
			return Utils.equals(digestValue.value, check);
		}

		}
}
