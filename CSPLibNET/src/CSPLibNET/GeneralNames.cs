/*
 * A sequence of GeneralName entries with helpers that read or append by alternative: strings,
 * directory names and otherName values. Reads pick the skipcount-th entry that matches a tag
 * through the base class's get.
 */
using System;

namespace CSPLibNET2
{
    public class GeneralNames : Sequence
    {
        public static GeneralNames factory = new GeneralNames();

        public GeneralNames()
        {
            of(GeneralName.factory);
        }

        public override Object Clone()
        {
            return new GeneralNames();
        }

        public string getvalue(int GeneralNameType, int skipcount)
        {
            GeneralName name = (GeneralName)get((GeneralNameType == 0x10000) ? 0x10000 :
                (GeneralNameType | 0x80 | 0x11F00), skipcount);
            if (name != null)
            {
                return name.getString();
            }
            return "";
        }

        public void putvalue(int GeneralNameType, string value)
        {
            GeneralName n = new GeneralName();
            // An unsupported type is still appended, as an entry of type incorrect.
            n.setString(GeneralNameType, value);
            add(n);
        }

        public RDNSequence getDirectoryName(int skipcount)
        {
            GeneralName name = (GeneralName)get(
              GeneralName.directoryName | 0x80 | 0x11F00, skipcount);
            return name.getDirectoryName();
        }

        public void putDirectoryName(RDNSequence name)
        {
            GeneralName n = new GeneralName();
            n.setDirectoryName(name);
            add(n);
        }

        public bytesource getOtherName(string oid)
        {
            // Entries are tried in order and the first whose OID matches wins; a decode failure in
            // one entry is ignored and the scan goes on.
            for (int i = 0; i < count(); i++)
            {
                GeneralName name = (GeneralName)at(i);
                try
                {
                    bytesource value = name.getOtherName(oid);
                    if (value != null)
                    {
                        return value;
                    }
                }
                catch (EDecode) { }
                catch (bytesource.ENoData) { }
            }
            return null;
        }

        internal void putOtherName(string oid, bytesink content)
        {
            add(new GeneralName(oid, content));
        }
    }
}
