namespace CSPLibNET.quicklib2.asn.stream
{
/// <summary>
/// Hash response object, that encodes to ASN.1 and sent from remote kernel.
/// </summary>
public class SingleHashResponse : Sequence
{
    /// <summary>
    /// Field order here fixes the ASN.1 encoding order: algorithm first, then hash value.
    /// </summary>
    public SingleHashResponse() => add(hashAlg).add(hashValue);

    public SingleHashResponse(ObjectToken _hashAlg, byte[] _value) : this()
    {
        hashAlg.CopyFrom(_hashAlg);
        hashValue.setValue(_value);
    }

    /** @see Sequence */
    public override object Clone() => new SingleHashResponse();

    /** @see ObjectToken */
    public ObjectToken hashAlg = new ObjectToken();

    /** @see OctetString */
    public OctetString hashValue = new OctetString();
}

//HashResponse ::= SEQUENCE OF SingleHashResponse
/// <summary>
/// Sequence of SingleHashResponse.
/// </summary>
public class HashResponse : Sequence
{
    public HashResponse() => of(new SingleHashResponse());
}
}
