/*
 * Builds a GOST 28147 cipher by loading the given S-box and then the key schedule for encryption
 * or decryption.
 */
namespace CSPLibNET2 {
    public class Gost28147SimpleReplace : Gost28147 {
        public Gost28147SimpleReplace(byte[] sbox, byte[] key, bool encryption) {
            setDKE(sbox);
            setRKE(key, encryption);
        }
    }
}
