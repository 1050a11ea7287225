namespace CSPLibNET.quicklib2.asn.stream
{
/// <summary>
/// Hash request, that encodes to ASN.1 object,<br/>
/// that sent to remote kernel. Supports one hash computation. 
/// </summary>
public class SingleHashRequest : Sequence
{
    /// <summary>
    /// Construct hash request object.
    /// </summary>
    public SingleHashRequest() => add(hashAlg);

    /// <summary>
    /// Construct hash request query.
    /// </summary>
    /// <param name="alg">Object token to encode.</param>
    public SingleHashRequest(ObjectToken alg) : this() => hashAlg.CopyFrom(alg);

    /// <inheritdoc />
    public override object Clone() => new SingleHashRequest();

    /** @see ObjectToken */
    public ObjectToken hashAlg = new ObjectToken();
}

//HashRequest ::= SEQUENCE OF SingleHashRequest
/// <summary>
/// Sequence of SingleHashRequest.
/// </summary>
public class HashRequest : Sequence
{
    /// <summary>
    /// Declares the element template used to decode each entry of the sequence.
    /// </summary>
    public HashRequest() => of(new SingleHashRequest());
}
}
