using System;

namespace CSPLibNET2 {

#if CSPLIB_DUPLICATE
public class Gost28147SimpleReplace : Gost28147
{

/**
 * Basic encryption/decryption in simple replace mode
 */
public
Gost28147SimpleReplace
    (byte[] sbox,                       /* Sbox */
     byte[] key,                        /* Key */
     bool encryption)                   /* Encryption/decryption flag */
{
    setDKE(sbox);
    // Decryption in this mode needs the reverse key order, so the flag is passed on. The stream
    // modes always pass true.
    setRKE(key, encryption);
}

} // class Gost28147SimpleReplace
#endif

//////////////////////////////////////////////

public class Gost28147Gamming : Gost28147
{

/**
 * Encryption/decryption in gamming mode
 */
public
Gost28147Gamming
    (byte[] sbox,                 /* Sbox */
     byte[] key,                  /* Key */
     byte[] iv)                   /* Initial vector */
{
    setDKE(sbox);
    setRKE(key, true);
    setIV(iv);
    // Encrypts the IV once to form the starting counter. The key schedule is always for encryption
    // because the same keystream is XORed in both directions.
    mainLoop(m_sync);
}

/**
 * Block encrypt/decrypt
 */
public override
void processBlock
    (uint[] block64)    /* Block */
{
    uint[] gamma = new uint[2];
    uint sum;

    // The counter stays unencrypted and only its copy in gamma is encrypted, so each block gets a
    // fresh keystream pair. Decrypting needs the same IV and the same sequence of calls.
    m_sync[0] += 0x01010101;

    gamma[0] = m_sync[0];

    sum = m_sync[1] + 0x01010104;
    // Adds 0x01010104 modulo 2^32-1 instead of 2^32. A wrap shows up as a truncated sum below an
    // operand, and the lost carry is put back as +1. Example: 0xFEFEFEFC + 0x01010104 wraps to 0,
    // which becomes 1.
    if (sum < 0x01010104 || sum < m_sync[1])
        sum++;
    m_sync[1] = sum;

    gamma[1] = m_sync[1];

    mainLoop(gamma);

    block64[0] ^= gamma[0];
    block64[1] ^= gamma[1];
}

} // class Gost28147Gamming

//////////////////////////////////////////////

public class Gost28147FeedbackGamming : Gost28147
{
bool m_encryption;

/**
 * Encrypt/decrypt in gammming mode with feedback
 */
public
Gost28147FeedbackGamming
    (byte[] sbox,                 /* Sbox */
     byte[] key,                  /* Key */
     byte[] iv,                   /* Initial vector */
     bool encryption)             /* Encryption/decryption flag */
{
    setDKE(sbox);
    setRKE(key, true);
    setIV(iv);
    mainLoop(m_sync);
    // Both directions encrypt the sync, so the key schedule is always set for encryption and
    // direction is kept only as this flag.
    m_encryption = encryption;
}

/**
 * Block encrypt/decrypt
 */

public override
void processBlock
    (uint[] block64)      /* Block */
{
    uint tmp;

    if (m_encryption) {
        m_sync[0] = (tmp = (block64[0] ^= m_sync[0]));
        m_sync[1] = (tmp = (block64[1] ^= m_sync[1]));
    }
    else {
        m_sync[0] ^= (block64[0] ^= m_sync[0]);
        m_sync[1] ^= (block64[1] ^= m_sync[1]);
    }

    // Encrypting the new sync here prepares the keystream for the next block, which is also why
    // the constructor encrypts the IV.
    mainLoop(m_sync);
}

} // class Gost28147FeedbackGamming

//////////////////////////////////////////////

public class Gost28147MAC : Gost28147
{

/**
 * Get MAC
 */
public
Gost28147MAC
    (byte[] sbox,                       /* Sbox */
     byte[] key)                        /* Key */
{
    setDKE(sbox);
    setRKE(key, true);
}

/**
 * Add block
 */

protected override
void mainLoop
    (uint[] block64)                    /* Block */
{
    m_sync[0]  ^= block64[0];
    m_sync[1]  ^= block64[1];

    // Sixteen rounds, two per pass, using m_key[0..15]. The running value is chained in m_sync
    // across calls, and the block itself is not changed.
    for (int i = 0; i < 16; ) {
        m_sync[1] ^= tableFunc(m_sync[0] + m_key[i++]);
        m_sync[0] ^= tableFunc(m_sync[1] + m_key[i++]);
    }
}

/**
 * Get MAC
 */

public
uint[] getMAC ()
{
    uint[] mac = new uint[2];

    // Returns a copy, so later blocks and caller edits cannot affect each other.
    mac[0] = m_sync[0];
    mac[1] = m_sync[1];

    return mac;
}

} // public class Gost28147MAC

//////////////////////////////////////////////

public class Gost34311 : Gost28147
{
/*
 * internal
 */

int      bytesM;

uint[]   M = new uint[8];
uint[]   H = new uint[8];
uint[]   Sum = new uint[8];
uint[]   L = new uint[8];

/**
 * Create hasher
 */

public
Gost34311
    (byte[] dke,                  /* Control elements */
     byte[] iv)                   /* Старт */
{
    // dke is the substitution box. No key is set here because compress derives its own keys.
    setDKE(dke);

    // A null iv leaves H as eight zero words.
    if (iv != null)
        H = Utils.toUIntArray(iv);

    bytesM = 0;
}

/**
 * Compress block
 */

private
void processBlockM ()
{
    compress(H, M);

    L[0] += (uint) (bytesM * 8);

    // Sum is the 256-bit sum of all blocks, and for the last block M includes its zero padding.
    addArray(Sum, M);

    bytesM = 0;
}

/**
 * Update
 */

public
void Update
    (byte[] buf,            /* Data */
     uint    offset,         /* Offset */
     uint    length)         /* Length */
{
    for (uint i = 0; i < length; ) {

        // A full buffer is compressed before the next byte is stored and once more after the loop,
        // so bytesM is 0..31 between calls.
        if (bytesM == 32) processBlockM();
        else {
            Utils.setByte(M, bytesM++, buf[i + offset]) ;
            i++;
        }
    }

    if (bytesM == 32) processBlockM();
}

/**
 * Final
 */

public
byte[] Final ()
{
    // Update never leaves bytesM at 32, so this branch always pads a partial block. L counts only
    // the real bytes, not the padding: 40 bytes give 256 + 64 = 320 bits.
    if (bytesM > 0) {
        for (int i = bytesM; i < 32; i++) Utils.setByte(M, i, 0) ;
        processBlockM();
    } else {
        // Only an empty message reaches here with L[0] zero. M still holds its initial zeros, so
        // one all-zero block is compressed.
        if (L[0] == 0) compress(H, M);
    }

    // The length and then the checksum are compressed last. Final does not reset H, L, Sum or M,
    // so an object hashes one message only.
    compress(H, L);
    compress(H, Sum);

    return Utils.toByteArray(H);
}

/**
 * Add arrays (with 2^256 cycle)
 */

void addArray
   (uint[] A,                     /* Array A */
    uint[] B)                     /* Array B */
{
    ulong sum = 0;

    for (int i = 0; i < A.Length; i++) {
        // The carry travels in the high 32 bits of sum, with word 0 lowest, and the carry out of
        // the last word is dropped, giving addition mod 2^256. Example: {0xFFFFFFFF,0,…} + {1,0,…}
        // = {0,1,…}. B must be at least as long as A.
        sum = A[i] + (ulong) B[i] + (ulong) (sum >> 32);
        A[i] = (uint) sum;
    }
}

/**
 * Compress
 */

void compress
    (uint[] h,          /* Hash code */
     uint[] m)          /* Block */
{
    // Works on copies so h and m stay as given, because the loop encrypts the original h words and
    // the output stage reads both m and h.
    uint[] hh = Utils.getCopy(h);
    uint[] mm = Utils.getCopy(m);
    uint[] uu = new uint[8];
    uint[] vv = new uint[8];
    uint[] ww = new uint[8];
    uint[] Kf = new uint[2];

    uint tmp1, tmp2;

    for (uint i = 0;  ; i += 2) {
        uu[0] = hh[0] ^ mm[0]; uu[1] = hh[1] ^ mm[1];
        uu[2] = hh[2] ^ mm[2]; uu[3] = hh[3] ^ mm[3];
        uu[4] = hh[4] ^ mm[4]; uu[5] = hh[5] ^ mm[5];
        uu[6] = hh[6] ^ mm[6]; uu[7] = hh[7] ^ mm[7];

        // vv is the byte transposition of uu: vv[0] gathers byte 0 of uu[0], uu[2], uu[4] and
        // uu[6], vv[1] gathers byte 1, and so on. vv[4..7] do the same for the odd words.
        vv[0] = ((uu[0] & 0x000000FF) | ((uu[2] & 0x000000FF) << 8) | ((uu[4] & 0x000000FF) << 16) | ((uu[6] & 0x000000FF) << 24));
        vv[1] = (((uu[0] & 0x0000FF00) >> 8) | (uu[2] & 0x0000FF00) | ((uu[4] & 0x0000FF00) << 8) | ((uu[6] & 0x0000FF00) << 16));
        vv[2] = (((uu[0] & 0x00FF0000) >> 16) | ((uu[2] & 0x00FF0000) >> 8) | (uu[4] & 0x00FF0000) | ((uu[6] & 0x00FF0000) << 8));
        vv[3] = (((uu[0] & 0xFF000000) >> 24) | ((uu[2] & 0xFF000000) >> 16) | ((uu[4] & 0xFF000000) >> 8) |  (uu[6] & 0xFF000000));

        vv[4] = ((uu[1] & 0x000000FF) | ((uu[3] & 0x000000FF) << 8) | ((uu[5] & 0x000000FF) << 16) | ((uu[7] & 0x000000FF) << 24));
        vv[5] = (((uu[1] & 0x0000FF00) >> 8) | (uu[3] & 0x0000FF00) | ((uu[5] & 0x0000FF00) << 8) | ((uu[7] & 0x0000FF00) << 16));
        vv[6] = (((uu[1] & 0x00FF0000) >> 16) | ((uu[3] & 0x00FF0000) >> 8) | (uu[5] & 0x00FF0000) | ((uu[7] & 0x00FF0000) << 8));
        vv[7] = (((uu[1] & 0xFF000000) >> 24) | ((uu[3] & 0xFF000000) >> 16) | ((uu[5] & 0xFF000000) >> 8) | (uu[7] & 0xFF000000));

        // Installs a new key for each pair, so compress replaces whatever key schedule the object
        // held before.
        setRKE(vv, true);

        // Pair i of the original h, not hh, is encrypted, and the four keys together cover
        // h[0..7].
        Kf[0] = h[i]; Kf[1] = h[i + 1];
        mainLoop(Kf);
        ww[i]     = Kf[0]; ww[i + 1] = Kf[1];

        // After the fourth pair no further key is needed, so the shuffles are skipped.
        if (i == 6)
            break;


        /* Shuffling */

        tmp1 = hh[0] ^ hh[2]; tmp2 = hh[1] ^ hh[3];

        // hh advances one 64-bit step per key: as 64-bit words, (y0,y1,y2,y3) becomes
        // (y1,y2,y3,y0^y1).
        hh[0] = hh[2]; hh[1] = hh[3];
        hh[2] = hh[4]; hh[3] = hh[5];
        hh[4] = hh[6]; hh[5] = hh[7];
        hh[6] = tmp1; hh[7] = tmp2;

        // This constant is applied only once, between the second and the third key.
        if (i == 2) {
            hh[0] ^= 0xFF00FF00;  hh[1] ^= 0xFF00FF00;
            hh[2] ^= 0x00FF00FF;  hh[3] ^= 0x00FF00FF;
            hh[4] ^= 0x00FFFF00;  hh[5] ^= 0xFF0000FF;
            hh[6] ^= 0x000000FF;  hh[7] ^= 0xFF00FFFF;
        }


        /* Shuffling */

        tmp1 = mm[0];  tmp2 = mm[2];

        // mm advances two 64-bit steps per key: (y0,y1,y2,y3) becomes (y2,y3,y0^y1,y1^y2).
        mm[0] = mm[4]; mm[2] = mm[6];
        mm[4] = tmp1 ^ tmp2;
        mm[6] = mm[0] ^ tmp2;


        tmp1 = mm[1];  tmp2 = mm[3];

        mm[1] = mm[5]; mm[3] = mm[7];
        mm[5] = tmp1 ^ tmp2;
        mm[7] = mm[1] ^ tmp2;
    }

    /* Add output */

    hh[0] = m[0] ^ ww[6];
    hh[1] = m[1] ^ ww[7];

    // Unrolled linear mixing of the 16-bit halves of ww with m. hh is reused as scratch here.
    hh[2] = m[2] ^ ((ww[0]  << 16) | (ww[0] >> 16)) ^
                  ((ww[0]  & 0xFFFF) ^ (ww[1] & 0xFFFF)) ^
                  ((ww[1]  >> 16) ^ (ww[2]  << 16)) ^ ww[6] ^
                  (ww[6]  << 16) ^ (ww[7]  & 0xFFFF0000) ^ (ww[7] >> 16);

    hh[3] = m[3] ^ (ww[0] & 0xFFFF) ^ (ww[0] << 16) ^
                  (ww[1] & 0xFFFF) ^ (ww[1] << 16) ^ (ww[1] >> 16) ^
                  (ww[2] << 16) ^ (ww[2] >> 16) ^
                  (ww[3] << 16) ^ ww[6] ^ (ww[6] << 16) ^ (ww[6] >> 16) ^
                  (ww[7] & 0xFFFF) ^ (ww[7] << 16) ^ (ww[7] >> 16);

    hh[4] = m[4] ^ (ww[0] & 0xFFFF0000) ^ (ww[0] << 16) ^ (ww[0] >> 16) ^
                   (ww[1] & 0xFFFF0000) ^ (ww[1] >> 16) ^
                   (ww[2] << 16) ^ (ww[2] >> 16) ^ (ww[3] << 16) ^ (ww[3] >> 16) ^
                   (ww[4] << 16) ^ (ww[6] << 16) ^ (ww[6] >> 16) ^
                   (ww[7] & 0xFFFF) ^ (ww[7] << 16) ^ (ww[7] >> 16);

    hh[5] = m[5] ^ (ww[0] << 16) ^ (ww[0] >> 16) ^ (ww[0] & 0xFFFF0000) ^ (ww[1] & 0xFFFF) ^
                    ww[2] ^ (ww[2] >> 16) ^ (ww[3] << 16) ^ (ww[3] >> 16) ^
                    (ww[4] << 16) ^ (ww[4] >> 16) ^ (ww[5] << 16) ^
                    (ww[6] << 16) ^ (ww[6] >> 16) ^
                    (ww[7] & 0xFFFF0000) ^ (ww[7] << 16) ^ (ww[7] >> 16);

    hh[6] =  m[6] ^ ww[0] ^ (ww[1] >> 16) ^ (ww[2] << 16) ^ ww[3] ^ (ww[3] >> 16) ^
                     (ww[4] << 16) ^ (ww[4] >> 16) ^ (ww[5] << 16) ^ (ww[5] >> 16) ^
                     ww[6] ^ (ww[6] << 16) ^ (ww[6] >> 16) ^ (ww[7] << 16);

    hh[7] = m[7] ^ (ww[0] & 0xFFFF0000) ^ (ww[0] << 16) ^ (ww[1] & 0xFFFF) ^ (ww[1] << 16) ^
                     (ww[2] >> 16) ^ (ww[3] << 16) ^ ww[4] ^ (ww[4] >> 16) ^
                     (ww[5] << 16) ^ (ww[5] >> 16) ^ (ww[6] >> 16) ^
                     (ww[7] & 0xFFFF) ^ (ww[7] << 16) ^ (ww[7] >> 16);

    /* Shuffling again */

    mm[0] = h[0] ^ (hh[1] << 16) ^ (hh[0] >> 16);
    mm[1] = h[1] ^ (hh[2] << 16) ^ (hh[1] >> 16);
    mm[2] = h[2] ^ (hh[3] << 16) ^ (hh[2] >> 16);
    mm[3] = h[3] ^ (hh[4] << 16) ^ (hh[3] >> 16);
    mm[4] = h[4] ^ (hh[5] << 16) ^ (hh[4] >> 16);
    mm[5] = h[5] ^ (hh[6] << 16) ^ (hh[5] >> 16);
    mm[6] = h[6] ^ (hh[7] << 16) ^ (hh[6] >> 16);
    mm[7] = h[7] ^  (hh[0] & 0xFFFF0000) ^ (hh[0] << 16) ^ (hh[7] >> 16) ^
                   (hh[1] & 0xFFFF0000) ^ (hh[1] << 16) ^ (hh[6] << 16) ^ (hh[7] & 0xFFFF0000);

    // h is written only now because the mm lines above still read the original h.
    h[0] =
        (mm[0] & 0xFFFF0000) ^ (mm[0] << 16) ^ (mm[0] >> 16) ^ (mm[1] >> 16) ^
        (mm[1] & 0xFFFF0000) ^ (mm[2] << 16) ^ (mm[3] >> 16) ^ (mm[4] << 16) ^
        (mm[5] >> 16) ^ mm[5] ^ (mm[6] >> 16) ^ (mm[7] << 16) ^ (mm[7] >> 16) ^
        (mm[7] & 0x0000FFFF);

    h[1] =
        (mm[0] << 16) ^ (mm[0] >> 16) ^ (mm[0] & 0xFFFF0000) ^
        (mm[1] & 0x0000FFFF) ^
        mm[2] ^ (mm[2] >> 16) ^ (mm[3] << 16) ^ (mm[4] >> 16) ^
        (mm[5] << 16) ^ (mm[6] << 16) ^ mm[6] ^ (mm[7] & 0xFFFF0000) ^ (mm[7] >> 16);

    h[2] =
        (mm[0] & 0x0000FFFF) ^ (mm[0] << 16) ^ (mm[1] << 16) ^ (mm[1] >> 16) ^
        (mm[1] & 0xFFFF0000) ^ (mm[2] << 16) ^
        (mm[3] >> 16) ^ mm[3] ^ (mm[4] << 16) ^ (mm[5] >> 16) ^
        mm[6] ^ (mm[6] >> 16) ^ (mm[7] & 0x0000FFFF) ^ (mm[7] << 16) ^ (mm[7] >> 16);

    h[3] =
        (mm[0] << 16) ^ (mm[0] >> 16) ^ (mm[0] & 0xFFFF0000) ^
        (mm[1] & 0xFFFF0000) ^ (mm[1] >> 16) ^ (mm[2] << 16) ^ (mm[2] >> 16) ^
        mm[2] ^ (mm[3] << 16) ^ (mm[4] >> 16) ^ mm[4] ^ (mm[5] << 16) ^
        (mm[6] << 16) ^ (mm[7] & 0x0000FFFF) ^ (mm[7] >> 16);

    h[4] =
        (mm[0] >> 16) ^
        (mm[1] << 16) ^ mm[1] ^ (mm[2] >> 16) ^ mm[2] ^
        (mm[3] << 16) ^ (mm[3] >> 16) ^ mm[3] ^ (mm[4] << 16) ^ (mm[5] >> 16) ^
        mm[5] ^ (mm[6] << 16) ^ (mm[6] >> 16) ^ (mm[7] << 16);

    h[5] =
        (mm[0] << 16) ^ (mm[0] & 0xFFFF0000) ^ (mm[1] << 16) ^ (mm[1] >> 16) ^
        (mm[1] & 0xFFFF0000) ^ (mm[2] << 16) ^
        mm[2] ^ (mm[3] >> 16) ^ mm[3] ^ (mm[4] << 16) ^ (mm[4] >> 16) ^
        mm[4] ^ (mm[5] << 16) ^ (mm[6] << 16) ^ (mm[6] >> 16) ^ mm[6] ^
        (mm[7] << 16) ^ (mm[7] >> 16) ^ (mm[7] & 0xFFFF0000);

    h[6] =
        mm[0] ^ mm[2] ^
        (mm[2] >> 16) ^ mm[3] ^
        (mm[3] << 16) ^
        mm[4] ^ (mm[4] >> 16) ^
        (mm[5] << 16) ^ (mm[5] >> 16) ^ mm[5] ^
        (mm[6] << 16) ^ (mm[6] >> 16) ^ mm[6] ^
        (mm[7] << 16) ^ mm[7];

    h[7] =
        mm[0] ^ (mm[0] >> 16) ^
        (mm[1] << 16) ^ (mm[1] >> 16) ^
        (mm[2] << 16) ^ (mm[3] >> 16) ^ mm[3] ^
        (mm[4] << 16) ^ mm[4] ^
        (mm[5] >> 16) ^ mm[5] ^
        (mm[6] << 16) ^ (mm[6] >> 16) ^
        (mm[7] << 16) ^ mm[7];
}


} // class Gost34311

//////////////////////////////////////////////

#if CSPLIB_DUPLICATE
public class ENoSignature : CryptoLibException
{
/// <summary>
/// Codes 2101 to 2104 tell the error types apart. A null message leaves only the fixed text with
/// its leading space.
/// </summary>
public ENoSignature(string message) : base (2101, message + " No signature available.") { }
}

public class ENoInfo : CryptoLibException
{
public ENoInfo(string message) : base (2102, message + " No enough info.") { }
}

public class EWrongParameters : CryptoLibException
{
public EWrongParameters(string message) : base (2103, message + " Wrong parameters.") { }
}

public class EWrongMAC : CryptoLibException
{
public EWrongMAC(string message) : base (2104, message + " Wrong MAC.") { }
}

//////////////////////////////////////////////

public class KeyPair
{
public byte[] privateKey = null;
public byte[] publicKey  = null;

public KeyPair (byte[] prv, byte[] pub)
    {
    // The arrays are kept by reference, not copied.
    privateKey = prv;
    publicKey = pub;
    }
} // class KeyPair

//////////////////////////////////////////////

public class ContRequestBlock
{
public byte[] cont    = null;
public byte[] request = null;

public ContRequestBlock (byte[] cont, byte[] request)
    {
    // The arrays are kept by reference, not copied.
    this.cont = cont;
    this.request = request;
    }
} // class ContRequestBlock
#endif

//////////////////////////////////////////////
public class MD5 : ItBaseHasher
{
    /// <summary>
    /// 64-byte blocks and a 16-byte digest, as MD5 defines.
    /// </summary>
    public MD5()
        : base (64, 16)
    {}

    public override void reset()
    {
        base.reset();
        // Standard MD5 starting values, set after the base reset.
        m_digest[0] = 0x67452301;
        m_digest[1] = 0xEFCDAB89;
        m_digest[2] = 0x98BADCFE;
        m_digest[3] = 0x10325476;
    }

    public override void TransformBlock() 
    {
        uint a,b,c,d;

        // Four rounds of 16 steps over the 16 words in m_data, with all sums wrapping modulo 2^32.
        a = m_digest[0];
        b = m_digest[1];
        c = m_digest[2];
        d = m_digest[3];

        /// Round 1.
        a = b + Utils.rotlFixed ((a + (d ^ (b & (c ^ d))) + m_data[0] + 0xd76aa478),  7);
        d = a + Utils.rotlFixed ((d + (c ^ (a & (b ^ c))) + m_data[1] + 0xe8c7b756), 12);
        c = d + Utils.rotlFixed ((c + (b ^ (d & (a ^ b))) + m_data[2] + 0x242070db), 17);
        b = c + Utils.rotlFixed ((b + (a ^ (c & (d ^ a))) + m_data[3] + 0xc1bdceee), 22);
        a = b + Utils.rotlFixed ((a + (d ^ (b & (c ^ d))) + m_data[4] + 0xf57c0faf),  7);
        d = a + Utils.rotlFixed ((d + (c ^ (a & (b ^ c))) + m_data[5] + 0x4787c62a), 12);
        c = d + Utils.rotlFixed ((c + (b ^ (d & (a ^ b))) + m_data[6] + 0xa8304613), 17);
        b = c + Utils.rotlFixed ((b + (a ^ (c & (d ^ a))) + m_data[7] + 0xfd469501), 22);
        a = b + Utils.rotlFixed ((a + (d ^ (b & (c ^ d))) + m_data[8] + 0x698098d8),  7);
        d = a + Utils.rotlFixed ((d + (c ^ (a & (b ^ c))) + m_data[9] + 0x8b44f7af), 12);
        c = d + Utils.rotlFixed ((c + (b ^ (d & (a ^ b))) + m_data[10] + 0xffff5bb1), 17);
        b = c + Utils.rotlFixed ((b + (a ^ (c & (d ^ a))) + m_data[11] + 0x895cd7be), 22);
        a = b + Utils.rotlFixed ((a + (d ^ (b & (c ^ d))) + m_data[12] + 0x6b901122),  7);
        d = a + Utils.rotlFixed ((d + (c ^ (a & (b ^ c))) + m_data[13] + 0xfd987193), 12);
        c = d + Utils.rotlFixed ((c + (b ^ (d & (a ^ b))) + m_data[14] + 0xa679438e), 17);
        b = c + Utils.rotlFixed ((b + (a ^ (c & (d ^ a))) + m_data[15] + 0x49b40821), 22);

        /// Round 2.
        a = b + Utils.rotlFixed ((a + (c ^ (d & (b ^ c))) + m_data[1] + 0xf61e2562),  5);
        d = a + Utils.rotlFixed ((d + (b ^ (c & (a ^ b))) + m_data[6] + 0xc040b340),  9);
        c = d + Utils.rotlFixed ((c + (a ^ (b & (d ^ a))) + m_data[11] + 0x265e5a51), 14);
        b = c + Utils.rotlFixed ((b + (d ^ (a & (c ^ d))) + m_data[0] + 0xe9b6c7aa), 20);
        a = b + Utils.rotlFixed ((a + (c ^ (d & (b ^ c))) + m_data[5] + 0xd62f105d),  5);
        d = a + Utils.rotlFixed ((d + (b ^ (c & (a ^ b))) + m_data[10] + 0x02441453), 9);
        c = d + Utils.rotlFixed ((c + (a ^ (b & (d ^ a))) + m_data[15] + 0xd8a1e681), 14);
        b = c + Utils.rotlFixed ((b + (d ^ (a & (c ^ d))) + m_data[4] + 0xe7d3fbc8), 20);
        a = b + Utils.rotlFixed ((a + (c ^ (d & (b ^ c))) + m_data[9] + 0x21e1cde6),  5);
        d = a + Utils.rotlFixed ((d + (b ^ (c & (a ^ b))) + m_data[14] + 0xc33707d6), 9);
        c = d + Utils.rotlFixed ((c + (a ^ (b & (d ^ a))) + m_data[3] + 0xf4d50d87), 14);
        b = c + Utils.rotlFixed ((b + (d ^ (a & (c ^ d))) + m_data[8] + 0x455a14ed), 20);
        a = b + Utils.rotlFixed ((a + (c ^ (d & (b ^ c))) + m_data[13] + 0xa9e3e905),  5);
        d = a + Utils.rotlFixed ((d + (b ^ (c & (a ^ b))) + m_data[2] + 0xfcefa3f8), 9);
        c = d + Utils.rotlFixed ((c + (a ^ (b & (d ^ a))) + m_data[7] + 0x676f02d9), 14);
        b = c + Utils.rotlFixed ((b + (d ^ (a & (c ^ d))) + m_data[12] + 0x8d2a4c8a), 20);

        /// Round 3.
        a = b + Utils.rotlFixed ((a + ((b ^ c ^ d)) + m_data[5] + 0xfffa3942),  4);
        d = a + Utils.rotlFixed ((d + ((a ^ b ^ c)) + m_data[8] + 0x8771f681), 11);
        c = d + Utils.rotlFixed ((c + ((d ^ a ^ b)) + m_data[11] + 0x6d9d6122), 16);
        b = c + Utils.rotlFixed ((b + ((c ^ d ^ a)) + m_data[14] + 0xfde5380c), 23);
        a = b + Utils.rotlFixed ((a + ((b ^ c ^ d)) + m_data[1] + 0xa4beea44),  4);
        d = a + Utils.rotlFixed ((d + ((a ^ b ^ c)) + m_data[4] + 0x4bdecfa9), 11);
        c = d + Utils.rotlFixed ((c + ((d ^ a ^ b)) + m_data[7] + 0xf6bb4b60), 16);
        b = c + Utils.rotlFixed ((b + ((c ^ d ^ a)) + m_data[10] + 0xbebfbc70), 23);
        a = b + Utils.rotlFixed ((a + ((b ^ c ^ d)) + m_data[13] + 0x289b7ec6),  4);
        d = a + Utils.rotlFixed ((d + ((a ^ b ^ c)) + m_data[0] + 0xeaa127fa), 11);
        c = d + Utils.rotlFixed ((c + ((d ^ a ^ b)) + m_data[3] + 0xd4ef3085), 16);
        b = c + Utils.rotlFixed ((b + ((c ^ d ^ a)) + m_data[6] + 0x04881d05), 23);
        a = b + Utils.rotlFixed ((a + ((b ^ c ^ d)) + m_data[9] + 0xd9d4d039),  4);
        d = a + Utils.rotlFixed ((d + ((a ^ b ^ c)) + m_data[12] + 0xe6db99e5), 11);
        c = d + Utils.rotlFixed ((c + ((d ^ a ^ b)) + m_data[15] + 0x1fa27cf8), 16);
        b = c + Utils.rotlFixed ((b + ((c ^ d ^ a)) + m_data[2] + 0xc4ac5665), 23);

        /// Round 4.
        a = b + Utils.rotlFixed ((a + ((c ^ (b | (~d)))) + m_data[0] + 0xf4292244),  6);
        d = a + Utils.rotlFixed ((d + ((b ^ (a | (~c)))) + m_data[7] + 0x432aff97), 10);
        c = d + Utils.rotlFixed ((c + ((a ^ (d | (~b)))) + m_data[14] + 0xab9423a7), 15);
        b = c + Utils.rotlFixed ((b + ((d ^ (c | (~a)))) + m_data[5] + 0xfc93a039), 21);
        a = b + Utils.rotlFixed ((a + ((c ^ (b | (~d)))) + m_data[12] + 0x655b59c3),  6);
        d = a + Utils.rotlFixed ((d + ((b ^ (a | (~c)))) + m_data[3] + 0x8f0ccc92), 10);
        c = d + Utils.rotlFixed ((c + ((a ^ (d | (~b)))) + m_data[10] + 0xffeff47d), 15);
        b = c + Utils.rotlFixed ((b + ((d ^ (c | (~a)))) + m_data[1] + 0x85845dd1), 21);
        a = b + Utils.rotlFixed ((a + ((c ^ (b | (~d)))) + m_data[8] + 0x6fa87e4f),  6);
        d = a + Utils.rotlFixed ((d + ((b ^ (a | (~c)))) + m_data[15] + 0xfe2ce6e0), 10);
        c = d + Utils.rotlFixed ((c + ((a ^ (d | (~b)))) + m_data[6] + 0xa3014314), 15);
        b = c + Utils.rotlFixed ((b + ((d ^ (c | (~a)))) + m_data[13] + 0x4e0811a1), 21);
        a = b + Utils.rotlFixed ((a + ((c ^ (b | (~d)))) + m_data[4] + 0xf7537e82),  6);
        d = a + Utils.rotlFixed ((d + ((b ^ (a | (~c)))) + m_data[11] + 0xbd3af235), 10);
        c = d + Utils.rotlFixed ((c + ((a ^ (d | (~b)))) + m_data[2] + 0x2ad7d2bb), 15);
        b = c + Utils.rotlFixed ((b + ((d ^ (c | (~a)))) + m_data[9] + 0xeb86d391), 21);

        // The block result is added to the previous state rather than stored over it.
        m_digest[0] += a;
        m_digest[1] += b;
        m_digest[2] += c;
        m_digest[3] += d;
    }
} // class MD5

} // namespace CSPLibNET1
