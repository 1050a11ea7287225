using System;

namespace CSPLibNET
{
	/// <summary>
	/// CryptoLibException
	/// </summary>
	public class CryptoLibException : Exception
	{
		/// <summary>
		/// .NET serialization does not read this field, so the value has no effect on how the
		/// exception is serialized.
		/// </summary>
		private const long serialVersionUID = 8995110024297753383L;

		/// <summary>
		/// Configuration options </summary>
		/// <summary>
		/// for compatibility's sake, this option is has to be set  true <br/>
		///  See postponied code in PasswordRecepientInformationHelper
		///  and CMSRecepient.TryOpenPasswordRecepientInformation 
		/// </summary>
		public const bool USE_112_GOST28147_PARAMS_FORMAT = true;

		/// <summary>
		/// mac-ключ: false - 16 нулей (критикуется в ТК26), true - IV (TT 6.1.5.2 п.4).<br/>
		/// See postponied code in PasswordRecepientInformationHelper
		/// and CMSRecepient.TryOpenPasswordRecepientInformation(PasswordRecepientInformation, GostR3411HMacCalculator)<br/>
		/// true отключает workaround, false - включает </summary>
		public const bool USE_TEST_GOST28147WRAP = false;

		/// <summary>
		/// если  false используем X9.63, если true - DSTU 4145-2002 </summary>
		public const bool USE_ECDH5 = true;
		
		/// <summary>
		///  поведение EnvelopedData::Open(..) </summary>
		public const bool CMS_USE_HASH_DKE_FROM_CERT = true;

		/// <summary>
		/// Every constructor sets this field. With no explicit code, it is ERROR_INTERNAL.
		/// </summary>
		protected internal int errorCode;

		/// <param name="errorCode"> </param>
		public CryptoLibException(int errorCode, string msg) : base(msg)
		{
			// The message is kept exactly as given. The code is not added to it.
			this.errorCode = errorCode;
		}

		/// <param name="e">
		///            the exception </param>
		public CryptoLibException(CryptoLibException e) : this(e.getErrorCode(), e.Message)
		{
		}

		/// <param name="errorCode"> </param>
		public CryptoLibException(int errorCode) : base("CryptoLib error " + errorCode)
		{
			// The message is built from the number; code 1016 yields "CryptoLib error 1016".
			this.errorCode = errorCode;
		}

		/// <summary>
		/// Creates an exception with a custom message and the internal error code.
		///  </summary>
		public CryptoLibException(string msg) : base(msg)
		{
			// A message-only exception is therefore indistinguishable by code from any other
			// internal error.
			errorCode = CryptoLibErrors.ERROR_INTERNAL;
		}

		/// <returns> the errorCode </returns>
		public virtual int getErrorCode()
		{
			return errorCode;
		}

		/// <returns> a string representation of this instance </returns>
		public override string ToString()
		{
			// The output starts with a line such as "errorCode: 2003". After it comes the base
			// text, which holds the type, message and stack trace.
			return string.Format("{0}: {1}{2}{3}", "errorCode", errorCode, Environment.NewLine, base.ToString());
		}
	}
}
