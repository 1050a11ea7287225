namespace CSPLibNET.quicklib2.asn.remote
{
/// <summary>
/// Common payload layout.<br/>
/// id - Specifies request id. Usually 128-bit random value.
/// </summary>
public class Payload : Sequence
{
    /** @see Sequence */
    public Payload() => add(id);

    /** @see OctetString */
    public OctetString id = new OctetString();
}

/// <summary>
/// Common request layout that keeps the status of its response.
/// </summary>
public class RequestBase : Payload
{
    /// <summary>
    /// Starts with a non-zero status so a request never answered does not look successful; 0 means
    /// success in LoadResponses.
    /// </summary>
    public RequestBase() => response_status = 2002;  // Invalid status.

    /// <summary>
    /// Not added to the sequence, so it is never encoded or sent.
    /// </summary>
    public int response_status;
}

/**
 * Describes signature request layout.
 * The following fields are supported by the this class instance:
 * <ul>
 * <li><code>id</code> - Specifies request id. Usually 128-bit random value.</li>
 * <li><code>hash</code> - Typically cryptographic hash value of data to be signed.</li>
 * <li><code>signerAlg</code> - Specifies algorithm to be used for signature creation.</li>
 * <li><code>token</code> - Output result. Typically this is CMS object or OCSP request depending on used signer type or format.</li>
 * <li><code>signerIndex</code> - Zero-based index of the signer info in the CMS object.</li>
 * </ul>
 */
public class SignatureRequest : RequestBase
{
    /// <summary>
    /// Only id, hash and signer algorithm are encoded; token and signerIndex stay local and are
    /// used to place the returned signature.
    /// </summary>
    public SignatureRequest() => add(hash).add(signerAlg);

    public SignatureRequest(byte[] _id) : this() => id.setValue(_id);

    // --------------------------------------------------------------
    // CSPLibNET.quicklib2.interface.Codec implementation
    /** @see Sequence */
    // Simple clone create.
    public override object Clone() => new SignatureRequest();

    public ObjectToken token;                   // Object used to build response.
    public int signerIndex;                     // Index used to build CMS response.

    /** @see OctetString */
    public OctetString hash = new OctetString();
    /** @see ObjectToken */
    public ObjectToken signerAlg = new ObjectToken();
}

/// <summary>
/// Describes key exchange request layout.
/// </summary>
public class KeyExchangeRequest : RequestBase
{
    /// <summary>
    /// The exchanger is optional in the encoding; the remaining fields are always written, in this
    /// order after the id.
    /// </summary>
    public KeyExchangeRequest() => add(encryption)
                .add(inputKey)
                .add(keyExchanger.optional())
                .add(publicKey)
                .add(ukm);

    public KeyExchangeRequest(byte[] _id) : this() => id.setValue(_id);

    // --------------------------------------------------------------
    // CSPLibNET.quicklib2.interface.Codec implementation
    /** @see Sequence */
    // Simple clone create.
    public override object Clone() => new KeyExchangeRequest();

    /// <summary>
    /// Local only; LoadResponses needs it to hold a CMSEnvelopedData when a result is applied.
    /// </summary>
    public ObjectToken token;                     // Object used to build response.
    public int recipientIndex;                    // Index used to build CMS response.

    public byte[] decryptionKey;                  // Agreed encryption key.
    public byte[] decryptionDKE;

    /**
     * Id of another request, that should be concatenated with
     * current request. Typically used to generate two independent
     * keys in a single call.
     */
    public byte[] chainedRequestId;

    /** @see Boolean */
    public Boolean encryption = new Boolean();
    /** @see OctetString */
    public OctetString inputKey = new OctetString();
    /** @see ObjectToken */
    public ObjectToken keyExchanger = new ObjectToken();
    /** @see OctetString */
    public OctetString publicKey = new OctetString();
    /** @see OctetString */
    public OctetString ukm = new OctetString();
}
}
