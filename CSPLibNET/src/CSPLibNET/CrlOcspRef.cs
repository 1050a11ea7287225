/*
 * Offers two layouts for the same revocation references. The actual layout wraps the lists in
 * explicitly tagged sequences, while the obsolete layout places them directly under implicit tags.
 * Both layouts hold the same crls, ocspResponses and otherRev tokens, so entries land in the same
 * fields whichever is chosen. The constructor ends by selecting actual.
 */
namespace CSPLibNET2
{
    public class CrlOcspRef:HeuristicChoice
    {
        public Sequence ocspListID= new Sequence();
        public Sequence crlListID = new Sequence();


        public Sequence crls= new Sequence();
        public Sequence ocspResponses = new Sequence();
        public ObjectToken otherRev = new ObjectToken();
        public Sequence obsolete = new Sequence();
        public Sequence actual= new Sequence();
        public CrlOcspRef() :
          base()
        {
            add(actual);
            add(obsolete);
            crls.of(new CrlValidatedID()).optional();
            ocspResponses.of(new OcspResponsesID()).optional();
            otherRev.optional();
            obsolete.add(new ImplicitToken(160, crls).optional());
            obsolete.add(new ImplicitToken(161, ocspResponses).optional());
            obsolete.add(new ImplicitToken(162, otherRev).optional());
            crlListID.add(crls).optional();
            ocspListID.add(ocspResponses).optional();
            actual.add(new Explicit(160, crlListID).optional());
            actual.add(new Explicit(161, ocspListID).optional());
            actual.add(new Explicit(162, otherRev).optional());
            actualize();
        }

        /// <summary>
        /// The inner add updates only ocspResponses, so the optional ocspListID wrapper is marked
        /// updated as well; addCrlId does the same for crlListID.
        /// </summary>
        internal void addOcspId(OcspResponsesID p)
        {
            ocspResponses.add(p);
            ocspListID.updated();
        }

        internal void addCrlId(CrlValidatedID p)
        {
            crls.add(p);
            crlListID.updated();
        }

        internal void actualize()
        {
            select(actual);
        }

        public override object Clone()
        {
            return new CrlOcspRef();
        }


    }
}
