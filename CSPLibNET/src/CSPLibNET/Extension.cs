/*
 * Generic certificate extension codec. Decoding reads the critical flag and then the params token,
 * and when a subclass has set content, parses content from the params body. Encoding goes the
 * other way: content is re-encoded into params.value before params is written, so edits to content
 * reach the output. The OID sits beside the token through setOID and getOID and is neither read
 * nor written here; getName maps it to a label.
 */
using System;
using System.Text;

namespace CSPLibNET
{
    public class Extension : Codec, Interface.StoreOid
    {
        internal string oid; // OBJECT IDENTIFIER
        protected internal Token content = null;
        public Boolean critical = new Boolean(); // DEFAULT FALSE
        public AnyToken @params = new AnyToken();

        public static Extension factory = new Extension();

        /// <summary>
        /// Entry N-1 labels OID 2.5.29.N; each entry ends with a space.
        /// </summary>
        internal static readonly string[] names =
    {
  "authorityKeyIdentifier Deprecated, use (2 5 29 35) instead ",
  "keyAttributes Obsolete, use keyUsage/extKeyUsage instead ",
  "certificatePolicies Deprecated, use (2 5 29 32) instead ",
  "keyUsageRestriction Obsolete, use keyUsage/extKeyUsage instead",
  "policyMapping Deprecated, use (2 5 29 33) instead ",
  "subtreesConstraint Obsolete, use nameConstraints instead ",
  "subjectAltName Deprecated, use (2 5 29 17) instead ",
  "issuerAltName Deprecated, use (2 5 29 18) instead ",
  "subjectDirectoryAttributes ",
  "basicConstraints Deprecated, use (2 5 29 19) instead ",
  "nameConstraints Deprecated, use (2 5 29 30) instead ",
  "policyConstraints Deprecated, use (2 5 29 36) instead ",
  "basicConstraints Deprecated, use (2 5 29 19) instead ",
  "subjectKeyIdentifier ",
  "keyUsage ",
  "privateKeyUsagePeriod ",
  "subjectAltName ",
  "issuerAltName ",
  "basicConstraints ",
  "cRLNumber ",
  "cRLReason ",
  "expirationDate Deprecated, alternative OID uncertain ",
  "instructionCode ",
  "invalidityDate ",
  "cRLDistributionPoints Deprecated, use (2 5 29 31) instead ",
  "issuingDistributionPoint Deprecated, use (2 5 29 28) instead ",
  "deltaCRLIndicator ",
  "issuingDistributionPoint ",
  "certificateIssuer ",
  "nameConstraints ",
  "cRLDistributionPoints ",
  "certificatePolicies ",
  "policyMappings ",
  "policyConstraints Deprecated, use (2 5 29 36) instead ",
  "authorityKeyIdentifier ",
  "policyConstraints ",
  "extKeyUsage "
 };

        public Extension()
        {
            @params.@in(0x1C000 | 4);
            critical.optional();
        }

        public override Object Clone()
        {
            return new Extension();
        }

        public override bytesource Decode(bytesource src)
        {
            critical.Decode(src);

            bytesource value = @params.Decode(src);

            // Without content, the raw params body goes back to the caller.
            if (content != null)
            {
                return content.Decode(value);
            }
            return value;
        }

        public override void Encode(bytesink buf)
        {
            critical.Encode(buf);
            if (content != null)
            {
                // Refreshes the stored bytes from content right before writing.
                @params.value = content.EncodeByteArray();
            }
            @params.Encode(buf);
        }

        public virtual void setOID(string _oid)
        {
            oid = _oid;
        }
        public virtual string getOID()
        {
            return oid;
        }
        public virtual string getName()
        {   // find the name of the extension
            // An OID that is not set or is shorter than 7 characters gives the empty string.
            if (oid != null && oid.StartsWith("2.5.29.", StringComparison.Ordinal)
             && (oid.Length <= 10)) // OID can consists 2-digit number of specs
            {
                int e = Codec.StringToInt(oid.Substring(7));
                if ((e > 0) && (e <= names.Length))
                {
                    return names[e - 1];
                }
            }
            return "";
        }

        public override void Print(StringBuilder buf, string indent)
        {
            buf.Append(getName());
            // The critical part is printed only when the flag was decoded or set.
            if (critical.isupdated())
            {
                buf.Append(critical.value ? ", critical" : ", noncritical");
            }
            buf.Append(", params:");
            if (content != null)
            {
                content.Print(buf, indent);
            }
            else
            {
                @params.Print(buf, indent);
            }
        }
    }
}
