/*
 * Byte input is packed little-endian into 32-bit words, encrypted in place on those words and
 * unpacked again. Decryption reverses this and checks the stored length, returning null for input
 * that cannot be such ciphertext. Null or empty input is returned as it is, and ciphertext is
 * always whole words, one word longer than the plain data needs.
 */
using System;
using System.Text;

namespace MTXxtea
{
	/// <summary>
	/// XXTEA block encryption (Wheeler and Needham, corrected Block TEA). The plain data's length
	/// is stored in its last word, and the key is the UTF-8 bytes of the key string cut or padded
	/// with zeros to 16 bytes.
	/// </summary>
	public static class MTXXTea
	{
		private const uint DELTA = 0x9E3779B9;
		private static readonly UTF8Encoding UTF8 = new UTF8Encoding(false);

		public static byte[] Encrypt(byte[] data, byte[] key)
		{
			if (data == null || data.Length == 0)
			{
				return data;
			}
			uint[] v = ToUInt32Array(data, true);
			uint[] k = ToUInt32Array(FixKey(key), false);
			// A 5-byte input packs into 2 words plus the length word, so the result is 12 bytes.
			return ToByteArray(Encrypt(v, k), false);
		}

		public static byte[] Encrypt(string data, string key)
		{
			return Encrypt(UTF8.GetBytes(data), UTF8.GetBytes(key));
		}

		public static byte[] Decrypt(byte[] data, byte[] key)
		{
			if (data == null || data.Length == 0)
			{
				return data;
			}
			// Ciphertext is always whole words, so any other length is rejected.
			if (data.Length % 4 != 0)
			{
				return null;
			}
			uint[] v = ToUInt32Array(data, false);
			uint[] k = ToUInt32Array(FixKey(key), false);
			return ToByteArray(Decrypt(v, k), true);
		}

		public static byte[] Decrypt(byte[] data, string key)
		{
			return Decrypt(data, UTF8.GetBytes(key));
		}

		/// <summary>
		/// Null when the data is not XXTEA output of this key.
		/// </summary>
		public static string DecryptToString(byte[] data, string key)
		{
			byte[] plain = Decrypt(data, key);
			if (plain == null)
			{
				return null;
			}
			return UTF8.GetString(plain);
		}

		private static uint MX(uint sum, uint y, uint z, int p, uint e, uint[] k)
		{
			// The key word index, (p & 3) ^ e, is always 0 to 3, so k must hold four words; FixKey
			// ensures this.
			return (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (k[p & 3 ^ e] ^ z);
		}

		private static uint[] Encrypt(uint[] v, uint[] k)
		{
			int n = v.Length - 1;
			if (n < 1)
			{
				return v;
			}
			uint z = v[n];
			uint y;
			uint sum = 0;
			uint e;
			int p;
			// Rounds shrink as blocks grow: 3 words give 6 + 17 = 23 rounds, and 53 words or more
			// give 6.
			int q = 6 + 52 / (n + 1);
			// Unchecked so that the word sums wrap modulo 2^32 instead of throwing in a checked
			// build.
			unchecked
			{
				while (0 < q--)
				{
					sum += DELTA;
					e = sum >> 2 & 3;
					for (p = 0; p < n; p++)
					{
						y = v[p + 1];
						z = v[p] += MX(sum, y, z, p, e, k);
					}
					y = v[0];
					// The last word wraps round to mix with the first, with p equal to n after the
					// loop.
					z = v[n] += MX(sum, y, z, p, e, k);
				}
			}
			return v;
		}

		private static uint[] Decrypt(uint[] v, uint[] k)
		{
			int n = v.Length - 1;
			if (n < 1)
			{
				return v;
			}
			uint z;
			uint y = v[0];
			uint sum;
			uint e;
			int p;
			int q = 6 + 52 / (n + 1);
			unchecked
			{
				// Starts from the sum that encryption ended on, q times DELTA mod 2^32, and steps
				// down to 0, running the same q rounds backwards.
				sum = (uint)(q * DELTA);
				while (sum != 0)
				{
					e = sum >> 2 & 3;
					// Words are undone last first, mirroring the encryption pass.
					for (p = n; p > 0; p--)
					{
						z = v[p - 1];
						y = v[p] -= MX(sum, y, z, p, e, k);
					}
					z = v[n];
					y = v[0] -= MX(sum, y, z, p, e, k);
					sum -= DELTA;
				}
			}
			return v;
		}

		private static byte[] FixKey(byte[] key)
		{
			if (key.Length == 16)
			{
				// The same array is returned, not a copy, when it is already 16 bytes long.
				return key;
			}
			byte[] fixedKey = new byte[16];
			Array.Copy(key, 0, fixedKey, 0, Math.Min(key.Length, 16));
			return fixedKey;
		}

		private static uint[] ToUInt32Array(byte[] data, bool includeLength)
		{
			int length = data.Length;
			// Rounds the byte count up to whole words, so 5 bytes give 2 words.
			int n = (length & 3) == 0 ? length >> 2 : (length >> 2) + 1;
			uint[] result;
			if (includeLength)
			{
				result = new uint[n + 1];
				// The byte count goes into an extra last word so that the padding can be cut off
				// after decryption.
				result[n] = (uint)length;
			}
			else
			{
				result = new uint[n];
			}
			for (int i = 0; i < length; i++)
			{
				// Byte i lands in word i/4 at bit 8*(i%4), so byte 4 is the low byte of word 1.
				result[i >> 2] |= (uint)data[i] << ((i & 3) << 3);
			}
			return result;
		}

		private static byte[] ToByteArray(uint[] data, bool includeLength)
		{
			int n = data.Length << 2;
			if (includeLength)
			{
				int m = (int)data[data.Length - 1];
				n -= 4;
				// The stored length must fit in the words before it with at most 3 padding bytes.
				// For example, 3 words leave 8 bytes before the length word, so only 5 to 8 pass,
				// and anything else returns null.
				if (m < n - 3 || m > n)
				{
					return null;
				}
				n = m;
			}
			byte[] result = new byte[n];
			for (int i = 0; i < n; i++)
			{
				// Takes each byte back out of its word, reversing ToUInt32Array.
				result[i] = (byte)(data[i >> 2] >> ((i & 3) << 3));
			}
			return result;
		}
	}
}
