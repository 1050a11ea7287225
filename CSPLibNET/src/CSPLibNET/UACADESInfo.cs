/*
 * Holds signature-related data as strings and byte arrays: signing time, policy, content and its
 * timestamp, signer identity, the signature and its timestamp, and carried certificates, CRLs and
 * OCSP data, plus an array of reference sets. Most members are a plain field with a get/set pair.
 * The signer certificate hash is the exception: it is stored as bytes but passes through its
 * accessors as a hex string via Codec. printJson writes the fields in a fixed order and adds a
 * converted signing time. ToString returns that same JSON through JsonPrinter.Print.
 */
#pragma warning disable 1591
using System;
using CSPLibNET;

namespace CSPLibNET
{
    public class UACADESInfo : JsonPrinter.Printable
    {
        /// <summary>
        /// Stored as a string. signingTimeLocal and the JSON field "signingTimeSys" are derived
        /// from it on demand and never stored.
        /// </summary>
        public string signingTime;
        public string sigPolicy;
        public string spURI;
        public string spUserNotice;
        public byte[] contentTS;
        public byte[] content;
        public byte[] signerCert;
        public string signerSerialNumber;
        public byte[] signerCertHash;
        public string signerKeyId;
        public byte[] signatureTS;
        public byte[] signature;
        /// <summary>
        /// Each of these three arrays holds one byte array per item. Any of them can stay null,
        /// because the empty constructor sets nothing.
        /// </summary>
        public byte[][] certs;
        public byte[][] crls;
        public byte[][] ocsps;
        /// <summary>
        /// An array of UACADESrefs objects, each of which prints itself as an object listing its
        /// certificate, CRL and OCSP references.
        /// </summary>
        public UACADESrefs[] chain_refs;

        /// <summary>
        /// CSP.StringToDateLocal parses the string again on every read and nothing is cached, so
        /// changing signingTime changes this value at once.
        /// </summary>
        public DateTime? signingTimeLocal { get { return CSP.StringToDateLocal(signingTime); } }

        public UACADESInfo()
        {
        }

        /// <summary>
        /// Formatting helpers: each returns " &lt;null&gt;" plus a newline for null. Otherwise they
        /// return the string plus a newline, the reference's own ToString, or the array length in
        /// brackets, such as " [32]\n" for 32 bytes.
        /// </summary>
        internal String ToString(String s)
        {
            if (s == null) return " <null>\n";
            return s + "\n";
        }

        internal String ToString(UACADESrefs s)
        {
            if (s == null) return " <null>\n";
            return s.ToString();
        }

        internal String ToString(byte[] s)
        {
            if (s == null) return " <null>\n";
            return " [" + s.Length + "]\n";
        }

        public override String ToString()
        {
            return JsonPrinter.Print(this);
        }

        public String getSigningTime()
        {
            return signingTime;
        }

        public void setSigningTime(String signingTime)
        {
            this.signingTime = signingTime;
        }

        public string getSigPolicy()
        {
            return sigPolicy;
        }

        public void setSigPolicy(string sigPolicy)
        {
            this.sigPolicy = sigPolicy;
        }

        public string getSpURI()
        {
            return spURI;
        }

        public void setSpURI(string spURI)
        {
            this.spURI = spURI;
        }

        public string getSpUserNotice()
        {
            return spUserNotice;
        }

        public void setSpUserNotice(string spUserNotice)
        {
            this.spUserNotice = spUserNotice;
        }

        public byte[] getContentTS()
        {
            return contentTS;
        }

        public void setContentTS(byte[] contentTS)
        {
            this.contentTS = contentTS;
        }

        public byte[] getContent()
        {
            return content;
        }

        public void setContent(byte[] content)
        {
            this.content = content;
        }

        public byte[] getSignerCert()
        {
            return signerCert;
        }

        public void setSignerCert(byte[] signerCert)
        {
            this.signerCert = signerCert;
        }

        public String getSignerSerialNumber()
        {
            return signerSerialNumber;
        }

        public void setSignerSerialNumber(String signerSerialNumber)
        {
            this.signerSerialNumber = signerSerialNumber;
        }

        /// <summary>
        /// Converts the stored bytes to hex through Codec on every call; the hex form itself is
        /// never stored.
        /// </summary>
        public string getSignerCertHash()
        {
            return Codec.toHexString(this.signerCertHash);
        }

        /// <summary>
        /// Parses the hex string into bytes through Codec.fromHexString and replaces the stored
        /// array; the getter renders it back to hex.
        /// </summary>
        public void setSignerCertHash(string signerCertHash)
        {
            this.signerCertHash = Codec.fromHexString(signerCertHash);
        }

        public String getSignerKeyId()
        {
            return signerKeyId;
        }

        public void setSignerKeyId(String signerKeyId)
        {
            this.signerKeyId = signerKeyId;
        }

        public byte[] getSignatureTS()
        {
            return signatureTS;
        }

        public void setSignatureTS(byte[] signatureTS)
        {
            this.signatureTS = signatureTS;
        }

        public byte[] getSignature()
        {
            return signature;
        }

        public void setSignature(byte[] signature)
        {
            this.signature = signature;
        }

        public byte[][] getCerts()
        {
            return certs;
        }

        public void setCerts(byte[][] certs)
        {
            this.certs = certs;
        }

        public byte[][] getCrls()
        {
            return crls;
        }

        public void setCrls(byte[][] crls)
        {
            this.crls = crls;
        }

        public byte[][] getOcsps()
        {
            return ocsps;
        }

        public void setOcsps(byte[][] ocsps)
        {
            this.ocsps = ocsps;
        }

        public UACADESrefs[] getChain_refs()
        {
            return chain_refs;
        }

        public void setChain_refs(UACADESrefs[] chain_refs)
        {
            this.chain_refs = chain_refs;
        }

        #region Json
        public void printJson(JsonPrinter printer)
        {
            JsonPrinter obj = printer.openObjectPrinter();
            obj.printField("signingTime", signingTime);
            // Adds the signing time as converted by CSP.StringToDate next to the raw string, so
            // both forms appear in the output.
            obj.printField("signingTimeSys", CSP.StringToDate(signingTime));
            obj.printField("sigPolicy", sigPolicy);
            obj.printField("spURI", spURI);
            obj.printField("spUserNotice", spUserNotice);

            obj.printField("contentTS", contentTS);
            obj.printField("content", content);

            obj.printField("signerCert", signerCert);
            obj.printField("signerSerialNumber", signerSerialNumber);
            // Written as hex text, the same form getSignerCertHash returns, not as a byte array.
            obj.printField("signerCertHash", Codec.toHexString(signerCertHash));

            obj.printField("signatureTS", signatureTS);
            obj.printField("signature", signature);

            obj.printField("certs", certs);
            obj.printField("crls", crls);
            obj.printField("ocsps", ocsps);

            obj.printField("chain_refs", chain_refs);
            obj.closePrinter();
        }
        #endregion
    }
}
#pragma warning restore
