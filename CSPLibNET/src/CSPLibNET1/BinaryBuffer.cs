using System;

namespace CSPLibNET1
{
	/// <summary>Buffer for Biginteger and Gamma Field elements.</summary>
	public class BinaryBuffer
	{
		/*=========================================================================
		*          Common variable and types
		========================================================================*/
		private static uint MAX_GF = (uint) 1213;
        /// <summary>
        /// Words for MAX_GF bits rounded up plus one spare, doubled to fit a product.
        /// </summary>
        public static uint dataLengthDef = ((MAX_GF + 32 - 1) / 32 + 1) * 2;
		
		public uint[] data = new uint[(int) BinaryBuffer.dataLengthDef];
		/*=========================================================================
		*          Constructors
		========================================================================*/

        public BinaryBuffer()
		{
		}

        public BinaryBuffer(BinaryBuffer bb)
		{
			// Assumes the source is no longer than the fixed default length.
			Array.Copy(bb.data, 0, data, 0, bb.data.Length);
		}

		/// <summary> Constructor for BinaryBuffer
		/// 
		/// </summary>
		/// <param name="src">
		/// </param>
        public BinaryBuffer(uint[] src)
		{
			Array.Copy(src, 0, data, 0, src.Length);
		}

        public BinaryBuffer(byte[] src)
		{
			setFromByteArray(src, 0, (uint) src.Length);
		}

        public BinaryBuffer(byte[] src, uint offset, uint length)
		{
			setFromByteArray(src, offset, length);
		}

        public BinaryBuffer(System.String s)
		{
			byte[] bytes = Utils.load(s);
			setFromByteArray(bytes, 0, (uint) bytes.Length);
		}
		/*=========================================================================
		*          Utils
		========================================================================*/

        public void  setFromByteArray(byte[] src, uint offset, uint length)
		{
			uint toPosition = offset + length;
			if (src.Length < toPosition)
				toPosition = (uint) src.Length;
			uint curIntPosition = 0;
			uint curBytePosition = offset;

            // Fills every word little-endian and zero-pads past the source bytes; bytes beyond the
            // buffer capacity are ignored.
            for (;(curIntPosition < data.Length); curIntPosition++)
			{
				data[(int)curIntPosition] = 0;
                for(int j = 0; j < 4 && curBytePosition < toPosition; j++, curBytePosition++)
					data[(int)curIntPosition] += (Utils.byteToInt(src[(int)curBytePosition])) << (j * 8);
			}
		}

		/// <returns> BinaryBuffer data as byte array
		/// </returns>
        public byte[] toByteArray()
		{
			byte[] l = new byte[data.Length * 4];
			for (uint j = 0; j < data.Length; j++)
			{
				for (int i = 0; i < 4; i++)
				{
					// Little-endian, byte 0 is the low byte of word 0; the output is always the
					// full buffer length.
					l[j * 4 + i] = (byte) (data[(int)j] >> (8 * i) & 0xFF);
				}
			}
			return l;
		}
		
		/// <summary>
		/// Zeroise BinaryBuffer
		/// </summary>
		/// <param name="offset">
		/// from
		/// </param>
		/// <param name="length">
		/// to 
		/// </param>
        public void  clear(uint offset, uint length)
		{
            for (uint i = 0; i < length; i++) data[(int)(i + offset)] = 0;
		}

        /// <summary> Fill BinaryBuffer by zeroes</summary>
        public void  clear()
        {
            clear(0, (uint) data.Length);
        }

        /// <summary> Copy contents of BinaryBuffer</summary>
        /// <param name="src">
        /// Source of copy
        /// </param>
        /// <param name="offset">
        /// from
        /// </param>
        /// <param name="length">
        /// to
        /// </param>
        public void copy(BinaryBuffer src, uint offset, int length)
        {
            for (int i = 0; i < length; i++)
                data[i + offset] = src.data[i + offset];
        }

        /// <summary>Compare two BinaryBuffers with respect to its lengths
        /// </summary>
        public bool equals(BinaryBuffer bb, uint length)
        {
            for (uint i = 0; i < length; i++)
                if (data[(int)i] != bb.data[(int)i]) return false;
            return true;
        }

        /// <summary> Compare two BinaryBuffers by full length equality</summary>
        /// <param name="bb">
        /// Source to compare
        /// </param>
        /// <returns> true is BinaryBuffers is equals
        /// </returns>
        public bool equals(BinaryBuffer bb)
        {
            return equals(bb, (uint) data.Length);
        }
		
		/*=========================================================================
        *          Setters and getters
        ========================================================================*/
        /// <summary>
        /// Set BYTE in BinaryBuffer
        /// </summary>
        /// <param name="i"></param>
        /// <param name="v"></param>
        public void  setBYTE(int i, byte v)
        {
            if (i < 0 || i >= (data.Length * 4))
                throw new CryptoLibException("BinaryBuffer::setByte::Out of range [" + i + "]");
            // Clears the target byte lane first, then ORs in the new value, leaving the other
            // bytes as they are.
            data[i / 4] &= ~(uint) (0xFF << ((i % 4) * 8));
            data[i / 4] |= (uint) (v & 0xFF) << ((i % 4) * 8);
        }

        /// <summary> Get BYTE from BinaryBuffer</summary>
        /// <param name="i">
        /// index
        /// </param>
        public byte getBYTE(int i)
        {
            if (i < 0 || i >= (data.Length * 4))
                throw new CryptoLibException("BinaryBuffer::getByte::Out of range " + (i));

            return (byte) ((data[i / 4] >> (i % 4) * 8) & 0xFF);
        }
        /// <summary> Set Unsigned Short in BinaryBuffer</summary>
        /// <param name="i">
        /// index
        /// </param>
        /// <param name="v">
        /// short
        /// </param>
        public void  setWORD(int i, ushort v)
        {
            if (i < 0 || i >= (data.Length * 2))
                throw new CryptoLibException("BinaryBuffer::setWord::Out of range [" + i + "]");
            // An odd index is the high half of word i/2 and an even index the low half.
            if ((i & 1) == 1)
                data[i / 2] = ((uint) v << 16) | data[i / 2] & 0xFFFF;
            else
                data[i / 2] = (uint) (v + (data[i / 2] & 0xFFFF0000));
        }

        /// <summary> Get Unsigned Short from BinaryBuffer</summary>
        /// <param name="i">
        /// index
        /// </param>
        /// <returns> Unsigned short from BinaryBuffer
        /// </returns>
        public ushort getWORD(int i)
        {
            if (i < 0 || i >= (data.Length * 2))
                throw new CryptoLibException("BinaryBuffer::getWord::Out of range [" + i + "]");

            if ((i & 1) == 1)
                return (ushort) (data[i / 2] >> 16);
            else
                return (ushort) (data[i / 2] & 0xFFFF);
        }
        /// <summary> Set dword in BinaryBuffer</summary>
        /// <param name="i">
        /// index
        /// </param>
        /// <param name="val">
        /// value
        /// </param>
        public void  setDWORD(int i, int val)
        {
            if (i < 0 || i >= data.Length)
                throw new CryptoLibException("BinaryBuffer::setDword::Out of range [" + i + "]");
            data[i] = (uint)val;
        }

        /// <summary> Get dword from BinaryBuffer</summary>
        /// <param name="i">
        /// index
        /// </param>
        public uint getDWORD(int i)
        {
            if (i < 0 || i >= data.Length)
                throw new CryptoLibException("BinaryBuffer::getDword::Out of range [" + i + "]");
            return data[i];
        }

        /// <summary> Get dword from BinaryBuffer by word index</summary>
        /// <param name="i">
        /// index
        /// </param>
        public uint getDwordfromWordIndex(int i)
        {
            // A word index addresses 16-bit halves, so an odd index gives a dword across two
            // words; -1 gives the low half of word 0 shifted up.
            if (i == - 1)
                return (data[0] & 0xFFFF) << 16;
            else if ((i&1) != 0)
                return ((data[i / 2 + 1] & 0xFFFF) << 16) | (data[i / 2] >> 16);
            else
                return data[i / 2];
        }

        /// <summary> Set dword in BinaryBuffer by word index</summary>
        /// <param name="i">
        /// index
        /// </param>
        public void  setDwordfromWordIndex(int i, uint v)
        {
            // Mirrors getDwordfromWordIndex: for -1 only the high 16 bits of v are stored, into
            // the low half of word 0.
            if (i == - 1)
            {
                data[0] &= 0xffff0000;
                data[0] |= ((v >> 16) & 0xFFFF);
            }
            else if ((i & 1) != 0)
            {
                data[i / 2 + 1] &= 0xffff0000;
                data[i / 2 + 1] |= ((v >> 16) & 0xFFFF);
                data[i / 2] &= 0xffff;
                data[i / 2] |= (v << 16);
            }
            else
                data[i / 2] = v;
        }

    }
}
