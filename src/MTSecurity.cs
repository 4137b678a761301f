using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class MTSecurity
{
	/// <summary>
	/// Lower-case hex MD5 of the UTF-8 text.
	/// </summary>
	public static string Md5Sum(string text)
	{
		using (MD5 md5 = MD5.Create())
		{
			return ToHex(md5.ComputeHash(new UTF8Encoding(false).GetBytes(text)));
		}
	}

	/// <summary>
	/// Lower-case hex MD5 of the file's bytes, or null when it cannot be read.
	/// </summary>
	public static string Md5File(string path)
	{
		if (!File.Exists(path))
		{
			return null;
		}
		using (MD5 md5 = MD5.Create())
		using (FileStream stream = File.OpenRead(path))
		{
			return ToHex(md5.ComputeHash(stream));
		}
	}

	private static string ToHex(byte[] bytes)
	{
		StringBuilder builder = new StringBuilder(bytes.Length * 2);
		foreach (byte b in bytes)
		{
			builder.Append(b.ToString("x2"));
		}
		return builder.ToString();
	}
}
