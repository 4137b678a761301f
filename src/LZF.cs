using System;
using System.IO;

/// <summary>
/// LZF compression (the liblzf format): a control byte below 32 starts a run of that many plus
/// one literal bytes; any other is a back reference of (ctrl >> 5) + 2 bytes, with 7 meaning
/// that a length byte follows, at a distance of ((ctrl &amp; 31) &lt;&lt; 8) + next byte + 1.
/// </summary>
public class LZF
{
	private const int HASH_LOG = 14;
	private const int MAX_LITERAL = 32;
	private const int MAX_OFFSET = 1 << 13;
	private const int MAX_MATCH = 264;

	public byte[] CompressBytes(byte[] input, int length)
	{
		int[] head = new int[1 << HASH_LOG];
		for (int h = 0; h < head.Length; h++)
		{
			head[h] = -1;
		}
		MemoryStream output = new MemoryStream(length / 2 + 16);
		int literalStart = 0;
		int i = 0;
		while (i < length)
		{
			if (i + 2 < length)
			{
				int slot = Hash(input[i], input[i + 1], input[i + 2]);
				int reference = head[slot];
				head[slot] = i;
				if (reference >= 0 && i - reference - 1 < MAX_OFFSET
					&& input[reference] == input[i] && input[reference + 1] == input[i + 1] && input[reference + 2] == input[i + 2])
				{
					int matchLength = 3;
					int maxLength = Math.Min(MAX_MATCH, length - i);
					while (matchLength < maxLength && input[reference + matchLength] == input[i + matchLength])
					{
						matchLength++;
					}
					WriteLiterals(output, input, literalStart, i);
					int offset = i - reference - 1;
					int len = matchLength - 2;
					if (len < 7)
					{
						output.WriteByte((byte)((len << 5) | (offset >> 8)));
					}
					else
					{
						output.WriteByte((byte)((7 << 5) | (offset >> 8)));
						output.WriteByte((byte)(len - 7));
					}
					output.WriteByte((byte)offset);
					i += matchLength;
					literalStart = i;
					continue;
				}
			}
			i++;
		}
		WriteLiterals(output, input, literalStart, length);
		return output.ToArray();
	}

	public byte[] DecompressBytes(byte[] input, int length)
	{
		byte[] output = new byte[Math.Max(16, length * 4)];
		int op = 0;
		int ip = 0;
		while (ip < length)
		{
			int ctrl = input[ip++];
			if (ctrl < 32)
			{
				int count = ctrl + 1;
				if (ip + count > length)
				{
					throw new InvalidDataException("LZF: literal run past the end of the input");
				}
				output = Reserve(output, op + count);
				Array.Copy(input, ip, output, op, count);
				ip += count;
				op += count;
			}
			else
			{
				int len = ctrl >> 5;
				if (len == 7)
				{
					if (ip >= length)
					{
						throw new InvalidDataException("LZF: truncated back reference");
					}
					len += input[ip++];
				}
				if (ip >= length)
				{
					throw new InvalidDataException("LZF: truncated back reference");
				}
				int reference = op - ((ctrl & 31) << 8) - input[ip++] - 1;
				if (reference < 0)
				{
					throw new InvalidDataException("LZF: back reference before the start");
				}
				len += 2;
				output = Reserve(output, op + len);
				for (int k = 0; k < len; k++)
				{
					output[op++] = output[reference++];
				}
			}
		}
		byte[] result = new byte[op];
		Array.Copy(output, result, op);
		return result;
	}

	private static int Hash(byte a, byte b, byte c)
	{
		uint v = (uint)((a << 16) | (b << 8) | c);
		return (int)(unchecked(v * 2654435761u) >> (32 - HASH_LOG));
	}

	private static void WriteLiterals(MemoryStream output, byte[] input, int start, int end)
	{
		while (start < end)
		{
			int count = Math.Min(MAX_LITERAL, end - start);
			output.WriteByte((byte)(count - 1));
			output.Write(input, start, count);
			start += count;
		}
	}

	private static byte[] Reserve(byte[] buffer, int size)
	{
		if (size <= buffer.Length)
		{
			return buffer;
		}
		byte[] bigger = new byte[Math.Max(size, buffer.Length * 2)];
		Array.Copy(buffer, bigger, buffer.Length);
		return bigger;
	}
}
