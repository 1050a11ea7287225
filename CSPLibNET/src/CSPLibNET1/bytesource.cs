/*
 * Read cursor over a window [pos, end) of a byte array. The constructors and substr create further
 * windows that share the same array. The get variants advance pos and throw ENoData when too few
 * bytes remain.
 */
using System;

namespace CSPLibNET1 {

public class bytesource
{
	protected byte[] data = null;
	protected int pos = 0;
	protected int end = 0;
	
	public bytesource () {}
	
	public bytesource (byte[] basedata) {
		data = basedata;
		pos = 0;
		end = basedata.Length;
	}

	public bytesource (bytesource src) {
	    data = src.data;
		pos = src.pos;
		end = src.end;
	}
	
	/// <summary>
	/// start is relative to the source's current position. end is clamped to the source's end, but
	/// start is not clamped.
	/// </summary>
	public bytesource (bytesource src, int start, int len) {
	    data = src.data;
		pos = src.pos + start;
		end = pos + len;
		if (end > src.end) end = src.end;
	}
	
	public bytesource substr(int _start, int _len) { 
	   return new bytesource(this, _start, _len);
	}

    public byte[] getBytes()
    {
        // With no data it returns null rather than an empty array.
        if (data == null) return data;
        byte[] result = new byte[length()];
        for (int i = 0; i < result.Length; i++) result[i] = data[pos+i];
        return result;
    }
    
    public int length()
    { return pos>=end ? 0 : end - pos; }
    
    public int offset()
    { return pos; }

    public bool eof()
    { return data == null || pos>=end; }
    
    /// <summary>
    /// True when fewer than try_read_bytes bytes remain. Example: pos 8, end 10 and 3 requested
    /// gives true.
    /// </summary>
    public bool eof(int try_read_bytes)
    { return data == null  || pos + try_read_bytes > end; }
    
    /// <summary>
    /// i is relative to the current position, and reading does not move the position.
    /// </summary>
    public byte at(int i)
    {
        i += pos;
        if (i>=end) throw new ENoData(i);
        return data[i];
    }

    public byte peek()
    {
    	if (eof()) throw new ENoData(pos);
        return data[pos];
    }

    public byte get()
    {
    	if (eof ()) throw new ENoData(pos);
        return data[pos++];
    }

    public bytesource get(int bytes)
    {
    	if (eof(bytes)) throw new ENoData(pos);
        // The returned window shares the array and covers the next bytes bytes; pos then moves
        // past them.
        bytesource result = new bytesource (this,0,bytes);
	    pos += bytes;
        return result;
    }

    public void get(byte[] dest)
    {
    	if (eof(dest.Length)) throw new ENoData(pos);
        for (int i = 0; i < dest.Length; i++) dest[i] = data[pos+i];
        pos += dest.Length;
    }

    public class ENoData : Exception { public ENoData() : base("bytesource: end of data") {} 
	                               public ENoData(int errpos) : base("bytesource: end of data at pos:" + errpos.ToString()) {} }
};

}
