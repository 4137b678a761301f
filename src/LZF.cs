using System;
using System.IO;

/// <summary>
/// LZF decompression (the liblzf format): a control byte below 32 starts a run of that many plus
/// one literal bytes; any other is a back reference of (ctrl >> 5) + 2 bytes, with 7 meaning
/// that a length byte follows, at a distance of ((ctrl &amp; 31) &lt;&lt; 8) + next byte + 1.
/// </summary>
public class LZF
{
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
