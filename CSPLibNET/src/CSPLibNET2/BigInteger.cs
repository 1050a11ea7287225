using System;
using System.Text;
namespace CSPLibNET2 {
  /// <summary>
  /// provides signed arbitrary-precision integer arithmetic
  /// </summary>
  public class BigInteger {
    /// <summary>provides 0 value</summary>
    public static BigInteger ZERO = new BigInteger(0);
    /// <summary>provides 1 value</summary>
    public static BigInteger ONE = new BigInteger(1);

    /// <summary>
    /// Sign and magnitude are kept separately; the magnitude is little-endian 32-bit words.
    /// </summary>
    protected bool m_negative = false;
    protected uint[] m_data = new uint[1];
    /// <summary>
    /// Number of significant words; zero is a count of 0, and words at or above this index are not
    /// part of the value.
    /// </summary>
    protected uint m_word32Count = 0;

    /// <summary>constructs a BigInteger from string using 10 as the radix.
    /// The format is [optional '-'][1..9][0..9]... for decimal strings and
    /// [optional '-'][0x or #]0..9|A..F|a..f]... for hex strings</summary>
    public BigInteger(string val) {
      try {
	// Any parse failure from the loader is rethrown as NumberFormatException.
	m_data = Utils.toUIntArray(Utils.load(val));
      } catch (CryptoLibException x) {
	throw new NumberFormatException(x.Message);
      }
      setwords((uint)m_data.Length);
    }
    /// <summary>
    /// constructs a zero BigInt
    /// </summary>
    public BigInteger() { Copy(ZERO); }
    /** 
    * Copy constructor
    */
    public BigInteger( BigInteger v ) { Copy(v); }

    /** 
    * Copy constructor that also changes sign aswell.
    */
    public BigInteger( BigInteger v, bool neg ) { Copy(v); m_negative = neg; }

    /// <summary>
    /// constructs a small BigInteger from an integer
    /// </summary>
    public BigInteger( int n ) { 
      // Zero keeps the default one-word array and a count of 0.
      if (n == 0) return;
      m_negative = n < 0;
      // For int.MinValue, -n overflows back to int.MinValue, and the uint cast then gives
      // 0x80000000, which is still the right magnitude.
      uint nat = (m_negative)? (uint)(-n):(uint)(n);
      m_data = new uint[]{nat}; m_word32Count = 1;
    }
    
    /// <summary>constructs a pseudo-random BigInteger of exactly numBits bits
    /// (the most significant bit is always set)
    /// </summary>
    public BigInteger( uint numBits, System.Random rnd ) {
      // Zero bits is refused because numBits-1 would wrap to uint.MaxValue.
      if ( numBits == 0 ) throw new IllegalArgumentException( "Nuber of bits" );
      m_negative = false;
      ReserveInBits( numBits );
      // Make sure the number of bits is correct
      setBit( numBits - 1 );
      // Each bit below the top one is set with probability one half.
      for( uint i=0; i<numBits-1; i++ ) if( 1==rnd.Next(2) ) setBit( i ); 
    }
    public BigInteger(byte[] value) { 
      m_negative = false;
      // Bytes are packed little-endian four to a word, so a 5-byte array needs 2 words.
      m_data = new uint[(value.Length+3)/4];
      Utils.bytearraycopy(value, 0, m_data, 0, value.Length);
      setwords((uint)m_data.Length);
    }
    /// <summary>Copy
    /// </summary>
    public void Copy(BigInteger v) { 
      // Deep copy, so later changes to either value do not affect the other.
      m_data = Utils.clone( v.m_data );
      m_word32Count = v.m_word32Count;
      m_negative = v.m_negative;
    }


    /// <summary>
    /// Get the array of bytes containing this BigInteger. 
    /// This method returns an empty array if this BigInteger is zero.
    /// </summary>
    public byte[] getBytes() {
      // Trailing zero bytes in the little-endian output are trimmed; zero gives an empty array.
      byte[] tmp = Utils.toByteArray(m_data);
      int index = (int)m_word32Count*4 - 1;
      while (index >= 0 && tmp[index] == 0) {
	index--;
      }
      return(Utils.subarray( tmp, 0, index+1));
    }
    // Reserve a specified amount of space for storing numbers.
    private void copy(uint n) {
      // Resizes the array to exactly n words, keeps the low words and zero-fills any new ones.
      uint[] tmp=new uint[n];
      // Compare the specified size with the current size.
      if (m_word32Count > n) {
	// Contracting.
	m_word32Count=n;
	System.Array.Copy(m_data,0,tmp,0,(int)n);
      } else {
	// Expanding. Reset unused part
	if (m_word32Count!=0)
	  System.Array.Copy(m_data,0,tmp,0,(int)m_word32Count);
	Utils.arrayset(tmp,(int)m_word32Count,(int)(n-m_word32Count),0);
	m_word32Count=n;
      }
      m_data=tmp;
    }
    // Set the number of 32-bit words the BigInteger occupies
    private void setwords(uint wnum) {
      // Words above wnum are cleared, then top zero words are dropped from the count.
      if (wnum>m_data.Length) wnum=(uint)m_data.Length;
      // Zero unused bits
      for(uint i=(uint)m_data.Length;i>wnum;i--)
	m_data[i-1]=0;
      // Set the real number of words used
      m_word32Count=wnum;
      // Take care of case where the MSB's are zero
      while( m_word32Count>0 &&
	     m_data[m_word32Count-1]==0)
	m_word32Count--;
   }

    /// <summary>
    /// Reserve a specified amount of space for storing BigInteger.
    /// </summary>
    void Reserve() { copy(m_word32Count); }
    /// <summary>
    /// Grows the array only, never shrinks it.
    /// </summary>
    void Reserve(uint w) { if( w>m_data.Length ) copy( w ); }

    // MASK5, helper for operations on bit level
    private static uint MASK5(uint x) { return x & 0x1F; }

    /// <summary>cuts the BigInteger starting from the given bit
    /// </summary>
    public BigInteger cut( uint bitnum ) {
      // Keeps only the low 'bitnum' bits: bitnum=33 keeps a 2-word value whose second word is
      // masked to bit 0.
      bitnum--;
      uint n = (bitnum >> 5) + 1;
      if (m_word32Count < n)
	return this;
      Reserve();
      m_word32Count = n;
      if ( n == 0 )
	return this;
      n--;
      // With bitnum now the index of the highest kept bit, this mask covers bits 0 through
      // MASK5(bitnum) of the top word.
      uint mask = ~(0xFFFFFFFE << (int)MASK5(bitnum)) ;
      m_data[n] &= mask; 
      // Cut leading zeros
      setwords(n+1);
      return this;
    }

    /// <summary>replaces the BigInteger value with it's successor
    /// </summary>
    public BigInteger inc() {
      // A temporary one is passed because Add writes its result into this.
      Add(this, new BigInteger(1), this); 
      return(this);
    }

    /// <summary>replaces value with it's precessor
    /// </summary>
    public BigInteger dec() {
      Add(this, new BigInteger(-1), this);
      return(this);
    }
    // Will actually reserve not more than necessary /inclusively/ for the
    // the most significant bit.
    private void ReserveInBits(uint bitnum) {
      // Words needed to hold bit index bitnum-1: 32 bits need 1 word, 33 need 2.
      Reserve((((bitnum - 1) >> 5) + 1));
    }

    /// <summary>
    /// returns -1,0,1 depending of the BigInteger value compared with zero
    /// </summary>
    public int signum() {
      // A negative zero would report -1; the arithmetic clears the sign whenever a result is zero.
      return( m_negative? -1 : IsZero()? 0 : 1 );
    }

    /// <summary>
    /// for odd values bit 0 is set
    /// </summary>
    public bool isOdd() {
      return( testBit( 0 ) );
    }

    /// <summary>
    /// Empty if the BigInteger value is zero
    /// </summary>
    public bool IsZero() { return( 0==m_word32Count ); }
    /// <summary>
    /// Set the BigInteger value to zero
    /// </summary>
    public void setZero() { 
      m_word32Count = 0;
      m_negative = false;
      Utils.arrayset( m_data, 0, m_data.Length, 0 );
    }

    /// <summary>
    /// Does the BigInteger value have its nth bit set.
    /// </summary>
    public bool testBit( uint n ) {
      // Bits above the stored words read as 0, so any index is accepted.
      return( 0!=(GetWord32( n>>5 )>> (int)MASK5(n) & 1) );
    }

    /// <summary>
    /// Set the value of bit n without changing the sign of the BigInteger.
    /// </summary>
    public void setBit( uint n ) {
      SetWord32( n>>5, GetWord32( n>>5 ) | (1u << (int)MASK5(n)) );
    }

    // GetWord32, helper operation like GetBitValue. Returns 0 if the 
    // index i is not within the range of the current size of words.
    uint GetWord32(uint i) {
      // Indexes beyond the used count return 0 rather than throwing.
      return( (uint)((i < m_word32Count)? (int)m_data[i]:0));
    }
   
    // SetWord32, helper operation like SetBitValue. Handles resizing
    // of the array that holds the value bits if required. Also
    // decrements the size in case of changing size when set the most
    // significant 32-bit digit to zero.
    void SetWord32(uint i, uint w) {
      uint N=m_word32Count;
      // Grows the array as needed so bits can be set above the current length.
      if (i >= m_word32Count) Reserve(i+1);
      m_data[i]=w;
      if (w != 0) {
	// Setting a nonzero word above the old top makes that word the new top.
	if (i >= N) m_word32Count = i+1;
      } else {
	// Clearing the top word shrinks the count past every zero word below it.
	N--;
	if (i == N) {
	  while (N!=0 && m_data[N-1]==0)
	    N--;
	  m_word32Count = N;
	}
      }
    }
   
    /// <summary>Clear operation - Set all existing bits to zero.
    /// </summary>
    void Clear(uint n) { // ReserveAtLeast
      // Check size
      if (n > m_data.Length) {
	// Reached only when n exceeds the array length.
	if (n == 0) n = 1;
	m_data = new uint[n];
      } else if (n < m_word32Count) n= m_word32Count;
      // Zero out
      Utils.arrayset(m_data,0,(int)n,0);
      // Reset sizes
      m_word32Count = 0;
      m_negative = false;
    }

    // Modular exponentiation by square and multiply.
    public static BigInteger Power( BigInteger a, BigInteger n, BigInteger m) {
      // Any base to a zero exponent gives one, even when the base is zero.
      if ( !n.IsZero() ) {
	BigInteger A = new BigInteger();
	BigInteger t;
	BigInteger p = new BigInteger();
	t = new BigInteger();
	BigInteger tmp=new BigInteger();

	// A product of two values of this word count needs at most twice as many words.
	uint newLength = a.m_word32Count*2;
	// Bit 0 of the exponent decides the result sign below: an odd exponent gives a result with the
	// modulus's sign.
	bool signexp=n.testBit(0);
	A.Clear(newLength);
	p.Clear(newLength);
	A.Copy(a);
	// Reduces the base first so every square below stays below m squared.
	A.Modulo(m,p);
	if (A.IsZero()) return A;
      
	t.Clear(newLength);
	tmp.Clear(newLength);
	// Replaces the cleared t, so the Clear above it has no lasting effect.
	t=new BigInteger( ONE );

	// Scans the exponent from its lowest bit: multiply into t when the bit is set, then square A.
	uint tsize=n.bitCount();
	
	for( uint i=0; i<tsize; i++) {	
	  if ( n.testBit( i ) ) { //mod mult
	    t.MultiplyUnsigned( A, tmp );
	    t.ModuloUnsigned( m, tmp );
	  }
	  // mod square
	  A.MultiplyUnsigned( A, p );
	  A.ModuloUnsigned( m, p );
	}
      
	if (t.IsZero()) t.m_negative=false;
	else if (!signexp) {
	  t.m_negative=false;
	  t.Modulo(m,tmp);
	} else t.m_negative=m.m_negative;

	return t;
      } else return new BigInteger( ONE );
    }

    /// <summary>
    /// Modulo (signed)
    /// </summary>
    private void Modulo(BigInteger a, BigInteger div) { DivideEx(this,a,div); }
    /// <summary>
    /// Remainder into this, quotient into div; signs are ignored.
    /// </summary>
    private void ModuloUnsigned(BigInteger a, BigInteger div) { DivideUnsignedEx(this,a,div); }

    /// <summary>
    /// Multiplication (unsigned)
    /// </summary>
    private void MultiplyUnsigned( BigInteger a, BigInteger oldthis ) {
      MultiplyUnsignedEx(this,a,oldthis);
      // The product is built in oldthis and then exchanged with this, so a may be this itself.
      swap(this,oldthis);
    }

    /// <summary>
    /// Division (signed)
    /// </summary>
    public static void DivideEx(BigInteger r, BigInteger y, BigInteger x) {
      // The dividend's sign is saved because DivideUnsignedEx does not read or change it.
      bool signum=r.m_negative;
      DivideUnsignedEx(r,y,x);
      if (signum==y.m_negative) {
	// When signs match, the remainder takes the divisor's sign and the quotient stays
	// non-negative.
	r.m_negative=!r.IsZero() && y.m_negative;
	x.m_negative=false;
      } else {
	// When signs differ and the remainder is nonzero, the quotient becomes -(q+1) and the
	// remainder is moved to the divisor's side.
	r.m_negative=false;
	if (r.IsZero()) x.m_negative=(!x.IsZero());
	else {
	  Add( new BigInteger(x).abs().negate(),
	       new BigInteger(1).negate(),x);
	  if (y.m_negative) r.add(y);
	  else Add(y, new BigInteger(r).negate(),r);
	}
      }
    }

    /// <summary>
    /// Addition (signed)
    /// </summary>
    public static void Add(BigInteger a, BigInteger b, BigInteger x) {
      // Equal signs add the magnitudes and keep the sign; otherwise the larger magnitude's sign
      // wins.
      if ( a.m_negative == b.m_negative) {
	AddUnsigned( b, a, x );
	x.m_negative = a.m_negative;
      } else {
	x.m_negative=SubstractUnsigned( a, b , x) ? b.m_negative:a.m_negative;
	// Prevents a negative zero when equal magnitudes cancel out.
	if (x.IsZero()) x.m_negative = false;
      }
    }

    /// <summary>
    /// Addition of two BigInteger values. The result is placed in the third 
    /// argument which can be one of the arguments.
    /// </summary>
    public static void AddUnsigned( BigInteger a, BigInteger b, BigInteger x ) {
      // swap a and b if necessary so that a is larger than b
      BigInteger A, B;
      // A is the operand with more words, so the buffer add can walk B inside A.
      if (!(a.m_word32Count < b.m_word32Count)) {
	A=a; B=b;
      } else {
	A=b; B=a;
      }
      if (B.m_word32Count == 0) {
	x.Copy( A );
	return;
      }
      // x may be a or b; the word count is read from A before x is changed.
      x.Reserve( A.m_word32Count );
      x.m_word32Count = A.m_word32Count;
      // A carry out of the top word adds a new word holding 1.
      if (BufferUtils.add( A.m_data, B.m_data, x.m_data,
			   A.m_word32Count, B.m_word32Count ) != 0)
	x.SetWord32( A.m_word32Count, 1);
    }

    /// <summary>
    /// Substraction (signed difference) of two BigInteger values. Returns
    /// true if the substraction underflows (a < b).
    /// The result is placed in the third 
    /// argument which can be one of the arguments.
    /// </summary>
    public static bool SubstractUnsigned( BigInteger a, BigInteger b, BigInteger x ) {
      // Always subtracts the smaller magnitude from the larger; the return value tells whether
      // they were swapped.
      int cmp = Compare( a, b );
      // handle identical cases
      if ( cmp == 0) { x.Copy( ZERO ); return false; }
      BigInteger A, B;
      if (cmp == -1) { // swap a and b so that a is larger than b
	A=b; B=a;
      } else {
	A=a; B=b;
      }
      // handle subtraction of zero
      if (B.m_word32Count == 0) { x.Copy( A ); return cmp < 0; }
      // Subtracts in place when x is one of the inputs.
      x.Reserve( A.m_word32Count );
      BufferUtils.sub( A.m_data, B.m_data, x.m_data,
		       A.m_word32Count, B.m_word32Count );
      // Cut leading zeros
      uint i = A.m_word32Count;
      while( x.m_data[--i] == 0);
      // The result is nonzero here, since equal values returned earlier, so this scan stops inside
      // the array.
      x.m_word32Count = i + 1;
      return cmp < 0;
    }

    /// <summary>
    /// Division with Restoring algorithm. 
    /// </summary>
    public static void DivideUnsignedEx( BigInteger r, BigInteger y,BigInteger x) {
      // Restoring division: r becomes the remainder and x the quotient.
      if ( y.IsZero() ) throw new System.ArithmeticException("Division by zero!");
      if ( Compare( r,y ) >= 0 ) {
	// Setup data for the division algorithm
	uint remshift = r.bitCount() - y.bitCount();
	// Starts the divisor aligned with the dividend's top bit, then shifts it down until it fits.
	BigInteger rem = new BigInteger( y ).shiftLeft( remshift );
	// The quotient has at most remshift+1 bits.
	x.Clear( (remshift>>5) + 1 );
	r.Reserve();
	// Apply the restoring division algorithm
	do {
	  while ( Compare( rem, r ) > 0 ){
	    rem.shiftRight( 1 );
	    remshift--;
	  }
	  // Each subtraction sets the quotient bit for the current shift.
	  SubstractUnsigned( r, rem, r ); x.setBit( remshift );
	} while ( Compare( r,y )>= 0);
      } else x.setZero();
    }
 
    /// <summary>Multiplication (signed).
    /// </summary>
    public static void MultiplyEx( BigInteger a, BigInteger b, BigInteger x ) {
      // Multiplies the magnitudes, then sets the sign to negative only when exactly one input was
      // negative.
      MultiplyUnsignedEx( a, b, x );
      x.m_negative = a.m_negative ^ b.m_negative;
      if (x.IsZero()) x.m_negative = false;
    }

    /// <summary>Multiplication (unsigned).
    /// </summary>
    public static void MultiplyUnsignedEx( BigInteger a, BigInteger b, BigInteger x ) {
      // Check if either a or b is zero.
      if (a.IsZero() || b.IsZero()) x.setZero();
      else {
	// Create a new array for storing the result
	uint newLength = a.m_word32Count + b.m_word32Count; 
	// x must not be a or b, since Clear zeroes x before the inputs are read.
	x.Clear( newLength );	
	// Perform the multiplication word by word
	BufferUtils.mul(a.m_data, b.m_data, x.m_data, a.m_word32Count, b.m_word32Count);
	// The product of n and m words has n+m words or one fewer.
	x.m_word32Count = newLength;
	// Find the real size of the result
	if (x.m_data[newLength-1] == 0) x.m_word32Count--;
      }	
    }
   
    // Swap() exchanges the data between two BigIntegers
    public static void swap(BigInteger a, BigInteger b) { 
      // Swaps by deep copying through a third value, so both objects keep their own arrays.
      BigInteger c = new BigInteger( a );
      a.Copy( b );
      b.Copy( c );
    }

    /// <summary>
    /// Power of 2 operator. Allocates and initilizes a new BigInteger to 2^N.
    /// </summary>
    public static BigInteger PowerOf2( uint N ) {
      // Sets one bit: N=33 stores 2 in word 1.
      BigInteger x = new BigInteger();
      x.SetWord32( N >> 5, 1u << (int)MASK5(N) );
      x.m_negative = false;
      return x;
    }

    // Standalone (no side effects) operations for the five basic operations.
    // All these operations create and return as a result new BigInteger s thus their
    // arguments are not altered or affected and no symmetric use is possible.
    // Modulo N
    public static BigInteger mod( BigInteger a, BigInteger b) {
      // Returns the remainder with the divisor's sign and leaves both arguments unchanged.
      BigInteger x = new BigInteger();
      BigInteger R = new BigInteger( a );
      DivideEx( R, b, x );
      return R;
    }

    // Multiplication (signed)
    public static BigInteger mul( BigInteger a, BigInteger b) {
      // Returns a new product and leaves a and b unchanged.
      BigInteger x = new BigInteger();
      MultiplyEx( a, b, x );
      return x;
    }

    // Modulo N - replaces the value with the remainder of the division by N
    public BigInteger mod(BigInteger m) {
      // The quotient is computed and then dropped.
      BigInteger x= new BigInteger();
      DivideEx(this,m,x);
      return(this);
    }

    /// <summary>
    /// Mutliplication (signed).  Changes this BigInteger to the result
    /// of mulliplying by BigInteger 'val'.
    /// </summary>
    public BigInteger multiply(BigInteger val) { 
      // The product goes into a separate value because MultiplyEx must not write into one of its
      // own inputs.
      BigInteger x = new BigInteger( val );
      MultiplyEx(this,val,x);
      Copy(x); 
      return this;
    }

    /// <summary>
    /// Subtraction (signed).  Changes this BigInteger to the result
    /// of subtracting BigInteger 'val'.
    /// </summary>
    public BigInteger subtract(BigInteger val) { 
      // A copy of val is negated, so val itself is not changed.
      Add(this, new BigInteger(val).negate(), this);
      return this;
    }
    /// <summary>
    /// Sets value to -1 * current value
    /// </summary>
    public BigInteger negate() {
      // Flipping the sign of zero gives a negative zero, which signum reports as -1.
      m_negative = !m_negative;
      return(this);
    }
    /// <summary>
    /// both becomes positive abs value
    /// </summary>
    public BigInteger abs() {
      m_negative = false;
      return(this);
    }
    /// <summary>changes the BigInteger value to the sum of it and BigInteger a.
    /// </summary>
    public BigInteger add(BigInteger a) {
      Add( this , a , this );
      return(this);
    }
    /// <summary>changes the BigInteger value to the division of it by BigInteger val.
    /// </summary>
    public BigInteger divide(BigInteger val) {
      // The quotient replaces this, and the remainder is dropped.
      BigInteger x = new BigInteger();
      DivideEx(this,val,x);
      Copy(x);
      return(this);
    }
    /// <summary> Calculates this BigInteger to the power of n.
    /// </summary>
    public BigInteger pow(uint n) {
      // Zero stays zero, even for n=0.
      if( IsZero() ) return( this ); // It is zero... no matter what pow is
      if( 0==n ) {
	Copy( ONE );
	return( this );
      }
      if( 1==n ) return(this);  // power of 1, return this
      BigInteger A = new BigInteger(this);
      // The word count of the result is at most n times this one.
      uint newLength = this.m_word32Count*n;
      // Only the magnitude is multiplied; the sign is set at the end.
      bool signnum=m_negative && (n&1)!=0;// the sign is negative only for odd powers
      BigInteger t = new BigInteger();
      t.Clear( newLength );
      BigInteger t1 = new BigInteger();
      t1.Clear( newLength );
      t1.Copy( ONE );
      BigInteger tmp = new BigInteger();
      tmp.Clear(newLength );
      // Fast square and multiply exponentiation algorithm
      while( true ) {
	// Square and multiply, from the low exponent bit: multiply in A when the bit is set, then
	// square A.
	if ((n&1)!=0) t1.MultiplyUnsigned( A , tmp );
	n>>=1;
	if ( 0==n ) break; // All done
	A.MultiplyUnsigned( A , t ); // Square it
      }
      t1.m_negative=signnum;
      Copy(t1);
      return( this );
    }
    /// <summary>changes the BigInteger value to itself << n.
    /// </summary>
    public BigInteger shiftLeft( uint n ) {
      // A shift of zero is a no-op.
      if( 0==n ) return this;
      // Whole words to move are ls; rs is the bit shift within a word and lss is its complement.
      uint ls=n>>5;
      int rs=(int)MASK5(n);
      int lss=32-rs;
      // Shift it
      uint n_32=m_word32Count;
      if (n_32 == 0) Copy(ZERO);
      else {
	// One extra word holds the bits shifted out of the top word.
	Reserve(n_32+ls+1);
	if (rs != 0) {
	  m_data[n_32+ls]=m_data[n_32-1] >> lss;
	  for (int i=(int)n_32-1;i>0;i--)
	    m_data[i+ls]=m_data[i] << rs | m_data[i-1] >> lss;
	  // Lowest moved word; the words below it become zero.
	  m_data[ls]=m_data[0] << rs;
	} else {
	  m_data[n_32+ls]=0;
	  for( int i=(int)n_32-1;i>=0;--i) 
	    m_data[i+ls]=m_data[i];
	}
	// fill with zero upwords
	for (uint i=0;i<ls;i++) m_data[i]=0;
	m_word32Count=n_32+ls;  
	// The count grows by one only if the extra top word received bits.
	if (m_data[m_word32Count]!=0) m_word32Count++;
      }
      return( this );
    }
    
    /// <summary> Modular exponentiation.
    /// </summary>
    public BigInteger modPow1(BigInteger exponent, BigInteger m) {
      // Modular power by plain repeated division.
      Copy( Power(this, exponent, m ) ); return( this );
    }
    public BigInteger modPow(BigInteger exponent, BigInteger m) {
      // Modular power using the Montgomery representation of m.
      Copy( PowerEx(this,exponent,new MontgomeryRepresentation( m ) ) );
      return( this );
    }

    public BigInteger shiftRight( uint n )
    {
      // Whole words to drop are ls, and rs is the bit shift within a word.
      uint ls=n>>5;
      int rs=(int)MASK5(n);
      int lss=32-rs;
      uint n_32=m_word32Count;
      // Shift it
      if( 0==n_32 ) Copy( ZERO ); // just return 0 shifting 0
      else {
	Reserve(n_32);
	if (rs != 0) {
	  // Each new word takes its high bits from the next-higher old word.
	  for (uint i=0;i<n_32-ls-1;i++)
	    m_data[i] = m_data[i+ls] >> rs | m_data[i+ls+1] << lss;
	  m_data[n_32-ls-1]=m_data[n_32-1] >> rs;
	} else
	  for (uint i=0;i<n_32-ls;i++)
	    m_data[i] = m_data[i+ls];
	// Trims the top word if it shifted down to zero, then clears the rest of the array.
	m_word32Count=n_32-ls-1;
	if (m_data[m_word32Count]!=0) m_word32Count++;
	for (int i=m_data.Length-1;i>=(int)m_word32Count;--i) 
	  m_data[i]=0;
      }
      return( this );
    }

    /// <summary>
    /// Returns the actual bitcount of the BigInteger. 
    /// </summary>
    public uint bitCount() {
      // Number of significant bits: one word holding 0x10 gives 5.
      if ( m_word32Count == 0) return 0;
      int count;
      uint mask = m_data[m_word32Count-1];
      // Moves the top word left until its high bit is set, counting down from 32.
      for ( count=32; mask!=0 && (mask&0x80000000)==0; --count )
	mask <<= 1;
      return (uint)count + (((m_word32Count-1) << 5));
    }

    /// <summary>
    /// does the Euclidean GCD and returns a new BigInteger instance which
    /// represents the greatest common divisor of this BigInteger and val.
    /// </summary>
    public BigInteger gcd( BigInteger val ) {
      // Works on absolute values, so gcd(-4, 6) is 2, and the inputs are not changed.
      BigInteger A = new BigInteger(this).abs();
      BigInteger B = new BigInteger(val).abs();
      BigInteger X;
      while(true) {
	// Both remainders are reduced in turn until one of them is zero.
	if (B.IsZero()) { X=A; break; }
	A.mod(B); if (A.IsZero()) { X=B; break; }
	B.mod(A);
      }
      return X;
    }

    /// <summary>
    /// Extended Euclidean algorithm: replaces the value with its inverse modulo m.
    /// Throws an ArithmeticException if no inverse exists.
    /// </summary>
    public BigInteger modInverse( BigInteger m) {
      // a and n hold the Bezout coefficients for this; tmp1 and tmp2 hold the successive
      // remainders.
      BigInteger a = new BigInteger(ONE);
      BigInteger n = new BigInteger(ZERO);
      
      BigInteger tmp1 = new BigInteger(m);
      BigInteger tmp2 = new BigInteger(this);

      // Runs until the remainder is zero; n then holds the coefficient of the last nonzero
      // remainder.
      while(tmp2.compareTo( ZERO ) != 0) {
	BigInteger tmp3 = new BigInteger(tmp1 ).divide(tmp2);           // q = old_r / r
	BigInteger tmp4 = new BigInteger(tmp1).mod(tmp2);           // aux = old_r % r
	
	// Shifts the remainder pair down one step.
	tmp1.Copy(tmp2);
	tmp2.Copy(tmp4);
	tmp4.Copy(a);              
	// Note that multiply and subtract change a and n in place, and Copy then overwrites a.
	a.Copy(n.subtract(a.multiply(tmp3)));        // aux = (n - a*q)
	n.Copy(tmp4);                      //n = old_a
      }

      // Moves a negative coefficient into the range 0..m-1.
      if (n.signum() == -1) n.add(m);                              // aux < 0
      // Checks that the result times this is 1 mod m; otherwise no inverse exists.
      if (new BigInteger(n).multiply(this).mod(m).compareTo(ONE)!=0)
	throw new ArithmeticException("Prime module is not odd!");
      Copy(n); return this;
    }

    /// <summary>
    /// Anything that is not a BigInteger compares as smaller than this value.
    /// </summary>
    public int compareTo(Object o) {
      if (o is BigInteger) return CompareSigned(this,(BigInteger)o);
      return 1;
    }

    // Compare() performs comparison of two numbers. The sign is ignored.
    public static int Compare( BigInteger a, BigInteger b) {
      // Compares magnitudes, so the counts must have no top zero words for the word-count checks
      // to be right.
      if (a.m_word32Count > b.m_word32Count ) return 1;
      if (a.m_word32Count < b.m_word32Count) return -1;
      if (a.m_word32Count == 0) return  0;
      for (int i=(int)a.m_word32Count-1;i>=0;--i){
	if (a.m_data[i] > b.m_data[i]) return 1;
	if (a.m_data[i] < b.m_data[i]) return -1;
      }
      return 0;
    }
    private static int CompareSigned( BigInteger a, BigInteger b) {
      // A negative value is below any non-negative one; between two negatives, the larger
      // magnitude is smaller.
      return a.m_negative? (b.m_negative? -Compare(a,b) : -1) : (b.m_negative? 1: Compare(a,b));
    }

    // Montgomery exponentiation
    public static BigInteger PowerEx( BigInteger X, BigInteger E, MontgomeryRepresentation M) {
      // Works on absolute values of the base and exponent.
      BigInteger x=new BigInteger(X).abs();
      BigInteger e=new BigInteger(E).abs();
      // R - m is R mod m, the Montgomery form of one, so the running product starts at one.
      BigInteger X_=new BigInteger(M.R ).subtract(M.m);
      // Puts x into Montgomery form, x*R mod m.
      BigInteger xm=new BigInteger(x).multiply(M.R).mod(M.m);
      uint size=e.bitCount();
      // Square and multiply, from the low exponent bit, using Montgomery products.
      for (uint i=0;i!=size;i++) {
	if ( e.testBit( i ) ) M.Multiply( X_,xm);
	M.Multiply( xm, xm );
      }
      // Multiplies by R1 and reduces to take the result out of Montgomery form.
      return X_.multiply(M.R1).mod(M.m);	
    }
    
    public string toString() {
      StringBuilder s = new StringBuilder();
      // Words below the top one are padded to 8 digits.
      for (int i=(int)m_word32Count-1;i>=0;--i) s.Append(m_data[i].ToString(i==(int)m_word32Count-1 ? "X" : "X8"));
      return(s.ToString()); 
    }

    // Montegomery Multiplication Representation
    public class MontgomeryRepresentation {
      /// <summary>
      /// R is the smallest power of two not below m, and N is its exponent.
      /// </summary>
      public BigInteger R;
      /// <summary>
      /// R1 is the inverse of R mod m.
      /// </summary>
      public BigInteger R1;
      /// <summary>
      /// m is always the absolute value of the modulus.
      /// </summary>
      public BigInteger m;
      /// <summary>
      /// n1 is R minus the inverse of m mod R, so m*n1 is -1 mod R.
      /// </summary>
      public BigInteger n1;
      uint N; // the R is reperesented as a power
      // Calculates the values for the Montgomery multiplication representation
      public MontgomeryRepresentation(BigInteger M) {
	m=new BigInteger(M).abs();
	// Calculate the smallest power of two not less than m (N)
	N=0;
	// Doubles R until it reaches m: m=13 gives R=16 and N=4.
	for (R=new BigInteger(BigInteger.ONE);R.compareTo(m)<0;R.add(R),N++);
	R1=new BigInteger(R).subtract(m).modInverse(m);
	// The inverse of m mod R exists only when m is odd, since R is a power of two.
	n1=new BigInteger(R).subtract(new BigInteger(m).modInverse(R));
      }
      // Montgomery Modular Multiplication : Res = x*y*R^-1 mod n
      // 1. calculate t = m*y presented by a word 
      // 2. calculate x = (x*y+t*n)*R^-1 unsigned division with precision of R
      // 3. if n < x = x-n
      // 4. return x - the remainders with exception of N bits (zero them)
      // x could grow up to (m+1)*m
      public void Multiply(BigInteger x,BigInteger y) {
	// Replaces x with x*y*R^-1 mod m; x and y may be the same object.
	BigInteger t=new BigInteger(x).multiply(y);
	BigInteger u=new BigInteger(t).multiply(n1);
	// With u mod R times m added, the sum is a multiple of R, so shifting right by N divides
	// exactly.
	x.Copy((new BigInteger(t).add(u.cut(N).multiply(m))).shiftRight(N));
	// One subtraction brings the result below m.
	if (x.compareTo(m)>=0) x.subtract(m);
      }
    }
  } // BigInteger
} // namespace
