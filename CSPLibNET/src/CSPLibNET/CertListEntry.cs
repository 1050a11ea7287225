using System;
using CSPLibNET;

namespace CSPLibNET
{
    /// <summary>
    /// One revoked entry: serial number, revocation date, and an optional extension list.
    /// </summary>
    public class	CertListEntry:Sequence
    {
        // Much more informations can be retrived from CertificateList class
        // but the CertListEntry minimal requrements are userCertificates and revocationDate
        public UaSerialNumber userCertificates = new UaSerialNumber();		// just serial number
        public Time 	revocationDate = new Time(false);
        public ObjectTokenList  extensions =new ObjectTokenList();
    
        public CertListEntry()
        {
            add(this.userCertificates);
            add(this.revocationDate);
            // Extensions may be absent; the other two fields are required.
            add(this.extensions.optional());
        }

        public override Object Clone() 
        {
            return new CertListEntry();
        }

        public static CertListEntry factory = new CertListEntry();
    }
}
