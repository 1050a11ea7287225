/*
 * Pairs one certificate with an optional private-key container and exposes the subject details,
 * validity dates, type and usage flags read from the certificate. The certificate constructor
 * parses everything through CSP.getCertificateInfo. SetCont then accepts a container only if the
 * key identifier stored with it matches the certificate's. Check and ChangePass both call
 * ConvertContToQL first, which rewrites an older BZ container in place, so cont and isContBZ
 * change as a side effect. ChangePass writes the re-wrapped container back to the key file.
 */
using System;
using System.Linq;
using System.Text;

namespace CryptoIO
{
    public class KeyItem
    {
        /// <summary>
        /// Several names share one value. OK, Accept and SUCCESS compare equal, and WrongPassword
        /// equals ERROR_OVER, not WRONG_PASS.
        /// </summary>
        public enum CheckResult
        {
            SUCCESS,
            ERROR_DATA,
            WRONG_PASS,
            ERROR_OVER,
            OK = SUCCESS, Accept = SUCCESS,
            NeedPassword = WRONG_PASS, KeyMismatch = WRONG_PASS,
            BadType = ERROR_DATA, CertMismatch = ERROR_DATA,
            WrongPassword = ERROR_OVER, NoCert = ERROR_OVER,
        }

        #region Параметры сертификата ключа

        private string id;
        private byte[] cert;
        private string certFileName;
        private string name;
        private string drfo;
        private string edrpou;
        private string orgName;
        private string subjKeyId;
        private int certType;
        private DateTime dateBeg;
        private DateTime dateEnd;
        private bool isCertUSC;

        #endregion

        #region Параметры связанного ключа

        /// <summary>
        /// Private-key container bytes, null until SetCont, SetContBuf or the copy constructor sets
        /// them. SetCont stores only the body found after the header.
        /// </summary>
        private byte[] cont;
        private string contFileName;
        /// <summary>
        /// True while cont is in the BZ form. ConvertContToQL clears it once the conversion
        /// succeeds.
        /// </summary>
        private bool isContBZ;

        #endregion

        #region Атрибуты доступа: шифрование, выработка ЭЦП

        private bool canCrypt;
        private bool canSign;

        #endregion

        #region Постоянные идентификаторы :)

        /// <summary>
        /// Prefix that an issuer identifier must start with for isCertUSC to be set.
        /// </summary>
        private const string IssuerID_ACSK_USC = "UA-36865753-03";

        #endregion

        #region Свойства

        public string Id { get { return id; } }

        public string Name { get { return name; } }

        public string DRFO { get { return drfo; } }

        public string EDRPOU { get { return edrpou; } }

        public string OrgName { get { return orgName; } }

        public int CertType { get { return certType; } }

        public byte[] CertBuf { get { return cert; } }

        public byte[] ContBuf { get { return cont; } }

		public DateTime DateTimeBeg { get { return dateBeg; } }

        public DateTime DateTimeEnd { get { return dateEnd; } }

        public String Pass { get; set; }

        public bool CanCrypt { get { return canCrypt; } }

        public bool CanSign { get { return canSign; } }

        public string CertFileName { get { return certFileName; } }

        public string KeyFileName { get { return contFileName; } }

        public string IssuerID { get; set; }

		public byte[] DALNEZAOriginalKey { get; set; }

		public byte[] DALNEZAKey { get; set; }

        public bool IsUSCCertificate { get { return isCertUSC; } }

        public pkContainerType ContainerType { get; set; }

		public byte[] ASNBuffer { get; set; }

        public String SerialNumber { get; set; }

        /// <summary>
        /// Returns true when edrpou is null or empty. It also returns true when edrpou is shorter
        /// than 10 characters and its first two characters, where present, are digits. For example,
        /// "12345678" gives true, "1234567890" gives false and "AB1" gives false.
        /// </summary>
        public bool IsJur
        {
            get
            {
                if(!String.IsNullOrEmpty(edrpou))
                {
                    if (edrpou.Length >= 10)
                        return false;
                    else
                    {
                        char[] buf = edrpou.ToCharArray();
                        if (buf.Length >= 1)
                        {
                            if (!Char.IsDigit(buf[0]))
                                return false;
                        }
                        if (buf.Length >= 2)
                        {
                            if (!Char.IsDigit(buf[1]))
                                return false;
                        }
                    }
                }
                return true;
            }
        }

        #endregion

        /// <summary>
        /// Copies every field except Pass, DALNEZAOriginalKey and DALNEZAKey, which stay null. Byte
        /// arrays are cloned. ASNBuffer is copied only when it is non-empty, so an empty source
        /// buffer leaves it null. Strings go through Util.GetClone, so a null source string becomes
        /// an empty one.
        /// </summary>
        public KeyItem(KeyItem ki)
        {
            id = Util.GetClone(ki.id);
            cert = Util.GetClone(ki.cert);
            certFileName = Util.GetClone(ki.certFileName);
            name = Util.GetClone(ki.name);
            drfo = Util.GetClone(ki.drfo);
            edrpou = Util.GetClone(ki.edrpou);
            orgName = Util.GetClone(ki.orgName);
            subjKeyId = Util.GetClone(ki.subjKeyId);
            certType = ki.certType;
            dateBeg = Util.GetClone(ki.dateBeg);
            dateEnd = Util.GetClone(ki.dateEnd);
            isCertUSC = ki.isCertUSC;
            cont = ki.cont != null ? Util.GetClone(ki.cont) : null;
            contFileName = Util.GetClone(ki.contFileName);
            isContBZ = ki.isContBZ;
            canCrypt = ki.canCrypt;
            canSign = ki.canSign;
            IssuerID = ki.IssuerID;
            ContainerType = ki.ContainerType;
            if (ki.ASNBuffer != null && ki.ASNBuffer.Length != 0)
            {
                ASNBuffer = new byte[ki.ASNBuffer.Length];
                Array.Copy(ki.ASNBuffer, ASNBuffer, ki.ASNBuffer.Length);
            }
            SerialNumber = ki.SerialNumber;
        }

        public void setContFileName(String fn)
        {
            contFileName = fn;
        }

        /// <summary>
        /// Returns ERROR_DATA when either buffer is missing. Otherwise it first converts a BZ
        /// container in place, then lets CSP.checkKeyPair choose between SUCCESS and ERROR_DATA.
        /// </summary>
        public CheckResult Check(byte[] pass)
        {
            if (cont == null || cert == null)
                return CheckResult.ERROR_DATA;
            try
            {
                ConvertContToQL(pass);
                if (CSPLibNET2.CSP.checkKeyPair(cert, cont, pass))
                    return CheckResult.SUCCESS;
                else
                    return CheckResult.ERROR_DATA;
            }
            catch (CSPLibNET2.CryptoLibException cle)
            {
                // Library error 2002 is the only one mapped to WRONG_PASS, and it is returned
                // without logging. Any other library error is logged and gives ERROR_DATA.
                if (cle.getErrorCode() == 2002)
                    return CheckResult.WRONG_PASS;
                ErrorLogger.Log(cle);
                return CheckResult.ERROR_DATA;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(ex);
            }
            // Reached only after an exception that is not a library exception, which has already
            // been logged.
            return CheckResult.ERROR_OVER;
        }

        /// <summary>
        /// Converts a BZ container first, so the password change runs on the QL form. The new
        /// container is wrapped by GetNewZS2Cont and written to contFileName before cont is
        /// replaced. If the write fails, cont still holds the converted container under the old
        /// password. Afterwards cont keeps the unwrapped bytes, not the file contents. Any
        /// exception is logged and makes the method return false.
        /// </summary>
        public bool ChangePass(byte[] oldPass, byte[] newPass)
        {
            try
            {
                ConvertContToQL(oldPass);
                byte [] buf = CSPLibNET2.CSP.changeKeystoragePassword(cont, oldPass, newPass);
                
                byte [] newcont = GetNewZS2Cont(buf);
                Core.Config.PlatformInfo.FileWriteAllBytes(contFileName, newcont);
                
                cont = Util.GetClone(buf);
                return true;
            }
            catch (CSPLibNET2.CryptoLibException cle)
            {
                ErrorLogger.Log(cle);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(ex);
            }
            return false;
        }

        public KeyItem(byte[] cert, String fileName)
        {
            CSPLibNET2.UACertificateInfo ci = CSPLibNET2.CSP.getCertificateInfo(cert);
            // The identifier is Base64 of the UTF-8 bytes of the issuer and serial number joined
            // with no separator, so the same certificate always gives the same id.
            id = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ci.issuer + ci.serialNumber)); 
            this.cert = Util.GetClone(cert);
            certFileName = Util.GetClone(fileName);
            // When the subject name is the literal "$$$NameOrg$$$" in any letter case, the
            // organisation name is used instead.
            if (ci.subject.Name.Equals("$$$NameOrg$$$", StringComparison.OrdinalIgnoreCase))
            {
                name = Util.GetClone(ci.subject.OrganizationName);
            }
            else
                name = Util.GetClone(ci.subject.Name);
            drfo = Util.GetClone(ci.subject.DRFO);
            edrpou = Util.GetClone(ci.subject.EDRPOU);
            // Falls back to the EDRPOU code when the certificate has no DRFO.
            if (drfo.Length == 0)
                drfo = edrpou;
            orgName = Util.GetClone(ci.subject.OrganizationName);
            subjKeyId = Util.GetClone(ci.subjectKeyIdentifier);
            certType = GetCertType(ci);
            dateBeg = GetDateTime(ci.dtBeg);
            dateEnd = GetDateTime(ci.dtEnd);
            isCertUSC = ci.issuerID.Length >= IssuerID_ACSK_USC.Length
                        && ci.issuerID.StartsWith(IssuerID_ACSK_USC);
            // canCrypt needs any one bit of mask 0x28, while canSign needs both bits of mask 0xC0.
            // For example, KeyUsage 0x80 gives a canSign of false.
            canCrypt = (ci.KeyUsage & 0x28) != 0;
            canSign = (ci.KeyUsage & 0xC0) == 0xC0;
            IssuerID = ci.issuerID;
            SerialNumber = Util.GetClone(ci.subject.SerialNumber);
        }

        public bool HasCont()
        {
            return cont != null;
        }

        /// <summary>
        /// Stores the data as given, skipping the header check and key-identifier match that
        /// SetCont performs, and leaves isContBZ unchanged.
        /// </summary>
        public void SetContBuf(byte[] data, string fileName)
        {
            cont = Util.GetClone(data);
            contFileName = fileName;
        }

        /// <summary>
        /// Accepts the data only if it starts with the QL or BZ private-key header, then reads two
        /// length-prefixed buffers: the container and a check value. Only the leading bytes of the
        /// check value, as many as the UTF-8 subject key identifier has, must match. On a mismatch,
        /// an unknown header, a missing certificate or any exception, the item is left unchanged
        /// and false is returned.
        /// </summary>
        public bool SetCont(byte[] data, String fileName)
        {
            try
            {
                if (cert == null) return false;

                bool isCheckBZ = false;
                int headerLength = 0;
                if (Envelope.CheckSignature(Envelope.QLB_PRIVATE_KEY, data))
                    headerLength = Envelope.QLB_PRIVATE_KEY.Length;
                else if (Envelope.CheckSignature(Envelope.BZ_PRIVATE_KEY, data))
                {
                    headerLength = Envelope.BZ_PRIVATE_KEY.Length;
                    isCheckBZ = true;
                }
                else
                    return false;

                using (System.IO.MemoryStream ms = new System.IO.MemoryStream(data))
                using (EnvelopeInputStream eis = new EnvelopeInputStream(ms))
                {
                    eis.SkipBytes(headerLength);
                    byte[] contBuf = eis.ReadBufIntSize();
                    byte[] checkBuf = eis.ReadBufIntSize();
                    byte[] subKeyId = System.Text.Encoding.UTF8.GetBytes(subjKeyId);
                    if (Util.Equals(checkBuf, subKeyId, subKeyId.Length))
                    {
                        this.cont = Util.GetClone(contBuf);
                        this.isContBZ = isCheckBZ;
                        this.contFileName = Util.GetClone(fileName);
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Does nothing unless the container is BZ and both buffers are set. pass must be the
        /// current password. Because isContBZ is then cleared, repeated calls do nothing.
        /// </summary>
        public void ConvertContToQL(byte [] pass)
        {
            if (isContBZ && cont != null && cert != null)
            {
                byte[] newcont = CSPLibNET2.CSP.ConvertOldContainer(cont, pass, null, cert);
                cont = Util.GetClone(newcont);
                isContBZ = false;
            }
        }

        /// <summary>
        /// Builds the file form that ChangePass writes: the QL header, the container with an int
        /// length prefix, the subject key identifier, then a semicolon-separated subject
        /// description. If reading the certificate throws a library error, the description is left
        /// out. Null or empty subject fields are written as empty values.
        /// </summary>
        private byte [] GetNewZS2Cont(byte [] cont)
        {
            // The initial capacity is only an estimate. The stream grows if the description is
            // longer.
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(Envelope.QLB_PRIVATE_KEY.Length + cont.Length + 1024))
            {
                using (EnvelopeOutputStream eos = new EnvelopeOutputStream(ms))
                {
                    eos.Write(Envelope.QLB_PRIVATE_KEY);
                    eos.WriteBufIntSize(cont);
                    eos.WriteStrIntSize(this.subjKeyId);
                    try
                    {
                        CSPLibNET2.UACertificateInfo ci = CSPLibNET2.CSP.getCertificateInfo(cert);
                        System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
                        sb.Append("CN=" + Util.GetStr(ci.subject.Surname) + " " + Util.GetStr(ci.subject.GivenName) + ";")
                            .Append("T=" + Util.GetStr(ci.subject.Title) + ";")
                            .Append("C=UA;")
                            .Append("O=" + Util.GetStr(ci.subject.OrganizationName) + ";")
                            .Append("OU=" + Util.GetStr(ci.subject.EDRPOU) + ";")
                            .Append("Qualifier=" + Util.GetStr(ci.subject.Qualifier) + ";")
                            .Append("SN=" + Util.GetStr(ci.subject.Surname) + ";")
                            .Append("GN=" + Util.GetStr(ci.subject.GivenName) + ";")
                            .Append("Postal code=" + Util.GetStr(ci.subject.PostalCode) + ";")
                            .Append("L=" + Util.GetStr(ci.subject.Rayon) + ";")
                            .Append("P=" + Util.GetStr(ci.subject.Obl) + ";")
                            .Append("Postal address=" + Util.GetStr(ci.subject.Adres) + ";")
                            .Append("Serial number=" + Util.GetStr(ci.subject.SerialNumber) + ";");
                        eos.WriteStrIntSize(sb.ToString());
                    }
                    catch(CSPLibNET2.CryptoLibException)
                    {
                    }
                }
                return ms.ToArray();  
            }
        }

		public byte[] GetZS2ContFromDALNEZA(byte[] cont)
		{
			return GetNewZS2Cont(cont);
		}

        #region Private functions

        /// <summary>
        /// Expects at least twelve digits as two-digit year, month, day, hour, minute and second,
        /// and takes the year as 2000 plus its two digits. Short or non-numeric input gives
        /// DateTime.MinValue. Parsed values out of range, such as month 13, make the DateTime
        /// constructor throw.
        /// </summary>
        private DateTime GetDateTime(String dt)
        {
            int year, month, day, hour, min, sec;
            if(dt.Length >= 12 
                && Int32.TryParse(dt.Substring(0, 2), out year)
                && Int32.TryParse(dt.Substring(2, 2), out month)
                && Int32.TryParse(dt.Substring(4, 2), out day)
                && Int32.TryParse(dt.Substring(6, 2), out hour)
                && Int32.TryParse(dt.Substring(8, 2), out min)
                && Int32.TryParse(dt.Substring(10, 2), out sec))
            {
                return new DateTime(2000 + year, month, day, hour, min, sec);
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Prefers the type from the extended key usage bits. Failing that, a numeric subject
        /// Qualifier is used as the type code, so "6" gives 6, and anything else gives -1. The
        /// qualifier number is not checked against the known codes.
        /// </summary>
        private int GetCertType(CSPLibNET2.UACertificateInfo ci)
        {
			int type = CertificateType.get(ci.ExtKeyUsage);
			if (type != CertificateType.enCertTypeUndef)
				return type;
			if (String.IsNullOrEmpty(ci.subject.Qualifier))
                return CertificateType.enCertTypeUndef;
            if (Int32.TryParse(ci.subject.Qualifier, out type))
                return type;
            return CertificateType.enCertTypeUndef;
        }
		#endregion


		public string FileName
		{
			get { return certFileName; }
		}


		/// <summary>
		/// Replaces the first "FC_" with an underscore, or, only if there is none, the first "FS_".
		/// Matching ignores case. For example, "AFC_B.cer" becomes "A_B.cer". Returns an empty
		/// string when neither occurs.
		/// </summary>
		public string NormalizedFileName
		{
			get {
				String result = "";
				int fcIndex = certFileName.IndexOf("FC_", StringComparison.OrdinalIgnoreCase);
				int fsIndex = certFileName.IndexOf("FS_", StringComparison.OrdinalIgnoreCase);
				if (fcIndex >= 0)
				{
					result = certFileName.Substring(0, fcIndex) + "_" + certFileName.Substring(fcIndex + 3);
				}
				else if (fsIndex >= 0)
				{
					result = certFileName.Substring(0, fsIndex) + "_" + certFileName.Substring(fsIndex + 3);
				}
				return result;
			}
		}


		public String SubjectKeyId
		{
			get { return subjKeyId; }
		}
	}
}
