namespace CSPLibNET.quicklib2.asn.remote
{
/// <summary>
/// Requests list.<br/>
/// Must be sent to remote signer each time<br/>
/// at least one signature or keys exchange operation<br/>
/// was requested.
/// </summary>
public class Requests : Sequence
{
    public Requests()
    {
        // The key id is written first so the service knows which key to use; it is set once by the
        // RemoteKeyInfo constructor.
        add(keyId);
        // Templates let decoding create elements of the right type.
        add(signatures.of(new SignatureRequest()));
        add(keyExchanges.of(new KeyExchangeRequest()));
    }

    /** @see OctetString */
    public OctetString keyId = new OctetString();
    /** @see Sequence */
    public Sequence signatures = new Sequence();
    /** @see Sequence */
    public Sequence keyExchanges = new Sequence();
}
}
