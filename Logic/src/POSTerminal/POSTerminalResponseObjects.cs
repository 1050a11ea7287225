/*
 * Data shapes for calls to a tax service: JSON-mapped classes for tax objects with their cash
 * registers and for one register's status, a request descriptor built from a command, and holders
 * for shift and document lists. POSTerminalResponseObjects carries any call's outcome with its
 * HTTP status.
 */
using System;
using System.Collections.Generic;
using System.Net;
using CSPLibNET2;
using Newtonsoft.Json;

namespace Logic.POSTerminal
{
	/// <summary>
	/// Response and RequestDocument are typed as object, so callers must cast them to the shape
	/// they expect.
	/// </summary>
	public class POSTerminalResponseObjects
	{
		public string Message { get; set; }
		public HttpStatusCode StatusCode { get; set; }
		public object Response { get; set; }
		public object RequestDocument { get; set; }
		public List<UACertificateInfo> CertList { get; set; }
    }

	public class ResponseObjects
	{
		/// <summary>
		/// The JSON keys here are lowercase while the C# names are Pascal case, so renaming a
		/// property leaves the wire key unchanged.
		/// </summary>
		[JsonProperty("taxobjects")]
		public TaxObjectItem[] TaxObjects { get; set; }
	}

	public class TaxObjectItem
	{
		[JsonProperty("address")]
		public string Address { get; set; }
		[JsonProperty("guid")]
		public string Guid { get; set; }
		[JsonProperty("name")]
		public string Name { get; set; }
		/// <summary>
		/// Tin is a long, so the JSON value must be a whole number within the Int64 range.
		/// </summary>
		[JsonProperty("tin")]
		public long Tin { get; set; }
		[JsonProperty("cashregisters")]
		public CashRegisterItem[] CashRegisters { get; set; }
	}

	public class CashRegisterItem
	{
		[JsonProperty("numfiscal")]
		public long NumFiscal { get; set; }
		[JsonProperty("numlocal")]
		public int NumLocal { get; set; }
	}

	public class RequestStatusPPO
	{
		[JsonProperty("State")]
		public bool State { get; set; }
		[JsonProperty("ShiftId")]
		public long ShiftId { get; set; }
		[JsonProperty("Name")]
		public string Name { get; set; }
		[JsonProperty("IssuerId")]
		public string IssuerId { get; set; }
		[JsonProperty("Serial")]
		public string Serial { get; set; }
		[JsonProperty("NextLocalNum")]
		public long NextLocalNum { get; set; }

	}

	public class POSTerminalCall
	{
		/// <summary>
		/// Every constructor sets Command. Fields a constructor does not take keep their defaults:
		/// zero for NumFiscal and DateTime.MinValue for From and To. No constructor sets ShiftId.
		/// </summary>
		public POSTerminalCall(string command)
		{
			Command = command;
		}

		public POSTerminalCall(string command, long fiscalNum)
		{
			Command = command;
			NumFiscal = fiscalNum;
		}

		public POSTerminalCall(string command, long fiscalNum, DateTime from, DateTime to)
		{
			Command = command;
			NumFiscal = fiscalNum;
			From = from;
			To = to;
		}

		public string Command { get; set; }
		public long NumFiscal { get; set; }
		public DateTime From { get; set; }
		public DateTime To { get; set; }
		public long ShiftId { get; set; }
	}

	// shift
	public class ShiftsResponse
	{
		public Shift[] Shifts { get; set; }
	}

	public class Shift
	{
		public long ShiftId { get; set; }
		/// <summary>
		/// Opened and Closed are nullable, so a shift without one of these times holds null rather
		/// than a date.
		/// </summary>
		public DateTime? Opened { get; set; }
		public string OpenName { get; set; }
		public string OpenIssuerId { get; set; }
		public string OpenSerial { get; set; }
		public DateTime? Closed { get; set; }
		public string CloseName { get; set; }
		public string CloseIssuerId { get; set; }
		public string CloseSerial { get; set; }
	}


	//documents
	public class DocumentsShiftResponse
	{
		public DocumentShift[] Documents { get; set; }
	}

	public class DocumentShift
	{
		public long ShiftId { get; set; }
		public long NumFiscal { get; set; }
		public string DocType { get; set; }
		public string CheckDocType { get; set; }
	}
}
