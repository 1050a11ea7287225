/*
 * Builds, extends, inspects and verifies CAdES signatures kept as a CMS SignedData structure,
 * which this class holds as its ObjectToken object. An instance gets that structure either by
 * decoding a blob through setBytes or by signing new content or a precomputed hash, with a local
 * key or through a RemoteContext. Later calls such as addSignature, setCompleteInfo,
 * addSignatureTS, addContent and removeContent change that same CMSSignedData in place, and
 * getBytes encodes its current state. Most instance methods first check that the held object is a
 * CMSSignedData and throw CryptoLibException if it is not. getInfo and getInfos flatten a signer's
 * attributes into UACADESInfo, and verifyExternalWithHashes returns one bit-flag result per signer
 * built from the vr* constants.
 */
using System;
using System.Collections.Generic;

using CSPLibNET.quicklib2.asn.remote;
using Org.BouncyCastle.Utilities;

namespace CSPLibNET2
{
	/// <summary>
	/// The one CMSSignedData held as this token's object is the only state. Constructors fill it,
	/// mutators edit it, and getBytes encodes whatever it holds at that moment.
	/// </summary>
	public class CADES : ObjectToken, Interface.ByteStorage
	{
		/// <summary>
		/// Идентификатор политики подписи по умолчанию.
		/// Точно такой же идентификатор используется в библиотеке CAPILite
		/// </summary>
		public const string defaultSignaturePolicyId = "1.2.804.2.1.1.1.2.77";
		/// <summary>
		/// Подпись содержимого сертификата (отсернацинерованного содержимого CADES) <br>действительна</br>
		/// </summary>
		public const int vrContentSignatureOk = 1;
		/// <summary>
		/// Подпись содержимого сертификата (отсернацинерованного содержимого CADES) <br>проверена с ошибкой</br>
		/// </summary>
		public const int vrContentSignatureUnknown = 2;
		/// <summary>
		/// Подпись содержимого CADES <br>недействительна</br>
		/// </summary>
		public const int vrContentSignatureFail = 4;
		/// <summary>
		/// Подпись содержимого CADES <br>не проверена</br> (ошибка формата подписи)
		/// </summary>
		public const int vrContentSignatureError = 8;
		
		/// <summary>
		/// Подпись штампа времени под содержимым CADES <br>действительна</br>
		/// </summary>
		public const int vrContentTSOk = 16;
		/// <summary>
		/// Подпись штампа времени под содержимым CADES <br>проверена с ошибкой</br>
		/// </summary>
		public const int vrContentTSUnknown = 32;
		/// <summary>
		/// Подпись штампа времени под содержимым CADES <br>недействительна</br>
		/// </summary>
		public const int vrContentTSFail = 64;
		public const int vrContentTSError = 128;
		/// <summary>
		/// Подпись штампа времени под подписью CADES <br>действительна</br>
		/// </summary>
		public const int vrSignatureTSOk = 256;
		/// <summary>
		/// Подпись штампа времени под подписью CADES <br>проверена с ошибкой</br>
		/// </summary>
		public const int vrSignatureTSUnknown = 512;
		/// <summary>
		/// Подпись штампа времени под подписью CADES <br>недействительна</br>
		/// </summary>
		public const int vrSignatureTSFail = 1024;
		public const int vrSignatureTSError = 2048;


		/// <summary>
		/// Извлечь один элемент из вложенной структуры.
		/// Элемент определяется его индексом.
		/// Если индекс за пределами допустимого диапазона - исключение
		/// </summary>
		/// <param name="encoded"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		static byte[] getSequenceItem(byte[] encoded, int index)
		{
			// Decodes the input as a SEQUENCE whose elements are kept as raw encoded tokens, so
			// any element type can be returned without being interpreted.
			Sequence s = new Sequence();
			s.of(new EncodedToken());
			s.DecodeByteArray(encoded);
			// Both bounds are checked, so a negative index or one equal to the count fails with
			// code 2006 rather than reaching at().
			if (index < 0 || index >= s.count())
				throw new CryptoLibException(2006, "ASN.1 sequence item not found");
			// Returns the full encoding of the chosen element, including its own tag and length,
			// ready to be decoded as the proper type.
			return s.at(index).getEncoded();
		}
		/// <summary>
		/// Извлечь TimeStampToken из ответа сервера
		/// </summary>
		/// <param name="encodedResponse"></param>
		/// <returns></returns>
		static byte[] getTimeStampToken(byte[] encodedResponse)
		{
			// An RFC 3161 TimeStampResp is a SEQUENCE of a status and then the timeStampToken, so
			// element 1 is the token that is stored in timestamp attributes.
			return getSequenceItem(encodedResponse, 1);
		}

		/// <summary>
		/// Извлекает BasicOCSPResponse из ответа OCSP-сервера
		/// </summary>
		/// <param name="encodedResponse"></param>
		/// <returns></returns>
		static byte[] getBasicOCSPResponse(byte[] encodedResponse)
		{
			// An OCSPResponse is a SEQUENCE of responseStatus and an explicitly tagged
			// ResponseBytes. Element 1 is that tagged wrapper, and decoding it as AnyToken leaves
			// the inner ResponseBytes encoding in value.
			AnyToken v = new AnyToken();
			v.DecodeByteArray(getSequenceItem(encodedResponse, 1));
			// ResponseBytes is a SEQUENCE of responseType and an OCTET STRING, so element 1 is the
			// OCTET STRING that wraps the BasicOCSPResponse.
			byte[] rv = getSequenceItem(v.value, 1);
			OctetString os = new OctetString();
			// Unwrapping the OCTET STRING yields the DER of the BasicOCSPResponse itself.
			// setCompleteInfo stores that form in RevocationValues.
			os.DecodeByteArray(rv);
			return os.value;
		}


		/// <summary>
		/// Конструктор необходим для унаследованных типов
		/// </summary>
		protected CADES()
		{
		}
		/// <summary>
		/// Декодирует CADES из блоба
		/// </summary>
		/// <param name="signeddata">блоб с подписанными данными</param>
		/// <exception cref="CSPLibNET2.CryptoLibException"></exception>
		public CADES(byte[] signeddata)
			: this()
		{
			// setBytes both decodes the blob and rejects anything that is not SignedData, so an
			// object built here passes the CMSSignedData checks in the other methods.
			setBytes(signeddata);
		}
		/// <summary>
		/// Создает CADES из данных и сертификата.
		/// Данные (data) хранятся как signedData
		/// </summary>
		/// <param name="data">байты сообщения</param>
		/// <param name="cert">ASN подписывающего сертификата</param>
		/// <param name="privateKey">ключ подписывающего сертификата (задекодированный из ASN)</param>
		/// <param name="password">пароль на ключ подписывающего сертификата</param>
		/// <param name="fieldsToWrite">параметры подписи</param>
		/// <param name="storeContent"></param>
		/// <exception cref="CSPLibNET2.CryptoLibException"></exception>
		public CADES(byte[] data, byte[] cert,
			byte[] privateKey, byte[] password, UACADESInfo fieldsToWrite, bool storeContent = true)
			: this()
		{
			// Local-key signing. All of the work, including decoding the key storage and the
			// certificate, is done in create.
			create(data, cert, privateKey, password, fieldsToWrite, storeContent);
		}
		/// <summary>
		/// Создает CADES из данных и сертификата.
		/// Данные (data) хранятся как signedData
		/// </summary>
		/// <param name="data">байты сообщения</param>
		/// <param name="remoteContext">Удаленный подписывающий агент</param>
		/// <exception cref="CSPLibNET2.CryptoLibException"></exception>
		public CADES(byte[] data, RemoteContext remoteContext, UACADESInfo fieldsToWrite)
			: this()
		{
			// The request id returned by createRemote is dropped here. Callers that need it must
			// call createRemote themselves on an object from the protected constructor or a
			// subclass.
			createRemote(data, remoteContext, fieldsToWrite);
		}
		/// <summary>
		/// Создает CADES из данных и сертификата.
		/// Данные (data) хранятся как signedData
		/// </summary>
		/// <param name="hash">подписываемый хэш значение, д.б. предварительно вычислен от содержимого</param>
		/// <param name="cert">ASN подписывающего сертификата</param>
		/// <param name="privateKey">ключ подписывающего сертификата (задекодированный из ASN)</param>
		/// <param name="password">пароль на ключ подписывающего сертификата</param>
		/// <param name="fieldsToWrite">параметры подписи</param>
		/// <exception cref="CSPLibNET2.CryptoLibException"></exception>
		public CADES(OctetString hash, byte[] cert,
			byte[] privateKey, byte[] password, UACADESInfo fieldsToWrite)
			: this()
		{
			// Only the raw bytes of the OCTET STRING are passed on. createHash signs them as an
			// already computed hash and stores no content.
			createHash(hash.getValue(), cert, privateKey, password, fieldsToWrite);
		}
		/// <summary>
		/// Кодирует себя в последовательность байт
		/// </summary>
		/// <returns>последовательность байт, полностью описывающую данный объект</returns>
		/// <exception cref="CSPLibNET2.CryptoLibException"></exception>
		public virtual byte[] getBytes()
		{
			// Encodes the CMSSignedData in its current state, so changes made after construction
			// are included.
			return getEncoded();
		}

		/// <summary>
		/// Заполняет данный объект на основе поля v
		/// </summary>
		/// <param name="v">последовательность байт, из которой восстанавливается объект</param>
		/// <exception cref="CSPLibNET2.CryptoLibException">исключение в случае ошибочных данных</exception>
		public virtual void setBytes(byte[] v)
		{
			try
			{
				// Decoding replaces whatever object this token held before.
				DecodeByteArray(v);
			}
			catch (EDecode e)
			{
				// Decoder errors are turned into CryptoLibException code 2006 with the decoder
				// message appended.
				throw new CryptoLibException(2006, "Can't Decode CADES: " + e);
			}
			// A blob that decodes but holds some other content type is rejected as well. From here
			// on, every CMSSignedData check in this class succeeds for objects built from bytes.
			if (!(getObjectOrNull() is CMSSignedData))
				throw new CryptoLibException(2006, "Can't Decode CADES: expected CMSSignedData object");
		}

		/// <summary>
		/// Количество сигнантов содержимого
		/// </summary>
		/// <returns>количество сигнантов</returns>
		public virtual int getSignerCount()
		{
			// Returns 0 for an object that is uninitialized or not SignedData instead of throwing,
			// unlike most other members.
			if (hasObject() && getObject() is CMSSignedData)
			{
				CMSSignedData cSignedData = (CMSSignedData) getObject();
				return cSignedData.signerInfos.count() ;
			}
			return 0;
		}

		/// <summary>
		/// Список сертификатов, включенных в КЭП.
		/// </summary>
		/// <returns>массив BASE64-представлений сертификатов</returns>
		public virtual string[] getCertificates()
		{
			if (hasObject() && getObject() is CMSSignedData)
			{
				CMSSignedData cadesInfo =
					(CMSSignedData) getObject();
				// An empty certificate set gives null rather than an empty array. Callers must
				// check for null in both the uninitialized case and this one.
				int count = cadesInfo.certificates.count();
				if (count == 0)
					return null;
				string[] rv = new string[count];
				int found = 0;
				for (int i = 0; i < count; i++ )
				{
					// Entries of other certificate choices are skipped. Only real Certificate
					// entries are Base64-encoded.
					if (cadesInfo.certificates.at(i) is Certificate)
					{
						Certificate cert = (Certificate) cadesInfo.certificates.at(i);
                        rv[found] = B64.atos(cert.getEncoded());
						found++;
					}
				}
				// The array is shrunk to the number of certificates actually found. For example, 3
				// entries of which 1 is not a Certificate give a 2-element array.
				if (found < count)
					Array.Resize(ref rv, found);
				return rv;
			}
			return null;
		}
		/// <summary>
		/// Получить информацию о данной подписи
		/// </summary>
		/// <param name="signerIndex">индекс сигнанта (подписавшего)</param>
		/// <returns>заполненная структура</returns>
		/// <exception cref="CSPLibNET2.CryptoLibException"></exception>
		public virtual UACADESInfo getInfo(int signerIndex)
		{
			UACADESInfo info = new UACADESInfo();
			if (hasObject() && getObject() is CMSSignedData)
			{
				CMSSignedData cadesInfo =
					(CMSSignedData) getObject();
				// An index at or beyond the number of signers fails with code 2005 before anything
				// is read.
				if (signerIndex >= cadesInfo.signerInfos.count())
				{
					throw new CryptoLibException(2005, "CADES.getInfo wrong signerIndex");
				}
				// Content is copied only when it is embedded as CMSContent. Detached signatures
				// leave info.content unset.
				if (cadesInfo.contentInfo.hasObject() && cadesInfo.contentInfo.getObject() is CMSContent)
				{
					CMSContent cntnt = ((CMSContent) cadesInfo.contentInfo.getObject());
					info.content = cntnt.getBytes();
				}

				SignerInfo siginfo =
					(SignerInfo) cadesInfo.signerInfos.at(signerIndex);
				Certificate signedByCertificate = null;
				// The signer's certificate is found by matching its SignerIdentifier against each
				// certificate with CMSContent.Same. The first match wins, and when nothing matches
				// signerCert stays unset.
				for (int i = 0; i < cadesInfo.certificates.count(); i++)
				{
					if (cadesInfo.certificates.at(i) is Certificate)
					{
						Certificate cert =
							(Certificate) cadesInfo.certificates.at(i);
						if (CMSContent.Same(siginfo.sid, cert))
						{
							signedByCertificate = cert;
							break;
						}
					}
				}
				if (signedByCertificate != null)
					info.signerCert = signedByCertificate.getEncoded();
				// signerKeyId is filled only when the identifier uses the key-identifier
				// alternative. It is written as a hex string.
				if (siginfo.sid.isSelected(siginfo.sid.id))
				{
					info.signerKeyId = Codec.toHexString(siginfo.sid.id.value);
				}

				// Attributes are looked up by OID, and a null result leaves the matching info
				// field unset. Every signed attribute read here is treated as optional.
				SigningTime signTime =
					(SigningTime) siginfo.signedAttrs.get(SigningTime.getoid());
				if (signTime != null)
					info.signingTime = signTime.getTime();

				SignaturePolicyIdentifier policy =
					(SignaturePolicyIdentifier)
					siginfo.signedAttrs.get(SignaturePolicyIdentifier.getoid());
				if (policy != null)
				{
					// The policy qualifiers are looked up by their own OIDs inside the policy
					// attribute, so either one may be missing.
					info.sigPolicy = policy.sigPolicyId.value;
					SPUserNotice policyNotice =
						(SPUserNotice)
						policy.sigPolicyQualifiers.get(SPUserNotice.getoid());
					if (policyNotice != null)
					{
						info.spUserNotice = policyNotice.explicitText.value;
					}
					SPuri policyUri =
						(SPuri)
						policy.sigPolicyQualifiers.get(SPuri.getoid());
					if (policyUri != null)
					{
						info.spURI = policyUri.value;
					}
				}

				// The content timestamp sits among the signed attributes. It is returned as the
				// encoding of the timestamp response that getTSresponse rebuilds from the stored
				// token.
				TimeStamp tstm = (TimeStamp)
					siginfo.signedAttrs.get(TimeStamp.ContentTSOid);
				if (tstm != null)
				{
					info.contentTS = tstm.getTSresponse().getEncoded();
				}
				SigningCertificateV2 scV2 =
					(SigningCertificateV2)
					siginfo.signedAttrs.get(SigningCertificateV2.getoid());
				if (scV2 != null)
				{
					// Only the first ESSCertIDv2 is read. Further entries in SigningCertificateV2
					// do not appear in the result.
					ESSCertIDv2 sc = scV2.getCertId(0);
					info.signerCertHash = sc.certHash.value;
					info.signerSerialNumber = Codec.toHexString(sc.serialNumber.value);
				}

				// The signature timestamp, which addSignatureTS writes, sits among the unsigned
				// attributes because it covers the signature value itself.
				tstm = (TimeStamp)
					siginfo.unsignedAttrs.get(TimeStamp.SignatureTSOid);
				if (tstm != null)
				{
					info.signatureTS = tstm.getTSresponse().getEncoded();
				}
				info.signature = siginfo.signature.value;

				// refCount counts only non-null certificates, so the number in the error message
				// is 1-based among the certificates present.
				int refCount = 0;
				List<byte[]> newcert = new List<byte[]>();

				CertificateValues cvalues =
					(CertificateValues)
					siginfo.unsignedAttrs.get(CertificateValues.getoid());
				if (cvalues != null)
				{
					// Slot 0 is a null placeholder for the signer, so certificate values start at
					// index 1. For example, two stored certificates give [null, c1, c2]. Without
					// CertificateValues the array is empty.
					newcert.Add(null);
					for (int i = 0; i < cvalues.s1.count(); i++)
					{
						Certificate cert = (Certificate) cvalues.s1.at(i);
						if (cert != null)
						{
							refCount++;
							try
							{
								newcert.Add(cert.EncodeByteArray());
							}
							catch (EEncode)
							{
								throw new CryptoLibException("wrong certificate #" + refCount);
							}
						}
					}
				}
				info.certs = newcert.ToArray();

				List<UACADESrefs> newrefs = new List<UACADESrefs>();
				CompleteCertificateRefs refs =
					(CompleteCertificateRefs)
					siginfo.unsignedAttrs.get(CompleteCertificateRefs.getoid());
				// chain_refs slot 0 is always an empty entry for the signer itself, even when
				// CompleteCertificateRefs is absent. The i-th reference then lands at slot i + 1.
				newrefs.Add(new UACADESrefs());
				if (refs != null)
				{
					for (int i = 0; i < refs.s1.count(); i++)
					{
						OtherCertID cid = (OtherCertID) refs.s1.at(i);
						if (refs != null)
						{
							UACADESrefs newref = new UACADESrefs();
							try
							{
								newref.certRef = cid.EncodeByteArray();
							}
							catch (EEncode)
							{
								throw new CryptoLibException("wrong UACADESrefs #" + i);
							}
							// certStored links reference i to info.certs[i + 1] only when that
							// slot exists. With certs [null, c1, c2] and three references, the
							// first two get 1 and 2 and the third keeps its default value.
							if (info.certs.Length > i + 1)
								newref.certStored = i + 1;
							newrefs.Add(newref);
						}
					}
				}
				info.chain_refs = newrefs.ToArray();

				RevocationValues revoc =
					(RevocationValues)
					siginfo.unsignedAttrs.get(RevocationValues.getoid());
				// CRLs and OCSP responses are flattened into two arrays in stored order. Null
				// entries are skipped.
				List<byte[]> newcrls = new List<byte[]>();
				List<byte[]> newspvs = new List<byte[]>();
				if (revoc != null)
				{
					for (int i = 0; i < revoc.crlVals.count(); i++)
					{
						CertificateList clist = (CertificateList) revoc.crlVals.at(i);
						if (clist != null)
						{
							try
							{
								newcrls.Add(clist.EncodeByteArray());
							}
							catch (EEncode)
							{
								throw new CryptoLibException("wrong CRL Value #" + i );
							}
						}
					}
					for (int i = 0; i < revoc.ocspVals.count(); i++)
					{
						BasicOCSPResponseCache bOCSP = 
							(BasicOCSPResponseCache) revoc.ocspVals.at(i);
						if (bOCSP != null)
						{
							try
							{
								// Stored OCSP values are kept as BasicOCSPResponseCache and
								// expanded back into a full OCSPResponse encoding, so info.ocsps
								// holds complete responses.
								newspvs.Add(bOCSP.getEncodedOCSPResponse());
							}
							catch (EEncode)
							{
								throw new CryptoLibException("wrong OCSPResponse #" + i);
							}
							catch (EDecode)
							{
								throw new CryptoLibException("wrong OCSPResponse #" + i);
							}
						}
					}
				}
				info.crls = newcrls.ToArray();
				info.ocsps = newspvs.ToArray();

				CompleteRevocationRefs revRefs =
					(CompleteRevocationRefs)
					siginfo.unsignedAttrs.get(CompleteRevocationRefs.getoid());
				if (revRefs != null)
				{
					// The i-th CrlOcspRef fills chain_refs[i], and the loop stops at the shorter
					// of the two lists. Extra revocation references beyond the chain slots are
					// ignored.
					for (int i = 0; i < revRefs.s1.count() && i < info.chain_refs.Length; i++)
					{
						List<byte[]> newcrlRef = new List<byte[]>();
						List<int> newcrlStored = new List<int>();
						List<byte[]> newospRef = new List<byte[]>();
						List<int> newospStored = new List<int>();
						CrlOcspRef crlosp =
							(CrlOcspRef) revRefs.s1.at(i);
						if (crlosp != null)
						{
							for (int j = 0; j < crlosp.crls.count(); j++)
							{
								CrlValidatedID crlID =
									(CrlValidatedID) crlosp.crls.at(j);
								if (crlID != null)
								{
									try
									{
										newcrlRef.Add(crlID.EncodeByteArray());
									}
									catch (EEncode)
									{
										throw new CryptoLibException("wrong CrlValidatedID #" + j);
									}
									// found is the 1-based position in crlVals of the stored CRL
									// that this reference identifies, or 0 if no stored CRL
									// matches. For example, a match with the third CRL stores 3.
									int found = 0;
									if (revoc != null)
									{
										for (int k = 0; k < revoc.crlVals.count(); k++)
										{
											CertificateList chCrl = (CertificateList) revoc.crlVals.at(k);
											if (chCrl != null)
											{
												try
												{
													if (crlID.isCrlID(chCrl))
													{
														found = (k + 1);
														break;
													}
												}
												catch (EEncode)
												{
													throw new CryptoLibException("wrong CertificateList #" + k);
												}
											}
										}
									}
									newcrlStored.Add(found);
								}
							}
							for (int j = 0; j < crlosp.ocspResponses.count(); j++)
							{
								OcspResponsesID osID =
									(OcspResponsesID) crlosp.ocspResponses.at(j);
								if (osID != null)
								{
									try
									{
										newospRef.Add(osID.EncodeByteArray());
									}
									catch (EEncode)
									{
										throw new CryptoLibException("wrong OcspResponsesID #" + j);
									}
									int found = 0;
									if (revoc != null)
									{
										for (int k = 0; k < revoc.ocspVals.count(); k++)
										{
											BasicOCSPResponseCache osPV =
												(BasicOCSPResponseCache) revoc.ocspVals.at(k);
											if (osPV != null)
											{
												// Each stored response is decoded again for every
												// reference, and its BasicOCSPResponse is compared
												// with the reference through isOcspID.
												OCSPResponse bosp =
													new OCSPResponse();
												try
												{
													bosp.DecodeByteArray(osPV.getEncodedOCSPResponse());
													BasicOCSPResponse bchOsp = bosp.getBasicOCSPResponse();
													if (bchOsp != null && osID.isOcspID(bchOsp))
													{
														found = k + 1;
														break;
													}
												}
												catch (EEncode)
												{
													throw new CryptoLibException("wrong OCSPResponse #" + k);
												}
												catch (EDecode)
												{
													throw new CryptoLibException("wrong OCSPResponse #" + k);
												}
											}
										}
									}
									// The same 1-based convention as for CRLs applies: 0 means the
									// referenced OCSP response is not stored in RevocationValues.
									newospStored.Add(found);
								}
							}
						}
						// These arrays are assigned even when the CrlOcspRef entry is null, so
						// that slot gets empty arrays rather than null.
						info.chain_refs[i].crlRefs = newcrlRef.ToArray();
						info.chain_refs[i].crlStored = newcrlStored.ToArray();
						info.chain_refs[i].ocspRefs = newospRef.ToArray();
						info.chain_refs[i].ocspStored = newospStored.ToArray();
					}
				}
			}
			else
				throw new CryptoLibException("CADES.AddSignature not initialized");
			return info;
		}

		/// <summary>
		/// Получить информацию о данной подписи
		/// </summary>
		/// <returns>заполненная структура</returns>
		/// <exception cref="CSPLibNET2.CryptoLibException"></exception>
		public virtual UACADESInfo[] getInfos()
		{
			
			// Builds one UACADESInfo per signer with the same extraction steps as getInfo. A
			// change to one method must be made in the other, or the two results will differ.
			if (hasObject() && getObject() is CMSSignedData)
			{
				CMSSignedData cadesInfo =
						(CMSSignedData)getObject();
				int count = cadesInfo.signerInfos.count();
				// With no signers the result is null, not an empty array, while an uninitialized
				// object throws.
				if (count == 0)
					return null;
				UACADESInfo[] infos = new UACADESInfo[count];
				for (int ind = 0; ind < count; ind++)
				{
					UACADESInfo info =new UACADESInfo();
					// The embedded content is copied again into every signer's info, so each entry
					// stands alone.
					if (cadesInfo.contentInfo.hasObject() && cadesInfo.contentInfo.getObject() is CMSContent)
					{
						CMSContent cntnt = ((CMSContent)cadesInfo.contentInfo.getObject());
						info.content = cntnt.getBytes();
					}

					SignerInfo siginfo =
						(SignerInfo)cadesInfo.signerInfos.at(ind);
					Certificate signedByCertificate = null;
					for (int i = 0; i < cadesInfo.certificates.count(); i++)
					{
						if (cadesInfo.certificates.at(i) is Certificate)
						{
							Certificate cert =
								(Certificate)cadesInfo.certificates.at(i);
							// Each signer's certificate is searched for separately. Two signers
							// that share a certificate both get its encoding.
							if (CMSContent.Same(siginfo.sid, cert))
							{
								signedByCertificate = cert;
								break;
							}
						}
					}
					if (signedByCertificate != null)
						info.signerCert = signedByCertificate.getEncoded();
					if (siginfo.sid.isSelected(siginfo.sid.id))
					{
						info.signerKeyId = Codec.toHexString(siginfo.sid.id.value);
					}

					SigningTime signTime =
						(SigningTime)siginfo.signedAttrs.get(SigningTime.getoid());
					if (signTime != null)
						info.signingTime = signTime.getTime();

					SignaturePolicyIdentifier policy =
						(SignaturePolicyIdentifier)
						siginfo.signedAttrs.get(SignaturePolicyIdentifier.getoid());
					if (policy != null)
					{
						info.sigPolicy = policy.sigPolicyId.value;
						SPUserNotice policyNotice =
							(SPUserNotice)
							policy.sigPolicyQualifiers.get(SPUserNotice.getoid());
						if (policyNotice != null)
						{
							info.spUserNotice = policyNotice.explicitText.value;
						}
						SPuri policyUri =
							(SPuri)
							policy.sigPolicyQualifiers.get(SPuri.getoid());
						if (policyUri != null)
						{
							info.spURI = policyUri.value;
						}
					}

					// The content timestamp, the signing certificate hash and the signature
					// timestamp are read exactly as in getInfo.
					TimeStamp tstm = (TimeStamp)
						siginfo.signedAttrs.get(TimeStamp.ContentTSOid);
					if (tstm != null)
					{
						info.contentTS = tstm.getTSresponse().getEncoded();
					}
					SigningCertificateV2 scV2 =
						(SigningCertificateV2)
						siginfo.signedAttrs.get(SigningCertificateV2.getoid());
					if (scV2 != null)
					{
						ESSCertIDv2 sc = scV2.getCertId(0);
						info.signerCertHash = sc.certHash.value;
						info.signerSerialNumber = Codec.toHexString(sc.serialNumber.value);
					}

					tstm = (TimeStamp)
						siginfo.unsignedAttrs.get(TimeStamp.SignatureTSOid);
					if (tstm != null)
					{
						info.signatureTS = tstm.getTSresponse().getEncoded();
					}
					info.signature = siginfo.signature.value;

					int refCount = 0;
					List<byte[]> newcert = new List<byte[]>();

					CertificateValues cvalues =
						(CertificateValues)
						siginfo.unsignedAttrs.get(CertificateValues.getoid());
					if (cvalues != null)
					{
						// Same layout as getInfo: slot 0 is null and stored certificates start at
						// index 1 whenever CertificateValues exists.
						newcert.Add(null);
						for (int i = 0; i < cvalues.s1.count(); i++)
						{
							Certificate cert = (Certificate)cvalues.s1.at(i);
							if (cert != null)
							{
								refCount++;
								try
								{
									newcert.Add(cert.EncodeByteArray());
								}
								catch (EEncode)
								{
									throw new CryptoLibException("wrong certificate #" + refCount);
								}
							}
						}
					}
					info.certs = newcert.ToArray();

					List<UACADESrefs> newrefs = new List<UACADESrefs>();
					CompleteCertificateRefs refs =
						(CompleteCertificateRefs)
						siginfo.unsignedAttrs.get(CompleteCertificateRefs.getoid());
					// The empty signer entry at slot 0 keeps chain_refs aligned with certs, as in
					// getInfo.
					newrefs.Add(new UACADESrefs());
					if (refs != null)
					{
						for (int i = 0; i < refs.s1.count(); i++)
						{
							OtherCertID cid = (OtherCertID)refs.s1.at(i);
							if (refs != null)
							{
								UACADESrefs newref = new UACADESrefs();
								try
								{
									newref.certRef = cid.EncodeByteArray();
								}
								catch (EEncode)
								{
									throw new CryptoLibException("wrong UACADESrefs #" + i);
								}
								if (info.certs.Length > i + 1)
									newref.certStored = i + 1;
								newrefs.Add(newref);
							}
						}
					}
					info.chain_refs = newrefs.ToArray();

					RevocationValues revoc =
						(RevocationValues)
						siginfo.unsignedAttrs.get(RevocationValues.getoid());
					List<byte[]> newcrls = new List<byte[]>();
					List<byte[]> newspvs = new List<byte[]>();
					if (revoc != null)
					{
						for (int i = 0; i < revoc.crlVals.count(); i++)
						{
							CertificateList clist = (CertificateList)revoc.crlVals.at(i);
							if (clist != null)
							{
								try
								{
									newcrls.Add(clist.EncodeByteArray());
								}
								catch (EEncode)
								{
									throw new CryptoLibException("wrong CRL Value #" + i);
								}
							}
						}
						for (int i = 0; i < revoc.ocspVals.count(); i++)
						{
							BasicOCSPResponseCache bOCSP =
								(BasicOCSPResponseCache)revoc.ocspVals.at(i);
							if (bOCSP != null)
							{
								try
								{
									newspvs.Add(bOCSP.getEncodedOCSPResponse());
								}
								catch (EEncode)
								{
									throw new CryptoLibException("wrong OCSPResponse #" + i);
								}
								catch (EDecode)
								{
									throw new CryptoLibException("wrong OCSPResponse #" + i);
								}
							}
						}
					}
					info.crls = newcrls.ToArray();
					info.ocsps = newspvs.ToArray();

					CompleteRevocationRefs revRefs =
						(CompleteRevocationRefs)
						siginfo.unsignedAttrs.get(CompleteRevocationRefs.getoid());
					if (revRefs != null)
					{
						// Revocation references fill the existing chain slots in order. Slot 0
						// gets the signer's own CRL and OCSP references.
						for (int i = 0; i < revRefs.s1.count() && i < info.chain_refs.Length; i++)
						{
							List<byte[]> newcrlRef = new List<byte[]>();
							List<int> newcrlStored = new List<int>();
							List<byte[]> newospRef = new List<byte[]>();
							List<int> newospStored = new List<int>();
							CrlOcspRef crlosp =
								(CrlOcspRef)revRefs.s1.at(i);
							if (crlosp != null)
							{
								for (int j = 0; j < crlosp.crls.count(); j++)
								{
									CrlValidatedID crlID =
										(CrlValidatedID)crlosp.crls.at(j);
									if (crlID != null)
									{
										try
										{
											newcrlRef.Add(crlID.EncodeByteArray());
										}
										catch (EEncode)
										{
											throw new CryptoLibException("wrong CrlValidatedID #" + j);
										}
										int found = 0;
										if (revoc != null)
										{
											for (int k = 0; k < revoc.crlVals.count(); k++)
											{
												CertificateList chCrl = (CertificateList)revoc.crlVals.at(k);
												if (chCrl != null)
												{
													try
													{
														if (crlID.isCrlID(chCrl))
														{
															found = (k + 1);
															break;
														}
													}
													catch (EEncode)
													{
														throw new CryptoLibException("wrong CertificateList #" + k);
													}
												}
											}
										}
										newcrlStored.Add(found);
									}
								}
								for (int j = 0; j < crlosp.ocspResponses.count(); j++)
								{
									OcspResponsesID osID =
										(OcspResponsesID)crlosp.ocspResponses.at(j);
									if (osID != null)
									{
										try
										{
											newospRef.Add(osID.EncodeByteArray());
										}
										catch (EEncode)
										{
											throw new CryptoLibException("wrong OcspResponsesID #" + j);
										}
										int found = 0;
										if (revoc != null)
										{
											for (int k = 0; k < revoc.ocspVals.count(); k++)
											{
												BasicOCSPResponseCache osPV =
													(BasicOCSPResponseCache)revoc.ocspVals.at(k);
												if (osPV != null)
												{
													OCSPResponse bosp =
														new OCSPResponse();
													try
													{
														bosp.DecodeByteArray(osPV.getEncodedOCSPResponse());
														BasicOCSPResponse bchOsp = bosp.getBasicOCSPResponse();
														if (bchOsp != null && osID.isOcspID(bchOsp))
														{
															found = k + 1;
															break;
														}
													}
													catch (EEncode)
													{
														throw new CryptoLibException("wrong OCSPResponse #" + k);
													}
													catch (EDecode)
													{
														throw new CryptoLibException("wrong OCSPResponse #" + k);
													}
												}
											}
										}
										newospStored.Add(found);
									}
								}
							}
							info.chain_refs[i].crlRefs = newcrlRef.ToArray();
							info.chain_refs[i].crlStored = newcrlStored.ToArray();
							info.chain_refs[i].ocspRefs = newospRef.ToArray();
							info.chain_refs[i].ocspStored = newospStored.ToArray();
						}
					}
					// Each signer's result goes to the same index as its SignerInfo, so results
					// line up with signerIndex values used elsewhere.
					infos[ind] = info;
				}
				return infos;
			}
			else
				throw new CryptoLibException("CADES.AddSignature not initialized");
		}
		/// <summary>
		/// Создание подписи КЭП.
		/// </summary>
		/// <param name="data">Сообщение для подписывания</param>
		/// <param name="cert">ASN сертификата, с которого строится подпись</param>
		/// <param name="privateKey">ключ подписывающего сертификата (задекодированный из ASN)</param>
		/// <param name="password">пароль на ключ подписывающего сертификата</param>
		/// <param name="fieldsToWrite">атрибуты подписи</param>
		/// <param name="storeContent">Хранить ли в подписи сообщение</param>
		/// <exception cref="CSPLibNET2.CryptoLibException">
		/// исключительная ситуация в случае недействительного сертификата
		/// или внутренней ошибки криптопровайдера
		/// </exception>
		public virtual void create(byte[] data, byte[] cert,
			byte[] privateKey, byte[] password, UACADESInfo fieldsToWrite, bool storeContent = true)
		{
			try
			{
				PrivateKeyInfo pTM = new PrivateKeyInfo();
				// The key storage is opened with the password by CSP.LoadKeystorage, and the
				// result is decoded as PrivateKeyInfo. A wrong password or bad format surfaces
				// here, before any CMS work.
				pTM.DecodeByteArray(CSP.LoadKeystorage(privateKey, password));
				Certificate certificate =
					new Certificate();
				certificate.DecodeByteArray(cert);
				// Any object held before is replaced, so calling create on an object that already
				// has signatures discards them. The raw cert bytes are passed as well as the
				// decoded Certificate, and no hash is supplied, so the content itself is signed.
				setObject(new CMSSignedData(
					new CMSContent(data),
					pTM, certificate, storeContent,
					signedAttributes(fieldsToWrite), null, cert));
			}
			catch (EDecode e)
			{
				throw new CryptoLibException(
					2006, "CADES.Create decode certificate:" + e);
			}
		}
		/// <summary>
		/// Создание подписи КЭП.
		/// </summary>
		/// <param name="hashValue">Хеш сообщения, подписываемого как CADES-T2</param>
		/// <param name="cert">ASN сертификата, с которого строится подпись</param>
		/// <param name="privateKey">ключ подписывающего сертификата (задекодированный из ASN)</param>
		/// <param name="password">пароль на ключ подписывающего сертификата</param>
		/// <param name="fieldsToWrite">атрибуты подписи</param>
		/// <exception cref="CSPLibNET2.CryptoLibException">
		/// исключительная ситуация в случае недействительного сертификата
		/// или внутренней ошибки криптопровайдера
		/// </exception>
		public void createHash(byte[] hashValue, byte[] cert,
			byte[] privateKey, byte[] password, UACADESInfo fieldsToWrite)
		{
			try
			{
				PrivateKeyInfo pTM = new PrivateKeyInfo();
				pTM.DecodeByteArray(CSP.LoadKeystorage(privateKey, password));
				Certificate certificate =
					new Certificate();
				certificate.DecodeByteArray(cert);
				// An empty CMSContent with storeContent false makes a detached signature. The
				// signature is computed from hashValue, not from content.
				setObject(new CMSSignedData(
					new CMSContent(),
					pTM, certificate, false,
					signedAttributes(fieldsToWrite), hashValue, cert));
			}
			catch (EDecode e)
			{
				throw new CryptoLibException(
					2006, "CADES.Create decode certificate:" + e);
			}
		}
		/// <summary>
		/// Создает дополнительные подписи к существующему объекту.
		/// Если в подписи данного объекта не были включены данные,
		/// а само содержимое оставлялось отдельно, положить данные
		/// в поле data.
		/// </summary>
		/// <param name="cert">ASN. 1 сертификата для создания дополнительной подписи</param>
		/// <param name="privateKey">ключ подписывающего сертификата (задекодированный из ASN)</param>
		/// <param name="password">пароль на ключ подписывающего сертификата</param>
		/// <param name="fieldsToWrite">параметры подписи</param>
		/// <param name="data">данные для подписи</param>
		/// <exception cref="CSPLibNET2.CryptoLibException">
		/// исключительная ситуация в случае недействительного сертификата
		/// или внутренней ошибки криптопровайдера
		/// </exception>
		public virtual void addSignature(byte[] cert,
			byte[] privateKey, byte[] password, UACADESInfo fieldsToWrite, byte[] data = null)
		{
			try
			{
				PrivateKeyInfo pTM = new PrivateKeyInfo();
				// The key and certificate are decoded before the object is checked, so a bad key
				// or certificate is reported even on an uninitialized object.
				pTM.DecodeByteArray(CSP.LoadKeystorage(privateKey, password));
				Certificate certificate =
					new Certificate();
				certificate.DecodeByteArray(cert);
				if (hasObject() && getObject() is CMSSignedData)
				{
					CMSSignedData cadesInfo =
						(CMSSignedData) getObject();
					bool storeContent = false;
					if (cadesInfo.contentInfo.hasObject() &&
						cadesInfo.contentInfo.getObject() is CMSContent)
					{
						// Embedded content counts as stored only when it is non-empty. An empty
						// CMSContent left by createHash is treated as detached.
						storeContent = ((CMSContent) cadesInfo.contentInfo.getObject()).getBytes().Length != 0;
					}
					// Embedded content and a non-empty data argument together are refused, because
					// the new signer would otherwise cover different bytes than the existing ones.
					if (storeContent && data != null && data.Length != 0)
					{
						throw new CryptoLibException("CADES.AddSignature Stored content present, but data defined");
					}
					if (!storeContent)
					{
						// For a detached signature the supplied data is put in place so the new
						// signature can be computed over it. storeContent stays false for the
						// structure.
						cadesInfo.contentInfo.setObject(new CMSContent(data));
					}
					cadesInfo.includeCert = true;
					cadesInfo.storeContent = storeContent;

					// Keys whose algorithm resolves to EcdsaSigner switch signer identification to
					// the issuer-and-serial-number form for the signer added here.
					if (certificate.GetPublicKeyAlgorithm().getObject() is EcdsaSigner)
					{
						cadesInfo.signerIdent = Interface.IdentificationMode.imBySerialNumber;
					}

					// SetSignature appends a new SignerInfo. Existing signers and their attributes
					// are left as they are.
					cadesInfo.SetSignature(pTM, certificate, signedAttributes(fieldsToWrite), null, cert);
				}
				else
					throw new CryptoLibException("CADES.AddSignature not initialized");
			}
			catch (EDecode e)
			{
				throw new CryptoLibException(
					2006, "CADES.AddSignature decode certificate:" + e);
			}
		}
		/// <summary>
		/// Создание подписи КЭП.
		/// </summary>
		/// <param name="data">Сообщение для подписывания</param>
		/// <param name="remoteContext">Удаленный подписывающий агент</param>
		/// <exception cref="CSPLibNET2.CryptoLibException">
		/// исключительная ситуация в случае недействительного сертификата
		/// или внутренней ошибки криптопровайдера
		/// </exception>
		public virtual byte[] createRemote(byte[] data, RemoteContext remoteContext, UACADESInfo fieldsToWrite)
		{
			try
			{
				Certificate certificate = remoteContext.GetCertificate();
				// A signature request is created on the remote key and made active before that key
				// is handed to CMSSignedData below.
				SignatureRequest sigReq = remoteContext.getKey().createSignatureRequest();
				remoteContext.getKey().setActiveRequestId(sigReq.id.getValue());
				// The request keeps a link to this token and to signer 0, the only signer a
				// freshly created structure has.
				sigReq.token = this;
				sigReq.signerIndex = 0;
				// Content is always embedded here, and any object held before is replaced.
				setObject(new CMSSignedData(
					new CMSContent(data),
					remoteContext.getKey(), certificate, true,
					signedAttributes(fieldsToWrite), null, remoteContext.GetEncodedCertificate()));
				// The caller needs this request id to complete the remote signing step.
				return sigReq.id.getValue();
			}
			catch (EDecode e)
			{
				throw new CryptoLibException(
					2006, "CADES.Create decode certificate:" + e);
			}
		}
		/// <summary>
		/// Создает дополнительные подписи к существующему объекту.
		/// Если в подписи данного объекта не были включены данные,
		/// а само содержимое оставлялось отдельно, положить данные
		/// в поле data.
		/// </summary>
		/// <param name="remoteContext">Удаленный подписывающий агент</param>
		/// <param name="fieldsToWrite">параметры подписи</param>
		/// <exception cref="CSPLibNET2.CryptoLibException">
		/// исключительная ситуация в случае недействительного сертификата
		/// или внутренней ошибки криптопровайдера
		/// </exception>
		public virtual byte[] addSignatureRemote(RemoteContext remoteContext, UACADESInfo fieldsToWrite)
		{
			try
			{
				Certificate certificate = remoteContext.GetCertificate();
				if (hasObject() && getObject() is CMSSignedData)
				{
					SignatureRequest sigReq = remoteContext.getKey().createSignatureRequest();
					remoteContext.getKey().setActiveRequestId(sigReq.id.getValue());
					sigReq.token = this;

					CMSSignedData cadesInfo =
						(CMSSignedData)getObject();
					cadesInfo.includeCert = true;
					// storeContent is forced to true here, unlike addSignature, which takes it
					// from the existing content.
					cadesInfo.storeContent = true;
					if (certificate.GetPublicKeyAlgorithm().getObject() is EcdsaSigner)
					{
						cadesInfo.signerIdent = Interface.IdentificationMode.imBySerialNumber;
					}

					cadesInfo.SetSignature(remoteContext.getKey(), certificate, signedAttributes(fieldsToWrite), null, remoteContext.GetEncodedCertificate());
					// The new signer is appended at the end, so its index is the count minus one.
					// For example, one existing signer gives index 1.
					sigReq.signerIndex = cadesInfo.signerInfos.count() - 1;
					return sigReq.id.getValue();
				}
				else
					throw new CryptoLibException("CADES.AddSignature not initialized");
			}
			catch (EDecode e)
			{
				throw new CryptoLibException(
					2006, "CADES.AddSignature decode certificate:" + e);
			}
		}

		/// <summary>
		/// Удалить одну из подписей из структуры CADES
		/// </summary>
		/// <param name="signerIndex">индекс удаляемой подписи</param>
		/// <param name="removeOptions">оставшиеся параметры</param>
		/// <exception cref="CSPLibNET2.CryptoLibException">
		/// исключительная ситуация в случае недействительного индекса.
		/// </exception>
		public virtual void removeSignature(int signerIndex, int removeOptions)
		{
			if (hasObject() && getObject() is CMSSignedData)
			{
				CMSSignedData cadesInfo =
					(CMSSignedData) getObject();
				// Only the upper bound is compared here. An out-of-range index fails with code
				// 2005 before anything is removed.
				if (signerIndex >= cadesInfo.signerInfos.count())
				{
					throw new CryptoLibException(2005, "CADES.RemoveSignature wrong signerIndex");
				}
				// Bit 0 of removeOptions also removes the signer's certificate from the
				// certificate set. The certificate must be found before the SignerInfo is deleted,
				// because the search uses its identifier.
				if ((removeOptions & 1) != 0)
				{
					SignerInfo siginfo =
						(SignerInfo)cadesInfo.signerInfos.at(signerIndex);
					Certificate signedByCertificate = null;
					int del;
					for (del = 0; del < cadesInfo.certificates.count(); del++)
					{
						if (cadesInfo.certificates.at(del) is Certificate)
						{
							Certificate cert =
								(Certificate)cadesInfo.certificates.at(del);
							if (CMSContent.Same(siginfo.sid, cert))
							{
								signedByCertificate = cert;
								break;
							}
						}
					}
					if (signedByCertificate != null)
					{
						// After the loop, del holds the index of the first matching certificate.
						// When no certificate matched, signedByCertificate is null and nothing is
						// deleted.
						cadesInfo.certificates.del(del);
					}
				}
				cadesInfo.signerInfos.del(signerIndex);
			}
			else
				throw new CryptoLibException("CADES.RemoveSignature not initialized");
		}


		/// <summary>
		/// Сформировать запрос в службу меток времени, для подтверждения времени создания подписи.
		/// </summary>
		/// <param name="signerIndex">номер подписи</param>
		/// <param name="cert">сертификат, использованный при формировании штампа</param>
		/// <returns>блоб с запросом</returns>
		/// <exception cref="CSPLibNET2.CryptoLibException">исключение в случае ошибки кодирования</exception>
		public virtual byte[] createSignatureTSRequest(int signerIndex, byte[] cert)
		{
			if (hasObject() && getObject() is CMSSignedData)
			{
				CMSSignedData cadesInfo =
					(CMSSignedData)getObject();
				if (signerIndex >= cadesInfo.signerInfos.count())
				{
					throw new CryptoLibException(2005, "CADES.getInfo wrong signerIndex");
				}

				// The request covers the raw signature value of the chosen signer. That is the
				// value addSignatureTS expects the returned timestamp to cover and that
				// verification later checks.
				return CSP.CreateDataTSRequest(
					((SignerInfo)cadesInfo.signerInfos.at(signerIndex)).signature.value,
					cert);
			}
			else
				throw new CryptoLibException("CADES.CreateSignatureTSRequest not initialized");
		}
		/// <summary>
		/// Установка атрибутов полной информации ЭП.
		/// </summary>
		/// <param name="certInfos">информация о цепочке сертификатов</param>
		/// <param name="storeObjects">необходимо ли сохранить информацию о сертификатах,
		/// или можно только путь к ней</param>
		/// <param name="signerIndex">индекс подписавшего</param>
		/// <exception cref="CSPLibNET2.CryptoLibException">
		/// исключительная ситуация в случае недействительного сертификата
		/// или внутренней ошибки криптопровайдера
		/// </exception>
		public virtual void setCompleteInfo(UACADESCompleteCertInfo[] certInfos, bool storeObjects, int signerIndex)
		{
			if (hasObject() && getObject() is CMSSignedData)
			{
				CMSSignedData cadesInfo =
					(CMSSignedData) getObject();
				if (signerIndex >= cadesInfo.signerInfos.count())
				{
					throw new CryptoLibException(2005, "CADES.SetCompleteInfo wrong signerIndex");
				}
				SignerInfo siginfo =
					(SignerInfo) cadesInfo.signerInfos.at(signerIndex);
				ObjectTokenList chainContent = new ObjectTokenList();
				ObjectTokenList crlContent = new ObjectTokenList();
				ObjectTokenList ospContent = new ObjectTokenList();
				ObjectTokenList chainRefs = new ObjectTokenList();
				ObjectTokenList revocRefs = new ObjectTokenList();
				// certInfos[0] stands for the signer itself. Certificate references are built only
				// from index 1 onward, which matches the empty slot 0 that getInfo adds.
				int chCount = certInfos.Length;
				for (int chCtr = 1; chCtr < chCount; chCtr++)
				{
					byte[] enc = certInfos[chCtr].cert;
					// Entries with no certificate are skipped, so they add no OtherCertID and no
					// CertificateValues entry.
					if (enc != null)
					{
						Certificate cert = new Certificate();
						try
						{
							cert.DecodeByteArray(enc);
						}
						catch (EDecode)
						{
							throw new CryptoLibException("CADES.SetCompleteInfo Certificate #" + chCtr);
						}
						OtherCertID cRef = new OtherCertID();
						try
						{
							cRef.setCertID(cert);
						}
						catch (EEncode)
						{
							throw new CryptoLibException("CADES.SetCompleteInfo OtherCertID #" + chCtr);
						}
						chainRefs.add(cRef);
						if (storeObjects)
							chainContent.add(new EncodedToken(enc));
					}
				}
				// Revocation references are built for every entry, including index 0, so
				// CompleteRevocationRefs gets exactly certInfos.Length elements. For example, 3
				// entries give 2 OtherCertIDs and 3 CrlOcspRefs.
				for (int refSs = 0; refSs < chCount; refSs++)
				{
					CrlOcspRef crlOspRef = new CrlOcspRef();
					if (certInfos[refSs].crls != null)
					{
						for (int i = 0; i < certInfos[refSs].crls.Length; i++)
						{
							byte[] crl = certInfos[refSs].crls[i];
							if (crl != null)
							{
								CertificateList cerList = new CertificateList();
								try
								{
									cerList.DecodeByteArray(crl);
								}
								catch (EDecode)
								{
									throw new CryptoLibException("CADES.SetCompleteInfo CertificateList #" + i);
								}
								CrlValidatedID crlId =
									new CrlValidatedID();
								try
								{
									crlId.setCrlID(cerList);
								}
								catch (EEncode)
								{
									throw new CryptoLibException("CADES.SetCompleteInfo CrlValidatedID #" + i);
								}
								crlOspRef.addCrlId(crlId);
								// With storeObjects the CRL bytes are also kept, in order, for
								// RevocationValues next to their references.
								if (storeObjects)
									crlContent.add(new EncodedToken(crl));
							}
						}
					}
					if (certInfos[refSs].ocsps != null)
					{
						for (int i = 0; i < certInfos[refSs].ocsps.Length; i++)
						{
							byte[] ocsp = certInfos[refSs].ocsps[i];
							if (ocsp != null)
							{
								OCSPResponse oRxd = new OCSPResponse();
								try
								{
									oRxd.DecodeByteArray(ocsp);
								}
								catch (EDecode)
								{
									throw new CryptoLibException("CADES.SetCompleteInfo OCSPResponse #" + i);
								}
								BasicOCSPResponse basicXD =
									oRxd.getBasicOCSPResponse();
								// A response without a BasicOCSPResponse adds neither a reference
								// nor a stored value.
								if (basicXD != null)
								{
									OcspResponsesID bosp =
										new OcspResponsesID();
									try
									{
										bosp.setOcspID(basicXD);
									}
									catch (EEncode)
									{
										throw new CryptoLibException("CADES.SetCompleteInfo OcspResponsesID #" + i);
									}
									crlOspRef.addOcspId(bosp);
									if (storeObjects)
									{
										try
										{
											// The stored value is the inner BasicOCSPResponse that
											// getBasicOCSPResponse extracts from the full
											// response. getInfo expands it back into a full
											// response when reading.
											ospContent.add(new EncodedToken(getBasicOCSPResponse(ocsp)));
										}
										catch (EDecode)
										{
											throw new CryptoLibException("CADES.SetCompleteInfo OcspResponsesCache #" + i);
										}
									}
								}
							}
						}
					}
					revocRefs.add(crlOspRef);
				}
				if (chainRefs.count() > 0)
				{
					// The attribute is obtained from unsignedAttrs.put by OID, and the collected
					// entries are moved into its list. If put yields null, nothing is written for
					// that attribute.
					CompleteCertificateRefs refs = (CompleteCertificateRefs)
						siginfo.unsignedAttrs.put(CompleteCertificateRefs.getoid());
					if (refs != null)
						chainRefs.moveto(refs.s1);
				}
				if (revocRefs.count() > 0)
				{
					CompleteRevocationRefs refs = (CompleteRevocationRefs)
						siginfo.unsignedAttrs.put(CompleteRevocationRefs.getoid());
					if (refs != null)
						revocRefs.moveto(refs.s1);
				}
				// Without storeObjects only the references are written, and the certificate and
				// revocation values themselves are left out.
				if (storeObjects)
				{
					if (chainContent.count() > 0)
					{
						CertificateValues vals = (CertificateValues)
							siginfo.unsignedAttrs.put(CertificateValues.getoid());
						if (vals != null)
							chainContent.moveto(vals.s1);
					}
					// RevocationValues is written when either list has entries. Each list is moved
					// only when it is non-empty.
					if (crlContent.count() > 0 || ospContent.count() > 0)
					{
						RevocationValues vals = (RevocationValues)
							siginfo.unsignedAttrs.put(RevocationValues.getoid());
						if (vals != null)
						{
							if (crlContent.count() > 0)
								crlContent.moveto(vals.crlVals);
							if (ospContent.count() > 0)
								ospContent.moveto(vals.ocspVals);
						}
					}
				}
			}
			else
				throw new CryptoLibException("CADES.SetCompleteInfo not initialized");
		}

		/// <summary>
		/// получить информацию о ссылке
		/// </summary>
		/// <param name="cades_certref"></param>
		/// <returns></returns>
		public static UACADESReference getCertReference(byte[] cades_certref)
		{
			// A null reference gives a null result rather than an error.
			if (cades_certref == null)
				return null;
			try
			{
				UACADESReference rv = new UACADESReference();
				OtherCertID cref = new OtherCertID();
				cref.DecodeByteArray(cades_certref);
				rv.hash = Codec.toHexString(cref.certHash.getValue());
				// issuerSerial is optional in OtherCertID. Without it only the hash is filled in.
				if (cref.issuerSerial.present())
				{
					rv.serialNumber = Codec.toHexString(cref.serialNumber.value);
					RDNSequence issuer = cref.issuer;
					if (issuer != null)
					{
						rv.issuerName = Certificate.getUASubjectInfo(issuer);
					}
				}
				rv.refType = CadesRefType.cadesCertRef;
				return rv;
			}
			catch (Exception e)
			{
				throw new CryptoLibException(2006, "CADES.getCertReference. Wrong OtherCertID format. " + e);
			}
		}
		/// <summary>
		/// получить информацию о ссылке
		/// </summary>
		/// <param name="cades_crlref"></param>
		/// <returns></returns>
		public static UACADESReference getCrlReference(byte[] cades_crlref)
		{
			if (cades_crlref == null)
				return null;
			try
			{
				UACADESReference rv = new UACADESReference();
				CrlValidatedID cref = new CrlValidatedID();
				cref.DecodeByteArray(cades_crlref);
				rv.hash = Codec.toHexString(cref.crlHash.getValue());
				// crlIdentifier is optional. When it is present, the CRL number, issuer and issue
				// time are copied together.
				if (cref.crlIdentifier.present())
				{
					rv.serialNumber = Codec.toHexString(cref.crlNumber.value);
					rv.issuerName = Certificate.getUASubjectInfo(cref.crlIssuer);
					rv.producedAt = cref.crlIssuedTime.getTime();
				}
				rv.refType = CadesRefType.cadesCrlRef;
				return rv;
			}
			catch (Exception e)
			{
				throw new CryptoLibException(2006, "CADES.getCrlReference. Wrong CrlValidatedID format. " + e);
			}
		}
		/// <summary>
		/// получить информацию о ссылке
		/// </summary>
		/// <param name="cades_ocspref"></param>
		/// <returns></returns>
		public static UACADESReference getOcspReference(byte[] cades_ocspref)
		{
			if (cades_ocspref == null)
				return null;
			try
			{
				UACADESReference rv = new UACADESReference();
				OcspResponsesID cref = new OcspResponsesID();
				cref.DecodeByteArray(cades_ocspref);
				// Every field of the OCSP identifier except the responder is optional.
				if (cref.ocspRepHash.present())
				{
					rv.hash = Codec.toHexString(cref.ocspRepHash.getValue());
				}
				// The responder ID is a CHOICE: alternative 0 names the responder, and alternative
				// 1 gives a hash of its key, stored as hex in keyId. Any other index leaves both
				// unset.
				switch (cref.ocspResponderID.index)
				{
					case 0:
						rv.issuerName = Certificate.getUASubjectInfo(cref.byName);
						break;
					case 1:
						rv.keyId = Codec.toHexString(cref.byKey.value);
						break;
				}
				if (cref.producedAt.present())
				{
					rv.producedAt = cref.producedAt.getTime();
				}
				rv.refType = CadesRefType.cadesOcspRef;
				return rv;
			}
			catch (Exception e)
			{
				throw new CryptoLibException(2006, "CADES.getOcspReference. Wrong OcspResponsesID format. " + e);
			}
		}

		/// <summary>
		/// Добавление доказательства времени создания подписи.
		/// Штамп времени строится от хэш-значения (OCTETSTRING) подписи
		/// </summary>
		/// <param name="signerIndex">индекс подписи, для которой подтверждается время</param>
		/// <param name="signts"></param>
		/// <exception cref="CSPLibNET2.CryptoLibException">исключение в случае ошибки декодирования</exception>
		public virtual void addSignatureTS(int signerIndex, byte[] signts)
		{
			if (hasObject() && getObject() is CMSSignedData)
			{
				CMSSignedData cadesInfo =
					(CMSSignedData) getObject();
				// The index is validated with code 2005 before the response is parsed.
				if (signerIndex >= cadesInfo.signerInfos.count())
				{
					throw new CryptoLibException(2005, "CADES.getInfo wrong signerIndex");
				}
				SignerInfo siginfo =
					(SignerInfo) cadesInfo.signerInfos.at(signerIndex);
				TimeStampResp tsr = new TimeStampResp();

				try
				{
					// The whole response is decoded first only to reject malformed input with code
					// 2006. Only the timestamp token extracted from it is stored.
					tsr.DecodeByteArray(signts);
				}
				catch (EDecode e)
				{
					throw new CryptoLibException(
						2006, "CADES.AddSignatureTS. Can't decode TS response: " + e);
				}
				// The token is appended to the unsigned attributes under SignatureTSOid, where
				// getInfo and verification look for the signature timestamp.
				siginfo.unsignedAttrs.add(new ObjectToken(TimeStamp.SignatureTSOid,
				                                                 new TimeStamp(
				                                                    TimeStamp.SignatureTSOid,
				                                                    getTimeStampToken(signts))));
			}
			else
				throw new CryptoLibException("CADES.CreateSignatureTSRequest not initialized");
		}

		/// <summary>
		/// Удалить содержимое из CADES
		/// </summary>
		/// <exception cref="CSPLibNET2.CryptoLibException">
		/// исключительная ситуация в случае ошибки кодирования, или если данные не заполнены
		/// </exception>
		public virtual void removeContent()
		{
			if (hasObject() && getObject() is CMSSignedData)
			{
				CMSSignedData cadesInfo =
					(CMSSignedData) getObject();
				// Drops the embedded content, which turns the signature into a detached one.
				// getContent then returns null, and verification needs external data or hashes.
				cadesInfo.contentInfo.FreeObject();
			}
			else
				throw new CryptoLibException("CADES.RemoveContent not initialized");
		}
		/// <summary>
		/// Извлечь содержимое из CADES
		/// </summary>
		/// <returns>
		/// содержимое из CADES (может быть NULL, если содержимое хранится отдельно)
		/// </returns>
		/// <exception cref="CSPLibNET2.CryptoLibException">
		/// исключительная ситуация в случае ошибки декодирования, или если данные не заполнены
		/// </exception>
		public virtual byte[] getContent()
		{
			if (hasObject() && getObject() is CMSSignedData)
			{
				CMSSignedData cadesInfo =
					(CMSSignedData) getObject();
				// Returns null for detached signatures. Only uninitialized objects throw.
				if (cadesInfo.contentInfo.hasObject() && cadesInfo.contentInfo.getObject() is CMSContent)
					return ((CMSContent) cadesInfo.contentInfo.getObject()).getBytes();
				else 
					return null;
			}
			else
				throw new CryptoLibException("CADES not initialized");
		}
		/// <summary>
		/// Положить содержимое в CADES
		/// </summary>
		/// <param name="message">Положить содержимое в CADES</param>
		/// <exception cref="CSPLibNET2.CryptoLibException">
		/// исключительная ситуация в случае ошибки кодирования, или если данные уже существуют
		/// </exception>
		public virtual void addContent(byte[] message)
		{
			if (hasObject() && getObject() is CMSSignedData)
			{
				CMSSignedData cadesInfo =
					(CMSSignedData) getObject();
				// Content that is already present, even an empty one, blocks the call.
				if (cadesInfo.contentInfo.hasObject())
				{
					throw new CryptoLibException(
						vrSignatureTSError, "CADES.AddContent already exists. ");
				}
				// The content is set together with the CMSContent OID, so the ContentType check
				// during verification compares against this OID.
				cadesInfo.contentInfo.setObject(CMSContent.getoid(),
				                                new CMSContent(message));
			}
			else
				throw new CryptoLibException("CADES.AddContent not initialized");
		}
		/// <summary>
		/// проверить подпись под суммой содержимого и внешних данных
		/// </summary>
		/// <param name="extdata">внеполосные данные</param>
		/// <returns>результаты проверки (не проверяется содержимое!) </returns>
		/// <exception cref="CSPLibNET2.CryptoLibException">исключение в случае ошибки декодирования</exception>
		public virtual int[] verifyExternal(byte[] extdata)
		{
			// With no precomputed hashes, verification needs either embedded content or extdata,
			// or it throws code 2013.
			return verifyExternalWithHashes(extdata,null);
		}

		/// <summary>
		/// проверить подпись под суммой содержимого и внешних данных, используя заранее вычисленные хэши данных
		/// </summary>
		/// <param name="extdata">внеполосные данные (могут быть нулевыми, если в хранимой подписи есть content)</param>
		/// <param name="hashes">ассоциированный массив: ключ - base64 от асн-1 хэш-идентификатора, значения - посчитанный от data хэш</param>
		/// <returns>результаты проверки (не проверяется содержимое!) </returns>
		/// <exception cref="CSPLibNET2.CryptoLibException">исключение в случае ошибки декодирования</exception>
		public virtual int[] verifyExternalWithHashes(byte[] extdata, System.Collections.Generic.Dictionary<string,byte[]> hashes)
		{
			if (hasObject() && getObject() is CMSSignedData)
			{
				CMSSignedData cadesInfo =
					(CMSSignedData) getObject();
				byte[] sample = null;
				bool bSample = false;
				if (cadesInfo.contentInfo.hasObject() &&
					cadesInfo.contentInfo.getObject() is CMSContent)
				{
					// Embedded content takes priority. extdata is overwritten so that every hash
					// below is computed over the embedded bytes, and the caller's data is ignored.
					sample = ((CMSContent) cadesInfo.contentInfo.getObject()).getBytes();
					if (sample != null)
					{
						extdata = sample;
						bSample = true;
					}
				}
				if (!bSample && extdata != null)
				{
					sample = extdata;
					bSample = true;
				}
				// Without any content, precomputed hashes are the only way to check the message
				// digest. If those are missing too, nothing can be verified.
				if (!bSample && hashes == null)
					throw new CryptoLibException(2013, "CADES.Verify: signed content not found");
				// The dictionary works as a cache keyed by the Base64 of the encoded digest
				// algorithm. Hashes computed here are added to the caller's dictionary, and
				// signers that share an algorithm hash the content only once.
				if(hashes==null)
					hashes = new System.Collections.Generic.Dictionary<string, byte[]>();
				int[] rv = new int[cadesInfo.signerInfos.count()];
				for (int ind = 0; ind < cadesInfo.signerInfos.count(); ind++)
				{
					// res collects vr* flags for this signer. A CryptoLibException below replaces
					// all of them with vrContentSignatureError.
					int res = 0;
					SignerInfo siginfo =
						(SignerInfo) cadesInfo.signerInfos.at(ind);
					Certificate signedByCertificate = null;
					for (int i = 0; i < cadesInfo.certificates.count(); i++)
					{
						if (cadesInfo.certificates.at(i) is Certificate)
						{
							Certificate cert =
								(Certificate) cadesInfo.certificates.at(i);
							if (CMSContent.Same(siginfo.sid, cert))
							{
								signedByCertificate = cert;
								break;
							}
						}
					}
					try
					{
						byte[] certVal = null;
						byte[] hash = null;
						if (siginfo.signedAttrs.count()>0)
						{
							// With signed attributes present, both the digest and signature
							// algorithms must resolve to usable objects. Otherwise code 2007 is
							// thrown, which gives vrContentSignatureError for this signer.
							if (!(siginfo.digest.getObject() is Interface.Hasher) ||
								!(siginfo.signatureAlg.getObject() is Interface.Signer))
							{
								throw new CryptoLibException(2007, "CADES.Verify: Can't get signer from certificate");
							}
							ObjectToken baseHasher = new ObjectToken();
							baseHasher.CopyFrom(siginfo.digest);
							Interface.Hasher signerHash = (Interface.Hasher) baseHasher.getObjectAnyway();
							if (!(siginfo.signedAttrs.get(MessageDigestEx.getoid()) is MessageDigestEx))
							{
								throw new CryptoLibException(2007, "CADES.Verify: MessageDigest signed attribute expected");
							}
							MessageDigestEx digest =
							(MessageDigestEx)siginfo.signedAttrs.get(MessageDigestEx.getoid());
							string dgs = B64.atos(baseHasher.getEncoded());
							
							// The hash is computed only when it is not cached and content exists.
							// With no content and no cached hash for this algorithm, hash stays
							// null and the signer is reported as vrContentSignatureUnknown.
							if(!hashes.TryGetValue(dgs,out hash)&&bSample)
							{
								hash = signerHash.EvalHash(extdata);
								hashes.Add(dgs, hash);
							}
							if (hash != null)
							{
								if (!Utils.Equals(digest.digest.value, hash))
								{
									// When the digest differs and both this hasher and the
									// certificate's key hasher support StoreDKE, the hash is
									// computed once more with the certificate's DKE before the
									// signer is marked as failed. The retried value is not cached.
									if (signerHash is Interface.StoreDKE &&
										signedByCertificate != null &&
										signedByCertificate.pkinfo.getHasher() is Interface.StoreDKE)
									{
										((Interface.StoreDKE)signerHash).setDKE(((Interface.StoreDKE)(signedByCertificate.pkinfo.getHasher())).getDKE());
										if (!Utils.Equals(digest.digest.value, signerHash.EvalHash(extdata)))
										{
											res |= vrContentSignatureFail;
										}
									}
									else
									{
										res |= vrContentSignatureFail;
									}
								}
								// A missing ContentType attribute, or one whose OID differs from
								// the content's OID, throws 2007 and makes the signer's result
								// vrContentSignatureError.
								if (!(siginfo.signedAttrs.get(ContentType.getoid()) is ContentType))
								{
									throw new CryptoLibException(2007, "CADES.Verify: ContentType signed attribute expected");
								}
								if (!Utils.Equals(
									(((ContentType) siginfo.signedAttrs.get(ContentType.getoid())).type.value),
									cadesInfo.contentInfo.getoid()))
								{
									throw new CryptoLibException(2007, "CADES.Verify: ContentType and ContentInfo have different oids");
								}
								SigningCertificateV2 sCertV2 =
									(SigningCertificateV2)siginfo.signedAttrs.get(SigningCertificateV2.getoid());
								// A serial number in SigningCertificateV2 that differs from the
								// located certificate throws 2049. That is also caught below and
								// turns into vrContentSignatureError.
								if (signedByCertificate != null && sCertV2 != null 
									&& sCertV2.certs.count()>0
									&& sCertV2.getCertId(0).issuerSerial.present()
									&&!CMSContent.Same(sCertV2.getCertId(0).serialNumber, signedByCertificate.serialNumber))
								{
									throw new CryptoLibException(2049, "SigningCertificateV2 and certificate have different serial numbers");
								}
								// Signed attributes sit in SignerInfo with an implicit [0] tag,
								// but the signature covers their DER encoding as a SET OF.
								// Replacing the first byte with 0x31 restores the SET tag.
								certVal = siginfo.signedAttrs.getEncoded();
								certVal[0] = 0x31;
							}
						}
						else if(bSample)
						{
							certVal = sample;
							if (siginfo.digest.getObject() is Interface.Hasher)
							{
								hash = ((Interface.Hasher)(siginfo.digest.getObject())).EvalHash(sample);
							}
							else
							{
								res |= vrContentSignatureError;
							}
						}
						// Without a hash the signer gets exactly vrContentSignatureUnknown. The
						// signature and timestamp checks are skipped, and flags set so far are
						// dropped.
						if (hash == null)
						{
							rv[ind] = vrContentSignatureUnknown;
							continue;
						}
						// The public-key check is skipped once the digest has already failed. The
						// Fail flag then stands alone for the content.
						if ((res & vrContentSignatureFail) == 0)
						{
							if (signedByCertificate == null)
							{
								res |= vrContentSignatureUnknown;
							}
							else
							{
								byte[] cval;
								// For DSTU 4145 signer algorithms the whole encoded signature
								// field is passed, tag and length included. Other algorithms get
								// only the raw value bytes.
								if (Dstu4145Signer.isDstu(signedByCertificate.pkinfo.alg.getSignerOID()))
									cval = siginfo.signature.getEncoded();
								else
									cval = siginfo.signature.value;
								try
								{
									if (
										signedByCertificate.pkinfo.VerifyDataSign(certVal, cval,
											siginfo.signatureAlg, siginfo.digest)
										)
									{
										res |= vrContentSignatureOk;
									}
									else
									{
										res |= vrContentSignatureFail;
									}
								}
								catch (Exception)
								{
									res |= vrContentSignatureUnknown;
								}
							}
						}
						TimeStamp tstm = (TimeStamp)
						                          siginfo.signedAttrs.get(TimeStamp.ContentTSOid);
						
						// The signer's certificate encoding is passed to the timestamp checks. If
						// encoding fails, bcert stays null and the checks run without it.
						byte[] bcert = null;
						if (signedByCertificate != null)
						{
							try
							{
								bcert = signedByCertificate.EncodeByteArray();
							}
							catch (EEncode)
							{
							}
							
						}
						if (tstm != null)
						{
							try
							{
								byte[] tsData = tstm.getTSresponse().getEncoded();
								// The content timestamp is matched against the content when it is
								// available, and otherwise against the precomputed hash.
								bool isSigned = (bSample)
									                ? CSP.CheckTSData(tsData, sample, bcert)
									                : CSP.CheckTSHash(tsData, hash);
								// Only after the imprint matches is the timestamp authority's own
								// signature checked. Both must succeed for vrContentTSOk.
								if (isSigned)
								{
									TimeStampResp tsr = new TimeStampResp();
									tsr.DecodeByteArray(tsData);
									isSigned = tsr.VerifySignature(null);
								}
								if (isSigned)
								{
									res |= vrContentTSOk;
								}
								else
								{
									res |= vrContentTSFail;
								}
							}
							catch (Exception)
							{
								res |= vrContentTSUnknown;
							}
						}
						tstm = (TimeStamp)
						       siginfo.unsignedAttrs.get(TimeStamp.SignatureTSOid);
						if (tstm != null)
						{
							try
							{
								byte[] tsData = tstm.getTSresponse().getEncoded();
								// The signature timestamp must cover this signer's raw signature
								// value, the same bytes createSignatureTSRequest puts into the
								// request.
								bool isSigned = CSP.CheckTSData(tsData, siginfo.signature.value, bcert);
								if (isSigned)
								{
									TimeStampResp tsr = new TimeStampResp();
									tsr.DecodeByteArray(tsData);
									isSigned = tsr.VerifySignature(null);
								}
								if (isSigned)
								{
									res |= vrSignatureTSOk;
								}
								else
								{
									res |= vrSignatureTSFail;
								}
							}
							catch (Exception)
							{
								res |= vrSignatureTSUnknown;
							}
						}
					}
					catch (CryptoLibException)
					{
						// Flags gathered before the exception are replaced, not combined. A
						// ContentType mismatch therefore reports 8 even if a timestamp had already
						// been checked.
						res = vrContentSignatureError;
					}
					// Each slot holds one signer's combined flags. For example, a valid signature,
					// a valid content timestamp and a failed signature timestamp give 1 | 16 |
					// 1024 = 1041.
					rv[ind] = res;
				}
				return rv;
			}
			// Reached only when the token holds no CMSSignedData, despite the wording of the
			// message.
			throw new CryptoLibException(2010, "CADES.Verify can't locate any signer certificate");
		}
		/// <summary>
		/// проверить подпись под суммой содержимого и внешних данных
		/// </summary>
		/// <returns>результаты проверки (не проверяется содержимое!) </returns>
		/// <exception cref="CSPLibNET2.CryptoLibException">исключение в случае ошибки декодирования</exception>
		public virtual int[] verify()
		{
			// Only embedded content is checked. A detached signature makes this throw code 2013.
			return verifyExternal(null); 
		}


		/// <summary>
		/// Список атрибутов, заполняемых при создании подписи
		/// </summary>
		/// <param name="fieldsToWrite">Параметры подписи, заполняемые при создании</param>
		/// <returns>лист атрибутов</returns>
		/// <exception cref="CSPLibNET2.CryptoLibException"></exception>
		protected internal virtual ObjectTokenList
			signedAttributes(UACADESInfo fieldsToWrite)
		{
			ObjectTokenList sAttrs = new ObjectTokenList();
			if (fieldsToWrite == null)
			{
				// A null parameter gives an empty attribute list rather than an error.
				return sAttrs;
			}
			if (fieldsToWrite.signingTime != null)
			{
				sAttrs.add(new ObjectToken(SigningTime.getoid(),
				                                  new SigningTime(fieldsToWrite.signingTime)));
			}
			// Setting any one of the three policy fields produces the policy attribute. A missing
			// policy id then falls back to defaultSignaturePolicyId.
			if (fieldsToWrite.sigPolicy != null ||
				fieldsToWrite.spURI != null ||
				fieldsToWrite.spUserNotice != null)
			{
				SignaturePolicyIdentifier policy =
					new SignaturePolicyIdentifier();
				if (fieldsToWrite.sigPolicy != null)
				{
					policy.sigPolicyId.value = fieldsToWrite.sigPolicy;
				}
				else
				{
					policy.sigPolicyId.value = defaultSignaturePolicyId;
				}
				if (fieldsToWrite.spURI != null)
				{
					policy.sigPolicyQualifiers.add(new ObjectToken(SPuri.getoid(),
					                                                      new SPuri(
					                                                      	fieldsToWrite.spURI)));
				}
				if (fieldsToWrite.spUserNotice != null)
				{
					policy.sigPolicyQualifiers.add(new ObjectToken(SPUserNotice.getoid(),
					                                                      new 
					                                                      	SPUserNotice(
					                                                      	fieldsToWrite.spUserNotice)));
				}
				sAttrs.add(new ObjectToken(
					SignaturePolicyIdentifier.getoid(),
					policy));
			}
			if (fieldsToWrite.contentTS != null)
			{
				TimeStampResp tsq =
					new TimeStampResp();
				try
				{
					// The supplied response is decoded first only to reject malformed input with
					// code 2006. The attribute then gets just the timestamp token cut out of it.
					tsq.DecodeByteArray(fieldsToWrite.contentTS);
				}
				catch (EDecode)
				{
					throw new CryptoLibException(
						2006, "Can't decode TS response");
				}
				// The content timestamp goes into the signed attributes, so it is covered by the
				// signature and read by getInfo under ContentTSOid.
				sAttrs.add(new ObjectToken().setObject(
					new TimeStamp(TimeStamp.ContentTSOid,
					                                   getTimeStampToken(fieldsToWrite.contentTS))));
			}
			return sAttrs;
		}
		
		/// <summary>
		/// Создание общего КЭП из двух или более подписей.
		/// </summary>
		/// <param name="signature1">КЭП</param>
		/// <param name="signature2">КЭП</param>
		/// <returns>Один объект КЭП</returns>
		/// <exception cref="CSPLibNET2.CryptoLibException">
		/// исключительная ситуация в случае недействительных данных
		/// или внутренней ошибки криптопровайдера
		/// </exception>
		public static CADES ConcatSignatures(byte[] signature1, byte[] signature2)
		{
			// Both blobs must decode as SignedData, or the CADES constructor throws.
			CADES cades1 = new CADES(signature1);
			CADES cades2 = new CADES(signature2);
			// Both signatures must be detached. Embedded content in either one is refused, so the
			// result never has to choose between two contents.
			if (cades1.getContent()!=null || cades2.getContent()!=null)
				throw new CryptoLibException("CSP.ConcatSignatures signatures should not contain data");
			CMSSignedData obj1 = (CMSSignedData)cades1.getObject();
			CMSSignedData obj2 = (CMSSignedData)cades2.getObject();
			// Digest algorithms and certificates of the second structure are merged into the
			// first, and its signers are moved across. For example, 1 and 2 signers give one
			// object with 3.
			obj2.digestAlgorithms.mergeto(obj1.digestAlgorithms);
			obj2.certificates.mergeto(obj1.certificates);
			obj2.signerInfos.moveto(obj1.signerInfos);
			// The returned object is the first signature with the merged contents. The second
			// structure has had its signers moved out.
			return cades1;
		}
	}
}
