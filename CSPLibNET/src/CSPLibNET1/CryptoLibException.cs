/*
 * An exception that carries an integer error code alongside its message; ToString prints the code
 * and its name before the base text.
 */
using System;

namespace CSPLibNET1 {

public class CryptoLibException : Exception
{

  /// <summary>
  /// Stays 0 when the constructor is given no code.
  /// </summary>
  private int code;

  public CryptoLibException(){}

  public CryptoLibException(String s) : base(s) {
  }

  public CryptoLibException(int c){
    code = c;
  }

  public CryptoLibException(String s, int c) : base(s) {
    code = c;
  }

  public CryptoLibException(int c, String s) : base(s) {
    code = c;
  }

  public int getErrorCode(){
    return code;
  }

  public override String ToString() {
	  return "CryptolibError! Code:" + code + "\nDesc:" + CryptoLibErrors.ToString(code)+ "\n" + base.ToString();
  }
}
}
