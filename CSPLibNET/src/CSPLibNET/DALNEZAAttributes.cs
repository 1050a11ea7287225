/*
 * Models a private key container as an ASN.1 sequence with four parts: a version, an algorithm
 * identifier, the key bytes and an optional [0]-tagged list of attributes keyed by OID. The other
 * types in this file are the attributes stored in that list. The getters look an attribute up by
 * its type's getoid() value and return null when the lookup gives nothing. The setters call
 * attributes.put with the same OID and then attributes.updated(), which marks the optional list as
 * changed. The PRNG parameters and the two public key identifiers are reached only through that
 * list.
 */
using System;

namespace CSPLibNET2
{
	public class DALNEZAPrivateKeyInfo : Sequence, Interface.ByteStorage
	{
		/// <summary>
		/// Версія цього формату.
		/// </summary>
		public ShortInteger ver = new ShortInteger();

		/// <summary>
		/// Дескриптор алгоритму,з яким використовується ключ.
		/// </summary>
		public ObjectToken alg = new ObjectToken();

		/// <summary>
		/// Власне закритий ключ.
		/// </summary>
		public OctetString data = new OctetString();

		/// <summary>
		/// Додаткові атрибути, як то id відкритого ключа та інші дані.
		/// </summary>
		public ObjectTokenList attributes = new ObjectTokenList();

		public DALNEZAPrivateKeyInfo()
		{
			add(ver);
			add(alg);
			add(data);
			// Tag 160 (0xA0) is the context-specific constructed tag [0]. Marking the list
			// optional lets a key without any attributes be represented.
			add(attributes.@in(160).optional());
		}

		/// <summary>
		/// Returns a new empty instance rather than a copy of this one's field values.
		/// </summary>
		public override System.Object Clone()
		{
			return new DALNEZAPrivateKeyInfo();
		}

		//------------------------------------------
		public byte[] getPublicKeyId()
		{
			// If the lookup yields null, the method returns null instead of an identifier.
			DALNEZAPublicKeyIdentifierAttribute a = (DALNEZAPublicKeyIdentifierAttribute)attributes.get(DALNEZAPublicKeyIdentifierAttribute.getoid());
			if (a == null)
			{
				return null;
			}
			return a.id.value;
		}

		//------------------------------------------
		public byte[] getPublicKey2Id()
		{
			DALNEZAPublicKey2IdentifierAttribute a = (DALNEZAPublicKey2IdentifierAttribute)attributes.get(DALNEZAPublicKey2IdentifierAttribute.getoid());
			if (a == null)
			{
				return null;
			}
			return a.id.value;
		}
		//------------------------------------------
		public Dstu4145Signer getPrivateKey2Params()
		{
			// The stored parameters are turned into a Dstu4145Signer through getDSTU4145Signer.
			// The result is null when the attribute is absent.
			DALNEZAPrivateKey2Parameters a = (DALNEZAPrivateKey2Parameters)attributes.get(DALNEZAPrivateKey2Parameters.getoid());
			if (a == null)
			{
				return null;
			}
			return a.getDSTU4145Signer();
		}
		//------------------------------------------
		public byte[] getPrivateKey2()
		{
			DALNEZAPrivateKey2Key a = (DALNEZAPrivateKey2Key)attributes.get(DALNEZAPrivateKey2Key.getoid());
			if (a == null)
			{
				return null;
			}
			// setPrivateKey2 applies the same Utils.reverseBits transform before storing. The
			// stored bytes and the bytes seen by callers therefore differ by that transform.
			return Utils.reverseBits(a.key.value);
		}
		//------------------------------------------
		public DALNEZAPrivateKeyPRNGParameters getPrivateKeyPRNGParams()
		{
			DALNEZAPrivateKeyPRNGParameters a = (DALNEZAPrivateKeyPRNGParameters)attributes.get(DALNEZAPrivateKeyPRNGParameters.getoid());
			if (a == null)
			{
				return null;
			}

			// Returns the stored attribute object itself, so changes the caller makes to it act on
			// this key info's attribute list.
			return a;
		}
		//------------------------------------------
		public byte[] getToken()
		{
			// Serialises the whole sequence, including the attribute list when it is present.
			return EncodeByteArray();
		}

		//------------------------------------------
		public DALNEZAPrivateKeyInfo setToken(byte[] token)
		{
			// Decodes into this instance's fields and returns this, so it can be chained, e.g. new
			// DALNEZAPrivateKeyInfo().setToken(bytes).
			DecodeByteArray(token);
			return this;
		}

		//=========================================
		public void set(byte[] privateKey, PublicKeyInfo pki)
		{
			// Writes version 0 and copies the algorithm identifier from the public key info, so
			// the private key is tagged with the public key's algorithm. The attributes are left
			// unchanged.
			ver.value = 0;
			alg.CopyFrom(pki.alg);
			setBytes(privateKey);
		}

		//------------------------------------------
		public virtual Interface.Signer getSigner()
		{
			// The cast requires the object created for alg to implement Interface.Signer;
			// otherwise an InvalidCastException is thrown.
			return (Interface.Signer)alg.getObject();
		}

		//------------------------------------------
		public virtual Interface.Hasher getHasher()
		{
			return ((Interface.Signer)alg.getObject()).getHasher();
		}

		//------------------------------------------
		public ObjectToken getAlg()
		{
			return alg;
		}

		//------------------------------------------
		public virtual byte[] getBytes()
		{
			return data.value;
		}

		//------------------------------------------
		public virtual void setBytes(byte[] value)
		{
			data.value = value;
			// updated() marks this token as changed, so the new value is taken into account when
			// encoding.
			updated();
		}

		//------------------------------------------
		public void setPublicKeyId(byte[] id)
		{
			// The id is written only when put returns a non-null entry for this OID.
			DALNEZAPublicKeyIdentifierAttribute a = (DALNEZAPublicKeyIdentifierAttribute)attributes.put(DALNEZAPublicKeyIdentifierAttribute.getoid());
			if (a != null)
			{
				a.id.value = id;
				attributes.updated();
			}
		}

		//------------------------------------------
		public void setPublicKey2Id(byte[] id)
		{
			((DALNEZAPublicKey2IdentifierAttribute)attributes.put(DALNEZAPublicKey2IdentifierAttribute.getoid())).id.value = id;
			// Marks the list as changed after the id is written, so the new attribute is encoded.
			attributes.updated();
		}

		//------------------------------------------
		public void setPrivateKey2Params(byte[] param)
		{
			((DALNEZAPrivateKey2Parameters)attributes.put(DALNEZAPrivateKey2Parameters.getoid())).param.DecodeByteArray(param);
			// param is filled by decoding the given bytes, not by assigning them.
			attributes.updated();
		}
		//------------------------------------------
		public void setPrivateKey2(byte[] enckey)
		{
			((DALNEZAPrivateKey2Key)attributes.put(DALNEZAPrivateKey2Key.getoid())).key.value = Utils.reverseBits(enckey);

			attributes.updated();
		}
		//------------------------------------------
		public void setPrivateKeyPRNGParams(DALNEZAPrivateKeyPRNGParameters prng_params)
		{
			DALNEZAPrivateKeyPRNGParameters a = (DALNEZAPrivateKeyPRNGParameters)attributes.put(DALNEZAPrivateKeyPRNGParameters.getoid());
			// The three byte arrays are assigned by reference, so the stored attribute shares them
			// with prng_params.
			a.dke.value = prng_params.dke.value;
			a.parS.value = prng_params.parS.value;
			a.parK.value = prng_params.parK.value;
			attributes.updated();
		}
	}

	//-------------------------------------------------
	/// <summary>
	///Объект данного типа содержит  параметры  генератора  псевдо-случайных последовательностей.
	/// </summary>
	public class DALNEZAPrivateKeyPRNGParameters : Set
	{
		/// <summary>
		/// All three values sit in one inner SEQUENCE, which is the only member of the SET.
		/// </summary>
		public Sequence param = new Sequence();
		public OctetString dke = new OctetString();
		public OctetString parS = new OctetString();
		public OctetString parK = new OctetString();

		//------------------------------------------
		public DALNEZAPrivateKeyPRNGParameters()
		{
			add(param.add(dke).add(parS).add(parK));
		}

		//------------------------------------------
		public DALNEZAPrivateKeyPRNGParameters(byte[] DKE, byte[] s, byte[] k) : this()
		{
			// The arrays are stored as given, without copying.
			dke.value = DKE;
			parS.value = s;
			parK.value = k;
		}

		//------------------------------------------
		public new static string getoid()
		{
			// The getters and setters of DALNEZAPrivateKeyInfo call this to locate this attribute
			// in its list. The `new` modifier hides the base getoid.
			return "1.3.6.1.4.1.19398.1.1.2.6";
		}

		//------------------------------------------
		public override System.Object Clone()
		{
			return new DALNEZAPrivateKeyPRNGParameters();
		}
	}

	//------------------------------------------
	/// <summary>
	///Объекты типа содержат  идентификатор открытого ключа подписи Subject'а сертификата по ГОСТ 34.311.
	/// </summary>
	public class DALNEZAPublicKey2IdentifierAttribute : PublicKeyIdentifierAttribute
	{
		public new static string getoid()
		{
			// This OID differs from DALNEZAPublicKeyIdentifierAttribute's, so both identifiers can
			// live in the same attribute list.
			return "1.3.6.1.4.1.19398.1.1.2.5";
		}

		//------------------------------------------
		public override System.Object Clone()
		{
			return new DALNEZAPublicKey2IdentifierAttribute();
		}
	}

	//------------------------------------------
	/// <summary>
	///Объекты типа содержат  идентификатор открытого ключа подписи Subject'а сертификата по ДСТУ 4145.
	/// </summary>
	public class DALNEZAPublicKeyIdentifierAttribute : PublicKeyIdentifierAttribute
	{
		//------------------------------------------
		public new static string getoid()
		{
			return "1.3.6.1.4.1.19398.1.1.2.1";
		}

		//------------------------------------------
		public override System.Object Clone()
		{
			return new DALNEZAPublicKeyIdentifierAttribute();
		}
	}
}
