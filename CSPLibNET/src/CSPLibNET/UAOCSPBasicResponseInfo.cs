/*
 * Holds fields of an OCSP basic response: a status code, the production time, a nonce, and the
 * signer's key identifier and subject. printJson writes them as one object, and ToString returns
 * that JSON.
 */
#pragma warning disable 1591
using System;

using CSPLibNET;

namespace CSPLibNET
{
    public class UAOCSPBasicResponseInfo : JsonPrinter.Printable
    {
        /// <summary>
        /// An integer written to JSON as it is; this class gives its values no names.
        /// </summary>
        public int status;
        /// <summary>
        /// Kept only as a string. Unlike the other classes here, no local DateTime property or
        /// converted "Sys" field is derived from it.
        /// </summary>
        public String producedAt;
        public byte[] nonce;
        public String signerKeyIdentifier;
        public UASubjectInfo signerSubject;


        /// <summary>
        /// These helpers return "&lt;null&gt;" for null, and otherwise the string or the subject's
        /// own ToString.
        /// </summary>
        internal String ToString(String s)
        {
            if (s == null) return "<null>";
            return s;
        }

        internal String ToString(UASubjectInfo s)
        {
            if (s == null) return "<null>";
            return s.ToString();
        }

        public override String ToString()
        {
            return JsonPrinter.Print(this);
        }

        #region Getters and setters
        public int getStatus()
        {
            return status;
        }

        public void setStatus(int status)
        {
            this.status = status;
        }

        public String getProducedAt()
        {
            return producedAt;
        }

        public void setProducedAt(String producedAt)
        {
            this.producedAt = producedAt;
        }

        public byte[] getNonce()
        {
            return nonce;
        }

        /// <summary>
        /// Stores the array by reference, so later changes to it show up in the JSON output.
        /// </summary>
        public void setNonce(byte[] nonce)
        {
            this.nonce = nonce;
        }

        public String getSignerKeyIdentifier()
        {
            return signerKeyIdentifier;
        }

        public void setSignerKeyIdentifier(String signerKeyIdentifier)
        {
            this.signerKeyIdentifier = signerKeyIdentifier;
        }

        public UASubjectInfo getSignerSubject()
        {
            return signerSubject;
        }

        public void setSignerSubject(UASubjectInfo signerSubject)
        {
            this.signerSubject = signerSubject;
        }
        #endregion

        #region Json
        public void printJson(JsonPrinter printer)
        {
            JsonPrinter obj = printer.openObjectPrinter();
            obj.printField("status", this.status);
            obj.printField("producedAt", this.producedAt);
            obj.printField("signerKeyIdentifier", this.signerKeyIdentifier);
            obj.printField("signerSubject", this.signerSubject);
            // The nonce is written last, after signerSubject, even though it is declared before
            // the signer fields.
            obj.printField("nonce", this.nonce);
            obj.closePrinter();
        }
        #endregion
    }
}
#pragma warning restore
