/*
 * Groups one certificate reference with lists of CRL and OCSP references, each paired with an
 * index. printJson writes only the parts that are present, turning each raw reference into
 * printable form through CADES.
 */
#pragma warning disable 1591

using System;

using CSPLibNET;

namespace CSPLibNET
{
	public class UACADESrefs : JsonPrinter.Printable
	{
		public byte[] certRef;
		public byte[][] crlRefs;
		public byte[][] ocspRefs;
        /// <summary>
        /// An index above 0 is written as "index" next to its reference; 0 or less means no index
        /// is shown.
        /// </summary>
        public int certStored;
        /// <summary>
        /// Read by position in parallel with crlRefs and ocspRefs. Each must be at least as long as
        /// its reference array whenever that array has a non-null entry.
        /// </summary>
        public int[] crlStored;
        public int[] ocspStored;

        #region Support
		internal String ToString(byte[] s)
		{
			if (s == null) return " <null>";
			return " [" + s.Length + "]\n";
		}

		internal String ToString(UACADESReference s)
		{
			if (s == null) return " <null>";
			return s.ToString() + "\n";
		}

		public override String ToString()
		{
            return JsonPrinter.Print(this);
		}
        #endregion

        #region Json
        public void printJson(JsonPrinter printer)
        {
            JsonPrinter obj = printer.openObjectPrinter();
            // The certRef object is written when there is an index above 0 or a non-empty certRef.
            // With an index but a null certRef, CADES.getCertReference still receives null.
            if ((certStored > 0) || (certRef != null && certRef.Length > 0))
            {
                obj.startField("certRef");
                JsonPrinter obj2 = obj.openObjectPrinter();
                if (certStored > 0)
                {
                    obj2.printField("index", certStored);
                }
                obj2.printField("value", CADES.getCertReference(certRef));
                obj2.closePrinter();
            }
            if (crlRefs != null && crlRefs.Length > 0)
            {
                obj.startField("crlRefs");
                JsonPrinter arr = obj.openArrayPrinter();
                // Null entries are skipped but still use up their position. For example, crlRefs
                // [a, null, b] with crlStored [2, 0, 0] yields two objects: the first with
                // "index": 2 and the second without one.
                for (int i = 0; i < crlRefs.Length; i++)
                {
                    if (crlRefs[i] != null)
                    {
                        arr.startField();
                        JsonPrinter obj2 = arr.openObjectPrinter();
                        int index = crlStored[i];
                        if (index > 0)
                        {
                            obj2.printField("index", index);
                        }
                        obj2.printField("value", CADES.getCrlReference(crlRefs[i]));
                        obj2.closePrinter();
                    }
                }
                arr.closePrinter();
            }
            // Uses the same layout as the CRL list. A null or empty ocspRefs leaves the "ocspRefs"
            // key out entirely.
            if (ocspRefs != null && ocspRefs.Length > 0)
            {
                obj.startField("ocspRefs");
                JsonPrinter arr = obj.openArrayPrinter();
                for (int i = 0; i < ocspRefs.Length; i++)
                {
                    if (ocspRefs[i] != null)
                    {
                        arr.startField();
                        JsonPrinter obj2 = arr.openObjectPrinter();
                        int index = ocspStored[i];
                        if (index > 0)
                        {
                            obj2.printField("index", index);
                        }
                        obj2.printField("value", CADES.getOcspReference(ocspRefs[i]));
                        obj2.closePrinter();
                    }
                }
                arr.closePrinter();
            }
            obj.closePrinter();
        }
        #endregion
    }
}
#pragma warning restore
