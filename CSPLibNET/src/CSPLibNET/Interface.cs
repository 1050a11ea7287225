using System;

namespace CSPLibNET2
{
	public abstract class Interface
	{
		/// <summary>
		/// This exception may be thrown when some operation needs a signature but there is none.
		/// </summary>
		public class ENoSignature : CryptoLibException
		{
			/// <summary>
			/// Each nested exception has its own error code from 2001 to 2005, and the constructor
			/// adds a fixed suffix to the caller's message.
			/// </summary>
			internal const long serialVersionUID = 6549689089031013973L;

			public ENoSignature(string message) : base (2001, message + " No signature available.")
			{
			}
		}

		/// <summary>
		/// This exception is thrown when user wants to verify the signature but information needed for verification is unavailable.
		/// </summary>
		public class ENoInfo : CryptoLibException
		{
			internal const long serialVersionUID = -8062565376856136219L;

			public ENoInfo(string message) : base (2002, message + " No enough info.")
			{
			}
		}

		/// <summary>
		/// This exception is thrown when string passed as an ObjectIdentifier or its derived classes' value does not show an appropriate OBJECT IDENTIFIERS of the class.
		/// </summary>
		public class EWrongParameters : CryptoLibException
		{
			internal const long serialVersionUID = 4534191992030039108L;

			public EWrongParameters(string message) : base (2003, message + " Wrong parameters.")
			{
			}
		}

		/// <summary>
		/// This exception is thrown when passing PKCS#5Encrypted parameters to encryption/decryption functions, if MAC is wrong (that means either password is wrong or message is corrupt).
		/// </summary>
		public class EWrongMAC : CryptoLibException
		{
			internal const long serialVersionUID = 590699545846443427L;

			public EWrongMAC(string message) : base (2004, message + " Wrong MAC.")
			{
			}
		}

		public class EWrongIndex : CryptoLibException
		{
			internal const long serialVersionUID = 706427650382908629L;

		protected internal int available;

			/// <summary>
			/// The count of available items is both added to the message and kept for getCount.
			/// </summary>
			public EWrongIndex(int available_, string message) : base (2005, message + " count=" + available_)
			{
				available = available_;
			}

			public int getCount()
			{
				return available;
			}
		}

		/// <summary>
		///A simple class that keeps the pair of a private key bytes and a public key bytes. This class is used by AsymmetricKeyGenerator interface.
		/// </summary>
		public class KeyPair
		{
			/// <summary>
			///Byte representation of a private key. The encoding must be DER.
			/// </summary>
			public byte[] privateKey;

			public byte[] publicKey;

			//------------------------------------------
			public KeyPair(byte[] prv, byte[] pub)
			{
				privateKey = prv;
				publicKey = pub;
			}
		}

		/// <summary>
		///The interface for classes that are able to generate asymmetric keypairs from enthropy.
		/// Can be inherited by such classes as ECKeyGenerator or DSAKeyGenerator.
		/// </summary>
		public interface AsymmetricKeyGenerator
		{
			//---------------------------------------------------------------
			/// <summary>
			///Generates the keypair based on seed enthropy.
			/// </summary>
			/// <param name="enthropy">
			///A byte array of random data.
			/// </param>
			/// <returns>
			/// The PrivateKey and PublicKey bytes in KeyPair class.
			/// </returns>
			KeyPair GenerateKeyPair(byte[] enthropy);

			//---------------------------------------------------------------
			/// <summary>
			///Validates the given parameters.
			/// </summary>
			/// <param name="params">
			///A parameters in ASN.1 format to check.
			/// </param>
			/// <returns>
			/// If parameters are ok, returns true, false otherwise.
			/// </returns>
			bool ValidateParameters(Codec @params);

			//---------------------------------------------------------------
			/// <summary>
			///This function is called when user doesn't need parameters stored anymore. Thus, resources bound to them, can be dropped.
			/// </summary>
			void DropParameters();
		}

		//---------------------------------------------------------------
		///<summary>
		///The interface for classes able to fake as raw bytestrings. This is needed for association of primitive types with byte arrays.
		///</summary>
		public interface ByteStorage
		{
			byte[] getBytes();
			void setBytes(byte[] value);
		}

		//---------------------------------------------------------------
		///<summary>
		///The Cypher interface is commonly supported by symmetric encryption classes. This is neither a block nor a stream cipher yet, but just a wrapper around encryption functions.
		///</summary>
		public interface Cypher
		{
			//---------------------------------------------------------------
			/// <summary>
			///Encrypts the block of data.
			/// </summary>
			/// <param name="data">
			///Byte array containing input data.
			/// </param>
			/// <param name="key">
			/// A key to encrypt data.
			/// </param>
			/// <returns>
			///A byte array of encrypted data.
			/// </returns>
			byte[] Encrypt(byte[] data, byte[] key);

			//---------------------------------------------------------------
			/// <summary>
			///Decrypts the block of data.
			/// </summary>
			/// <param name="data">
			///Byte array containing input data.
			/// </param>
			/// <param name="key">
			/// A key to decrypt data.
			/// </param>
			/// <returns>
			/// A byte array of decrypted data.
			/// </returns>
			byte[] Decrypt(byte[] data, byte[] key);

			//---------------------------------------------------------------
			/// <summary>
			///This method must return the OID of the encryption algorithm that is needed by DRBG.
			///</summary>
			///<returns> 
			/// OID of the encryption algorithm.
			///</returns>
			string getCypherOID();
			/// <summary>
			/// Key length of the cipher; its unit is set by the implementations.
			/// </summary>
			int GetKeyLength();
		}


		///<summary>
		///EngineInterface is used for algorithms to access low level data from DRBG.
		///</summary>
		public interface EngineInterface
		{
			byte[] getContext();
		}


		///<summary>
		///The Hasher interface is responsible for representing hashing functions.
		///</summary>
		public interface Hasher
		{
			//---------------------------------------------------------------
			/// <summary>
			/// Computes the hash value and returns it.
			/// </summary>
			/// <param name="data">
			/// A byte array of data to be hashed.
			/// </param>
			/// <returns>
			/// A byte array of computed hash.
			/// </returns>
			byte[] EvalHash(byte[] data);

			//---------------------------------------------------------------
			/// <summary>
			/// Returns the OID of hashing function.
			/// </summary>
			/// <returns>
			/// Hashing function's OID as a string.
			/// </returns>
			string getHasherOID();

			//---------------------------------------------------------------
			/// <summary>
			/// Validates given parameters. Probably not supported in most hashing classes as no parameters are ever needed.
			/// </summary>
			/// <param name="params">
			///  A parameters in ASN.1 format.
			/// </param>
			/// <returns>
			/// True if ok, false otherwise.
			/// </returns>
			bool ValidateParameters(Codec @params);
		
			//---------------------------------------------------------------
			/// <summary>
			/// This function is called when user doesn't need parameters stored anymore. Thus, resources bound to them, can be dropped.
			/// </summary>
			void DropParameters();


			//---------------------------------------------------------------
			//Другие функции, позволяющие вычислять хэши блоками при невозможности целиком загрузить в память все содержимое для хэширования.


			/// <summary>
			/// Starts a hashing process.
			/// </summary>
			void InitHash();
		
			//---------------------------------------------------------------
			/// <summary>
			/// Updates the internal state with data provided.
			/// </summary>
			/// <param name="data">
			/// A byte array to be hashed.
			/// </param>
			void UpdateHash(byte[] data);
		
			//---------------------------------------------------------------
			/// <summary>
			/// Returns a final hash after process.
			/// </summary>
			/// <returns></returns>
			byte[] FinalHash();
		
			//---------------------------------------------------------------
			/// <summary>
			/// Returns the block size of the hash.
			/// </summary>
			/// <returns></returns>
			int getBlockSize();
		
			//---------------------------------------------------------------
			/// <summary>
			/// Gets the hash size of the hashing function.
			/// </summary>
			/// <returns></returns>
			int getHashSize();
		}

		//---------------------------------------------------------------
		/// <summary>
		/// This enum identifies the mode of identifying signer in the structure.
		/// Specifies how the signer is to be identified in a signature or a MAC.
		/// </summary>
		public enum IdentificationMode
		{
			/// <summary>
			/// The instance will write in signerInfo the value given by user.
			/// </summary>
			imAsIs,
			/// <summary>
			/// The instance will write in signerInfo the value of identifier of a public key from his certificate.
			/// </summary>
			imByKeyId,
			/// <summary>
			/// The instance will write in signerInfo the Distinguished Name and Serial Number of the given certificate.
			/// </summary>
			imBySerialNumber
		}

		//---------------------------------------------------------------
		///<summary>
		///KeyDeriviationFunction is the interface responsible for performing a key diviation operation from a master key.
		///</summary>
		public interface KeyDeriviationFunction
		{
			//---------------------------------------------------------------
			/// <summary>
			/// Derives a key from the given master key.
			/// </summary>
			/// <param name="key">
			/// A master key.
			/// </param>
			/// <param name="derivedKeyLen">
			/// Length of the derived key to be calculated.
			/// </param>
			/// <returns>
			/// A byte array of a derived key.
			/// </returns>
			byte[] DeriveKey(byte[] key, int derivedKeyLen);
		}

		//---------------------------------------------------------------
		/// <summary>
		///The interface embraces all classes responsible for key agreement and exchange. It is commonly used in KeyAgreeRecipientInfo class.
		/// </summary>
		public interface KeyExchanger
		{
			//---------------------------------------------------------------
			/// <summary>
			/// Returns OID of key exchange algorithm.
			/// </summary>
			/// <returns>
			///A string of OID of key exchange algorithm.
			///</returns>
			string GetKeyExchangerOID();

			//---------------------------------------------------------------
			/// <summary>
			///Validates given parameters.
			/// </summary>
			/// <param name="params">
			/// An Any token containing DigestAlgorithmIdentifier for DSTU4145 and nothing for ECDH.
			/// </param>
			/// <returns>
			/// True if valid, false otherwise.
			/// </returns>
			bool ValidateParameters(Codec @params);
		
			//---------------------------------------------------------------
			/// <summary>
			/// Gets the size of UKM. Currently must return 8 since UKM is 8 bytes long for both implemented algorithms(DSTU_KE and CDH).
			/// </summary>
			/// <returns></returns>
			int sizeofUKM();
		
			//---------------------------------------------------------------
			/// <summary>
			/// Encrypts the key with the given public and private keys.
			/// </summary>
			/// <param name="key">
			/// A byte array containing the key to be encrypted.
			/// </param>
			/// <param name="publicKey">
			/// A public key of other side of communications.
			/// </param>
			/// <param name="privateKey">
			/// A private key to use during agreement process.
			/// </param>
			/// <param name="ukm">
			/// UKM(8 bytes).
			/// </param>
			/// <returns>
			/// A byte array of encrypted key.
			/// </returns>
			byte[] EncryptKeyAgree(byte[] key, byte[] publicKey, PrivateKeyInfo privateKey, byte[] ukm);
		
			//---------------------------------------------------------------
			/// <summary>
			/// Decrypts the key with the given data. Mirrors EncryptKeyAgree.
			/// </summary>
			/// <param name="key">
			/// A byte array containing the key to be decrypted. 
			/// </param>
			/// <param name="publicKey">
			/// A public key of other side of communications.
			/// </param>
			/// <param name="privateKey">
			/// A private to use during agreement process.
			/// </param>
			/// <param name="ukm">
			/// UKM(8 bytes).
			/// </param>
			/// <returns>
			/// A byte array of decrypted key.
			/// </returns>
			byte[] DecryptKeyAgree(byte[] key, byte[] publicKey, PrivateKeyInfo privateKey, byte[] ukm);
		}

		//---------------------------------------------------------------
		/// <summary>
		///KeyedHasher is the interface responsible for creation of MAC's.
		/// </summary>
		public interface KeyedHasher
		{
			//---------------------------------------------------------------
			/// <summary>
			/// Defines a key to be used to calculate MAC.
			/// </summary>
			/// <param name="key">
			/// A byte array of the key.
			/// </param>
			void SetKey(byte[] key);
		//---------------------------------------------------------------
			/// <summary>
			/// Calculates a MAC based of the data provided and a hash function that is set.
			/// </summary>
			/// <param name="data">
			/// A byte array of data to a MAC of.
			/// </param>
			/// <returns>
			/// A byte array of calculated MAC.
			/// </returns>
			byte[] EvalHash(byte[] data);
		}


		///<summary>
		///The interface for classes involved in asymmetric cryptography.
		///</summary>
		public interface PrivateKeyInfo
		{
			/// <summary>
			///Returns the identificator of a public key of a private key. It can be stored either in ObjectSignerInfo or in ObjectCertificate. It is mostly useful to determine signer's certificate if you keep certificates in some storage. 
			/// </summary>
			/// <param name="ver">
			/// Version of the method to be used. You can select between RFC2459 that uses public key bytes and DALNEZA that uses PublicKeyInfo header.
			/// </param>
			/// <returns>
			/// Identifier if supported with the given version.
			/// </returns>
			byte[] getPublicKeyId(int ver = 0);

			/// <summary>
			///Returns Codec object representing algorithms, that are bound to the given key. 
			/// </summary>
			/// <returns>
			/// A Codec object. Commonly it can be either ObjectToken or a ConstructedToken descendant that represent subset of ASN1 tree. Depends on the algorithm.
			/// </returns>
			Codec getAlgObject();

			/// <summary>
			/// Returns the OID of the algorithm this key is bound to.
			/// </summary>
			/// <returns>
			/// A string containing OID wrapped either in ObjectToken or derived token(s).
			///</returns>
			string getAlgOid();


			//---------------------------------------------------------------
			/// <summary>
			/// Returns the signer interface of the algorithm that is bound to the key. 
			/// If no signer found, return null.
			/// </summary>
			/// <returns>
			/// Signer object.
			/// </returns>
			Signer getSigner();


			//---------------------------------------------------------------
			/// <summary>
			/// Just proxies a call to getSigner().getHasher(). If no implicit hashing is done, return null.
			/// </summary>
			/// <returns>
			/// Hasher object.
			/// </returns>
			Hasher getHasher();


			//---------------------------------------------------------------
			/// <summary>
			/// Calculates the signature of the message given according to ASN.1 description with given Signer and implicit Hasher(if any).
			/// </summary>
			/// <param name="message">
			/// Data to be signed.
			/// </param>
			/// <param name="signerAlg">
			/// Optional signer algorithm, if set - will be used over supported ones, if there any.
			/// </param>
			/// <param name="hasherAlg">
			/// Optional signer algorithm, if set - will be used over supported ones, if there any.
			/// </param>
			/// <returns>
			/// A byte array of a signature.
			/// </returns>
			byte[] EvalDataSign(byte[] message, ObjectToken signerAlg, ObjectToken hasherAlg);
		
			//---------------------------------------------------------------
			/// <summary>
			/// Computes the signature value given a hash of the message to be signed. 
			/// </summary>
			/// <param name="hash">
			/// A hash of the message to be signed.
			/// </param>
			/// <param name="signerAlg">
			/// Optional signer algorithm, if set - will be used over supported ones, if there any.
			/// </param>
			/// <returns>
			/// A byte array of calculated signature.
			/// </returns>
			byte[] EvalHashSign(byte[] hash, ObjectToken signerAlg);
		
			//---------------------------------------------------------------
			/// <summary>
			/// Calculates a Hash of the message provided with implicit hasher the key is bound to.
			/// </summary>
			/// <param name="message">
			/// Data to be hashed.
			/// </param>
			/// <returns>
			/// A byte array of data containing calculated hash.
			/// </returns>
			byte[] EvalDataHash(byte[] message);
		
			//---------------------------------------------------------------
			/// <summary>
			/// Encrypts the key using KeyExchanger provided with the key it is bound to as a private key.
			/// </summary>
			/// <param name="keyExchanger">
			/// The KeyExchanger to be used for encryption.
			/// </param>
			/// <param name="key">
			/// The key to be encrypted.
			/// </param>
			/// <param name="publicKey">
			/// Public key to be used for encryption.
			/// </param>
			/// <param name="ukm">
			/// Unique key material(some array of data to seed a pseudorandom generator). Currently must be 8 byte.
			/// </param>
			/// <returns>
			/// A byte array containing encrypted key.
			/// </returns>
			byte[] EncryptKeyAgree(KeyExchanger keyExchanger, byte[] key, byte[] publicKey, byte[] ukm);
		
			//---------------------------------------------------------------
			/// <summary>
			/// Decrypts the key using KeyExchanger provided with the key it is bound to as a private key. The algorithm mirrors EncryptKeyAgree.
			/// </summary>
			/// <param name="keyExchanger">
			/// The KeyExchanger to be used for decryption.
			/// </param>
			/// <param name="key">
			/// A byte array containing the key to be decrypted.
			/// </param>
			/// <param name="publicKey">
			/// Public key to be used for decryption.
			/// </param>
			/// <param name="ukm">
			/// Unique key material(some array of data to seed a pseudorandom generator). Currently must be 8 byte.
			/// </param>
			/// <returns>
			/// A byte array of decrypted key.
			/// </returns>
			byte[] DecryptKeyAgree(KeyExchanger keyExchanger, byte[] key, byte[] publicKey, byte[] ukm);
		
			//---------------------------------------------------------------
			/// <summary>
			/// Sets a private key in internal representation of an ObjectPrivateKeyInfo class( i.e. constructs ObjectPrivateKeyInfo from what is given).
			/// </summary>
			void set(byte[] privateKey, PublicKeyInfo pki);
			/// <summary>
			/// Raw private key bytes, the same contract as ByteStorage.
			/// </summary>
			byte[] getBytes();
			void setBytes(byte[] value);
		}

		//---------------------------------------------------------------
		///<summary>
		///This interface has enough methods for any signing algorithm.
		///</summary>
		public interface Signer
		{
			//---------------------------------------------------------------
			/// <summary>
			/// Evaluates the signature of a hash provided.
			/// </summary>
			/// <param name="hash">
			/// A hash to calculate signature of.
			/// </param>
			/// <param name="privateKey">
			/// A byte array of a private key.
			/// </param>
			/// <returns>
			/// A byte array of a signature.
			/// </returns>
			byte[] EvalSign(byte[] hash, byte[] privateKey);

			//---------------------------------------------------------------
			///  <summary>
			///  Verifies a signature of a hash.
			///  </summary>
			///  <param name="hash">
			///  A hash to calculate signature of.
			///  </param>
			///  <param name="sign">
			///  A byte array of a signature.
			///  </param>
			///  <param name="publicKey">
			///  A public key to verify a signature.
			///  </param>
			///  <returns>
			///  True if verified correctly, false otherwise.
			///  </returns>
			bool VerifySign(byte[] hash, byte[] sign, byte[] publicKey);

			//---------------------------------------------------------------
			/// <summary>
			/// Computes the signature of the message with the given implicit hasher(if any).
			/// </summary>
			/// <param name="mesage">
			///  A message to calculate a signature of.
			///</param>
			///<param name="exthasher">
			/// External hasher(The Hasher object that is used,for example HasherEngine) to be used.
			///</param>
			///<param name="privateKey">
			/// A byte array of private key.
			///</param>
			///<returns>
			/// A byte array of signature.
			///</returns>
			byte[] EvalDataSign(byte[] message, Hasher exthasher, byte[] privateKey);

			//---------------------------------------------------------------
			/// <summary>
			/// Verify signature of the message with the given implicit hasher(if any).
			/// </summary>
			/// <param name="message">
			/// A message that was signed.
			/// </param>
			/// <param name="exthasher">
			/// A hasher to be used for hashing the message.
			/// </param>
			/// <param name="sign">
			/// A byte array of signature.
			/// </param>
			/// <param name="publicKey">
			/// A byte array of public key.
			/// </param>
			/// <returns>
			/// True if verified correctly, false otherwise.
			/// </returns>
			bool VerifyDataSign(byte[] message, Hasher exthasher, byte[] sign, byte[] publicKey);

			//---------------------------------------------------------------
			/// <summary>
			/// Veifies the consistency of the KeyPair. This is done by signing an anonymous message in imposter mode and then verifying a signature.
			/// </summary>
			/// <param name="privateKey">
			/// A byte array of private key.
			/// </param>
			/// <param name="publicKey">
			/// A byte array of public key.
			/// </param>
			/// <returns>
			/// True if verification is ok, false otherwise.
			/// </returns>
			bool VerifyKeyPair(byte[] privateKey, byte[] publicKey);
			//---------------------------------------------------------------
			/// <summary>
			/// Validates the parameters.
			/// </summary>
			/// <param name="params">
			/// An ASN.1 object containing algorithm parameters.
			/// </param>
			/// <returns>
			/// True if ok, false otherwise.
			/// </returns>
			bool ValidateParameters(Codec @params);
		
			//---------------------------------------------------------------
			/// <summary>
			/// Tells class to drop parameters set. Must not be used if SetParameters haven't been called.
			/// </summary>
			void DropParameters();

			//---------------------------------------------------------------
			/// <summary>
			/// Returns the OID of a signing algorithm.
			/// </summary>
			/// <returns>
			/// A string of OID of a signing algorithm.
			/// </returns>
			string getSignerOID();

			//---------------------------------------------------------------
			/// <summary>
			/// Returns the OID of the public key.
			/// </summary>
			/// <returns>
			/// A string of OID of the public key.
			/// </returns>
			string getPKOID();

			//---------------------------------------------------------------
			/// <summary>
			/// Gets the hasher engine.
			/// </summary>
			/// <returns>
			/// Hasher interface.
			/// </returns>
			Hasher getHasher();
		}

		///<summary>
		///StoreDKE is the interface that allows to store 'Deriving Key Engine' that is used in PKIX BSI Draft for private keys storage in ObjectPrivateKeyInfo.
		///</summary>
		public interface StoreDKE
		{
			//---------------------------------------------------------------
			/// <summary>
			/// Sets the DKE.
			/// </summary>
			/// <param name="_oid">
			/// DKE OID stored within what getOID returns.
			/// </param>
			void setDKE(byte[] _oid);
		
			//---------------------------------------------------------------
			/// <summary>
			/// Gets the DKE.
			/// </summary>
			/// <returns>
			/// A byte array containing DKE.
			///</returns>
			byte[] getDKE();
		}

		//---------------------------------------------------------------
		///<summary>
		///The StoreOid interface allows to store an OID in ConstructedToken containers as a Codec. Used in algorithm parts of ASN.1 constructions to store algorithm identifiers.
		///</summary>
		public interface StoreOid
		{
			//---------------------------------------------------------------
			/// <summary>
			/// Sets the OID and tags according to what is given.
			/// </summary>
			/// <param name="_oid">
			/// A string representing OID.
			/// </param>
			void setOID(string _oid);
		
			//---------------------------------------------------------------
			/// <summary>
			/// Gets the OID of object. If tags and OID does not match the mask against the list - throws an exception EDecode(is acutally thrown in ObjectToken).
			/// </summary>
			/// <returns>
			/// String containing OID.
			/// </returns>
			string getOID();
		}

		//---------------------------------------------------------------
		///<summary>
		///This interface is responsible for performing stream mode of symmetric encryption. Commonly run by DRBG in its stream mode.
		///</summary>
		public interface StreamCypher
		{
			//---------------------------------------------------------------
			/// <summary>
			/// Initializes a cipher.
			/// </summary>
			/// <param name="key">
			/// A byte array of a key.
			/// </param>
			/// <param name="encrypt">
			/// Flag responsible for setting cipher mode: if true then the instance will do encryption and decryption otherwise.
			/// </param>
			void InitCypher(byte[] key, bool encrypt);
		
			//---------------------------------------------------------------
			/// <summary>
			///Processes the stream of data, which is zero or more bytes. Is called multiple times to complete a processing.
			/// </summary>
			/// <param name="data">
			/// A byte array containing data.
			/// </param>
			/// <returns>
			///A byte array containing processed data.
			/// </returns>
			byte[] ProcessCypher(byte[] data);
		
			//---------------------------------------------------------------
			/// <summary>
			/// Is always called to complete a processing.
			/// </summary>
			/// <returns>
			/// A byte array containing last processed bytes.
			/// </returns>
			byte[] FinalCypher();
		
			//---------------------------------------------------------------
			/// <summary>
			/// Returns the block size of an underlying cipher.
			/// </summary>
			/// <returns>
			/// Block size of underlying cipher.
			/// </returns>
			int GetBlockSize();
		}

		///<summary>
		///The SymmetricKeyGenerator inteface is a generic interface for any key generator of a symmetric cryptosystem.
		///</summary>
		public interface SymmetricKeyGenerator
		{
			//---------------------------------------------------------------
			/// <summary>
			/// Generates the key from a byte array of a random bytes.
			/// </summary>
			/// <param name="enthropy">
			/// A byte array of random bytes.
			/// </param>
			/// <returns>
			/// A byte array of a key.
			/// </returns>
			byte[] GenerateKey(byte[] enthropy);
		}
	}

}
