/*
 * Holds a private key as a version, an algorithm, an octet-string content and optional attributes,
 * and signs with it. The key bytes live in keydata. Encode writes them into the content either
 * wrapped as an integer or raw, depending on format, and Decode picks the format by whether the
 * content parses as an integer. The public key identifier is kept as an attribute whose OID also
 * depends on format. Signing resolves a signer from a caller-supplied algorithm token, checks it
 * against this key's algorithm, and passes keydata to it.
 */
using System;

namespace CSPLibNET2
{
	public class PrivateKeyInfo : Sequence, ByteStorage
	{
		public const int FormatCnt = 1;
		public const int FormatP8 = 2;
		/// <summary>
		/// Static setting read by each constructor to pick the initial format; a change affects
		/// only keys created afterwards.
		/// </summary>
		public static int s_keyFormat = FormatCnt;

		public int format = 0;

		public ShortInteger ver = new ShortInteger();
		public ObjectToken alg = new ObjectToken();
		public OctetString cont = new OctetString();
		public ObjectTokenList attributes = new ObjectTokenList();

		public byte[] keydata = null;

		public PrivateKeyInfo()
		{
			// Maps the static setting: 0 or 2 give FormatCnt, and 1 or 3 give FormatP8. So the
			// default value FormatCnt (1) yields FormatP8, and any other value leaves format 0,
			// which Encode treats like FormatP8.
			switch (s_keyFormat)
			{
			case 0:
			case 2:
				format = FormatCnt;
				break;
			case 1:
			case 3:
				format = FormatP8;
				break;
			}
			add(ver);
			add(alg);
			add(cont); //content depends on format (see Decode/Encode/)
			add(attributes.IN(0xA0).optional());
		}

		/// <summary>
		/// Runs this() first so the fields are wired and the format chosen before setPublicKeyId
		/// picks its attribute OID.
		/// </summary>
		public PrivateKeyInfo(byte[] privateKey, PublicKeyInfo pki)
			: this()
		{
			ver.value = 0;
			alg.CopyFrom(pki.alg);
			setBytes(privateKey);
			setPublicKeyId(pki.getKeyId());
		}

		/// <summary>
		/// Returns a new empty key, not a copy of this one's values.
		/// </summary>
		public override object Clone()
		{  
			return new PrivateKeyInfo();
		}

		public byte[] getToken()
		{ 
			return EncodeByteArray();
		}

		public PrivateKeyInfo setToken(byte[] token)
		{
			DecodeByteArray(token);
			return this;
		}

		/// <summary>
		/// Decodes into this object itself, so a success replaces its state; returns false only for
		/// decode errors.
		/// </summary>
		public bool canSetToken(byte[] token)
		{
			try
			{
				DecodeByteArray(token);
				return true;
			}
			catch (Codec.EDecode)
			{
				return false;
			}
		}

		public int getFormat()
		{
			return format;
		}

		public void setFormat(int format_)
		{
			format = format_;
		}

		/// <summary>
		/// A content that decodes as an integer becomes keydata with FormatCnt; otherwise the raw
		/// content bytes are used with FormatP8.
		/// </summary>
		public override bytesource Decode(bytesource src)
		{
			bytesource ret = base.Decode(src);
			try
			{
				LongInteger lintOctet = new LongInteger();
				lintOctet.DecodeByteArray(cont.value);
				keydata = lintOctet.value;
				format = FormatCnt;
			}
			catch (Codec.EDecode)
			{
				keydata = cont.value;
				format = FormatP8;
			}
			return ret;
		}

		public override void Encode(bytesink buf)
		{
			if (format == FormatCnt)
			{
				LongInteger lintOctet = new LongInteger();
				lintOctet.value = keydata;
				cont.value = lintOctet.EncodeByteArray();
			}
			else
			{
				cont.value = keydata;
			}
			base.Encode(buf);
		}


		/// <summary>
		/// Removes all existing attributes first, so only the identifier remains.
		/// </summary>
		public void setPublicKeyId(byte[] id)
		{
			attributes.clear();
			PublicKeyIdentifierAttribute attPkId = (PublicKeyIdentifierAttribute)attributes.put(
				(format == FormatCnt) ? PublicKeyIdentifierAttribute.getoid() : PublicKeyIdentifierAttributeP9.getoid()
			);
			attPkId.id.value = id;
		}

		/// <summary>
		/// Looks under both identifier OIDs and returns null when neither is present.
		/// </summary>
		public byte[] getPublicKeyId()
		{
			Codec attr = attributes.get(PublicKeyIdentifierAttribute.getoid());
			PublicKeyIdentifierAttribute attPkId = attr as PublicKeyIdentifierAttribute;
			if (attPkId == null)
			{
				attPkId = attributes.get(PublicKeyIdentifierAttributeP9.getoid()) as PublicKeyIdentifierAttribute;
			}
			if (attPkId == null)
				return null;
			return attPkId.id.value;
		}

		public byte[] getBytes()
		{
			return keydata;
		}

		public void setBytes(byte[] value)
		{
			keydata = value;
			updated();
		}

		public Signer getSigner()
		{
			return alg.getObject() as Signer;
		}

		public Hasher getHasher()
		{
			return (alg.getObject() as Signer).getHasher();
		}

		// data signs
		public byte[] EvalDataSign(byte[] message, ObjectToken signerAlg, ObjectToken hasherAlg)
		{
			// Works on a copy of signerAlg, and the resolved signer must accept this key's
			// algorithm object. Without hasherAlg the signer's own hasher is used, and every
			// failure throws CryptoLibException 10100.
			ObjectToken altSigner = new ObjectToken(signerAlg);
			altSigner.getObjectAnyway();
			if (altSigner.getObject() is Signer)
			{
				Signer signer = (Signer)altSigner.getObject();
				if(!signer.ValidateParameters(alg.getObject()))
					throw new CryptoLibException(10100, 
						"PublickeyInfo::EvalDataSign. Unacceptable signer parameters");
				if (hasherAlg != null)
				{
					ObjectToken altHasher = new ObjectToken(hasherAlg);
					altHasher.getObjectAnyway();
					if (altHasher.getObject() is Hasher)
					{
						Hasher hasher = (Hasher)altHasher.getObject();
						if(!hasher.ValidateParameters(alg.getObject()))
							throw new CryptoLibException(10100, 
								"PublickeyInfo::EvalDataSign. Unacceptable hasher parameters");
						return signer.EvalDataSign(message, hasher, getBytes());
					}
					throw new CryptoLibException(10100, 
						"PublickeyInfo::EvalDataSign. No hasher available");
				}
				return signer.EvalDataSign(message, signer.getHasher(), getBytes());
			}
			throw new CryptoLibException(10100, 
				"PublickeyInfo::EvalDataSign. No signer available");
		}
    
		// hash signs
		public byte[] EvalHashSign(byte[] hash, ObjectToken signerAlg)
		{
			// Signs a precomputed hash with keydata, using the same signer resolution and check as
			// EvalDataSign and no hasher.
			ObjectToken altSigner = new ObjectToken(signerAlg);
			altSigner.getObjectAnyway();
			if (altSigner.getObject() is Signer)
			{
				Signer signer = (Signer)altSigner.getObject();
				if(!signer.ValidateParameters(alg.getObject()))
					throw new CryptoLibException(10100, 
						"PublickeyInfo::EvalDataSign. Unacceptable signer parameters");
				return signer.EvalSign(hash, getBytes());
			}
			throw new CryptoLibException(10100, 
				"PublickeyInfo::EvalDataSign. No signer available");
		}

		public byte[] EvalDataHash(byte[] message) 
		{
			try 
			{
				// Any failure, including a key algorithm that is not a Signer, is rethrown as
				// CryptoLibException 2001.
				return ((Signer)alg.getObject()).getHasher().EvalHash(message);
			}
			catch (Exception ex)
			{
				throw new CryptoLibException(2001, "PrivateKeyInfo.EvalDataHash: " + ex);
			}
		}

		/// <summary>
		/// Same steps as the two-argument constructor, applied to an existing instance.
		/// </summary>
		public void set(byte[] privateKey, PublicKeyInfo pki)
		{
			ver.value = 0;
			alg.CopyFrom(pki.alg);
			setBytes(privateKey);
			setPublicKeyId(pki.getKeyId());
		}
	}
}
