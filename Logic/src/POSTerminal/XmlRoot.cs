/*
 * Models for the CHECK and ZFORM documents, which XmlSerializer writes and reads, with Order
 * attributes fixing element sequence. Each money or quantity value is held twice: as a double in
 * an [XmlIgnore] underscore property, and as a string property that is its serialized form. The
 * getter formats the double with invariant culture, and the setter parses the text back into it.
 * CHECK, ROW and ZFORM also implement IStorebel; each wraps itself in a new StoreItem tagged with
 * its own StoreType and its idData. The nested classes mirror the XML tree of headers, totals and
 * ROW-item arrays under each root.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using Core;
using static Core.Common.JSON;
using Core.DataIO;
using CSPLibNET2;

namespace Logic.POSTerminal
{
    public class CHECK : IStorebel
    {
        /// <summary>
        /// Runtime-only state excluded from XML. idData becomes the ID of the StoreItem built by
        /// Item.
        /// </summary>
        [XmlIgnore] public List<UACertificateInfo> CertList;
        [XmlIgnore] public bool IsMyCheck;
        [XmlIgnore] public long idData;

        [Ignore]
        [XmlIgnore]
        public StoreItem Item
        {
            get
            {
                // A new StoreItem is built on every read, so changes made to one returned item are
                // not seen by the next. RDT is left at default(DateTime).
                var item = new StoreItem() { data = this, ID = idData, RDT = default(DateTime), RTYPE = StoreType.TaxServiceCheck };
                return item;
            }
        }

        /// <summary>
        /// Order values 1 to 6 fix the child sequence as CHECKHEAD, CHECKTOTAL, CHECKPAY, CHECKTAX,
        /// CHECKEXCISE, CHECKBODY. Once one member uses Order, XmlSerializer rejects the type if
        /// another serialized element member lacks it.
        /// </summary>
        [XmlElement(Order = 1)]
        public Checkhead CHECKHEAD { get; set; }

        [XmlElement(Order = 2)]
        public Checktotal CHECKTOTAL { get; set; }

        /// <summary>
        /// Each array is wrapped in an element named after it, with one ROW element per entry. For
        /// example, two payments serialize as CHECKPAY holding two ROW children.
        /// </summary>
        [XmlArray("CHECKPAY", Order = 3)]
        [XmlArrayItem(ElementName = "ROW")]
        public CHECKPAY[] CHECKPAY { get; set; }

        [XmlArray("CHECKTAX", Order = 4)]
        [XmlArrayItem(ElementName = "ROW")]
        public CHECKTAX[] CHECKTAX { get; set; }

        [XmlArray("CHECKEXCISE", Order = 5)]
        [XmlArrayItem(ElementName = "ROW")]
        public CHECKEXCISE[] CHECKEXCISE { get; set; }

        /// <summary>
        /// No item name is given here, so each entry takes the default element name from its type,
        /// ROW.
        /// </summary>
        [XmlArray(Order = 6)]
        public ROW[] CHECKBODY { get; set; }
    }

    public class CHECKEXCISE
    {
        /// <summary>
        /// ROWNUM is written as an attribute of the ROW element, not as a child element.
        /// </summary>
        [XmlAttribute] public int ROWNUM { get; set; }

        public string EXCISECODE { get; set; }

        /// <summary>
        /// Numeric backing value. Only the string EXCISEPRC below reaches the XML, so code that
        /// computes with the value should use this one.
        /// </summary>
        [XmlIgnore]
        public double _EXCISEPRC { get; set; }

        public string EXCISEPRC
        {
            // F2 with invariant culture always gives a dot separator and two decimals, whatever
            // the machine culture. For example, 12.5 becomes "12.50".
            get { return _EXCISEPRC.ToString("F2", CultureInfo.InvariantCulture); }
            set
            {
                double _b;
                // Ukrainian formatting, with a comma as decimal separator, is tried first, then US
                // formatting, so "12,5" and "12.5" both give 12.5. A string valid under both, such
                // as "1,234", is read the Ukrainian way as 1.234.
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    // If both parses fail, including for null or empty text, TryParse leaves _b at
                    // 0, so bad input becomes 0 rather than throwing.
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _EXCISEPRC = _b;
            }
        }

        [XmlIgnore]
        public double _EXCISESUM { get; set; }

        public string EXCISESUM
        {
            // Same round trip as EXCISEPRC: written with two decimals, read with the
            // Ukrainian-then-US fallback.
            get { return _EXCISESUM.ToString("F2", CultureInfo.InvariantCulture); }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _EXCISESUM = _b;
            }
        }
    }

    /// <summary>
    /// One tax line of a check. The written text is rounded to two decimals, while the double keeps
    /// full precision until the next parse.
    /// </summary>
    public class CHECKTAX
    {
        [XmlAttribute] public int ROWNUM { get; set; }

        public string TAXCODE { get; set; }

        [XmlIgnore]
        public double _TAXPRC { get; set; }

        public string TAXPRC
        {
            get
            {
                return _TAXPRC.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _TAXPRC = _b;
            }
        }

        [XmlIgnore]
        public double _TAXSUM { get; set; }

        public string TAXSUM
        {
            get
            {
                return _TAXSUM.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _TAXSUM = _b;
            }
        }
    }

    public class CHECKPAY
    {
        /// <summary>
        /// PAYMENTFORM is passed through as text, while SUM is parsed and reformatted.
        /// </summary>
        [XmlAttribute] public int ROWNUM { get; set; }

        public string PAYMENTFORM { get; set; }

        [XmlIgnore]
        public double _SUM { get; set; }

        public string SUM
        {
            get
            {
                return _SUM.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _SUM = _b;
            }
        }
    }

    /// <summary>
    /// Header fields carry no Order values, so their element sequence follows the order in which
    /// reflection returns the properties.
    /// </summary>
    public class Checkhead
    {
        public int DOCTYPE { get; set; }
        public int DOCSUBTYPE { get; set; }
        public long VER { get; set; }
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
        public DateTime dtCreate
        {
            get
            {
                // Stays DateTime.MinValue when ORDERDATE is null or empty; ORDERTIME is read only
                // in the other case.
                var fd = DateTime.MinValue;
                if (!string.IsNullOrEmpty(ORDERDATE))
                {
                    // ORDERDATE is read as ddMMyyyy (day at 0, month at 2, year at 4) and
                    // ORDERTIME as HHmmss. A string shorter than that makes Substring throw,
                    // non-digits make Convert.ToInt32 throw, and an out-of-range part such as
                    // month 13 makes the DateTime constructor throw.
                    fd = new DateTime(
                        Convert.ToInt32(ORDERDATE.Substring(4, 4)),
                        Convert.ToInt32(ORDERDATE.Substring(2, 2)),
                        Convert.ToInt32(ORDERDATE.Substring(0, 2)),
                        Convert.ToInt32(ORDERTIME.Substring(0, 2)),
                        Convert.ToInt32(ORDERTIME.Substring(2, 2)),
                        Convert.ToInt32(ORDERTIME.Substring(4, 2))
                        );
                }
                return fd;
            }
        }
    }

    /// <summary>
    /// Holds only the check total, serialized as TOTALSUM with two decimals.
    /// </summary>
    public class Checktotal
    {
        [XmlIgnore]
        public double _TOTALSUM { get; set; }

        public string TOTALSUM
        {
            get
            {
                return _TOTALSUM.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _TOTALSUM = _b;
            }
        }
    }

    /// <summary>
    /// One goods line of a check body. Like CHECK, it produces its own StoreItem through Item,
    /// under the row StoreType.
    /// </summary>
    public class ROW : IStorebel
    {
        [XmlIgnore]
        public long idData;

        [Ignore]
        [XmlIgnore]
        public StoreItem Item
        {
            get
            {
                // Same construction as CHECK.Item, differing only in StoreType.
                var item = new StoreItem() { data = this, ID = idData, RDT = default(DateTime), RTYPE = StoreType.TaxServiceCheckRow };
                return item;
            }
        }

        [XmlAttribute] public int ROWNUM { get; set; }

        public string CODE { get; set; }

        public string UKTZED { get; set; }

        public string NAME { get; set; }

        public string UNITCODE { get; set; }

        public string UNITNAME { get; set; }

        /// <summary>
        /// _AMOUNT is a plain field rather than a property and is read directly by the COST getter.
        /// </summary>
        [XmlIgnore]
        public double _AMOUNT;

        public string AMOUNT
        {
            // Quantity uses F3 (three decimals), unlike the money fields, so 2 is written as
            // "2.000".
            get { return _AMOUNT.ToString("F3", CultureInfo.InvariantCulture); }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _AMOUNT = _b;
            }
        }

        [XmlIgnore]
        public double _PRICE { get; set; }

        public string PRICE
        {
            get { return _PRICE.ToString("F2", CultureInfo.InvariantCulture); }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _PRICE = _b;
            }
        }

        public string LETTER { get; set; }

        /// <summary>
        /// LETTER_PRC and LETTEREXCISE_PRC never appear in the XML; only the LETTER and
        /// LETTEREXCISE codes are written.
        /// </summary>
        [XmlIgnore]
        public double LETTER_PRC { get; set; }

        public string LETTEREXCISE { get; set; }

        [XmlIgnore]
        public double LETTEREXCISE_PRC { get; set; }

        [XmlIgnore]
        public double _COST { get; set; }

        public string COST
        {
            get
            {
                // The getter recomputes cost from amount and price and overwrites _COST, so a COST
                // read from XML is replaced on the first get. AMOUNT "2.000" and PRICE "12.50"
                // give "25.00", whatever was stored.
                _COST = _AMOUNT * _PRICE;
                return _COST.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                // The parsed value stays in _COST only until the COST getter runs again.
                _COST = _b;
            }
        }
    }

    /// <summary>
    /// Root of the ZFORM document: header, payments, sums of sales and sums of returns, in that
    /// Order. It produces a StoreItem like CHECK does, under its own StoreType.
    /// </summary>
    public class ZFORM : IStorebel
    {
        [XmlIgnore]
        public long idData;

        [Ignore]
        [XmlIgnore]
        public StoreItem Item
        {
            get
            {
                // Apart from the object itself, idData is the only instance value copied into the
                // StoreItem.
                var item = new StoreItem() { data = this, ID = idData, RDT = default(DateTime), RTYPE = StoreType.TaxServiceZform };
                return item;
            }
        }

        [XmlElement(Order = 1)] public ZFORMHEAD ZFORMHEAD { get; set; }

        [XmlElement(Order = 2)] public ZFORMPAY ZFORMPAY { get; set; }

        [XmlElement(Order = 3)] public ZFORMSUMREAL ZFORMSUMREAL { get; set; }

        [XmlElement(Order = 4)] public ZFORMSUMRETUNRN ZFORMSUMRETUNRN { get; set; }

        [XmlElement(Order = 5)] public ZFORMBODY ZFORMBODY { get; set; }
    }
    /// <summary>
    /// Mirrors ZFORMSUMREAL member for member: two ROW arrays followed by three totals, each with
    /// its own Order.
    /// </summary>
    public class ZFORMSUMRETUNRN
    {
        [XmlArray(Order = 1)] [XmlArrayItem(ElementName = "ROW")] public ZFORMTURNOVERRET[] ZFORMTURNOVERRET { get; set; }

        [XmlArray(Order = 2)] [XmlArrayItem(ElementName = "ROW")] public ZFORMTAXRET[] ZFORMTAXRET { get; set; }

        /// <summary>
        /// Each total lives in a double and is written as the string element that follows it.
        /// TOTALSUMRET, TAXSUMRET and FEESUMRET take Order 3 to 5, after the two arrays.
        /// </summary>
        [XmlIgnore]
        public double _TOTALSUMRET { get; set; }

        [XmlElement(Order = 3)]
        public string TOTALSUMRET
        {
            get
            {
                return _TOTALSUMRET.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                // Parse fallback as elsewhere: Ukrainian culture first, then US, and 0 if neither
                // accepts the text.
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _TOTALSUMRET = _b;
            }
        }

        [XmlIgnore]
        public double _TAXSUMRET { get; set; }

        [XmlElement(Order = 4)]
        public string TAXSUMRET
        {
            get
            {
                return _TAXSUMRET.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _TAXSUMRET = _b;
            }
        }

        [XmlIgnore]
        public double _FEESUMRET { get; set; }

        [XmlElement(Order = 5)]
        public string FEESUMRET
        {
            get
            {
                return _FEESUMRET.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _FEESUMRET = _b;
            }
        }
    }

    /// <summary>
    /// One ROW of the ZFORMTAXRET array: a tax name and its total, with ROWNUM as an attribute.
    /// </summary>
    public class ZFORMTAXRET
    {
        [XmlAttribute] public int ROWNUM { get; set; }

        public string TAXNAMERET { get; set; }

        [XmlIgnore]
        public double _TAXTOTALRET { get; set; }

        public string TAXTOTALRET
        {
            get
            {
                return _TAXTOTALRET.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _TAXTOTALRET = _b;
            }
        }
    }

    /// <summary>
    /// One ROW of the ZFORMTURNOVERRET array; the total is written with two decimals.
    /// </summary>
    public class ZFORMTURNOVERRET
    {
        [XmlAttribute] public int ROWNUM { get; set; }

        public string TURNOVERNAMERET { get; set; }

        [XmlIgnore]
        public double _TURNOVERTOTALRET { get; set; }

        public string TURNOVERTOTALRET
        {
            get
            {
                return _TURNOVERTOTALRET.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _TURNOVERTOTALRET = _b;
            }
        }
    }

    /// <summary>
    /// Same layout as ZFORMSUMRETUNRN, with element names lacking the RET suffix.
    /// </summary>
    public class ZFORMSUMREAL
    {
        [XmlArray(Order = 1)] [XmlArrayItem(ElementName = "ROW")] public ZFORMTURNOVER[] ZFORMTURNOVER { get; set; }

        [XmlArray(Order = 2)] [XmlArrayItem(ElementName = "ROW")] public ZFORMTAX[] ZFORMTAX { get; set; }

        /// <summary>
        /// Totals are written with two decimals after both ROW arrays, in Order 3, 4, 5.
        /// </summary>
        [XmlIgnore]
        public double _TOTALSUMREAL { get; set; }

        [XmlElement(Order = 3)]
        public string TOTALSUMREAL
        {
            get
            {
                return _TOTALSUMREAL.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _TOTALSUMREAL = _b;
            }
        }

        [XmlIgnore]
        public double _TAXSUMREAL { get; set; }

        [XmlElement(Order = 4)]
        public string TAXSUMREAL
        {
            get
            {
                return _TAXSUMREAL.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _TAXSUMREAL = _b;
            }
        }

        [XmlIgnore]
        public double _FEESUMREAL { get; set; }

        [XmlElement(Order = 5)]
        public string FEESUMREAL
        {
            get
            {
                return _FEESUMREAL.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _FEESUMREAL = _b;
            }
        }
    }

    /// <summary>
    /// One ROW of the ZFORMTURNOVER array: the name as text, and the total round-tripped through a
    /// double.
    /// </summary>
    public class ZFORMTURNOVER
    {
        [XmlAttribute] public int ROWNUM { get; set; }

        public string TURNOVERNAME { get; set; }

        [XmlIgnore]
        public double _TURNOVERTOTAL { get; set; }

        public string TURNOVERTOTAL
        {
            get
            {
                return _TURNOVERTOTAL.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _TURNOVERTOTAL = _b;
            }
        }
    }

    /// <summary>
    /// One ROW of the ZFORMTAX array. A tax total of 0.1 is written as "0.10".
    /// </summary>
    public class ZFORMTAX
    {
        [XmlAttribute] public int ROWNUM { get; set; }

        public string TAXNAME { get; set; }

        [XmlIgnore]
        public double _TAXTOTAL { get; set; }

        public string TAXTOTAL
        {
            get
            {
                return _TAXTOTAL.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _TAXTOTAL = _b;
            }
        }
    }

    /// <summary>
    /// Scalars and arrays alternate here: SUMREAL, then its ZFORMREALIZ rows, then SUMRET, then its
    /// ZFORMRETURN rows, as set by Order 1 to 4.
    /// </summary>
    public class ZFORMPAY
    {
        [XmlIgnore]
        public double _SUMREAL { get; set; }

        [XmlElement(Order = 1)]
        public string SUMREAL
        {
            get
            {
                return _SUMREAL.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _SUMREAL = _b;
            }
        }

        /// <summary>
        /// XmlSerializer leaves a null array out of the output, while an empty array writes an
        /// empty ZFORMREALIZ element.
        /// </summary>
        [XmlArray(Order = 2)] [XmlArrayItem(ElementName = "ROW")] public ZFORMREALIZ[] ZFORMREALIZ { get; set; }

        [XmlIgnore]
        public double _SUMRET { get; set; }

        [XmlElement(Order = 3)]
        public string SUMRET
        {
            get
            {
                return _SUMRET.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _SUMRET = _b;
            }
        }

        [XmlArray(Order = 4)]
        [XmlArrayItem(ElementName = "ROW")]
        public ZFORMRETURN[] ZFORMRETURN { get; set; }
    }

    /// <summary>
    /// One ROW of ZFORMRETURN: a payment form as text and its returned sum.
    /// </summary>
    public class ZFORMRETURN
    {
        [XmlAttribute] public int ROWNUM { get; set; }

        public string FORMPAYRET { get; set; }

        [XmlIgnore]
        public double _SUMPAYRET { get; set; }

        public string SUMPAYRET
        {
            get
            {
                return _SUMPAYRET.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _SUMPAYRET = _b;
            }
        }
    }

    /// <summary>
    /// One ROW of ZFORMREALIZ. Setting SUMPAYREAL from "100,5" or "100.5" stores 100.5, which is
    /// written back as "100.50".
    /// </summary>
    public class ZFORMREALIZ
    {
        [XmlAttribute] public int ROWNUM { get; set; }

        public string FORMPAYREAL { get; set; }

        [XmlIgnore]
        public double _SUMPAYREAL { get; set; }

        public string SUMPAYREAL
        {
            get
            {
                return _SUMPAYREAL.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                double _b;
                if (!double.TryParse(value, NumberStyles.Any, new CultureInfo("uk-UA"), out _b))
                {
                    double.TryParse(value, NumberStyles.Any, new CultureInfo("en-US"), out _b);
                }
                _SUMPAYREAL = _b;
            }
        }
    }
}
