/*
 * Holds a DSTU 4145 signer inside a set, with the dke2 octet string appended to the signer's own
 * children. getDSTU4145Signer calls ConvertToFormat(false) and makes dke2 optional before
 * returning the signer. setDSTU4145Signer calls ConvertToFormat(true) and marks dke2 updated.
 */
using System;

namespace CSPLibNET2
{
    public class DALNEZAPrivateKey2Parameters : Set
    {
        public Dstu4145Signer param = new Dstu4145Signer(Dstu4145Signer.HashType.WithGost34311, true);
        public OctetString dke2 = new OctetString();

        public DALNEZAPrivateKey2Parameters()
        {
            add(param.add(dke2));
        }

        public static String getoid()
        {
            return "1.3.6.1.4.1.19398.1.1.2.2"; // id-dalneza-private-key-parameters;
        }

        public override Object Clone()
        {
            return new DALNEZAPrivateKey2Parameters();
        }

        public virtual Dstu4145Signer getDSTU4145Signer()
        {
            param.ConvertToFormat(false);
            dke2.optional();
            return param;
        }

        public virtual void setDSTU4145Signer(Dstu4145Signer newparam)
        {
            // The new signer takes the old one's place in the set and carries dke2 inside it.
            if (newparam != param)
                children[children.IndexOf(param)] = newparam.add(dke2);
            param = newparam;
            param.ConvertToFormat(true);
            dke2.updated();
        }

        public virtual byte[] getDke2()
        {
            return dke2.value;
        }

        public virtual void setDke2(byte[] dke2value)
        {
            dke2.value = dke2value;
        }
    }
}
