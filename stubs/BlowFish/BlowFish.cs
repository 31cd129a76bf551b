// Stands in for BlowFishCS.BlowFish (a Blowfish cipher class): ECB encryption and decryption, handing on
// to BouncyCastle's BlowfishEngine. The key is given as hex text (each two digits one byte) or as bytes.
// Data is padded with zero bytes to whole 8-byte blocks; decryption strips trailing zero bytes.
using System;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

namespace BlowFishCS
{
	public class BlowFish
	{
		private const int BlockSize = 8;
		private readonly byte[] key;

		public BlowFish(string hexKey) : this(Convert.FromHexString(hexKey))
		{
		}

		public BlowFish(byte[] key)
		{
			this.key = (byte[])key.Clone();
		}

		public byte[] Encrypt_ECB(byte[] data)
		{
			byte[] buffer = new byte[(data.Length + BlockSize - 1) / BlockSize * BlockSize];
			Array.Copy(data, buffer, data.Length);
			Run(true, buffer);
			return buffer;
		}

		/// <summary>Data whose length is not a whole number of blocks loses its incomplete tail.</summary>
		public byte[] Decrypt_ECB(byte[] data)
		{
			byte[] buffer = new byte[data.Length / BlockSize * BlockSize];
			Array.Copy(data, buffer, buffer.Length);
			Run(false, buffer);
			int length = buffer.Length;
			while (length > 0 && buffer[length - 1] == 0)
				length--;
			Array.Resize(ref buffer, length);
			return buffer;
		}

		private void Run(bool encrypt, byte[] buffer)
		{
			var engine = new BlowfishEngine();
			engine.Init(encrypt, new KeyParameter(key));
			for (int i = 0; i < buffer.Length; i += BlockSize)
				engine.ProcessBlock(buffer, i, buffer, i);
		}
	}
}
