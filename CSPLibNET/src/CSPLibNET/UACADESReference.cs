/*
 * Describes one reference: its kind from CadesRefType, certificate identifiers (serial number, key
 * id, issuer name), a production time and a hash. All of these are strings except the kind and the
 * issuer. printJson writes them as one JSON object, with the kind as its enum name and the
 * production time in two forms. ToString returns that JSON.
 */
#pragma warning disable 1591

using System;

using CSPLibNET;

namespace CSPLibNET
{
    public class UACADESReference : JsonPrinter.Printable
    {
        #region Constants
        /// <summary>
        /// Numbered 0 to 3. A new object's refType starts at cadesNoRef, because 0 is the default
        /// value.
        /// </summary>
        public enum CadesRefType : int
        {
            cadesNoRef = 0,
            cadesCertRef = 1,
            cadesCrlRef = 2,
            cadesOcspRef = 3,
        };
        #endregion

        public CadesRefType refType;
        public String serialNumber;
        public String keyId;
        public UASubjectInfo issuerName;
        public String producedAt;
        public String hash;

        /// <summary>
        /// Computed from producedAt by CSP.StringToDateLocal each time it is read.
        /// </summary>
        public DateTime? producedAtLocal { get { return CSP.StringToDateLocal(this.producedAt); } }

        #region Support
        /// <summary>
        /// Null-aware formatting helpers: they return " &lt;null&gt;" with a newline for null.
        /// Otherwise they return the string plus a newline, the subject's own ToString, or the byte
        /// count in brackets.
        /// </summary>
        internal String ToString(String s)
        {
            if (s == null) return " <null>\n";
            return s + "\n";
        }

        internal String ToString(UASubjectInfo s)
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
        #endregion

        #region Getters and setters
        public CadesRefType getRefType()
        {
            return refType;
        }

        public void setRefType(CadesRefType refType)
        {
            this.refType = refType;
        }

        public String getSerialNumber()
        {
            return serialNumber;
        }

        public void setSerialNumber(String serialNumber)
        {
            this.serialNumber = serialNumber;
        }

        public String getKeyId()
        {
            return keyId;
        }

        public void setKeyId(String keyId)
        {
            this.keyId = keyId;
        }

        public UASubjectInfo getIssuerName()
        {
            return issuerName;
        }

        public void setIssuerName(UASubjectInfo issuerName)
        {
            this.issuerName = issuerName;
        }

        public String getProducedAt()
        {
            return producedAt;
        }

        public void setProducedAt(String producedAt)
        {
            this.producedAt = producedAt;
        }

        public String getHash()
        {
            return hash;
        }

        public void setHash(String hash)
        {
            this.hash = hash;
        }
        #endregion

        #region Json
        public void printJson(JsonPrinter printer)
        {
            JsonPrinter obj = printer.openObjectPrinter();
            // Enum.ToString writes the member name, so cadesCrlRef prints as "cadesCrlRef"; a
            // number outside 0 to 3 prints as its digits.
            obj.printField("refType", refType.ToString());
            obj.printField("serialNumber", serialNumber);
            obj.printField("keyId", keyId);
            obj.printField("issuerName", issuerName);
            obj.printField("producedAt", producedAt);
            // Adds the production time as converted by CSP.StringToDate beside the raw string.
            obj.printField("producedAtSys", CSP.StringToDate(producedAt));
            obj.printField("hash", hash);
            obj.closePrinter();
        }
        #endregion
    }
}
#pragma warning restore
