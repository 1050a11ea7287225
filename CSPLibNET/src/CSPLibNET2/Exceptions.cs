/*
 * Both exceptions add " MessageDigest not available" to the given text, whatever the cause.
 */
using System;

namespace CSPLibNET2 {
public class NumberFormatException : System.Exception {
  public NumberFormatException( String algorithm ) : base( algorithm +
      " MessageDigest not available")
  {
  }
}
public class IllegalArgumentException : System.Exception {
  public IllegalArgumentException( String algorithm ) : base( algorithm +
      " MessageDigest not available")
  {
  }
}
}// namespace
