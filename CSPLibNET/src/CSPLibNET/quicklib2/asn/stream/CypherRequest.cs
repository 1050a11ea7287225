namespace CSPLibNET.quicklib2.asn.stream
{
/// <summary>
/// Represents encryption (or key exchange) request, built by high-level kernel,<br/>
/// encoded to ASN.1 and being sent to remote kernel.
/// </summary>
public class CypherRequest : Sequence
{
    /// <summary>
    /// Field order fixes the encoding: algorithm, key, then the encrypt flag.
    /// </summary>
    public CypherRequest() => add(cypherAlg)
                .add(cypherKey)
                .add(encrypt);

    public CypherRequest(ObjectToken alg, byte[] key, bool isEncryption) : this()
    {
        cypherAlg.CopyFrom(alg);
        cypherKey.setValue(key);
        encrypt.value = isEncryption;
    }

    /** @see ObjectToken */
    public ObjectToken cypherAlg = new ObjectToken();

    /** @see OctetString */
    public OctetString cypherKey = new OctetString();

    /** @see Boolean */
    public Boolean encrypt = new Boolean();
}
}
