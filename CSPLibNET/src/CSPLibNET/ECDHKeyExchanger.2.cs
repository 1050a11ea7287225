/*
 * Performs DSTU 4145 elliptic-curve key agreement, reusing the curve, hash and DKE settings
 * inherited from Dstu4145Signer, and wraps a symmetric key under the agreed key. EvalKEK turns the
 * peer's encoded public key into a curve point and combines it with the caller's private key and
 * the UKM. EncryptKeyAgree and DecryptKeyAgree both call it first, then use the result as the GOST
 * 28147 key for a MAC and for simple-replacement encryption. The wrapped form is the encrypted key
 * followed by the MAC.
 */
using System;
namespace CSPLibNET2
{
    

    public class ECDHKeyExchanger : Dstu4145Signer, Interface.KeyExchanger, Interface.StoreDKE
    {
		public byte[] dke;
		public ECDHKeyExchanger():base(Dstu4145Signer.HashType.WithGost34311, true)
		{
		}
		
		/// <summary>
		/// Returns an instance from the default constructor, so parameters held by this object are
		/// not carried into the clone.
		/// </summary>
		public override System.Object Clone()
		{
			return new ECDHKeyExchanger();
		}
		
		public static System.String getoid()
		{
			return "1.2.804.2.1.1.1.1.3.3";
		}
		
		public override System.String getSignerOID()
		{
			return getoid();
		}
		
		public override System.String getOID()
		{
			return getoid();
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
		public override bool ValidateParameters(Codec @params)
		{
			// A zero field degree means no curve has been loaded yet. The first accepted parameter
			// object is copied in; after that only an object with an identical encoding is
			// accepted.
			if (@params is ECDHKeyExchanger || @params is Dstu4145Signer)
			{
				if (parM.value == 0)
				{
					CopyFrom(@params);
					return true;
				}
				else
					return (Codec.Equals(@params.getEncoded(), getEncoded()));
			}
			return false;
		}

        /// <summary>
        /// EvalKEK passes the UKM to ECDHKeyAgreement without checking it against this size.
        /// </summary>
        public virtual int sizeofUKM()
		{
			return 8;
		}
		public virtual byte[] EvalKEK(byte[] publicKey, byte[] privateKey, byte[] ukm, int kekSize)
		{
			Dstu4145 cryptocontext = getCryptoContext();
			try
			{
				
				// The peer key goes through the inherited signer's public-key codec and then point
				// decompression, so it must be in the compressed form that the codec produces.
				byte[] V_x = new Dstu4145Signer.PublicKey(this).decode(publicKey);
                BinaryBuffer k_i = new BinaryBuffer(privateKey);
                ECPointBB V_xy = cryptocontext.decompressPoint(new BinaryBuffer(V_x));
                return cryptocontext.ECDHKeyAgreement(getDKE(), null, k_i, V_xy, ukm);
			}
			catch (System.Exception e)
			{
				throw new CryptoLibException(2044, "DALNEZAKeyExchange.EvalSharedSecret: " + e);
			}
		}
        public virtual byte[] EncryptKeyAgree(byte[] key, byte[] publicKey, Interface.PrivateKeyInfo privateKey, byte[] ukm)
        {
            // The key agreed here serves as the key for both the MAC and the cipher below.
            byte[] K_K1;			
            K_K1 = EvalKEK(publicKey, privateKey.getBytes(), ukm, 32);
            Gost28147MAC hashF = new Gost28147MAC(getDKE(), K_K1);
            // The MAC is computed over the plaintext key, so DecryptKeyAgree can only check it
            // after decrypting.
            hashF.processBuffer(key, 0, key.Length);
            byte[] mac = Utils.toByteArray(hashF.getMAC());
            // Encryption runs in place, so it works on a copy to leave the caller's key unchanged.
            byte[] K_e = Utils.getCopy(key);
            Gost28147SimpleReplace cypher = new Gost28147SimpleReplace(getDKE(), K_K1, true);
            cypher.processBuffer(K_e, 0, K_e.Length);
            return Codec.concat(K_e, mac);
        }
        public virtual byte[] DecryptKeyAgree(byte[] key, byte[] publicKey, Interface.PrivateKeyInfo privateKey, byte[] ukm)
        {
            byte[] K_K1;
            
            K_K1 = EvalKEK(publicKey, privateKey.getBytes(), ukm, 32);
            // The last 8 bytes are taken as the MAC and the rest as ciphertext; this reverses the
            // key-then-MAC concatenation made by EncryptKeyAgree.
            byte[] mac = Codec.subarray(key, key.Length - 8, 8);
            byte[] k_e = Codec.subarray( key, 0, key.Length - 8);
            Gost28147SimpleReplace cypher = new Gost28147SimpleReplace(getDKE(), K_K1, false);
            cypher.processBuffer(k_e, 0, k_e.Length);
            Gost28147MAC hashF = new Gost28147MAC(getDKE(), K_K1);
            hashF.processBuffer(k_e, 0, k_e.Length);
            // The MAC is recomputed over the decrypted key. A mismatch throws EWrongMAC, so a
            // wrong key pair, wrong UKM or altered input returns no data.
            if (!Codec.Equals(Utils.toByteArray(hashF.getMAC()), mac))
            {
                throw new Interface.EWrongMAC("ECDHKeyExchanger.");
            }
            return k_e;
        }
        public System.String GetKeyExchangerOID()
        {
            return getoid();
        }

        public static ECDHKeyExchanger factory = new ECDHKeyExchanger();
    }
}
