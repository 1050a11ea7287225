/*
 * Holds a DSTU 4145 curve as an encodable sequence and uses it for ECDH key agreement and key
 * wrapping. The sequence fields are m, the reduction polynomial, A, B, G, N, H and an optional
 * hasher that carries a DKE. They are filled from a standard parameter-set number by init(int), or
 * converted from a Dstu4145Signer by init(signer). ValidateParameters decides whether to adopt an
 * offered parameter set or compare against it. getCryptoContext rebuilds a Dstu4145 context from
 * the stored fields each time. EvalKEK uses that context to derive the key-encryption key, and
 * EncryptKeyAgree/DecryptKeyAgree wrap and unwrap a 32-byte key with it. The S-box comes from the
 * hasher's DKE when the hasher is present, and from the default DKE otherwise.
 */
using System;

namespace CSPLibNET2
{
    

    public class ECDHKeyExchanger5:Sequence, Interface.KeyExchanger, Interface.StoreOid
    {
		public override System.Object Clone()
		{
			return new ECDHKeyExchanger5();
		}
		public static System.String getoid()
		{
			return "1.2.804.2.1.1.1.1.3.5";
		}
        public virtual System.String getOID()
        {
            return getoid();
        }
        public virtual void setOID(System.String _oid) { }
        /// <summary> DSTU 4145 parameter set constant</summary>
        public int stdId = - 1;
		
		/// <summary> GF(2^m), module</summary>
		public ShortInteger parM = new ShortInteger();
		
		/// <summary> Fr polynomial coefficients</summary>
		public LongInteger parFR = new LongInteger();
		
		/// <summary> Curve params &nbsp  a</summary>
		public ShortInteger parA = new ShortInteger();
		
		/// <summary> Curve params &nbsp b</summary>
		public OctetString parB = new OctetString();
		
		/// <summary> N point order</summary>	
		public LongInteger parN = new LongInteger();
		
		/// <summary> field generator - compressed</summary>
		public OctetString parG = new OctetString();
		
		/// <summary> N point cofactor</summary>	
		public ShortInteger parH = new ShortInteger();

		/// <summary> KEK calculation hasher</summary>	
		public Gost34311Hasher hasher = new Gost34311Hasher();
		
		/// <summary> Core constructor
		/// </summary>
		public ECDHKeyExchanger5()
		{
			// The order of these add calls sets the element order in the encoding, so G comes
			// before N even though the fields are declared the other way round.
			add(parM);
			add(parFR);
			add(parA);
			add(parB);
			add(parG);
			add(parN);
			add(parH);
			// The hasher is added last and marked optional, so encodings without a DKE remain
			// valid.
			add(hasher); optional();

            parB.@in(2);
		}

        /// <summary>
        /// An octet-string codec for public keys. The rev flag decides whether bytes are reversed
        /// between the raw and encoded forms; by default it follows the enclosing object's
        /// dstuformat.
        /// </summary>
        internal class PublicKey : CSPLibNET2.OctetString
        {
            public PublicKey(ECDHKeyExchanger5 enclosingInstance)
                : this(enclosingInstance, enclosingInstance.dstuformat)
            {
                InitBlock(enclosingInstance);
            }

            public PublicKey(ECDHKeyExchanger5 enclosingInstance, bool _dstuformat)
            {
                InitBlock(enclosingInstance);
                rev = _dstuformat;
            }

            private void InitBlock(ECDHKeyExchanger5 enclosingInstance) { Enclosing_Instance = enclosingInstance; }

            public bool rev = true;
            public byte[] decode(byte[] encodedValue)
            {
                DecodeByteArray(encodedValue);
                return Codec.reverse(this.value, rev);
            }
            public byte[] encode(byte[] rawValue)
            {
                value = Codec.reverse(rawValue, rev);
                return EncodeByteArray();
            }
            private ECDHKeyExchanger5 Enclosing_Instance;
        }

		/// <summary> Tests if this Codec's attributes has the same type 
		/// and values as the specified reference object. Attributes with
		/// the default values are tested as absent ones.
		/// </summary>
		/// <param name="params">the Object to compare with
		/// </param>
		/// <returns> true if all attributes are equal, or
		/// the specified Object is one of the default values,
		/// or false otherwise.
		/// </returns>
		public virtual bool ValidateParameters(Codec @params)
		{
			// Another ECDHKeyExchanger5 is adopted when nothing is loaded yet (m is 0); otherwise
			// it must encode identically.
			if (@params is ECDHKeyExchanger5)
			{
				if (parM.value == 0)
				{
					CopyFrom(@params);
					return true;
				}
				else
					return (Codec.Equals(@params.getEncoded(), getEncoded()));
			}
			else if (@params is Dstu4145Signer)
			{
				// Signer parameters are converted through init. When a curve is already loaded,
				// the signer is converted into a temporary instance, and that instance's
				// ValidateParameters compares its encoding with this one. On a match, the signer's
				// byte-order flag is taken over.
				if (parM.value == 0)
				{
					init((Dstu4145Signer) @params);
					return true;
				}
				else
				{
					ECDHKeyExchanger5 efv = new ECDHKeyExchanger5();
					efv.init((Dstu4145Signer) @params);
					if (efv.ValidateParameters(this))
					{
						dstuformat = efv.dstuformat;
						return true;
					}
				}
			}
			return false;
		}
		/// <summary> Getter method</summary>
		public virtual Interface.Hasher getHasher()
		{
			return hasher;
		}
        /// <summary> ONLY parM precision needed for reduction vector calculaction 
        /// </summary>
        public static byte[] PolyToInteger(int polyn, int[] poly)
        {
            // The first entry is the highest exponent, so the buffer has (poly[0]+8)/8 bytes. Each
            // exponent sets bit e%8 of byte e/8, and XOR makes a repeated exponent cancel.
            // Example: poly {9,0,3} with polyn 3 gives two bytes, 0x09 and 0x02.
            byte[] bres = new byte[(poly[0] + 8) / 8];
            for (int j = 0; j < polyn; j++)
            {
                bres[poly[j] / 8] ^= (byte)(1 << (poly[j] % 8));
            }
            return bres;
        }
		protected internal static readonly byte[] IV0 = { 0x4A, 0xDD, 0xa2, 0x2c, 0x79, 0xe8, 0x21, 0x05 };
		

        /// <summary> field generator - uncompressed</summary>
        protected internal void setG(byte[] x, byte[] y)
        {
            // The uncompressed point is stored as 0x04 followed by n bytes of x and n bytes of y,
            // with n=(m+8)/8.
            int n = (parM.value + 8) / 8;
            parG.value = new byte[n * 2 + 1];
            parG.value[0] = (byte)4;
            Array.Copy(x, 0, parG.value, 1, n);
            Array.Copy(y, 0, parG.value, 1 + n, n);
        }
        /// <summary> field generator - compressed</summary>
        protected internal void setG(byte[] cg)
        {
            int n = (parM.value + 8) / 8;
            parG.value = new byte[n + 1];
            // The compressed point is stored as 0x02 followed by n bytes. getCryptoContext detects
            // this shorter form by its length and decompresses it.
            parG.value[0] = (byte)2;
            Array.Copy(cg, 0, parG.value, 1, n);
        }
        /// <summary> Initialization procedure</summary>
        /// <param name="paramsid">is no more then 4</param>
        public void init(int paramsid)
        {
            Dstu4145Params p = new Dstu4145Params(paramsid);
            stdId = paramsid;
            parM.value = p.n;
            int n = (parM.value + 8) / 8;
            int[] polyn = new int[] { p.n, 0, p.k1, p.k2, p.k3 };
            // A nonzero k2 means a pentanomial, so five exponents are encoded; otherwise the
            // trinomial uses only m, 0 and k1.
            parFR.value = ECDHKeyExchanger5.PolyToInteger(p.k2 > 0 ? 5 : 3, polyn);
            parA.value = p.A;
            parB.value = Codec.subarray(p.B.toByteArray(), 0, n);
            parN.value = Codec.subarray(p.N.toByteArray(), 0, n);
            parH.value = 1;
            setG(Codec.subarray(p.P.x.toByteArray(), 0, n), Codec.subarray(p.P.y.toByteArray(), 0, n));
            // Standard parameter sets carry no DKE, so the hasher is cleared and left absent from
            // the encoding.
            hasher.setDKE(null);
            hasher.optional();
            updated();
        }
        protected internal bool dstuformat = true;
        public virtual ECDHKeyExchanger5 init(Dstu4145Signer @params)
        {
            switch (@params.curveNamedOrCommon.index)
            {
                
                case 0: 
                    try
                    {
                        // For a named curve, the last arc of the curve OID is the parameter-set
                        // number passed to init(int). An OID that cannot be read that way is
                        // reported as error 1013.
                        stdId = (int)@params.namedCurve.getValues().getLastElement();
                    }
                    catch (System.Exception)
                    {
                        throw new CryptoLibException(1013, "ECDHKeyExchanger5: unacceptable namedCurve");
                    }
                    init(stdId);
                    dstuformat = @params.dstuformat;
                    break;

                case 1: 					
                    stdId = - 1;
                    parM.value = @params.parM.value;
                    // The signer's explicit polynomial is rebuilt as {m, 0, k, i, j}. It is
                    // treated as a trinomial when j is 0.
                    int[] polyn = new int[] { parM.value, 0, @params.polyk.value, @params.polyi.value, @params.polyj.value };
                    parFR.value = ECDHKeyExchanger5.PolyToInteger(@params.polyj.value > 0 ? 5 : 3, polyn);
                    parA.value = @params.parA.value;
                    parB.value = Utils.clone(@params.parB.value);
                    byte[] c = Utils.clone(@params.parBP.value);
                    // In DSTU byte order, B and the compressed base point are stored reversed, so
                    // they are flipped into the order the context expects.
                    if (@params.dstuformat)
                    {
                        parB.value = Codec.reverse(parB.value);
                        c = Codec.reverse(c);
                    }
                    setG(c);
                    parN.value = Utils.clone(@params.parN.value);
                    parH.value = 1;
                    break;

                default: 
                    throw new CryptoLibException(1013, "ECDHKeyExchanger5: unacceptable parameters");
                
            }				
            // The signer's DKE is copied only when its hasher element is present; otherwise this
            // hasher stays optional and the default DKE is used later.
            if (!@params.hasherObject().isupdated())
            {
                hasher.optional(); // not present
            }
            else
            {
                hasher.setDKE(@params.getDKE());
                hasher.updated();
            }
            updated();
            return this;
        }
        /// <summary> Generates current cryptocontext that is neccessary for elliptic curve
        /// cryptosystem
        /// </summary>
        protected internal virtual Dstu4145 getCryptoContext()
        {
            Dstu4145 cryptocontext = null;
            int[] k = new int[6];
            int j = 0;
            // Scans bits 0..m of the polynomial and records up to six set positions in ascending
            // order. Finding six stops the scan, and the check below then rejects the polynomial.
            for (int i = 0; i <= parM.value; i++)
            {
                if ((((Utils.byteToInt(parFR.value[i / 8])) >> (i % 8)) & 1) != 0)
                    k[j++] = i;
                if (j > 5)
                    break;
            }
            // Only a trinomial or pentanomial whose lowest bit is 0 and whose highest bit is m is
            // accepted. Example: bits {0,3,9} give j=3, m=9, and the context is built with middle
            // exponent 3.
            if (!((j == 3 || j == 5) && k[0] == 0 && k[j - 1] == parM.value))
                throw new CryptoLibException(2048, "ECDHKeyExchanger5: unacceptable ECDH parameters");
            try
            {
                if (j == 3)
                    cryptocontext = new Dstu4145(parM.value, k[1], 0, 0, parA.value, new BinaryBuffer(parB.value));
                else
                    cryptocontext = new Dstu4145(parM.value, k[3], k[2], k[1], parA.value, new BinaryBuffer(parB.value));

                int nh = (parM.value + 7) / 8;
                ECPointBB BP = new ECPointBB();
                // A stored G shorter than 2*nh+1 bytes is compressed. It is decompressed here and
                // written back in uncompressed form, so calling this method can change this
                // object's encoding.
                if (parG.value.Length < (nh * 2 + 1))
                {
                    BP = cryptocontext.decompressPoint(new BinaryBuffer(Codec.subarray(parG.value,
                        1, nh)));
                    setG(Codec.subarray(BP.x.toByteArray(), 0, nh), Codec.subarray(BP.y.toByteArray(), 0, nh));
                }
                else
                {
                    BP.x = new BinaryBuffer(Codec.subarray(parG.value, 1, nh));
                    BP.y = new BinaryBuffer(Codec.subarray(parG.value, 1 + nh, nh));
                }
                cryptocontext.setN(new BinaryBuffer(parN.value));
                cryptocontext.setBP(BP);
                return cryptocontext;
            }
            catch (System.Exception ex)
            {
                throw new CryptoLibException(2048, "Dstu4145Signer.getCryptoContext: " + ex);
            }
        }

        public virtual int sizeofUKM()
		{
			return 64;
		}
		public virtual byte[] EvalKEK(byte[] publicKey, byte[] privateKey, byte[] ukm, int kekSize)
		{
			Dstu4145 cryptocontext = getCryptoContext();
			try
			{
				
				// The peer key is decoded with the current byte-order flag and then decompressed
				// into a full point on this curve.
				byte[] V_x = new PublicKey(this).decode(publicKey);
                byte[] k_sbox = Gost28147Cypher.dke2sbox(hasher.isupdated()?hasher.getDKE():Gost28147Cypher.defaultdke);
                BinaryBuffer k_i = new BinaryBuffer(privateKey);
                ECPointBB V_xy = cryptocontext.decompressPoint(new BinaryBuffer(V_x));
                return cryptocontext.ECDHCalculateKEK(k_sbox, null, k_i, V_xy, ukm);
			}
			catch (System.Exception e)
			{
				throw new CryptoLibException(2046, "ECDHKeyExchanger5.EvalSharedSecret: " + e);
			}
		}
        /// <summary> Encrypts a symmetric key on the key encryption key (using specified key encryption algorithm)
        /// </summary>
        public virtual byte[] EncryptKeyAgree(byte[] key, byte[] publicKey, Interface.PrivateKeyInfo privateKey, byte[] ukm)
        {
            byte[] K_K1;
            byte[] sessionKey = key, imitoned, result_K;
			
            // A shorter key is zero-padded to 32 bytes, so DecryptKeyAgree returns 32 bytes rather
            // than the original length.
            if (key.Length != 32)
            {
                sessionKey = new byte[32];
                Array.Copy(key, 0, sessionKey, 0, key.Length);
            }
            K_K1 = EvalKEK(publicKey, privateKey.getBytes(), ukm, 32);
            // Layout: bytes 0..7 hold a random IV, then the 32-byte key, then 4 MAC bytes. For a
            // 32-byte key that is 44 bytes in total.
            imitoned = new byte[(sessionKey.Length + 12)];
            Array.Copy(sessionKey, 0, imitoned, 8, sessionKey.Length);
            byte[] k_sbox = Gost28147Cypher.dke2sbox(hasher.isupdated() ? hasher.getDKE() : Gost28147Cypher.defaultdke);
            Gost28147MAC hashF = new Gost28147MAC(k_sbox, K_K1);
            hashF.processBuffer(imitoned, 8, sessionKey.Length);
            // Only the first 4 bytes of the MAC are kept; DecryptKeyAgree compares exactly 4
            // bytes.
            Array.Copy(Utils.toByteArray(hashF.getMAC()), 0, imitoned, 8 + sessionKey.Length, 4);
			
            result_K = new Dstu4145Rng().NextBytes(8);
            Array.Copy(result_K, 0, imitoned, 0, 8);
			
            // The first pass encrypts the key and MAC under the random IV and leaves the IV itself
            // in clear.
            Gost28147FeedbackGamming cypher = new Gost28147FeedbackGamming(k_sbox, K_K1, result_K, true);
            cypher.processBuffer(imitoned, 8, sessionKey.Length + 4);
			
            // The whole buffer is reversed and then encrypted again under the fixed IV0, which
            // also hides the random IV. DecryptKeyAgree undoes these steps in the opposite order.
            Codec.reverseArray(imitoned);
            cypher = new Gost28147FeedbackGamming(k_sbox, K_K1, IV0, true);
            cypher.processBuffer(imitoned, 0, imitoned.Length);
            return imitoned;
        }
        public virtual byte[] DecryptKeyAgree(byte[] key, byte[] publicKey, Interface.PrivateKeyInfo privateKey, byte[] ukm)
        {
            byte[] K_K1;
            K_K1 = EvalKEK(publicKey, privateKey.getBytes(), ukm, 32);
            byte[] imitoned = Utils.clone(key), result_K;

            byte[] k_sbox = Gost28147Cypher.dke2sbox(hasher.isupdated() ? hasher.getDKE() : Gost28147Cypher.defaultdke);
            Gost28147FeedbackGamming cypher = new Gost28147FeedbackGamming(k_sbox, K_K1, IV0, false);
            cypher.processBuffer(imitoned, 0, imitoned.Length);

            // After removing the outer layer, the buffer is reversed back so that the random IV is
            // again in the first 8 bytes.
            Codec.reverseArray(imitoned);
            result_K = new byte[8];
            Array.Copy(imitoned, 0, result_K, 0, 8);
            cypher = new Gost28147FeedbackGamming(k_sbox, K_K1, result_K, false);
            cypher.processBuffer(imitoned, 8, imitoned.Length - 8);
            Gost28147MAC hashF = new Gost28147MAC(k_sbox, K_K1);
            // The MAC covers the bytes between the IV and the last 4 bytes. Example: a 44-byte
            // input gives a 32-byte key, bytes 8..39, compared against bytes 40..43.
            hashF.processBuffer(imitoned, 8, imitoned.Length - 12);
            if (!Utils.Equals(Codec.subarray(imitoned, imitoned.Length - 4, 4), Utils.toByteArray(hashF.getMAC()), 4))
            {
                throw new Interface.EWrongMAC("ECDHKeyExchanger5.");
            }
            return Codec.subarray(imitoned, 8, imitoned.Length - 12);
        }
        public System.String GetKeyExchangerOID()
		{
			return getoid();
		}
		
		public static ECDHKeyExchanger5 factory = new ECDHKeyExchanger5();

    }
}
