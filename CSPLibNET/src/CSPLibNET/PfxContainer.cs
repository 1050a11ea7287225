using System;
using Interface;
using Org.BouncyCastle.Security;

namespace CSPLibNET
{
    /// <summary>
    /// Class represents PKCS#12 artap for certificates and keys importing
    /// </summary>
    public class PfxContainer : Sequence
    {
        /// <summary>
        /// Kept as raw bytes here; it is converted to big-endian UTF-16 with a trailing zero pair
        /// only when the integrity key is derived.
        /// </summary>
        protected internal byte[] pwd; ///< Package password
        /// <summary>
        /// Selects the integrity hash in Export: set when a DSTU 4145 key is added or when a
        /// decoded package already uses the GOST 34.311 hasher.
        /// </summary>
        protected bool hasDstuKeys; ///< Package holds DSTU keys

        /// <summary>
        /// Defaults to 3 in the constructor.
        /// </summary>
        public ShortInteger version = new ShortInteger(); ///< Version of the ASN1-structure
        public ObjectToken authSafe = new ObjectToken(); ///< Authentication part of the package
        public ObjectTokenList authSafeSeq = new ObjectTokenList(); ///< The structure of the authentication part of the package

        //MacData structure
        public Sequence macData = new Sequence(); ///> структура \a MacData контейнера
        public Sequence mac = new Sequence(); ///< структура \a mac контейнера
        public ObjectToken digestAlgorithm = new ObjectToken(); ///< The algorithm of Hash-calculation for integrity control
        public OctetString digestValue = new OctetString(); ///< The value of Hash
        public OctetString macSalt = new OctetString(); ///< A random sequence for hmac calculation
        /// <summary>
        /// The constructor sets 1, but Export always overwrites it with 1000 before computing the
        /// MAC.
        /// </summary>
        public ShortInteger iterations = new ShortInteger(); ///< Number of hmac calculation iterations

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="password">pfx package source password</param>
        public PfxContainer(byte[] password)
        {
            // Order of the add calls fixes the encoded field order: version, authSafe, then
            // macData.
            this.add(version);
            this.add(authSafe);
            // mac is optional inside macData, and iterations is optional after macSalt, so a
            // package without them still decodes.
            this.add(macData.add(mac.add(digestAlgorithm).add(digestValue).optional()).add(macSalt).add(iterations.optional()));
            version.value = 3;
            iterations.value = 1;
            // An iteration count of 0 keeps the value of 1 set just above.
            this.SetPassword(password, 0);
        }

        /// <summary>
        /// Sets the password and an iteration for integrity control
        /// </summary>
        /// <param name="password">password in byte presentation</param>
        /// <param name="iterCount">number of hmac iterations</param>
        public void SetPassword(byte[] password, int iterCount)
        {
            pwd = password;
            // Zero or negative counts leave the stored iteration count unchanged, so callers can
            // change only the password.
            if (iterCount > 0)
                iterations.value = iterCount;
        }

        /// <summary>
        /// Returns a password
        /// </summary>
        /// <returns>password in byte presentation</returns>
        public byte[] GetPassword()
        {
            return pwd;
        }


        /// <summary>
        /// Adds certificates to the package
        /// </summary>
        /// <param name="certs">list of certificates in the package</param>
        public void AddCertificates(byte[][] certs)
        {
            // put adds a new encrypted-data entry to authSafeSeq on every call, so each call
            // stores one more encrypted group.
            CMSEncryptedData ed = (CMSEncryptedData)authSafeSeq.put(CMSEncryptedData.getoid());
            if (ed != null)
            {
                // The encrypted content is marked as plain data; its real structure is a
                // SafeContents list.
                ed.encryptedContentInfo.type.value = CMSContent.getoid(); //id - data
                PBES2 enAlg = (PBES2)ed.encryptedContentInfo.encrAlg.CreateObject(PBES2.getoid());
                if (enAlg != null)
                {
                    SafeContents sc = new SafeContents();
                    // Each certificate goes into its own bag in the same SafeContents, so bag
                    // order equals the order of certs and is the index later used by
                    // GetCertificate.
                    foreach (byte[] enCert in certs)
                    {
                        ShroudedKeyBag kb = (ShroudedKeyBag)sc.put(ShroudedKeyBag.getoid());
                        kb.value = enCert;
                    }
                    try
                    {
                        // The whole SafeContents is encrypted with the package password; the same
                        // password must be set before GetCertificate can decrypt it.
                        ed.encryptedContentInfo.encrContent.value = enAlg.Encrypt(sc.EncodeByteArray(), pwd);
                    }
                    catch (EEncode e)
                    {
                        throw new CryptoLibException(2045, "Can't make SafeContents: " + e.Message);
                    }
                    // Marks the content as set so it is written out on the next encode.
                    ed.encryptedContentInfo.encrContent.updated();
                    return;
                }
                else
                {
                    throw new CryptoLibException(2029, "Can't make PBES2");

                }
            }
            else
            {
                throw new CryptoLibException(2021, "Can't make CMSEncryptedData in authSafeSeq");
            }
        }

        /// <summary>
        /// Adds key in shrounded format to the package
        /// </summary>
        /// <param name="pk8">key in PKCS#8 format</param>
        /// <param name="pkId">key's identifier</param>
        public void AddShroudedKey(byte[] pk8, byte[] pkId)
        {
            // Keys are stored unencrypted at this level in a plain data entry; pk8 itself must
            // already be a protected key storage.
            CMSContent contentInfo = (CMSContent)authSafeSeq.put(CMSContent.getoid());
            if (contentInfo != null)
            {
                PrivateKeyInfo pki = new PrivateKeyInfo();
                // Opening pk8 with the package password both checks that the password fits and
                // reveals the key algorithm; it throws if either fails.
                pki.DecodeByteArray(CSP.LoadKeystorage(pk8, pwd));
                // A DSTU 4145 key switches the package MAC to the GOST hasher in Export.
                if (pki.getAlgObject() is Dstu4145Signer)
                    hasDstuKeys = true;
                SafeContents sc = new SafeContents();
                ShroudedKeyBag kb = (ShroudedKeyBag)sc.put(ShroudedKeyBag.getoid());
                kb.value = pk8;
                // Without an identifier the bag carries no local key id and the returned
                // DataWithId has whatever id the bag reports.
                if (pkId != null)
                    kb.setLocalPublicKeyId(pkId);

                // One key per content entry; repeated calls add more entries, read back in order
                // by GetShroudedKey.
                contentInfo.setBytes(sc.getEncoded());
                return;
            }
            else
            {
                throw new CryptoLibException(2021, "Can't make CMSEncryptedData");
            }
        }

        /// <summary>
        /// Gets certificate from the package
        /// </summary>
        /// <param name="index">certificate index in the package</param>
        /// <returns>certificate data and its identifier</returns>
        public DataWithId GetCertificate(int index)
        {
            // Counts bags across all encrypted groups, so index is global over the whole package,
            // not per group.
            int cnt = 0;

            // Runs until get returns null, that is past the last encrypted-data entry.
            for (int i = 0; ; i++)
            {
                Codec token = authSafeSeq.get(CMSEncryptedData.getoid(), i);
                if (token == null)
                    break;
                if (token is CMSEncryptedData)
                {
                    CMSEncryptedData ed = (CMSEncryptedData)token;
                    // Groups encrypted with any other scheme are skipped and do not add to the
                    // count.
                    if (ed.encryptedContentInfo.encrAlg.getObject() is PBES2)
                    {
                        PBES2 enAlg = (PBES2)ed.encryptedContentInfo.encrAlg.getObject();
                        SafeContents sc = new SafeContents();
                        // A wrong password makes decryption or decoding throw here instead of
                        // returning a result.
                        sc.DecodeByteArray(enAlg.Decrypt(ed.encryptedContentInfo.encrContent.value, pwd));
                        for (int j = 0; j < sc.count(); j++)
                        {
                            ObjectToken keybag = (ObjectToken)sc.at(j);
                            if (keybag.getObject() is ShroudedKeyBag)
                            {
                                ShroudedKeyBag cb = (ShroudedKeyBag)keybag.getObject();
                                // An empty bag at the requested index is still counted, so the
                                // search goes on and may return a later bag under a shifted
                                // position.
                                if (cnt == index && cb.value != null && cb.value.Length != 0)
                                    return new DataWithId(cb.value, cb.getLocalPublicKeyId());
                                cnt++;
                            }
                            else if (keybag.getObject() is CertificateBag)
                            {
                                CertificateBag cb = (CertificateBag)keybag.getObject();
                                // An empty certificate bag at the requested index is counted but
                                // not returned.
                                if (cnt == index)
                                {
                                    byte[] res = cb.certBytes();
                                    if (res != null && res.Length != 0)
                                        return new DataWithId(res, cb.getLocalPublicKeyId());
                                }
                                cnt++;
                            }
                        }
                    }
                }
            }
            // cnt holds the total number of bags seen, reported with the error.
            throw new EWrongIndex(cnt, "Certificate not found");
        }

        /// <summary>
        /// Gets shrounded key number \a index in a package
        /// </summary>
        /// <param name="index">key index</param>
        /// <returns>shrouded key packed in PKCS#8-container and contaiting extra certificate and a key identifier</returns>
        public DataWithId GetShroudedKey(int index)
        {
            // Index counts key bags across all plain-data entries in order of insertion.
            int cnt = 0;

            for (int i = 0; ; i++)
            {
                Codec token = authSafeSeq.get(CMSContent.getoid(), i);
                if (token == null)
                    break;
                if (token is CMSContent)
                {
                    CMSContent cd = (CMSContent)token;
                    {
                        SafeContents sc = new SafeContents();
                        sc.DecodeByteArray(cd.getBytes());
                        for (int j = 0; j < sc.count(); j++)
                        {
                            if (sc.at(j) is ObjectToken)
                            {
                                ObjectToken keybag = (ObjectToken)sc.at(j);
                                if (keybag.getObject() is ShroudedKeyBag)
                                {
                                    ShroudedKeyBag cb = (ShroudedKeyBag)keybag.getObject();
                                    // Empty bags at the requested index are counted and skipped,
                                    // as in GetCertificate.
                                    if (cnt == index && cb.value != null && cb.value.Length != 0)
                                        return new DataWithId(cb.value, cb.getLocalPublicKeyId());
                                    cnt++;
                                }
                            }
                        }
                    }
                }
            }
            // cnt is the number of key bags found.
            throw new EWrongIndex(cnt, "Shrouded key not found");
        }

        /// <summary>
        /// Represents data with identable
        /// </summary>
        public class DataWithId
        {
            internal byte[] data;
            internal byte[] id;
            public DataWithId(byte[] data, byte[] id) { this.data = data; this.id = id; }
            public DataWithId(byte[] data) { this.data = data; this.id = null; }
            public byte[] getData() { return data; }
            public byte[] getId() { return id; }
        }

        /// <summary>
        /// Handles Decoding
        /// </summary>
        /// <param name="src">source data for decoding</param>
        /// <returns>buffer position after decoding</returns>
        public override bytesource Decode(bytesource src)
        {
            // The base decode reads the outer fields first; the inner list is then decoded from
            // the authSafe bytes.
            bytesource res = base.Decode(src);

            try
            {
                // Only a plain-data authSafe is unpacked; with any other content authSafeSeq stays
                // empty.
                if (authSafe.getObject() is CMSContent)
                {
                    byte[] safeContents = ((CMSContent)authSafe.getObject()).getBytes();
                    authSafeSeq.DecodeByteArray(safeContents);
                }
            }
            catch (CryptoLibException e)
            {
                // Errors while unpacking are rethrown as decode errors tied to the source
                // position.
                throw new EDecode(src, e.Message);
            }
            // A GOST 34.311 MAC marks the package as DSTU so a later Export keeps the same hasher.
            if (digestAlgorithm.getObjectAnyway() is Gost34311Hasher)
                hasDstuKeys = true;

            return res;
        }

        internal class SafeContents : ObjectTokenList
        {
            /// <summary>
            /// Default constructor
            /// </summary>
            public SafeContents()
            {
            }
        }

        /// <summary>
        /// Converts UTF-8 to UTF-16
        /// </summary>
        /// <param name="utf8">source string in UTF-8</param>
        /// <returns>string in UTF-16</returns>
        public static byte[] utf8to16(byte[] utf8)
        {
            // Two bytes per input byte plus a terminator is always enough, since each UTF-8 char
            // yields at most two bytes.
            byte[] res = new byte[utf8.Length * 2 + 2];
            int cnt = 0;
            for (int i = 0; i < utf8.Length;)
            {
                long uc;
                int extracnt;

                int c = utf8[i++] & 0xff;
                if (c <= 0x7f)
                {
                    uc = c;
                    extracnt = 0;
                }
                else if (c <= 0xbf)
                {
                    throw new CryptoLibException("not a UTF-8 string <= 0xbf");
                }
                else if (c <= 0xdf)
                {
                    uc = c & 0x1f;
                    extracnt = 1;
                }
                else if (c <= 0xef)
                {
                    uc = c & 0x0f;
                    extracnt = 2;
                }
                else if (c <= 0xf7)
                {
                    uc = c & 0x07;
                    extracnt = 3;
                }
                else
                {
                    throw new CryptoLibException("not a UTF-8 string 1");
                }
                for (int j = 0; j < extracnt; j++)
                {
                    if (i == utf8.Length)
                        throw new CryptoLibException("not a UTF-8 string 2");
                    c = utf8[i++] & 0xff;
                    // Every continuation byte must lie in 0x80 to 0xBF.
                    if (c < 0x80 || c > 0xbf)
                        throw new CryptoLibException("not a UTF-8 string 3");

                    // Each continuation adds six bits. Example: C3 A9 gives (0x03 << 6) + 0x29 =
                    // 0xE9.
                    uc <<= 6;
                    uc += c & 0x3f;
                }
                // Surrogate code points are rejected even when well formed.
                if (uc >= 0xd800 && uc <= 0xdfff)
                    throw new CryptoLibException("not a UTF-8 string 4");
                // Only code points up to 0xFFFF fit in two bytes; four-byte UTF-8 sequences always
                // end here.
                if (uc > 0xffff)
                    throw new CryptoLibException("not a UCS-2 string 5");
                res[cnt++] = (byte)((uc >> 8) & 0xff);
                res[cnt++] = (byte)(uc & 0xff);
            }
            res[cnt++] = (byte)0;
            res[cnt++] = (byte)0;
            // Trims the buffer to the bytes actually written, including the terminator.
            return Utils.subarray(res, 0, cnt);
        }

        /// <summary>
        /// Gets password in UTF-16 format
        /// </summary>
        /// <param name="password">source password in any format</param>
        /// <param name="codePage">source code page</param>
        /// <returns>password in UTF-16</returns>
        public static byte[] Pkcs12PasswordFormat(byte[] password, int codePage)
        {
            // codePage is not used; the password bytes are always read as UTF-8.
            return utf8to16(password);
        }

        /// <summary>
        /// Calculates the smallest number number \a suit evenly divisible by \a block and more than \a value
        /// </summary>
        /// <param name="value">minimal value</param>
        /// <param name="block">block value</param>
        /// <returns>calculated value</returns>
        public static int roundup(int value, int block)
        {
            // Rounds value up to a multiple of block. Example: roundup(10, 32) = 32, roundup(64,
            // 32) = 64. block must be positive.
            return ((value + block - 1) / block) * block;
        }

        /// <summary>
        /// Fills \a dest by data from \a data in a periodic manner
        /// </summary>
        /// <param name="dest">data destination</param>
        /// <param name="src">soure data</param>
        public static void fill(byte[] dest, byte[] src)
        {
            // Repeats src cyclically until dest is full; src must not be empty when dest has
            // length.
            for (int i = 0; i < dest.Length; i++)
            {
                dest[i] = src[i % src.Length];
            }
        }

        /// <summary>
        /// Act of repeated hash calculation from the given data \a data with \a iter iterations
        /// </summary>
        /// <param name="hasher">hasher</param>
        /// <param name="iter">iterations</param>
        /// <param name="data">source data</param>
        /// <returns>hash value</returns>
        public static byte[] RepHash(Interface.Hasher hasher, int iter, byte[] data)
        {
            // iter of 0 or 1 both give a single hash.
            byte[] res = hasher.EvalHash(data);
            for (int i = 1; i < iter; i++)
            {
                res = hasher.EvalHash(res);
            }
            return res;
        }

        /// <summary>
        /// Calculates GOST 28147-89 Key from Pass-Phrase
        /// </summary>
        /// <param name="hasher">Hasher for Key-calculation</param>
        /// <param name="salt">Salt</param>
        /// <param name="password">Pass-phrase in UTF-16 format</param>
        /// <param name="iter">Number of iterations</param>
        public static byte[] Pkcs12DeriveGostMacKey(Interface.Hasher hasher, byte[] salt, byte[] password, int iter)
        {
            // The diversifier of 3 marks MAC key material, one full hash block of that byte.
            byte id = 3;
            int blen = hasher.getBlockSize();
            byte[] diversifier = new byte[blen];
            Utils.arrayset(diversifier, 0, diversifier.Length, id);
            // Password and salt are each stretched to a whole number of hash blocks. Example: with
            // a 32-byte block, an 18-byte password becomes 32 bytes.
            byte[] tmppass = new byte[roundup(password.Length, blen)];
            byte[] tmpsalt = new byte[roundup(salt.Length, blen)];
            fill(tmppass, password);
            fill(tmpsalt, salt);
            byte[] to_hash = Utils.arraysconcat(new byte[][] { diversifier, tmpsalt, tmppass });
            // The key length is the hash size; no keylen truncation applies on this path.
            return RepHash(hasher, iter, to_hash);
        }

        /// <summary>
        /// Calculates Key from Pass-Phrase for HMAC Calculation
        /// </summary>
        /// <param name="hasher">Hasher for Key-calculation</param>
        /// <param name="salt">Salt</param>
        /// <param name="password">Pass-phrase in UTF-16 format</param>
        /// <param name="iter">Number of iterations</param>
        /// <param name="keylen">Key length</param>
        public static byte[] Pkcs12DeriveMACKey(Interface.Hasher hasher, byte[] salt, byte[] password, int iter, int keylen)
        {
            // GOST and DSTU 7564 hashers use the single-pass derivation above; all others use the
            // PKCS#12 derivation with ID 3 and keylen.
            if (hasher is Gost34311Hasher || hasher is Dstu7564Hasher)
                return Pkcs12DeriveGostMacKey(hasher, salt, password, iter);
            else
                return PBESha3DESCBC.Pkcs12Derive3DESKey(hasher, salt, password, iter, 3, keylen);
        }

        /// <summary>
        /// Packs content into PKCS#12 package
        /// </summary>
        /// <returns>PFX package in bynary format</returns>
        public byte[] Export()
        {
            // Replaces authSafe with a fresh plain-data object; the encoded list is stored in it
            // below.
            CMSContent seqencodings = (CMSContent)authSafe.CreateObject(CMSContent.getoid());
            if (seqencodings == null)
                throw new CryptoLibException("Wrong pfx.authSafe format");
            try
            {
                bytesink seq1encodings = new bytesink();
                authSafeSeq.Encode(seq1encodings);
                // The OID string names the hasher used for packages without DSTU keys.
                Interface.Hasher hasher = (Interface.Hasher)digestAlgorithm.CreateObject(hasDstuKeys ? Gost34311Hasher.getoid() : "1.3.14.3.2.26");
                // A new 32-byte salt each export means two exports of the same content never share
                // a MAC.
                macSalt.value = new Dstu4145Rng().NextBytes(32);
                // Fixed at 1000 regardless of any count set through SetPassword.
                iterations.value = 1000;

                byte[] pwdutf16 = Pkcs12PasswordFormat(pwd, 0);
                byte[] mackey = Pkcs12DeriveMACKey(hasher, macSalt.value,
                    pwdutf16, iterations.value, hasher.getHashSize());
                HMAC hmac = new HMAC(hasher);
                hmac.SetKey(mackey);
                byte[] encrpackages = seq1encodings.getBytes();
                // The MAC must cover exactly the bytes stored in authSafe, which Verify later
                // reads back.
                seqencodings.setBytes(encrpackages);
                digestValue.value = hmac.EvalHash(encrpackages);
                mac.updated();
                // Marks iterations as set so the optional field is written.
                iterations.updated();
                return EncodeByteArray();
            }
            catch (Interface.EEncode e)
            {
                throw new CryptoLibException(2006, "Can't encode AuthenticationSafe: " + e.Message);
            }
        }

        /// <summary>
        /// Verifies integity of the package
        /// </summary>
        /// <returns>true or false</returns>
        public bool Verify()
        {
            // Only a plain-data authSafe can be checked.
            if (!(authSafe.getObject() is CMSContent))
                throw new CryptoLibException(2006, "Wrong pfx.authSafe format");
            CMSContent seqencodings = (CMSContent)authSafe.getObject();
            Interface.Hasher hasher = (Interface.Hasher)digestAlgorithm.getObjectAnyway();
            byte[] pwdutf16 = Pkcs12PasswordFormat(pwd, 0);
            byte[] mackey = Pkcs12DeriveMACKey(hasher, macSalt.value, pwdutf16, iterations.value, hasher.getHashSize());
            // A hasher that is keyed by itself is used as the MAC directly; others are wrapped in
            // HMAC, matching how Export built the value.
            Interface.KeyedHasher khasher = (hasher is Interface.KeyedHasher) ? (Interface.KeyedHasher)hasher : new HMAC(hasher);
            khasher.SetKey(mackey);
            byte[] encrpackages = seqencodings.getBytes();
            byte[] valuemac = khasher.EvalHash(encrpackages);
            // Returns false, not an exception, when the password or content does not match.
            return Utils.Equals(digestValue.value, valuemac);
        }
    }
}
