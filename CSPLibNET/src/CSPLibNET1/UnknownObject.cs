using System;
using System.Text;

namespace CSPLibNET1
{
    /**
     * A representation of the ASN.1 type UnknownObject.  UnknownObject is
     * used when unknown structures are found during decoding.  <BR><BR>
     *
     * UnknownObject maintains its own Object Id (OID) however, which should
     * be set to a unique value of a registered or nonregistered OID.  When
     * the application receives this type, it can easily tell what it is.<BR><BR>
     */
    public class UnknownObject : Codec, StoreOid
    {
        /// <summary>
        /// Decode never sets this; the caller assigns it with setOID so the application can still
        /// tell what it received.
        /// </summary>
        private String oid;
        public byte[] pars = null;

        /** create a new default UnknownObject */
        public UnknownObject()
        {
        }

        /** create a new UnknownObject by cloning the source object */
        public UnknownObject(UnknownObject o)
        {
            oid = o.oid;
        }

        /** set the oid of the object */
        public void setOID(String _oid)
        {
            oid = _oid;
        }

        /** get the oid of the object */
        public String getOID()
        {
            return oid;
        }

        /** make a new copy of this object */
        public override Object Clone()
        {
            return new UnknownObject(this);
        }

        /** decode from the input */
        public override bytesource Decode(bytesource src)
        {
            // Keeps the bytes from src as they are, without parsing them, so that Encode can
            // append this same array and write the content back unchanged.
            pars = src.getBytes();
            return src;
        }

        /** encode to the output */
        public override void Encode(bytesink buf)
        {
            buf.append(pars);
        }

        /** format the output */
        public override void Print(StringBuilder buf, String indent)
        {
            buf.Append(" Unknown, params: ");
            // The type is unknown, so the bytes are shown only as hex.
            buf.Append(toHexString(pars));
        }

        /** A default UnknownObject for decoder registration */
        public static UnknownObject factory = new UnknownObject();
    }
}
