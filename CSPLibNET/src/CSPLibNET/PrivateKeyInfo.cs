using System;
using Org.BouncyCastle.Security;

namespace CSPLibNET2
{
	/// <summary>
	/// This class combaines all Private key prams together: key accelertors, format, version etc.
	/// </summary>
	public class PrivateKeyInfo : Sequence, Interface.PrivateKeyInfo
	{
        /// <summary>
        /// Values 0 and 2 select the old format, 1 and 3 select PKCS#8; other values leave format
        /// at 0.
        /// </summary>
        public static int s_keyFormat = 1; ///< Default key-format setting
		public const int FormatCnt=1; ///<Old key format
		public const int FormatP8=2; ///< Default pkcs#8 standard format
		public int format;

        public int algVer;
		public byte[] keydata;
		public ShortInteger ver = new ShortInteger();
		public ObjectToken alg = new ObjectToken();
		public OctetString cont = new OctetString();
        public ObjectTokenList attributes = new ObjectTokenList();

		/// <summary>
		/// Constructor ... sets the format and collects the TLV structure in a constructive order
		/// </summary>
		public PrivateKeyInfo()
		{
			// Decode sets format again from the content, so this only matters for keys built in
			// code.
			switch (s_keyFormat)
			{
				case 0:
				case 2:
					this.format = PrivateKeyInfo.FormatCnt;
					break;
				case 1:
				case 3:
					this.format = PrivateKeyInfo.FormatP8;
					break;
			}
            // Структура
			this.add(ver).add(alg).add(cont).add(attributes.@in(0xA0).optional());
		}

        /// <summary>
        /// Constructor
        /// </summary>
        public PrivateKeyInfo(byte[] privateKey, PublicKeyInfo pki) : this()
        {
            this.ver.value = 0;
            this.alg.CopyFrom(pki.alg);
            this.keydata = privateKey;
            // Marks the structure as set before the identifier is added.
            updated();
            // The attribute OID chosen depends on format, so format must be set before this call.
            setPublicKeyId(pki.getKeyId(0));
        }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <returns>new object</returns>
        public override object Clone()
        {
            return new PrivateKeyInfo();
        }

        /// <summary>
        /// Выдача токена
        /// </summary>
        /// <returns>Закодированное значение токена</returns>
        public byte[] getToken()
        {
            return EncodeByteArray();
        }

        /// <summary>
        /// Выдача алгоритма
        /// </summary>
        /// <returns>Алгоритм представлений в ObjectToken</returns>
        public Codec getAlgObject()
        {
            return alg.getObjectAnyway();
        }

        /// <summary>
        /// Выдача идентификатора алгоритма
        /// </summary>
        /// <returns>Идентификатор алгоритма</returns>
        public string getAlgOid()
        {
            return alg.oid.getValue();
        }

        // Установка токена
        /// <summary>
        /// Установка токена
        /// </summary>
        /// <param name="token">Токен</param>
        /// <returns>Текущий объект</returns>
        public PrivateKeyInfo setToken(byte[] token)
        {
            DecodeByteArray(token);
            return this;
        }

        /// <summary>
        /// Получение формата
        /// </summary>
        /// <returns>Константа, указывабщая формат</returns>
        public int getFormat()
        {
            return format;
        }

        /// <summary>
        /// Установка формата
        /// </summary>
        /// <param name="format">Константа, указывающая формат</param>
        public void setFormat(int format)
        {
            this.format = format;
        }

        /// <summary>
        /// Преобразование из формата хранения
        /// </summary>
        /// <param name="src">src</param>
        /// <returns>Result</returns>
        public override bytesource Decode(bytesource src)
        {
            // The content is first tried as an integer; if that parses, the key is in the old
            // format, otherwise the raw octets are kept as PKCS#8.
            bytesource res = base.Decode(src);
            try
            {
                {
                    LongInteger tmp = new LongInteger();
                    tmp.DecodeByteArray(cont.value);
                    this.keydata = tmp.value;
                    format = PrivateKeyInfo.FormatCnt;
                }
            }
            catch (EDecode)
            {
                this.keydata = cont.value;
                format = PrivateKeyInfo.FormatP8;
            }
            return res;
        }

        /// <summary>
        /// Преобразование в формат хранения
        /// </summary>
        /// <param name="buf">dest</param>
        public override void Encode(bytesink buf)
        {
            // The format field decides the content layout on every encode, independent of how the
            // key was read.
            if (this.format == PrivateKeyInfo.FormatCnt)
            {
                LongInteger tmp = new LongInteger();
                tmp.value = this.keydata;
                this.cont.value = tmp.EncodeByteArray();
            }
            else
            {
                this.cont.value = this.keydata;
            }
            // Кодируем
            base.Encode(buf);
        }

        /// <summary>
        /// Установить идентификатор открытого ключа
        /// </summary>
        /// <param name="id">Identifier for the key</param>
        public void setPublicKeyId(byte[] id)
        {
            // Any previous attributes are removed, so the key carries exactly one identifier.
            this.attributes.clear();
            ((PublicKeyIdentifierAttribute)attributes.put(
                this.format == PrivateKeyInfo.FormatCnt ? PublicKeyIdentifierAttribute.getoid() : PublicKeyIdentifierAttributeP9.getoid())).
                id.value = id;

        }

        /// <summary>
        /// Получение идентификатора ключа
        /// </summary>
        /// <param name="ver">Reserved</param>
        /// <returns>Key-identifier</returns>
		public byte[] getPublicKeyId(int ver = 0)
		{
            // Reads either attribute OID, whichever format wrote it.
            PublicKeyIdentifierAttribute id =
                (PublicKeyIdentifierAttribute)attributes.get(PublicKeyIdentifierAttribute.getoid()) ??
                (PublicKeyIdentifierAttribute)attributes.get(PublicKeyIdentifierAttributeP9.getoid());
            // Missing or empty identifier triggers computing it from the private key.
            if ((id?.id?.value?.Length ?? 0) == 0)
            {
                PublicKeyInfo pki = new PublicKeyInfo();
			    pki.Import(alg.getEncoded(), null);
                // На случай, если не указан идентификатор в явном виде для алгоритмов ДСТУ 4145
                if (pki.getSigner() is Dstu4145Signer)
                {
                    Dstu4145Signer singer = (Dstu4145Signer)pki.getSigner();
                    Dstu4145 cctx = singer.getCryptoContext();

                    try
                    {
                        BinaryBuffer key = new BinaryBuffer(getBytes());
                        // The public key is derived from the private key and compressed before
                        // encoding.
                        BinaryBuffer point = cctx.compressPoint(cctx.calcPublicKey(key));
                        byte[] outData = new Dstu4145Signer.PublicKey(singer).encode(cctx.toByteArray(point));
                        pki.setBytes(outData);
                        return pki.getKeyId(ver);
                    }
                    catch(Exception)
                    {

                    }
                }
                return null; // Вычислить не получилось, возвращаем ничего
            }
            return id.id.value;
        }

        /// <summary>
        /// Глупая пересылка
        /// </summary>
        /// <returns>Private Key</returns>
        public virtual byte[] getBytes() { return this.keydata; }

        /// <summary>
        /// Глупый сетер
        /// </summary>
        /// <param name="value">Private Key</param>
        public virtual void setBytes(byte[] value)
        {
            this.keydata = value;
            updated();
        }

        /// <summary>
        /// Get signer for current key
        /// </summary>
        /// <returns>Signer-context object</returns>
        public virtual Interface.Signer getSigner() { return (Interface.Signer)alg.getObject(); }

        /// <summary>
        /// Get hasher for current key
        /// </summary>
        /// <returns>Hash-context object</returns>
        public virtual Interface.Hasher getHasher() { return ((Interface.Signer)alg.getObject()).getHasher(); }

        // Интерфейс
        /// <summary>
        /// Комплексный расчет хэща и подписи, наиболее эффективный с аппаратной точки зрения, так как
        /// <n>не пересылает хэщ из одного устройства в другое</n>
        /// <n>некоторые аппаратные устройств. к примеру, Jacarta, позволяют пользователю вводить пароль на доступ
        /// перед вычислением хэша. Входные данные: сообщение и алгоритм закрытого ключа</n>
        /// </summary>
        /// <param name="message">Сообщение</param>
        /// <param name="signerAlg">ObjectToken, кодирующий алгоритм закрытого ключа. Так как не обязательно,
        /// чтобы закрытый и открытый ключ содержали совпадали (дополнительные параметры могут отличаться)</param>
        /// <param name="hasherAlg">ObjectToken, кодирующий алгоритм формирования хэша</param>
        /// <returns>Подпись сообщения с помощью закрытого ключа</returns>
        public virtual byte[] EvalDataSign(byte[] message, ObjectToken signerAlg, ObjectToken hasherAlg)
        {
            // A copy of the token is used so signerAlg itself is not changed.
            ObjectToken alg = new ObjectToken(signerAlg);
            alg.getObjectAnyway();
            if (alg.getObject() is Interface.Signer)
            {
                Interface.Signer signer = (Interface.Signer)alg.getObject();
                // The signer parameters must fit the parameters of this key.
                if (!signer.ValidateParameters(this.alg.getObject()))
                    throw new CryptoLibException(2022, "PublickeyInfo::EvalDataSign. Unacceptable signer parameters");
                if (hasherAlg != null)
                {
                    alg = new ObjectToken(hasherAlg);
                    alg.getObjectAnyway();
                    if (alg.getObject() is Interface.Hasher)
                    {
                        Interface.Hasher hasher = (Interface.Hasher)alg.getObject();
                        if (!hasher.ValidateParameters(this.alg.getObject()))
                            throw new CryptoLibException(2022, "PublickeyInfo::EvalDataSign. Unacceptable hasher parameters");
                        // An explicit hasher must also fit the key parameters; otherwise the
                        // signer's own hasher is used.
                        return signer.EvalDataSign(message, hasher, getBytes());
                    }
                    else
                        throw new CryptoLibException(2025, "PublickeyInfo::EvalDataSign. No hasher available");
                }
                else
                {
                    return signer.EvalDataSign(message, signer.getHasher(), getBytes());
                }
            }
            else
                throw new CryptoLibException(2026, "PublickeyInfo::EvalDataSign. No signer available");
        }

        /// <summary>
        /// Подпись хэша сообщения с помощью открытого ключа
        /// </summary>
        /// <param name="hash">Хэш сообщения</param>
        /// <param name="signerAlg">ObjectToken, кодирующий алгоритм закрытого ключа. Так как не обязательно,
        /// чтобы закрытый и открытый ключ содержали совпадали (дополнительные параметры могут отличаться)</param>
        /// <returns>Подпись хэша сообщения с помощью закрытого ключа</returns>
        public virtual byte[] EvalHashSign(byte[] hash, ObjectToken signerAlg)
        {
            ObjectToken alg = new ObjectToken(signerAlg);
            alg.getObjectAnyway();
            if (alg.getObject() is Interface.Signer)
            {
                Interface.Signer signer = (Interface.Signer)alg.getObject();
                if (!signer.ValidateParameters(this.alg.getObject()))
                    throw new CryptoLibException(2022, "PublickeyInfo::EvalDataSign. Unacceptable signer parameters");
                // Signs a ready hash; no hashing takes place here.
                return signer.EvalSign(hash, getBytes());
            }
            else
                throw new CryptoLibException(2026, "PublickeyInfo::EvalDataSign. No signer available");
        }

        // Работа с хэшированием
        /// <summary>
        /// Вычислить хэш контейнера с помощью хэшировщика.
        /// </summary>
        /// <param name="message">Сообщение, для которого нужно вычислиить хэш.</param>
        /// <returns>Хэш сообщения.</returns>
        public virtual byte[] EvalDataHash(byte[] message)
        {
            try
            {
                return ((Interface.Signer)alg.getObject()).getHasher().EvalHash(message);
            }
            catch (Exception e)
            {
                // Any failure, including a missing signer, surfaces as error 2041.
                throw new CryptoLibException(2041, "PrivateKeyInfo.EvalDataHash: " + e);
            }
        }

        /// <summary>
        /// Производит ключевое соглашение на основе эллиптической криптографии с помощью соглашения с коэффициентом разгрузки. Этот раздел
        /// можно использовать для формирования транспортного сеансового ключа и экспорта сеансового ключа.
        /// </summary>
        /// <param name="key">
        /// В случае экспорта сеансового ключа представляет собой сеансовый
        /// ключ, который экспортируется.
        /// </param>
        /// <param name="publicKey">Открытый ключ второго участника.</param>
        /// <param name="ukm">
        /// В случае согласования транспортного сеансового ключа значение
        /// устанавливается равным null.
        /// </param>
        /// <returns>
        /// Зашифрованные данные, то есть зашифрованный сеансовый ключ или транспортный
        /// сеансовый ключ.
        /// </returns>
        public byte[] EncryptKeyAgree(Interface.KeyExchanger keyExchanger, byte[] key, byte[] publicKey, byte[] ukm)
        {
            return keyExchanger.EncryptKeyAgree(key, publicKey, this, ukm);
        }

        /// <summary>
        /// Производит ключевое соглашение на основе эллиптической криптографии с помощью соглашения с коэффициентом
        /// разгрузки. Этот раздел
        /// используется для расшифрования данных с помощью зашифрованного транспортного сеансового ключа.
        /// </summary>
        /// <param name="key">Зашифрованный транспортный сеансовый ключ.</param>
        /// <param name="publicKey">Открытый ключ второго участника.</param>
        /// <param name="ukm">Согласованные ключи ВС (случайные данные пользователя).</param>
        /// <returns>Расшифрованные данные в зависимости от входных данных.</returns>
        public byte[] DecryptKeyAgree(Interface.KeyExchanger keyExchanger, byte[] key, byte[] publicKey, byte[] ukm)
        {
            return keyExchanger.DecryptKeyAgree(key, publicKey, this, ukm);
        }

        /// <summary>
        /// Установить закрытый ключ и описывающие его параметры
        /// </summary>
        /// <param name="privateKey">Закрытый ключ</param>
        /// <param name="pki">Структура публичного ключа</param>
        public void set(byte[] privateKey, PublicKeyInfo pki)
        {
            ver.value = 0;
            alg.CopyFrom(pki.alg);
            // setBytes marks the structure as set.
            setBytes(privateKey);
            // Call after setting alg and format, since the identifier attribute depends on format.
            setPublicKeyId(pki.getKeyId(0));
        }

        /// <summary>
        /// Check key for correctness
        /// </summary>
        /// <param name="id">Key identifier</param>
        /// <returns>true if the identifier does not match the key</returns>
        public bool wrongKeyId(byte[] id)
        {
            byte[] key = getPublicKeyId(0);
            // A key whose identifier cannot be found or computed is never reported as wrong.
            if (key == null)
                return false;
            // The id matches if it equals the identifier from either version 0 or version 1.
            return !Codec.Equals(id, key) && !Codec.Equals(id, getPublicKeyId(1));
        }
    }
}
