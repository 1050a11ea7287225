/*
 * Data shapes for a Z-report header and body and for a server ticket, laid out for XML
 * serialization. Each value that needs a typed form pairs an [XmlIgnore] typed property with a
 * string property that is the one serialized. The header turns its text date and time into a
 * DateTime. Body amounts are held as doubles and written with two decimals. The ticket's error
 * code is written as a number and read back by name or number.
 */
using System;
using System.Xml.Serialization;
using System.Linq;
using System.Globalization;
using System.Net.Http;
using Core.Common;
using Core.ServerIO;

using CryptoIO;
using Newtonsoft.Json;

namespace Logic.POSTerminal
{
    public class ZFORMHEAD
    {
        public int VER { get; set; }
        public string UID { get; set; }
        public string TIN { get; set; }
        public string INN { get; set; }
        public string ORGNAME { get; set; }
        public string POINTNAME { get; set; }
        public string POINTADDR { get; set; }
        public string ORDERDATE { get; set; }
        public string ORDERTIME { get; set; }
        public long ORDERNUM { get; set; }
        public string ORDERTAXNUM { get; set; }
        public string CASHDESKNUM { get; set; }
        public string CASHREGISTERNUM { get; set; }
        public string CASHIER { get; set; }
        [XmlIgnore]
        public DateTime dtCreate {
            // ORDERDATE is read by position: characters 0-1 are the day, 2-3 the month and 4-7 the
            // year. ORDERTIME gives the hour, minute and second in pairs. An empty ORDERDATE gives
            // DateTime.MinValue. ORDERTIME is read only when ORDERDATE is present, and text that
            // is too short or not numeric throws.
            get {
                var rslt = DateTime.MinValue;
                if (!string.IsNullOrEmpty(ORDERDATE)) {
                    rslt = new DateTime(Convert.ToInt32(ORDERDATE.Substring(4, 4))
                        , Convert.ToInt32(ORDERDATE.Substring(2, 2))
                        , Convert.ToInt32(ORDERDATE.Substring(0, 2))
                        , Convert.ToInt32(ORDERTIME.Substring(0, 2))
                        , Convert.ToInt32(ORDERTIME.Substring(2, 2))
                        , Convert.ToInt32(ORDERTIME.Substring(4, 2)));
                }
                return rslt;
            }
        }
    }

    public class ZFORMBODY
    {

        [XmlIgnore]
        public double _SERVICEINPUT { get; set; }
        public string SERVICEINPUT
        {
            // Always two decimals with a dot, so 1234.5 becomes "1234.50" whatever the current
            // culture.
            get { return this._SERVICEINPUT.ToString("F2", CultureInfo.InvariantCulture); }
            set {
                double _x = 0;
                // Tries uk-UA first, then en-US, so a comma decimal such as "12,50" reads as 12.5.
                // If both fail, or the value is null, TryParse leaves the out value at 0.
                if (!Double.TryParse(value, System.Globalization.NumberStyles.Any, new CultureInfo("uk-UA"), out _x))
                    Double.TryParse(value, System.Globalization.NumberStyles.Any, new CultureInfo("en-US"), out _x);
                _SERVICEINPUT = _x; }
        }
        [XmlIgnore]
        public double _SERVICEOUTPUT { get; set; }
        public string SERVICEOUTPUT
        {
            get { return this._SERVICEOUTPUT.ToString("F2", CultureInfo.InvariantCulture); }
            set {
                double _x = 0;
                // Same parsing as SERVICEINPUT: uk-UA first, then en-US, and 0 when both fail.
                if (!Double.TryParse(value, System.Globalization.NumberStyles.Any, new CultureInfo("uk-UA"), out _x))
                    Double.TryParse(value, System.Globalization.NumberStyles.Any, new CultureInfo("en-US"), out _x);
                _SERVICEOUTPUT = _x; }
        }
        public int ORDERCOUNT { get; set; }
        public int ORDEREXPCOUNT { get; set; }
        public long ORDERLAST { get; set; }
        public int REPORTZERO { get; set; }
    }

    public class TICKET
    {
        public string VER { get; set; }
        public string UID { get; set; }
        public string ORDERDATE { get; set; }
        public string ORDERTIME { get; set; }
        public string ORDERNUM { get; set; }
        public string ORDERTAXNUM { get; set; }
        [XmlIgnore]
        public POSCheckErrorCode _ERRORCODE { get; set; }
        /// <summary>
        /// The getter writes the enum's number. The setter uses a case-insensitive Enum.Parse, so
        /// it accepts either a member name or a number: "2" gives
        /// OperatorAccessToCashRegisterNotGranted. An unknown number such as "99" parses to that
        /// unnamed value, while null or an unknown name throws.
        /// </summary>
        public string ERRORCODE { get { return ((int)_ERRORCODE).ToString(); } set { _ERRORCODE = (POSCheckErrorCode)Enum.Parse(typeof(POSCheckErrorCode),value,true); } }
        public string ERRORTEXT { get; set; }
    }
}
