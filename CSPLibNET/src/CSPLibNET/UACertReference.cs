#pragma warning disable 1591

using System;

using CSPLibNET;

namespace CSPLibNET
{
    /// <summary>
    /// Ссылка на сертификат.
    /// Могут использоваться для построения ссылок в виде ссылки по идентификатору (<see cref="byKeyId"/>) и по серийному номеру (<see cref="bySN"/>)
    /// </summary>
    public class UACertReference : JsonPrinter.Printable
    {
        /// <summary>
        /// Конструктор простой
        /// </summary>
        public UACertReference()
        { }

        /// <summary>
        /// Создает ссылку по идентификатору сертификата с использованием класса <see cref="UACertReference"/>
        /// </summary>
        public static UACertReference byKeyId(String keyId)
        {
            // Only keyId is set; serialNumber and issuerName stay null.
            return new UACertReference { keyId = keyId, };

        }

        /// <summary>
        /// Создает ссылку по серийному номеру сертификата с использованием класса <see cref="UACertReference"/>
        /// </summary>
        public static UACertReference bySN(String serialNumber, UASubjectInfo issuerName)
        {
            // keyId stays null. The reference is identified by serial number plus issuer together.
            return new UACertReference { serialNumber = serialNumber, issuerName = issuerName, };

        }

        public String keyId;
        public String serialNumber;
        public UASubjectInfo issuerName;

        /// <summary>
        /// Writes fields directly into the given printer without opening an object of its own, so
        /// the caller must already have one open.
        /// </summary>
        public void printJson(JsonPrinter printer)
        {
            printer.printField("keyId", this.keyId);
            printer.printField("serialNumber", this.serialNumber);
            printer.printField("issuerName", this.issuerName);
        }

        public String getKeyId()
        {
            return keyId;
        }

        public void setKeyId(String keyId)
        {
            this.keyId = keyId;
        }

        public String getSerialNumber()
        {
            return serialNumber;
        }

        public void setSerialNumber(String serialNumber)
        {
            this.serialNumber = serialNumber;
        }

        public UASubjectInfo getIssuerName()
        {
            return issuerName;
        }

        public void setIssuerName(UASubjectInfo issuerName)
        {
            this.issuerName = issuerName;
        }
    }
}
#pragma warning restore
