/*
 * Collects byte arrays and nested sinks in append order and flattens them only when asked.
 * length() and storeBytes() recurse through nested sinks, so getBytes() sizes the result first and
 * then writes every piece depth-first in append order. Null appends are skipped, and each append
 * returns the sink for chaining. Arrays and sinks are kept by reference, so changes made to them
 * before getBytes() appear in the output.
 */
using System;
using System.Collections.Generic;

namespace CSPLibNET1 {
public class bytesink
{
    private List<object> elems = new List<object>();
    
    public bytesink() {}
    public bytesink append(bytesink o) {	return appendObject(o); }
    public bytesink append(byte[] o) {	return appendObject(o); }
    
    public bytesink append(byte b) { return appendObject(new byte[] {b}); }

    public byte[] getBytes()
    {
        byte[] result = new byte[length()];
        storeBytes(result, 0);
        return result;
    }

    public int length()
    {
        int result = 0;
        foreach (Object o in elems)
			result += getObjectByteLength(o);
        return result;
    }
    
    /// <summary>
    /// storage must have room for length() bytes starting at offset. Returns the number of bytes
    /// written.
    /// </summary>
    public int storeBytes(byte[] storage, int offset)
    {
        int result = 0;
        foreach (Object o in elems )
			result += storeObjectBytes(o, storage, offset+result);
        return result;
    }
    
    protected bytesink appendObject(Object o) { 
    	if (o != null) elems.Add(o); 
    	return this;
    }
    
    protected static int getObjectByteLength(Object o) {
        if ( o == null ) return 0;
		if ( o is bytesink ) return ((bytesink)o).length ();
        if ( o is byte[] ) return ((byte[])o).Length;
        return 0;
    }

    protected static int storeObjectBytes(Object o, byte[] storage, int offset) {
        if ( o == null ) return 0;
        if (o is bytesink) return ((bytesink)o).storeBytes(storage, offset);
        if (o is byte[]) {
            byte[] src = (byte[])o;
            for (int i = 0; i < src.Length; i++) storage[offset+i] = src[i];
            return src.Length;
        }
        return 0; 
    }
};
}
