/*
 * Acts as a private key whose signing and key agreement are done by a remote signer. Sign and
 * key-agreement calls hash locally where needed and record the hash, algorithm, input key, peer
 * key and ukm into the request whose id equals m_activeRequestId. They return only a request id or
 * an encoded Null. The caller must first create a request with createSignatureRequest or
 * createKeyExchangeRequest, select it with setActiveRequestId, and call set so m_pkInfo can supply
 * the key's algorithm. GetRequests encodes the whole list for the remote side. LoadResponses
 * decodes the reply, matches each response to a request by position and id, and writes the results
 * into the CMS, OCSP or request objects that each request references.
 */
using System;
using CSPLibNET.quicklib2.asn.remote;

namespace CSPLibNET.quicklib2.asn
{
/// <summary>
/// Permissions information and handler for remote kernel.
/// </summary>
public class RemoteKeyInfo : Interface.PrivateKeyInfo
{
    /// <summary>
    /// Construct remote kernel with given key identifier.<br/>
    /// Remote kernel typically redirect all requests to remote signer,<br/>
    /// and put responses to embedded request.
    /// </summary>
    /// <param name="keyId">Unique key identifier. Used by remote signer to identify key.</param>
    public RemoteKeyInfo(byte[] keyId) => m_requests.keyId.setValue(keyId);

    /// <summary>
    /// Retrieves key identifier.
    /// </summary>
    /// <param name="ver">NOT USED.</param>
    /// <returns>Unique key identifier.</returns>
    public byte[] getPublicKeyId(int ver = 0) => m_pkInfo.getKeyId(0);

    /// <inheritdoc />
    public Codec getAlgObject() => m_pkInfo.alg.getObject();

    /// <inheritdoc />
    public string getAlgOid() => m_pkInfo.alg.oid.getValue();

    /// <inheritdoc />
    public virtual Signer getSigner() => (Signer)getAlgObject();

    /// <inheritdoc />
    public virtual Hasher getHasher() => ((Signer)getAlgObject()).getHasher();

    /// <inheritdoc />
    public virtual byte[] EvalDataSign(byte[] message, ObjectToken signerAlg, ObjectToken hasherAlg)
    {
        // Works on a new token built from signerAlg, and calls getObjectAnyway before getObject is
        // type-checked; the same token is later copied into the request.
        ObjectToken _signerAlg = new ObjectToken(signerAlg);
        _signerAlg.getObjectAnyway();

        if (_signerAlg.getObject() is Signer)
        {
            Signer _signer = (Signer)_signerAlg.getObject();
            // Parameters are validated against the algorithm object of m_pkInfo, so set must have
            // been called before any signing.
            if (!_signer.ValidateParameters(getAlgObject()))
            {
                throw new CryptoLibException(2022, "RemoteKeyInfo::EvalDataSign. Unacceptable signer parameters");
            }

            // Lookup throws if no request has the active id, so a request must be created and
            // selected first; a request whose hash is already set counts as used and is refused,
            // so each signature request carries one hash.
            SignatureRequest sr = findSignatureRequest(m_activeRequestId);
            if (sr.hash.getValue() != null)
            {
                throw new CryptoLibException(2022, "RemoteKeyInfo::EvalDataSign. Request id already exists");
            }

            // An explicit hasherAlg overrides the signer's own hasher; if it does not resolve to a
            // Hasher, the call fails with 2025 instead of falling back.
            if (hasherAlg != null)
            {
                ObjectToken _hasherAlg = new ObjectToken(hasherAlg);
                _hasherAlg.getObjectAnyway();
                if (_hasherAlg.getObject() is Hasher)
                {
                    Hasher _hasher = (Hasher)_hasherAlg.getObject();
                    if (!_hasher.ValidateParameters(getAlgObject()))
                    {
                        throw new CryptoLibException(2022, "RemoteKeyInfo::EvalDataSign. Unacceptable hasher parameters");
                    }

                    // The message is hashed locally; only the hash goes into the request for the
                    // remote signer.
                    sr.hash.setValue(_hasher.EvalHash(message));
                }
                else
                {
                    throw new CryptoLibException(2025, "RemoteKeyInfo::EvalDataSign. No hasher available");
                }
            }
            else
            {
                sr.hash.setValue(_signer.getHasher().EvalHash(message));
            }

            // Copying the algorithm lets the remote side know which signer to apply to the stored
            // hash.
            sr.signerAlg.CopyFrom(_signerAlg);
            sr.updated();

            // The result is the request id wrapped as an encoded OctetString, not a signature; the
            // real signature arrives later through LoadResponses.
            return new OctetString(sr.id.getValue()).EncodeByteArray();
        }
        else
        {
            throw new CryptoLibException(2026, "PublickeyInfo::EvalDataSign. No signer available");
        }
    }

    /// <inheritdoc />
    public byte[] EvalHashSign(byte[] hash, ObjectToken signerAlg)
    {
        // Same flow as EvalDataSign, but the caller supplies the hash, which is stored as given
        // with no hasher involved.
        ObjectToken _signerAlg = new ObjectToken(signerAlg);
        _signerAlg.getObjectAnyway();
        if (_signerAlg.getObject() is Signer)
        {
            Signer _signer = (Signer)_signerAlg.getObject();
            if (!_signer.ValidateParameters(getAlgObject()))
            {
                throw new CryptoLibException(2022, "RemoteKeyInfo::EvalDataSign. Unacceptable signer parameters");
            }

            SignatureRequest sr = findSignatureRequest(m_activeRequestId);
            if (sr.hash.getValue() != null)
            {
                throw new CryptoLibException(2022, "RemoteKeyInfo::EvalDataSign. Request id already exists");
            }

            sr.hash.setValue(hash);
            sr.signerAlg.CopyFrom(_signerAlg);
            sr.updated();

            return new OctetString(sr.id.getValue()).EncodeByteArray();
        }
        else
        {
            throw new CryptoLibException(2026, "PublickeyInfo::EvalDataSign. No signer available");
        }
    }

    /// <inheritdoc />
    public byte[] EvalDataHash(byte[] message)
    {
        // Any failure is rewrapped as error 2041 carrying the original text, including the cast
        // failure when the algorithm object is not a Signer.
        try
        {
            return getHasher().EvalHash(message);
        }
        catch (Exception e)
        {
            throw new CryptoLibException(2041, "PrivateKeyInfo.EvalDataHash: " + e.ToString());
        }
    }

    /// <summary>
    /// Id of the request the next sign or key-agreement call fills; null until setActiveRequestId
    /// is called.
    /// </summary>
    private byte[] m_activeRequestId;
    /// <summary>
    /// Null until set is called; supplies the algorithm for getAlgObject, getAlgOid and the Dstu
    /// check in LoadResponses.
    /// </summary>
    private PublicKeyInfo m_pkInfo;

    /// <summary>
    /// Holds the key id from the constructor plus both request lists; list order defines the order
    /// responses must follow.
    /// </summary>
    private Requests m_requests = new Requests();
    /// <summary>
    /// Reused on every LoadResponses call by decoding into the same object.
    /// </summary>
    private Responses m_responses = new Responses();

    // --------------------------------------------------------------
    /// <inheritdoc />
    public byte[] EncryptKeyAgree(KeyExchanger keyExchanger, byte[] key, byte[] publicKey, byte[] ukm)
    {
        // As with signatures, a request whose inputKey is already set is refused, so each
        // key-exchange request is filled once.
        KeyExchangeRequest res = findKeyExchangeRequest(m_activeRequestId);
        if (res.inputKey.getValue() != null)
        {
            throw new CryptoLibException(2002, "RemoteKeyInfo.EncryptKeyAgree. Request id already exists");
        }

        res.inputKey.setValue(key);
        // The flag selects how LoadResponses places the result: into the CMS recipient's encrypted
        // key when true, into decryptionKey when false.
        res.encryption.value = true;

        // The exchanger must be both a Codec and a StoreOid, so it can be recreated under its OID
        // in the request's keyExchanger token and encoded.
        if (keyExchanger is Codec && keyExchanger is StoreOid)
        {
            Codec cc = (Codec)keyExchanger;
            StoreOid soid = (StoreOid)keyExchanger;
            res.keyExchanger.CreateObject(soid.getOID()).CopyFrom(cc);
        }
        else
        {
            throw new CryptoLibException(2023, "RemoteKeyInfo::EncryptKeyAgree. Can't encode key exchanger object");
        }

        res.publicKey.setValue(publicKey);
        res.ukm.setValue(ukm);
        res.updated();

        // Returns the raw request id, unlike the signing methods, which wrap it in an OctetString.
        return res.id.getValue();
    }

    /// <inheritdoc />
    public byte[] DecryptKeyAgree(KeyExchanger keyExchanger, byte[] key, byte[] publicKey, byte[] ukm)
    {
        KeyExchangeRequest res = findKeyExchangeRequest(m_activeRequestId);
        if (res.inputKey.getValue() != null)
        {
            throw new CryptoLibException(2002, "RemoteKeyInfo.DecryptKeyAgree. Request id already exists");
        }

        res.inputKey.setValue(key);
        res.encryption.value = false;

        if (keyExchanger is Codec && keyExchanger is StoreOid)
        {
            Codec cc = (Codec)keyExchanger;
            StoreOid soid = (StoreOid)keyExchanger;
            res.keyExchanger.CreateObject(soid.getOID()).CopyFrom(cc);
        }
        else
        {
            throw new CryptoLibException(2023, "RemoteKeyInfo::DecryptKeyAgree. Can't encode key exchanger object");
        }

        res.publicKey.setValue(publicKey);
        res.ukm.setValue(ukm);
        res.updated();

        // Only an encoded Null is returned; the agreed key becomes available in the request's
        // decryptionKey after LoadResponses.
        return new Null().EncodeByteArray();
    }
    // --------------------------------------------------------------
    // CSPLibNET.quicklib2.interface.PrivateKeyInfo implementation
    /// <inheritdoc />
    public void set(byte[] privateKey, PublicKeyInfo pki)
    {
        // privateKey is not used; only the public key info is kept, in a fresh PublicKeyInfo.
        m_pkInfo = new PublicKeyInfo();
        m_pkInfo.CopyFrom(pki);
    }

    /// <inheritdoc />
    public virtual byte[] getBytes() => null;

    /// <inheritdoc />
    public virtual void setBytes(byte[] value) { }
    // --------------------------------------------------------------
    // Access
    /// <summary>
    /// Sets active request, which is typically points to current stream node id.
    /// </summary>
    /// <param name="id">Request id to point to.</param>
    public void setActiveRequestId(byte[] id) => m_activeRequestId = id;

    /// <summary>
    /// Retrieve active request of this kernel.
    /// </summary>
    /// <returns>Active request identifier.</returns>
    public byte[] GetActiveRequestId() => m_activeRequestId;

    /// <summary>
    /// Creates and initializes signature request and add it to requests list.
    /// </summary>
    /// <returns>Referenced object.</returns>
    /// <see cref="Requests"/>
    /// <see cref="SignatureRequest"/>
    public SignatureRequest createSignatureRequest()
    {
        // The id is 16 random bytes. Appending fixes the request's position, which its response
        // must share. LoadResponses also needs token (and signerIndex for CMS) set on the returned
        // object once a hash is stored.
        SignatureRequest sr = new SignatureRequest(new Dstu4145Rng().NextBytes(16));
        m_requests.signatures.add(sr);
        return sr;
    }

    /// <summary>
    /// Retrieve signature by id.
    /// </summary>
    /// <param name="id">Request id.</param>
    /// <returns>Referenced object.</returns>
    /// <exception cref="CryptoLibException">Exception thrown if <c>id</c> is not found.</exception>
    /// <see cref="Requests"/>
    /// <see cref="SignatureRequest"/>
    public SignatureRequest findSignatureRequest(byte[] id)
    {
        // Linear search comparing id bytes; the first match is returned.
        for (int i = 0; i < m_requests.signatures.count(); i++)
        {
            SignatureRequest sh = (SignatureRequest)m_requests.signatures.at(i);
            if (Utils.Equals(sh.id.getValue(), id))
            {
                return sh;
            }
        }

        // The missing id is reported in hex.
        throw new CryptoLibException("No SignatureRequest found with id " + Codec.toHexString(id));
    }

    /// <summary>
    /// Removes signature request identified by id.
    /// </summary>
    /// <param name="id">Request id.</param>
    /// <returns>Referenced object.</returns>
    /// <see cref="Requests"/>
    /// <see cref="SignatureRequest"/>
    public bool removeSignatureRequest(byte[] id)
    {
        // Removes only the first request with a matching id; returns false if none matches.
        for (int i = 0; i < m_requests.signatures.count(); i++)
        {
            SignatureRequest sr = (SignatureRequest)m_requests.signatures.at(i);
            if (Utils.Equals(sr.id.getValue(), id))
            {
                m_requests.signatures.del(i);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Creates and initializes key exchange request and add it to requests list.
    /// </summary>
    /// <returns>Referrenced object.</returns>
    /// <see cref="Requests"/>
    /// <see cref="KeyExchangeRequest"/>
    public KeyExchangeRequest createKeyExchangeRequest()
    {
        // Same scheme as signature requests: 16 random id bytes, appended to the end of
        // keyExchanges.
        KeyExchangeRequest sr = new KeyExchangeRequest(new Dstu4145Rng().NextBytes(16));
        m_requests.keyExchanges.add(sr);
        return sr;
    }

    /// <summary>
    /// Retrieve keys exchange by id.
    /// </summary>
    /// <param name="id">Request id.</param>
    /// <returns>Referenced object.</returns>
    /// <exception cref="CryptoLibException">Exception thrown if <c>id</c> is not found.</exception>
    /// <see cref="Requests"/>
    /// <see cref="KeyExchangeRequest"/>
    public KeyExchangeRequest findKeyExchangeRequest(byte[] id)
    {
        for (int i = 0; i < m_requests.keyExchanges.count(); i++)
        {
            KeyExchangeRequest kr = (KeyExchangeRequest)m_requests.keyExchanges.at(i);
            if (Utils.Equals(kr.id.getValue(), id))
            {
                return kr;
            }
        }

        throw new CryptoLibException("No KeyExchangeRequest found with id " + Codec.toHexString(id));
    }

    /// <summary>
    /// Removes key exchange request identified by id.
    /// </summary>
    /// <param name="id">Key exchange request id.</param>
    public bool removeKeyExchangeRequest(byte[] id)
    {
        // Follows the chain of requests. For example, if A has chainedRequestId B and B has none,
        // the first pass deletes A and moves to B, and the second deletes B and stops. The scan
        // also stops when an id is not found.
        byte[] id_current = id;
        bool flagContinue = true;
        while (flagContinue)
        {
            flagContinue = false;
            for (int i = 0; i < m_requests.keyExchanges.count(); i++)
            {
                KeyExchangeRequest kr = (KeyExchangeRequest)m_requests.keyExchanges.at(i);
                if (Utils.Equals(kr.id.getValue(), id_current))
                {
                    id_current = kr.chainedRequestId;
                    flagContinue = (id_current != null);
                    m_requests.keyExchanges.del(i);
                    // The break restarts the scan from the start, because del shifts the indices
                    // of later entries.
                    break;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Checks if there are any requests remained.
    /// </summary>
    /// <returns>Non-negative integer request count.</returns>
    public int GetEffectiveRequestsCount()
    {
        // Counts only filled requests: signatures with a hash and key exchanges with an input key.
        // Created but unused requests are still encoded by GetRequests but not counted here.
        int res = 0;

        for (int i = 0; i < m_requests.signatures.count(); i++)
        {
            SignatureRequest req = (SignatureRequest)m_requests.signatures.at(i);
            if (req.hash.getValue() != null)
            {
                res++;
            }
        }

        for (int i = 0; i < m_requests.keyExchanges.count(); i++)
        {
            KeyExchangeRequest req = (KeyExchangeRequest)m_requests.keyExchanges.at(i);
            // Key exchange requests count only once an input key has been set.
            if (req.inputKey.getValue() != null)
            {
                res++;
            }
        }

        return res;
    }

    /// <summary>
    /// Encodes requests that must be sent to remote signer.
    /// </summary>
    /// <returns>ASN.1 encoded object.</returns>
    public byte[] GetRequests() => m_requests.EncodeByteArray();

    /// <summary>
    /// Completes requests by response.<br/>
    /// Assigns signatures and encrypted keys.
    /// </summary>
    /// <param name="encoded_response">ASN.1 object that was received from remote signer.</param>
    public void LoadResponses(byte[] encoded_response)
    {
        // Decoding replaces the previous content of m_responses.
        m_responses.DecodeByteArray(encoded_response);

        // Responses are matched by position, so the counts must be equal, and each id is checked
        // against the request at the same index.
        if (m_responses.signatures.count() != m_requests.signatures.count())
        {
            throw new CryptoLibException("RemoteKeyInfo::LoadResponses. Invalid response signatures count");
        }

        for (int i = 0; i < m_responses.signatures.count(); i++)
        {
            SignatureRequest rq = (SignatureRequest)m_requests.signatures.at(i);
            SignatureResponse rp = (SignatureResponse)m_responses.signatures.at(i);

            if (!Utils.Equals(rp.id.getValue(), rq.id.getValue()))
            {
                throw new CryptoLibException("RemoteKeyInfo::LoadResponses. Invalid SignatureResponse id");
            }

            // Requests that were never filled are skipped, and their responses are ignored.
            if (rq.hash.getValue() != null)
            {
                // The request's token decides where the signature goes: a CMS signed data at
                // signerIndex or an OCSP request; any other object, or no object, is rejected.
                if (rq.token.hasObject() && rq.token.getObject() is CMSSignedData)
                {
                    CMSSignedData signedData = (CMSSignedData)rq.token.getObject();

                    // signerIndex must be below the signerInfos count; an entry that is not a
                    // SignerInfo leaves the request unchanged, including its status.
                    if (signedData.signerInfos.count() > rq.signerIndex)
                    {
                        Token signer = signedData.signerInfos.at(rq.signerIndex);
                        if (signer is SignerInfo)
                        {
                            SignerInfo si = (SignerInfo)signer;
                            byte[] signature = rp.signature.getValue();
                            // Only status 0 writes the signature, but response_status is recorded
                            // for any status.
                            if (rp.status.value == 0)
                            {
                                // For Dstu signer OIDs the returned bytes are themselves an
                                // encoded OCTET STRING and are unwrapped to their contents before
                                // being stored.
                                if (Dstu4145Signer.isDstu(m_pkInfo.alg.getSignerOID()))
                                {
                                    OctetString os = new OctetString();
                                    os.DecodeByteArray(signature);
                                    signature = os.getValue();
                                }

                                si.signature.setValue(signature);
                            }

                            rq.response_status = rp.status.value;
                        }
                    }
                    else
                    {
                        throw new CryptoLibException("RemoteKeyInfo::LoadResponses. Invalid Response: SignerInfo index");
                    }
                }
                else if (rq.token.hasObject() && rq.token.getObject() is OCSPRequest)
                {
                    // For OCSP the signature is stored whatever the status.
                    OCSPRequest ocspReq = (OCSPRequest)rq.token.getObject();
                    byte[] signature = rp.signature.getValue();
                    ocspReq.signature.setValue(signature);
                    rq.response_status = rp.status.value;
                }
                else
                {
                    throw new CryptoLibException("RemoteKeyInfo::LoadResponses. Invalid envelope type");
                }
            }
        }

        // This check runs after the signature results are already written, so a mismatch here
        // leaves them in place.
        if (m_responses.keyExchanges.count() != m_requests.keyExchanges.count())
        {
            throw new CryptoLibException("RemoteKeyInfo::LoadResponses. Invalid response keyExchanges count");
        }

        // Declared outside the loop so that a request with a null token reuses the token of the
        // previous filled request.
        ObjectToken token = null;
        for (int i = 0; i < m_responses.keyExchanges.count(); i++)
        {
            KeyExchangeRequest rq = (KeyExchangeRequest)m_requests.keyExchanges.at(i);
            KeyExchangeResponse rp = (KeyExchangeResponse)m_responses.keyExchanges.at(i);

            if (!Utils.Equals(rp.id.getValue(), rq.id.getValue()))
            {
                throw new CryptoLibException("RemoteKeyInfo::LoadResponses. Invalid KeyExchangeResponse id");
            }

            if (rq.inputKey.getValue() != null)
            {
                if (rq.token != null)
                {
                    token = rq.token;
                }

                // The token must hold CMSEnvelopedData for both encryption and decryption
                // requests.
                if (!token.hasObject() || !(token.getObject() is CMSEnvelopedData))
                {
                    throw new CryptoLibException("RemoteKeyInfo::LoadResponses. Invalid envelope type");
                }

                CMSEnvelopedData ceds = (CMSEnvelopedData)token.getObject();

                // For encryption, the result key goes into the recipient at recipientIndex,
                // written only with status 0 and when its kari encryption algorithm is a
                // KeyExchanger.
                if (rq.encryption.value)
                {
                    if (ceds.recipientInfos.count() > rq.recipientIndex)
                    {
                        Token recp = ceds.recipientInfos.at(rq.recipientIndex);
                        if (recp is RecipientInfo)
                        {
                            RecipientInfo ri = (RecipientInfo)recp;
                            if (rp.status.value == 0)
                            {
                                KeyAgreeRecipientInfo kari = ri.kari;
                                if (kari.encrAlg.getObject() is KeyExchanger)
                                {
                                    if (kari.keys.count() > 0)
                                    {
                                        // Always the first RecipientEncryptedKey of the key-agree
                                        // info is filled.
                                        int ri_index = 0;
                                        RecipientEncryptedKey rek = (RecipientEncryptedKey)kari.keys.at(ri_index);
                                        rek.encryptedKey.setValue(rp.resultKey.getValue());
                                    }
                                    else
                                    {
                                        throw new CryptoLibException(2028, "DecryptData: Can't decrypt with algorithm " + kari.encrAlg.getoid());
                                    }
                                }
                            }
                        }
                        else
                        {
                            throw new CryptoLibException("RemoteKeyInfo::LoadResponses. Invalid recipient info #" + rq.recipientIndex.ToString());
                        }
                    }
                    else
                    {
                        throw new CryptoLibException("RemoteKeyInfo::LoadResponses. Invalid Response: SignerInfo index " + rq.recipientIndex.ToString());
                    }
                }
                else
                {
                    // For decryption the result key is stored whatever the status, and
                    // response_status is set right after.
                    rq.decryptionKey = rp.resultKey.getValue();
                }

                // Only filled requests get a status; others keep the value 2002 set by the
                // RequestBase constructor.
                rq.response_status = rp.status.value;
            }
        }
    }
}
}
