using System;

namespace CSPLibNET2
{
    /// <summary>
    /// 1.3.6.1.5.5.7.48.1.2 OcspNonce
    /// 
    /// </summary>
    /// The nonce cryptographically binds a request and a response to prevent replay attacks
    public class OcspNonceExt : Extension
    {
        public OcspNonceExt()
        {
        }
        public static new string getoid()
        {
            return "1.3.6.1.5.5.7.48.1.2";
        }

        public override object Clone()
        {
            return new OcspNonceExt();
        }
        /// <summary>
        /// Returns the stored bytes as they are. Import stores a DER OCTET STRING wrapping the
        /// random bytes, not the raw bytes themselves.
        /// </summary>
        public byte[] getNonce()
        {
            return pars.value;
        }
        public void setNonce(byte[] nonce)
        {
            pars.value = nonce;
            pars.updated();
        }
    }
#if CSPLIB_DUPLICATE
    /// <summary>
    /// OCSP request: a tbsRequest, followed by an optional [0] signature block made of the
    /// algorithm, the signature bits and optional [0] certificates.
    /// </summary>
    public class OCSPRequest : Sequence
    {
        public static OCSPRequest factory = new OCSPRequest();
        public Sequence tbsRequest = new Sequence();
        public Sequence optSignature = new Sequence();
        public bool includeCert;
        public bool includeVersion;
        public ShortInteger version = new ShortInteger();
        public GeneralNames requestorName = new GeneralNames();
        public Sequence requestList = new Sequence();
        public ObjectTokenList extensions = new ObjectTokenList();
        public ObjectToken signatureAlg = new ObjectToken();
        public BitString signature = new BitString();
        public Sequence certs = new Sequence();
        /// <summary>
        /// для формирования точки равенства
        /// если истина - добавляем в
		///	запрос Nonce см. OcspNonceExt
        /// </summary>
        public bool includeNonce = true;

        public OCSPRequest()
        {
            // Tags follow the request layout: [0] version, [1] requestorName, the list of single
            // requests, and [2] extensions.
            this.tbsRequest.add(Token.EXPLICIT(128, version.optional()).optional())
            .add(Token.IMPLICIT(161, this.requestorName.optional()))
            .add(this.requestList.of((CSPLibNET2.Request)CSPLibNET2.Request.factory))
            .add(Token.EXPLICIT(130, extensions.of(Certificate.ExtensionToken).optional()))
            ;

            // The signature algorithm is encoded without parameters because of NoParams.
            this.optSignature.add(signatureAlg.NoParams()).add(signature).add(Token.EXPLICIT(128, certs.of(Certificate.factory).optional()));
            this.add(tbsRequest).add(Token.EXPLICIT(128, optSignature.optional()).optional());
        }
        public override object Clone()
        {
            return new OCSPRequest();
        }

        /// <summary>
        /// конструирует запрос на проверку состояния по заданному сертификату
        /// </summary>
        /// <param name="cert"></param>
        public void Import(Certificate cert)
        {
            // The version is written as v1 (encoded 0) only if includeVersion is set; otherwise the field is
            // left optional and omitted.
            if (this.includeVersion)
            {
                this.version.value = 0;
            }
            else
            {
                this.version.optional();
            }
            this.requestList.clear();
            this.requestorName.clear();
            Request rq = new Request();
            // Certificate IDs always name the GOST 34.311 hash. The name hash is computed by the
            // certificate's own key info, which is assumed to use that hash.
            rq.reqCert.hashAlgorithm.CreateObject(Gost34311Hasher.getoid());
            rq.reqCert.issuerKeyHash.value = cert.getAuthorityKeyId();
            rq.reqCert.issuerNameHash.value = cert.pkinfo.EvalDataHash(cert.issuer.getEncoded());
            rq.reqCert.serialNumber.value = cert.serialNumber.value;

            requestList.add(rq);
            // Any earlier extensions are dropped, so the count check below is always true and a
            // fresh nonce is made on each Import.
            this.extensions.clear();
            extensions.optional();
            if (includeNonce && extensions.count() == 0)
            {
                OcspNonceExt o = (OcspNonceExt)extensions.put(OcspNonceExt.getoid());
                if (o != null)
                {
                    OctetString noncedata = new OctetString();
                    // 20 random bytes, wrapped as an OCTET STRING before being stored as the
                    // extension value.
                    noncedata.setValue((new Dstu4145Rng()).NextBytes(20));
                    o.setNonce(noncedata.getEncoded());
                }
            }
            // Importing leaves the request unsigned until SetSignature is called.
            this.optSignature.optional();
        }
        /// <summary>
        /// конструирует запрос на проверку состояния по заданным сертификатам
        /// </summary>
        /// <param name="certs"></param>
        public void Import(Certificate[] certs)
        {
            if (this.includeVersion)
            {
                this.version.value = 0;
            }
            else
            {
                this.version.optional();
            }
            this.requestList.clear();
            this.requestorName.clear();
            for (int i = 0; i < certs.Length; i++)
            {
                Certificate cert = certs[i];
                Request rq = new Request();
                rq.reqCert.hashAlgorithm.CreateObject(Gost34311Hasher.getoid());
                rq.reqCert.issuerKeyHash.value = cert.getAuthorityKeyId();
                rq.reqCert.issuerNameHash.value = cert.pkinfo.EvalDataHash(cert.issuer.getEncoded());
                rq.reqCert.serialNumber.value = cert.serialNumber.value;

                requestList.add(rq);
            }
            this.extensions.clear();
            extensions.optional();
            if (includeNonce && extensions.count() == 0)
            {
                OcspNonceExt o = (OcspNonceExt)extensions.put(OcspNonceExt.getoid());
                if (o != null)
                {
                    OctetString noncedata = new OctetString();
                    noncedata.setValue((new Dstu4145Rng()).NextBytes(20));
                    o.setNonce(noncedata.getEncoded());
                }
            }
            this.optSignature.optional();
        }
        /// <summary>
        /// extract information from OCSP request info package
        /// may be empty structures
        /// </summary>
        /// <returns></returns>
        public UAOCSPRequestInfo getUAOCSPRequestInfo()
        {
            UAOCSPRequestInfo x = new UAOCSPRequestInfo();
            // A request counts as signed only if the signature block was updated, either by
            // SetSignature or by decoding. Only the first certificate is used for the signer key
            // ID, and a failure to read it leaves the ID unset.
            x.signed = optSignature.isupdated();
            if (x.signed)
            {
                if (this.certs.count() > 0)
                {
                    if (this.certs.at(0) is Certificate cert)
                    {
                        try
                        {
                            x.signerKeyIdentifier = Codec.toHexString(cert.getSubjectKeyId());
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            // Only the first single request is reported; use getUAOCSPRequestInfos for all of
            // them.
            if (requestList.count() >= 1)
            {
                if (this.requestList.at(0) is Request rq)
                {
                    x.issuerNameHash = Codec.toHexString(rq.reqCert.issuerNameHash.value);
                    x.issuerKeyHash = Codec.toHexString(rq.reqCert.issuerKeyHash.value);
                    x.certID = Codec.toHexString(rq.reqCert.serialNumber.value);
                }
            }
            if (extensions.isupdated())
            {
                OcspNonceExt nonce = (OcspNonceExt)extensions.get(OcspNonceExt.getoid());
                if (nonce != null)
                {
                    x.nonce = nonce.getNonce();
                }
            }
            return x;
        }
        /// <summary>
        /// export OCSP request as information objects:
        /// signature state, signer key identifier, nonce
        /// and one UAOCSPRequestInfo per requested certificate
        /// </summary>
        /// <returns></returns>
        public UAOCSPRequestInfos getUAOCSPRequestInfos()
        {
            // certInfos has one slot per request. A slot stays unset when an entry is not a
            // Request.
            UAOCSPRequestInfos reqinfos = new UAOCSPRequestInfos(requestList.count());
            if (optSignature.isupdated())
            {
                reqinfos.signed = true;
                if (this.certs.count() > 0)
                {
                    if (this.certs.at(0) is Certificate cert)
                    {
                        try
                        {
                            reqinfos.signerKeyIdentifier = Codec.toHexString(cert.getSubjectKeyId());
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

            }
            if (extensions.isupdated())
            {
                OcspNonceExt nonce = (OcspNonceExt)extensions.get(OcspNonceExt.getoid());
                if (nonce != null)
                {
                    reqinfos.nonce = nonce.getNonce();
                }
            }
            for (int i = 0; i < requestList.count(); i++)
            {
                if (requestList.at(i) is Request rq)
                {
                    UAOCSPRequestInfo x = new UAOCSPRequestInfo();
                    x.issuerNameHash = Codec.toHexString(rq.reqCert.issuerNameHash.value);
                    x.issuerKeyHash = Codec.toHexString(rq.reqCert.issuerKeyHash.value);
                    x.certID = Codec.toHexString(rq.reqCert.serialNumber.value);
                    reqinfos.certInfos[i] = x;
                }
            }

            return reqinfos;
        }

        /// <summary>
        /// evaluate OCSP request container with signature by signer.
        /// </summary>
        /// <param name="signer"></param>
        /// <param name="sk"></param>
        /// <param name="encodedCertificate"></param>
        public void SetSignature(Certificate signer, Interface.PrivateKeyInfo sk, byte[] encodedCertificate = null)
        {
            // The certificate is optional: when includeCert is set it is a copy of signer, or
            // encodedCertificate as given if that is supplied. The signature covers a fresh
            // encoding of tbsRequest, so Import must come first. Any failure is rethrown as
            // ocspresperror.
            try
            {
                this.certs.clear();
                if (this.includeCert)
                    this.certs.add((encodedCertificate == null) ? (Token) Codec.copy(signer) : new EncodedToken(encodedCertificate));
                else
                    this.certs.optional();
                signatureAlg.CreateObject(signer.GetPublicKeyOID());
                signature.value = sk.EvalDataSign(this.tbsRequest.EncodeByteArray(), signer.GetPublicKeyAlgorithm(), null);
                this.optSignature.updated();
            }
            catch (Exception ex)
            {
                throw new CryptoLibException(ErrorStatus.ocspresperror, "OCSPRequest.SetSignature:" + ex);
            }
        }

        /// <summary>
        /// verify container with given optcert.
        /// if signer is null
        /// try to find signer in certs for signatureAlg match
        /// </summary>
        /// <param name="signer"></param>
        /// <returns></returns>
        public bool VerifySignature(Certificate signer)
        {
            // An unsigned request throws ENoSignature instead of returning false.
            if (optSignature.isupdated())
            {
                if (signer != null)
                {
                    return signer.pkinfo.VerifyDataSign(
                        this.tbsRequest.getEncoded(),
                        signature.value,
                        this.signatureAlg,
                        null
                        );
                }
                // Without a signer, the first embedded certificate that verifies without a
                // CryptoLibException decides the result, even if that result is false. A
                // non-certificate entry makes the cast throw.
                for (int i = 0; i < certs.count(); i++)
                {
                    Certificate cert = (Certificate)certs.at(i);
                    if (cert != null)
                        try
                        {

                            return cert.pkinfo.VerifyDataSign(
                        this.tbsRequest.getEncoded(),
                        signature.value,
                        this.signatureAlg,
                        null
                        );
                        }
                        catch (CryptoLibException)
                        { }
                }
                throw new Interface.ENoInfo("OCSPRequest.VerifySignature: can't find signer. ");
            }
            else
                throw new Interface.ENoSignature("OCSPRequest.VerifySignature:");
        }
    }
#endif

}
