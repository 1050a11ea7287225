/*
 * Streaming hash, sign, verify and encrypt/decrypt work is split into contexts that exchange
 * encoded requests and responses. Sign and verify contexts build a hash request that names each
 * digest algorithm. A StreamHashContext decodes that request, hashes the data in pieces and
 * returns an encoded response, which the sign or verify context checks against its own request
 * before signing or verifying. Encrypt and decrypt contexts likewise produce an encoded cypher
 * request carrying the algorithm, the content key and the direction; a StreamCypherContext decodes
 * it, processes data in chunks and finishes once. HashStream and CypherStream expose the hash and
 * cypher contexts as Streams, and ContRequestBlock pairs a container with a request for JSON
 * printing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CSPLibNET2;

namespace CSPLibNET2
{
	using HashRequest = CSPLibNET.quicklib2.asn.stream.HashRequest;
	using HashResponse = CSPLibNET.quicklib2.asn.stream.HashResponse;
	using SingleHashRequest = CSPLibNET.quicklib2.asn.stream.SingleHashRequest;
	using SingleHashResponse = CSPLibNET.quicklib2.asn.stream.SingleHashResponse;

	/// <summary>
	/// Empty base that only groups the context types; it holds no state.
	/// </summary>
	public class StreamBaseContext
	{
	}

	public class StreamHashContext : StreamBaseContext
	{
		public StreamHashContext(byte[] hashRequest) : base()
		{
			try
			{
				// Any failure while decoding or setting up the hashers is rethrown as code 2006
				// with the cause text.
				m_hashRequest.DecodeByteArray(hashRequest);

				// One hasher per requested algorithm, each fed the same data, and results are kept
				// in request order.
				m_hashers = new Interface.Hasher[m_hashRequest.count()];
				for (int i = 0; i < m_hashRequest.count(); i++)
				{
					// The cast throws if the algorithm object is not a Hasher, and the catch below
					// turns that into code 2006.
					Interface.Hasher hasher = (Interface.Hasher)((SingleHashRequest) m_hashRequest.at(i)).hashAlg.getObjectAnyway();

					hasher.InitHash();
					m_hashers[i] = hasher;
				}

			}
			catch (Exception e)
			{
				throw new CryptoLibException(2006, "StreamHashContext: error m_hashRequest format " + e);
			}
		}

		/// <summary>
		/// Each chunk is passed to every hasher, so all algorithms see the same byte sequence
		/// however the caller splits the data into calls.
		/// </summary>
		public void UpdateHash(byte[] data)
		{
			if (m_hashers == null)
			{
				throw new CryptoLibException("StreamHashContext::updateHash: not initialized");
			}
			foreach (Interface.Hasher hasher in m_hashers)
			{
				hasher.UpdateHash(data);
			}
		}

		public byte[] HashResponse()
		{
			// Finishing clears the hashers, so later calls return the cached response and
			// UpdateHash then throws.
			if (m_hashers != null)
			{
				HashResponse hashResponse = new HashResponse();

				for (int i = 0; i < m_hashRequest.count(); i++)
				{
					SingleHashRequest shr = (SingleHashRequest) m_hashRequest.at(i);
					// Each response entry reuses the request's algorithm object, so the
					// per-position algorithm check in getHashesFromResponse finds them equal.
					hashResponse.add(new SingleHashResponse(shr.hashAlg,m_hashers[i].FinalHash()));
				}
				m_hashResponse = hashResponse.getEncoded();
				m_hashers = null;

			}
			return m_hashResponse;
		}

		protected byte[] m_hashResponse;
		/// <summary>
		/// Set to null by HashResponse; this also serves as the finished flag.
		/// </summary>
		protected Interface.Hasher[] m_hashers = null;
		protected HashRequest m_hashRequest = new HashRequest();
	}

	public class StreamSignBaseContext : StreamBaseContext
	{

		/// <summary>
		/// The encoding is the HashRequest format that StreamHashContext's constructor decodes,
		/// with one SingleHashRequest per algorithm added through addSingleHashRequest.
		/// </summary>
		public byte[] getStreamHashRequest()
		{
			return m_hashRequest.getEncoded();
		}

		/// <summary>
		/// Response entries must line up with request entries by position: the same count, and an
		/// equal algorithm at each index. Otherwise a CryptoLibException is thrown without the 2006
		/// code. If two entries share an algorithm encoding, the later hash overwrites the earlier
		/// one in the map.
		/// </summary>
		public Dictionary<string, byte[]> getHashesFromResponse(byte[] hashResponse)
		{
			HashResponse hresponse = new HashResponse();
			try
			{
				hresponse.DecodeByteArray(hashResponse);
			}
			catch (EDecode e)
			{
				throw new CryptoLibException(2006, "hashResponse format error " + e);
			}
			if (m_hashRequest.count() != hresponse.count())
			{
				throw new CryptoLibException("hashes count in response does not fit request");
			}
			Dictionary<string, byte[]> result = new Dictionary<string, byte[]>();
			for (int i = 0; i < m_hashRequest.count(); i++)
			{
				SingleHashResponse hr = hresponse.at(i) is SingleHashResponse ? (SingleHashResponse) hresponse.at(i) : null;
				SingleHashRequest hreq = m_hashRequest.at(i) is SingleHashRequest ? (SingleHashRequest) m_hashRequest.at(i) : null;
				if (hr == null || hreq == null || !hreq.hashAlg.EqualsTo(hr.hashAlg))
				{
					throw new CryptoLibException("hash response does not fit request at #" + i);
				}
				// Keys are Base64 of the encoded algorithm, which lets verification match hashes
				// by algorithm.
				result[B64.atos(hr.hashAlg.getEncoded())] = hr.hashValue.getValue();
			}
			return result;
		}

		/// <summary>
		/// Returns false and adds nothing when the same encoded array is already in the set;
		/// otherwise it appends to both the set and the request, keeping them in step.
		/// </summary>
		protected bool addSingleHashRequest(SingleHashRequest req)
		{
			byte[] hreq = req.hashAlg.getEncoded();
			// HashSet over byte[] compares references, so equal encodings from separate arrays are
			// not caught as duplicates.
			if (m_hashAlgs.Contains(hreq))
			{
				return false;
			}
			m_hashAlgs.Add(hreq);
			m_hashRequest.add(req);
			return true;
		}

		private HashRequest m_hashRequest = new HashRequest();
		private HashSet<byte[]> m_hashAlgs = new HashSet<byte[]>();

	}

	public class StreamSignContext : StreamSignBaseContext
	{
		protected byte[] signedCert;

		/// <summary>
		/// The single hash request uses the signer key's own hasher OID, so a StreamHashContext
		/// computes the digest this key signs.
		/// </summary>
		public StreamSignContext(byte[] signerCert)
		{
			signedCert = signerCert;

			Certificate cert = new Certificate();
			cert.DecodeByteArray(signerCert);
			Interface.Signer signer = cert.GetPublicKeyAlgorithm().getObject() is Interface.Signer ? (Interface.Signer) cert.GetPublicKeyAlgorithm().getObject() : null;
			// A certificate whose public key algorithm is not a Signer cannot be used here.
			if (signer == null)
			{
				throw new CryptoLibException("StreamSignContext. unknown certificate algorithm");
			}
			CSPLibNET.quicklib2.asn.stream.SingleHashRequest hr = new CSPLibNET.quicklib2.asn.stream.SingleHashRequest();
			hr.hashAlg.CreateObject(signer.getHasher().getHasherOID());

			Interface.StoreDKE hrdke = hr.hashAlg.getObject() is Interface.StoreDKE ? (Interface.StoreDKE) hr.hashAlg.getObject() : null;
			Interface.StoreDKE certdke = cert.GetPublicKeyAlgorithm().getObject() is Interface.StoreDKE ? (Interface.StoreDKE) cert.GetPublicKeyAlgorithm().getObject() : null;

			if (hrdke != null && certdke != null)
			{
				// The hash algorithm takes its DKE from the signer key so the hash matches what
				// the signature expects.
				hrdke.setDKE(certdke.getDKE());
			}

			// The set is empty in a new context, so this first request is always added and the
			// return value is not needed.
			addSingleHashRequest(hr);
		}

		/// <summary>
		/// hashResponse must come from a StreamHashContext fed with this context's encoded request.
		/// The hash, signer certificate, key, password and fieldsToWrite go straight to the CADES
		/// constructor.
		/// </summary>
		public CADES SignHash(byte[] hashResponse, byte[] privateKey, byte[] password, UACADESInfo fieldsToWrite)
		{
			// Only the first hash is used; a signing context holds one request.
			return new CADES(new OctetString(getHashesFromResponse(hashResponse).First().Value),signedCert, privateKey, password, fieldsToWrite);
		}
	}

	public class StreamVerifyContext : StreamSignBaseContext
	{
		public CADES cades;
		public StreamVerifyContext(byte[] signature)
		{
			// Any failure is wrapped as a CryptoLibException without a numeric code, including a
			// signature whose object is not CMSSignedData.
			try
			{
				cades = new CADES(signature);
				CMSSignedData signed = (CMSSignedData) cades.getObject();

				// Signers whose digest is not a known hasher are skipped, so hashes are requested
				// only for algorithms that can be computed.
				for (int i = 0; i < signed.signerInfos.count(); i++)
				{
					SignerInfo signerInfo = signed.signerInfos.at(i) is SignerInfo ? (SignerInfo) signed.signerInfos.at(i) : null;
					if (signerInfo == null)
					{
						continue;
					}
					// add signerinfo hash
					CSPLibNET.quicklib2.asn.stream.SingleHashRequest hr = new CSPLibNET.quicklib2.asn.stream.SingleHashRequest();
					hr.hashAlg.CopyFrom(signerInfo.digest);
					Interface.Hasher probehasher = hr.hashAlg.getObjectAnyway() is Interface.Hasher ? (Interface.Hasher) hr.hashAlg.getObjectAnyway() : null;
					if (probehasher == null)
					{
						continue;
					}
					// Only hashers that store a DKE need the signer certificate; any other hasher
					// is requested as it is.
					Interface.StoreDKE hrdke = probehasher is Interface.StoreDKE ? (Interface.StoreDKE) probehasher : null;
					if (hrdke != null)
					{
						Certificate signerCert = null;
						// The first certificate matching the signer id supplies the DKE. If none
						// matches, the hasher keeps the DKE it was created with.
						for (int j = 0; j < signed.certificates.count(); j++)
						{
							Certificate cert = signed.certificates.at(j) is Certificate ? (Certificate) signed.certificates.at(j) : null;
							// Signer id choice 1 is matched by subject key id; otherwise by serial
							// number.
							if (signerInfo.sid.index == 1)
							{
								// With choice 1, a non-matching certificate is skipped without
								// trying the serial number.
								if (!Utils.Equals(cert.getSubjectKeyId(), signerInfo.sid.id.value))
								{
									continue;
								}
								signerCert = cert;
								break;
							}
							if (CMSContent.Same(cert.serialNumber, signerInfo.sid.sn))
							{
								signerCert = cert;
								break;
							}
						}
						if (signerCert != null)
						{
							Interface.StoreDKE certdke = signerCert.GetPublicKeyAlgorithm().getObject() is Interface.StoreDKE ? (Interface.StoreDKE) signerCert.GetPublicKeyAlgorithm().getObject() : null;
							if (certdke != null)
							{
								hrdke.setDKE(certdke.getDKE());
							}
						}
					}
					addSingleHashRequest(hr);
				}
			}
			catch (Exception e)
			{
				throw new CryptoLibException("StreamVerifyContext. Wrong signed-message format " + e);
			}
		}

		/// <summary>
		/// verifyExternalWithHashes receives no content, only the hashes from the checked response,
		/// so the signatures are verified against those hashes alone.
		/// </summary>
		public int[] VerifyCADES(byte[] hashResponse)
		{
			Dictionary<string, byte[]> hashes = getHashesFromResponse(hashResponse);

			return cades.verifyExternalWithHashes(null, hashes);
		}
	}

	public class StreamEnvelopeContext : StreamBaseContext
	{
		/// <summary>
		/// Both subclass constructors set m_cypherRequest, so for a constructed object this returns
		/// the encoded algorithm, key and direction that StreamCypherContext decodes.
		/// </summary>
		public byte[] getStreamCypherRequest()
		{
			return m_cypherRequest.getEncoded();
		}
		protected CSPLibNET.quicklib2.asn.stream.CypherRequest m_cypherRequest = null;
	}

	public class StreamEncryptContext : StreamEnvelopeContext
	{
		/// <summary>
		/// Order of use: construct, call addRecipient for each recipient, then getEnvelope. The
		/// cypher request holds the same content key with the encrypt flag set, so the payload is
		/// encrypted through StreamCypherContext with the key that the envelope wraps.
		/// </summary>
		public StreamEncryptContext(byte[] originatorCert, int encryptionScheme, byte[] dke) : base()
		{
			try
			{
				m_dke = dke;
				m_encodedOriginatorCert = originatorCert;

				m_originatorCert.DecodeByteArray(originatorCert);
				// The content cipher is chosen from the originator's public key OID together with
				// the encryption scheme number.
				string cipherOid = CSPLibNET2.CSP.getEncryptionOidByPKOidAndScheme(m_originatorCert.GetPublicKeyOID(), encryptionScheme);
				// This creates the content key and the empty envelope that recipients are added
				// to.
				m_key = CMSEnvelopedData.EncryptorCreate(m_envelope, cipherOid, m_dke);

				CMSEnvelopedData data = (CMSEnvelopedData) m_envelope.getObject();
				m_cypherRequest = new CSPLibNET.quicklib2.asn.stream.CypherRequest(data.encryptedContentInfo.encrAlg, m_key, true);

			}
			catch (Exception e)
			{
				throw new CryptoLibException("StreamEncryptContext. error " + e);
			}
		}

		/// <summary>
		/// Each call wraps the same content key m_key for one more recipient certificate, so
		/// recipients can be added one at a time.
		/// </summary>
		public void addRecipient(byte[] recipientCert, byte[] originatorPrivateKey, byte[] originatorPassword)
		{
			Certificate recipCert = new Certificate();
			recipCert.DecodeByteArray(recipientCert);
			string recipientPK = recipCert.GetPublicKeyOID();

			Interface.Signer signer = recipCert.GetPublicKeyAlgorithm().getObject() is Interface.Signer ? (Interface.Signer) recipCert.GetPublicKeyAlgorithm().getObject() : null;
			if (signer != null)
			{
				// When the key algorithm is a Signer, its signer OID replaces the public key OID
				// for the RSA and DSTU tests below.
				recipientPK = signer.getSignerOID();
			}
			// RSA recipients get key transport and need no originator private key.
			if (RSASigner.isRsa(recipientPK))
			{
				CMSEnvelopedData.EncryptKey(m_envelope, m_key, recipCert, m_dke, RSASigner.getoid());
				return;
			}

			// The originator key is loaded only for non-RSA recipients, so RSA recipients may be
			// added with a null key and password.
			PrivateKeyInfo key = new PrivateKeyInfo();
			try
			{
				key.DecodeByteArray(CSPLibNET2.CSP.LoadKeystorage(originatorPrivateKey, originatorPassword));
			}
			catch (EDecode e)
			{
				throw new CryptoLibException(2006, "Error encryptData: decrypted privateKey " + e);
			}
			String KEK_Oid;
			// DSTU keys take one of two key-wrap OIDs depending on isDstuKupina; every other
			// non-RSA key uses the third OID.
			if (Dstu4145Signer.isDstu(recipientPK))
			{
				KEK_Oid = Dstu4145Signer.isDstuKupina(recipientPK) ? "1.2.804.2.1.1.1.1.3.7" : "1.2.804.2.1.1.1.1.3.4";
			}
			else
			{
				KEK_Oid = "1.3.133.16.840.63.0.3";
			}

			CMSEnvelopedData.EncryptKey(m_envelope, m_key, m_originatorCert, key, recipCert, m_dke, KEK_Oid, 0);
			// The originator certificate is added once, with the first key-agreement recipient.
			if (!m_originatorCertStored)
			{
				CMSEnvelopedData env = (CMSEnvelopedData) m_envelope.getObject();
				env.originatorInfo.certs.add(new EncodedToken(m_encodedOriginatorCert));
				env.originatorInfo.updated();
				m_originatorCertStored = true;
			}
		}

		/// <summary>
		/// Encodes the envelope as it stands at the time of the call, so recipients added
		/// afterwards are absent from an earlier result.
		/// </summary>
		public byte[] getEnvelope()
		{
			return m_envelope.getEncoded();
		}
		/// <summary>
		/// Becomes true once the originator certificate has been added to originatorInfo.
		/// </summary>
		protected bool m_originatorCertStored;
		protected byte[] m_encodedOriginatorCert;
		protected byte[] m_key;
		protected byte[] m_dke;
		protected Certificate m_originatorCert = new Certificate();
		protected ObjectToken m_envelope = new ObjectToken();
	}

	public class StreamDecryptContext : StreamEnvelopeContext
	{
		/// <summary>
		/// Takes a content key and its algorithm directly, with the encrypt flag false.
		/// </summary>
		public StreamDecryptContext(ObjectToken alg, byte[] key, byte[] dke) : base()
		{
			m_cypherRequest = new CSPLibNET.quicklib2.asn.stream.CypherRequest(alg, key, false);
			// A DKE is applied only when the cipher algorithm can store one; otherwise it is
			// ignored.
			if (dke != null && m_cypherRequest.cypherAlg.getObject() is Interface.StoreDKE)
			{
				(m_cypherRequest.cypherAlg.getObject() is Interface.StoreDKE ? (Interface.StoreDKE) m_cypherRequest.cypherAlg.getObject() : null).setDKE(dke);
			}
		}

		/// <summary>
		/// Recovers the content key from the envelope using the private key unlocked by password.
		/// Any failure is reported as code 2044.
		/// </summary>
		public StreamDecryptContext(byte[] originatorCert, byte[] recipientCert, byte[] privateKey, byte[] password, byte[] dke, byte[] envelope) : base()
		{
			try
			{
				Certificate origCert = null;
				if (originatorCert != null)
				{
					origCert = new Certificate();
					origCert.DecodeByteArray(originatorCert);
				}
				Certificate recipCert = null;
				if (recipientCert != null)
				{
					recipCert = new Certificate();
					recipCert.DecodeByteArray(recipientCert);
				}
				PrivateKeyInfo key = new PrivateKeyInfo();
				key.DecodeByteArray(CSPLibNET2.CSP.LoadKeystorage(privateKey, password));

				ObjectToken envel = new ObjectToken();
				envel.DecodeByteArray(envelope);

				// Originator and recipient certificates may be null.
				byte[] message_key = CMSEnvelopedData.DecryptKey(envel, origCert, key, recipCert, dke);

				// The envelope's own content algorithm is copied into the request, so the caller
				// never names the cipher.
				CMSEnvelopedData env = (CMSEnvelopedData) envel.getObject();
				m_cypherRequest = new CSPLibNET.quicklib2.asn.stream.CypherRequest(env.encryptedContentInfo.encrAlg, message_key, false);

				if (dke != null && m_cypherRequest.cypherAlg.getObject() is Interface.StoreDKE)
				{
					(m_cypherRequest.cypherAlg.getObject() is Interface.StoreDKE ? (Interface.StoreDKE) m_cypherRequest.cypherAlg.getObject() : null).setDKE(dke);
				}
			}
			catch (Exception e)
			{
				throw new CryptoLibException(2044, "DecryptKey " + e);
			}
		}
	}

	public class StreamCypherContext : StreamBaseContext
	{

		/// <summary>
		/// The decoded encrypt flag sets the direction. The block size is read once after
		/// initialization and cached.
		/// </summary>
		public StreamCypherContext(byte[] cypherRequest) : base()
		{
			try
			{
				m_cypherRequest.DecodeByteArray(cypherRequest);
				// The cast fails for algorithms that are not stream ciphers and is reported as a
				// format error.
				Interface.StreamCypher scypher = (Interface.StreamCypher) m_cypherRequest.cypherAlg.getObject();
				scypher.InitCypher(m_cypherRequest.cypherKey.value, m_cypherRequest.encrypt.value);
				m_cypher = scypher;
				m_blockSize = m_cypher.GetBlockSize();
			}
			catch (Exception e)
			{
				throw new CryptoLibException(2006, "StreamCypherContext: error cypherRequest format " + e);
			}
		}

		public int GetBlockSize()
		{
			return m_blockSize;
		}

		/// <summary>
		/// A null result from the cipher is mapped to an empty array, so callers can always use
		/// Length.
		/// </summary>
		public byte[] ProcessData(byte[] input)
		{
			if (m_cypher == null)
			{
				throw new CryptoLibException("StreamCypherContext::processData: cypher already finalized");
			}
			byte[] result = m_cypher.ProcessCypher(input);
			if (result != null)
			{
				return result;
			}
			return new byte[0];
		}
		public byte[] FinalData()
		{

			if (m_cypher == null)
			{
				throw new CryptoLibException("StreamCypherContext::finalData: cypher already finalized");
			}
			// This output is the last piece of data, so callers must append it after all earlier
			// ProcessData output.
			byte[] result = m_cypher.FinalCypher();
			// After finalizing, both ProcessData and FinalData throw.
			m_cypher = null;
			if (result != null)
			{
				return result;
			}
			return new byte[0];
		}

		protected CSPLibNET.quicklib2.asn.stream.CypherRequest m_cypherRequest = new CSPLibNET.quicklib2.asn.stream.CypherRequest();

		protected Interface.StreamCypher m_cypher;
		protected int m_blockSize;
	}

	/// <summary>
	/// Wraps a stream in one direction: in Read mode, bytes read from it are passed through the
	/// cipher context; in Write mode, written bytes are transformed before being passed on. One
	/// cipher context serves one pass.
	/// </summary>
	public class CypherStream : Stream
	{
		public enum Mode
		{
			Read,
			Write
		}

		public CypherStream(Stream stream, StreamCypherContext cypherContext, Mode mode) : base()
		{
			ctx = cypherContext;
			this.stream = stream;
			this.mode = mode;
		}

		/// <exception cref="System.IO.IOException"></exception>
		public override int Read(byte[] buffer, int offset, int count)
		{
			if (mode != CypherStream.Mode.Read)
			{
				throw new System.NotSupportedException("Can't read: Cypherstream is not in Mode::Read");
			}
			// Output left over from an earlier call is returned first.
			int r = Math.Min(tail.Length, count);
			if (r > 0)
			{
				Utils.bytearraycopy(tail, 0, buffer, offset, r);
				offset += r;
				count -= r;
				Utils.bytearraycopy(tail, r, tail, 0, tail.Length - r);
				Array.Resize(ref tail, tail.Length - r);
			}
			// After the end of input, only buffered output is returned, and 0 signals the end.
			if (count == 0 || isFinalized)
			{
				return r;
			}
			// The first read uses the caller's size; later reads use the cipher block size.
			int inputBlockSize = count;
			// Example with count 100 and block size 8: 100 input bytes are read first. If
			// ProcessData returns 96 bytes, count drops to 4. The next 8-byte read is then
			// processed, and any output beyond 4 bytes goes to tail.
			while (count > 0)
			{
				byte[] buf = new byte[inputBlockSize];
				int nRead = stream.Read(buf, 0, buf.Length);
				// A zero-byte read is taken as end of input. The cipher is finalized only once,
				// because isFinalized short-circuits every later call.
				if (nRead == 0)
				{
					tail = Utils.arrayconcat(tail, ctx.FinalData());
					isFinalized = true;
					// At end of input the final block is buffered and served by the recursive
					// call.
					return r + Read(buffer, offset, count);
				}
				// Short reads are trimmed so the cipher sees only the bytes actually read.
				if (nRead < buf.Length)
				{
					Array.Resize(ref buf, nRead);
				}
				byte[] outBuffer = ctx.ProcessData(buf);
				if (outBuffer.Length > count)
				{
					// Output beyond the requested count is kept for the next Read.
					tail = Utils.arrayconcat(tail, Utils.subarray(outBuffer, count, outBuffer.Length - count));
					Array.Resize(ref outBuffer, count);
				}
				Utils.bytearraycopy(outBuffer, 0, buffer, offset, outBuffer.Length);
				r += outBuffer.Length;
				offset += outBuffer.Length;
				count -= outBuffer.Length;
				inputBlockSize = ctx.GetBlockSize();
			}
			return r;
		}

		/// <exception cref="System.IO.IOException"></exception>
		public override void Write(byte[] buffer, int offset, int count)
		{
			if (mode != CypherStream.Mode.Write || isFinalized)
			{
				throw new System.NotSupportedException("Can't write: Cypherstream is in Mode::Read or already flushed");
			}
			if (count <= 0)
			{
				return;
			}
			byte[] wbuf = offset == 0 && count == buffer.Length ? buffer : Utils.subarray(buffer, offset, count);
			// The output goes to the wrapped stream at once and may be empty if the cipher returns
			// no bytes for this chunk.
			byte[] data = ctx.ProcessData(wbuf);
			stream.Write(data, 0, data.Length);
		}

		/// <exception cref="System.IO.IOException"></exception>
		public override void Flush()
		{
			// Flush ends encryption for good: the final block is written once and later writes
			// throw.
			if (mode == CypherStream.Mode.Write && !isFinalized)
			{
				stream.Write(tail, 0, tail.Length);
				tail = ctx.FinalData();
				isFinalized = true;
				stream.Write(tail, 0, tail.Length);
				Array.Resize(ref tail, 0);
			}
		}

		/// <summary>
		/// Disposing a write-mode stream finalizes the cipher through Flush. The wrapped stream
		/// itself is neither flushed nor closed here.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Flush();
			}
			base.Dispose(disposing);
		}

		public override bool CanRead
		{
			get
			{
				return mode == CypherStream.Mode.Read;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return mode == CypherStream.Mode.Write;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return false;
			}
		}

		/// <exception cref="System.IO.IOException"></exception>
		public override long Seek(long offset, System.IO.SeekOrigin origin)
		{
			throw new System.NotSupportedException("not supported Seek");
		}

		public override void SetLength(long value)
		{
			throw new System.NotSupportedException("not supported SetLength");
		}

		public override long Position
		{
			get
			{
				throw new System.NotSupportedException("not supported get Position");
			}
			set
			{
				throw new System.NotSupportedException("not supported set Position");
			}
		}

		public override long Length
		{
			get
			{
				throw new System.NotSupportedException("not supported get Position");
			}
		}

		private StreamCypherContext ctx;
		private Stream stream;
		private CypherStream.Mode mode;
		/// <summary>
		/// In Read mode, holds transformed bytes not yet handed to the caller.
		/// </summary>
		private byte[] tail = new byte[0];
		/// <summary>
		/// Once set, reads only drain tail and writes throw.
		/// </summary>
		private bool isFinalized;
	}

	/// <summary>
	/// Write-only sink that hashes every byte written; reading, seeking and position access throw.
	/// </summary>
	public class HashStream : Stream
	{
		public HashStream(StreamHashContext hashContext) : base()
		{
			ctx = hashContext;
		}

		/// <summary>
		/// Finishes the hashing in the context, so any Write after this call fails inside
		/// UpdateHash.
		/// </summary>
		public byte[] HashResponse()
		{
			return ctx.HashResponse();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			throw new System.NotSupportedException("not supported Read");
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			if (count <= 0)
			{
				return;
			}
			// A copy is made only when the buffer is not used whole.
			byte[] wbuf = offset == 0 && count == buffer.Length ? buffer : Utils.subarray(buffer, offset, count);
			ctx.UpdateHash(wbuf);
		}

		/// <summary>
		/// Bytes go straight to the hashers, so there is nothing to flush.
		/// </summary>
		public override void Flush()
		{

		}

		public override bool CanRead
		{
			get
			{
				return false;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return true;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return false;
			}
		}

		public override long Seek(long offset, System.IO.SeekOrigin origin)
		{
			throw new System.NotSupportedException("not supported Seek");
		}

		public override void SetLength(long value)
		{
			throw new System.NotSupportedException("not supported SetLength");
		}

		public override long Position
		{
			get
			{
				throw new System.NotSupportedException("not supported get Position");
			}
			set
			{
				throw new System.NotSupportedException("not supported set Position");
			}
		}

		public override long Length
		{
			get
			{
				throw new System.NotSupportedException("not supported get Position");
			}
		}
		private StreamHashContext ctx;
	}

	/// <summary>
	/// Pairs a container with a request. Both arrays are stored and returned by reference, and
	/// ToString prints them as a JSON object with the fields container and request.
	/// </summary>
	public class ContRequestBlock : JsonPrinter.Printable
	{


		public ContRequestBlock(byte[] cont, byte[] request)
		{
			this.cont = cont;
			this.request = request;
		}

		public byte[] getContainer()
		{
			return cont;
		}

		public byte[] getRequest()
		{
			return request;
		}

		public override string ToString()
		{
			return JsonPrinter.Print(this);
		}

		public void printJson(JsonPrinter printer)
		{
			JsonPrinter pr = printer.openObjectPrinter();
			pr.printField("container", cont);
			pr.printField("request", request);
			pr.closePrinter();
		}

		public byte[] cont;
		public byte[] request;
	}

}
