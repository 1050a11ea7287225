//
// Протокол запроса и выдачи штампа времени в пределах дерева сертификатов RFC3161.
//

using System;

namespace CSPLibNET1
{
	// TimeStampReq
	// SEQUENCE  {
	//    version                      Integer  { v1(1) },
	//    messageImprint               MessageImprint,
	//      --a hash algorithm OID and the hash value of the data to be
	//      --time-stamped
	//    reqPolicy             TSAPolicyId              OPTIONAL,
	//    nonce                 INTEGER                  OPTIONAL,
	//    certReq               BOOLEAN                  DEFAULT FALSE,
	//    extensions            [0] IMPLICIT Extensions  OPTIONAL  }

	/// <summary>
	/// Запрос на выдачу штампа времени RFC3161.
	/// <pre>
	/// SEQUENCE  {
	///    version                      Integer  { v1(1) },
	///    messageImprint               MessageImprint,
	///      --a hash algorithm OID and the hash value of the data to be
	///      --time-stamped
	///    reqPolicy             TSAPolicyId              OPTIONAL,
	///    nonce                 INTEGER                  OPTIONAL,
	///    certReq               BOOLEAN                  DEFAULT FALSE,
	///    extensions            [0] IMPLICIT Extensions  OPTIONAL  }
	/// </pre>
	/// </summary>
	public class TimeStampReq : Sequence
	{
		public ShortInteger version  = new ShortInteger(); // Integer  { v1(1) },
		public MessageImprint message     = new MessageImprint(); // MessageImprint,
		public ObjectIdentifier reqPolicy = new ObjectIdentifier(); // TSAPolicyId              OPTIONAL,
		public LongInteger      nonce     = new LongInteger(); // INTEGER                  OPTIONAL,
		public Boolean          certReq   = new Boolean();// BOOLEAN                  DEFAULT FALSE,
		public ObjectTokenList  extensions= new ObjectTokenList(); //[0] IMPLICIT Extensions  OPTIONAL

		/// <summary>
		/// Конструктор нового запроса на выдачу штампа времени.
		/// <pre>
		/// SEQUENCE  {
		///    version                      Integer  { v1(1) },
		///    messageImprint               MessageImprint,
		///      --a hash algorithm OID and the hash value of the data to be
		///      --time-stamped
		///    reqPolicy             TSAPolicyId              OPTIONAL,
		///    nonce                 INTEGER                  OPTIONAL,
		///    certReq               BOOLEAN                  DEFAULT FALSE,
		///    extensions            [0] IMPLICIT Extensions  OPTIONAL  }
		/// </pre>
		/// </summary>
		public TimeStampReq()
		{
			// Fields are added in schema order; the encoder writes and the parser matches them in
			// this order, so reordering breaks DER compatibility with RFC 3161.
			add(version);
			add(message);
			add(reqPolicy.optional());
			add(nonce.optional());
			add(certReq.optional());
			add(extensions.optional());
			// Version is fixed at 1 (v1); the fields are set after add(), which does not depend on
			// their values.
			version.value = 1;
			certReq.value = false;
		}

		/// <summary>
		/// Фабрика запросов на выдачу штампа
		/// </summary>
		public static TimeStampReq factory = new TimeStampReq();

		/// <summary>
		/// Клонирует запрос на выдачу штампа времени (TimeStampReq)
		/// </summary>
		/// <returns>новый экземпляр запроса TimeStampReq</returns>
		public override object Clone()
		{	return new TimeStampReq(); }

		/// <summary>
		/// Устанавливает хэш и идентификатор алгоритма хэширования в запрос на выдачу штампа времени.
		/// </summary>
		/// <param name="hash">значение хэша</param>
		/// <param name="digestOid">идентификатор алгоритма хэширования</param>
		public void Import(byte[] hash, string digestOid)
		{
			// Sets only the imprint; reqPolicy, nonce and certReq keep their defaults and stay
			// optional unless set by the caller.
			message.alg.CreateObject(digestOid);
			message.param.value = hash;
			// Marks the hash as set so the encoder writes it; assigning value alone does not call
			// updated().
			message.param.updated();
		}

		/// <summary>
		/// Устанавливает хэш и алгоритм хэширования в запрос на выдачу штампа времени.
		/// </summary>
		/// <param name="hash">значение хэша</param>
		/// <param name="digest">идентификатор алгоритма хэширования</param>
		public void Import(byte[] hash, ObjectToken digest)
		{
			// Copies the algorithm identifier from an existing token, parameters included, instead
			// of building it from an OID string.
			message.alg.CopyFrom(digest);
			message.param.value = hash;
			message.param.updated();
		}
	}

	// TSTInfo
	// SEQUENCE  {
	// version                      INTEGER  { v1(1) },
	// policy                       TSAPolicyId,
	//   - a policy object identifier
	// messageImprint               MessageImprint,
	//   -- MUST have the same value as the similar field.
	//   --  in TimeStampReq
	// serialNumber                 INTEGER,
	//  -- time stamping users MUST be
	//  -- capable of handling serial
	//  -- numbers up to 160 bits in
	// -- length.
	// genTime                    GeneralizedTime,
	// accuracy                    Accuracy                 OPTIONAL,
	// ordering                     BOOLEAN             DEFAULT FALSE,
	// nonce                -- MUST be present if the similar
	// field was present -- in TimeStampReq. In that case --it MUST have the same value.
	// tsa                          [0] GeneralName          OPTIONAL,
	// extensions            [1] IMPLICIT Extensions  OPTIONAL  }

	/// <summary>
	/// Cтруктура хранит сведения о подписываемых (подписанных) данных в штампе времени. 
	/// <pre>
	/// TSTInfo ::= SEQUENCE  {
	/// version                      INTEGER  { v1(1) },
	/// policy                       TSAPolicyId,
	///   - a policy object identifier
	/// messageImprint               MessageImprint,
	///   -- MUST have the same value as the similar field.
	///   --  in TimeStampReq
	/// serialNumber                 INTEGER,
	///   -- time stamping users MUST be capable of handling serial
	///   -- numbers up to 160 bits in length.
	/// genTime                    GeneralizedTime,
	/// accuracy                    Accuracy                 OPTIONAL,
	/// ordering                    BOOLEAN             DEFAULT FALSE,
	/// nonce                -- MUST be present if the similar
	///   -- field was present in TimeStampReq. In that case
	///   --it MUST have the same value.
	/// tsa                          [0] GeneralName          OPTIONAL,
	/// extensions            [1] IMPLICIT Extensions  OPTIONAL  }
	/// </pre>
	/// </summary>
	public class TSTInfo : CMSContent
	{
		public Sequence      contentseq = new Sequence();
		public ShortInteger  version = new ShortInteger();          // INTEGER  { v1(1) },
		public ObjectIdentifier policy = new ObjectIdentifier();       // TSAPolicyId,
		public MessageImprint message = new MessageImprint();        // MessageImprint,
		public LongInteger   serialNumber = new LongInteger();      // INTEGER,
		public Time          genTime = new Time(true);         // GeneralizedTime,
		public Sequence      accuracy= new Sequence();                 // Accuracy                 OPTIONAL,
		public Boolean       ordering = new Boolean();           // BOOLEAN             DEFAULT FALSE,
		public LongInteger   nonce = new LongInteger();              // INTEGER                  OPTIONAL,
		public GeneralNames  tsa = new GeneralNames();              // [0] GeneralName          OPTIONAL,
		public ObjectTokenList extensions = new ObjectTokenList();        //[1] IMPLICIT Extensions  OPTIONAL,

		/// <summary>
		/// Конструтор структуры данных штампа времени.
		/// <pre>
		/// TSTInfo ::= SEQUENCE  {
		/// version                      INTEGER  { v1(1) },
		/// policy                       TSAPolicyId,
		///   - a policy object identifier
		/// messageImprint               MessageImprint,
		///   -- MUST have the same value as the similar field.
		///   --  in TimeStampReq
		/// serialNumber                 INTEGER,
		///   -- time stamping users MUST be capable of handling serial
		///   -- numbers up to 160 bits in length.
		/// genTime                    GeneralizedTime,
		/// accuracy                    Accuracy                 OPTIONAL,
		/// ordering                    BOOLEAN             DEFAULT FALSE,
		/// nonce                -- MUST be present if the similar
		///   -- field was present in TimeStampReq. In that case
		///   --it MUST have the same value.
		/// tsa                          [0] GeneralName          OPTIONAL,
		/// extensions            [1] IMPLICIT Extensions  OPTIONAL  }
		/// </pre>
		/// </summary>
		public TSTInfo()
		{
			// The content type OID and the content sequence must be bound before the fields are
			// added, so that CMSContent encodes contentseq under this OID.
			oid = getoid();
			content = contentseq;
			// Field order follows TSTInfo in RFC 3161; the two context tags 0xA0 and 0xA1 tell tsa
			// and extensions apart on parsing.
			contentseq
				.add(version)
				.add(policy)
				.add(message)
				.add(serialNumber)
				.add(genTime)
				.add(accuracy.of(AnyToken.factory).optional())
				.add(ordering.optional())
				.add(nonce.optional())
				.add(Token.IMPLICIT(0xA0, tsa.optional()))
				.add(Token.IMPLICIT(0xA1, extensions.of(Certificate.ExtensionToken).IN(0x31).optional()));
			// The default policy OID is set here; a parsed response overwrites it with the value
			// read.
			policy.value = "1.2.804.2.1.1.1.1.2.3.1";
			// Version and ordering defaults match the schema: v1 and DEFAULT FALSE.
			version.value = 1;
			ordering.value = false;
		}

		public override string getName()
		{	return "TSTInfo"; }

		/// <summary>
		/// Возвращает строку идентифицирующую объект TSTInfo
		/// </summary>
		/// <returns>OID RFC3161</returns>
		public static string getoid()
		{	return "1.2.840.113549.1.9.16.1.4"; }

		/// <summary>
		/// Клонирует структуру данных штампа времени (TSTInfo).
		/// </summary>
		/// <returns>новый экземпляр TSTInfo</returns>
		public override object Clone()
		{	return new TSTInfo(); }

		/// <summary>
		/// фабрика структур данных штампа времени (TSTInfo)
		/// </summary>
		public static TSTInfo factory = new TSTInfo();
	}

	// TimeStampResp
	// SEQUENCE {
	//    status                  PKIStatusInfo,
	//    info             ContentInfo-- TimeStampToken OPTIONAL }

	/// <summary>
	/// Ответ на выдачу штампа времени RFC3161.
	/// <pre>
	/// TimeStampResp ::= SEQUENCE {
	///    status                  PKIStatusInfo,
	///    info                    ContentInfo     OPTIONAL }
	/// </pre>
	/// </summary>
	public class TimeStampResp : Sequence
	{
		public PKIStatusInfo status = new PKIStatusInfo();  // TimeStampResp ::= SEQUENCE {
		public ObjectToken info = new ObjectToken();        // timeStampToken     ContentInfo -- OPTIONAL

		/// <summary>
		/// Конструтор структуры данных ответа на выдачу штампа времени (TimeStampResp).
		/// <pre>
		/// TimeStampResp ::= SEQUENCE {
		///    status                  PKIStatusInfo,
		///    info                    ContentInfo     OPTIONAL }
		/// </pre>
		/// </summary>
		public TimeStampResp()
		{
			// The status is always present; info holds the token only when the status allows it.
			add(status).add(info.optional());
		}

		/// <summary>
		/// Клонирует объект ответа на выдачу штампа времени.
		/// </summary>
		/// <returns>новый экземпляр ответа TimeStampResp</returns>
		public override object Clone()
		{	return new TimeStampResp(); }

		/// <summary>
		/// Читает поля структуры TimeStampResp в упрощенную структуру данных
		/// </summary>
		/// <returns>сведения из ответа на запрос выдачи штампа времени UATSInfo</returns>
		public UATSInfo getUATSInfo()
		{
			UATSInfo to = new UATSInfo();
				to.status = status.code.value;
				// failInfo reads as 0 when the PKIStatusInfo has no failinfo field, so 0 means
				// both "absent" and "no bits set".
				if (status.failinfo.isupdated() == false)
					to.failInfo = 0;
				else
					to.failInfo = status.failinfo.value;
			// Walks ContentInfo -> CMSSignedData -> TSTInfo; each level is checked for type, so
			// any other content type leaves hash, genTime and serialNumber null.
			if (info.isupdated())
			{
				if (info.hasObject() && info.getObject() is CMSSignedData)
				{
					CMSSignedData d = (CMSSignedData)info.getObject();
					if (d.contentInfo.hasObject() && d.contentInfo.getObject() is TSTInfo)
					{
						TSTInfo i = (TSTInfo)d.contentInfo.getObject();
						to.hash = i.message.param.value;
						to.genTime = i.genTime.value;
						// The serial is shown as a hex string; setUATSInfo parses it back with
						// Utils.load.
						to.serialNumber = Codec.toHexString(i.serialNumber.value);
					}
					// Only the first signer is read; further signerInfos are ignored.
					if (d.signerInfos.count() > 0)
					{
						SignerInfo si = (SignerInfo)d.signerInfos.at(0);
						if (si != null)
						{
							// signerKeyIdentifier is filled only when the signer is identified by
							// key id; with any other sid form it stays null.
							if (si.sid.id.isupdated())
							{
								to.signerKeyIdentifier = Codec.toHexString(si.sid.id.value);
							}
						}
					}
				}
			}
			return to;
		}

		/// <summary>
		/// Устанавливает данные штампа в контейнер ответа.
		/// </summary>
		/// <param name="ti">данные уполномоченной организации UATSInfo</param>
		/// <param name="req">структура TSP.TimeStampReq</param>
		/// <param name="tsa">TSP.Certificate организации, выдавшей штамп</param>
		/// <param name="tsakey">TSP.PrivateKeyInfo ключи организации, выдавшей штамп</param>
		public void setUATSInfo(UATSInfo ti, TimeStampReq req, Certificate tsa, PrivateKeyInfo tsakey)
		{
			// Status and failInfo are always written, even when granted.
			status.code.value = ti.status;
			status.failinfo.value = ti.failInfo;
			// Status 0 (granted) is the only case that builds a token; for every other status any
			// existing info object is freed.
			if (ti.status == 0) // PKIStatusGranted, you got exactly what you asked for
			{
				CMSSignedData d = new CMSSignedData();
				// Set the signed-data object on info before filling it, so the content tree is in
				// place when SetSignature encodes it.
				info.setObject(CMSSignedData.getoid(), d);
				d.useCMS = true;

				TSTInfo tstinfo = new TSTInfo();
				d.contentInfo.setObject(TSTInfo.getoid(), tstinfo);
				// The imprint is copied from the request, since RFC 3161 requires it to match; the
				// request nonce is echoed when present.
				tstinfo.message.CopyFrom(req.message);
				if (req.nonce.isupdated())
				{
					tstinfo.nonce.value = req.nonce.value;
					tstinfo.nonce.updated();
				}
				tstinfo.genTime.value = ti.genTime;
				// ti.serialNumber must be a hex string; Utils.load throws on any other character
				// and a null string fails.
				tstinfo.serialNumber.value = Utils.load(ti.serialNumber);
				// Signing must come last: the TSTInfo fields are set first, so the signature
				// covers the finished content.
				d.SetSignature(tsakey, tsa);
			}
			else
				info.FreeObject();
		}

		/// <summary>
		/// Проверяет правильность подписи данных сообщения-ответа на запрос штампа времени.
		/// </summary>
		/// <param name="signer">подписант сообщения</param>
		/// <returns>результат проверки подписи</returns>
		public bool VerifySignature(Certificate signer)
		{
			// The cast throws InvalidCastException if info holds some other object type; a null
			// object goes to the exception below, code 2012.
			CMSSignedData d = (CMSSignedData)info.getObject();
			if (d != null)
				return d.VerifySignature(signer);
			else
				throw new CryptoLibException(2012, "TimeStampResp.VerifySignature: response info not available");
		}

		/// <summary>
		/// фабрика ответов на выдачу штампа(TimeStampResp)
		/// </summary>
		public static TimeStampResp factory = new TimeStampResp();
	}

	/// <summary>
	/// Данные уполномоченной организации, выдавшей штамп.
	/// </summary>
	public class UATSInfo
	{
		/// <summary>
		/// Status uses PKIStatus codes, 0 meaning granted; failInfo is the failure bit value, 0
		/// when absent.
		/// </summary>
		public int  status;
		public int failInfo;
		public byte[] hash = null;
		public string genTime = null;
		public string signerKeyIdentifier = null;
		public string serialNumber = null;

		private string toString(string s)
		{
			if (s == null) return "<null>";
			return s;
		}

		/// <summary>
		/// Распечатка структуры данных.
		/// </summary>
		/// <returns>строка представления для печати</returns>
		public string toString()
		{
			return
				"Status=" + status +
				"\nfailInfo:" + failInfo+
				"\ngenTime:" + toString(genTime) +
				"\nsignerKeyIdentifier:" + toString(signerKeyIdentifier) +
				"\nserialNumber:" + toString(serialNumber) +
				"\n";
		}
	}

	/// <summary>
	/// Объект данных ответа на выдачу штампа (TimeStampResp).
	/// </summary>
	public class TimeStamp : ObjectToken, StoreOid
	{
		/// <summary>
		/// OID of the timestamp attribute over the content; the next is the one over the signature.
		/// </summary>
		public static string ContentTSOid = "1.2.840.113549.1.9.16.2.20";
		public static string SignatureTSOid = "1.2.840.113549.1.9.16.2.14";
		/// <summary>
		/// Prototypes for the two attribute kinds; Clone keeps only the OID and not the token
		/// contents.
		/// </summary>
		public static TimeStamp ContentTSFactory = new TimeStamp(ContentTSOid);
		public static TimeStamp SignatureTSFactory = new TimeStamp(SignatureTSOid);
		private string oid_ = null;
		public TimeStamp(string oidvalue)
		{
			oid_ = oidvalue;
		}
		public string getOID()
		{	return oid_; }
		public void setOID(string oidvalue)
		{	oid_ = oidvalue;}

		/// <summary>
		/// Wraps the token from a response under an attribute OID; tsresp.info is copied, and the
		/// status is not.
		/// </summary>
		public TimeStamp(string oidvalue, TimeStampResp tsresp)
		{
			oid_ = oidvalue;
			CopyFrom(tsresp.info);
		}

		/// <summary>
		/// Rebuilds a response that holds only the token; its status stays at the PKIStatusInfo
		/// defaults.
		/// </summary>
		public TimeStampResp getTSresponse()
		{
			TimeStampResp ret = new TimeStampResp();
			ret.info.CopyFrom(this);
			return ret;
		}

		public override object Clone()
		{
			return new TimeStamp(oid_);
		}
	}

	/// <summary>
	/// Флаги расширенного использования ключа.
	/// </summary>
	public class TExtKeyUsage
	{
		/// <summary>
		/// Bit flags that are OR-ed together; the certificate-type bits from 65536 to 2097152 lie
		/// inside the ekuCertTypes mask 0xFF0000.
		/// </summary>
		public static int ekuNone = 0;
		public static int ekuOCSP = 2;
		public static int ekuTSP = 4;
		public static int ekuAuthServer = 8;
		public static int ekuAuthClient = 16;
		public static int ekuAuthCode = 32;
		public static int ekuAuthEmail = 64;
		public static int ekuAnyUsage = 512;
		public static int ekuCertTypeDir = 65536;
		public static int ekuCertTypeBuhg = 131072;
		public static int ekuCertTypeStamp = 262144;
		public static int ekuCertTypeSgNlNk = 524288;
		public static int ekuCertTypeAdmReg = 1048576;
		public static int ekuCertTypePhys = 2097152;
		/// <summary>
		/// 16711680 = 0xFF0000, the mask that covers all the certificate-type bits.
		/// </summary>
		public static int ekuCertTypes = 16711680; // Константа битового поля для домена OID = 1.2.804.2.1.1.1.2.2.1
	}

	/// <summary>
	/// Данные о сертификате для печати.
	/// </summary>
	public class UACertificateInfo
	{
		public string serialNumber = null;
		public string subjectKeyIdentifier = null;
		public string authorityKeyIdentifier = null;
		public string issuer = null;
		public string issuerID = null;
		public string dtBeg = null;
		public string dtEnd = null;
		public int KeyUsage;
		public int ExtKeyUsage;
		public bool BasicConstraints = false;
		public UASubjectInfo subject = null;
		public string CRLDistributionPoints = null;
		public string accessCaRepository = null;
		public string accessTimeStamping = null;
		public string accessOCSP = null;
		public string accessCaIssuers=null;

		public bool isQualified = false;
		public bool hasLimitValue = false;
		public string currencyCode;
		public int amount;
		public int exponent;
		private string toString(string s)
		{
			if (s == null) return "<null>";
			return s;
		}
		/// <summary>
		/// Распечатка структуры данных
		/// </summary>
		/// <returns>строка представления для печати</returns>
		public string toString()
		{
			// subject must be non-null, since subject.toString() is called without a check; the
			// limit value prints as amount * 10^exponent, e.g. 5 * 10 ^ 3 UAH.
			return
				"sn:" + serialNumber+
				"\nsubjectKeyIdentifier:" + subjectKeyIdentifier+
				"\nauthorityKeyIdentifier:" + authorityKeyIdentifier+
				"\nissuer:" + toString(issuer)+
				"\nissuerID:" + toString(issuerID)+
				"\ndtBeg:" + toString(dtBeg)+
				"\ndtEnd:" + toString(dtEnd)+
				"\nKeyUsage:" + KeyUsage+
				"\nExtKeyUsage:" + ExtKeyUsage+
				"\nBasicConstraints:" + BasicConstraints.ToString() +
				"\nCRLDistributionPoints:" + toString(CRLDistributionPoints)+
				"\naccessCaRepository:" + toString(accessCaRepository) +
				"\naccessTimeStamping:" + toString(accessTimeStamping) +
				"\naccessOCSP:" + toString(accessOCSP) +
				"\naccessCaIssuers:" + toString(accessCaIssuers) +
				"\nSUBJECT_INFO:\n" + subject.toString() +
				"\nisQualified:\n" + (isQualified?"Yes":"No")+
				"\nhasLimitValue:\n" + (hasLimitValue?"Yes":"No")+
				"\n"+(hasLimitValue?("LimitValue:" + amount + " * 10 ^ " + exponent + " " + currencyCode + "\n"):"");
		}
	}

	/// <summary>
	/// Данные о владельце.
	/// </summary>
	public class UASubjectInfo
	{
		public string EDRPOU;
		public string DRFO;
		public string Name;
		public string Email;
		public string Title;
		public string PostalCode;
		public string Obl;
		public string Rayon;
		public string Adres;
		public string Tel;
		public string Qualifier;
		public string Surname;
		public string GivenName;
		public string SerialNumber;
		public string OrganizationName;
		public string OrganizationalUnitName;
		private string toString(string s)
		{
			if (s == null) return "<null>";
			return s;
		}
		/// <summary>
		/// Распечатка структуры данных
		/// </summary>
		/// <returns>строка представления для печати</returns>
		public string toString()
		{
			return
				"EDRPOU:" + toString(EDRPOU) +
				"\nDRFO:" + toString(DRFO) +
				"\nName:" + toString(Name) +
				"\nEmail:" + toString(Email) +
				"\nTitle:" + toString(Title) +
				"\nPostalCode:" + toString(PostalCode) +
				"\nObl:" + toString(Obl) +
				"\nRayon:" + toString(Rayon) +
				"\nAdres:" + toString(Adres) +
				"\nTel:" + toString(Tel) +
				"\nQualifier:" + toString(Qualifier) +
				"\nSurname:" + toString(Surname) +
				"\nGivenName:" + toString(GivenName) +
				"\nSerialNumber:" + toString(SerialNumber) +
				"\nOrganizationName:" + toString(OrganizationName) +
				"\nOrganizationalUnitName:" + toString(OrganizationalUnitName) +
				"\n";
		}

		public override string ToString()
		{
			return toString();
		}
	}

	/// <summary>
	/// Данные об отозванном сертификате.
	/// </summary>
	public class UARevokedCert
	{
		public string serialNumber = null;
		public string revocationDate = null;
		public int crlReason = 0;
		public string invalidityDate = null;
		public string subjectKeyIdentifier = null;

		/// <summary>
		/// Распечатка структуры данных
		/// </summary>
		/// <returns>строка представления для печати</returns>
		public string toString()
		{
			// Null fields print as empty, unlike the "<null>" used in the other classes.
			return
				"\nserialNumber=" + serialNumber +
				"\nrevocationDate=" + revocationDate +
				"\ncrlReason=" + crlReason +
				"\ninvalidityDate=" + invalidityDate +
				"\nsubjectKeyIdentifier=" + subjectKeyIdentifier;
		}
	}

	/// <summary>
	/// Данные списка отозванных сертификатов.
	/// <pre>
	/// CertificateList  ::=  SEQUENCE  {
	///     tbsCertList          TBSCertList,
	///     signatureAlgorithm   AlgorithmIdentifier,
	///     signatureValue       BIT STRING  }
	/// TBSCertList  ::=  SEQUENCE  {
	///     version                 Version OPTIONAL,
	///          -- if present, MUST be v2
	///     signature               AlgorithmIdentifier,
	///     issuer                  Name,
	///     thisUpdate              Time,
	///     nextUpdate              Time OPTIONAL,
	///     revokedCertificates     SEQUENCE OF SEQUENCE  {
	///         userCertificate         CertificateSerialNumber,
	///         revocationDate          Time,
	///         crlEntryExtensions      Extensions OPTIONAL
	///         -- if present, MUST be v2 } OPTIONAL,
	///     crlExtensions       [0]  EXPLICIT Extensions OPTIONAL
	///     -- if present, MUST be v2 }
	/// </pre>
	/// </summary>
	public class UACRL
	{
		public string keyIdentifier = null;
		public string issuer = null;
		public UARevokedCert[] revokedCertArray = null;
		public string thisUpdate = null;
		public string nextUpdate = null;
		public string serialNumber = null;
		public string toString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// A null revokedCertArray prints an empty list; a null element within it would throw.
			if (revokedCertArray != null)
			{
				for (int i = 0; i < revokedCertArray.Length; i++)
					sb.Append(revokedCertArray[i].toString() + "\n");
			}
			return
				"\nkeyIdentifier=" + keyIdentifier +
				"\nissuer=" + issuer +
				"\nthisUpdate=" + thisUpdate +
				"\nnextUpdate=" + nextUpdate +
				"\nserialNumber=" + serialNumber +
				"\nrevokedCertArray=\n" + sb.ToString();
		}
	}

	/// <summary>
	/// Структура для отображения данных подписанных сообщений
	/// </summary>
	public class UACADESInfo
	{
		public string signingTime = null;
		public string sigPolicy = null;
		public string spURI = null;
		public string spUserNotice = null;
		public byte[] contentTS = null;
		public byte[] content = null;
		public byte[] signerCert = null;
		public string signerSerialNumber = null;
		public byte[] signerCertHash = null;
		public string signerKeyId = null;
		public byte[] signatureTS = null;
		public byte[] signature = null;

		private string toString(string s)
		{
			if (s == null) return "<null>";
			return s;
		}
		/// <summary>
		/// Распечатка структуры данных
		/// </summary>
		/// <returns>строка представления для печати</returns>
		public string toString()
		{
			return
				"signingTime:" + toString(signingTime) +
				"\nsigPolicy:" + toString(sigPolicy) +
				"\nspURI:" + toString(spURI) +
				"\nspUserNotice:" + toString(spUserNotice) +
				"\ncontentTSlen:" + (contentTS == null ? 0 : contentTS.Length) +
				"\ncontentLen:" + (content == null ? 0 : content.Length) +
				"\nsignerCertLen:" + (signerCert == null ? 0 : signerCert.Length) +
				"\nsignerSerialNumber:" + toString(signerSerialNumber) +
				"\nsignerCertHashLen:" + (signerCertHash == null ? 0 : signerCertHash.Length) +
				"\nsignatureTSlen:" + (signatureTS == null ? 0 : signatureTS.Length) +
				"\nsignatureLen:" + (signature == null ? 0 : signature.Length) +
				"\n";
		}
	}

	/// <summary>
	/// Однородные данные запроса сертификата.
	/// </summary>
	public class UARequestInfo
	{
		public int           pkAlg;
		public string        pkAlgOid;
		public string        subjectKeyIdentifier;
		public UASubjectInfo  subject = new UASubjectInfo();
		public bool isQualified = false;
		public bool hasLimitValue = false;
		public string currencyCode;
		public int amount;
		public int exponent;
		public int KeyUsage;
		public int ExtKeyUsage;
		public bool BasicConstraints = false;
		/// <summary>
		/// These match the bits of the same names in TExtKeyUsage, e.g. 0x10000 = 65536.
		/// </summary>
		public const int ekuCertTypeDir   = 0x10000;    // OID = 1.2.804.2.1.1.1.2.2.1.1
		public const int ekuCertTypeBuhg  = 0x20000;    // OID = 1.2.804.2.1.1.1.2.2.1.2
		public const int ekuCertTypeStamp = 0x40000;    // OID = 1.2.804.2.1.1.1.2.2.1.3
		public const int ekuCertTypeSgNlNk = 0x80000;   // OID = 1.2.804.2.1.1.1.2.2.1.4
		public const int ekuCertTypeAdmReg = 0x100000;  // OID = 1.2.804.2.1.1.1.2.2.1.5
		public const int ekuCertTypePhys = 0x200000;    // OID = 1.2.804.2.1.1.1.2.2.1.6

		/// <summary>
		/// Maps a CSP algorithm constant to its name; an unknown value gives "ERROR_ALG".
		/// </summary>
		public static string getAlgType(int t)
		{
			if (t == CSP.DSTU4145_ALG) return "DSTU4145_ALG";
			else if (t == CSP.RSA_ALG) return "RSA_ALG";
			else if (t == CSP.OTHER_ALG) return "OTHER_ALG";
			else return "ERROR_ALG";
		}
		public string toString()
		{
			return
					"subjectKeyIdentifier:" + subjectKeyIdentifier +
					"\npkAlgOid:" + pkAlgOid +
					"\npkAlg:" + getAlgType(pkAlg) +
					"\nKeyUsage:" + KeyUsage +
					"\nExtKeyUsage:" + ExtKeyUsage +
					"\nSUBJECT_INFO:\n" + subject +
					"\nisQualified:\n" + (isQualified?"Yes":"No")+
					"\nhasLimitValue:\n" + (hasLimitValue?"Yes":"No")+
					"\n"+(hasLimitValue?("LimitValue:" + amount + " * 10 ^ " + exponent + " " + currencyCode + "\n"):"")+
				BasicConstraints.ToString();
			}
	}
	/// <summary>
	/// Полезные функции для работы с данными из разных структур.
	/// </summary>
	public class Utils
	{

		// Convert from int array
		public static byte[] toByteArray(uint[] src)
		{
			// Little-endian: each word is written low byte first, e.g. {0x04030201} -> 01 02 03
			// 04.
			byte [] dst = new byte [src.Length * 4];
			for ( int i = 0; i < src.Length ; i ++ )
				for ( int j = 0 ; j < 4 ; j ++ )
					dst [ i * 4 + j ] = (byte)(( src [ i ] >> (8 * j) ) & 0xFF );
			return dst;
		}

		// Convert from long array
		public static byte[] toByteArray(ulong[] src)
		{
			byte [] dst = new byte [src.Length * 8];
			for ( int i = 0; i < src.Length ; i ++ )
				for ( int j = 0 ; j < 8 ; j ++ )
					dst [ i * 8 + j ] = (byte)(( src [ i ] >> (8 * j) ) & 0xFF );
			return dst;
		}

		public static uint byteToInt(byte b)
		{
			return ((uint)b)&0xFF;
		}

		// Convert to int array
		public static uint[] toIntArray(byte[] src)
		{
			// Rounds up, e.g. 5 bytes -> 2 words, the last holding a single low byte.
			int _4byte=(src.Length+3)/4; // Округление в сторону увеличения
			uint [] dst = new uint [_4byte];
			for ( int i = 0, s = 0; i < src.Length ; s++ )
			{
				dst [ s ] = 0;
				// Inverse of toByteArray(uint[]); a short tail is zero-padded in the high bytes.
				for ( int j = 0 ; j < 4 && i < src.Length; j++, i++ )
					dst [ s ] += ((uint)src[ i ]) << (8 * j);
			}
			return dst;
		}

		// Copy to array
		public static byte[] getCopy(byte[] src)
		{
			byte[] dst = new byte[src.Length];
			Array.Copy(src, 0, dst, 0, src.Length);
			return dst;
		}
		public static uint[] getCopy(uint[] src)
		{
			uint[] dst = new uint[src.Length];
			Array.Copy(src, 0, dst, 0, src.Length);
			return dst;
		}
		public static byte[] clone(byte[] src)
		{
			byte[] dst = new byte[src.Length];
			Array.Copy(src, 0, dst, 0, src.Length);
			return dst;
		}
		public static uint[] clone(uint[] src)
		{
			uint[] dst = new uint[src.Length];
			Array.Copy(src, 0, dst, 0, src.Length);
			return dst;
		}
		public static ulong[] clone(ulong[] src)
		{
			ulong[] dst = new ulong[src.Length];
			Array.Copy(src, 0, dst, 0, src.Length);
			return dst;
		}

		// Comparison
		public static bool equals(uint[] a1, uint[] a2, uint length)
		{
			// Compares only the first length elements; an array shorter than length gives false,
			// not an exception.
			if (a1.Length < length || a2.Length < length) return false;
			for ( int i = 0; i < length; i++ )
				if ( a1[ i ] != a2[ i ] ) return false;
			return true;
		}
		public static bool equals(uint[] a1, uint[] a2)
		{
			if (!(a1.Length == a2.Length)) return false;
			return equals (a1, a2, (uint)a1.Length);
		}
		public static bool equals(byte[] a1, byte[] a2, uint length)
		{
			if (a1.Length < length || a2.Length < length) return false;
			for ( int i = 0; i < length; i++ )
				if ( a1[ i ] != a2[ i ] ) return false;
			return true;
		}
		public static bool equals(byte[] a1, byte[] a2)
		{
			// Two nulls give false here, whereas the uint[] overload throws on null.
			if (a1==null || a2==null) return false;
			if (!(a1.Length == a2.Length)) return false;
			return equals (a1, a2, (uint)a1.Length);
		}
		public static bool equals(byte[] a1, uint offset1, byte[] a2, int offset2, int length)
		{
			// Out-of-range windows give false; the offsets are meant to be non-negative.
			if (offset1 + length > a1.Length || offset2+length > a2.Length) return false;
			for ( int i = 0; i < length; i++ )
				if ( a1[ i + offset1] != a2[ i + offset2] ) return false;
			return true;
		}

		public static void setByte( uint[] dst, int offsetBytes, byte val )
		{
			// Для платформ little-endian
			dst [ offsetBytes / 4 ] &= ~(((uint) 0xFF) << (( offsetBytes % 4 ) * 8));
			dst [ offsetBytes / 4 ] += (((uint) val) << (( offsetBytes % 4 ) * 8));
		}

		// Memory functions
		public static void setByte( ulong[] dst, int offsetBytes, byte value )
		{
			dst[offsetBytes / 8] &= ~(0xFFUL << ((offsetBytes % 8) * 8));
			dst[offsetBytes / 8] |= (value & 0xFFUL) << ((offsetBytes % 8) * 8);
		}

		public static byte getByte( uint[] src, int offsetBytes )
		{
			// Для платформ little-endian
			return (byte) (src [ offsetBytes / 4 ] >> (( offsetBytes % 4 ) * 8));
		}

		public static byte[] load(string hexS)
		{
			// Преобразование строки, состоящей из пар 16-ричных цифр
			// в последовательность байт
			string  hex = "0123456789ABCDEF";
			// Digits are read from the right, so an odd count gives a single low nibble in the
			// last byte, e.g. "ABC" -> {0xBC, 0x0A}.
			string t = hexS.ToUpper().Trim();
			byte [] tmp = new byte [t.Length];
			int val = 0;
			int n = 0;
			int s = 0;

			// Bytes come out in reverse order of the string: "0102" -> {0x02, 0x01}.
			for ( int l = t.Length; l > 0; l-- )
			{
				string digit = t.Substring ( l - 1, 1 );
				// Spaces inside the string are not skipped; any non-hex character throws error 5.
				if ( digit.Equals ( "" ) ) continue;
				int code = hex.IndexOf ( digit );
				if ( code < 0 )
					throw new CryptoLibException ( "Hex decode error", 5);
				if ( ( n & 0x1 ) != 0 )
					tmp [ s++ ] = (byte)(val + ( code << 4 ));
				else
					val = code;
				n++;
			}
			if ( ( n & 0x1 ) != 0 )
				tmp [ s++ ] = (byte) ( val );

			// tmp is sized for the worst case; the result is trimmed to the s bytes written.
			byte [] res = new byte [s];
			for ( uint r = 0; r < s; r++ )
				res[ r ] = tmp[ r ];
			return res;
		}
		public static void arrayset(byte[] src, int offset, int length, byte fill)
		{
			for ( int s = 0; s < length; s++) src[ s+offset ] = fill;
		}
		public static void arrayset(uint[] src, int offset, int length, uint fill)
		{
			for ( int s = 0; s < length; s++) src[ s+offset ] = fill;
		}
		public static void arrayset(ulong[] src, int offset, int length, ulong fill)
		{
			for ( int s = 0; s < length; s++) src[ s+offset ] = fill;
		}
		public static void bytearraycopy(byte[] src, int srcOffset, uint[] dst, int dstByteOffset, int byteCount)
		{
			for ( int i = 0; i < byteCount; i++ ) setByte( dst, dstByteOffset + i, src[ srcOffset + i ] );
		}
		public static void bytearrayset(uint[] src, int srcByteOffset, byte val, int byteCount)
		{
			for ( int i = 0; i < byteCount; i++ ) setByte( src, srcByteOffset + i, val );
		}
		public static void bytearraycopy(byte[] src, int srcOffset, ulong[] dst, int dstByteOffset, int byteCount)
		{
			for ( int i = 0; i < byteCount; i++ ) setByte( dst, dstByteOffset + i, src[ srcOffset + i ] );
		}
		public static void bytearrayset(ulong[] src, int srcByteOffset, byte val, int byteCount)
		{
			for ( int i = 0; i < byteCount; i++ ) setByte( src, srcByteOffset + i, val );
		}
		public static void arrayxor(byte[] inout, int inoutOffset, byte[] add, int addOffset, int length)
		{
			for (int i=0;i<length;i++) inout[i+inoutOffset]^=add[i+addOffset];
		}
		/// <summary>
		/// Big-endian increment: the carry moves toward index 0; all 0xFF bytes wrap to all zero
		/// without an error.
		/// </summary>
		public static void incrCounter(byte[] reg)
		{
			for(int i = reg.Length - 1; i >= 0; i--)
			{
				uint val = byteToInt(reg[i])+1;
				reg[i] = (byte)val;
				if (val < 256)	return;
			}
		}

		// Circular rotation
		public static uint rotlFixed(uint x, int y)
		{ return ((x << y) | (x >> (32 - y))); }
		public static uint rotrFixed(uint x, int y)
		{ return ((x >> y) | (x << (32 - y))); }
		public static ulong rotrFixed(ulong x, int y)
		{ return (x>>y)|(x<<(64-y)); }
		/// <summary>
		/// The byte operands are promoted to int, so x &lt;&lt; y keeps high bits that the cast
		/// then drops; y should be 1..7.
		/// </summary>
		public static byte rotlFixed(byte x, int y)
		{ return (byte)((x << y)|(x >> (8 - y))); }
		public static byte rotrFixed(byte x, int y)
		{ return (byte)((x >> y) | (x << (8 - y))); }

		// Byte reversing
		public static uint byteReverse(uint value)
		{
			// Swaps the bytes within each 16-bit half, then a rotation by 16 swaps the halves:
			// 0x11223344 -> 0x44332211.
			value = ((value & 0xFF00FF00) >> 8) | ((value & 0x00FF00FF) << 8);
			return rotlFixed(value, 16);
		}
		public static void byteReverse(uint[] outp, uint[] inp, int byteCount)
		{
			// Rounds byteCount up to whole words; both arrays must hold at least that many.
			uint nl = (uint)((byteCount + 4 - 1)/4);
			for (uint i = 0; i < nl; i++) outp[i] = byteReverse(inp[i]);
		}
		public static ulong byteReverse(ulong value)
		{
			// Reverses each 32-bit half and swaps them, giving a full 8-byte reversal.
			return ( ((ulong)byteReverse((uint) value) << 32) | byteReverse((uint) (value >> 32)));
		}
		public static void byteReverse(ulong[] outp, ulong[] inp, int byteCount)
		{
			int nl = (byteCount + 7) / 8;
			for (int i = 0; i < nl; i++) outp[i] = byteReverse(inp[i]);
		}

		public static byte[] compress(uint[] src)
		{
			byte[] ret = new byte[src.Length];
			// Keeps only the low byte of each word, one byte per element, not four.
			for (int i = 0;i<ret.Length;i++) ret[i] = (byte)src[i];
			return ret;
		}
		public static byte[] subarray(byte[] a, int from, int len)
		{
			byte[] ret = new byte[len];
			for (int i=0;i<len;i++) ret[i] = a[from+i];
			return ret;
		}

		public static bool stringEmpty(string s)
		{
			return (s==null || s.Length == 0);
		}

	}
}
