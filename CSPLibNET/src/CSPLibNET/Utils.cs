/*
 * Static helpers for byte-level work. They pack byte arrays into int, uint and ulong words and
 * back with the low byte first, and they copy, fill, compare and join arrays. They also parse hex
 * text in two byte orders, rotate and byte- or bit-reverse values, and convert text between UTF-8
 * and cp1251. setByte and getByte address a word array by byte offset, and the bytearraycopy and
 * bytearrayset loops are built on them. Only the nested BlockStream keeps state: a tail of
 * unprocessed bytes carried between nextBlocks calls, which the caller reads directly when it
 * finishes, as the AES cipher does.
 */
using System;
using System.Text;

namespace CSPLibNET2
{
    public class Utils
    {
        /// <summary>
        /// Lookup of each 4-bit value with its bit order reversed, e.g. index 1 (0001) gives 8
        /// (1000); used by reverseByteBits.
        /// </summary>
        internal static byte[] reverseTetrade = new byte[]
        {
            0,
            8,
            4,
            12,
            2,
            10,
            6,
            14,
            1,
            9,
            5,
            13,
            3,
            11,
            7,
            15
        };
        /// <summary>
        /// Code points indexed by byte value minus 128, for the upper half of the single-byte table
        /// used by the cp1251 conversions.
        /// </summary>
        internal static int[] wtable = new int[]
        {
            1026,
            1027,
            8218,
            1107,
            8222,
            8230,
            8224,
            8225,
            8364,
            8240,
            1033,
            8249,
            1034,
            1036,
            1035,
            1039,
            1106,
            8216,
            8217,
            8220,
            8221,
            8226,
            8211,
            8212,
            127,
            8482,
            1113,
            8250,
            1114,
            1116,
            1115,
            1119,
            160,
            1038,
            1118,
            1032,
            164,
            1168,
            166,
            167,
            1025,
            169,
            1028,
            171,
            172,
            173,
            174,
            1031,
            176,
            177,
            1030,
            1110,
            1169,
            181,
            182,
            183,
            1105,
            8470,
            1108,
            187,
            1112,
            1029,
            1109,
            1111
        };
        /// <summary>
        /// Little-endian: the low byte of each int comes first, so {0x01020304} becomes 04 03 02
        /// 01.
        /// </summary>
        public static byte[] toByteArray(int[] src)
        {
            // Four output bytes per int, so an empty input gives an empty array and a null input
            // throws at src.Length.
            byte[] bytes = new byte[src.Length * 4];
            for (int i = 0; i < src.Length; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // Unsigned shift keeps sign bits of negative ints out of the higher bytes.
                    bytes[i * 4 + j] = (byte)((src[i] >>> (8 * j)) & 0xFF);
                }
            }
            return bytes;
        }
        /// <summary>
        /// Same layout as the int overload; for uint the plain &gt;&gt; already fills with zeros,
        /// so no unsigned shift is needed.
        /// </summary>
        public static byte[] toByteArray(uint[] src)
        {
            byte[] bytes = new byte[src.Length * 4];
            for (int i = 0; i < src.Length; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    bytes[i * 4 + j] = (byte)((src[i] >> (8 * j)) & 0xFF);
                }
            }
            return bytes;
        }
        /// <summary>
        /// Eight bytes per element, low byte first: 0x0102030405060708 becomes 08 07 06 05 04 03 02
        /// 01.
        /// </summary>
        public static byte[] toByteArray(ulong[] src)
        {
            byte[] bytes = new byte[src.Length * 8];
            for (int i = 0; i < src.Length; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    bytes[i * 8 + j] = (byte)((src[i] >> (8 * j)) & 0xFF);
                }
            }
            return bytes;
        }
        public static int byteToInt(byte b)
        {
            return (int)(b & 0xFF);
        }
        public static uint byteToUInt(byte b)
        {
            return (uint)(b & 0xFF);
        }
        /// <summary>
        /// Inverse of toByteArray: a length not divisible by 4 leaves the top bytes of the last
        /// word zero, e.g. 5 bytes give 2 ints.
        /// </summary>
        public static int[] toIntArray(byte[] src)
        {
            // The word count rounds up: 5 bytes give 2 words, 4 give 1, and 0 give an empty array.
            int[] ret = new int[(src.Length + 3) / 4];
            int srcIndex = 0;
            int retIndex = 0;
            // Trace: bytes 04 03 02 01 add 0x04, 0x0300, 0x020000 and 0x01000000 into one word,
            // giving 0x01020304. A top byte of 0x80 or more makes that int negative.
            while (srcIndex < src.Length)
            {
                ret[retIndex] = 0;
                // Each inner step consumes one source byte, so srcIndex advances here rather than
                // in the outer loop.
                for (int i = 0; (i < 4 && srcIndex < src.Length); i++, srcIndex++)
                {
                    // Adding works like OR here because each shifted byte lands in a fresh 8-bit
                    // slot of a zeroed word.
                    ret[retIndex] += byteToInt(src[srcIndex]) << (8 * i);
                }
                retIndex++;
            }
            return ret;
        }
        /// <summary>
        /// Same packing as toIntArray, but into uint words, so a high top byte gives a large
        /// positive value instead of a negative one.
        /// </summary>
        public static uint[] toUIntArray(byte[] src)
        {
            uint[] ret = new uint[(src.Length + 3) / 4];
            int srcIndex = 0;
            int retIndex = 0;
            while (srcIndex < src.Length)
            {
                ret[retIndex] = 0;
                for (int i = 0; (i < 4 && srcIndex < src.Length); i++, srcIndex++)
                {
                    ret[retIndex] += byteToUInt(src[srcIndex]) << (8 * i);
                }
                retIndex++;
            }
            return ret;
        }
        public static ulong byteToULong(byte b)
        {
            return (ulong)(b & 0xFF);
        }
        public static ulong[] toULongArray(byte[] src)
        {
            // Rounds up to whole 8-byte words: 9 bytes give 2 words, and the second holds only
            // byte 8 in its low bits.
            ulong[] ret = new ulong[(src.Length + 7) / 8];
            int srcIndex = 0;
            int retIndex = 0;
            while (srcIndex < src.Length)
            {
                ret[retIndex] = 0;
                for (int i = 0; (i < 8 && srcIndex < src.Length); i++, srcIndex++)
                {
                    // The byte is widened to ulong before the shift, so shifts up to 56 keep all
                    // of its bits.
                    ret[retIndex] += byteToULong(src[srcIndex]) << (8 * i);
                }
                retIndex++;
            }
            return ret;
        }
        /// <summary>
        /// Reads exactly the first 8 bytes little-endian; a shorter array throws.
        /// </summary>
        public static ulong bytesToULong(byte[] v)
        {
            return ((v[0] & 0xFFUL) |
                    ((v[1] & 0xFFUL) << 8) |
                    ((v[2] & 0xFFUL) << 16) |
                    ((v[3] & 0xFFUL) << 24) |
                    ((v[4] & 0xFFUL) << 32) |
                    ((v[5] & 0xFFUL) << 40) |
                    ((v[6] & 0xFFUL) << 48) |
                    ((v[7] & 0xFFUL) << 56));
        }
        /// <summary>
        /// Always returns a new array of the same length; a null src throws at src.Length.
        /// </summary>
        public static byte[] getCopy(byte[] src)
        {
            byte[] ret = new byte[src.Length];
            Array.Copy(src, 0, ret, 0, src.Length);
            return ret;
        }
        public static int[] getCopy(int[] src)
        {
            int[] ret = new int[src.Length];
            Array.Copy(src, 0, ret, 0, src.Length);
            return ret;
        }
        public static uint[] getCopy(uint[] src)
        {
            uint[] ret = new uint[src.Length];
            Array.Copy(src, 0, ret, 0, src.Length);
            return ret;
        }
        /// <summary>
        /// The result always has src.Length elements; only length items from offset are copied to
        /// its start and the rest stay zero.
        /// </summary>
        public static ulong[] getCopy(ulong[] src, int offset, int length)
        {
            // The copy starts at index 0 of the result. If offset + length runs past src,
            // Array.Copy throws instead of copying less.
            ulong[] ret = new ulong[src.Length];
            Array.Copy(src, offset, ret, 0, length);
            return ret;
        }
        public static ulong[] getCopy(ulong[] src)
        {
            return getCopy(src, 0, src.Length);
        }
        /// <summary>
        /// Gives the same result as getCopy for a byte array: a new array with the same contents.
        /// </summary>
        public static byte[] clone(byte[] src)
        {
            byte[] ret = new byte[src.Length];
            Array.Copy(src, 0, ret, 0, src.Length);
            return ret;
        }
        public static uint[] clone(uint[] src)
        {
            uint[] ret = new uint[src.Length];
            Array.Copy(src, 0, ret, 0, src.Length);
            return ret;
        }
        public static ulong[] clone(ulong[] src)
        {
            ulong[] ret = new ulong[src.Length];
            Array.Copy(src, 0, ret, 0, src.Length);
            return ret;
        }
        /// <summary>
        /// Only the first length items are compared, so differences after that point are ignored. A
        /// length of 0 returns true.
        /// </summary>
        public static bool Equals(int[] a1, int[] a2, int length)
        {
            // Arrays shorter than length are unequal rather than an index error.
            if ((a1.Length < length) || (a2.Length < length))
            {
                return false;
            }
            for (int i = 0; i < length; i++)
            {
                if (a1[i] != a2[i])
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The length check comes first, so {1,2} and {1,2,3} are unequal here, while the
        /// three-argument form with length 2 calls them equal.
        /// </summary>
        public static bool Equals(int[] a1, int[] a2)
        {
            if (a1.Length != a2.Length)
            {
                return false;
            }
            return Equals(a1, a2, a1.Length);
        }
        /// <summary>
        /// Has no null check: a null argument throws at the Length test.
        /// </summary>
        public static bool Equals(byte[] a1, byte[] a2, int length)
        {
            if ((a1.Length < length) || (a2.Length < length))
            {
                return false;
            }
            for (int i = 0; i < length; i++)
            {
                if (a1[i] != a2[i])
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Either argument null gives false, so two nulls also compare unequal.
        /// </summary>
        public static bool Equals(byte[] a1, byte[] a2)
        {
            if ((a1 == null) || (a2 == null))
            {
                return false;
            }
            if (a1.Length != a2.Length)
            {
                return false;
            }
            return Equals(a1, a2, a1.Length);
        }
        /// <summary>
        /// A length of 0 with offsets inside both arrays returns true without comparing anything.
        /// </summary>
        public static bool Equals(byte[] a1, int offset1, byte[] a2, int offset2, int length)
        {
            // A range running past either array counts as unequal.
            if (((offset1 + length) > a1.Length) || ((offset2 + length) > a2.Length))
            {
                return false;
            }
            for (int i = 0; i < length; i++)
            {
                if (a1[i + offset1] != a2[i + offset2])
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Byte offsets are little-endian within each word: offset 5 is bits 8..15 of dst[1].
        /// </summary>
        public static void setByte(uint[] dst, int offsetBytes, byte value)
        {
            // The target byte is cleared first so the following add cannot carry into the next
            // byte.
            dst[offsetBytes / 4] &= ~(0xFFu << ((offsetBytes % 4) * 8));
            // Example: offset 6 and value 0xAB pick dst[1], clear its bits 16..23, then add
            // 0x00AB0000.
            dst[offsetBytes / 4] += (uint)((value & 0xFFu) << ((offsetBytes % 4) * 8));
        }
        public static void setByte(int[] dst, int offsetBytes, byte value)
        {
            // When offset % 4 is 3, 0xFF << 24 is a negative int. Its complement is still the mask
            // 0x00FFFFFF, so the clear works the same as for uint.
            dst[offsetBytes / 4] &= ~(0xFF << ((offsetBytes % 4) * 8));
            dst[offsetBytes / 4] += (int)((value & 0xFF) << ((offsetBytes % 4) * 8));
        }
        public static void setByte(ulong[] dst, int offsetBytes, byte value)
        {
            dst[offsetBytes / 8] &= ~(0xFFul << ((offsetBytes % 8) * 8));
            // Uses OR instead of add; after the clear, both give the same result.
            dst[offsetBytes / 8] |= ((value & 0xFFul) << ((offsetBytes % 8) * 8));
        }
        public static byte getByte(int[] src, int offsetBytes)
        {
            // The word is cast to uint before shifting, so the top byte of a negative int comes
            // out whole. For example, offset 7 reads bits 24..31 of src[1].
            return (byte)(((uint)src[offsetBytes / 4] >>> ((offsetBytes % 4) * 8)) & 0xFFu);
        }
        public static byte getByte(ulong[] src, int offsetBytes)
        {
            // Offset 9 reads bits 8..15 of src[1].
            return (byte)((src[offsetBytes / 8] >> ((offsetBytes % 8) * 8)) & 0xFFul);
        }
        /// <summary>
        /// Parses hex from the end of the string backwards, so the first byte of the result is the
        /// last two digits of the text, i.e. the bytes come out reversed. Spaces are skipped.
        /// </summary>
        public static byte[] load(string hexS)
        {
            // A null string gives null, not an exception.
            if (hexS == null)
            {
                return null;
            }
            string digits = "0123456789ABCDEF";
            // Upper-casing lets lowercase digits match. Trim removes only outer whitespace: inner
            // spaces are skipped below, but any other inner character, such as a tab, is not in
            // digits and throws.
            string hex = hexS.ToUpper().Trim();
            // Sized by character count, which is an upper bound on the byte count; the real length
            // is a, used at the end.
            byte[] result = new byte[hex.Length];
            int unfinished = 0;
            int a = 0;
            int digitcount = 0;
            for (int i = hex.Length; i > 0; i--)
            {
                // Length argument is always 1: i - (i - 1).
                string d = hex.Substring(i - 1, i - (i - 1));
                if (!d.Equals(" "))
                {
                    int b = digits.IndexOf(d, StringComparison.Ordinal);
                    if (b < 0)
                    {
                        throw new CryptoLibException(2006, "Hex decode error");
                    }
                    // Odd count means the low nibble is already held; the current digit is the
                    // high nibble. "1A2" gives {0xA2, 0x01}.
                    if ((digitcount & 1) != 0)
                    {
                        result[a++] = (byte)(unfinished + (b << 4));
                    }
                    else
                    {
                        unfinished = b;
                    }
                    digitcount++;
                }
            }
            // A leftover odd digit at the front becomes a final byte of its own, as its low
            // nibble.
            if ((digitcount & 1) != 0)
            {
                result[a++] = (byte)unfinished;
            }
            // Copies out only the a bytes actually produced, dropping the unused rest of the
            // buffer.
            byte[] rr = new byte[a];
            for (int i = 0; i < a; i++)
            {
                rr[i] = result[i];
            }
            return rr;
        }
        /// <summary>
        /// Parses hex in reading order, "0A1B" giving {0x0A, 0x1B}; spaces are skipped and an odd
        /// digit count throws.
        /// </summary>
        public static byte[] hex2bytes(string hexS)
        {
            // A null string gives null, not an exception.
            if (hexS == null)
            {
                return null;
            }
            string digits = "0123456789ABCDEF";
            string hex = hexS.ToUpper().Trim();
            // Sized by character count as an upper bound; trimmed to a bytes at the end.
            byte[] result = new byte[hex.Length];
            int unfinished = 0;
            int a = 0;
            int digitcount = 0;
            for (int i = 0; i < hex.Length; i++)
            {
                string d = hex.Substring(i, 1);
                if (!d.Equals(" "))
                {
                    int b = digits.IndexOf(d, StringComparison.Ordinal);
                    if (b < 0)
                    {
                        throw new CryptoLibException(2006, "Hex decode error");
                    }
                    if ((digitcount & 1) != 0)
                    {
                        // The held digit is the high nibble and the current one the low nibble,
                        // the opposite of load.
                        result[a++] = (byte)((unfinished << 4) + b);
                    }
                    else
                    {
                        unfinished = b;
                    }
                    digitcount++;
                }
            }
            // For input such as "ABC", all digits are read first and then the call throws, so no
            // partial result comes back.
            if ((digitcount & 1) != 0)
            {
                throw new CryptoLibException(2006, "Hex decode error - even bunber of hex digits");
            }
            byte[] rr = new byte[a];
            for (int i = 0; i < a; i++)
            {
                rr[i] = result[i];
            }
            return rr;
        }
        /// <summary>
        /// Writes fill into length items starting at offset; a range past the end throws
        /// IndexOutOfRangeException partway through, after some items are already written.
        /// </summary>
        public static void arrayset(uint[] src, int offset, int length, uint fill)
        {
            for (int i = 0; i < length; i++)
            {
                src[i + offset] = fill;
            }
        }
        public static void arrayset(int[] src, int offset, int length, int fill)
        {
            for (int i = 0; i < length; i++)
            {
                src[i + offset] = fill;
            }
        }
        /// <summary>
        /// Fills the whole array by passing 0 and src.Length to the ranged overload.
        /// </summary>
        public static void arrayset(uint[] src, uint fill)
        {
            arrayset(src, 0, src.Length, fill);
        }
        public static void arrayset(int[] src, int fill)
        {
            arrayset(src, 0, src.Length, fill);
        }
        public static void arrayset(long[] src, int offset, int length, long fill)
        {
            for (int i = 0; i < length; i++)
            {
                src[i + offset] = fill;
            }
        }
        public static void arrayset(ulong[] src, int offset, int length, ulong fill)
        {
            for (int i = 0; i < length; i++)
            {
                src[i + offset] = fill;
            }
        }
        public static void arrayset(ulong[] src, ulong fill)
        {
            arrayset(src, 0, src.Length, fill);
        }
        public static void arrayset(byte[] src, int offset, int length, byte fill)
        {
            for (int i = 0; i < length; i++)
            {
                src[i + offset] = fill;
            }
        }
        public static void arrayset(byte[] src, byte fill)
        {
            arrayset(src, 0, src.Length, fill);
        }
        /// <summary>
        /// A thin wrapper over Array.Copy for ulong arrays, with the same argument order and
        /// exceptions.
        /// </summary>
        public static void arraycopy(ulong[] src, int srcPos, ulong[] dest, int destPos, int length)
        {
            Array.Copy(src, srcPos, dest, destPos, length);
        }
        public static void arraycopy(ulong[] src, ulong[] dest, int length)
        {
            Utils.arraycopy(src, 0, dest, 0, length);
        }
        /// <summary>
        /// Buffers input so output always holds whole blocks; with delayLastBlock at least one byte
        /// is kept back for the final call.
        /// </summary>
        public class BlockStream
        {
            /// <summary>
            /// Bytes held back between calls. The tail starts empty, nextBlocks replaces it on each
            /// call, and the caller reads or replaces it after the last call.
            /// </summary>
            public byte[] tail;
            public int blockSize;
            /// <summary>
            /// Stored as 0 or 1 so it can be added straight into the size checks below.
            /// </summary>
            public int delayLastBlock;
            public BlockStream(int blockSize, bool delayLastBlock)
            {
                this.blockSize = blockSize;
                this.delayLastBlock = (delayLastBlock) ? 1 : 0;
                this.tail = new byte[0];
            }
            public byte[] nextBlocks(byte[] data)
            {
                // Null input returns null and leaves tail unchanged.
                if (data == null)
                {
                    return null;
                }
                int alltail = tail.Length + data.Length;
                // Nothing is emitted until more than blockSize + delay - 1 bytes are held; the
                // input is merged into tail.
                if (alltail < blockSize + delayLastBlock)
                {
                    // Builds a new merged buffer of old tail followed by the new data; no output
                    // is produced yet.
                    byte[] ntail = new byte[alltail];
                    Utils.bytearraycopy(tail, 0, ntail, 0, tail.Length);
                    Utils.bytearraycopy(data, 0, ntail, tail.Length, data.Length);
                    tail = ntail;
                    return null;
                }
                // With block 16 and delay 1, 32 buffered bytes yield 16 and keep 16, so the last
                // full block stays for padding removal.
                int outblocklen = ((alltail - delayLastBlock) / blockSize) * blockSize;
                // Without delay: tail 5 plus data 30 gives 35, so 32 bytes go out and the last 3
                // bytes of data become the new tail.
                byte[] outblock = new byte[outblocklen];
                // The old tail goes first so the output keeps the input order.
                if (tail.Length != 0)
                {
                    Utils.bytearraycopy(tail, 0, outblock, 0, tail.Length);
                }
                // Assumes outblocklen is at least tail.Length, which holds because tail is always
                // shorter than one block plus the delay.
                int lendata = outblocklen - tail.Length;
                Utils.bytearraycopy(data, 0, outblock, tail.Length, lendata);
                // The new tail is the data past what went out. With delay and an exact multiple of
                // the block size, one full block stays here.
                tail = Utils.subarray(data, lendata, data.Length - lendata);
                return outblock;
            }
        }
        /// <summary>
        /// Offsets count bytes, not words, and each byte lands in little-endian position through
        /// setByte. Other bytes of the words it touches keep their values.
        /// </summary>
        public static void bytearraycopy(byte[] src, int srcOffset, uint[] dst, int dstByteOffset, int byteCount)
        {
            for (int i = 0; i < byteCount; i++)
            {
                setByte(dst, dstByteOffset + i, src[srcOffset + i]);
            }
        }
        public static void bytearraycopy(byte[] src, int srcOffset, int[] dst, int dstByteOffset, int byteCount)
        {
            for (int i = 0; i < byteCount; i++)
            {
                setByte(dst, dstByteOffset + i, src[srcOffset + i]);
            }
        }
        /// <summary>
        /// Sets byteCount consecutive bytes, counted from a byte offset, to val, leaving the other
        /// bytes of each touched word alone.
        /// </summary>
        public static void bytearrayset(uint[] src, int srcByteOffset, byte val, int byteCount)
        {
            for (int i = 0; i < byteCount; i++)
            {
                Utils.setByte(src, srcByteOffset + i, val);
            }
        }
        public static void bytearrayset(int[] src, int srcByteOffset, byte val, int byteCount)
        {
            for (int i = 0; i < byteCount; i++)
            {
                Utils.setByte(src, srcByteOffset + i, val);
            }
        }
        public static void bytearraycopy(byte[] src, int srcOffset, ulong[] dst, int dstByteOffset, int byteCount)
        {
            for (int i = 0; i < byteCount; i++)
            {
                setByte(dst, dstByteOffset + i, src[srcOffset + i]);
            }
        }
        /// <summary>
        /// Plain byte-to-byte copy through Array.Copy.
        /// </summary>
        public static void bytearraycopy(byte[] src, int srcOffset, byte[] dst, int dstOffset, int byteCount)
        {
            Array.Copy(src, srcOffset, dst, dstOffset, byteCount);
        }
        /// <summary>
        /// Copies up to byteCount bytes and fills the rest with fill when src runs short.
        /// </summary>
        public static void bytearraycopy(byte[] src, int srcOffset, byte[] dst, int dstOffset, int byteCount, byte fill)
        {
            // srcL is the number of bytes available from srcOffset. For example, a 3-byte src with
            // offset 1 and count 4 copies 2 bytes and writes fill into the remaining 2.
            int srcL = src.Length - srcOffset;
            if (srcL < byteCount)
            {
                bytearraycopy(src, srcOffset, dst, dstOffset, srcL);
                arrayset(dst, dstOffset + srcL, byteCount - srcL, fill);
            }
            else
            {
                bytearraycopy(src, srcOffset, dst, dstOffset, byteCount);
            }
        }
        public static void bytearrayset(ulong[] src, int srcByteOffset, byte val, int byteCount)
        {
            for (int i = 0; i < byteCount; i++)
            {
                Utils.setByte(src, srcByteOffset + i, val);
            }
        }
        /// <summary>
        /// XORs length bytes of add into inout in place; add is not changed.
        /// </summary>
        public static void arrayxor(byte[] inout, int inoutOffset, byte[] add, int addOffset, int length)
        {
            for (int i = 0; i < length; i++)
            {
                inout[i + inoutOffset] ^= add[i + addOffset];
            }
        }
        public static byte[] arrayconcat(byte[] in1, byte[] in2)
        {
            // Always allocates a new array, even when one input is empty; a null input throws.
            byte[] rc = new byte[in1.Length + in2.Length];
            for (int i = 0; i < in1.Length; i++)
            {
                rc[i] = in1[i];
            }
            for (int i = 0; i < in2.Length; i++)
            {
                rc[in1.Length + i] = in2[i];
            }
            return rc;
        }
        /// <summary>
        /// Makes two passes: the first sums the lengths so the result is allocated once, and the
        /// second copies each part in order.
        /// </summary>
        public static byte[] arraysconcat(byte[][] src)
        {
            int len = 0;
            for (int i = 0; i < src.Length; i++)
            {
                len += src[i].Length;
            }
            byte[] rc = new byte[len];
            int pos = 0;
            for (int i = 0; i < src.Length; i++)
            {
                Utils.bytearraycopy(src[i], 0, rc, pos, src[i].Length);
                pos += src[i].Length;
            }
            return rc;
        }
        /// <summary>
        /// Big-endian increment: the last byte is least significant, and a carry ripples left;
        /// all-0xFF wraps to zeros.
        /// </summary>
        public static void incrCounter(byte[] reg)
        {
            // Example: {00, FF} becomes {01, 00}, and {FF, FF} becomes {00, 00}.
            for (int i = reg.Length - 1; i >= 0; i--)
            {
                int a = Utils.byteToInt(reg[i]) + 1;
                reg[i] = (byte)a;
                // a reaches 256 only when the byte was 0xFF; the cast stores 0, and the loop goes
                // on to carry into the byte to its left.
                if (a < 256)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// y must be 1..31; with 0 the right shift by 32 is masked to 0 and returns x | x.
        /// </summary>
        public static uint rotlFixed(uint x, int y)
        {
            return (x << y) | (x >> (32 - y));
        }
        /// <summary>
        /// Takes the same range of 1..31 as rotlFixed; for example, 0x00000001 rotated right by 1
        /// gives 0x80000000.
        /// </summary>
        public static uint rotrFixed(uint x, int y)
        {
            return (x >> y) | (x << (32 - y));
        }
        /// <summary>
        /// The 64-bit forms take y from 1 to 63.
        /// </summary>
        public static ulong rotlFixed(ulong x, int y)
        {
            return (x << y) | (x >> (64 - y));
        }
        public static ulong rotrFixed(ulong x, int y)
        {
            return (x >> y) | (x << (64 - y));
        }
        public static byte rotlFixed(byte x, int y)
        {
            // x is promoted to int, and the cast back drops the bits shifted above 8. For example,
            // 0x81 rotated left by 1 gives 0x03.
            return (byte)((x << y) | (x >>> (8 - y)));
        }
        public static byte rotrFixed(byte x, int y)
        {
            // For example, 0x01 rotated right by 1 gives 0x80.
            return (byte)((x >>> y) | (x << (8 - y)));
        }
        /// <summary>
        /// Swaps bytes within each 16-bit half, then rotates halves: 0x11223344 gives 0x44332211.
        /// </summary>
        public static uint byteReverse(uint value)
        {
            return (Utils.rotlFixed((value & 0xFF00FF00u) >> 8 | (value & 0x00FF00FFu) << 8, 16));
        }
        /// <summary>
        /// Each 32-bit half is reversed and the halves swap places: 0x0102030405060708 gives
        /// 0x0807060504030201.
        /// </summary>
        public static ulong byteReverse(ulong value)
        {
            return ((ulong)byteReverse((uint)value) << 32) | (byteReverse((uint)(value >> 32)) & 0xFFFFFFFFUL);
        }
        /// <summary>
        /// Each word is reversed on its own, and the word order stays the same.
        /// </summary>
        public static void byteReverse(uint[] @out, uint[] @in, int byteCount)
        {
            // Rounds the byte count up to whole words, so a partial trailing word is still
            // reversed in full.
            int count = (byteCount + 3) / 4;
            for (int i = 0; i < count; ++i)
            {
                @out[i] = byteReverse(@in[i]);
            }
        }
        public static void byteReverse(ulong[] @out, ulong[] @in, int byteCount)
        {
            int count = (byteCount + 7) / 8;
            for (int i = 0; i < count; ++i)
            {
                @out[i] = byteReverse(@in[i]);
            }
        }
        public static byte[] GetReverseBytes(byte[] @in)
        {
            if (@in == null)
            {
                return null;
            }
            // Writes a new reversed array and leaves the input untouched; ReverseBytes instead
            // reverses in place.
            byte[] @out = new byte[@in.Length];
            for (int i = 0; i < @in.Length; i++)
            {
                @out[@in.Length - 1 - i] = @in[i];
            }
            return @out;
        }
        public static void ReverseBytes(byte[] @in)
        {
            if (@in == null)
            {
                return;
            }
            // Two indices swap bytes and meet in the middle; with an odd length the middle byte
            // stays put.
            for (int i = 0, j = @in.Length - 1; i < j; i++, j--)
            {
                byte b = @in[i];
                @in[i] = @in[j];
                @in[j] = b;
            }
        }
        /// <summary>
        /// Copies first, so the caller's array is unchanged; a null input throws inside getCopy,
        /// unlike GetReverseBytes.
        /// </summary>
        public static byte[] reverse(byte[] a)
        {
            byte[] res = getCopy(a);
            ReverseBytes(res);
            return res;
        }
        /// <summary>
        /// Keeps only the low 8 bits of each int: 0x1FF becomes 0xFF.
        /// </summary>
        public static byte[] compress(int[] src)
        {
            byte[] res = new byte[src.Length];
            for (int i = 0; i < res.Length; i++)
            {
                res[i] = (byte)src[i];
            }
            return res;
        }
        /// <summary>
        /// Throws when from + len runs past a, instead of returning a shorter result.
        /// </summary>
        public static byte[] subarray(byte[] a, int from, int len)
        {
            byte[] r = new byte[len];
            Array.Copy(a, from, r, 0, len);
            return r;
        }
        public static bool stringEmpty(string s)
        {
            return s == null || s.Length == 0;
        }
        public static bool Equals(string s1, string s2)
        {
            if (s1 == null)
            {
                return s2 == null;
            }
            if (s2 == null)
            {
                return s1 == null;
            }
            // Case-insensitive comparison using the current culture's upper-casing.
            return s1.ToUpper().Equals(s2.ToUpper());
        }
        public static byte reverseByteBits(byte b)
        {
            // Low nibble reversed becomes the high nibble and vice versa: 0x01 becomes 0x80.
            return (byte)((reverseTetrade[b & 0xF] << 4) | (reverseTetrade[(b >> 4) & 0xF]));
        }
        /// <summary>
        /// Returns a new array with the bits of each byte reversed; reverseBitsArray does the same
        /// in place.
        /// </summary>
        public static byte[] reverseBits(byte[] s)
        {
            byte[] r = new byte[s.Length];
            for (int i = 0; i < s.Length; i++)
            {
                r[i] = reverseByteBits(s[i]);
            }
            return r;
        }
        public static void reverseBitsArray(byte[] s)
        {
            for (int i = 0; i < s.Length; i++)
            {
                s[i] = reverseByteBits(s[i]);
            }
        }
        public static byte[] toBytes(string s)
        {
            return StringHelper.GetBytes(s);
        }
        public static string ToString(byte[] s, int index, int count)
        {
            return StringHelper.NewString(subarray(s, index, count));
        }
        /// <summary>
        /// Despite the name this writes the low byte first, i.e. little-endian; bytearraysetDwordLe
        /// writes the high byte first.
        /// </summary>
        public static void bytearraysetDwordBe(byte[] src, int offset, int dword)
        {
            src[offset] = (byte)(dword & 0xFF);
            src[offset + 1] = (byte)((dword >> 8) & 0xFF);
            src[offset + 2] = (byte)((dword >> 16) & 0xFF);
            src[offset + 3] = (byte)((dword >> 24) & 0xFF);
        }
        /// <summary>
        /// Writes the high byte first: 0x01020304 is stored as 01 02 03 04.
        /// </summary>
        public static void bytearraysetDwordLe(byte[] src, int offset, int dword)
        {
            src[offset + 3] = (byte)(dword & 0xFF);
            src[offset + 2] = (byte)((dword >> 8) & 0xFF);
            src[offset + 1] = (byte)((dword >> 16) & 0xFF);
            src[offset] = (byte)((dword >> 24) & 0xFF);
        }
        /// <summary>
        /// Reads the low byte first, the inverse of bytearraysetDwordBe: bytes 04 03 02 01 give
        /// 0x01020304.
        /// </summary>
        public static int bytearraygetDwordBe(byte[] src, int offset)
        {
            return src[offset + 0] & 0xFF | ((src[offset + 1] & 0xFF) << 8) | ((src[offset + 2] & 0xFF) << 16) | ((src[offset + 3] & 0xFF) << 24);
        }
        /// <summary>
        /// Null input returns null; otherwise Encoding.Convert decodes the bytes as UTF-8 and
        /// re-encodes them with Encoding1251.
        /// </summary>
        public static byte[] utf8_cp1251(byte[] aa)
        {
            if (aa == null)
            {
                return null;
            }
            return System.Text.Encoding.Convert(new UTF8Encoding(), new Encoding1251(), aa);
        }
        public static byte[] cp1251_utf8(byte[] aa)
        {
            if (aa == null)
            {
                return null;
            }
            System.Text.Encoding utf8 = new System.Text.UTF8Encoding();
            System.Text.Encoding cp1251 = new System.Text.Encoding1251();
            return System.Text.Encoding.Convert(cp1251, utf8, aa);
        }
        // Names the consumers and the L1/L2 files call.
        public static bool equals(byte[] a1, byte[] a2)
        {
            return Equals(a1, a2);
        }
        /// <summary>
        /// The uint offset is cast to int and passed to the range comparison.
        /// </summary>
        public static bool equals(byte[] a1, uint offset1, byte[] a2, int offset2, int length)
        {
            return Equals(a1, (int)offset1, a2, offset2, length);
        }
        public static byte[] cp1251ToUtf8(byte[] cp1251)
        {
            return cp1251_utf8(cp1251);
        }
    }
}
