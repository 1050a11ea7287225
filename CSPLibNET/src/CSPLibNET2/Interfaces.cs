namespace CSPLibNET2
{
	/// <summary>
	/// How a signer or recipient is referenced: the value as given, by key id, or by serial number.
	/// </summary>
	public enum IdentificationMode
	{
		imAsIs = 0,
		imByKeyId = 1,
		imBySerialNumber = 2
	}

	// Интерфейс, определяющий хэш-алгоритм
	public interface Hasher
	{
		// Вычисление хэша массива данных
		byte[] EvalHash(byte[] data);

		// OID алгоритма
		string getHasherOID();

		// Проверка параметров и инициализация
		bool ValidateParameters(Codec params_);

		// Освобождение ресурсов, занятых параметрами
		void DropParameters();

		// Инициализация структуры для последовательной обработки данных
		void InitHash();
		// Обработка данных
		void UpdateHash(byte[] data);
		// Получение хэша
		byte[] FinalHash();
		// Размер блока алгоритма (сжатия) в байтах
		int getBlockSize();
		// Размер хэш-значения в байтах
		int getHashSize();
	}

	public interface KeyedHasher
	{
		void SetKey(byte[] key);
		byte[] EvalHash(byte[] data);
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

	public interface StreamCypher
	{
		// Инициализация на ключе ключ key для шифрования или расшифрования (encrypt) данных
		void InitCypher(byte[] key, bool encrypt);
		// Шифрование или расшифрование одного блока данных
		byte[] ProcessCypher(byte[] data);
		// Шифрование или расшифрование последнего блока данных
		byte[] FinalCypher();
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
		// RFC4357
		byte[] EvalKEK(byte[] publicKey, byte[] privateKey, byte[] ukm, int kekSize);
		byte[] EncryptKeyAgree(byte[] key, byte[] publicKey, byte[] privateKey, byte[] ukm);
		byte[] DecryptKeyAgree(byte[] key, byte[] publicKey, byte[] privateKey, byte[] ukm);
	}

	public interface KeyDeriviationFunction
	{
		byte[] DeriveKey(byte[] key, int derivedKeyLen);
	}
}
