/*
 * Holds the fields of a certificate revocation list as strings, plus an array of
 * revoked-certificate entries. Two read-only properties turn the update times into local DateTime
 * values. printJson writes every field into one JSON object, adding converted update times, and
 * ToString returns that JSON.
 */
#pragma warning disable 1591
using System;

using CSPLibNET;

namespace CSPLibNET
{
    public class UACRL : JsonPrinter.Printable
    {
        /// <summary>
        /// The accessors below return and replace fields directly, with no validation or copying.
        /// </summary>
        public String keyIdentifier;
        public String issuer;
        /// <summary>
        /// Printed as a nested array through printField. It stays null unless setRevokedCertArray
        /// assigns it.
        /// </summary>
        public UARevokedCert[] revokedCertArray;
        /// <summary>
        /// Both update times are kept as strings. The Local properties and the "Sys" JSON fields
        /// are derived from them and never stored.
        /// </summary>
        public String thisUpdate;
        public String nextUpdate;
        public String serialNumber;
        public String baseSerialNumber;
        public String freshestCrl;
        public String authorityKeyIdentifier;
        public String crlDistributionPoints;
        public String issuerCertLocation;

        /// <summary>
        /// Each read calls CSP.StringToDateLocal afresh, so a changed thisUpdate or nextUpdate
        /// shows up immediately.
        /// </summary>
        public DateTime? thisUpdateLocal { get { return CSP.StringToDateLocal(this.thisUpdate); } }
        public DateTime? nextUpdateLocal { get { return CSP.StringToDateLocal(this.nextUpdate); } }

        #region Support
        /// <summary>
        /// Returns "&lt;null&gt;" for null, with no leading space or newline, and the string
        /// unchanged otherwise.
        /// </summary>
        internal String ToString(String s)
        {
            if (s == null) return "<null>";
            return s;
        }

        public override String ToString()
        {
            return JsonPrinter.Print(this);
        }
        #endregion

        #region Getters and setters
        public String getKeyIdentifier()
        {
            return keyIdentifier;
        }

        public void setKeyIdentifier(String keyIdentifier)
        {
            this.keyIdentifier = keyIdentifier;
        }

        public String getIssuer()
        {
            return issuer;
        }

        public void setIssuer(String issuer)
        {
            this.issuer = issuer;
        }

        public UARevokedCert[] getRevokedCertArray()
        {
            return revokedCertArray;
        }

        public void setRevokedCertArray(UARevokedCert[] revokedCertArray)
        {
            this.revokedCertArray = revokedCertArray;
        }

        public String getThisUpdate()
        {
            return thisUpdate;
        }

        public void setThisUpdate(String thisUpdate)
        {
            this.thisUpdate = thisUpdate;
        }

        public String getNextUpdate()
        {
            return nextUpdate;
        }

        public void setNextUpdate(String nextUpdate)
        {
            this.nextUpdate = nextUpdate;
        }

        public String getSerialNumber()
        {
            return serialNumber;
        }

        public void setSerialNumber(String serialNumber)
        {
            this.serialNumber = serialNumber;
        }

        public String getBaseSerialNumber()
        {
            return baseSerialNumber;
        }

        public void setBaseSerialNumber(String baseSerialNumber)
        {
            this.baseSerialNumber = baseSerialNumber;
        }

        public String getFreshestCrl()
        {
            return freshestCrl;
        }

        public void setFreshestCrl(String freshestCrl)
        {
            this.freshestCrl = freshestCrl;
        }

        public String getAuthorityKeyIdentifier()
        {
            return authorityKeyIdentifier;
        }

        public void setAuthorityKeyIdentifier(String authorityKeyIdentifier)
        {
            this.authorityKeyIdentifier = authorityKeyIdentifier;
        }

        public String getCrlDistributionPoints()
        {
            return crlDistributionPoints;
        }

        public void setCrlDistributionPoints(String crlDistributionPoints)
        {
            this.crlDistributionPoints = crlDistributionPoints;
        }
        #endregion

        #region Json
        /// <summary>
        /// The raw update strings come first, followed by their CSP.StringToDate conversions under
        /// "thisUpdateSys" and "nextUpdateSys".
        /// </summary>
        public void printJson(JsonPrinter printer)
        {
            JsonPrinter obj = printer.openObjectPrinter();
            obj.printField("keyIdentifier", this.keyIdentifier);
            obj.printField("issuer", this.issuer);
            obj.printField("revokedCertArray", this.revokedCertArray);
            obj.printField("thisUpdate", this.thisUpdate);
            obj.printField("nextUpdate", this.nextUpdate);
            obj.printField("thisUpdateSys", CSP.StringToDate(this.thisUpdate));
            obj.printField("nextUpdateSys", CSP.StringToDate(this.nextUpdate));
            obj.printField("serialNumber", this.serialNumber);
            obj.printField("baseSerialNumber", this.baseSerialNumber);
            obj.printField("freshestCrl", this.freshestCrl);
            obj.printField("authorityKeyIdentifier", this.authorityKeyIdentifier);
            obj.printField("crlDistributionPoints", this.crlDistributionPoints);
            // issuerCertLocation is printed here even though its accessors are declared after this
            // region.
            obj.printField("issuerCertLocation", this.issuerCertLocation);
            obj.closePrinter();
        }
        #endregion

        /// <summary>
        /// A plain accessor pair for issuerCertLocation, the one field whose getter and setter sit
        /// outside the getters and setters region.
        /// </summary>
        public String getIssuerCertLocation()
        {
            return issuerCertLocation;
        }

        public void setIssuerCertLocation(String issuerCertLocation)
        {
            this.issuerCertLocation = issuerCertLocation;
        }
    }
}
#pragma warning restore
