namespace CSPLibNET1
{
	using System;
	using System.Text;
	
	public class BigInteger
	{
		
		/*=========================================================================
		*          Common variable and types
		========================================================================*/
		protected bool m_negative = false;

		/// <summary>
		/// unsigned int data
		/// </summary>
		protected uint[] m_data = new uint[1];

		/// <summary>
		/// Number of significant words in m_data; words at or above this index are treated as zero,
		/// so zero is m_word32Count == 0 whatever the array length.
		/// </summary>
		protected uint m_word32Count = 0;

        public BigInteger(string val)
		{
			try
			{
				m_data = Utils.toIntArray(Utils.load(val));
			}
			catch (CryptoLibException e)
			{
				throw new NumberFormatException(e.Message);
			}
			// Trims high zero words so m_word32Count counts only significant words.
			setwords((uint) m_data.Length);
		}
		
        public BigInteger()
		{
			Copy(ZERO);
		}
		/*=========================================================================
		*          Constructors
		========================================================================*/
		
        public BigInteger(BigInteger v)
		{
			Copy(v);
		}
		
        public BigInteger(BigInteger v, bool neg)
		{
			Copy(v);
			m_negative = neg;
		}

        public BigInteger(int n)
		{
			// Zero keeps the one-word zero array with count 0 and sign false.
			if (n == 0)
				return ;
			m_negative = (n < 0);
			// Negating int.MinValue overflows back to itself, but the cast to uint still yields
			// the magnitude 0x80000000.
			uint un = (uint) (m_negative?- n:n);
			m_data = new uint[]{un};
			m_word32Count = 1;
		}

        public BigInteger(uint numBits, System.Random rnd)
		{

            // Zero bits would make numBits - 1 wrap around to uint.MaxValue.
            if (numBits == 0) throw new IllegalArgumentException("Nuber of bits");
			m_negative = false;
			ReserveInBits(numBits);
			// The top bit is always set, so the result has exactly numBits bits; only the lower
			// bits are random.
			setBit(numBits - 1);
			for (uint i = 0; i < numBits - 1; i++)
				if (rnd.Next(2) == 1)
					setBit(i);
		}

        public BigInteger(byte[] value)
		{
			m_negative = false;
			// Rounds the byte count up to whole words, e.g. 5 bytes give 2 words.
			m_data = new uint[((value.Length + 3) / 4)];
			Utils.bytearraycopy(value, 0, m_data, 0, value.Length);
			setwords((uint) m_data.Length);
		}
		/*=========================================================================
		*          Utils
		========================================================================*/
		/// <summary> Copies from BigIntger to BigInteger</summary>
        public void Copy(BigInteger v)
		{
			// Clones the array so the two numbers never share storage.
			m_data = Utils.clone(v.m_data);
			m_word32Count = v.m_word32Count;
			m_negative = v.m_negative;
		}

        public byte[] getBytes()
		{
			byte[] b = Utils.toByteArray(m_data);
			// Starts at the last byte of the significant words and drops high zero bytes; zero
			// gives an empty array.
			int i =(int)( m_word32Count * 4 - 1);
			while (i >=0 && b[i] == 0)
			{
				i--;
			}
			return Utils.subarray(b, 0, i + 1);
		}

        /// <summary>
        /// Reallocates to exactly n words, truncating or zero-extending the significant words.
        /// </summary>
        private void copy(uint n)
		{
			uint[] newData = new uint[(int) n];
			if (m_word32Count > n)
			{
				m_word32Count = n;
				Array.Copy(m_data, 0, newData, 0, (int) n);
			}
			else
			{
				if (m_word32Count != 0)
				Array.Copy(m_data, 0, newData, 0, (int) m_word32Count);
				Utils.arrayset(newData, (int) m_word32Count, (int) (n - m_word32Count), 0);
				m_word32Count = n;
			}
			m_data = newData;
		}

        private void setwords(uint wnum)
		{
			// Clamps to the array length, then zeroes every word above wnum and drops high zero
			// words.
			if (wnum > (uint) m_data.Length)
				wnum = (uint) m_data.Length;
			for (uint i = (uint) m_data.Length; i > wnum; i--)
				m_data[(int)( i - 1)] = 0;
			m_word32Count = wnum;
			while (m_word32Count > 0 && m_data[(int)(m_word32Count - 1)] == 0)
			{
				m_word32Count--;
			}

		}

        /// <summary> Make reserve for BigInteger size</summary>
        private void Reserve()
        {
            // Reallocates to exactly the significant words, dropping any spare capacity.
            copy(m_word32Count);
        }
        /// <summary> Make reserve for w 32 bit words</summary>
        /// <param name="w">
        /// number of 32-bit words
        /// </param>
        private void Reserve(uint w)
        {
            // Only grows; a large enough array is left as it is.
            if (w > m_data.Length)
                copy(w);
        }

        ///<summary>
        ///Calculate the remainder when w is divided by 32
        ///</summary>
        private static uint MASK5(uint x)
        {
            return x & (32 - 1);
        }
        /*=========================================================================
		*          Private members
		========================================================================*/
        /// <summary>
        /// Cut BigInteger to cetain number of bits
        /// </summary>
        /// <param name="bitnum"></param>
        /// <returns></returns>
        public BigInteger cut(uint bitnum)
        {
            // Converts the count to a top bit index, e.g. 33 bits gives index 32 in word 1, so 2
            // words. A bitnum of 0 wraps around.
            bitnum--;
            uint words = (bitnum >> 5) + 1;

            // Already shorter than the limit, so nothing is cut.
            if (m_word32Count < words)
                return this;

            Reserve();

            m_word32Count = words;

            if (words == 0)
                return this;

            words--;

            // 0xFFFFFFFE shifted by (bitnum mod 32) and inverted keeps bits 0 through that
            // position; for bit index 32 the mask is 1.
            uint mask = ~((((uint)0xFFFFFFFE) << ((int)MASK5(bitnum))));

            m_data[(int)words] &= mask;

            // The masked top word may now be zero, so the count is trimmed again.
            setwords(words + 1);

            return this;
        }
        /// <summary>
        /// Increment BigInteger by one
        /// </summary>
        /// <returns></returns>
        public BigInteger inc()
        {
            Add(this, new BigInteger(1), this);
            return this;
        }
        /// <summary>
        /// Decrement BigInteger by one
        /// </summary>
        /// <returns></returns>
        public BigInteger dec()
        {
            Add(this, new BigInteger(-1), this);
            return this;
        }
        /// <summary> Make reserve for bit size</summary>
        private void ReserveInBits(uint bitnum)
        {
            Reserve((((bitnum - 1) >> 5) + 1));
        }
        /// <summary>
        /// -1 negative number,0 - zero , 1 - positive number
        /// </summary>
        /// <returns></returns>
        public int signum()
        {
            // Relies on zero never being marked negative.
            return m_negative ? -1 : IsZero() ? 0 : 1;
        }
        public bool isOdd()
        {
            return (bool)(testBit( (uint)0));
        }
        /// <summary> Is Biginteger is zero?</summary>
        public bool IsZero()
        {
            return m_word32Count == 0;
        }

        public void setZero()
        {
            m_word32Count = 0;
            m_negative = false;
            Utils.arrayset(m_data, 0, m_data.Length, 0);
        }
        /// <summary>
        /// return true if bit n of the number is 1
        /// </summary>
        public bool testBit(uint n)
        {
            return ((GetWord32(n >> 5) >> (int)MASK5(n)) & 1) != 0;
        }
        /// <summary>
        /// Set bit n of the number is 1
        /// </summary>
        public void setBit(uint n)
        {
            SetWord32(n >> 5, GetWord32(n >> 5) | (((uint)1) << (int)MASK5(n)));
        }

        /// <summary>
        /// Get i th word of the number
        /// </summary>
        /// <param name="i">
        /// word index
        /// </param>
        private uint GetWord32(uint i)
        {
            // Words past the significant count read as zero even if stale data remains in m_data.
            return (uint) ((i < m_word32Count) ? (int) m_data[(int)i] : (int) 0);
        }
        /// <summary>
        /// Set i th word of the number
        /// </summary>
        /// <param name="i">
        /// word index
        /// </param>
        /// <param name="w">
        /// word
        /// </param>
        private void SetWord32(uint i, uint w)
        {
            // Keeps the old count so a zero write can tell if it cleared the top word.
            uint word32Count = m_word32Count;
            if (i >= m_word32Count)
                Reserve(i + 1);
            m_data[(int)i] = w;
            if (w != 0)
            {
                // update max word if required
                if (i >= word32Count)
                    m_word32Count = i + 1;
            }
            else
            {
                // need to scan all data to find new maxi
                word32Count--;
                // Only clearing the top word can shrink the count; clearing a lower word leaves it
                // unchanged.
                if (i == word32Count)
                {
                    // scan
                    while (word32Count != 0 && m_data[(int)(word32Count - 1)] == 0)
                        word32Count--;
                    m_word32Count = word32Count;
                }
            }
        }
        /// <summary>
        /// Zeroise internals without BigInteger shortening
        /// </summary>
        private void Clear(uint n)
        {
            // Grows the array when it is too small; otherwise it clears at least the significant
            // words so no stale data stays.
            if (n > m_data.Length)
            {
                if (n == 0)
                    n = 1;
                m_data = new uint[(int)n];
            }
            else if (n < m_word32Count)
                n = m_word32Count;
            Utils.arrayset(m_data, 0, (int)n, 0);
            m_word32Count = 0;
            m_negative = false;
        }
        //-----------------------------------------------------
        //-----------------arithmetic---------------------------
        /// <summary>
        /// Calculate a^n mod m
        /// </summary>
        /// <param name="a">
        /// the number to raise to the power
        /// </param>
        /// <param name="n">
        /// the exponent
        /// </param>
        /// <param name="m">
        /// the modulo
        /// </param>
        /// <returns> a^n mod m
        /// </returns>
        public static BigInteger Power(BigInteger a, BigInteger n, BigInteger m)
        {
            // Any base to the power zero gives one, including zero to the power zero.
            if (!n.IsZero())
            {
                BigInteger t = new BigInteger();
                BigInteger power;
                BigInteger tmp = new BigInteger();
                power = new BigInteger();
                BigInteger Res = new BigInteger();

                // A product of two reduced values needs up to twice the words of the operand.
                uint Size = a.m_word32Count * 2;

                bool oddPower = n.testBit( (uint)0);

                t.Clear(Size);
                tmp.Clear(Size);// space for temporary result
                t.Copy(a);// t=a
                // Reduces the base first so the squarings work on values below the modulus.
                t.Modulo(m, tmp);

                // A base that is a multiple of m gives zero for any positive exponent.
                if (t.IsZero())
                    return t;


                power.Clear(Size);
                Res.Clear(Size);

                power = new BigInteger(ONE);

                uint Count = n.bitCount();

                // Right-to-left binary exponentiation: bit i of n multiplies in t = a^(2^i) mod m,
                // e.g. n = 5 (101b) uses a^1 and a^4.
                for (uint i = (uint)0; i < Count; i++)
                {
                    if (n.testBit( i))
                    {
                        // power = (power * t) mod m
                        power.MultiplyUnsigned(t, Res);
                        power.ModuloUnsigned(m, Res);
                    }

                    // t = (t * t) mod m
						t.MultiplyUnsigned(t, tmp);
						t.ModuloUnsigned(m, tmp);
				}
                // Sets the sign of the result from the parity of n.
                if (power.IsZero())
                    power.m_negative = false;
                else
                if (!oddPower)
                {
                    power.m_negative = false;
                    power.Modulo(m, Res);
                }
                else
                    power.m_negative = m.m_negative;

                    return power;
            }
            else
                return new BigInteger(ONE);
        } //Power

        private void Modulo(BigInteger a, BigInteger div)
        {
            DivideEx(this, a, div);
        }

        private void ModuloUnsigned(BigInteger a, BigInteger div)
        {
            DivideUnsignedEx(this, a, div);
        }

        /// <summary>
        /// The product is built in oldthis and then swapped in, so this can be both an operand and
        /// the result.
        /// </summary>
        private void MultiplyUnsigned(BigInteger a, BigInteger oldthis)
        {
            MultiplyUnsignedEx(this, a, oldthis);
            swap(this, oldthis);
        }


        /// <summary>
        /// Divide two integers both signed
        /// </summary>
        /// <param name="r">
        /// remainder of division
        /// </param>
        /// <param name="y">
        /// divisor
        /// </param>
        /// <param name="x">
        /// quotient of division
        /// </param>
        public static void DivideEx(BigInteger r, BigInteger y, BigInteger x)
        {
            bool r_neg = r.m_negative;
            // Divides the magnitudes first, then fixes the signs so the remainder takes the
            // divisor's sign (floor division).
            DivideUnsignedEx(r, y, x);

            if (r_neg == y.m_negative)
            {
                r.m_negative = (!r.IsZero() && y.m_negative);
                x.m_negative = false;
            }
            else
            {
                r.m_negative = false;
                if (r.IsZero())
                {
                    x.m_negative = (x.IsZero() ? false : true);
                }
                else
                {
                    // With mixed signs and a nonzero remainder the quotient is -(|q| + 1) and the
                    // remainder becomes |y| - r. Example: -7 / 2 gives q = -4, r = 1.
                    Add(new BigInteger(x).abs().negate(), new BigInteger(1).negate(), x);
                    if (y.m_negative)
                        r.add(y);
                    else
                    {
                        Add(y, new BigInteger(r).negate(), r);
                    }
                }
            }
        } //DivideEx
        /// <summary>
        /// Add two integers both signed
        /// </summary>
        /// <param name="a">
        /// a
        /// </param>
        /// <param name="b">
        /// b
        /// </param>
        /// <param name="x">
        /// Result in x
        /// </param>
        public static void Add(BigInteger a, BigInteger b, BigInteger x)
        {
            if (a.m_negative == b.m_negative)
            {
                // Same signs: add the magnitudes and keep the common sign.
                AddUnsigned(b, a, x);
                x.m_negative = a.m_negative;
            }
            else
            {
                // Mixed signs: subtract the magnitudes; the sign of the larger one wins, and zero
                // is never negative.
                x.m_negative = SubstractUnsigned(a, b, x) ? b.m_negative : a.m_negative;
                if (x.IsZero())
                    x.m_negative = false;
            }
        }

        /// <summary> Addition of two unsigned integers</summary>
        /// <param name="a">
        /// a</param>
        /// <param name="b">
        /// b
        /// </param>
        /// <param name="x">
        /// Result in X
        /// </param>
        public static void AddUnsigned(BigInteger a, BigInteger b, BigInteger x)
        {
            BigInteger atmp, btmp;
            // Orders the operands so atmp has at least as many words as btmp, as BufferUtils.add
            // expects.
            if (a.m_word32Count >= b.m_word32Count)
            {
                atmp = a;
                btmp = b;
            }
            else
            {
                atmp = b;
                btmp = a;
            }

            //if b==0 copy a to x
            if (btmp.m_word32Count == 0)
            {
                x.Copy(atmp);
                return ;
            }

            x.Reserve(atmp.m_word32Count);
            x.m_word32Count = atmp.m_word32Count;

            if (BufferUtils.add(atmp.m_data, btmp.m_data, x.m_data, atmp.m_word32Count, btmp.m_word32Count) != 0)
                x.SetWord32(atmp.m_word32Count, 1);
            return ;
        }

        /// <summary> Substraction of two integers</summary>
        /// <param name="a">
        /// a
        /// </param>
        /// <param name="b">
        /// b
        /// </param>
        /// <param name="x">
        /// Result in x
        /// </param>
        /// <returns> true if result is negative
        /// </returns>
        public static bool SubstractUnsigned(BigInteger a, BigInteger b, BigInteger x)
        {
            // Only magnitudes are compared; signs are ignored.
            int c = Compare(a, b);
            if (c == 0)
            {
                x.Copy(ZERO);
                return false;
            }

            BigInteger atmp, btmp;
            // The smaller magnitude is always subtracted from the larger, so the buffer result
            // never underflows.
            if (c == - 1)
            {
                atmp = b;
                btmp = a;
            }
            else
            {
                atmp = a;
                btmp = b;
            }

            //if btmp==0 copy atmp to X
            if (btmp.m_word32Count == 0)
            {
                x.Copy(atmp);
                return c < 0;
            }

            x.Reserve(atmp.m_word32Count);

            BufferUtils.sub(atmp.m_data, btmp.m_data, x.m_data, atmp.m_word32Count, btmp.m_word32Count);

            //skip leading zero words
            uint size = atmp.m_word32Count;
            // The result is nonzero here, since equal inputs returned earlier, so this scan stops
            // before index 0.
            while (x.m_data[(int)(--size)] == 0)
            {
            }
            x.m_word32Count = size + 1;
            return c < 0;
        }

        /// <summary>
        /// Divide two integers both unsigned
        /// </summary>
        /// <param name="r">
        /// remainder of division
        /// </param>
        /// <param name="y">
        /// divisor
        /// </param>
        /// <param name="x">
        /// quotient of division
        /// </param>
        public static void DivideUnsignedEx(BigInteger r, BigInteger y, BigInteger x)
        {
            if (y.IsZero())
                throw new System.ArithmeticException("Division by zero!");

            // Shift-and-subtract long division; r is reduced in place to the remainder and x gets
            // the quotient bits.
            if (Compare(r, y) >= 0)
            {
                //num of bits in dividend - bits in divisor
                uint bit = r.bitCount() - y.bitCount();

                //shift divisor left by num of bits in shift
                BigInteger tmp = new BigInteger(y).shiftLeft(bit);
                //clear quotient
                x.Clear((bit >> 5) + 1);
                // The quotient is cleared before r is touched, so x and r should be different
                // objects.
                r.Reserve();

                do
                {
                    // Lines the shifted divisor up under the current remainder, lowering bit by
                    // one per shift.
                    while (Compare(tmp, r) > 0) {
                        tmp.shiftRight(1);
						--bit;
					}
					SubstractUnsigned(r, tmp, r);
					//set bit N-loginal shift in y to quotient
					x.setBit(bit);
				}while(!(Compare(r,y) < 0)); //do
			}
			else //if bigger divisor
				x.setZero();

		}
		/// <summary>
		/// Multiply two integers both signed
		/// </summary>
		/// <param name="a">
		/// a
		/// </param>
		/// <param name="b">
		/// b
		/// </param>
		/// <param name="x">
		/// result in x
		/// </param>
		public static  void  MultiplyEx(BigInteger a, BigInteger b, BigInteger x)
		{
			MultiplyUnsignedEx(a, b, x);
			// The sign is the XOR of the operand signs; a zero product is forced positive below.
			x.m_negative = (a.m_negative ^ b.m_negative) != false;

			//Fix for zero
			if (x.IsZero())
				x.m_negative = false;
		}
		/// <summary>
		/// multiplication of two integers unsigned
		/// </summary>
		/// <param name="a">
		/// a
		/// </param>
		/// <param name="b">
		/// b
		/// </param>
		/// <param name="x">
		/// result in X
		/// </param>
		public static void MultiplyUnsignedEx(BigInteger a, BigInteger b, BigInteger x)
		{
			if (a.IsZero() || b.IsZero())
				x.setZero();
			else
			{
				// The product has at most the sum of the operand word counts, e.g. 2 words by 3
				// words is at most 5 words.
				uint sz = a.m_word32Count + b.m_word32Count;
				x.Clear(sz);
				BufferUtils.mul(a.m_data, b.m_data, x.m_data, a.m_word32Count, b.m_word32Count);
				x.m_word32Count = sz;
				//Fix for cleared bit
				if (x.m_data[(int) sz - 1] == 0)
					x.m_word32Count--;
			}
		}
		/// <summary>
		/// Interchanges the value of a and b
		/// </summary>
		public static void  swap(BigInteger a, BigInteger b)
		{
			BigInteger tmp = new BigInteger(a);
			a.Copy(b);
			b.Copy(tmp);
		}
		//------------------------------------------------
		//----------------------
		
		/// <summary>
		/// Create a BigInteger having value equal 2^N
		/// </summary>
		/// <param name="N">
		/// The power of 2 
		/// </param>
		/// <returns> 2^N
		/// </returns>
		public static BigInteger PowerOf2(uint N)
		{
			BigInteger x = new BigInteger();
			// Places a single set bit, e.g. N = 33 sets bit 1 of word 1.
			x.SetWord32(N >> 5, 1u << (int) MASK5(N));
			x.m_negative = false;
			return x;
		}
		
		/// <summary>
		/// Return remainder of A divided by m A should be >= 0
		/// </summary>
		/// <param name="a">
		/// a
		/// </param>
		/// <param name="b">
		/// b
		/// </param>
		/// <returns> (a mod b)
		/// </returns>
		public static BigInteger mod(BigInteger a, BigInteger b)
		{
			BigInteger x = new BigInteger();
			BigInteger y = new BigInteger(a);
			DivideEx(y, b, x);
			return y;
		}
		
		/// <summary>
		/// mul to class methods
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static BigInteger mul(BigInteger a, BigInteger b)
		{
			BigInteger x = new BigInteger();
			MultiplyEx(a, b, x);
			return x;
		}
        //-------------------------------------------
		/// <summary> r=r mod m</summary>
		/// <param name="m">
		/// mod
		/// </param>
		/// <returns> modulus
		/// </returns>
        public BigInteger mod(BigInteger m)
        {
            BigInteger x = new BigInteger();
            // The remainder follows DivideEx, so it takes the divisor's sign and can be negative
            // when m is negative.
            DivideEx(this, m, x);
            return this;
        }

        /// <summary> r=r * val</summary>
        /// <param name="val">
        /// multiplier
        /// </param>
        /// <returns> product
        /// </returns>
        public BigInteger multiply(BigInteger val)
        {
            // The copy of val is only a result buffer and is overwritten by the product.
            BigInteger t1 = new BigInteger(val);
            MultiplyEx(this, val, t1);
            Copy(t1);
            return this;
        }

        /// <summary> r=r - val</summary>
        /// <param name="val">
        /// substractor
        /// </param>
        /// <returns> diference
        /// </returns>
        public BigInteger subtract(BigInteger val)
        {
            Add(this, new BigInteger(val).negate(), this);
            return this;
        }

        /// <summary> Change sign of BigInteger</summary>
        /// <returns> negated BigInteger
        /// </returns>
        public BigInteger negate()
        {
            m_negative = !m_negative;
            return this;
        }

        /// <summary> Turn BigInteger into positive</summary>
        /// <returns> positive BigInteger
        /// </returns>
        public BigInteger abs()
        {
            m_negative = false;
            return this;
        }

        /// <summary> r=r + val</summary>
        /// <param name="a">
        /// addend
        /// </param>
        /// <returns> sum
        /// </returns>
        public BigInteger add(BigInteger a)
        {
            Add(this, a, this);
            return this;
        }
        /// <summary> r=r / val</summary>
        /// <param name="val">
        /// divisor
        /// </param>
        /// <returns> quotient
        /// </returns>
        public BigInteger divide(BigInteger val)
        {
            BigInteger x = new BigInteger();
            DivideEx(this, val, x);
            Copy(x);
            return this;
        }
        /// <summary> r=r^n
        /// </summary>
        /// <param name="n">
        /// power
        /// </param>
        /// <returns> r=r^n
        /// </returns>
        public BigInteger pow(uint n)
        {

            if (IsZero())
                return this;
            if (n == 0)
            {
                Copy(ONE);
                return this;
            }
            if (n == 1)
            {
                return this;
            }
            BigInteger a = new BigInteger(this);
            uint Size = m_word32Count * n;
            // A negative base gives a negative result only when the exponent is odd.
            bool oddPower = (n & 1) != 0?m_negative:false;

            BigInteger tmp = new BigInteger();

            tmp.Clear(Size);
            BigInteger res = new BigInteger();
            res.Clear(Size);
            res.Copy(ONE);
            BigInteger tmp2 = new BigInteger();
            tmp2.Clear(Size);

            // Square-and-multiply from the low bit up; the last squaring is skipped once n runs
            // out.
            while (true)
            {
                if ((n & 1) != 0)
                    res.MultiplyUnsigned(a, tmp2);

                n >>= 1;

                if (n == 0)
                {
                    break;
                }

                a.MultiplyUnsigned(a, tmp);
            }

            res.m_negative = oddPower;
            Copy(res);
            return this;
        }

        /// <summary> r=r<<n</summary>
        /// <param name="n">
        /// shift
        /// </param>
        /// <returns> left-shifted register
        /// </returns>
        public BigInteger shiftLeft(uint n)
        {
            if (n == 0)
                return this;

            uint word_shift = n >> 5;
            uint bit_shift = MASK5(n);
            // Bits carried into the next word; only used when bit_shift is not 0, so the 32-bit
            // shift case never runs.
            uint carry_shift = 32 - bit_shift;

            uint old_count = m_word32Count;
            if (old_count == 0)
            {
                //Zero by any N is ZERO
                Copy(ZERO);
            }
            else
            {
                // One spare word receives the bits moved out of the top word.
                Reserve(old_count + word_shift + 1);
                if (bit_shift != 0)
                {
                    //shift data
                    m_data[(int)(old_count + word_shift)] = m_data[(int)old_count - 1] >> (int)carry_shift;
                    //shift digits
                    for (int i = (int)old_count - 1; i > 0; i--)
                        m_data[i + (long)word_shift] = (uint) (m_data[i] << (int)bit_shift | (uint) (m_data[i - 1] >> (int)carry_shift));
                    m_data[(int)word_shift] = m_data[0] << (int)bit_shift;
                }
                else
                {
                    //shift data
                    m_data[(int)(old_count + word_shift)] = 0;
                    //shift digits
                    for (int i = (int)old_count - 1; i >= 0; --i)
                        m_data[i + (long)word_shift] = m_data[i];
                }
                // Words below the shift become zero.
                for (uint i = 0; i < word_shift; i++) m_data[(int)i] = 0;
                m_word32Count = old_count + word_shift;
                // The spare top word counts only if bits were moved into it.
                if (m_data[(int)m_word32Count] != 0)
                    m_word32Count++;
			}
            return this;
        }

        /// <summary>
        /// Plain square-and-multiply modular power; modPow uses the Montgomery form instead.
        /// </summary>
        public BigInteger modPow1(BigInteger exponent, BigInteger m)
        {
            Copy( Power(this,exponent,m));
            return this;
        }

        public BigInteger modPow(BigInteger exponent, BigInteger m)
        {
            Copy(PowerEx(this, exponent, new MontgomeryRepresentation(m)));
            return this;
        }
        /// <summary> r=r >> n</summary>
        /// <param name="n">
        /// shift
        /// </param>
        /// <returns> right-shifted register
        /// </returns>
        public BigInteger shiftRight(uint n)
        {
            uint word_shift = n >> 5;
            uint bit_shift = MASK5(n);
            uint carry_shift = 32 - bit_shift;
            uint old_count = m_word32Count;
            if (old_count == 0)
            {
                //Zero by any N is ZERO
                Copy(ZERO);
            }
            else
            {
                Reserve(old_count);
                if (bit_shift != 0)
                {
                    // Each new word takes the source word's high bits plus the low bits of the
                    // next word up.
                    for (uint i = 0; i < old_count - word_shift - 1; i++)
                        m_data[(int)i] = (uint) (m_data[(int)(i + word_shift)] >> (int)bit_shift | m_data[(int)(i + word_shift) + 1] << (int)carry_shift);
                    m_data[(int)(old_count - word_shift - 1)] = m_data[(int)old_count - 1] >> (int)bit_shift;
                }
                else
                {
                    for (uint i = 0; i < old_count - word_shift; i++)
                        m_data[(int)i] = m_data[(int)(i + word_shift)];
                }
                // Assumes word_shift < old_count; larger shifts make this subtraction wrap around.
                m_word32Count = old_count - word_shift - 1;
                if (m_data[(int)m_word32Count] != 0)
                    m_word32Count++;
                // Clears the stale high words left behind by the move.
                for (uint i = (uint)m_data.Length; i > m_word32Count; --i)
                    m_data[(int)(i - 1)] = 0;
			}
            return this;
        }
        /// <summary> Bits in BigInteger</summary>
        public uint bitCount()
        {
            if (m_word32Count == 0)
                return 0;

            int bit;
            uint h = m_data[(int)m_word32Count - 1]; // hi word
            // Counts down from 32 to the highest set bit, e.g. a top word of 0x10 gives 5 bits.
            for (bit = 32; h != 0 && (h & 0x80000000) == 0; h <<= 1, --bit)
            {
            }
            return (uint)bit + (m_word32Count - 1 << 5);
        }
        /// <summary> Great common divisor</summary>
        /// <param name="val">
        /// value to gcd
        /// </param>
        /// <returns> gcd
        /// </returns>
        public BigInteger gcd(BigInteger val)
        {
            BigInteger X = new BigInteger(this).abs();
            BigInteger Y = new BigInteger(val).abs();

            BigInteger G;
            while(true)
            {
                if (Y.IsZero())
                {
                    G = X;
                    break;
                }

                // Euclid's algorithm: the larger value is reduced by the smaller until one is
                // zero; the other is the GCD.
                X.mod(Y);

                if (X.IsZero())
                {
                    G = Y;
                    break;
                }

                Y.mod(X);
            }
            return G;
        } //gcd
        /// <summary> Return inverse to bigInteger</summary>
        /// <param name="m">
        /// mod
        /// </param>
        /// <returns> inverse to bigInteger
        /// </returns>
        public BigInteger modInverse(BigInteger m)
        {
            BigInteger u1 = new BigInteger(ONE);
            BigInteger u2 = new BigInteger(ZERO);

            BigInteger u3 = new BigInteger(m), v1 = new BigInteger(this);


            // Extended Euclid: u3 and v1 follow the remainders and u2 the coefficient of this
            // modulo m.
            while (v1.compareTo(ZERO) != 0)
            {
                BigInteger Q = new BigInteger(u3).divide(v1);
                BigInteger t3 = new BigInteger(u3).mod(v1);
                u3.Copy(v1);
                v1.Copy(t3);
                t3.Copy(u1);
                u1.Copy(u2.subtract(u1.multiply(Q)));
                u2.Copy(t3);
            }
            // The coefficient can come out negative; adding m brings it into range.
            if (u2.signum() == - 1)
            {
                u2.add(m); // Make sure u2 is not -ve
            }
            // Checks that u2 * this = 1 (mod m); it throws when no inverse exists, which is when
            // gcd(this, m) is not 1.
            if (new BigInteger(u2).multiply(this).mod(m).compareTo(ONE) != 0)
                throw new System.ArithmeticException("Prime module is not odd!");
            Copy(u2);
            return this;
        } //modInverse

        /// <summary> Comparision of two BigIntegers</summary>
        /// <param name="o">
        /// comparand
        /// </param>
        /// <returns> -1 if r less o , 0 if r == o and 1 if
        /// r greater o
        /// </returns>
        public int compareTo(System.Object o)
        {
            // Anything that is not a BigInteger compares as smaller.
            return o is BigInteger?CompareSigned(this, (BigInteger) o):1;
        }

        /// <summary>
        /// Comparison of two unsigned integers
        /// </summary>
        public static int Compare(BigInteger a, BigInteger b)
        {
            if (a.m_word32Count > b.m_word32Count)
                return 1;
            if (a.m_word32Count < b.m_word32Count)
                return - 1;
            if (a.m_word32Count == 0)
                return 0;
            for (int i = (int)a.m_word32Count - 1;i >=0; i--)
            {
                if (a.m_data[i] > b.m_data[i])
                    return 1;
                if (a.m_data[i] < b.m_data[i])
                    return - 1;
            }
            return 0;
        }

        /// <summary> Comparison of two signed integers</summary>
        /// <param name="a">
        /// comparator
        /// </param>
        /// <param name="b">
        /// comparand
        /// </param>
        /// <returns> -1 if r less o , 0 if r == o and 1 if
        /// r greater o
        /// </returns>
        private static int CompareSigned(BigInteger a, BigInteger b)
        {
            if (a.m_negative)
            {
                if (b.m_negative)
                    return - Compare(a, b);

                return - 1;
            }

            if (b.m_negative)
                return 1;

            return Compare(a, b);
        }

        /// <summary> Calculate a^exponent mod m
        /// </summary>
        /// <param name="X">
        /// the number to raise to the power
        /// </param>
        /// <param name="E">
        /// the exponent
        /// </param>
        /// <param name="M">
        /// the mod
        /// </param>
        /// <returns> a^exponent mod m
        /// </returns>
        public static BigInteger PowerEx(BigInteger X, BigInteger E, MontgomeryRepresentation M)
        {
            //we use here a MontgomeryRepresentation to avoid "ad-hoc" reductions

            BigInteger x = new BigInteger(X).abs();
            BigInteger e = new BigInteger(E).abs();
            // R - m is R mod m (since m <= R < 2m), which is the Montgomery form of one and starts
            // the product.
            BigInteger rs = new BigInteger(M.R).subtract(M.m);

            // Puts the base into Montgomery form: x*R mod m.
            BigInteger xs = new BigInteger(x).multiply(M.R).mod(M.m);

            uint Count = e.bitCount();
            if (Count != 0)
            {
                // Each Multiply also divides by R, so rs and xs stay in Montgomery form; the
                // squaring after the last bit is skipped.
                for (uint i = (uint)0;;)
                {
                    if (e.testBit( i))
                        M.Multiply(rs, xs);
                    ++i;

                    if (i == Count)
                        break;

                    M.Multiply(xs, xs);
                }
            }

            // Multiplying by R1 undoes the R factor and gives the plain result.
            return rs.multiply(M.R1).mod(M.m);
        }

        public string toString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = (int)m_word32Count - 1;i >=0; i--)
                sb.Append(m_data[i].ToString(i == (int)m_word32Count - 1 ? "X" : "X8"));
            return sb.ToString();
        }

        public static BigInteger ZERO = new BigInteger(0);
        public static BigInteger ONE = new BigInteger(1);

         public class MontgomeryRepresentation
        {
            public BigInteger R;
            public BigInteger R1;
            public BigInteger m; //module
            private uint N;
            public BigInteger n1;

            /// <summary> Montgomery representation of x</summary>
            /// <param name="M">
            /// module
            /// </param>
            public MontgomeryRepresentation(BigInteger M)
            {
                m = new BigInteger(M).abs();

                N = 0;
                R = new BigInteger(BigInteger.ONE);
                // R is the smallest power of two not below m, so m <= R < 2m; N is its bit
                // exponent.
                while (R.compareTo(m) < 0)
                {
                    R.add(R);
                    N++;
                }

                // (R - m) mod m equals R mod m, so R1 is the inverse of R mod m; this needs gcd(R,
                // m) = 1, which means an odd m.
                R1 = new BigInteger(R).subtract(m).modInverse(m);
                // n1 = -m^(-1) mod R, so u + (u*n1 mod R)*m is divisible by R.
                n1 = new BigInteger(R).subtract(new BigInteger(m).modInverse(R));
            }

            public void Multiply(BigInteger x, BigInteger y)
            {
                BigInteger u = new BigInteger(x).multiply(y);
                BigInteger v = new BigInteger(u).multiply(n1);
                // Montgomery reduction: cut(N) takes the value mod R, and the shift right by N
                // divides exactly by R, giving x*y/R mod m.
                x.Copy(u.add(v.cut(N).multiply(m)).shiftRight(N));

                // The reduced value is below 2m, so one subtraction brings it below m.
                if (x.compareTo(m) >= 0)
                    x.subtract(m);
            }
        }
    }
}
