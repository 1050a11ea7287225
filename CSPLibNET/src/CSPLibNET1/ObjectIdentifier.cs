/*
 * Holds an object identifier as dotted text in value and converts it to and from its encoded body.
 * DecodeBody keeps the raw body bytes and builds the dotted string from them. EncodeBody reuses
 * those bytes while they still decode to value and otherwise re-encodes value, using OIDValues to
 * split the text into arcs.
 */
namespace CSPLibNET1 {

using System;
using System.Text;

public class ObjectIdentifier: Token
{
  public static char delim = '.';
  public string value;
  protected byte[] rawvalue = null;
  public static ObjectIdentifier factory = new ObjectIdentifier();

  public ObjectIdentifier()
  {
    IN(0x06);
  }
  public ObjectIdentifier(string _value)
  {
    IN(0x06);
    value = _value;
  }
  public override object Clone()
  {
    return new ObjectIdentifier();
  }
  public override void DecodeBody(bytesource src) 
  {
    try 
    {
      rawvalue = src.getBytes();
      int firstByte = src.get();
      
      StringBuilder buf = new StringBuilder();
      // The first byte packs two arcs as a*40+b, so 42 decodes to "1.2".
      buf.Append(Codec.IntToString(firstByte / 40));
      buf.Append(delim);
      buf.Append(Codec.IntToString(firstByte % 40));
      while (!src.eof()) 
      {
	buf.Append(delim);
	buf.Append(Codec.ULongToString(DecodeOIDValue(src)));
      }
      value = buf.ToString();
    } catch (bytesource.ENoData) 
    {
      throw new Codec.EDecode(src, "Empty OID");
    }
  }
  public override void EncodeBody(bytesink buf) 
  {
    // Reusing the decoded bytes keeps them byte-for-byte while value is unchanged; if value was
    // edited, or the stored bytes no longer decode, the code falls through to a fresh encode.
    if (rawvalue != null && rawvalue.Length !=0 )
    {
      ObjectIdentifier chkoid = new ObjectIdentifier();
      try{
	chkoid.DecodeBody(new bytesource(rawvalue));
	if(Codec.equals(chkoid.value,value))
	{
	  buf.append(rawvalue);
	  return;
	}
      } catch(Codec.EDecode) {}
    }

    try {
      OIDValues oidvals = new OIDValues(value);
      ulong a = oidvals.getElement();
      ulong b = oidvals.getElement();
      // Only first arcs 0 to 2 and second arcs below 40 fit the combined first byte. Any exception
      // in this block, including a parse failure or a missing arc, becomes EEncode.
      if(b>=40 || a>2)
              throw new Exception();
      buf.append((byte)(a * 40 + b));
      while(oidvals.hasMoreElements())
	EncodeOIDValue(buf, oidvals.getElement());
    }catch(Exception) {throw new Codec.EEncode("error OID value:"+value); }
  }

  public override void PrintBody(System.Text.StringBuilder buf, string indent)
  {
    buf.Append(value);
  }

  private ulong DecodeOIDValue(bytesource bt)
  {
    int v=0;
    byte b;
    while (true)
    {
      b=bt.get();
      // Each byte adds 7 bits, and a clear high bit ends the arc: 0x86 0x48 gives 6*128 + 72 =
      // 840.
      v <<= 7;
      v += b & 0x7F;
      if ((b & 0x80) == 0)
      {
	break;
      }
    }
    return (ulong)v;
  }

  private void EncodeOIDValue(bytesink s, ulong v)
  {
    if(v == 0)
      s.append((byte)0);
    else
    {
      const int bsize = 20;
      byte[] oidbuf = new byte[bsize];
      int index = bsize;
      // Fills the buffer from the end, 7 bits per byte with the high bit set, then clears that bit
      // on the last byte, so 840 yields 0x86 0x48. Twenty bytes is more than a 64-bit value needs.
      for(; v != 0; v >>= 7)
	oidbuf[--index] = (byte)((v & 0x7f) | 0x80);
      oidbuf[bsize-1] &= (0x7f);
      byte[] rbuf = new byte[bsize - index];
      for (int i = 0; index < bsize; i++,index++ )
      {
	rbuf[i]=oidbuf[index];
      }
      s.append(rbuf);
    }
  }

  public OIDValues getValues()
  {
    return new OIDValues(value);
  }

  public class OIDValues
  {
    private string value;
    private int from = 0;
    public int index = 0;

    public OIDValues(string v)
    {
      value = v;
    }

    public bool hasMoreElements()
    {
      return from < value.Length;
    }
    public ulong getElement()
    {
      int i;
      // Reads from the cursor to the next delimiter and moves the cursor past it; for "1.2.840"
      // from goes 0, 2, 4, 8, after which hasMoreElements is false.
      i = value.IndexOf(ObjectIdentifier.delim, from);
      if (i < 0) i = value.Length;
      ulong r = ulong.Parse(value.Substring(from, i - from));
      from = i + 1;
      index++;
      return r;
    }
    public ulong getLastElement()
    {
      int i = value.LastIndexOf(ObjectIdentifier.delim);
      return ulong.Parse(value.Substring(i + 1));
    }
  }
};

}
