/*
 * Keeps a sequence of ObjectToken elements and finds them by OID string, checking the elements in
 * order.
 */
using System;

namespace CSPLibNET1 {

public class ObjectTokenList: Sequence
{
  public static ObjectTokenList factory = new ObjectTokenList();
  public ObjectTokenList():base() {of(ObjectToken.factory); }
  
  public override object Clone()
  {
    return new ObjectTokenList();
  }

  private ObjectToken findObject(string _oid, int skipcount)
  {
    for (int i=0;i<count();i++)
    {
      ObjectToken o = (ObjectToken)at(i);
      if(o!=null && o.oid.value.Equals(_oid))
	if (skipcount-- == 0)
	  return o;
    }
    return null;
  }

  public Codec get(string _oid)
  {
    return get(_oid,0);
  }
  public Codec get(string _oid, int skipcount)
  {
    ObjectToken o = findObject(_oid,skipcount);
    return o == null ? null : o.obj;
  }
  public Codec put(string _oid)
  {
    ObjectToken o = new ObjectToken();
    add(o);
    return o.CreateObject(_oid);
  }
  public bool hasOID(string _oid)
  {
    return findObject(_oid,0) != null;
  }
  public void addOID(string _oid)
  {
    // Adds a token with no object only when the OID is absent, so that token encodes just its OID.
    if( !hasOID(_oid) )
      add(new ObjectToken(_oid, null));
  }
}
}
