/*
 * One GeneralName CHOICE entry, stored as an AnyToken whose tag selects the alternative and whose
 * value holds the body bytes. rfc822Name, dNSName and uRI hold IA5 strings, directoryName holds an
 * encoded RDNSequence under a constructed tag, and otherName holds an OID followed by a [0]-tagged
 * value. Each reader checks the tag first and throws EDecode or returns null when it does not
 * match.
 */
using System;

namespace CSPLibNET2
{
    public class GeneralName : AnyToken
    {
        public const int otherName = 0;
        public const int rfc822Name = 1;
        public const int dNSName = 2;
        public const int x400Address = 3;
        public const int directoryName = 4;
        public const int ediPartyName = 5;
        public const int uRI = 6;
        public const int iPAddress = 7;
        public const int registeredID = 8;
        public const int incorrect = 9;

        public static GeneralName factory = new GeneralName();

        public GeneralName()
        {
            settype(GeneralName.uRI);
        }

        public GeneralName(int type)
        {
            settype(type);
        }

        public GeneralName settype(int type)
        {
            // 0x80 sets the BER context-specific class, so the choice number goes in the low tag
            // bits.
            @in(0x80 | type | 0x1C000);
            return this;
        }

        public GeneralName(string otherOid, bytesink encodedOtherName)
        {	// otherName ::= SEQUENCE {
            //      type-id    OBJECT IDENTIFIER,
            //      value      [0] EXPLICIT ANY DEFINED BY type-id
            //                }
            @in(0xA0 | otherName);
            bytesink ttag = new bytesink();
            try
            {
                new ObjectIdentifier(otherOid).Encode(ttag);
            }
            catch (EEncode)
            {
                // An OID that cannot be encoded surfaces as a plain Exception naming it.
                throw new Exception("Invalid object identifier: " + otherOid);
            }
            // putBody writes the caller's encoded value into ttag after the OID under a 0xA0 tag,
            // so value ends up as the OID encoding followed by that wrapped value.
            new Token().@in(0xA0).putBody(ttag, encodedOtherName);
            value = ttag.getBytes();
        }

        public int gettype()
        {
            // Keeps the low five tag bits; a directoryName tagged 0xA4 gives 4.
            return (hastag & 0x1f);
        }

        public string getString()
        {
            int t = gettype();
            if ((t == rfc822Name) || (t == dNSName) || (t == uRI))
            {
                return Codec.StrFromIA5(value);
            }
            throw new EDecode(new bytesource(), "GeneralName doesn't contain String");
        }

        public void setString(int type, string str)
        {
            if ((type == rfc822Name) || (type == dNSName) || (type == uRI))
            {
                AnyString n = new AnyString();
                settype(type);
                n.value = str;
                bytesink bytes = new bytesink();
                // Only the body is kept, because the tag comes from settype.
                n.EncodeBody(bytes);
                value = bytes.getBytes();
            }
            else
            { // Not supported
                // An unsupported type is recorded as incorrect (9) with no value instead of
                // throwing.
                settype(incorrect);
                value = null;
            }
        }

        public RDNSequence getDirectoryName()
        {
            if (gettype() == directoryName)
            {
                RDNSequence name = new RDNSequence();
                name.DecodeByteArray(value);
                return name;
            }
            throw new EDecode(new bytesource(), "GeneralName doesn't contain directoryName");
        }

        public void setDirectoryName(RDNSequence name)
        {
            // 0x20 marks the tag constructed because the value is a complete encoded name; with
            // 0x80 the tag is 0xA4.
            settype(directoryName | 0x20);
            value = name.EncodeByteArray();
        }

        public bytesource getOtherName(string oid)
        {
            // Only an exact 0xA0 tag counts; the OID is read first and, if it matches, the [0]
            // body after it is returned, otherwise null.
            if (hastag == (otherName | 0xA0))
            {
                ObjectIdentifier th = new ObjectIdentifier();
                bytesource src = new bytesource(getValue());
                th.Decode(src);
                if (Utils.Equals(th.value, oid))
                {
                    return new Token().@in(0xA0).getBody(src);
                }
            }
            return null;
        }

        public override Object Clone()
        {
            // Passes on the choice number only; the value is left unset.
            return new GeneralName(gettype());
        }
    }
}
