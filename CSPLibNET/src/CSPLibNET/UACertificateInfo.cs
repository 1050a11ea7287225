/*
 * Holds certificate details as plain fields: identifiers, issuer, validity period, usage bits,
 * distribution and access locations, subject and issuer names, qualification and limit data, a key
 * storage flag, extra usage strings and the public key algorithm. Nearly every field has a get/set
 * pair that reads or replaces it directly. printJson writes all of it as one JSON object, adds
 * converted validity dates, and includes the limit fields only when limitValue is set. ToString
 * returns that JSON through JsonPrinter.Print.
 */
#pragma warning disable 1591
using System;
using CSPLibNET;

namespace CSPLibNET
{
    public class UACertificateInfo : JsonPrinter.Printable
    {
        public String serialNumber;
        public String subjectKeyIdentifier;
        public String authorityKeyIdentifier;
        public String issuer;
        public String issuerID;
        /// <summary>
        /// The validity bounds are stored as strings. validAfterLocal, validBeforeLocal and the
        /// JSON "Sys" fields are derived from them on demand.
        /// </summary>
        public String validAfter;
        public String validBefore;
        /// <summary>
        /// Kept and printed as raw integers. printJson does not expand them into flag names the way
        /// TKeyUsage and TExtKeyUsage do for their own value field.
        /// </summary>
        public int keyUsage;
        public int extKeyUsage;
        public bool basicConstraints;
        public String crlDistributionPoints;
        public String crlDeltaDistributionPoints;
        public String accessCaRepository;
        public String accessTimeStamping;
        public String accessOCSP;
        public String accessCaIssuers;
        /// <summary>
        /// Starts as an empty UASubjectInfo, so getSubject returns non-null on a new object until
        /// setSubject replaces it, possibly with null. issuerName, by contrast, starts null.
        /// </summary>
        public UASubjectInfo subject = new UASubjectInfo();
        public bool qualified;
        /// <summary>
        /// When false, printJson leaves out amount, exponent and currencyCode, whatever they hold.
        /// </summary>
        public bool limitValue;
        public String currencyCode;
        /// <summary>
        /// amount and exponent default to 0, and currencyCode to null, until they are set.
        /// </summary>
        public int amount;
        public int exponent;
        public bool keyInDevice;
        /// <summary>
        /// A string array kept separately from the extKeyUsage integer and printed as it is.
        /// </summary>
        public string[] extKeyUsageExt;
        public UASubjectInfo issuerName;
        /// <summary>
        /// pkAlg and pkAlgOid are set and printed independently; nothing here keeps them consistent
        /// with each other.
        /// </summary>
        public int pkAlg;
        public String pkAlgOid;

        /// <summary>
        /// Each read re-parses the matching string with CSP.StringToDateLocal; nothing is cached.
        /// </summary>
        public DateTime? validAfterLocal { get { return CSP.StringToDateLocal(this.validAfter); } }
        public DateTime? validBeforeLocal { get { return CSP.StringToDateLocal(this.validBefore); } }

        /// <summary>
        /// Returns "&lt;null&gt;" for null and the string itself otherwise.
        /// </summary>
        internal String ToString(String s)
        {
            if (s == null) return "<null>";
            return s;
        }

        public String getSerialNumber()
        {
            return serialNumber;
        }

        /// <summary>
        /// Setters replace the field directly without validation, so a null or empty serial number
        /// is stored as given.
        /// </summary>
        public void setSerialNumber(String v)
        {
            serialNumber = v;
        }

        public String getSubjectKeyIdentifier()
        {
            return subjectKeyIdentifier;
        }

        public void setSubjectKeyIdentifier(String v)
        {
            subjectKeyIdentifier = v;
        }

        public override String ToString()
        {
            return JsonPrinter.Print(this);
        }

        public String getAuthorityKeyIdentifier()
        {
            return authorityKeyIdentifier;
        }

        public void setAuthorityKeyIdentifier(String authorityKeyIdentifier)
        {
            this.authorityKeyIdentifier = authorityKeyIdentifier;
        }

        public String getIssuer()
        {
            return issuer;
        }

        public void setIssuer(String issuer)
        {
            this.issuer = issuer;
        }

        public String getIssuerID()
        {
            return issuerID;
        }

        public void setIssuerID(String issuerID)
        {
            this.issuerID = issuerID;
        }

        public UASubjectInfo getSubject()
        {
            return subject;
        }

        /// <summary>
        /// Accepts null, in which case printJson passes null for "subject".
        /// </summary>
        public void setSubject(UASubjectInfo subject)
        {
            this.subject = subject;
        }

        public int getKeyUsage()
        {
            return keyUsage;
        }

        public void setKeyUsage(int keyUsage)
        {
            this.keyUsage = keyUsage;
        }

        public int getExtKeyUsage()
        {
            return extKeyUsage;
        }

        public void setExtKeyUsage(int extKeyUsage)
        {
            this.extKeyUsage = extKeyUsage;
        }

        /// <summary>
        /// Returns the stored flag only; nothing in this class derives it from other fields.
        /// </summary>
        public bool isBasicConstraints()
        {
            return basicConstraints;
        }

        public void setBasicConstraints(bool basicConstraints)
        {
            this.basicConstraints = basicConstraints;
        }

        public String getCrlDistributionPoints()
        {
            return crlDistributionPoints;
        }

        public void setCrlDistributionPoints(String cRLDistributionPoints)
        {
            crlDistributionPoints = cRLDistributionPoints;
        }

        public String getCrlDeltaDistributionPoints()
        {
            return crlDeltaDistributionPoints;
        }

        public void setCrlDeltaDistributionPoints(String cRLDeltaDistributionPoints)
        {
            crlDeltaDistributionPoints = cRLDeltaDistributionPoints;
        }

        public String getAccessCaRepository()
        {
            return accessCaRepository;
        }

        public void setAccessCaRepository(String accessCaRepository)
        {
            this.accessCaRepository = accessCaRepository;
        }

        public String getAccessTimeStamping()
        {
            return accessTimeStamping;
        }

        public void setAccessTimeStamping(String accessTimeStamping)
        {
            this.accessTimeStamping = accessTimeStamping;
        }

        public String getAccessOCSP()
        {
            return accessOCSP;
        }

        public void setAccessOCSP(String accessOCSP)
        {
            this.accessOCSP = accessOCSP;
        }

        public String getAccessCaIssuers()
        {
            return accessCaIssuers;
        }

        public void setAccessCaIssuers(String accessCaIssuers)
        {
            this.accessCaIssuers = accessCaIssuers;
        }

        public bool isQualified()
        {
            return qualified;
        }

        public void setQualified(bool qualified)
        {
            this.qualified = qualified;
        }

        public bool isLimitValue()
        {
            return limitValue;
        }

        /// <summary>
        /// The parameter is named hasLimitValue but sets limitValue. That flag decides whether
        /// printJson emits the amount, exponent and currency fields.
        /// </summary>
        public void setLimitValue(bool hasLimitValue)
        {
            limitValue = hasLimitValue;
        }

        public String getCurrencyCode()
        {
            return currencyCode;
        }

        public void setCurrencyCode(String currencyCode)
        {
            this.currencyCode = currencyCode;
        }

        public int getAmount()
        {
            return amount;
        }

        public void setAmount(int amount)
        {
            this.amount = amount;
        }

        public int getExponent()
        {
            return exponent;
        }

        public void setExponent(int exponent)
        {
            this.exponent = exponent;
        }

        public String[] getExtKeyUsageExt()
        {
            return extKeyUsageExt;
        }

        public void setExtKeyUsageExt(String[] extKeyUsageExt)
        {
            this.extKeyUsageExt = extKeyUsageExt;
        }

        #region Json
        public void printJson(JsonPrinter printer)
        {
            JsonPrinter obj = printer.openObjectPrinter();
            obj.printField("serialNumber", this.serialNumber);
            obj.printField("subjectKeyIdentifier", this.subjectKeyIdentifier);
            obj.printField("authorityKeyIdentifier", this.authorityKeyIdentifier);
            obj.printField("issuer", this.issuer);
            obj.printField("issuerID", this.issuerID);
            obj.printField("validAfter", this.validAfter);
            obj.printField("validBefore", this.validBefore);
            // The CSP.StringToDate conversions follow both raw strings, under the same names with
            // "Sys" appended.
            obj.printField("validAfterSys", CSP.StringToDate(this.validAfter));
            obj.printField("validBeforeSys", CSP.StringToDate(this.validBefore));
            // Written as plain numbers, so a keyUsage of 192 appears as 192 rather than as flag
            // names.
            obj.printField("keyUsage", keyUsage);
            obj.printField("extKeyUsage", extKeyUsage);
            obj.printField("basicConstraints", basicConstraints);
            obj.printField("crlDistributionPoints", this.crlDistributionPoints);
            obj.printField("crlDeltaDistributionPoints", this.crlDeltaDistributionPoints);
            obj.printField("accessCaRepository", this.accessCaRepository);
            obj.printField("accessTimeStamping", this.accessTimeStamping);
            obj.printField("accessOCSP", this.accessOCSP);
            obj.printField("accessCaIssuers", this.accessCaIssuers);
            // subject is passed even when it is the initial empty object, and issuerName is passed
            // as it is, null included.
            obj.printField("subject", subject);
            obj.printField("issuerName", issuerName);
            obj.printField("pkAlg", pkAlg);
            obj.printField("pkAlgOid", pkAlgOid);
            obj.printField("qualified", this.qualified);
            obj.printField("limitValue", this.limitValue);
            // For example, with limitValue true, amount 1000 and exponent 0, these three fields
            // follow "limitValue"; with limitValue false none of them appear.
            if (this.limitValue)
            {
                obj.printField("amount", amount);
                obj.printField("exponent", exponent);
                obj.printField("currencyCode", currencyCode);
            }
            // keyInDevice and extKeyUsageExt are written last, after the limit block, whatever the
            // value of limitValue.
            obj.printField("keyInDevice", this.keyInDevice);
            obj.printField("extKeyUsageExt", extKeyUsageExt);
            obj.closePrinter();
        }
        #endregion

        /// <summary>
        /// The accessors for validity, key storage, issuer name and algorithm sit after the JSON
        /// region but work like the ones above, returning and replacing fields directly.
        /// </summary>
        public String getValidAfter()
        {
            return validAfter;
        }

        public void setValidAfter(String validAfter)
        {
            this.validAfter = validAfter;
        }

        public String getValidBefore()
        {
            return validBefore;
        }

        public void setValidBefore(String validBefore)
        {
            this.validBefore = validBefore;
        }

        public bool isKeyInDevice()
        {
            return keyInDevice;
        }

        public void setKeyInDevice(bool keyInDevice)
        {
            this.keyInDevice = keyInDevice;
        }

        public UASubjectInfo getIssuerName()
        {
            return issuerName;
        }

        /// <summary>
        /// Replacing issuerName does not touch the issuer or issuerID strings; the three are kept
        /// separately.
        /// </summary>
        public void setIssuerName(UASubjectInfo issuerName)
        {
            this.issuerName = issuerName;
        }

        public int getPkAlg()
        {
            return pkAlg;
        }

        public void setPkAlg(int pkAlg)
        {
            this.pkAlg = pkAlg;
        }

        public String getPkAlgOid()
        {
            return pkAlgOid;
        }

        public void setPkAlgOid(String pkAlgOid)
        {
            this.pkAlgOid = pkAlgOid;
        }
    }
}
#pragma warning restore
