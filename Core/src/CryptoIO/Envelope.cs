namespace CryptoIO
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;    
    
    /// <summary>
    /// Базовый класс для сигнатур
    /// </summary>
    public class Envelope
    {
        /// <summary>
        /// DALNEZA - контейнер .dat , ГосКей(DALNEZA) .jks
        /// </summary>
        public const int IS_CTX_MODEL = 0;
        /// <summary>
        /// Версия используемой библиотеки CSP.NET
        /// </summary>
        public const byte CSP_LIB_VER = 2;


        public static byte[] QLB_SIGN = System.Text.Encoding.UTF8.GetBytes("QLB_SIGN\0");
        public static byte[] QLB_CRYPT = System.Text.Encoding.UTF8.GetBytes("QLB_CRYPT\0");
        public static byte[] QLB_STAMP = System.Text.Encoding.UTF8.GetBytes("QLB_STAMP\0");
        public static byte[] USC_SIGN = System.Text.Encoding.UTF8.GetBytes("USC_SIGN\0");
        public static byte[] UA1_SIGN = System.Text.Encoding.UTF8.GetBytes("UA1_SIGN\0");
        public static byte[] USC_CRYPT = System.Text.Encoding.UTF8.GetBytes("USC_CRYPT\0");
        public static byte[] USC_STAMP = System.Text.Encoding.UTF8.GetBytes("USC_STAMP\0");
        public static byte[] TRANSPORTABLE = System.Text.Encoding.UTF8.GetBytes("TRANSPORTABLE\0");
        public static byte[] ZPOSTTRANSPORTABLE = System.Text.Encoding.UTF8.GetBytes("ZPOSTTRANSPORTABLE\0");
        public static byte[] CERTCRYPT = System.Text.Encoding.UTF8.GetBytes("CERTCRYPT\0");

        public static byte[] QLB_PRIVATE_KEY = System.Text.Encoding.UTF8.GetBytes("QL");      
        public static byte[] BZ_PRIVATE_KEY = System.Text.Encoding.UTF8.GetBytes("BZ");

        public static string DALNEZA_ISSUER = "UA-39384476";

        public static bool CheckSignature(byte[] signature, byte[] buff)
        {
            return Util.Equals(signature, buff, signature.Length);
        }
    }

    /// <summary>
    /// Класс для чтения примитивных типов из потока
    /// </summary>
    public class EnvelopeInputStream : BinaryReader
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="stream">Входной поток для чтения</param>
        public EnvelopeInputStream(System.IO.Stream stream)
            : base(stream)
        {			
		}
        /// <summary>
        /// Пропускает заданное количество байт во входном потоке
        /// </summary>
        /// <param name="bytes">Количество байт</param>
		public void SkipBytes(int bytes){
			if (BaseStream.CanSeek) {
				BaseStream.Seek (bytes, SeekOrigin.Current);
			} else {
				ReadBytes(bytes);
			}
		}

        /// <summary>
        /// Читает значение типа INT
        /// </summary>
        /// <returns>Зачитанный целочисленный результат</returns>
		public int ReadIntValue(){
            return (ReadByte() & 0xFF) + ((ReadByte() & 0xFF) << 8) + ((ReadByte() & 0xFF) << 16) + ((ReadByte() & 0xFF) << 24);
		}

        /// <summary>
        /// Читает данные в массив байт. Размер блока содержится целым числом в начале прочтенных данных
        /// </summary>
        /// <returns>Прочтенный массив байт</returns>
        public byte[] ReadBufIntSize(){
			var size = ReadIntValue ();
			if (size < 0)
				throw new FormatException ("Invalid block size");
			if (BaseStream.CanSeek) {
				var remaining = BaseStream.Length - BaseStream.Position;
				if (size > remaining)
					size = (int)Math.Max (remaining, 0);
			}
			return ReadBytes (size);
		}

        /// <summary>
        /// Читает данные в массив байт. Размер блока содержится в 1 байте прочтенных данных
        /// </summary>
        /// <returns>Прочтенный массив байт</returns>
		public byte[] ReadBufByteSize(){
			var size = ReadByte ();
			return ReadBytes (size);
		}
        /// <summary>
        /// Вывычитывает все оставшиеся данные из потока в массив байт
        /// </summary>
        /// <returns>Прочтенный массив байт</returns>
		public byte[] ReadAllBytes(){
			using (var ms = new MemoryStream ()) {
				var buffer = new byte[4096];
				int read;
				while ((read = this.Read (buffer, 0, buffer.Length)) != 0) {
					ms.Write (buffer, 0, read);
				}
				return ms.ToArray ();
			}
		}
	}

    /// <summary>
    /// Класс для записи примитивных типов в поток
    /// </summary>
	public class EnvelopeOutputStream:System.IO.BinaryWriter{

		static byte[] NullByte = new byte[1];

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="stream">Поток для записи примитивных типов</param>
		public EnvelopeOutputStream (Stream stream): base(stream) {}

        /// <summary>
        /// Записывает целочисленное значение в поток
        /// </summary>
        /// <param name="val">Записываемое целочисленное значение</param>
        public void WriteIntValue(int val){
			this.Write ((byte)val);
			this.Write ((byte)(val >> 8));
			this.Write ((byte)(val >> 16));
			this.Write ((byte)(val >> 24));
		}

        /// <summary>
        /// Записывает массив байт в выходной поток. Перед записью самих данных в поток записывается размер 
        /// записываемого массива в виде целого числа
        /// </summary>
        /// <param name="data">Массив байт для записи</param>
        public void WriteBufIntSize(byte[] data){
			WriteIntValue (data.Length);
			this.Write (data);
		}

        /// <summary>
        /// Записывает строку в выходной поток. Перед записью самих данных в поток записывается размер 
        /// записываемой строки в виде целого числа
        /// </summary>
        /// <param name="data">Записываемая строка</param>
		public void WriteStrIntSize(string data){
			var outData = Encoding.UTF8.GetBytes (data);
			WriteIntValue (outData.Length + 1);
			this.Write (outData);
			this.Write(NullByte);
		}

        /// <summary>
        /// Записывает массив байт в выходной поток. Перед записью самих данных в поток записывается размер 
        /// записываемого массива в виде байт
        /// </summary>
        /// <param name="data">Массив байт для записи</param>
		public void WriteBufByteSize(byte[] data){
			this.Write ((byte)data.Length);
			this.Write (data);
		}
	}

    /// <summary>
    /// Блок Crypt
    /// </summary>
	public class CryptBlock {

        /// <summary>
        /// Сертификат
        /// </summary>
		public byte[] cert;

        /// <summary>
        /// Данные
        /// </summary>
		public byte[] data;

        /// <summary>
        /// Хеш
        /// </summary>
		public byte[] hash;

        /// <summary>
        /// Алгоритм шифрования
        /// </summary>
		public byte encryptionScheme;

        /// <summary>
        /// Конструктор для создания пустого блока
        /// </summary>
		public CryptBlock() {}

        /// <summary>
        /// Конструктор для создания блока Crypt из данных
        /// </summary>
        /// <param name="cert">Сертификат</param>
        /// <param name="data">Данные</param>
        /// <param name="hash">Хеш</param>
        /// <param name="encryptionScheme">Алгоритм шифрования</param>
		public CryptBlock(byte[] cert, byte[] data, byte[] hash, byte encryptionScheme) {
			this.cert = Util.GetClone(cert);
			this.data = Util.GetClone(data);
			this.hash = Util.GetClone(hash);
			this.encryptionScheme = encryptionScheme;
		}

        /// <summary>
        /// Конструктор для создания блока Crypt из массива байт
        /// </summary>
        /// <param name="buf">Массив байт для парсинга в блок Crypt</param>
		public CryptBlock(byte[] buf){
			if (Envelope.CheckSignature (Envelope.QLB_CRYPT, buf)) {
				using (MemoryStream mem = new MemoryStream (buf))
				using (EnvelopeInputStream dataStream = new EnvelopeInputStream (mem)) {
					dataStream.SkipBytes (Envelope.QLB_CRYPT.Length + 4 + 1 + 4);
					this.cert = dataStream.ReadBufIntSize ();
					this.hash = dataStream.ReadBufByteSize ();
					this.encryptionScheme = dataStream.ReadByte ();
					dataStream.SkipBytes (4);
					this.data = dataStream.ReadBufIntSize ();
				}
			}
		}

        /// <summary>
        /// Кодирует в массив байт текущий экземпляр блока Crypt
        /// </summary>
        /// <returns>Результирующий массив байт</returns>
        public byte[] Encode()
        {
            var headerSize = 9 + cert.Length + 1 + hash.Length + 1 + 4 + 4 + data.Length;
            using (var mem = new MemoryStream(Envelope.QLB_CRYPT.Length + 4 + headerSize))
            using (var dataStream = new EnvelopeOutputStream (mem)) {
				dataStream.Write (Envelope.QLB_CRYPT);
				dataStream.WriteIntValue (headerSize);
				dataStream.WriteIntValue (0); // reserved
				dataStream.Write ((byte)Envelope.CSP_LIB_VER);
				dataStream.WriteBufIntSize (cert);
				dataStream.WriteBufByteSize (hash);
				dataStream.Write (encryptionScheme);
				dataStream.Write (0); // reserved
				dataStream.WriteBufIntSize (data);
				return mem.ToArray ();
			}
		}
	}

    /// <summary>
    /// Блок Sign
    /// </summary>
    public class SignBlock {

        /// <summary>
        /// Сертификат
        /// </summary>
		public byte[] cert;

        /// <summary>
        /// Подпись
        /// </summary>
		public byte[] sign;

        /// <summary>
        /// Данные
        /// </summary>
		public byte[] data;

        /// <summary>
        /// Хеш
        /// </summary>
		public byte[] hash;

        /// <summary>
        /// Конструктор для создания пустого блока
        /// </summary>
		public SignBlock() {}

        /// <summary>
        /// Конструктор для создания блока Sign из данных
        /// </summary>
        /// <param name="cert">Сертификат</param>
        /// <param name="sign">Подпись</param>
        /// <param name="data">Данные</param>
        /// <param name="hash">Хеш</param>
        public SignBlock(byte[] cert, byte[] sign, byte[] data, byte[] hash)
        {
			this.cert = Util.GetClone(cert);
			this.sign = Util.GetClone(sign);
			this.data = Util.GetClone(data);
			this.hash = Util.GetClone(hash);
		}

        /// <summary>
        /// Конструктор для создания блока Sign из массива байт
        /// </summary>
        /// <param name="buf">Массив байт для парсинга в блок Sign</param>
		public SignBlock(byte[] buf){
			if (Envelope.CheckSignature (Envelope.QLB_SIGN, buf)) {
				using (MemoryStream mem = new MemoryStream (buf))
				using (EnvelopeInputStream dataStream = new EnvelopeInputStream (mem)) {
					dataStream.SkipBytes (Envelope.QLB_SIGN.Length + 4 + 1 + 4);
					this.cert = dataStream.ReadBufIntSize ();
					this.hash = dataStream.ReadBufByteSize ();
					dataStream.SkipBytes (4);
					this.sign = dataStream.ReadBufIntSize ();
					this.data = dataStream.ReadBufIntSize ();
				}
			}
		}

        /// <summary>
        /// Кодирует в массив байт текущий экземпляр блока Sign
        /// </summary>
        /// <returns>Результирующий массив байт</returns>
		public byte[] Encode()
        {
            var headerSize = 9 + cert.Length + 1 + hash.Length + 4 + 4 + sign.Length + 4 + data.Length;
            using (var mem = new MemoryStream(Envelope.QLB_SIGN.Length + 4 + headerSize))
            using (var dataStream = new EnvelopeOutputStream (mem)) {
				dataStream.Write (Envelope.QLB_SIGN);
                dataStream.WriteIntValue (headerSize);

                dataStream.WriteIntValue (0); // reserved
				dataStream.Write ((byte)Envelope.CSP_LIB_VER);
				dataStream.WriteBufIntSize (cert);
                dataStream.WriteBufByteSize (hash);

                dataStream.Write (0); // reserved
                dataStream.WriteBufIntSize (sign);
                dataStream.WriteBufIntSize (data);

                return mem.ToArray ();
			}
		}
	}

    /// <summary>
    /// Блок CertCrypt
    /// </summary>
	public class CertCryptBlock {
        /// <summary>
        /// Сертификат
        /// </summary>
		public byte[] cert;

        /// <summary>
        /// Данные
        /// </summary>
		public byte[] data;

        /// <summary>
        /// Конструктор для создания пустого блока
        /// </summary>
		public CertCryptBlock() {}

        /// <summary>
        /// Конструктор для создания блока CertCrypt из данных
        /// </summary>
        /// <param name="cert">Сертификат</param>
        /// <param name="data">Данные</param>
        public CertCryptBlock(byte[] cert, byte[] data)
        {
            this.cert = Util.GetClone(cert);
            this.data = Util.GetClone(data);
        }

        /// <summary>
        /// Конструктор для создания блока CertCrypt из массива байт
        /// </summary>
        /// <param name="buf">Массив байт для парсинга в блок CertCrypt</param>
        public CertCryptBlock(byte[] buf){
			if (Envelope.CheckSignature (Envelope.CERTCRYPT, buf)) {
				using (MemoryStream mem = new MemoryStream (buf))
				using (EnvelopeInputStream dataStream = new EnvelopeInputStream (mem)) {
					dataStream.SkipBytes (Envelope.CERTCRYPT.Length);
					this.cert = dataStream.ReadBufIntSize ();
					this.data = dataStream.ReadAllBytes ();
				}
			}
		}

        /// <summary>
        /// Кодирует в массив байт текущий экземпляр блока CertCrypt
        /// </summary>
        /// <returns>Результирующий массив байт</returns>
        public byte[] Encode()
        {
            using (var mem = new MemoryStream(Envelope.CERTCRYPT.Length + 4 + cert.Length + data.Length))
            using (var dataStream = new EnvelopeOutputStream (mem)) {
				dataStream.Write (Envelope.CERTCRYPT);
				dataStream.WriteBufIntSize (cert);
				dataStream.Write (data);

				return mem.ToArray ();
			}
		}
	}

    /// <summary>
    /// Блок Stamp
    /// </summary>
	public class StampBlock {

        /// <summary>
        /// Сертификат
        /// </summary>
        public byte[] cert;

        /// <summary>
        /// Таймштамп
        /// </summary>
		public byte[] ts;

        /// <summary>
        /// Хеш
        /// </summary>
		public byte[] hash;

        /// <summary>
        /// Данные
        /// </summary>
		public byte[] data;

        /// <summary>
        /// Конструктор для создания блока Stamp из данных
        /// </summary>
        /// <param name="cert">Сертификат</param>
        /// <param name="ts">Таймштамп</param>
        /// <param name="hash">Хеш</param>
        /// <param name="data">Данные</param>
        public StampBlock(byte[] cert, byte[] ts, byte[] hash, byte[] data)
        {
			this.cert = Util.GetClone(cert);
			this.ts = Util.GetClone(ts);
			this.hash = Util.GetClone(hash);
			this.data = Util.GetClone(data);
		}

        /// <summary>
        /// Конструктор для создания блока Stamp из массива байт
        /// </summary>
        /// <param name="buf">Массив байт для парсинга в блок Stamp</param>
		public StampBlock(byte[] buf){
			if (Envelope.CheckSignature (Envelope.QLB_STAMP, buf)) {
				using (MemoryStream mem = new MemoryStream (buf))
				using (EnvelopeInputStream dataStream = new EnvelopeInputStream (mem)) {
					dataStream.SkipBytes (Envelope.QLB_STAMP.Length + 4 + 1 + 4);
					this.hash = dataStream.ReadBufByteSize ();
					this.cert = dataStream.ReadBufIntSize ();
					this.ts = dataStream.ReadBufIntSize ();
					this.data = dataStream.ReadBufIntSize ();
				}
			}
		}

        /// <summary>
        /// Кодирует в массив байт текущий экземпляр блока Stamp
        /// </summary>
        /// <returns>Результирующий массив байт</returns>
        public byte[] Encode()
        {
            using (var mem = new MemoryStream (Envelope.QLB_STAMP.Length + 4 +
				1 + 1 +	hash.Length +
				4 + cert.Length +
				4 + ts.Length +
				4 + data.Length))
			using (var dataStream = new EnvelopeOutputStream (mem)) {
				dataStream.Write (Envelope.QLB_STAMP);
				dataStream.WriteIntValue (4 + 1 + 1 + hash.Length + 4 + cert.Length + 4 + ts.Length + 4 + data.Length);
				dataStream.WriteIntValue (0); // reserved
				dataStream.Write ((byte)Envelope.CSP_LIB_VER);
				dataStream.WriteBufByteSize (hash);
				dataStream.WriteBufIntSize (cert);
				dataStream.WriteBufIntSize (ts);
				dataStream.WriteBufIntSize (data);
				return mem.ToArray ();
			}
		}
	}

    /// <summary>
    /// Блок Transportable
    /// </summary>
	public class TransportableBlock {

        /// <summary>
        /// Заголовок
        /// </summary>
		public byte[] header;

        /// <summary>
        /// Данные
        /// </summary>
		public byte[] data;

        /// <summary>
        /// Конструктор для создания пустого блока
        /// </summary>
		public TransportableBlock() {}

        /// <summary>
        /// Конструктор для создания блока Transportable из данных
        /// </summary>
        /// <param name="header">Заголовок</param>
        /// <param name="data">Данные</param>
        public TransportableBlock(byte[] header, byte[] data)
        {
            this.header = Util.GetClone(header);
            this.data = Util.GetClone(data);
		}

        /// <summary>
        /// Конструктор для создания блока Transportable из массива байт
        /// </summary>
        /// <param name="buf">Массив байт для парсинга в блок Transportable</param>
        public TransportableBlock(byte[] buf){
			if (Envelope.CheckSignature (this.GetSignature(), buf)) {
				using (MemoryStream mem = new MemoryStream (buf))
				using (EnvelopeInputStream dataStream = new EnvelopeInputStream (mem)) {
					dataStream.SkipBytes (this.GetSignature().Length + 1);
					this.header = dataStream.ReadBufIntSize ();
					this.data = dataStream.ReadAllBytes ();
				}
			}
		}

        /// <summary>
        /// Кодирует в массив байт текущий экземпляр блока Transportable
        /// </summary>
        /// <returns>Результирующий массив байт</returns>
        public byte[] Encode()
        {
            using (var mem = new MemoryStream (this.GetSignature ().Length + 1 + 4 + header.Length + 4 + data.Length))
            using (var dataStream = new EnvelopeOutputStream (mem)) {
				dataStream.Write (this.GetSignature());
				dataStream.Write ((byte)Envelope.CSP_LIB_VER);
				dataStream.WriteBufIntSize (header);
				dataStream.Write (data);
				return mem.ToArray ();
			}
		}

        /// <summary>
        /// Возвращает массив байт, соответствующий текущей сигнатуре
        /// </summary>
        /// <returns>Сигнатура</returns>
        protected virtual byte[] GetSignature(){
			return Envelope.TRANSPORTABLE;
		}
	}

    /// <summary>
    /// Блок ZPostTransportable
    /// </summary>
	public class ZPostTransportableBlock:TransportableBlock{

        /// <summary>
        /// Конструктор для создания пустого блока
        /// </summary>
        public ZPostTransportableBlock() {}

        /// <summary>
        /// Конструктор для создания блока ZPostTransportable из данных
        /// </summary>
        /// <param name="header">Заголовок</param>
        /// <param name="data">Данные</param>
        public ZPostTransportableBlock(byte[] header, byte[] data)
            : base(header, data)
        {
        }

        /// <summary>
        /// Конструктор для создания блока ZPostTransportable из массива байт
        /// </summary>
        /// <param name="buf">Массив байт для парсинга в блок ZPostTransportable</param>
        public ZPostTransportableBlock(byte[] buf) : base(buf){}

        protected override byte[] GetSignature(){
			return Envelope.ZPOSTTRANSPORTABLE;
		}
	}

    /// <summary>
    /// Парсер конвертов PKCS7(QLB_SIGN,QLB_CRYPT,QLB_STAMP,ZPOSTTRANSPORTABLE,TRANSPORTABLE,CERTCRYPT)
    /// </summary>
	public class EnvelopeParser{

        /// <summary>
        /// Пароль
        /// </summary>
		byte[] passBuff;

        /// <summary>
        /// Запакованный в массив байт приватный ключ
        /// </summary>
		byte[] contBuff;

        /// <summary>
        /// Буфер для последнего проверенного сертификата
        /// </summary>
		byte[] lastSignCert;

        /// <summary>
        /// Флаг: сохранять оболочку PKCS7 до расшифрования
        /// </summary>
		bool keepSign;

        /// <summary>
        /// Флаг: сохранять оболочку PKCS7 до расшифрования
        /// </summary>
		bool keepTStamp;

        /// <summary>
        /// Флаг: сохранять оболочку PKCS7 до расшифрования
        /// </summary>
		bool keepTrans;

        /// <summary>
        /// Флаг: проверять подпись сообщения
        /// </summary>
		bool verifySign;

        /// <summary>
        /// Флаг: проверять подпись таймштампа
        /// </summary>
		bool verifyTS;
        /// <summary>
        /// Буфер-приемник для проверенных сертификатов
        /// </summary>
		List<byte[]> certsSigns;

        /// <summary>
        /// Получить Success процедуры расшифрования
        /// </summary>
        public bool Verified
        {
            get
            {
                return verifySign && verifyTS;
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="cont">Запакованный в массив байт приватный ключ</param>
        /// <param name="pass">Пароль</param>
		public EnvelopeParser(byte[] cont, byte[] pass) {
			passBuff = pass;
			contBuff = cont;
		}

        /// <summary>
        /// Парсинг данных
        /// </summary>
        /// <param name="data">Данные для расшифровывания</param>
        /// <param name="keepSign">Флаг: сохранять оболочку PKCS7 до расшифрования</param>
        /// <param name="keepTStamp">Флаг: сохранять оболочку PKCS7 до расшифрования</param>
        /// <param name="keepTrans">Флаг: сохранять оболочку PKCS7 до расшифрования</param>
        /// <param name="toUTF8">Флаг: выполнять обработку в кодировке UTF8</param>
        /// <param name="certsSigns">Буфер-приемник для проверенных сертификатов</param>
        /// <returns>Результат парсинга</returns>
        public byte[] Parse(byte[] data, bool keepSign, bool keepTStamp, bool keepTrans, bool toUTF8,
		                    List<byte[]> certsSigns) {

			this.keepSign = keepSign;
			this.keepTStamp = keepTStamp;
			this.keepTrans = keepTrans;
			this.certsSigns = certsSigns;

			this.verifySign = true;
			this.verifyTS = true;
            
            var res = takeOffEnvelope (data);
			if (toUTF8) {
				res = Encoding.Convert (Encoding.GetEncoding ("windows-1251"), Encoding.UTF8, res);
			}

			return res;
		}

        /// <summary>
        /// Снять оболочку PKCS7 с данных
        /// </summary>
        /// <param name="buff">Данные для проверки оболочки</param>
        /// <returns>Прочтенные данные</returns>
		protected byte[] takeOffEnvelope(byte[] buff) {
			if (buff == null)
				return buff;

			var data = buff;

			int offs = 0;
			if (Envelope.CheckSignature(Envelope.USC_SIGN, data)) {
				offs = Envelope.USC_SIGN.Length;
			} else if (Envelope.CheckSignature(Envelope.USC_CRYPT, data)) {
				offs = Envelope.USC_CRYPT.Length;
			} else if (Envelope.CheckSignature(Envelope.USC_STAMP, data)) {
				offs = Envelope.USC_STAMP.Length;
			}

			if (offs > 0) {
				data = new byte[buff.Length - offs];
				Array.Copy(buff, offs, data, 0, data.Length);
			}

			if (Envelope.CheckSignature(Envelope.QLB_SIGN, data)) {
				data = takeOffSign(data);
			} else if (Envelope.CheckSignature(Envelope.QLB_CRYPT, data)) {
				data = takeOffCrypted(data);
			} else if (Envelope.CheckSignature(Envelope.QLB_STAMP, data)) {
				data = takeOffTStamp(data);
			} else if (Envelope.CheckSignature(Envelope.ZPOSTTRANSPORTABLE, data)) {
				data = takeOffPostTransportable(data);
			} else if (Envelope.CheckSignature(Envelope.TRANSPORTABLE, data)) {
				data = takeOffTransportable(data);
			} else if (Envelope.CheckSignature(Envelope.CERTCRYPT, data)) {
				data = takeOffCertCrypt(data);
			}

			return data;
		}

        /// <summary>
        /// Снять оболочку Sign
        /// </summary>
        /// <param name="buff">Массив байт для парсинга в блок Sign</param>
        /// <returns>Прочтенные данные</returns>
		private byte[] takeOffSign(byte[] buff) {
			var sgn = new SignBlock(buff);
			if (!CSPLibNET2.CSP.verifyExternalData(sgn.data, sgn.sign, sgn.cert)) {
				verifySign = false;
			}
			lastSignCert = Util.GetClone(sgn.cert);
			if (certsSigns != null) {
				certsSigns.Add(lastSignCert);
			}
			var res = takeOffEnvelope(sgn.data);
			if (keepSign) {
				sgn.data = res;
				res = sgn.Encode();
			}
			return res;
		}

        /// <summary>
        /// Снять оболочку CertCrypt
        /// </summary>
        /// <param name="buff">Массив байт для парсинга в блок CertCrypt</param>
        /// <returns>Прочтенные данные</returns>
		private byte[] takeOffCertCrypt(byte[] buff) {
			var Cert = new CertCryptBlock(buff);
			lastSignCert = Util.GetClone(Cert.cert);
			return takeOffEnvelope(Cert.data);
		}

        /// <summary>
        /// Снять оболочку TStamp
        /// </summary>
        /// <param name="buff">Массив байт для парсинга в блок TStamp</param>
        /// <returns>Прочтенные данные</returns>
		private byte[] takeOffTStamp(byte[] buff) {
			this.clearCertSigns();
			var stm = new StampBlock(buff);
			if (!CSPLibNET2.CSP.CheckSignatureTSResponse(stm.ts, stm.cert)) {
				verifyTS = false;
			}
			var res = takeOffEnvelope(stm.data);
			if (keepTStamp) {
				stm.data = res;
				stm.hash = CSPLibNET2.CSP.hashBlockData(stm.data, null);
				res = stm.Encode();
			}
			return res;
		}

        /// <summary>
        /// Снять оболочку Transportable
        /// </summary>
        /// <param name="buff">Массив байт для парсинга в блок Transportable</param>
        /// <returns>Прочтенные данные</returns>
		private byte[] takeOffTransportable(byte[] buff) {
			this.clearCertSigns();
			var trans = new TransportableBlock(buff);
			var res = takeOffEnvelope(trans.data);
			if (keepTrans) {
				trans.data = res;
				res = trans.Encode();
			}
			return res;
		}

        /// <summary>
        /// Снять оболочку PostTransportable
        /// </summary>
        /// <param name="buff">Массив байт для парсинга в блок PostTransportable</param>
        /// <returns>Прочтенные данные</returns>
		private byte[] takeOffPostTransportable(byte[] buff) {
			this.clearCertSigns();
			var zpostTrans = new ZPostTransportableBlock(buff);
			return takeOffEnvelope(zpostTrans.data);
		}

        /// <summary>
        /// Снять оболочку Crypt
        /// </summary>
        /// <param name="buff">Массив байт для парсинга в блок Crypt</param>
        /// <returns>Прочтенные данные</returns>
		private byte[] takeOffCrypted(byte[] buff) {
			this.clearCertSigns();
			var crpt = new CryptBlock(buff);
			var certRcpt = (lastSignCert == null || lastSignCert.Length == 0) ? crpt.cert : lastSignCert;
			var decryptedData = CSPLibNET2.CSP.decryptData(crpt.data, contBuff, passBuff, certRcpt, null);
			return takeOffEnvelope(decryptedData);
        }

        /// <summary>
        /// Очистка проверенных сертификатов
        /// </summary>
        void clearCertSigns()
        {
            if (this.certsSigns != null)
            {
                this.certsSigns.Clear();
            }
        }
    }


    internal class Provider
    {        
        public static void ImportKeys(string keysImportPath, string keysDirPath)
        {
            if (keysImportPath == keysDirPath)
                return;
            if (Core.Config.PlatformInfo.DirectoryExists(keysImportPath))
                foreach (string fileName in Core.Config.PlatformInfo.DirectoryGetFiles(keysImportPath, "*.*", false).Where(
                    (s) => s.EndsWith(".cer", StringComparison.OrdinalIgnoreCase) ||
                        s.EndsWith(".crt", StringComparison.OrdinalIgnoreCase) ||
                        s.EndsWith(".zs2", StringComparison.OrdinalIgnoreCase) ||
                        s.EndsWith(".sk", StringComparison.OrdinalIgnoreCase) ||
                        s.EndsWith(".dat", StringComparison.OrdinalIgnoreCase)))
                {
                    var destName = Core.Config.PlatformInfo.PathCombine(keysDirPath, Core.Config.PlatformInfo.GetFileName(fileName));
                    Core.Config.PlatformInfo.FileWriteAllBytes(destName, Core.Config.PlatformInfo.FileReadAllBytes(fileName));
                    Core.Config.PlatformInfo.FileDelete(fileName);
                }
        }
        public static pkContainerType GetContainerType(byte[] data)
        {
            var res = pkContainerType.pkUnknown;
            if (Envelope.CheckSignature(Envelope.QLB_PRIVATE_KEY, data)) {
                res = pkContainerType.pkQLB;
            } else if (Envelope.CheckSignature(Envelope.BZ_PRIVATE_KEY, data)) {
                res = pkContainerType.pkBZ;
            }
            else {
                res = pkContainerType.pkASN;
            }
            return res;
        }
        public static Dictionary<string, byte[]> LoadKeyFiles(string keysPath)
        {
            var fileContent = new Dictionary<string, byte[]>();

            foreach (string fileName in Core.Config.PlatformInfo
                .DirectoryGetFiles(keysPath, "*.*", false).Where(
                    (s) => s.EndsWith(".zs2", StringComparison.OrdinalIgnoreCase) ||
                        s.EndsWith(".sk", StringComparison.OrdinalIgnoreCase) ||
                        s.EndsWith(".dat", StringComparison.OrdinalIgnoreCase))) {
                try {
                    var fileData = Core.Config.PlatformInfo.FileReadAllBytes(fileName);                    
                    fileContent.Add (fileName, fileData);
                } catch (Exception) {
                }
            }
            return fileContent;
        }

        public static List<KeyItem> LoadKeys(string keysDirPath, bool checkDates)
        {
            var res = new List<KeyItem>();
            
            if (Core.Config.PlatformInfo.DirectoryExists(keysDirPath)) {
                var tmpKeyList = new List<KeyItem>();
                DateTime date = Core.SyncDate.SyncNow();
                foreach (string fileName in Core.Config.PlatformInfo
                    .DirectoryGetFiles (keysDirPath, "*.*", false)
					.Where ((s) => s.EndsWith (".cer", StringComparison.OrdinalIgnoreCase) || 
						s.EndsWith (".crt", StringComparison.OrdinalIgnoreCase))) {
                    try {
                        var CertItem = new KeyItem(Core.Config.PlatformInfo.FileReadAllBytes(fileName), fileName);
						if (checkDates) {
							if (DateTime.Compare (CertItem.DateTimeBeg, date) > 0 || DateTime.Compare (CertItem.DateTimeEnd, date) < 0) {
								continue;
							}
						}
						tmpKeyList.Add(CertItem);
                    }
                    catch (Exception) {
                    }
                }
				foreach (string fileName in Core.Config.PlatformInfo
                    .DirectoryGetFiles (keysDirPath, "*.*", false)
					.Where ((s) => s.EndsWith (".zs2", StringComparison.OrdinalIgnoreCase) ||
						s.EndsWith(".sk", StringComparison.OrdinalIgnoreCase) ||
						s.EndsWith(".dat", StringComparison.OrdinalIgnoreCase))) {
                    try {
                        var ContItem = Core.Config.PlatformInfo.FileReadAllBytes(fileName);
                        for (int i = 0; i < tmpKeyList.Count; i++) {
                            if (!tmpKeyList[i].HasCont() && tmpKeyList[i].SetCont(ContItem, fileName)) {
                                break;
                            }
                        }
                    }
                    catch (Exception) {
                    }
                }
                foreach (KeyItem ki in tmpKeyList) {
                    res.Add(ki);
                }
            }
            return res;
        }

        public static bool FindDALNEZAKey(KeyItem item, string pass)
        {
            var result = false;
            foreach (var name in Core.Config.PlatformInfo.DirectoryGetFiles(Core.Config.PlatformInfo.CertFolder,
				"*.*", false).Where(s => s.EndsWith(".dat", StringComparison.OrdinalIgnoreCase))) {
                var key = Core.Config.PlatformInfo.FileReadAllBytes(name);
                var dalnezaKey = Core.Crypto.ConvertDALNEZAKey (key, item.CertBuf, pass);
                if (dalnezaKey != null) {
                    item.setContFileName(name);
                    item.DALNEZAOriginalKey = key;
                    item.DALNEZAKey = dalnezaKey;
                    item.Pass = pass;
                    result = true;
                    break;
                }
            }
            return result;
        }


        public static byte[] SignData(byte[] data, ref KeyItem key, byte[] pass)
        {
            byte[] result = null;
            try {
                if (data == null || key == null || pass == null) {
                    throw new Exception("Wrong input parameter");
                }
                key.ConvertContToQL(pass);
                var block = new SignBlock();
                block.cert = key.CertBuf;
                block.data = data;
                block.hash = CSPLibNET2.CSP.hashBlockData(block.data, block.cert);
                block.sign = CSPLibNET2.CSP.signExternalData(block.data, key.ContBuf, pass, block.cert);
                result = block.Encode();
                if (key.IsUSCCertificate) {
                    result = Util.Concat(Envelope.USC_SIGN, result);
                }
			}
            catch (Exception e) {
                ErrorLogger.Log(e);
            }
            return result;
        }
        
        public static byte[] SignDataUA1(byte[] data, ref KeyItem key, byte[] pass)
        {
            byte[] result = null;
            try {
                if (data == null || key == null || pass == null) {
                    throw new Exception("Wrong input parameter");
                }
                key.ConvertContToQL(pass);
                var blockSign = new SignBlock();
                blockSign.cert = key.CertBuf;
                blockSign.data = data;
                blockSign.hash = CSPLibNET2.CSP.hashBlockData(blockSign.data, blockSign.cert);
                blockSign.sign = CSPLibNET2.CSP.signExternalData(blockSign.data, key.ContBuf, pass, blockSign.cert);
                var sign = CSPLibNET2.CSP.signData(data, key.ContBuf, pass, key.CertBuf);
                byte[] blockUA1 = null;
                using (var mem = new MemoryStream (Envelope.UA1_SIGN.Length + 4 + sign.Length))
				using (var dataStream = new EnvelopeOutputStream (mem)) {
					dataStream.Write (Envelope.UA1_SIGN);
					dataStream.WriteIntValue (sign.Length);
					dataStream.Write (sign);
					blockUA1 = mem.ToArray ();
				}
				result = blockUA1;
			}
            catch (Exception e) {
                ErrorLogger.Log(e);
            }
            return result;
        }


        public static byte[] SignP7S(byte[] data, ref KeyItem key, byte[] pass)
        {
            byte[] result = null;
            try {
                if (data == null || key == null || pass == null) {
                    throw new Exception("Wrong input parameter");
                }
                key.ConvertContToQL(pass);
                result = CSPLibNET2.CSP.signData(data, key.ContBuf, pass, key.CertBuf);
            }
            catch (Exception e) {
                ErrorLogger.Log(e);
            }
            return result;
        } 

        public static byte[] SignExternalData(byte[] data, ref KeyItem key, byte[] pass)
        {
            byte[] result = null;
            try {
                if (data == null || key == null || pass == null) {
                    throw new Exception("Wrong input parameter");
                }
                key.ConvertContToQL(pass);
                result = CSPLibNET2.CSP.signExternalData(data, key.ContBuf, pass, key.CertBuf);
            }
            catch (Exception e) {
                ErrorLogger.Log(e);
            }
            return result;
        }

        public static byte[] EncryptData(byte[] data, ref KeyItem key, byte[] pass, byte[] certRecipient)
        {
            byte[] result = null;
            try {
                if (data == null || key == null || pass == null || certRecipient == null) {
                    throw new Exception("Wrong input parameter");
                }
                key.ConvertContToQL(pass);
                CryptBlock cryptBlock = new CryptBlock();
                cryptBlock.encryptionScheme = 2;
                cryptBlock.cert = certRecipient;
                cryptBlock.hash = CSPLibNET2.CSP.hashBlockData(data, cryptBlock.cert);
                cryptBlock.data = CSPLibNET2.CSP.encryptData(data, key.ContBuf, pass, cryptBlock.cert, null, cryptBlock.encryptionScheme);
                result = cryptBlock.Encode();
                if (key.IsUSCCertificate) {
                    result = Util.Concat(Envelope.USC_CRYPT, result);
                }

                CertCryptBlock certCryptBlock = new CertCryptBlock(key.CertBuf, result);
                result = certCryptBlock.Encode();
            }
            catch (Exception e) {
                ErrorLogger.Log(e);
            }
            return result;
        }

        public static byte[] EncryptDataP7E(byte[] data, ref KeyItem key, byte[] pass, byte[] certRecipient)
        {
            byte[] result = null;
            try
            {
                if (data == null || key == null || pass == null || certRecipient == null)
                {
                    throw new Exception("Wrong input parameter");
                }
                var encryptionScheme = 2;
                result = CSPLibNET2.CSP.encryptData(data, key.ContBuf, pass, certRecipient, null, encryptionScheme);
            }
            catch (Exception e)
            {
                ErrorLogger.Log(e);
            }
            return result;
        }

        public static byte[] EncryptData(
            byte[] data, byte[] cert, byte[] secretKey, byte[] pass, byte[] certRecipient)
        {
            byte[] result = null;
            try
            {
                if (data == null || cert == null || secretKey == null || pass == null || certRecipient == null)
                {
                    throw new Exception("Wrong input parameter");
                }
                var curKey = new KeyItem(cert, "cert");
                if (!curKey.SetCont(secretKey, "sk"))
                {
                    throw new Exception("Wrong key pair");
                }
                result = EncryptData(data, ref curKey, pass, certRecipient);
            }
            catch (Exception e)
            {
                ErrorLogger.Log(e);
            }
            return result;
        }

        public static byte[] GetOriginal(byte[] data, ref KeyItem key, byte[] pass)
        {

            byte[] result = null;
            try {
                if(data == null || key == null || pass == null) {
                    throw new Exception("Wrong input parameter");
                }
                key.ConvertContToQL(pass);
                EnvelopeParser parser = new EnvelopeParser(key.ContBuf, pass);
                var parsed = parser.Parse(data, false, false, false,
                    false, null);
                if (!parser.Verified) {
                    throw new Exception("Check signature error");
                }
                result = parsed;
            }
            catch (Exception e) {
                ErrorLogger.Log(e);

            }
            return result;
        }

        public static byte[] Symmetric(byte[] data, bool encryption, byte[] key, byte[] seed )
        {
            byte[] result = null;
            try
            {
				if(data == null || key == null)
                {
                    throw new Exception("Wrong input parameter");
                }
                if (!encryption && data.Length < 16)
				{
					throw new Exception("Wrong input parameter: data length wrong < 16");
				}

				// хэширование ключа
				byte[] dataKey = null;
				if (seed != null) {
					var hash = new CSPLibNET2.Gost34311 (null, null);
					hash.Update (seed, 0, (uint)seed.Length);
					hash.Update (key, 0, (uint)key.Length);
					dataKey = hash.Final ();
				}
				else {
					dataKey = new byte[32];
					System.Array.Copy(key, 0, dataKey, 0, key.Length <= 32 ? key.Length : 32); 
				}

				// Шифрование / дешифрование по ГОСТ
				if (encryption) {
					var mac = new CSPLibNET2.Gost28147MAC (null, dataKey);
					mac.processBuffer(data, 0, data.Length);
					var dataMAC = CSPLibNET2.Utils.toByteArray(mac.getMAC());
					var bytesToSkip = RandomGenerator.Instance.NextBytes (8);
					var dataBytes = new byte[bytesToSkip.Length + data.Length + dataMAC.Length];
					Array.Copy (bytesToSkip, 0, dataBytes, 0, bytesToSkip.Length);
					Array.Copy (data, 0, dataBytes, bytesToSkip.Length, data.Length);
					var gamming = new CSPLibNET2.Gost28147Gamming (null, dataKey, bytesToSkip);
					gamming.processBuffer (dataBytes, bytesToSkip.Length, data.Length);
					Array.Copy (dataMAC, 0, dataBytes, bytesToSkip.Length + data.Length, dataMAC.Length);
					result = dataBytes;
				} else {
					var bytesToSkip = new byte[8];
					Array.Copy (data, 0, bytesToSkip, 0, bytesToSkip.Length);
					var dataBytes = new byte[data.Length - bytesToSkip.Length - 8];
					Array.Copy (data, bytesToSkip.Length, dataBytes, 0, dataBytes.Length);
					var gamming = new CSPLibNET2.Gost28147Gamming (null, dataKey, bytesToSkip);
					gamming.processBuffer (dataBytes, 0, dataBytes.Length);
					var mac = new CSPLibNET2.Gost28147MAC (null, dataKey);
					mac.processBuffer (dataBytes, 0, dataBytes.Length);
					if(!CSPLibNET2.Utils.equals (data, (uint)(bytesToSkip.Length + dataBytes.Length), CSPLibNET2.Utils.toByteArray (mac.getMAC ()), 0, 8))
					{
						throw new Exception ("Invalid MAC");
					}
					result = dataBytes;
				}
			}
            catch (Exception e)
            {
                ErrorLogger.Log(e);

            }
            return result;
        }

        public static byte[] Symmetric(byte[] data, bool encryption, byte[] key)
        {
            return Symmetric(data, encryption, key, null);
        }          


    }//Provider
}
