/*
 * Selects a key-wrap algorithm from the exchanger OID and pairs it with a DHKeyDeriver that turns
 * an ECDH shared secret into a key-encryption key. The constructor picks the wrapper: a DSTU 7624
 * wrapper for the two DSTU 7564 OIDs, a GOST 28147 wrapper for any other OID starting with "1.2.",
 * and a TDEA wrapper otherwise. The deriver holds the cofactor flag, the hasher and the curve
 * parameters accepted through ValidateParameters. EncryptKeyAgree and DecryptKeyAgree load the
 * peer key, UKM and wrapper OID into the deriver, derive a key of the wrapper's length, and then
 * wrap or unwrap with it. One static instance is provided for each supported OID.
 */
using System;

namespace CSPLibNET2
{
	
	public class EcdhKeyExchanger:ObjectToken, Interface.KeyExchanger, Interface.StoreOid{
		public const System.String GOST28147_KEYWRAPOID = "1.2.804.2.1.1.1.1.1.1.5";
		public const System.String DSTU7624_KEYWRAPOID = "1.2.804.2.1.1.1.1.1.3.11";


		public const System.String ECDHSP_COF_GOST34311 = "1.2.804.2.1.1.1.1.3.4";
		public const System.String ECDHSP_STD_GOST34311 = "1.2.804.2.1.1.1.1.3.5";
		public const System.String ECDHSP_COF_SHA1 = "1.3.133.16.840.63.0.3";
		public const System.String ECDHSP_COF_SHA256 = "1.3.132.1.14.1";
		public const System.String ECDHSP_COF_SHA384 = "1.3.132.1.14.2";
		public const System.String ECDHSP_COF_SHA512 = "1.3.132.1.14.3";
		public const System.String ECDHSP_STD_SHA1 = "1.3.133.16.840.63.0.2";
		public const System.String ECDHSP_STD_SHA256 = "1.3.132.1.11.1";
		public const System.String ECDHSP_STD_SHA384 = "1.3.132.1.11.2";
		public const System.String ECDHSP_STD_SHA512 = "1.3.132.1.11.3";
		public const System.String ECDHSP_COF_DSTU7564 = "1.2.804.2.1.1.1.1.3.7";
		public const System.String ECDHSP_STD_DSTU7564 = "1.2.804.2.1.1.1.1.3.8";

		protected internal static byte[] IV0 = new byte[]{(byte) (0x4A), (byte) (0xDD), 
			(byte) (0xa2), (byte) (0x2c), (byte) (0x79), (byte) (0xe8), (byte) (0x21), (byte) (0x05)};
        internal System.String m_oid;
		internal DHKeyDeriver m_kdf;
		
		public override System.Object Clone()
		{
			// Only the cofactor flag, hasher and OID are passed to the new instance. The
			// constructor picks the wrapper again from the OID, and curve parameters held by m_kdf
			// are not passed on.
			return new EcdhKeyExchanger(m_kdf.useCofactor(), m_kdf.getHasher(), m_oid);
		}
		
		internal EcdhKeyExchanger(bool useCofactor, Interface.Hasher hasher, System.String dh_oid):base()
		{
			m_kdf = new DHKeyDeriver(useCofactor, hasher);
			m_oid = dh_oid;
			// The wrapper is chosen here once. setOID later changes only m_oid and does not pick a
			// new wrapper.
			if (CSPLibNET2.Codec.StartsWith(dh_oid, "1.2."))
			{
				if (CSPLibNET2.Utils.Equals(dh_oid, ECDHSP_COF_DSTU7564) || CSPLibNET2.Utils.Equals(dh_oid, ECDHSP_STD_DSTU7564))
				{
					setObject(Dstu7624Wrapper.getoid(), new Dstu7624Wrapper());
					return ;
				}
				else
				{
					setObject(Gost28147Wrapper.getoid(), new Gost28147Wrapper());
					return ;
				}
			}
			else{
				setObject(TDEAKeyWrapper.getoid(), new TDEAKeyWrapper());
			}
		}
		public static readonly EcdhKeyExchanger CofactorGostFactory = new EcdhKeyExchanger(true, new Gost34311Hasher(), 
			EcdhKeyExchanger.ECDHSP_COF_GOST34311);
		public static readonly EcdhKeyExchanger StdGostFactory = new EcdhKeyExchanger(false, new Gost34311Hasher(), EcdhKeyExchanger.ECDHSP_STD_GOST34311);
		public static readonly EcdhKeyExchanger CofactorSha1Factory = new EcdhKeyExchanger(true, 
			BaseHasher.SHA1, EcdhKeyExchanger.ECDHSP_COF_SHA1);
		public static readonly EcdhKeyExchanger StdSha1Factory = new EcdhKeyExchanger(false, BaseHasher.SHA1, 
			EcdhKeyExchanger.ECDHSP_STD_SHA1);
		public static readonly EcdhKeyExchanger CofactorSha256Factory = new EcdhKeyExchanger(true, 
			BaseHasher.SHA256, EcdhKeyExchanger.ECDHSP_COF_SHA256);
		public static readonly EcdhKeyExchanger StdSha256Factory = new EcdhKeyExchanger(false, 
			BaseHasher.SHA256, EcdhKeyExchanger.ECDHSP_STD_SHA256);
		public static readonly EcdhKeyExchanger CofactorSha384Factory = new EcdhKeyExchanger(true, 
			BaseHasher.SHA384, EcdhKeyExchanger.ECDHSP_COF_SHA384);
		public static readonly EcdhKeyExchanger StdSha384Factory = new EcdhKeyExchanger(false, 
			BaseHasher.SHA384, EcdhKeyExchanger.ECDHSP_STD_SHA384);
		public static readonly EcdhKeyExchanger CofactorSha512Factory = new EcdhKeyExchanger(true, 
			BaseHasher.SHA512, EcdhKeyExchanger.ECDHSP_COF_SHA512);
		public static readonly EcdhKeyExchanger StdSha512Factory = new EcdhKeyExchanger(false, 
			BaseHasher.SHA512, EcdhKeyExchanger.ECDHSP_STD_SHA512);
		public static readonly EcdhKeyExchanger CofactorDstuFactory = new EcdhKeyExchanger(true, 
			BaseHasher.DSTU256, EcdhKeyExchanger.ECDHSP_COF_DSTU7564);
		public static readonly EcdhKeyExchanger StdDstuFactory = new EcdhKeyExchanger(false, 
			BaseHasher.DSTU256, EcdhKeyExchanger.ECDHSP_STD_DSTU7564);
		
		internal virtual Interface.Hasher GetKDFHasher()
		{
			return m_kdf.getHasher();
		}
		internal virtual CSPLibNET2.Codec getParams()
		{
			return m_kdf.getParams();
		}
		public System.String GetKeyExchangerOID()
		{
			return getOID();
		}
		public void  setOID(System.String _oid)
		{
			// Changes only the reported OID; the key wrapper chosen at construction stays as it
			// was.
			m_oid = _oid;
		}
		
		public System.String getOID()
		{
			return m_oid;
		}
		public virtual bool ValidateParameters(CSPLibNET2.Codec @params)
		{
			if (@params is EcdhKeyExchanger)
			{
				// Another exchanger is checked through the curve parameters it holds, using the
				// branches below.
				return ValidateParameters(((EcdhKeyExchanger) @params).getParams());
			}
			else if (@params is Dstu4145Signer)
			{
				Dstu4145Signer signerParams = ((Dstu4145Signer) @params);
				// The first signer's parameters are stored in the deriver. Later signers must use
				// the same DSTU byte-order flag and encode the same curve once both are converted
				// to ECDHKeyExchanger5.
				if (getParams() == null)
				{
					m_kdf.setDstuParams(signerParams);
					return true;
				}
				else if (getParams() is Dstu4145Signer)
				{
					Dstu4145Signer psign = (Dstu4145Signer) getParams();
					if (psign.dstuformat != signerParams.dstuformat)
						return false;
					ECDHKeyExchanger5 stp = new ECDHKeyExchanger5();
					ECDHKeyExchanger5 reqp = new ECDHKeyExchanger5();
					
					try
					{
						stp.init(psign);
						reqp.init(signerParams);
						return stp.EqualsTo(reqp);
					}
					catch (CryptoLibException)
					{
					}
				}
			}
            else if (@params is EcdsaSigner)
            {
                EcdsaSigner ew = (EcdsaSigner)@params;
                if (getParams() == null)
                {
                    m_kdf.setEcdsaParams(ew);
                    return true;
                }
                else if (getParams() is EcdsaSigner)
                {
                    EcdsaSigner previewsw = (EcdsaSigner)getParams();                    
                    // Stored ECDSA parameters are filled in while they are still absent. Once
                    // present, further ECDSA parameters are accepted only if they encode the same.
                    if (!previewsw.present())
                    {
                        previewsw.CopyFrom(ew);
                        previewsw.updated();
                        return true;
                    }else
                        return previewsw.EqualsTo(ew);
                }
            }
			// Reached when the parameter type is unknown, or when stored parameters are of the
			// other curve family.
			return false;
		}
		
		public virtual int sizeofUKM()
		{
			return 64;
		}
		
		public byte[] EncryptKeyAgree(byte[] key, byte[] publicKey, 
			Interface.PrivateKeyInfo privateKey, byte[] ukm)
		{
			byte[] K_K1;

			// The peer key, UKM and wrapper OID are set on the deriver before DeriveKey runs.
			m_kdf.SetParameters(publicKey, ukm);
			m_kdf.SetWrapperOid(getObjectOID());
			if (!(getObjectAnyway() is Interface.Cypher))
			{
				throw new CryptoLibException("EcdhKeyExchanger.EncryptKeyAgree: wrong KeyWrap algorithm");
			}
			Interface.Cypher wrapper = (Interface.Cypher) getObjectAnyway();
			// The KEK length comes from the chosen wrapper, so each wrapper algorithm receives a
			// key of the size it reports.
			int kekSize = wrapper.GetKeyLength();
			K_K1 = m_kdf.DeriveKey(privateKey.getBytes(), kekSize);
			// The DKE is passed on only when both the wrapper and the stored parameters carry one.
			if (getObject() is Interface.StoreDKE && getParams() is Interface.StoreDKE)
			{
				((Interface.StoreDKE) getObject()).setDKE(((Interface.StoreDKE) getParams()).getDKE());
			}
			return wrapper.Encrypt(key, K_K1);
		}
		public virtual byte[] DecryptKeyAgree(byte[] key, byte[] publicKey, 
			Interface.PrivateKeyInfo privateKey, byte[] ukm)
		{
			byte[] K_K1;

			m_kdf.SetParameters(publicKey, ukm);
			m_kdf.SetWrapperOid(getObjectOID());
			if (!(getObjectAnyway() is Interface.Cypher))
			{
				throw new CryptoLibException("EcdhKeyExchanger.EncryptKeyAgree: wrong KeyWrap algorithm");
			}
			Interface.Cypher wrapper = (Interface.Cypher) getObjectAnyway();
			int kekSize = wrapper.GetKeyLength();
			// Derives the same key as EncryptKeyAgree when called with the peer's public key and
			// the matching private key.
			K_K1 = m_kdf.DeriveKey(privateKey.getBytes(), kekSize);
			if (getObject() is Interface.StoreDKE && getParams() is Interface.StoreDKE)
			{
				((Interface.StoreDKE) getObject()).setDKE(((Interface.StoreDKE) getParams()).getDKE());
			}
			return wrapper.Decrypt(key, K_K1);
		}
	}
}
