using System;
using System.Text;

namespace CSPLibNET2 {

/// <summary>
/// Base class for ASN.1's string-like generic types.  Assignable to all
/// ASN.1's simple string types except bit-string.
/// </summary>
public class AnyString : Token {
  /// <summary>
  /// Bitmap indexed by universal tag number: bit n set means tag n is accepted in an implicit
  /// decoding.
  /// </summary>
  protected int tags_allowed;
  public string value;

  /// <summary>
  /// Per instance, tags allowed in an implicit decoding
  /// </summary>
  public AnyString newtags() { tags_allowed=0; return this; }
  /// <summary>
  /// Per instance, add a tag to the allowed implicit tags
  /// </summary>
  public AnyString addtag(int tagid) { tags_allowed |= 1<<tagid; return this; }
  /// <summary>
  /// Per instance, delete a tag to the allowed implicit tags
  /// </summary>
  public AnyString deltag(int tagid) { tags_allowed &= ~(1<<tagid); return this; }

  /// <summary>
  /// Copy constructor of an AnyString
  /// </summary>
  public AnyString(AnyString t) : this(t.tags_allowed, t.hastag) { }

  /// <summary>
  /// Generic construtor w/ bitmap of tags initialized explicitly
  /// </summary>  
  protected AnyString(int tags_bitmap, int defaulttag) {
    tags_allowed = tags_bitmap;
    hastag = (byte)defaulttag;
  }

  /// <summary>
  /// factory constructor.  Expand allowed tags before decoding
  /// </summary>
  public AnyString() : this(243011584, 19) {}
  /// <summary>
  /// The clone keeps the allowed-tag bitmap and current tag but not the string value.
  /// </summary>
  public override Object	Clone() { return new AnyString(tags_allowed, hastag); }

  /// <summary>
  /// Convenience factory constructors
  /// </summary>
  public static AnyString newUTF8String() {
    // Accepts only UTF8String and encodes with it.
    return new AnyString(1<<TAG_UTF8String, TAG_UTF8String );
  }
  public static AnyString newDirectoryString() {
    // PrintableString, IA5String, UTF8String, BMPString
    return new AnyString(1078464512, TAG_UTF8String );
  }
  /// <summary>
  /// Accepts only PrintableString and encodes with it.
  /// </summary>
  public static AnyString newPrintableString() {
    return new AnyString(1<<TAG_PrintableString, TAG_PrintableString);
  }

  /// <summary>
  /// Shared instance; since newtags/addtag/deltag change the instance they are called on, changing
  /// it affects every user.
  /// </summary>
  public static AnyString factory = new AnyString();

  /// <summary>
  /// Does the parent Token.decode() know what tag to expect ?
  /// </summary>
  public override bool tagExpected(byte trytag) {	
    // Only universal-class, primitive tags (top three bits clear) are accepted, and only those
    // whose number is set in tags_allowed.
    return ( (trytag & 0xE0) == 0 ) &&
      ( ( 1<<(trytag&0x1F) & tags_allowed) != 0 );
  }

  public override void DecodeBody(bytesource src) {
    // Only UTF8String is read as UTF-8 and BMPString as UCS-2; every other accepted tag is read as IA5.
    switch (hastag) {
    case TAG_UTF8String:
      value = Codec.StrFromUTF8(src.getBytes());
      break;
    case 30: // BMPString
      value = Encoding.BigEndianUnicode.GetString(src.getBytes());
      break;
    default:
      value = Codec.StrFromIA5(src.getBytes());
      break;
    }
  }

  /// <summary>
  /// encode the actual string
  /// </summary>
  public override void EncodeBody(bytesink buf) {
    // Must choose the same codec as DecodeBody so an encode/decode pair returns the same string.
    switch (hastag) {
    case TAG_UTF8String:
      buf.append(Codec.StrToUTF8(value));
      break;
    case 30: // BMPString
      buf.append(Encoding.BigEndianUnicode.GetBytes(value));
      break;
    default:
      buf.append(Codec.StrToIA5(value));
      break;
    }
  }
  public override void PrintBody(StringBuilder buf,string indent) { buf.Append(value); }

} // class AnyString
} // namespace
