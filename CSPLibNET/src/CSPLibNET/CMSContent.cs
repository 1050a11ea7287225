/*
 * Wraps one piece of content in an outer T_CONTENT element, keeping it either as raw bytes in
 * contenttoken or as a structured token in content that subclasses assign in their constructors.
 * Decode reads the outer body, then contenttoken, and then, if content is set, decodes the
 * structured fields from the octet-string payload or from the body directly. Encode reverses this,
 * and getBytes/setBytes switch between the two forms. The static Same helpers match serial
 * numbers, key identifiers and signer identifiers against certificates and private keys.
 */
using System;
using System.Text;

namespace CSPLibNET2
{

    public class CMSContent : Codec, CSPLibNET2.Interface.StoreOid, CSPLibNET2.Interface.ByteStorage
{
	/// <summary>
	/// Prefix shared by every content-type OID below; each is this prefix followed by a CSPLib
	/// suffix.
	/// </summary>
	internal const String CMS = "1.2.840.113549.1.7.";
	public static	readonly	String	dataOID = CMS+CSPLib.DataContentCMS;
	public static	readonly	String	signedDataOID = CMS+CSPLib.SignedDataCMS;
	public static	readonly	String	envelopedDataOID = CMS+CSPLib.EnvelopedDataCMS;
	public static	readonly	String	signedAndEnvelopedData = CMS+CSPLib.SignedAndEnvelopedDataCMS;
	public static	readonly	String	digestedData = CMS+CSPLib.DigestedDataCMS;
	public static	readonly	String	encryptedData = CMS+CSPLib.EncryptedDataCMS;

	protected internal String	oid = null;
	protected internal Token	content = null; // subject to decode or encode if loaded
  	public bool		useCMS = false;
    	
  	/// <summary>
  	/// Holds the raw encapsulated value and its tag; when content is set it is refreshed from
  	/// content's encoding during getBytes and Encode.
  	/// </summary>
  	public AnyToken contenttoken = new AnyToken();
  
	public CMSContent()
	{
        oid = dataOID;
    }


	/// <summary>
	/// Raw-data form: the bytes are stored as an octet string and content stays null, so Encode
	/// writes them unchanged.
	/// </summary>
	public CMSContent(byte[] data):this()
	{
        contenttoken.@in(CSPLib.T_OCTET_STRING);
    	contenttoken.value = data;
	}

	/// <summary>
	/// Hides the base static getoid; subclasses hide it again to report their own content type.
	/// </summary>
	public static new string getoid() 
	{
	        return dataOID;
	}

	/// <summary>
	/// Returns a new empty instance rather than a copy, so the result can serve as a fresh
	/// prototype for decoding.
	/// </summary>
	public override object Clone() 
	{
	        return new CMSContent();
	}

	/// <summary>
	/// The base class has no encapsulated CMSContent to hand out and always throws, naming the
	/// content by getName.
	/// </summary>
	public virtual CMSContent getObject()
    {
		      throw new CryptoLibException(CryptoLibErrors.WRONG_PARAMETERS, "Can't get incapsulated CMSContent from CMS "+getName());
	   }

  
	public void setOID(String _oid)
	{
	        oid=_oid;	
	}
	public String getOID()
	{
	        return oid;	
	}
  
	/// <summary>
	/// When structured content is loaded, its current encoding overwrites contenttoken.value first,
	/// so the returned bytes reflect any changed fields; otherwise the stored raw bytes are
	/// returned as they are.
	/// </summary>
	public byte[] getBytes()	
	{
	        if(content!=null)
               try
               {
		            contenttoken.value = content.EncodeByteArray();
	            }
               catch (EEncode exc)
               {
                    throw new CryptoLibException("CMSContent.getBytes: " + exc);
               }
	        return contenttoken.value;
	}

	/// <summary>
	/// Clearing content makes Decode, Encode and Print fall back to contenttoken, and the
	/// octet-string tag makes Encode write the value as one.
	/// </summary>
	public void setBytes(byte[] value)
	{
	        content = null;		// must use contenttoken for access byte value
	        contenttoken.value=value;
	        contenttoken.@in((int)CSPLib.T_OCTET_STRING);
	}
  
	public virtual String getName()
	{
	        return "Data";
	}
    
    /// <summary>
    /// Prints the name and then the decoded structure if there is one, otherwise the raw token.
    /// </summary>
    public override void Print(StringBuilder buf, String indent)
    {
        buf.Append(getName());
        buf.Append(" ");
        if (content != null)		// Print incapsulated content if it's decoded
        {
            content.Print(buf, indent);
        }
        else
        {
            contenttoken.Print(buf, indent);
        }
    }


    public override bytesource Decode( bytesource src )
    {
	    // The outer T_CONTENT element is stripped first; contenttoken then reads the element
	    // inside it.
	    bytesource body = new Token().@in(CSPLib.T_CONTENT).Decode(src);
	    bytesource cnt = contenttoken.Decode(new bytesource(body));
        if (content != null)		// decode incapsulated content if it was loaded
        {
            // If the inner element was an octet string, the structured fields are decoded from
            // what contenttoken returned; otherwise they are decoded again from the whole body, so
            // contenttoken only served to learn the tag.
            if (contenttoken.hastag == CSPLib.T_OCTET_STRING)
            {
                return content.Decode(cnt);		// decode incapsulated content
            }
            else
	        {
                return content.Decode(body);
            }
        }
        else
        {
            return cnt;
        }
    }

    public override void Encode(bytesink buf)
    {
	    Token ct = new Token();
	    ct.@in(CSPLib.T_CONTENT);

        bytesink contentBuf = new bytesink();

        if (content != null)		// encode incapsulated content if it was loaded
        {
            content.Encode(contentBuf);
            contenttoken.value = contentBuf.getBytes();
            // The structure is wrapped in an octet string when it arrived as one or when useCMS is
            // set; otherwise its encoding goes directly under the outer tag.
            if( contenttoken.hastag == CSPLib.T_OCTET_STRING || useCMS )
            {
                contentBuf = new bytesink();
                contenttoken.@in(CSPLib.T_OCTET_STRING).Encode(contentBuf);
            }
        }
        else
            contenttoken.Encode(contentBuf);
	    // Writes the outer T_CONTENT element with whatever contentBuf holds as its body.
	    ct.putBody(buf, contentBuf);
    }

  /// <summary>
  /// Drops trailing zero bytes and returns the same array when there are none; for example
  /// {1,2,0,0} becomes {1,2}.
  /// </summary>
  public static byte[] TrimTrailingZeroes(byte[] v1)
  {
      int len = v1.Length;
      while (len > 0 && v1[len - 1] == '\0')
      {
          len--;
      }
      if (len == v1.Length)
      {
          return v1;
      }
      else
      {
          return Utils.subarray(v1, 0, len);
      }
  }

  /// <summary>
  /// Skips leading '0' characters: "00A1" gives "A1", and an all-'0' input leaves nothing.
  /// </summary>
  public static byte[] TrimLeadingHexZeroes(byte[] hexStr)
  {
      int p = 0;
      while ((p < hexStr.Length) && (hexStr[p] == '0'))
      {
          p++;
      }
      if (p != 0)
      {
          return Utils.subarray(hexStr, p, hexStr.Length - p);
      }
      return hexStr;
  }

  /// <summary>
  /// Numbers differing only in trailing zero bytes count as equal.
  /// </summary>
  public static bool SameNumber(byte[] v1, byte[] v2)
  {
      return Utils.Equals(TrimTrailingZeroes(v1), TrimTrailingZeroes(v2));
  }

  public static bool Same(LongInteger n1, LongInteger n2)
  {
      return SameNumber(n1.value, n2.value);
  }

  /// <summary>
  /// Matches an issuer and serial number against a certificate by comparing only the issuers'
  /// common-name values, plus the serial numbers via SameNumber.
  /// </summary>
  public static bool Same(RDNSequence issuer, byte[] sn, Certificate cert)
  {
      return Codec.Equals(issuer.getvalue(Codec.NameOID(Constants.IDcommonName)),
          cert.issuer.getvalue(Codec.NameOID(Constants.IDcommonName)))
          && SameNumber(sn, cert.serialNumber.value);
  }

  public static bool Same(IssuerAndSerialNumber isn, Certificate cert)
  {
      return Same(isn.issuer, isn.sn.value, cert);
  }

  // in case if we don't have issuerAndSerialNumber attribute in SignerInfo
  // encoded subjectKeyIdentifer or IssuerAndSerialNumber can be retreived
  // from certificate. If values are encoded as ASN.1 CHOICE after decoding
  //  only one value is set as not null in SignerIdentifier.

  public static bool Same( OctetString keyid, CSPLibNET2.Interface.PrivateKeyInfo sk )
  {
      // Compares the key identifier with the key's public key id at position 0.
      return Codec.Equals(keyid.value, sk.getPublicKeyId(0));
  }

  public static bool Same(OctetString keyid, Certificate cert)
  {
      return Codec.Equals(keyid.value, cert.getSubjectKeyId());
  }


  /// <summary>
  /// Index 0 is the issuer-and-serial alternative and 1 the key identifier; any other index,
  /// including -1 for an unselected choice, yields false.
  /// </summary>
  public static bool Same(SignerIdentifier sid, Certificate cer)
  {
	    switch(sid.index)
        {
	        case 0: return  Same(sid.name, sid.sn.value, cer);
	        case 1: return  Same(sid.id, cer);
	    }
	  return false;
  }

	/// <summary>
	/// Shared prototype instance.
	/// </summary>
	public static CMSContent factory = new CMSContent();  
};
}
