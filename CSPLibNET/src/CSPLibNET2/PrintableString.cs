using System;

namespace CSPLibNET2 {

/// <summary>
/// Class for ASN.1 PrintableString
/// </summary>
public class PrintableString : AnyString {
  /// <summary>
  /// Accepts and encodes only PrintableString.
  /// </summary>
  public PrintableString() : base(1<<TAG_PrintableString, TAG_PrintableString) { }
  public override Object Clone() { return new PrintableString(); }
} // PrintableString
} // namespace
