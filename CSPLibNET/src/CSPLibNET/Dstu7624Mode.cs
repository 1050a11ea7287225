/*
 * Provides a base for DSTU 7624 block cipher modes that encrypt or decrypt a whole message in one
 * call. init passes the key to the base cipher, records the direction and sets the block-sized
 * state from the IV or to zeros. doFinal then checks the setup and lengths, sends every full block
 * through the subclass's processBlock and any leftover bytes through processLastBlock. It clears
 * the initialized flag at the end, so init must run again before the next doFinal.
 */
namespace CSPLibNET2
{
	public abstract class Dstu7624Mode : Dstu7624
	{
		protected bool encryption;

		protected bool initialized;

		protected byte[] state;

		protected abstract byte[] processBlock(byte[] src);

		protected Dstu7624Mode(int l, int k, byte[][] sbox) : base(l, k, sbox)
		{
		}

		protected Dstu7624Mode(int l, int k) : base(l, k)
		{
		}

		public virtual void init(byte[] key, bool encryption, byte[] iv)
		{
			init(key);
			this.encryption = encryption;
			initialized = true;
			if (iv != null)
			{
				if (iv.Length != getBlockSize())
				{
					throw new CryptoLibException("Invalid length of IV");
				}
				state = Utils.clone(iv);
				return;
			}
			// With no IV, the state is one block of zero bytes.
			state = new byte[getBlockSize()];
			Utils.arrayset(state, (byte)0);
		}

		public int getMinOutputLength(int inputLen)
		{
			return inputLen;
		}

		public int processFullBlocks(byte[] input, int inputOffset, int inputLen, byte[] output, int outputOffset)
		{
			int blockSize = getBlockSize();
			byte[] block = new byte[blockSize];
			int processed = 0;
			int remaining = inputLen;
			// Only whole blocks are processed: with blockSize 16 and inputLen 40, two blocks run,
			// 32 is returned and 8 bytes are left for the caller.
			while (remaining >= blockSize)
			{
				Utils.bytearraycopy(input, inputOffset + processed, block, 0, blockSize);
				Utils.bytearraycopy(processBlock(block), 0, output, outputOffset + processed, blockSize);
				processed += blockSize;
				remaining -= blockSize;
			}
			return processed;
		}

		public void ProcessBlocks(byte[] data)
		{
			// Works in place and throws when data.Length is not a multiple of the block size.
			if (processFullBlocks(data, 0, data.Length, data, 0) != data.Length)
			{
				throw new CryptoLibException("ProcessBlocks: non block aligned input");
			}
		}

		public int doFinal(byte[] input, int inputOffset, int inputLen, byte[] output, int outputOffset)
		{
			if (!initialized)
			{
				throw new CryptoLibException("Algorithm isn't initialized");
			}
			if (!checkInputLength(inputLen))
			{
				throw new CryptoLibException("Wrong input data length");
			}
			if (output.Length - outputOffset < getMinOutputLength(inputLen))
			{
				throw new CryptoLibException("Too small buffer length for output data");
			}
			int processed = processFullBlocks(input, inputOffset, inputLen, output, outputOffset);
			int remaining = inputLen - processed;
			// With the default checkInputLength, nothing remains here; only subclasses that accept
			// partial lengths reach processLastBlock.
			if (remaining > 0)
			{
				byte[] lastBlock = new byte[remaining];
				Utils.bytearraycopy(input, inputOffset + processed, lastBlock, 0, remaining);
				lastBlock = processLastBlock(lastBlock);
				Utils.bytearraycopy(lastBlock, 0, output, outputOffset + processed, lastBlock.Length);
				processed += lastBlock.Length;
			}
			// After this, doFinal throws until init is called again.
			initialized = false;
			return processed;
		}

		public byte[] doFinal(byte[] input, int inputOffset, int inputLen)
		{
			int minOutputLength = getMinOutputLength(inputLen);
			byte[] output = new byte[minOutputLength];
			minOutputLength = doFinal(input, inputOffset, inputLen, output, 0);
			// Trims the output when processLastBlock returned fewer bytes than it was given.
			if (minOutputLength >= output.Length)
			{
				return output;
			}
			return Utils.subarray(output, 0, minOutputLength);
		}

		public byte[] doFinal(byte[] input)
		{
			return doFinal(input, 0, input.Length);
		}

		public bool isEncryption()
		{
			return encryption;
		}

		/// <summary>
		/// Hook for modes that treat a final partial block differently.
		/// </summary>
		protected virtual byte[] processLastBlock(byte[] src)
		{
			return processBlock(src);
		}

		/// <summary>
		/// By default, only input whose length is a whole number of blocks is accepted.
		/// </summary>
		protected virtual bool checkInputLength(int inputLen)
		{
			return inputLen % getBlockSize() == 0;
		}
	}
}
