/*
 * Defines the reset, update, digest and getDigestLength contract that the hashers implement, plus
 * a factory that maps an exact, case-sensitive algorithm name to a new hasher. Any other name
 * throws NoSuchAlgorithmException, whose message appends " MessageDigest not available" to the
 * name.
 */
namespace CSPLibNET1 {
using System;
public class NoSuchAlgorithmException :Exception
{
  public NoSuchAlgorithmException(string algorithm)
    : base(algorithm + " MessageDigest not available") {}
};

public abstract class MessageDigest
{
  public abstract void reset();
  public abstract void update(byte[] input, int offset, int len);
  public abstract byte[] digest();
  public abstract int getDigestLength();

  public static MessageDigest getInstance(string algorithm)
  { 
    if (algorithm.Equals("SHA-1")) return new SHA();
    else if (algorithm.Equals("SHA-256")) return new SHA256();
    else if (algorithm.Equals("SHA-512")) return new SHA512();
    else if (algorithm.Equals("SHA-384")) return new SHA384();
    else if (algorithm.Equals("MD5"))     return new MD5();
    else if (algorithm.Equals("MD4"))     return new MD4();
    else if (algorithm.Equals("MD2"))     return new MD2();
    else throw new NoSuchAlgorithmException(algorithm);
  }
}
}
