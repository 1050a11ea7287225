/*
 * Processes each block on its own with the base cipher, encrypting or decrypting according to the
 * direction set by init.
 */
namespace CSPLibNET2
{
	public class Dstu7624ModeECB : Dstu7624Mode
	{
		public Dstu7624ModeECB(int l, int k) : base(l, k)
		{
		}

		public Dstu7624ModeECB(int l, int k, byte[][] sbox) : base(l, k, sbox)
		{
		}

		protected override byte[] processBlock(byte[] src)
		{
			if (encryption)
			{
				return encrypt(src);
			}
			return decrypt(src);
		}
	}
}
