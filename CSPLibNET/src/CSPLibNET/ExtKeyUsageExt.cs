/*
 * Extended key usage extension whose content is a sequence of object identifiers; put appends one
 * and get reads the one at an index.
 */
using System;

namespace CSPLibNET
{
    public class ExtKeyUsageExt : Extension
    {
        public static ExtKeyUsageExt factory = new ExtKeyUsageExt();

        public Sequence par = new Sequence();

        public ExtKeyUsageExt()
        {
            content = par;
            par.of(ObjectIdentifier.factory);
        }

        public override Object Clone()
        {
            return new ExtKeyUsageExt();
        }

        public static String getoid()
        {
            return Codec.ExtOID(37); //"2.5.29.37"
        }

        public ObjectIdentifier get(int i)
        {
            // An index at or past the count, or an element that is not an ObjectIdentifier, gives
            // null instead of throwing.
            if ((i >= par.count()) || !(par.at(i) is ObjectIdentifier))
            {
                return null;
            }
            return (ObjectIdentifier)par.at(i);
        }
        public void put(String _oid)
        {
            par.add(new ObjectIdentifier(_oid));
        }
    }
}
