namespace CSPLibNET.quicklib2.asn.remote
{
/// <summary>
/// Request list response.<br/>
/// Remote signer could reply with single response for the one request
/// 
/// <see cref="Requests"/>
/// </summary>
public class Responses : Sequence
{
    public Responses()
    {
        // The two lists must match the request lists one-to-one in count and order, which
        // LoadResponses enforces.
        add(signatures.of(new SignatureResponse()));
        add(keyExchanges.of(new KeyExchangeResponse()));
    }

    /** @see Sequence */
    public Sequence signatures = new Sequence();
    /** @see Sequence */
    public Sequence keyExchanges = new Sequence();
}
}
