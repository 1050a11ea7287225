using System;
using System.Text;

namespace CSPLibNET2
{
	/// <summary>
	/// Summary description for UAOCSPRequestInfo.
	/// </summary>
    public class UAOCSPRequestInfo
	{
		/// <summary>
		/// certificate serial number
		/// </summary>
        public string certID = null;

		/// <summary>
		/// whether the request is signed
		/// </summary>
        public bool isSigned = false;

		/// <summary>
		/// requester
		/// </summary>
		public String signerKeyIdentifier = null;
		
		/// <summary>
		/// hash of the issuer's distinguished name
		/// </summary>
		public String issuerNameHash = null;
		
		/// <summary>
		/// hash of the issuer's public key
		/// </summary>
		public String issuerKeyHash = null;
		
		/// <summary>
		/// nonce extension
		/// </summary>
        public byte[] nonce = null;
		
		/// <summary>
		/// Plain holder for the values of one certificate in a request; all text fields start as
		/// null.
		/// </summary>
		public UAOCSPRequestInfo()
		{
		}
		/// <summary>
		/// Prints null fields as "&lt;null&gt;" so they show up in the output.
		/// </summary>
		string toString(String s)
		{
			if (s == null) return "<null>";
			else return s;
		}
		public string toString()
		{
			// certID skips the helper, so a null value prints as nothing after "certId:".
			return "certId:" + certID +
				"\nisSigned:" + isSigned + 
				"\nsignerKeyIdentifier:" + toString(signerKeyIdentifier) +
				"\nissuerNameHash:" + toString(issuerNameHash) +
				"\nissuerKeyHash:" + toString(issuerKeyHash) +
				"\nnonce:" + Codec.toHexString(nonce) + 
                "\n";
		}
	}

    /// <summary>
    /// Request values shared by all certificates, plus one UAOCSPRequestInfo per certificate.
    /// </summary>
    public class UAOCSPRequestInfos
    {
        /// <summary>
        /// whether the request is signed
        /// </summary>
        public bool isSigned = false;

        /// <summary>
        /// requester
        /// </summary>
        public String signerKeyIdentifier = null;

        /// <summary>
        /// nonce extension
        /// </summary>
        public byte[] nonce = null;

        /// <summary>
        /// certificates
        /// </summary>
        public UAOCSPRequestInfo[] certInfos = null;

        /// <summary>
        /// A count of 0 or less leaves certInfos null, and toString then prints only the shared
        /// fields. A positive count gives slots that start null; toString reads each one, so every
        /// slot has to be filled first.
        /// </summary>
        public UAOCSPRequestInfos(int count)
        {
            if (count > 0)
                certInfos = new UAOCSPRequestInfo[count];
        }
        string toString(String s)
        {
            if (s == null) return "<null>";
            else return s;
        }
        public string toString()
        {
            StringBuilder buffer = new StringBuilder();
            if (certInfos != null)
            {
                for (int i = 0; i < certInfos.Length; i++)
                {
                    buffer.Append("Certificate#" + i + "\n");
                    // certID skips the null helper, so a null value prints empty.
                    buffer.Append("\t certId:" + certInfos[i].certID + "\n");
                    buffer.Append("\t issuerNameHash:" + toString(certInfos[i].issuerNameHash) + "\n");
                    buffer.Append("\t issuerKeyHash:" + toString(certInfos[i].issuerKeyHash) + "\n");
                }
            }
            // Shared fields come after all per-certificate blocks.
            buffer.Append("isSigned:" + isSigned +
                "\nsignerKeyIdentifier:" + toString(signerKeyIdentifier) +
                "\nnonce:" + Codec.toHexString(nonce) + "\n");
            return buffer.ToString();
        }

    }

	/// <summary>
	/// Summary description for UAOCSPBasicResponseInfo.
	/// </summary>
	public class UAOCSPBasicResponseInfo
	{
		/// <summary>
		/// responce status
		/// </summary>
		public int status = 0;
		/// <summary>
		/// creation time
		/// </summary>
		public String producedAt = null;
		/// <summary>
		/// nonce extension
		/// </summary>
		public byte[] nonce = null;
		/// <summary>
		/// signer key identifier
		/// </summary>
		public String signerKeyIdentifier = null;
		/// <summary>
		/// signer name
		/// </summary>
		public UASubjectInfo signerSubject = null;
		
		public UAOCSPBasicResponseInfo()
		{
		}
		
		String toString(String s)
		{
			if (s == null) return "<null>";
			else return s;
		}
		/// <summary>
		/// A null subject prints "&lt;null&gt;"; otherwise the subject's own toString is used.
		/// </summary>
		String toString(UASubjectInfo s)
		{
			if (s == null) return "<null>";
			else return s.toString();
		}
		public string toString()
		{
			// No newline separates status from producedAt, so both share the first line.
			return "Status=" + status +
				"producedAt:" + toString(producedAt) +
				"\nsignerKeyIdentifier:" + toString(signerKeyIdentifier) + 
				"\nsignerSubject:" + toString(signerSubject) + 
				"\nnonce:" + Codec.toHexString(nonce) +
                "\n";
		}
	}


	/// <summary>
	/// Summary description for UAOCSPCertInfo.
	/// </summary>
	public class UAOCSPCertInfo
	{
		/// <summary>
		/// certificate serial number
		/// </summary>
		public String certID = null;
		/// <summary>
		/// certificate status
		/// </summary>
		public int certStatus;
		/// <summary>
		/// certificate revocation date
		/// </summary>
		public String revocationDate = null;
		/// <summary>
		/// reason of revocation of certificate
		/// </summary>
		public int crlReason;
		/// <summary>
		/// status report validation time
		/// </summary>
		public String thisUpdate = null;
		/// <summary>
		/// hash of the issuer's distinguished name
		/// </summary>
		public String issuerNameHash = null;
		/// <summary>
		/// hash of the issuer's public key
		/// </summary>
		public String issuerKeyHash = null;
		
		public UAOCSPCertInfo()
		{
		}
		
		String toString(String s)
		{
			if (s == null) return "<null>";
			else return s;
		}
		public string toString()
		{
			return "certId:" + certID +
				"\ncertStatus:" + certStatus +
				"\nrevocationDate:" + toString(revocationDate) +
				"\ncrlReason:" + crlReason +
				"\nthisUpdate:" + toString(thisUpdate) +
				"\nissuerNameHash:" + toString(issuerNameHash) +
				"\nissuerKeyHash:" + toString(issuerKeyHash) +
                "\n";
		}	
	}

    public class UAOCSPResponseInfos
    {

        /// <summary>
        /// basic response
        /// </summary>
        public UAOCSPBasicResponseInfo basicInfo;

        /// <summary>
        /// certificate status
        /// </summary>
        public UAOCSPCertInfo[] certInfos;

        /// <summary>
        /// Keeps the given references as they are; either argument may be null.
        /// </summary>
        public UAOCSPResponseInfos(UAOCSPBasicResponseInfo basicResponseInfo, UAOCSPCertInfo[] certificateInfos)
        {
            this.basicInfo = basicResponseInfo;
            this.certInfos = certificateInfos;
        }

        String toString(String s)
        {
            if (s == null) return "<null>";
            else return s;
        }
        String toString(UAOCSPBasicResponseInfo s)
        {
            if (s == null) return "<null>";
            else return s.toString();
        }
        String toString(UAOCSPCertInfo s)
        {
            if (s == null) return "<null>";
            else return s.toString();
        }
        public string toString()
        {
            StringBuilder buffer = new StringBuilder();
            // A null basicInfo prints "<null>" rather than failing.
            buffer.Append("basicInfo:\n" + toString(basicInfo));

            // A null certificate array leaves only the basic part in the output.
            if (certInfos != null)
            {
                for (int i = 0; i < certInfos.Length; i++)
                {
                    // Each block is headed by its index; a null entry prints "<null>".
                    buffer.Append("Certificate#" + i + ":\n" +
                        toString(certInfos[i]));
                }
            }
            return buffer.ToString();
        }

    }

	/// <summary>
	/// Summary description for UAOCSPResponseInfo.
	/// </summary>
	public class UAOCSPResponseInfo
	{
		/// <summary>
		/// certificate serial number
		/// </summary>
		public String certID = null;
		/// <summary>
		/// responce status
		/// </summary>
		public int status;
		/// <summary>
		/// certificate status
		/// </summary>
		public int certStatus;
		/// <summary>
		/// certificate revocation date
		/// </summary>
		public String revocationDate = null;
		/// <summary>
		/// reason of revocation of certificate
		/// </summary>
		public int crlReason;
		/// <summary>
		/// creation time
		/// </summary>
		public String producedAt = null;
		/// <summary>
		/// signer key identifier
		/// </summary>
		public String signerKeyIdentifier = null;
		/// <summary>
		/// signer name
		/// </summary>
		public UASubjectInfo signerName = null;
		/// <summary>
		/// status report validation time
		/// </summary>
		public String thisUpdate = null;
		/// <summary>
		/// hash of the issuer's distinguished name
		/// </summary>
		public String issuerNameHash = null;
		/// <summary>
		/// hash of the issuer's public key
		/// </summary>
		public String issuerKeyHash = null;
		/// <summary>
		/// nonce extension
		/// </summary>
		public byte[] nonce = null;
		
		/// <summary>
		/// Holds basic response and per-certificate fields together; status, certStatus and
		/// crlReason stay 0 unless set.
		/// </summary>
		public UAOCSPResponseInfo()
		{
		}
		
		String toString(String s)
		{
			if (s == null) return "<null>";
			else return s;
		}
		String toString(UASubjectInfo s)
		{
			if (s == null) return "<null>";
			else return s.toString();
		}
		public string toString()
		{
			// No newline separates status from certId, so both share the first line.
			return "Status=" + status +
				"certId:" + certID +
				"\ncertStatus:" + certStatus +
				"\nrevocationDate:" + toString(revocationDate) +
				"\ncrlReason:" + crlReason +
				"\nproducedAt:" + toString(producedAt) +
				"\nthisUpdate:" + toString(thisUpdate) +
				"\nsignerKeyIdentifier:" + toString(signerKeyIdentifier) + 
				"\nsignerName:" + toString(signerName) + 
				"\nissuerNameHash:" + toString(issuerNameHash) +
				"\nissuerKeyHash:" + toString(issuerKeyHash) +
				"\nnonce:" + Codec.toHexString(nonce) +
                "\n";
		}
	}

}
