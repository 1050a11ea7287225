using System;
using System.IO;
namespace CSPLibNET2
{
	/// <summary>
	/// CSP - class of Cryptographic Service Provider. This provides a set of
	/// cryptography operation:<BR>
	/// @{
	/// - key container decryption  (loadKeystorage),
	/// - signing,				    (signData, signExternalData, verifyData, verifyExternalData),
	/// - signing from hash         (calcSignatureHash, checkSignatureHash),
	/// - hash calculatation.       (hashBlockData)
	/// - check of key pair         (checkKeyPair)
	/// - certificate information   (getCertificateInfo)
	/// - check signature on certificate (checkSignatureCertificate)
	/// - check signature on CRL    (checkSignatureCRL)
	/// - Encrypting data              (encryptData)
	/// - Decrypting data              (decryptData)
	/// - Listing recipients of encrypted data (EnumerateRecipientsPublicKeyId)
	/// @}
	/// </summary>
	public class CSP
	{
		public static int  DSTU4145_ALG=0;
		public static int  RSA_ALG=1;
		public static int  OTHER_ALG=2;

		public const int   ECDH_GOST_ECB=0;
		public const int   ECDH_GOST_OFB=1;
		public const int   ECDH_GOST_CFB=2;
		public const int   RSA_AES128_ECB=3;
		public const int   RSA_AES192_ECB=4;
		public const int   RSA_AES256_ECB=5;
		public const int   RSA_AES128_CBC=6;
		public const int   RSA_AES192_CBC=7;
		public const int   RSA_AES256_CBC=8;
		public const int   RSA_AES128_OFB=9;
		public const int   RSA_AES192_OFB=10;
		public const int   RSA_AES256_OFB=11;
		public const int   RSA_AES128_CFB=12;
		public const int   RSA_AES192_CFB=13;
		public const int   RSA_AES256_CFB=14;
		public const int   RSA_AES128_CTR=15;
		public const int   RSA_AES192_CTR=16;
		public const int   RSA_AES256_CTR=17;
		public const int   RSA_DES_ECB=18;
		public const int   RSA_DES_CBC=19;
		public const int   RSA_DES_OFB=20;
		public const int   RSA_DES_CFB=21;
		public const int   RSA_DES_CTR=22;
		public const int   RSA_TDEA_ECB=23;
		public const int   RSA_TDEA_CBC=24;
		public const int   RSA_TDEA_OFB=25;
		public const int   RSA_TDEA_CFB=26;
		public const int   RSA_TDEA_CTR=27;
		public const int   ECDH_ENCR=0;
		public const int   RSA_ENCR=3;
		public const int   DEFAULT=-1;

		public const int   DSTU4145_PB0=0;
		public const int   DSTU4145_PB1=1;
		public const int   DSTU4145_PB2=2;
		public const int   DSTU4145_PB3=3;
		public const int   DSTU4145_PB4=4;
		public const int   DSTU4145_PB5=5;
		public const int   DSTU4145_PB6=6;
		public const int   DSTU4145_PB7=7;
		public const int   DSTU4145_PB8=8;
		public const int   DSTU4145_PB9=9;

		/// <summary>
		/// \brief  Decrypts secret key container. & unprotects container
		/// \param container 	 Encrypted container (8 bytes of MAC followed by key data)
		/// \param password      Password for secret key container  
		/// \returns 			 Decrypted container
		/// Key and IV are derived from the password by GOST 34.311 hashing,
		///	the container is decrypted by GOST 28147 gamming with feedback
		///	and its MAC is checked.
		/// \throws CryptoLibException<BR>
		/// </summary>
		static public byte[] loadKeystorage(byte[] container, byte[] password)
			
		{
			if((container.Length)<8) 
                throw new CryptoLibException(2001);
            Gost34311 H = new Gost34311(null, null);
			H.Update(password,0,(uint)password.Length);
			byte[] pwd=H.Final();
			byte[] iv=new byte[8];
			Array.Copy(pwd,0,iv,0,8);
            byte[] ptr;
			for(int i=1;i<=5;i++)
			{
				H=new Gost34311(null, null);
                H.Update(pwd,0,(uint)pwd.Length);
				pwd=H.Final();
			}
			ptr=new byte[container.Length];
			Array.Copy(container,0,ptr,0,
				ptr.Length);
			Gost28147FeedbackGamming gg=new Gost28147FeedbackGamming(null,pwd,iv,false);
			gg.processBuffer(ptr,0,ptr.Length);
			Gost28147MAC m=new Gost28147MAC(null,pwd);
			m.processBuffer(ptr,8,ptr.Length-8);
			if(!Utils.equals(Utils.toByteArray(m.getMAC()),0,ptr,0,8))
                throw new CryptoLibException(2002);
			
			byte[] decr=new byte[ptr.Length-8];
			Array.Copy(ptr,8,decr,0,ptr.Length-8);
			return decr;
		}




		/// <summary>
		/// \brief Signs enveloped data
		///		@param[in] privateKey  Buffer where user keystorage is 
		///		readed, for usage @link CSP::loadKeystorage @endlink
		///		@see CSP::loadKeystorage
		/// </summary>
		static public byte[] signData(byte[] data, byte[] privateKey, byte[] password, byte[] cert)		
			
		{
			PrivateKeyInfo r;
			Certificate cs;
			CMSSignedData p;
			ObjectToken obj;
			try
			{
				r=new PrivateKeyInfo();
				r.DecodeByteArray(CSP.loadKeystorage(privateKey,password));
				cs=new Certificate();
				cs.DecodeByteArray(cert);
				p=new CMSSignedData(new CMSContent(data),r,cs,true);
				obj=new ObjectToken();
				obj.setObject(p);
				return obj.getEncoded();
			}
			catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("signData: Decode error:"+ex3),-1);
			} 
		}


        /// <summary>
        /// \brief Signs External data
        ///		@param[in] privateKey  Buffer where user keystorage is 
        ///		readed, for usage @link CSP::loadKeystorage @endlink
        ///		@see CSP::loadKeystorage
        /// </summary>
        static public byte[] signExternalData(byte[] data, byte[] privateKey, byte[] password, byte[] cert)
            
        {
            PrivateKeyInfo r;
            Certificate cs;
            CMSSignedData p;
            ObjectToken obj;
            try
            {
            r = new PrivateKeyInfo();
            r.DecodeByteArray(CSP.loadKeystorage(privateKey, password));
            cs = new Certificate();
            cs.DecodeByteArray(cert);
            p = new CMSSignedData(new CMSContent(data), r, cs, false);
            obj = new ObjectToken();
            obj.setObject(p);
            return obj.getEncoded();
            }
            catch (Codec.EDecode ex3)
            {
                throw new CryptoLibException(("signData: Decode error:" + ex3), -1);
            }
        }

		/// <summary>
		/// сcheck of signature
		/// @param[in] signeddata Signed data envelope.<BR>
		///	@param[in] cert Buffer where cert is
		///	@see CSP::Certificate
		/// </summary>
		static public bool verifyData(byte[] signeddata, byte[] cert)
			
		{
			Certificate   cs;
            ObjectToken obj;
			try
			{
				cs=new Certificate();
				cs.DecodeByteArray(cert);
                obj=new ObjectToken();
				obj.DecodeByteArray(signeddata);
					if(obj.getObject() is CMSSignedData)
                        return ((CMSSignedData)obj.getObject()).VerifySignature(cs);
					else
                       throw new CryptoLibException("Envelope is not a CMSSignedData",-1);
			}
			catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("Decode error:"+ex3),-1);
			} 
		}

        
        /// <summary>
        /// сcheck of signature
        /// @param[in] data Data, signature of which to check.<BR>
        ///	@param[in] signature  Signature envelope.<BR>
        ///	@param[in] cert Buffer where cert is
        ///	@see CSP::Certificate
        /// </summary>
        static public bool verifyExternalData(byte[] data, byte[] signature, byte[] cert)

        {
            Certificate cs;
            ObjectToken obj;
            try
            {
            cs = new Certificate();
            cs.DecodeByteArray(cert);
            obj = new ObjectToken();
            obj.DecodeByteArray(signature);
            if (obj.getObject() is CMSSignedData)
                return ((CMSSignedData)obj.getObject()).VerifySignature(cs, data);
            else
                throw new CryptoLibException("Envelope is not a CMSSignedData", -1);
            }
            catch (Codec.EDecode ex3)
            {
                throw new CryptoLibException(("Decode error:" + ex3), -1);
            }
        }


		
		/// <summary>
		///    \brief Extracts signed data
		///	This function extracts content of Signed CMS envelope
		///	\see CSP::verifyData	
		/// </summary>
		static public byte[] getSignedDataContent(byte[] signeddata)
			
		{
			ObjectToken obj;
			try
			{
				obj=new ObjectToken();
				obj.DecodeByteArray(signeddata);
				if(obj.getObject() is CMSSignedData)
					return ((CMSSignedData)obj.getObject()).getContent().getBytes();
				else
					throw new CryptoLibException("Envelope is not a CMSContent",-1);
			}
			catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("getContent: Decode error:"+ex3),-1);
			} 
		}

		/// <summary>
		/// \brief Signs data
		///	See example for @link CSP::loadKeystorage @endlink.
		///		@param[in] data Pointer to data.
		///		@param[in] privateKey  Key container.
		///		@param[in] password  Password of key container.
		///		@param[in] cert Certificate (public key).
		///		@returns Encoded signature.
		///		@see CSP::loadKeystorage
		/// </summary>
		static public byte[] calcSignatureData(byte[] data, byte[] privateKey, byte[] password, byte[] cert)		
			
		{
			PrivateKeyInfo privateKeyInfo;
			Certificate certificate;
			BitString res;
			try
			{
				privateKeyInfo=new PrivateKeyInfo();
				privateKeyInfo.DecodeByteArray(CSP.loadKeystorage(privateKey,password));
				certificate=new Certificate();
				certificate.DecodeByteArray(cert);
				res=new BitString();
				res.value=privateKeyInfo.EvalDataSign(data,certificate.publicKeyOID,null);
				return res.EncodeByteArray();
			}
			catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("Decode error:"+ex3),-1);
			}
			catch(Codec.EEncode ex2)
			{
				throw new CryptoLibException("Signature Encode error:"+ex2);
			}
		}

		/// <summary>
		/// \brief Sign check
		///		@param[in] data Pointer to data.
		///		@param[in] sign  Encoded signature
		///		@param[in] cert Certificate (public Key).
		///     @returns true if sign is valid, otherwise false
		///     @see checkSignatureHash
		/// </summary>
		static public bool checkSignatureData(byte[] data, byte[] sign, byte[] cert)
			
		{
			Certificate certificate;
			BitString si;
			try
			{
				certificate=new Certificate();
				certificate.DecodeByteArray(cert);
				si=new BitString();
				si.DecodeByteArray(sign);
				return certificate.VerifyDataSign(data,si.value);
			}
			catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("Decode error:"+ex3),-1);
			} 
		}
		
		/// <summary>
		/// \brief Signs Hash
		///	See example for @link CSP::loadKeystorage @endlink
		///	
		///		@param[in] hash Pointer to hash.
		///		@param[in] privateKey  Key container.
		///		@param[in] password  Password of key container.
		///		@param[in] cert Certificate (public Key), can be null; then
		///                     the algorithm of the private key is used.
		///     @note For DSTU 4145 hash must be converted to int and reversed 
		///		@returns Encoded signature.
		///		@see CSP::loadKeystorage
		/// </summary>
		static public byte[] calcSignatureHash(byte[] hash, 
            byte[] privateKey, byte[] password, byte[] cert)		
		{
			PrivateKeyInfo privateKeyInfo;
			Certificate certificate;
			BitString res;
			ObjectToken oid;
			try
			{
				privateKeyInfo=new PrivateKeyInfo();
				privateKeyInfo.DecodeByteArray(CSP.loadKeystorage(privateKey,password));
				res=new BitString();
				if(cert!=null)
				{
					certificate=new Certificate();
					certificate.DecodeByteArray(cert);
					oid=certificate.publicKeyOID;
				}else
				{
					oid=privateKeyInfo.alg;
				}
				
				res.value=privateKeyInfo.EvalHashSign(hash,oid);
                return res.EncodeByteArray();
			}
			catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("Decode error:"+ex3),-1);
			}
			catch(Codec.EEncode ex2)
			{
				throw new CryptoLibException("Signature Encode error:"+ex2);
			}
		}

		/// <summary>
		/// \brief Sign Check 
		///		@param[in] hash Pointer to hash.
		///     @note For DSTU 4145 hash must be converted to int and reversedd 
		///		@param[in] sign  Encoded signature
		///		@param[in] cert Certificate (public key).
		///     @returns true if sign is valid, otherwise false
		///     @see CSP::checkSignatureData
		/// </summary>
		static public bool checkSignatureHash(byte[] hash, byte[] sign, byte[] cert)
			
		{
			Certificate certificate;
			BitString si;
            ObjectToken oid;
            Signer signer;
			try
			{
				certificate=new Certificate();
				certificate.DecodeByteArray(cert);
				si=new BitString();
				si.DecodeByteArray(sign);
                oid = new ObjectToken(certificate.publicKeyOID);
                oid.getObjectAnyway();
                if (oid.getObject() is Signer)
                {
                    signer = (Signer)oid.getObject();
                    if (signer.ValidateParameters(certificate.pkinfo.alg.getObject()))
                        return signer.VerifySign(hash, si.value, certificate.pkinfo.getBytes());
                }
                return certificate.pkinfo.VerifyHashSign(hash, si.value);
			}
			catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("Decode error:"+ex3),-1);
			} 
		}

		/// <summary>
		/// \brief Blockwise  data hashing
		///		@param[in] data Pointer to data.
		///		@param[in] cert Pointer to certificate (public Key) can be null.
		///     @returns Pointer to hash.
		/// </summary>
		static public byte[] hashBlockData(byte[] data, byte[] cert)
			
		{
			Certificate certificate;
            Gost34311 g;
            ObjectToken oid;
            Hasher hasher;
            Signer signer;
			try
			{
				if(cert==null)
				{
                    g = new Gost34311(null, null);
                    g.Update(data, 0, (uint)data.Length);
					return g.Final();
				}
				certificate=new Certificate();
				certificate.DecodeByteArray(cert);
                oid = new ObjectToken(certificate.publicKeyOID);
                oid.getObjectAnyway();
                if (oid.getObject() is Signer)
                {
                    signer = (Signer)oid.getObject();
                    if (signer.ValidateParameters(certificate.pkinfo.alg.getObject()))
                    {
                        hasher = signer.getHasher();
                        return hasher.EvalHash(data);
                    }
                }
				return certificate.pkinfo.EvalDataHash(data);
			}
			catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("Decode error:"+ex3),-1);
			} 
		}

		/// <summary>
		/// \brief Check for matching of private key and certificate/public key
		///		@param[in] cert Pointer to certificate (public Key).
		///		@param[in] privateKey Key container.
		///		@param[in] password Password of key container.
		///		@returns true if it's only key pair, false otherwise.
		/// </summary>
		static public bool checkKeyPair(byte[] cert, byte[] privateKey, byte[] password)
			
		{
			Certificate certificate;
			PrivateKeyInfo pi;

			try
			{
				certificate=new Certificate();
				certificate.DecodeByteArray(cert);
				pi=new PrivateKeyInfo();
		       	pi.DecodeByteArray(CSP.loadKeystorage(privateKey,password));
                return certificate.pkinfo.VerifyKeyPair(pi.getBytes());
			}
			catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("Decode error:"+ex3),-1);
			}
		}

		/// <summary>
		/// \brief Get certificate information
		///		@param[in] cert Pointer to certificate (public Key).
		///		@returns Information about certificate.
		/// </summary>
		static public UACertificateInfo getCertificateInfo(byte[] cert)
			
		{
			Certificate certificate;
			certificate=new Certificate();
			try
			{
				certificate.DecodeByteArray(cert);
				return certificate.toUACertificateInfo();
			}
			catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("Decode error:"+ex3),-1);
			}
		}

		/// <summary>
		/// \brief Check signature of certificate certificate
		/// it's just sign check of certificate with public key 
		/// of certificate certIssuer.
        ///     @param[in] cert Pointer to certificate .
		///     @param[in] certIssuer Pointer to certificate .
		/// </summary>
		static public bool checkSignatureCertificate(byte[] cert, byte[] certIssuer)
			
		{
			Certificate certificate,Issuer;
			try
			{
				certificate=new Certificate();
				certificate.DecodeByteArray(cert);
				Issuer=new Certificate();
				Issuer.DecodeByteArray(certIssuer);
				
                return certificate.VerifySignature(Issuer);
			}
			catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("Decode error:"+ex3),-1);
			} 
			
		}



		/// <summary>
		/// \brief Get CRL Information
		///		@param[in] crl Pointer to CRL.
		/// </summary>
		static public UACRL getCRLInfo(byte[] crl)
			
		{
			CertificateList L;
			try
			{
				L=new CertificateList();
				L.DecodeByteArray(crl);
				return L.toUACRL();
			}catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("Decode error:"+ex3),-1);
			}
		}

        


		/// <summary>
		/// \brief Perform check of signature on CRL
		///		@param[in] cert Pointer to public Key read from certificate.
		///     @param[in] crl is CRL.
		/// </summary>
		static public bool checkSignatureCRL(byte[] crl,byte[] cert)
			
		{
			CertificateList L;
			Certificate certificate;
			try
			{
				L=new CertificateList();
				L.DecodeByteArray(crl);
				certificate=new Certificate();
				certificate.DecodeByteArray(cert);
				return L.VerifySignature(certificate);
			}
            catch (System.Exception ex3)
			{
				throw new CryptoLibException(("Decode error:"+ex3),-1);
			}
		}

        /// <summary>
		/// \brief Get Algorithm for public key
		///		@param[in] cert Pointer to certificate.
		///		@returns DSTU4145_ALG ,RSA_ALG or OTHER_ALG
		/// </summary>
		static public int  getPublicKeyAlgorithm(byte[] cert)
			
		{
			Certificate certificate;
            string oid;
			try
			{
				certificate=new Certificate();
				certificate.DecodeByteArray(cert);
                if (certificate.publicKeyOID.getObject() is Signer)
                {
                    oid=certificate.publicKeyOID.getSignerOID();
                    if (Codec.equals(oid, Dstu4145Signer.getoid())) return DSTU4145_ALG;
                    if (Codec.equals(oid, RSASigner.getoid())) return RSA_ALG;
                }
				return OTHER_ALG;
			}
            catch (Codec.EDecode ex3)
			{
				throw new CryptoLibException(("getContent: Decode error:"+ex3),-1);
			}
		}

		/// <summary>
		///    \brief Encrypts data
		///     @note To decryption of data
		///		you must provide encryptionScheme with parameter.
		///    @param[in] data pointer to data to be encrypted.<BR>
		///	   @param[in] dke pointer to derived key entropy (can be null if 
		///     scheme used does not requires it). <BR>
		///		@param[in] privateKey sender private key.<BR>
		///     @param[in] password password for decrypting secret container.<BR>
		///		@param[in] certRecipient certificate of recipient<BR>
		///		@param[in] encryptionScheme encryption symmetric scheme<BR>
		///	@note must be CSP::ECDH_GOST_ECB,CSP::ECDH_GOST_OFB,CSP::ECDH_GOST_CFB,
		///		CSP::RSA_AES128_ECB,CSP::RSA_AES192_ECB,CSP::RSA_AES256_ECB,
		///		CSP::RSA_AES128_CBC,CSP::RSA_AES192_CBC,CSP::RSA_AES256_CBC,
		///		CSP::RSA_AES128_OFB,CSP::RSA_AES192_OFB,CSP::RSA_AES256_OFB,
		///		CSP::RSA_AES128_CFB,CSP::RSA_AES192_CFB,CSP::RSA_AES256_CFB,
		///		CSP::RSA_AES128_CTR,CSP::RSA_AES192_CTR,CSP::RSA_AES256_CTR,
		///		CSP::RSA_DES_ECB, CSP::RSA_DES_CBC, CSP::RSA_DES_OFB,
		///		CSP::RSA_DES_CFB, CSP::RSA_DES_CTR, CSP::RSA_TDEA_ECB,
		///		CSP::RSA_TDEA_CBC, CSP::RSA_TDEA_OFB, CSP::RSA_TDEA_CFB,
		///		CSP::RSA_TDEA_CTR, CSP::DEFAULT.
		/// </summary>
		static public byte[] encryptData(byte[] data, byte[] privateKey, byte[] password, 
			byte[] certRecipient, byte[] dke, int encryptionScheme)
		{
			Certificate certificate;
            string oid,schemeoid;
			try
			{
				certificate=new Certificate();
	            certificate.DecodeByteArray(certRecipient);
                oid = certificate.publicKeyOID.getoid();
                if (certificate.publicKeyOID.getObject() is Signer)
                    oid = certificate.publicKeyOID.getSignerOID();
                if (oid.Equals(Dstu4145Signer.getoid()))
                {
                    if(encryptionScheme==ECDH_GOST_ECB) schemeoid= Gost28147Cypher.ECBOID;
                    else if(encryptionScheme==ECDH_GOST_OFB)schemeoid=Gost28147Cypher.OFBOID;
                    else if(encryptionScheme==ECDH_GOST_CFB)schemeoid=Gost28147Cypher.CFBOID;
                    else if(encryptionScheme==DEFAULT)schemeoid=Gost28147Cypher.CFBOID;
                    else
                        throw new CryptoLibException(11001,
                            "Can't apply encryption scheme");
                    string keyExchangeOid;
                    if (CryptoLibDefines.USE_ECDH5) keyExchangeOid = ECDHKeyExchanger5.getoid();
                    else keyExchangeOid = ECDHKeyExchanger.getoid();
                    PrivateKeyInfo pk = new PrivateKeyInfo();
                    pk.DecodeByteArray(CSP.loadKeystorage(privateKey, password));
                    return CMSEnvelopedData.EncryptData(new CMSContent(data), (Certificate)null, pk, certificate, dke,
                        schemeoid, keyExchangeOid, 0).EncodeByteArray();
                }  
			    else if(oid.Equals(RSASigner.getoid()))
			    {
				    if(encryptionScheme==RSA_AES128_ECB)   schemeoid= AESCypher.OID128[0];
				    else if(encryptionScheme==RSA_AES192_ECB)   schemeoid=AESCypher.OID192[0];
				    else if(encryptionScheme==RSA_AES256_ECB)   schemeoid=AESCypher.OID256[0];
				    else if(encryptionScheme==RSA_DES_ECB)   schemeoid=DESCypher.OID[0];
				    else if(encryptionScheme==RSA_TDEA_ECB)   schemeoid=DESCypher.TDEAOID[0];

				    else if(encryptionScheme==RSA_AES128_CBC)   schemeoid=AESCypher.OID128[1];
				    else if(encryptionScheme==RSA_AES192_CBC)   schemeoid=AESCypher.OID192[1];
				    else if(encryptionScheme==RSA_AES256_CBC)   schemeoid=AESCypher.OID256[1];
				    else if(encryptionScheme==RSA_DES_CBC)   schemeoid=DESCypher.OID[1];
				    else if(encryptionScheme==RSA_TDEA_CBC)   schemeoid=DESCypher.TDEAOID[1];

				    else if(encryptionScheme==RSA_AES128_OFB)   schemeoid=AESCypher.OID128[2];
				    else if(encryptionScheme==RSA_AES192_OFB)   schemeoid=AESCypher.OID192[2];
				    else if(encryptionScheme==RSA_AES256_OFB)   schemeoid=AESCypher.OID256[2];
				    else if(encryptionScheme==RSA_DES_OFB)   schemeoid=DESCypher.OID[2];
				    else if(encryptionScheme==RSA_TDEA_OFB)   schemeoid=DESCypher.TDEAOID[2];

				    else if(encryptionScheme==RSA_AES128_CFB)   schemeoid=AESCypher.OID128[3];
				    else if(encryptionScheme==RSA_AES192_CFB)   schemeoid=AESCypher.OID192[3];
				    else if(encryptionScheme==RSA_AES256_CFB)   schemeoid=AESCypher.OID256[3];
				    else if(encryptionScheme==RSA_DES_CFB)   schemeoid=DESCypher.OID[3];
				    else if(encryptionScheme==RSA_TDEA_CFB)   schemeoid=DESCypher.TDEAOID[3];

				    else if(encryptionScheme==RSA_AES128_CTR)   schemeoid=AESCypher.OID128[4];
				    else if(encryptionScheme==RSA_AES192_CTR)   schemeoid=AESCypher.OID192[4];
				    else if(encryptionScheme==RSA_AES256_CTR)   schemeoid=AESCypher.OID256[4];
				    else if(encryptionScheme==RSA_DES_CTR)   schemeoid=DESCypher.OID[4];
				    else if(encryptionScheme==RSA_TDEA_CTR)   schemeoid=DESCypher.TDEAOID[4];
			        
				    else if(encryptionScheme==DEFAULT)   schemeoid=AESCypher.OID256[1];
				    else
					    throw new CryptoLibException(11001,
						    "Can't apply encryption scheme");
                    return CMSEnvelopedData.EncryptData(new CMSContent(data), certificate, dke,
                        schemeoid, RSASigner.getoid()).EncodeByteArray();

			    }
			    else
				    throw new CryptoLibException(11002,
					    "Unknown public key algorithm");
			}
			catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("Decode error:"+ex3),-1);
			}
		}

		/// <summary>
		///    \brief Encrypts data for Recipients
		///     @note To decryption of data
		///		you must provide encryptionScheme with parameter.
		///    @param[in] data pointer to data to be encrypted.<BR>
		///	   @param[in] dke pointer to derived key entropy (can be null if 
		///     scheme used does not requires it). <BR>
		///		@param[in] recipients pointer to array of pointers to certificates of 
		///		recipients.<BR> Can't be nulled
		///		@param[in] symmetricEncryptionScheme symmetric encryption scheme<BR>
		///	@note must be CSP::ECDH_GOST_ECB,CSP::ECDH_GOST_OFB,CSP::ECDH_GOST_CFB,
		///		CSP::RSA_AES128_ECB,CSP::RSA_AES192_ECB,CSP::RSA_AES256_ECB,
		///		CSP::RSA_AES128_CBC,CSP::RSA_AES192_CBC,CSP::RSA_AES256_CBC,
		///		CSP::RSA_AES128_OFB,CSP::RSA_AES192_OFB,CSP::RSA_AES256_OFB,
		///		CSP::RSA_AES128_CFB,CSP::RSA_AES192_CFB,CSP::RSA_AES256_CFB,
		///		CSP::RSA_AES128_CTR,CSP::RSA_AES192_CTR,CSP::RSA_AES256_CTR,
		///		CSP::RSA_DES_ECB, CSP::RSA_DES_CBC, CSP::RSA_DES_OFB,
		///		CSP::RSA_DES_CFB, CSP::RSA_DES_CTR, CSP::RSA_TDEA_ECB,
		///		CSP::RSA_TDEA_CBC, CSP::RSA_TDEA_OFB, CSP::RSA_TDEA_CFB,
		///		CSP::RSA_TDEA_CTR, CSP::DEFAULT.
		/// 
		///		symmetricEncryptionScheme encrypts data, and the symmetric key
		///		is encrypted for every recipient. <BR>
		/// </summary>
		static public byte[] encryptDataForRecipients(byte[] data, byte[] privateKey, byte[] password, 
			byte[][] recipients, byte[] dke,int symmetricEncryptionScheme)
		{
			Certificate certificate;
            string schemeoid,oid,keyExchangeOid;
			ObjectToken ed;
			
			byte[] encryptedData;
            PrivateKeyInfo pk;
            CMSContent content ;
			try
			{
                if (symmetricEncryptionScheme == ECDH_GOST_ECB) schemeoid = Gost28147Cypher.ECBOID;
                else if (symmetricEncryptionScheme == ECDH_GOST_OFB) schemeoid = Gost28147Cypher.OFBOID;
                else if (symmetricEncryptionScheme == ECDH_GOST_CFB) schemeoid = Gost28147Cypher.CFBOID;
                else if (symmetricEncryptionScheme == RSA_AES128_ECB) schemeoid = AESCypher.OID128[0];
                else if (symmetricEncryptionScheme == RSA_AES192_ECB) schemeoid = AESCypher.OID192[0];
                else if (symmetricEncryptionScheme == RSA_AES256_ECB) schemeoid = AESCypher.OID256[0];
                else if (symmetricEncryptionScheme == RSA_DES_ECB) schemeoid = DESCypher.OID[0];
                else if (symmetricEncryptionScheme == RSA_TDEA_ECB) schemeoid = DESCypher.TDEAOID[0];

                else if (symmetricEncryptionScheme == RSA_AES128_CBC) schemeoid = AESCypher.OID128[1];
                else if (symmetricEncryptionScheme == RSA_AES192_CBC) schemeoid = AESCypher.OID192[1];
                else if (symmetricEncryptionScheme == RSA_AES256_CBC) schemeoid = AESCypher.OID256[1];
                else if (symmetricEncryptionScheme == RSA_DES_CBC) schemeoid = DESCypher.OID[1];
                else if (symmetricEncryptionScheme == RSA_TDEA_CBC) schemeoid = DESCypher.TDEAOID[1];

                else if (symmetricEncryptionScheme == RSA_AES128_OFB) schemeoid = AESCypher.OID128[2];
                else if (symmetricEncryptionScheme == RSA_AES192_OFB) schemeoid = AESCypher.OID192[2];
                else if (symmetricEncryptionScheme == RSA_AES256_OFB) schemeoid = AESCypher.OID256[2];
                else if (symmetricEncryptionScheme == RSA_DES_OFB) schemeoid = DESCypher.OID[2];
                else if (symmetricEncryptionScheme == RSA_TDEA_OFB) schemeoid = DESCypher.TDEAOID[2];

                else if (symmetricEncryptionScheme == RSA_AES128_CFB) schemeoid = AESCypher.OID128[3];
                else if (symmetricEncryptionScheme == RSA_AES192_CFB) schemeoid = AESCypher.OID192[3];
                else if (symmetricEncryptionScheme == RSA_AES256_CFB) schemeoid = AESCypher.OID256[3];
                else if (symmetricEncryptionScheme == RSA_DES_CFB) schemeoid = DESCypher.OID[3];
                else if (symmetricEncryptionScheme == RSA_TDEA_CFB) schemeoid = DESCypher.TDEAOID[3];

                else if (symmetricEncryptionScheme == RSA_AES128_CTR) schemeoid = AESCypher.OID128[4];
                else if (symmetricEncryptionScheme == RSA_AES192_CTR) schemeoid = AESCypher.OID192[4];
                else if (symmetricEncryptionScheme == RSA_AES256_CTR) schemeoid = AESCypher.OID256[4];
                else if (symmetricEncryptionScheme == RSA_DES_CTR) schemeoid = DESCypher.OID[4];
                else if (symmetricEncryptionScheme == RSA_TDEA_CTR) schemeoid = DESCypher.TDEAOID[4];

                else if (symmetricEncryptionScheme == DEFAULT) schemeoid = AESCypher.OID256[1];
                else
                    throw new CryptoLibException(11001,
                        "Can't apply symmetric encryption scheme");
				
                content=new CMSContent(data);
				ed=new ObjectToken();
                encryptedData = CMSEnvelopedData.SymmetricEncryptData(ed,content, dke,schemeoid);
                for(int i=0;i<recipients.Length;i++)
				{
					certificate=new Certificate();
					try
					{
						certificate.DecodeByteArray(recipients[i]);
					}catch(Codec.EDecode ex)
					{
						throw new CryptoLibException("Error encryptData: certRecipient "+ex);
					}

					oid = certificate.publicKeyOID.getoid();
                    if (certificate.publicKeyOID.getObject() is Signer)
                        oid = certificate.publicKeyOID.getSignerOID();
                    if (oid.Equals(Dstu4145Signer.getoid()))
                    {
                        if (CryptoLibDefines.USE_ECDH5) keyExchangeOid = ECDHKeyExchanger5.getoid();
                        else keyExchangeOid = ECDHKeyExchanger.getoid();
                        pk = new PrivateKeyInfo();
                        try
                        {
                            pk.DecodeByteArray(CSP.loadKeystorage(privateKey, password));
                        }
                        catch (Codec.EDecode ex)
                        {
                            throw new CryptoLibException(
                            "Error encryptData: decrypted privateKey " + ex);
                        }
                        CMSEnvelopedData.EncryptKey(ed, encryptedData, (Certificate)null, pk, certificate, dke,
                            keyExchangeOid, 0);
                    }
					else if(oid.Equals(RSASigner.getoid()))
                        CMSEnvelopedData.EncryptKey(ed, encryptedData, certificate, dke, RSASigner.getoid());
					else
						throw new CryptoLibException(11002,
							"Unknown public key algorithm");
				}
				return ed.EncodeByteArray();
			}
            catch (Codec.EEncode ex5)
			{
				throw new CryptoLibException("Error encryptData: encoding encrypted envelope "+ex5);
            }
		}

		/// <summary>
		///    \brief  Decrypts data
        ///		@param[in] privateKey secret container.<BR>
		///     @param[in] password password for decrypting secret container.<BR>
		///		@param[in] envelope pointer to EncryptedData.<BR>
		///	   @param[in] certOriginator certificate of originator, can be null<BR>
		///		@returns decrypted data.
		///		<BR>
		/// </summary>
		static public byte[] decryptData(byte[] envelope, byte[] privateKey, byte[] password, 
			byte[] certOriginator, byte[] dke)
		{
			Certificate certificate;
			PrivateKeyInfo privateKeyInfo;
			ObjectToken tkn;	//enveloped
			try
			{
                if (certOriginator != null)
				{
					certificate=new Certificate();
					certificate.DecodeByteArray(certOriginator);
				}
				else
					certificate=null;
					
				privateKeyInfo=new PrivateKeyInfo();
				privateKeyInfo.DecodeByteArray(CSP.loadKeystorage(privateKey,password));
				
				tkn=new ObjectToken();
				tkn.DecodeByteArray(envelope);
                return CMSEnvelopedData.DecryptData(tkn,certificate, privateKeyInfo, null, dke).getBytes();
			}
            catch (System.Exception ex3)
			{
				throw new CryptoLibException(("Decode error:"+ex3),-1);
			}
		}

		/// <summary>
		///    \brief  Lists public key identifiers of the recipients of
		///     CMS EnvelopedData.
		///		@param[in] envelope pointer to CMS EnvelopedData.<BR>
		/// </summary>
		static public string[] EnumerateRecipientsPublicKeyId(byte[] envelope)
			
		{
			try
			{
				ObjectToken env=new ObjectToken();
				env.DecodeByteArray(envelope);
                return CMSEnvelopedData.EnumRecipientsPKID(env);
			}
			catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("Decode error:"+ex3),-1);
			}
		}

		/// <summary>
		///    \brief Gets certificate information from OCSP response
		///		@param[in] resp Pointer to OCSPResponse.
		/// </summary>
		static public UAOCSPResponseInfo getOCSPResponseInfo(byte[] resp)
			
		{
			OCSPResponse r;
			try
			{
				r=new OCSPResponse();
				r.DecodeByteArray(resp);
				return r.getUAOCSPResponseInfo();
			}catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("getOCSPResponseInfo.Decode error:"+ex3),-1);
			}
		}

		/// <summary>
		///    \brief Verify of OCSP response
		///		@param[in] resp Pointer to OCSPResponse.
		///		@param[in] signer Pointer to signer certificate.
		/// </summary>
		static public bool CheckSignatureOCSPResponse(byte[] resp,byte[] signer)
		{
			OCSPResponse r;
			Certificate signerCert=null;
			try
			{
				r=new OCSPResponse();
				r.DecodeByteArray(resp);
				if (signer!=null)
				{
					signerCert=new Certificate();
					signerCert.DecodeByteArray(signer);
				}
			}catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("getOCSPResponseInfo.Decode error:"+ex3),-1);
			}
			return r.VerifySignature(signerCert);
		}


		/// <summary>
		///    \brief Creating OCSP request.
		///		@param[in] cert Sender certificate
		///		@param[in] privateKey Key container of sender.
		///		@param[in] password Password of key container.
		///		@param[in] certTarget Target certificate
		/// </summary>
		static public byte[] CreateOCSPRequest(byte[] cert, 
			byte[] privateKey, byte[] password, byte[] certTarget)
		{
			if((cert==null)||(privateKey==null)||(password==null)||(certTarget==null))
			{
				throw new CryptoLibException("Error CreateOCSPRequest:NULL parameter");
			}
			Certificate MyCert=new Certificate();
			Certificate ForCheck=new Certificate();
			PrivateKeyInfo K=new PrivateKeyInfo();
			OCSPRequest r=new OCSPRequest();
			try
			{
				MyCert.DecodeByteArray(cert);
				ForCheck.DecodeByteArray(certTarget);
				K.DecodeByteArray(CSP.loadKeystorage(privateKey,password));
                if (!Utils.equals(K.getPublicKeyId(), MyCert.pkinfo.getKeyId()))
                {
                    throw new CryptoLibException("wrong key id ");
                }
				r.Import(ForCheck);
				r.SetSignature(MyCert,K);
				return r.EncodeByteArray();
			}catch(System.Exception ex1)
			{
				throw new CryptoLibException("Error CreateOCSPRequest: "+ex1);
			}
		}



		/// <summary>
		///    \brief Creating unsigned OCSP request.
		///		@param[in] certTarget Target certificate
		/// </summary>
		static public byte[] CreateOCSPRequest(byte[] certTarget)
		{
			if(certTarget==null)
			{
				throw new CryptoLibException("Error CreateOCSPRequest:NULL parameter");
			}
			Certificate ForCheck=new Certificate();
			OCSPRequest r=new OCSPRequest();
			try
			{
                ForCheck.DecodeByteArray(certTarget);
				r.Import(ForCheck);
				return r.EncodeByteArray();
			}catch(System.Exception ex1)
			{
				throw new CryptoLibException("Error CreateOCSPRequest: "+ex1);
			}
		}

		/// <summary>
		///    \brief Verify of OCSP Request.
		///		@param[in] req Pointer to OCSPRequest.
		///		@param[in] signer Pointer to signer certificate, otherwise NULL.
		/// </summary>
		static public bool CheckSignatureOCSPRequest(byte[] req, 
			byte[] signer)
		{
            OCSPRequest r = new OCSPRequest();
			Certificate signerCert=null;
			try
			{
				r.DecodeByteArray(req);
				if (signer!=null)
				{
					signerCert=new Certificate();
					signerCert.DecodeByteArray(signer);
				}
			}catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("CheckSignatureOCSPRequest.Decode error:"+ex3),-1);
			}
			return r.VerifySignature(signerCert);
		}
		/// <summary>
		///    \brief Gets information from OCSP Request
		///		@param[in] ocsp_req Pointer to OCSPRequest.
		/// </summary>
		static public UAOCSPRequestInfo getUAOCSPRequestInfo(byte[] ocsp_req)
			
		{
			try
			{
				OCSPRequest r= new OCSPRequest();
				r.DecodeByteArray(ocsp_req);
				return r.getUAOCSPRequestInfo();
			}catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("getOCSPRequestInfo.Decode error:"+ex3),-1);
			}
		}

		/// <summary>
		///    \brief Create OCSP Response.
		///		@param[in] responseInfo Pointer to UAOCSPResponseInfo needs to be
		/// initialized.
		///		@param[in] cert Certificate of the responder.
		///		@param[in] privateKey Key container of the responder.
		///		@param[in] password Password of key container.
		/// </summary>
		static public byte[] CreateOCSPResponse(UAOCSPResponseInfo responseInfo, byte[] cert, 
			byte[] privateKey, byte[] password)
		{
			if((cert==null)||(privateKey==null)||(password==null))
			{
				throw new CryptoLibException("Error CreateOCSPResponse:NULL parameter");
			}
			OCSPResponse r=new OCSPResponse();
			r.setUAOCSPResponseInfo(responseInfo);
            PrivateKeyInfo prKeyInfo = new PrivateKeyInfo();
			Certificate MyCert=new Certificate();
			try
			{
				MyCert.DecodeByteArray(cert);
				prKeyInfo.DecodeByteArray(CSP.loadKeystorage(privateKey,password));
			}
			catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("CreateOCSPResponse.Decode error: "+ex3));
			}
			r.SetSignature(prKeyInfo, MyCert); 
			return r.getEncoded();
		}
		
		/// <summary>
		///    \brief Gets information from TSResponse
		///		@param[in] tsresp Pointer to tsresp.
		/// </summary>
		static public UATSInfo getTSResponseInfo(byte[] tsresp)
			
		{
			try
			{
				TimeStampResp r=new TimeStampResp();
				r.DecodeByteArray(tsresp);
				return r.getUATSInfo();
				
			}catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("GetTSInfo.Decode error:"+ex3),-1);
			}
		}

		/// <summary>
		///    \brief Checks the signature on the tsresp. if the cert is not null. 
		/// if cert==null the certificate extracted from response
		/// </summary>
		static public bool CheckSignatureTSResponse(byte[] tsresp, byte[] cert)
		{
			Certificate certificate=null;
			TimeStampResp obj=new TimeStampResp();
			try
			{
				obj.DecodeByteArray(tsresp);
                if (cert != null)
				{
					certificate=new Certificate();
					certificate.DecodeByteArray(cert);
				}
			}
            catch (Codec.EDecode ex3)
			{
				throw new CryptoLibException(("CheckSignatureTS.Decode error:"+ex3),-1);
			}
            return obj.VerifySignature(certificate);
		}

		/// <summary>
		///    \brief Creates TSRequest
		///		@param[in] hash Data hash
		/// EXPERIMANTAL 
		/// </summary>
		static public byte[] CreateTSRequest(byte[] hash)
		{
			TimeStampReq tsreq=new TimeStampReq();
			tsreq.Import(hash,Gost34311Hasher.getoid());
			return tsreq.getEncoded();
		}

		/// <summary>
		///    \brief Creates TSResponse
		///		@param[in] tsInfo UATSInfo needs to be initialized.
		///		@param[in] request Pointer to TSRequest.
		///		@param[in] cert Certificate of the timestamp authority.
		///		@param[in] privateKey Key container of the timestamp authority.
		///		@param[in] password Password of key container.
		///  EXPERIMANTAL 
		/// </summary>
		static public byte[] CreateTSResponse(UATSInfo tsInfo, byte[] request, byte[] cert, 
			byte[] privateKey, byte[] password)
		{
			if((request==null)||(cert==null)||(privateKey==null)||(password==null))
			{
				throw new CryptoLibException("Error CreateTSResponse:NULL parameter");
			}
			TimeStampReq t=new TimeStampReq();
			TimeStampResp r=new TimeStampResp();
			PrivateKeyInfo prKeyInfo=new PrivateKeyInfo();
			Certificate MyCert=new Certificate();
			try
			{
				t.DecodeByteArray(request);
				MyCert.DecodeByteArray(cert);
				prKeyInfo.DecodeByteArray(CSP.loadKeystorage(privateKey,password));
			}
			catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("CreateTSResponse.Decode error: "+ex3));
			}
			r.setUATSInfo(tsInfo, t, MyCert, prKeyInfo);
			return r.getEncoded();
		}

		/// <summary>
		///    \brief Creates TSRequest
		///		@param[in] data Data to be hashed.
		///		@param[in] cert Certificate defining the hash algorithm.
		/// </summary>
		static public byte[] CreateDataTSRequest(byte[] data, byte[] cert)
		{
			TimeStampReq tsreq=new TimeStampReq();
			Certificate c=new Certificate();
			byte[] hash;
			try
			{
				c.DecodeByteArray(cert);
			}catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("CreateDataTSRequest.DecodeCertificate error: "+ex3));
			}
            ObjectToken ot=new ObjectToken(c.publicKeyOID);
            ot.getObjectAnyway();
            if (ot.getObject() is Signer)
            {
                Signer s = (Signer)ot.getObject();
                if (!s.ValidateParameters(c.pkinfo.alg.getObject()))
                    throw new CryptoLibException(10101,
                        "CreateDataTSRequest. Unacceptable signer parameters");
                Hasher h = s.getHasher();
                hash = h.EvalHash(data);
                tsreq.Import(hash, new ObjectToken().setObject(h.getHasherOID(), (Codec)h));
                return tsreq.getEncoded();
            }
            else
                throw new CryptoLibException(10104,
                    "CreateDataTSRequest. No certificate signer available");

		}
		/// <summary>
		///    \brief Checks TSResponse and hash
		///		@param[in] ts TSResponse.
		///		@param[in] hash Hash.
		/// 
		/// </summary>
		static public bool CheckTSHash(byte[] ts, byte[] hash)
		{
			TimeStampResp resp=new TimeStampResp();
			try
			{
				resp.DecodeByteArray(ts);
				if(resp.info.isupdated() && (resp.info.getObject() is CMSSignedData))
				{
                    object obj = ((CMSSignedData)resp.info.getObject()).contentInfo.getObject();
                    if (obj is TSTInfo)
                    {
                        return Utils.equals(((TSTInfo)obj).message.param.value, hash);
                    }
                }
                throw new CryptoLibException("CheckTSHash. Can't get hash from TS response");
			}catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("CheckTSHash.DecodeCertificate error: "+ex3));
			}
		}
		/// <summary>
		///    \brief Generates a new DSTU 4145 key pair, a signed PKCS#10 request
		///    and a password-protected key container.
		///		@param[in] requestInfo Request information.
		///		@param[in] paramsId Standard DSTU 4145 parameters (0..9).
		///		@param[in] password Password for the key container.
		/// </summary>
		static public ContRequestBlock createSimpleCertRequest(UARequestInfo requestInfo, 
			int paramsId, byte[] password)
		{
			PKCS10 pkc=new PKCS10();
			PublicKeyInfo pki=new PublicKeyInfo();
			PrivateKeyInfo prk=new PrivateKeyInfo();
                int signerAlg=0;
                if (paramsId >= 0 && paramsId <= 9)
                    pki.Import(Dstu4145Signer.encodeStdAlgorithm(paramsId,null),null);
                else throw new CryptoLibException(1013);
                pki.GenerateNewKeys(prk, signerAlg);
				pkc.Import(requestInfo, pki);
				pkc.SetSignature(prk);
                byte[] container = CreateContainer(prk.getEncoded(), password);
				ContRequestBlock simpleContReqBlock=new ContRequestBlock(container, pkc.getEncoded());
				return simpleContReqBlock;
		}

		private static byte[] CreateContainer(byte[] keyInfoBlock, byte[] password)
		{
				    Gost34311 gh=new Gost34311(null, null);
					gh.Update(password,0,(uint)password.Length);
					byte[] pwd=gh.Final();
					byte[] iv=new byte[8];
					Array.Copy(pwd,0,iv,0,8);
					byte[] ptr;
					for(int i=1;i<=5;i++)
					{
						gh=new Gost34311(null, null);
                        gh.Update(pwd, 0, (uint)pwd.Length);
						pwd=gh.Final();
					}
					ptr=new byte[keyInfoBlock.Length+8];
					Array.Copy(keyInfoBlock,0,ptr,8,keyInfoBlock.Length);
					Gost28147MAC m=new Gost28147MAC(null,pwd);
					m.processBuffer(ptr,8,ptr.Length-8);
					
					Array.Copy(Utils.toByteArray(m.getMAC()),0,ptr,0,8);
					
					Gost28147FeedbackGamming gg=new Gost28147FeedbackGamming(null,pwd,iv,true);
					gg.processBuffer(ptr,0,ptr.Length);
					return ptr;
		}

		
		/// <summary>
		///    \brief Gets UARequestInfo from PKCS10 Request.
		///		@param[in] req Pointer to PKCS10 request.
		/// </summary>
		static public UARequestInfo getUARequestInfo(byte[] req)
		{
			try
			{
				PKCS10 rq=new PKCS10();
				rq.DecodeByteArray(req);
				return rq.toUARequestInfo();
			}catch(Codec.EDecode ex3)
			{
				throw new CryptoLibException(("GetUARequestInfo error:"+ex3));
			}
		}
		#region Members the newer library code and Core call
		/// <summary>
		/// Name of loadKeystorage used by the newer library code.
		/// </summary>
		static public byte[] LoadKeystorage(byte[] container, byte[] password)
		{
			return loadKeystorage(container, password);
		}

		/// <summary>
		/// Name of checkKeyPair used by the newer library code.
		/// </summary>
		static public bool CheckKeyPair(byte[] cert, byte[] privateKey, byte[] password)
		{
			return checkKeyPair(cert, privateKey, password);
		}

		/// <summary>
		/// \brief Random bytes from the library's DSTU 4145 generator.
		/// </summary>
		static public byte[] GenerateRandom(int length)
		{
			return new Dstu4145Rng().NextBytes(length);
		}

		/// <summary>
		/// \brief Encodes a 64-byte DKE (packed S-box) as the OCTET STRING that carries it in
		/// algorithm parameters.
		/// </summary>
		static public byte[] EncodeIITDKE(byte[] dke)
		{
			return new OctetString(dke).EncodeByteArray();
		}

		/// <summary>
		/// \brief Re-encrypts a key container under a new password.
		/// \returns the new container, or null if oldPassword does not open the container.
		/// </summary>
		static public byte[] changeKeystoragePassword(byte[] container, byte[] oldPassword, byte[] newPassword)
		{
			byte[] keyInfoBlock;
			try
			{
				keyInfoBlock = loadKeystorage(container, oldPassword);
			}
			catch (CryptoLibException e)
			{
				if (e.getErrorCode() == CryptoLibErrors.BAD_PASSWORD)
					return null;
				throw;
			}
			return CreateContainer(keyInfoBlock, newPassword);
		}

		/// <summary>
		/// \brief Converts a container holding a key in the old key format into one holding it
		/// as PKCS#8.
		///		@param[in] newPassword password of the new container; null keeps password.
		///		@param[in] cert certificate of the key; its key id is written when the key has none.
		/// </summary>
		static public byte[] ConvertOldContainer(byte[] container, byte[] password, byte[] newPassword, byte[] cert)
		{
			try
			{
				PrivateKeyInfo pk = new PrivateKeyInfo();
				pk.DecodeByteArray(loadKeystorage(container, password));
				pk.setFormat(PrivateKeyInfo.FormatP8);
				if (pk.getPublicKeyId() == null && cert != null)
				{
					Certificate certificate = new Certificate();
					certificate.DecodeByteArray(cert);
					pk.setPublicKeyId(certificate.pkinfo.getKeyId());
				}
				return CreateContainer(pk.EncodeByteArray(), newPassword != null ? newPassword : password);
			}
			catch (Codec.EDecode e)
			{
				throw new CryptoLibException(CryptoLibErrors.BAD_KEYSTORAGE, "ConvertOldContainer: " + e);
			}
		}

		/// <summary>
		/// \brief Number of items of one kind in a PKCS#12 file: 1 certificates, 2 private keys.
		/// </summary>
		static public int PfxGetFileCount(byte[] pfx, byte[] password, int kind)
		{
			PfxContainer pfxc = OpenPfx(pfx, password);
			try
			{
				if (kind == 1)
					pfxc.GetCertificate(int.MaxValue);
				else if (kind == 2)
				{
					byte[] pkId;
					pfxc.GetShroudedKey(int.MaxValue, out pkId);
				}
				else
					throw new CryptoLibException(CryptoLibErrors.WRONG_PARAMETERS, "PfxGetFileCount: unknown kind " + kind);
			}
			catch (EWrongIndex e)
			{
				return e.getCount();
			}
			return 0;
		}

		/// <summary>
		/// \brief Item index of one kind from a PKCS#12 file: a certificate (kind 1) as it is, a
		/// private key (kind 2) as a key container under the same password.
		/// </summary>
		static public byte[] PfxGetFile(byte[] pfx, byte[] password, int kind, int index)
		{
			string publicKeyId;
			return PfxGetFile(pfx, password, kind, index, out publicKeyId);
		}

		/// <summary>
		/// \brief As PfxGetFile; publicKeyId is the hex key id of a private key (null for certificates).
		/// </summary>
		static public byte[] PfxGetFile(byte[] pfx, byte[] password, int kind, int index, out string publicKeyId)
		{
			publicKeyId = null;
			PfxContainer pfxc = OpenPfx(pfx, password);
			if (kind == 1)
				return pfxc.GetCertificate(index);
			if (kind != 2)
				throw new CryptoLibException(CryptoLibErrors.WRONG_PARAMETERS, "PfxGetFile: unknown kind " + kind);
			byte[] pkId;
			byte[] shrouded = pfxc.GetShroudedKey(index, out pkId);
			try
			{
				// EncryptedPrivateKeyInfo ::= SEQUENCE { encryptionAlgorithm, encryptedData OCTET STRING }
				Sequence epki = new Sequence();
				ObjectToken encAlg = new ObjectToken();
				OctetString encData = new OctetString();
				epki.add(encAlg).add(encData);
				epki.DecodeByteArray(shrouded);
				byte[] pk8;
				if (encAlg.getObject() is PBES2)
					pk8 = ((PBES2)encAlg.getObject()).Decrypt(encData.value, Utils.cp1251ToUtf8(password));
				else if (encAlg.getObject() is PBESha3DESCBC)
					pk8 = ((PBESha3DESCBC)encAlg.getObject()).Decrypt(encData.value, PfxContainer.Pkcs12PasswordFormat(password));
				else
					throw new CryptoLibException(CryptoLibErrors.WRONG_PARAMETERS, "PfxGetFile: unknown key encryption " + encAlg.getoid());
				PrivateKeyInfo pk = new PrivateKeyInfo();
				pk.DecodeByteArray(pk8);
				if (pkId == null)
					pkId = pk.getPublicKeyId();
				publicKeyId = pkId != null ? Codec.toHexString(pkId) : null;
				return CreateContainer(pk.EncodeByteArray(), password);
			}
			catch (Codec.EDecode e)
			{
				throw new CryptoLibException(CryptoLibErrors.BAD_PASSWORD, "PfxGetFile: " + e);
			}
		}

		private static PfxContainer OpenPfx(byte[] pfx, byte[] password)
		{
			PfxContainer pfxc = new PfxContainer(password);
			try
			{
				pfxc.DecodeByteArray(pfx);
			}
			catch (Codec.EDecode e)
			{
				throw new CryptoLibException(CryptoLibErrors.BAD_KEYSTORAGE, "PFX format: " + e);
			}
			return pfxc;
		}

		/// <summary>
		/// \brief Opens a DALNEZA key file (SEQUENCE { SEQUENCE { OID, SEQUENCE { imito, lastblock } },
		/// data }): the key is GOST 34.311 of the password hashed again 9999 times, data||lastblock
		/// is decrypted by GOST 28147 simple replacement, cut to the length of data and checked
		/// against the 4-byte imito (GOST 28147 MAC).
		/// </summary>
		private static DALNEZAPrivateKeyInfo OpenDALNEZA(byte[] data, byte[] password)
		{
			DALNEZAPrivateKey file = new DALNEZAPrivateKey();
			try
			{
				file.setToken(data);
			}
			catch (Codec.EDecode e)
			{
				throw new CryptoLibException(CryptoLibErrors.BAD_KEYSTORAGE, "DALNEZA key format: " + e);
			}
			byte[] key = PfxContainer.RepHash(new Gost34311Hasher(), 10000, password);
			byte[] enc = file.getdata();
			byte[] last = file.getlastblock() != null ? file.getlastblock() : new byte[0];
			byte[] buf = Utils.arrayconcat(enc, last);
			if (buf.Length % 8 != 0)
				throw new CryptoLibException(CryptoLibErrors.BAD_KEYSTORAGE, "DALNEZA key: data is not whole blocks");
			new Gost28147SimpleReplace(null, key, false).processBuffer(buf, 0, buf.Length);
			byte[] plain = Utils.subarray(buf, 0, enc.Length);
			Gost28147MAC m = new Gost28147MAC(null, key);
			m.processBuffer(plain, 0, plain.Length);
			if (!Utils.equals(Utils.toByteArray(m.getMAC()), 0, file.getimito(), 0, file.getimito().Length))
				throw new CryptoLibException(CryptoLibErrors.BAD_PASSWORD);
			DALNEZAPrivateKeyInfo info = new DALNEZAPrivateKeyInfo();
			try
			{
				info.setToken(plain);
			}
			catch (Codec.EDecode e)
			{
				throw new CryptoLibException(CryptoLibErrors.BAD_KEYSTORAGE, "DALNEZA key info: " + e);
			}
			return info;
		}

		/// <summary>
		/// \brief Key container (under the same password) of the DALNEZA file's first key.
		/// \returns [0] key container, [1] public key id.
		/// </summary>
		static public byte[][] ConvertDALNEZAContainerToQL(byte[] data, byte[] password)
		{
			DALNEZAPrivateKeyInfo info = OpenDALNEZA(data, password);
			PrivateKeyInfo pk = new PrivateKeyInfo();
			pk.ver.value = 0;
			pk.alg.CopyFrom(info.alg);
			pk.setBytes(info.getBytes());
			pk.setPublicKeyId(info.getPublicKeyId());
			return new byte[][] { CreateContainer(pk.EncodeByteArray(), password), info.getPublicKeyId() };
		}

		/// <summary>
		/// \brief Key container (under the same password) of the DALNEZA file's key that belongs to
		/// cert: the first key, or the second (encryption) key.
		/// \returns [0] key container, [1] public key id.
		/// </summary>
		static public byte[][] ConvertDALNEZAContainerToUC(byte[] data, byte[] password, byte[] cert)
		{
			DALNEZAPrivateKeyInfo info = OpenDALNEZA(data, password);
			Certificate certificate = new Certificate();
			try
			{
				certificate.DecodeByteArray(cert);
			}
			catch (Codec.EDecode e)
			{
				throw new CryptoLibException(CryptoLibErrors.WRONG_PARAMETERS, "ConvertDALNEZAContainerToUC: certificate " + e);
			}
			PrivateKeyInfo pk = new PrivateKeyInfo();
			pk.ver.value = 0;
			byte[] keyId;
			if (info.getPrivateKey2() != null && certificate.pkinfo.VerifyKeyPair(info.getPrivateKey2()))
			{
				Dstu4145Signer p2 = info.getPrivateKey2Params();
				pk.alg.setObject(p2.getOID(), p2);
				pk.setBytes(info.getPrivateKey2());
				keyId = info.getPublicKey2Id();
			}
			else if (certificate.pkinfo.VerifyKeyPair(info.getBytes()))
			{
				pk.alg.CopyFrom(info.alg);
				pk.setBytes(info.getBytes());
				keyId = info.getPublicKeyId();
			}
			else
				throw new CryptoLibException(CryptoLibErrors.WRONG_PARAMETERS, "ConvertDALNEZAContainerToUC: no key of the certificate");
			if (keyId == null)
				keyId = certificate.pkinfo.getKeyId();
			pk.setPublicKeyId(keyId);
			return new byte[][] { CreateContainer(pk.EncodeByteArray(), password), keyId };
		}

		/// <summary>
		/// \brief Certificate index of a CMS SignedData.
		/// \returns the certificate, or null past the last one.
		/// </summary>
		static public byte[] getSignedDataCertificate(byte[] signeddata, int index)
		{
			ObjectToken obj = new ObjectToken();
			try
			{
				obj.DecodeByteArray(signeddata);
			}
			catch (Codec.EDecode ex)
			{
				throw new CryptoLibException("getSignedDataCertificate: Decode error:" + ex, -1);
			}
			if (!(obj.getObject() is CMSSignedData))
				throw new CryptoLibException("Envelope is not a CMSSignedData", -1);
			CMSSignedData sd = (CMSSignedData)obj.getObject();
			if (index < 0 || index >= sd.certificates.count())
				return null;
			return sd.certificates.at(index).getEncoded();
		}

		/// <summary>
		/// \brief Checks that a TS response stamps data, hashed as CreateDataTSRequest hashes it.
		/// </summary>
		static public bool CheckTSData(byte[] ts, byte[] data, byte[] cert)
		{
			Certificate c = new Certificate();
			try
			{
				c.DecodeByteArray(cert);
			}
			catch (Codec.EDecode ex3)
			{
				throw new CryptoLibException("CheckTSData.DecodeCertificate error: " + ex3);
			}
			ObjectToken ot = new ObjectToken(c.publicKeyOID);
			ot.getObjectAnyway();
			if (!(ot.getObject() is Signer))
				throw new CryptoLibException(10104, "CheckTSData. No certificate signer available");
			Signer s = (Signer)ot.getObject();
			if (!s.ValidateParameters(c.pkinfo.alg.getObject()))
				throw new CryptoLibException(10101, "CheckTSData. Unacceptable signer parameters");
			return CheckTSHash(ts, s.getHasher().EvalHash(data));
		}

		/// <summary>
		/// \brief Decrypts data for one recipient certificate (MultiCrypt).
		///		@param[in] certRecipient recipient certificate, can be null.
		/// </summary>
		static public byte[] DecryptData(byte[] envelope, byte[] privateKey, byte[] password,
			byte[] certOriginator, byte[] certRecipient, byte[] dke)
		{
			try
			{
				Certificate originator = null;
				if (certOriginator != null)
				{
					originator = new Certificate();
					originator.DecodeByteArray(certOriginator);
				}
				Certificate recipient = null;
				if (certRecipient != null)
				{
					recipient = new Certificate();
					recipient.DecodeByteArray(certRecipient);
				}
				PrivateKeyInfo privateKeyInfo = new PrivateKeyInfo();
				privateKeyInfo.DecodeByteArray(CSP.loadKeystorage(privateKey, password));
				ObjectToken tkn = new ObjectToken();
				tkn.DecodeByteArray(envelope);
				return CMSEnvelopedData.DecryptData(tkn, originator, privateKeyInfo, recipient, dke).getBytes();
			}
			catch (Codec.EDecode ex3)
			{
				throw new CryptoLibException(("Decode error:" + ex3), -1);
			}
		}

		/// <summary>
		/// \brief Content encryption OID of an encryption scheme (CSP::ECDH_GOST_* for DSTU 4145
		/// keys, CSP::RSA_* for RSA keys, CSP::DEFAULT), as encryptData chooses it.
		/// </summary>
		static public string getEncryptionOidByPKOidAndScheme(string pkOid, int encryptionScheme)
		{
			if (Dstu4145Signer.isDstu(pkOid))
			{
				if (encryptionScheme == ECDH_GOST_ECB) return Gost28147Cypher.ECBOID;
				if (encryptionScheme == ECDH_GOST_OFB) return Gost28147Cypher.OFBOID;
				if (encryptionScheme == ECDH_GOST_CFB || encryptionScheme == DEFAULT) return Gost28147Cypher.CFBOID;
			}
			else if (RSASigner.isRsa(pkOid))
			{
				// RSA_AES128_ECB..RSA_AES256_CTR: three key sizes per mode; then DES and TDEA, one per mode.
				if (encryptionScheme >= RSA_AES128_ECB && encryptionScheme <= RSA_AES256_CTR)
				{
					int mode = (encryptionScheme - RSA_AES128_ECB) / 3;
					switch ((encryptionScheme - RSA_AES128_ECB) % 3)
					{
						case 0: return AESCypher.OID128[mode];
						case 1: return AESCypher.OID192[mode];
						default: return AESCypher.OID256[mode];
					}
				}
				if (encryptionScheme >= RSA_DES_ECB && encryptionScheme <= RSA_DES_CTR) return DESCypher.OID[encryptionScheme - RSA_DES_ECB];
				if (encryptionScheme >= RSA_TDEA_ECB && encryptionScheme <= RSA_TDEA_CTR) return DESCypher.TDEAOID[encryptionScheme - RSA_TDEA_ECB];
				if (encryptionScheme == DEFAULT) return AESCypher.OID256[1];
			}
			else
				throw new CryptoLibException(11002, "Unknown public key algorithm");
			throw new CryptoLibException(11001, "Can't apply encryption scheme");
		}

		/// <summary>
		/// \brief Queues a signed OCSP request for the remote key of remoteContext.
		/// \returns the request id (RemoteContext.GetOCSPRequest gives the request once the
		/// response is loaded).
		/// </summary>
		static public byte[] CreateOCSPRequestRemote(RemoteContext remoteContext, byte[][] targetCerts)
		{
			try
			{
				OCSPRequest r = new OCSPRequest();
				for (int i = 0; i < targetCerts.Length; i++)
				{
					Certificate target = new Certificate();
					target.DecodeByteArray(targetCerts[i]);
					OCSPRequest single = i == 0 ? r : new OCSPRequest();
					single.Import(target);
					if (i > 0)
						r.requestList.add(single.requestList.at(0));
				}
				CSPLibNET.quicklib2.asn.remote.SignatureRequest sigReq = remoteContext.getKey().createSignatureRequest();
				remoteContext.getKey().setActiveRequestId(sigReq.id.getValue());
				sigReq.token = new ObjectToken().setObject("1.3.6.1.5.5.7.48.1", r);
				r.SetSignature(remoteContext.GetCertificate(), remoteContext.getKey());
				return sigReq.id.getValue();
			}
			catch (Codec.EDecode e)
			{
				throw new CryptoLibException(2006, "CreateOCSPRequestRemote: " + e);
			}
		}

		/// <summary>
		/// \brief Encrypts data for recipients, agreeing the keys with the remote key of
		/// remoteContext (spOptions: CMSEnvelopedData.EncryptKey options).
		/// \returns the id of the first key request (RemoteContext.GetEncrypted gives the envelope).
		/// </summary>
		static public byte[] EncryptDataRemote(byte[] data, RemoteContext remoteContext, byte[][] recipientCerts,
			byte[] dke, int encryptionScheme, int spOptions)
		{
			try
			{
				Certificate originator = remoteContext.GetCertificate();
				string schemeoid = getEncryptionOidByPKOidAndScheme(originator.GetPublicKeyOID(), encryptionScheme);
				string keyExchangeOid = CryptoLibDefines.USE_ECDH5 ? ECDHKeyExchanger5.getoid() : ECDHKeyExchanger.getoid();
				ObjectToken env = new ObjectToken();
				byte[] key = CMSEnvelopedData.SymmetricEncryptData(env, new CMSContent(data), dke, schemeoid);
				byte[] firstId = null;
				for (int i = 0; i < recipientCerts.Length; i++)
				{
					Certificate recipient = new Certificate();
					recipient.DecodeByteArray(recipientCerts[i]);
					CSPLibNET.quicklib2.asn.remote.KeyExchangeRequest kr = remoteContext.getKey().createKeyExchangeRequest();
					remoteContext.getKey().setActiveRequestId(kr.id.getValue());
					kr.token = env;
					kr.recipientIndex = ((CMSEnvelopedData)env.getObject()).recipientInfos.count();
					CMSEnvelopedData.EncryptKey(env, key, originator, remoteContext.getKey(), recipient, dke, keyExchangeOid, spOptions);
					if (firstId == null)
						firstId = kr.id.getValue();
				}
				return firstId;
			}
			catch (Codec.EDecode e)
			{
				throw new CryptoLibException(2006, "EncryptDataRemote: " + e);
			}
		}

		/// <summary>
		/// \brief Queues the key agreement that opens envelope with the remote key of remoteContext.
		/// \returns the request id (RemoteContext.GetDecrypted gives the data).
		/// </summary>
		static public byte[] DecryptDataRemote(byte[] envelope, RemoteContext remoteContext, byte[] certOriginator, byte[] dke)
		{
			try
			{
				Certificate originator = null;
				if (certOriginator != null)
				{
					originator = new Certificate();
					originator.DecodeByteArray(certOriginator);
				}
				ObjectToken env = new ObjectToken();
				env.DecodeByteArray(envelope);
				CSPLibNET.quicklib2.asn.remote.KeyExchangeRequest kr = remoteContext.getKey().createKeyExchangeRequest();
				remoteContext.getKey().setActiveRequestId(kr.id.getValue());
				kr.token = env;
				kr.decryptionDKE = dke;
				CMSEnvelopedData.DecryptKey(env, originator, remoteContext.getKey(), remoteContext.GetCertificate(), dke);
				return kr.id.getValue();
			}
			catch (Codec.EDecode e)
			{
				throw new CryptoLibException(2006, "DecryptDataRemote: " + e);
			}
		}
		#endregion

		#region CADES 
		/// <summary>
		/// The CADES class represents CMS Advance Electronic Signatures.
		/// </summary>
		public class CADES: CSPLibNET2.CADES, ByteStorage
		{
			#region Result of Verify flags
			public static bool HasContentSignature(int vr)
			{
				return ((vr&(vrContentSignatureOk|vrContentSignatureUnknown|
					vrContentSignatureFail|vrContentSignatureError)) !=0);
			}
			public static bool HasContentTS(int vr)
			{
				return ((vr&(vrContentTSOk|vrContentTSUnknown|vrContentTSFail
					|vrContentTSError)) !=0);
			}
			public static bool HasSignatureTS(int vr)
			{
				return ((vr&(vrSignatureTSOk|vrSignatureTSUnknown|vrSignatureTSFail
					|vrSignatureTSError)) !=0);
			}
			public static bool HasError(int vr)
			{
				return ((vr&0x8888) !=0);
			}
			/// <summary>
			/// Signature is correct
			/// </summary>

			public static int vrContentSignatureOk =1;
			/// <summary>
			/// Can't verify signature - no such signer
			/// </summary>

			public static int vrContentSignatureUnknown =2;
			/// <summary>
			/// Signature is wrong
			/// </summary>

			public static int vrContentSignatureFail =4;
			/// <summary>
			/// Error  checking signature
			/// </summary>

			public static int vrContentSignatureError=8;
			/// <summary>
			/// Timestam for content OK
			/// </summary>

			public static int vrContentTSOk =16;
			/// <summary>
			/// Can't verify
			/// </summary>

			public static int vrContentTSUnknown =32;
			/// <summary>
			/// timestamp is wrong
			/// </summary>

			public static int vrContentTSFail =64;
			/// <summary>
			/// Error  checking timestamp
			/// </summary>

			public static int vrContentTSError =128;
			/// <summary>
			/// signature timestamt OK
			/// </summary>

			public static int vrSignatureTSOk =256;
			/// <summary>
			/// Can't verify
			/// </summary>

			public static int vrSignatureTSUnknown =512;
			/// <summary>
			/// timestamp is wrong
			/// </summary>

			public static int vrSignatureTSFail =1024;
			/// <summary>
			/// Error  checking timestamp
			/// </summary>

			public static int vrSignatureTSError =2048;
			#endregion
			/// <summary>
			/// Initializes an instance of a CADES class from a signed data.
			/// </summary>
			/// <param name="signeddata"></param>
			public CADES(byte[] signeddata)
			{
				this.setBytes(signeddata);
			}

			/// <summary>
			/// Initializes an instance of a CADES class.
			/// </summary>
			/// <param name="data">Data to sign</param>
			/// <param name="cert">x509 Certificate</param>
			/// <param name="privateKey">PKCS#7 user keystorage</param>
			/// <param name="password">User password</param>
			/// <param name="fieldsToWrite">Signed attributes</param>

			public CADES(byte[] data,byte[] cert, byte[] privateKey, byte[] password,
				UACADESInfo fieldsToWrite)
			{
				this.Create(data,cert, privateKey,  password,
					fieldsToWrite);
			}
			#region VerifyAPI
			/// <summary>
			/// Return binary representation of CADES
			/// </summary>
			/// <returns>binary representation of CADES</returns>
			public byte[] getBytes()	{return this.getEncoded();}
			public void setBytes(byte[] v)	
			{
				try
				{
					this.DecodeByteArray(v);
				}catch(Codec.EDecode)
				{
					throw new CryptoLibException("Can't Decode CADES");
				}
			}
			/// <summary>
			/// Create info structure about cades signed data at the specified index.
			/// </summary>
			/// <param name="signerIndex">Index of signature</param>
			/// <returns>Information in UACADESInfo structure</returns>
			public UACADESInfo getInfo(int signerIndex)
			{
				UACADESInfo result=new UACADESInfo();
				if (this.hasObject() && (this.getObject() is CMSSignedData))
				{
					CMSSignedData t=(CMSSignedData)this.getObject();
					if(signerIndex>=t.signerInfos.count()) 
						throw new CryptoLibException("CADES.getInfo wrong signerIndex");
                    SignerInfo si = (SignerInfo)t.signerInfos.at(signerIndex);
					Certificate cert=null;
					for(int i=0;i<t.certificates.count();i++)
					{
						if(t.certificates.at(i) is Certificate)
						{
							Certificate crt=(Certificate)t.certificates.at(i);
							if(si.sid.id.isupdated())
							{
								if(Codec.equals(crt.getSubjectKeyId(),si.sid.id.value))
								{
									cert=crt;
									break;
								}
							}else
							{
								if(Codec.equals(crt.serialNumber.value,si.sid.sn.value))
								{
									cert=crt;
									break;
								}
							}
						}
					}
					if(cert!=null)
					{
						result.signerCert=cert.getEncoded();
					}
					if(si.sid.index==1)
					{
						result.signerKeyId=Codec.toHexString(si.sid.id.value);
					}
					SigningTime st=(SigningTime)si.signedAttrs.get(SigningTime.getoid());
					if(st!=null)
					{
						result.signingTime=st.value;
					}
					SignaturePolicyIdentifier spi=(SignaturePolicyIdentifier)si.signedAttrs.get(
						SignaturePolicyIdentifier.getoid());
					if(spi!=null)
					{
						result.sigPolicy=spi.sigPolicyId.value;
						SPUserNotice spun=(SPUserNotice)spi.sigPolicyQualifiers.get(SPUserNotice.getoid());
						if(spun!=null) result.spUserNotice=spun.explicitText.value;
						SPuri spurii=(SPuri)spi.sigPolicyQualifiers.get(SPuri.getoid());
						if(spurii!=null) result.spURI=spurii.value;
					}
					TimeStamp ts=(TimeStamp)si.signedAttrs.get(TimeStamp.ContentTSOid);
					if(ts!=null) result.contentTS=ts.getTSresponse().getEncoded();

					SigningCertificateV2 cr=(SigningCertificateV2)si.signedAttrs.get(SigningCertificateV2.getoid());
					if(cr!=null)
					{
						ESSCertIDv2 sCert=cr.getCertId(0);
						result.signerCertHash=sCert.certHash.value;
						result.signerSerialNumber=Codec.toHexString(sCert.serialNumber.value);
					}
					ts=(TimeStamp)si.unsignedAttrs.get(TimeStamp.SignatureTSOid);
					if(ts!=null) result.signatureTS=ts.getTSresponse().getEncoded();
					result.signature=si.signature.value;

				}else
					throw new CryptoLibException("CADES.AddSignature not initialized");
				return result;
			}
			#endregion
			#region SignAPI
			/// <summary>
			///  Sign and save data with optional advance signed attributes.
			/// </summary>
			/// <param name="data">Data to sign</param>
			/// <param name="cert">x509 Certificate</param>
			/// <param name="privateKey">PKCS#7 user keystorage</param>
			/// <param name="password">User password</param>
			/// <param name="fieldsToWrite">Signed attributes</param>
			public void Create(byte[] data,byte[] cert, byte[] privateKey, byte[] password,
				UACADESInfo fieldsToWrite)
			{
				try
				{
					PrivateKeyInfo prKeyInfo=new PrivateKeyInfo();
					prKeyInfo.DecodeByteArray(CSP.loadKeystorage(privateKey,password));

					Certificate MyCert=new Certificate();
					MyCert.DecodeByteArray(cert);

					CMSContent ct=new CMSContent(data);
					CMSSignedData t= new CMSSignedData(ct,prKeyInfo,MyCert,true,
						 this.SignedAttributes(fieldsToWrite));
					this.setObject(t);
				}catch(Codec.EDecode ex1)
				{
					throw new CryptoLibException(("CADES.Create decode certificate:"+ex1),-1);
				}

			}
			/// <summary>
			/// Sign data with optional signed attributes and add signature to existed ones
			/// </summary>
			/// <param name="cert">x509 Certificate</param>
			/// <param name="privateKey">PKCS#7 user keystorage</param>
			/// <param name="password">User password</param>
			/// <param name="fieldsToWrite">Advance signed attributes</param>
			public void AddSignature(byte[] cert, byte[] privateKey, byte[] password,
				UACADESInfo fieldsToWrite)
			{
				try
				{
					PrivateKeyInfo prKeyInfo=new PrivateKeyInfo();
					prKeyInfo.DecodeByteArray(CSP.loadKeystorage(privateKey,password));

					Certificate MyCert=new Certificate();
					MyCert.DecodeByteArray(cert);

					if (this.hasObject() && (this.getObject() is CMSSignedData))
						((CMSSignedData)this.getObject()).SetSignature(prKeyInfo,MyCert,
							this.SignedAttributes(fieldsToWrite));
					else
						throw new CryptoLibException("CADES.AddSignature not initialized");
				}catch(Codec.EDecode ex1)
				{
					throw new CryptoLibException(("CADES.AddSignature decode certificate:"+ex1),-1);
				}
			}

			/// <summary>
			/// Create request to timestamper to place signatureTS
			/// The call will be successfull if signerIndex is valid
			/// (less than the number of signatures).
			/// </summary>
			/// <param name="signerIndex">Index of signer for signatureTS being placed</param>
			/// <param name="cert">certificate defining the hash algorithm of the request</param>
			/// <returns>Data to be placed in tsp</returns>
			public byte[] CreateSignatureTSRequest(int signerIndex,byte[] cert)
			{
				if (this.hasObject() && (this.getObject() is CMSSignedData))
				{
					CMSSignedData t=(CMSSignedData)this.getObject();
					if(signerIndex>=t.signerInfos.count()) 
						throw new CryptoLibException("CADES.getInfo wrong signerIndex");
					SignerInfo si=(SignerInfo)t.signerInfos.at(signerIndex);
					return CSP.CreateDataTSRequest(si.signature.value,cert);
				}else
					throw new CryptoLibException("CADES.CreateSignatureTSRequest not initialized");
			}

			/// <summary>
			///  Add signantureTS to existed signature.
			/// </summary>
			/// <param name="signerIndex">Index of signer for signatureTS being placed</param>
			/// <param name="signts">TSRensponse with signatureTS</param>
			public void AddSignatureTS(int signerIndex, byte[] signts)
			{
				if (this.hasObject() && (this.getObject() is CMSSignedData))
				{
					CMSSignedData t=(CMSSignedData)this.getObject();
					if(signerIndex>=t.signerInfos.count()) 
						throw new CryptoLibException("CADES.getInfo wrong signerIndex");
                    SignerInfo si = (SignerInfo)t.signerInfos.at(signerIndex);
					TimeStampResp resp=new TimeStampResp();
					try
					{
						resp.DecodeByteArray(signts);
					}catch(Codec.EDecode ex)
					{
						throw new CryptoLibException("CADES.AddSignatureTS. Can't decode TS response: "+ex);
					}
					si.unsignedAttrs.add(new ObjectToken(TimeStamp.SignatureTSOid, 
						new TimeStamp(TimeStamp.SignatureTSOid,resp)));
				}else
					throw new CryptoLibException("CADES.CreateSignatureTSRequest not initialized");

			}

			/// <summary>
			/// Removes content form CADES object.
			/// </summary>
			public void RemoveContent()
			{
				if (this.hasObject() && (this.getObject() is CMSSignedData))
				{
					((CMSSignedData)this.getObject()).contentInfo.FreeObject();
				}else
					throw new CryptoLibException("CADES.RemoveContent not initialized");
			}
			#endregion
			#region VeridyAPI
			/// <summary>
			/// Verifies the loaded structure. It should be used with loaded signeddata.
			/// Note that it DOESN'T check if the signer cert is issued by any trusted CA.
			/// </summary>
			/// <returns>Flags combination. Use <CODE>vr</CODE> constants  to get check result</returns>
			public int[] VerifyExternal(byte[] extdata)
			{
				if (this.hasObject() && (this.getObject() is CMSSignedData))
				{
					CMSSignedData csd=(CMSSignedData)this.getObject();
					byte[] content= null;
					bool cont_exists=false;
					if(csd.contentInfo.hasObject() && 
						(csd.contentInfo.getObject() is CMSContent))
					{
						CMSContent cc=(CMSContent)csd.contentInfo.getObject();
						content=cc.getBytes();
						extdata=content;
						cont_exists=true;
					}
					if(!cont_exists && extdata!=null)
					{
						content=extdata;
						cont_exists=true;
					}
					if(!cont_exists) 
						throw new CryptoLibException(10113,
							"CADES.Verify: signed content not found");
                    int[] resultMask = new int[csd.signerInfos.count()];
					for(int j=0;j<csd.signerInfos.count();j++)
					{
						int flags=0;
                        SignerInfo si = (SignerInfo)csd.signerInfos.at(j);
						Certificate cert=null;
                        for (int i = 0; i < csd.certificates.count(); i++)
						{
                            if (csd.certificates.at(i) is Certificate)
							{
								Certificate cr = (Certificate)csd.certificates.at(i);
								if(si.sid.index==1)
								{
									if(Codec.equals(cr.getSubjectKeyId(),si.sid.id.value))
									{
										cert=cr;
										break;
									}
								}else
								{
									if(Codec.equals(cr.serialNumber.value,si.sid.sn.value))
									{
										cert=cr;
										break;
									}
								}
							}
						}
						try
						{
							byte[] data;
							byte[] hash=null;
							if(si.signedAttrs.count()>0)
							{
								if(!(si.digest.getObject() is Hasher) || !(si.signatureAlg.getObject() is Signer)) 
									throw new CryptoLibException(10110,
                                        "CADES.Verify: Can't get signer from certificate");
                                Hasher hasher = (Hasher)si.digest.getObject();
								if(!(si.signedAttrs.get(MessageDigestEx.getoid()) is MessageDigestEx)) 
									throw new CryptoLibException(10110,
                                        "CADES.Verify: MessageDigest signed attribute expected");
								MessageDigestEx dg= (MessageDigestEx)si.signedAttrs.get(
									MessageDigestEx.getoid());
								hash=hasher.EvalHash(extdata);
								if(!Utils.equals(dg.digest.value,hash)) flags|=vrContentSignatureFail;
								
								if(!(si.signedAttrs.get(ContentType.getoid()) is ContentType)) 
									throw new CryptoLibException(10110,
                                       "CADES.Verify: ContentType signed attribute expected");
                                
								ContentType ct=(ContentType)si.signedAttrs.get(ContentType.getoid());
                                if(!ct.type.value.Equals(csd.contentInfo.getoid()))
									throw new CryptoLibException(10110,
									"CADES.Verify: ContentType and ContentInfo have different oids");
                                SigningCertificateV2 sc = (SigningCertificateV2)si.signedAttrs.get(SigningCertificateV2.getoid());
                                if (cert != null && sc != null)
                                {
                                    if (sc.certs.count() > 0)
                                    {
                                        ESSCertIDv2 scc = sc.getCertId(0);
                                        if (!Codec.equals(scc.serialNumber.value, cert.serialNumber.value))
                                            flags |= vrContentSignatureFail;
                                    }
                                }
								data= si.signedAttrs.getEncoded();
								data[0]=(byte)0x31;
							}else
							{
								data=extdata;
								if(si.digest.getObject() is Hasher)
								{
                                    Hasher hasher = (Hasher)si.digest.getObject();
                                    hash = hasher.EvalHash(data);
								}
								else flags|=vrContentSignatureError;
							}
							if((flags&vrContentSignatureFail)==0)
							{
								if(cert==null) flags|=2;
								else
								{
                                    byte[] signature;
                                    if (cert.pkinfo.alg.getSignerOID() == Dstu4145Signer.getoid())
                                        signature = si.signature.getEncoded();
                                    else
                                        signature=si.signature.value;
									try
									{
										if (cert.pkinfo.VerifyDataSign(data, signature,
                                            si.signatureAlg,si.digest))
										{
											flags|=vrContentSignatureOk;
										}
										else
											flags|=vrContentSignatureFail;
									}catch(System.Exception)
									{
										flags|=vrContentSignatureUnknown;
									}
								}
							}
							TimeStamp t=(TimeStamp)si.signedAttrs.get(TimeStamp.ContentTSOid);
							if(t!=null && hash!=null)
							{
								try
								{
									byte[]  tsresp=t.getTSresponse().getEncoded();
									bool ok=CSP.CheckTSHash(tsresp,hash);
									if(ok)
									{
										TimeStampResp tpr=new TimeStampResp();
										tpr.DecodeByteArray(tsresp);
										ok=tpr.VerifySignature((Certificate)null);
									}
									if(ok) flags|=vrContentTSOk;else flags|=vrContentTSFail;
								}catch(System.Exception )
								{
									flags|=vrContentTSUnknown;
								}
							}
							t=(TimeStamp)si.unsignedAttrs.get(TimeStamp.SignatureTSOid);
							if(t!=null)
							{
								try
								{
                                    byte[] sighash = cert.EvalDataHash(si.signature.value);
									byte[]  tsresp=t.getTSresponse().getEncoded();
									bool ok=CSP.CheckTSHash(tsresp,sighash);
									if(ok)
									{
										TimeStampResp tpr=new TimeStampResp();
										tpr.DecodeByteArray(tsresp);
										ok=tpr.VerifySignature((Certificate)null);
									}
									if(ok) flags|=vrSignatureTSOk;else flags|=vrSignatureTSFail;
								}catch(System.Exception )
								{
									flags|=vrSignatureTSUnknown;
								}
							}
						}catch(CryptoLibException )
						{
							flags=vrContentSignatureError;
						}

						resultMask[j]=flags;
					}
					return resultMask;
				}else
					throw new CryptoLibException(2020,
						"CADES.Verify can't locate any signer certificate");
			}
			/// <summary>
			/// Verifies the loaded structure. It should be used with loaded signeddata.
			/// Note that it DOESN'T check if the signer cert is issued by any trusted CA.
			/// </summary>
			/// <returns>Flags combination. Use <CODE>vr</CODE> constants  to get check result</returns>
			public int[] Verify()
			{
				return this.VerifyExternal(null);
			}
			#endregion

			public static string defaultSignaturePolicyId="1.2.804.2.1.1.1.2.77";
			protected ObjectTokenList SignedAttributes(UACADESInfo fieldsToWrite)
			{
				ObjectTokenList result=new ObjectTokenList();
				if(fieldsToWrite==null) return result;
				if(fieldsToWrite.signingTime!=null)
					result.add(new ObjectToken(SigningTime.getoid(),new SigningTime(fieldsToWrite.signingTime)));
				if(fieldsToWrite.sigPolicy!=null || 
					fieldsToWrite.spURI!=null || fieldsToWrite.spUserNotice!=null)
				{
					SignaturePolicyIdentifier SP=new SignaturePolicyIdentifier();
					if(fieldsToWrite.sigPolicy!=null) SP.sigPolicyId.value=fieldsToWrite.sigPolicy;
					else SP.sigPolicyId.value=defaultSignaturePolicyId;
					if(fieldsToWrite.spURI!=null) SP.sigPolicyQualifiers.add(
						new ObjectToken(SPuri.getoid(),new SPuri(fieldsToWrite.spURI)));
					if(fieldsToWrite.spUserNotice!=null) SP.sigPolicyQualifiers.add(
						new ObjectToken(SPUserNotice.getoid(),new SPUserNotice(fieldsToWrite.spUserNotice)));
					result.add(new ObjectToken(SignaturePolicyIdentifier.getoid(),SP));
				}
				if(fieldsToWrite.contentTS!=null)
				{
					TimeStampResp resp=new TimeStampResp();
					try
					{
						resp.DecodeByteArray(fieldsToWrite.contentTS);
					}catch(Codec.EDecode)
					{
						throw new CryptoLibException("Can't decode TS response");
					}
					result.add(new ObjectToken().setObject(
						new TimeStamp(TimeStamp.ContentTSOid,resp)));
				}
				return result;
			}
		}

		#endregion
	}
}
