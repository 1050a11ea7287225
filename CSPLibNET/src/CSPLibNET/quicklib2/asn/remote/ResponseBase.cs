using System;

namespace CSPLibNET.quicklib2.asn.remote
{
/// <summary>
/// Common response layout.<br/>
/// Initialized with status and request id fields.<br/>
/// </summary>
public class ResponseBase : Payload
{
    /// <summary>
    /// Every response carries its id and then a status, where 0 means success.
    /// </summary>
    public ResponseBase() => add(status);

    /** @see ShortInteger */
    public ShortInteger status = new ShortInteger();
}

/// <summary>
/// Determines remote signature response.
/// </summary>
public class SignatureResponse : ResponseBase
{
    public SignatureResponse() => add(signature);

    /** @see OctetString */
    public OctetString signature = new OctetString();

    // --------------------------------------------------------------
    // CSPLibNET.quicklib2.interface.Codec implementation
    /** @see Sequence */
    // Simple clone create.
    public override Object Clone() => new SignatureResponse();
}

/// <summary>
/// Determines remote key exchange response.
/// </summary>
public class KeyExchangeResponse : ResponseBase
{
    public KeyExchangeResponse() => add(resultKey);

    // --------------------------------------------------------------
    // CSPLibNET.quicklib2.interface.Codec implementation
    /** @see Sequence */
    // Simple clone create.
    public override Object Clone() => new KeyExchangeResponse();

    /** @see OctetString */
    public OctetString resultKey = new OctetString();
}
}
