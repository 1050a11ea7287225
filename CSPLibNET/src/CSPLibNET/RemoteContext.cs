/*
 * Wraps one certificate and a RemoteKeyInfo built from it, and routes signing, OCSP and encryption
 * work through that key. The Request methods register operations on the key. GetRequest hands the
 * key's serialized requests out, and LoadResponse passes a remote reply back in. The Get methods
 * then look up an entry by request id and unpack its token. Each Get method rejects an entry whose
 * status is nonzero or whose token is the wrong kind.
 */
using CSPLibNET2;

namespace CSPLibNET2
{
	using remote = CSPLibNET.quicklib2.asn.remote;
	using KeyExchangeRequest = CSPLibNET.quicklib2.asn.remote.KeyExchangeRequest;
	using SignatureRequest = CSPLibNET.quicklib2.asn.remote.SignatureRequest;

	public class RemoteContext
	{
		private CSPLibNET.quicklib2.asn.RemoteKeyInfo key;
		private Certificate cert;
		private byte[] encodedCert;

		public RemoteContext(byte[] encodedCert)
		{
			this.encodedCert = encodedCert;
			cert = new Certificate();
			try
			{
				// A certificate that cannot be decoded is reported as code 2006, so the object is
				// never built without a parsed certificate.
				cert.DecodeByteArray(encodedCert);
			}
			catch (EDecode e)
			{
				throw new CryptoLibException(2006, "RemoteContext.DecodeCertificate error: " + e);
			}
			// The key is identified by the certificate's subject key id and given the
			// certificate's public key info.
			key = new CSPLibNET.quicklib2.asn.RemoteKeyInfo(cert.getSubjectKeyId());
			key.set(null, cert.pkinfo);
		}

		public Certificate GetCertificate()
		{
			return cert;
		}

		internal byte[] GetEncodedCertificate()
		{
			return encodedCert;
		}

		public byte[] GetRequest()
		{
			return key.GetRequests();
		}

		public void LoadResponse(byte[] remote_response)
		{
			key.LoadResponses(remote_response);
		}

		public CSPLibNET.quicklib2.asn.RemoteKeyInfo getKey()
		{
			return key;
		}

		public byte[] RequestCADES(byte[] data, UACADESInfo info)
		{
			// The new CADES object is not kept here; the returned id is whatever request the key
			// reports as active once the constructor has run.
			new CADES(data, this, info);
			return key.GetActiveRequestId();
		}

		public byte[] RequestCADESAddSignature(CADES c, UACADESInfo info)
		{
			return c.addSignatureRemote(this, info);
		}

		public byte[] RequestOCSPRequest(byte[][] targetCerts)
		{
			return CSP.CreateOCSPRequestRemote(this, targetCerts);
		}

		public byte[] RequestEncrypted(byte[] data, byte[][] recipientCerts, byte[] dke, int encryptionScheme, int spOptions)
		{
			return CSP.EncryptDataRemote(data, this, recipientCerts, dke, encryptionScheme, spOptions);
		}

		public byte[] RequestDecrypted(byte[] envelope, byte[] certOriginator, byte[] dke)
		{
			return CSP.DecryptDataRemote(envelope, this, certOriginator, dke);
		}

		public CADES GetCADES(byte[] requestId)
		{
			SignatureRequest sr = getKey().findSignatureRequest(requestId);
			if (sr.response_status != 0)
			{
				// The remote status number itself becomes the exception code.
				throw new CryptoLibException(sr.response_status, "error remote response status");
			}
			if (!(sr.token is CADES))
			{
				throw new CryptoLibException(2005, "requested id is not a CADES");
			}
			return (CADES) sr.token;
		}

		public byte[] GetOCSPRequest(byte[] requestId)
		{
			SignatureRequest sr = getKey().findSignatureRequest(requestId);
			if (sr.response_status != 0)
			{
				throw new CryptoLibException(sr.response_status, "error remote response status");
			}
			if (!(sr.token.getObject() is OCSPRequest))
			{
				throw new CryptoLibException(2005, "requested id is not a OCSPRequest");
			}
			try
			{
				return sr.token.getObject().EncodeByteArray();
			}
			catch (EEncode e)
			{
				throw new CryptoLibException(2000, "OCSPRequest encoding:" + e);
			}
		}

		public byte[] GetEncrypted(byte[] requestId)
		{
			KeyExchangeRequest er = getKey().findKeyExchangeRequest(requestId);
			if (er.response_status != 0)
			{
				throw new CryptoLibException(er.response_status, "error remote response status");
			}
			// Encrypt and decrypt results share the KeyExchangeRequest type; only the encryption
			// flag tells them apart, so it must be true here and false in GetDecrypted.
			if (!(er.token.getObject() is CMSEnvelopedData) || !er.encryption.value)
			{
				throw new CryptoLibException(2005, "requested id is not encrypted data");
			}
			return er.token.getEncoded();
		}

		public byte[] GetDecrypted(byte[] requestId)
		{
			KeyExchangeRequest er = getKey().findKeyExchangeRequest(requestId);
			if (er.response_status != 0)
			{
				throw new CryptoLibException(er.response_status, "error remote response status");
			}
			if (!(er.token.getObject() is CMSEnvelopedData) || er.encryption.value)
			{
				throw new CryptoLibException(2005, "requested id is not decrypted data");
			}
			// The envelope is decrypted locally, with the key and DKE stored on the request entry.
			return CMSEnvelopedData.SymmetricDecrypt(er.token, er.decryptionKey, er.decryptionDKE).getBytes();
		}

	}

}
