/*
 * Models an encrypted key token as a sequence of an info sequence and the data octet string. The
 * info sequence holds the fixed OID and a parameter sequence of the imito and lastblock octet
 * strings. The field tokens are themselves the children, so the setters change what getToken
 * encodes next, and setToken decodes a token in place into the same fields.
 */
using System;

namespace CSPLibNET2
{
    public class DALNEZAPrivateKey : Sequence // id-gost28147-dalneza-number-1 Tokens sequence
    {
        public Sequence DALNEZAKeyInfo = new Sequence();
        public ObjectIdentifier DALNEZAKeyOID = new ObjectIdentifier();
        public Sequence DALNEZAKeyParams = new Sequence();
        public OctetString imito = new OctetString();
        public OctetString lastblock = new OctetString();
        public OctetString data = new OctetString();

        public DALNEZAPrivateKey()
        {
            DALNEZAKeyOID.value = "1.3.6.1.4.1.19398.1.1.1.2"; // id-gost28147-dalneza-number-1;
            // add returns the sequence it was called on, so this chain nests the OID and the
            // parameter sequence inside DALNEZAKeyInfo before that becomes the first child.
            add(DALNEZAKeyInfo.add(DALNEZAKeyOID).add(DALNEZAKeyParams.add(imito).add(lastblock)));
            add(data);
        }

        public override Object Clone()
        {
            // Yields a fresh empty structure; no field values are carried over.
            return new DALNEZAPrivateKey();
        }

        public byte[] getToken()
        {
            return EncodeByteArray();
        }

        public DALNEZAPrivateKey setToken(byte[] token)
        {
            DecodeByteArray(token);
            return this;
        }

        public byte[] getimito()
        {
            return imito.value;
        }

        public byte[] getlastblock()
        {
            return lastblock.value;
        }

        public byte[] getdata()
        {
            return data.value;
        }

        public void setimito(byte[] v)
        {
            imito.value = v;
        }

        public void setlastblock(byte[] v)
        {
            lastblock.value = v;
        }

        public void setdata(byte[] v)
        {
            data.value = v;
        }
    }
}
