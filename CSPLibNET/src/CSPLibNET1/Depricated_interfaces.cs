/*
 * Declares interfaces only, with no implementations: contracts for hashing, symmetric encryption,
 * symmetric and asymmetric key generation, signing and key agreement, plus getter and setter pairs
 * for an OID string, a DKE byte array and raw bytes. Hasher, AsymmetricKeyGenerator and Signer
 * each pair a ValidateParameters method, which takes a Codec and returns a bool, with
 * DropParameters. Signer links to Hasher both through getHasher and through the data-signing
 * methods that take a Hasher argument.
 */
namespace CSPLibNET1
{
	public interface Hasher
	{
		byte[] EvalHash(byte[] data);
		string getHasherOID();
		bool ValidateParameters(Codec params_);
		void DropParameters();
	}

	/// <summary>
	/// Restricted Engine interface.
	/// </summary>
	public interface EngineInterface
	{
		byte[] getContext();
	}

	public interface StoreOid
	{
		void setOID(string _oid);
		string getOID();
	}

	public interface StoreDKE
	{
		void setDKE(byte[] _oid);
		byte[] getDKE();
	}

	public interface Cypher
	{
		byte[] Encrypt(byte[] data, byte[] key);
		byte[] Decrypt(byte[] data, byte[] key);
		string getCypherOID();
	}

	public interface SymmetricKeyGenerator
	{
		byte[] GenerateKey(byte[] enthropy);
	}

	public interface AsymmetricKeyGenerator
	{
		KeyPair GenerateKeyPair(byte[] enthropy);
		bool ValidateParameters(Codec params_);
		void DropParameters();
	}

	public interface ByteStorage
	{
		byte[] getBytes();
		void setBytes(byte[] value);
	}

	public interface Signer
	{
		byte[] EvalSign(byte[] hash, byte[] privateKey);
		bool VerifySign(byte[] hash, byte[] sign, byte[] publicKey);
		/// <summary>
		/// Unlike EvalSign, which takes a hash and a key, these data methods also take a Hasher
		/// argument.
		/// </summary>
		byte[] EvalDataSign(byte[] message, Hasher exthasher, byte[] privateKey);
		byte[] EvalDataSignHash(byte[] hash, Hasher exthasher, byte[] privateKey);
		bool VerifyDataSign(byte[] message, Hasher exthasher, byte[] sign, byte[] publicKey);
		bool VerifyKeyPair(byte[] privateKey, byte[] publicKey);
		bool ValidateParameters(Codec params_);
		void DropParameters();
		string getSignerOID();
		Hasher getHasher();
	}

	public interface KeyExchanger
	{
		bool ValidateParameters(Codec ps);
		int sizeofUKM();
		byte[] EvalSharedSecret(byte[] publicKey, byte[] privateKey, byte[] ukm);
		byte[] EncryptKeyAgree(byte[] key, byte[] publicKey, byte[] privateKey, byte[] ukm);
		byte[] DecryptKeyAgree(byte[] key, byte[] publicKey, byte[] privateKey, byte[] ukm);
	}
}
