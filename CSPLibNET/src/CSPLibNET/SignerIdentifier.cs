/*
 * Identifies a signer either by issuer name plus serial number or by an implicitly tagged (0x80)
 * key identifier octet string. Each setter fills one alternative and selects it by its position in
 * the choice.
 */
using System;

namespace CSPLibNET
{
    /// <summary> 
    /// pkcs#7 SignerIdentifier 
    /// </summary>
    public class SignerIdentifier : Choice
    {
        public Sequence issuerAndSN = new Sequence();
        public RDNSequence name = new RDNSequence();
        public UaSerialNumber sn = new UaSerialNumber();
        public OctetString id = new OctetString();

        public SignerIdentifier()
        {
            add(issuerAndSN.add(name).add(sn));
            add(Token.IMPLICIT(0x80, id));
       }

        public override Object Clone()
        {
            return new SignerIdentifier();
        }

        public void setsn(RDNSequence _name, byte[] snvalue)
        {
            name.CopyFrom(_name);
            sn.value = Utils.getCopy(snvalue);
            // Index 0 and 1 follow the order of the add calls in the constructor.
            select(0);
        }

        public void setid(byte[] idvalue)
        {
            id.value = Utils.getCopy(idvalue);
            select(1);
        }



    }
}
