using System;
using System.IO;
using System.Text;

namespace QuabeRex.Utils
{
	public static class FileUtil
	{
		public static readonly Encoding utf8NoBOM = new UTF8Encoding(false);

		public static string ReadAllText(string path, Encoding encoding = null)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			try
			{
				return File.ReadAllText(path, encoding ?? utf8NoBOM);
			}
			catch (Exception e)
			{
				MTDebug.LogError("FileUtil.ReadAllText " + path + ": " + e.Message);
				return null;
			}
		}

		public static byte[] ReadAllBytes(string path)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			try
			{
				return File.ReadAllBytes(path);
			}
			catch (Exception e)
			{
				MTDebug.LogError("FileUtil.ReadAllBytes " + path + ": " + e.Message);
				return null;
			}
		}

		public static bool WriteAllText(string path, string contents)
		{
			return WriteAllBytes(path, utf8NoBOM.GetBytes(contents ?? string.Empty));
		}

		public static bool WriteAllBytes(string path, byte[] bytes)
		{
			try
			{
				string dir = Path.GetDirectoryName(path);
				if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
				{
					Directory.CreateDirectory(dir);
				}
				File.WriteAllBytes(path, bytes);
				return true;
			}
			catch (Exception e)
			{
				MTDebug.LogError("FileUtil.WriteAllBytes " + path + ": " + e.Message);
				return false;
			}
		}

		/// <summary>
		/// Reads the file, or its temporary copy when a safe write stopped before the swap.
		/// </summary>
		public static byte[] SafeReadAllBytes(string path)
		{
			byte[] bytes = ReadAllBytes(path);
			if (bytes == null)
			{
				bytes = ReadAllBytes(path + ".tmp");
			}
			return bytes;
		}

		/// <summary>
		/// Writes a temporary copy first and then swaps it in, so a stop half way keeps the old
		/// file whole.
		/// </summary>
		public static bool SafeWriteAllBytes(string path, byte[] bytes)
		{
			string tmpPath = path + ".tmp";
			if (!WriteAllBytes(tmpPath, bytes))
			{
				return false;
			}
			try
			{
				File.Move(tmpPath, path, true);
				return true;
			}
			catch (Exception e)
			{
				MTDebug.LogError("FileUtil.SafeWriteAllBytes " + path + ": " + e.Message);
				return false;
			}
		}

		public static bool SafeWriteAllText(string path, string contents)
		{
			return SafeWriteAllBytes(path, utf8NoBOM.GetBytes(contents ?? string.Empty));
		}

		/// <summary>
		/// Renames the file within its folder.
		/// </summary>
		public static bool RenameFile(string path, string newName)
		{
			try
			{
				string newPath = Path.Combine(Path.GetDirectoryName(path), newName);
				File.Move(path, newPath, true);
				return true;
			}
			catch (Exception e)
			{
				MTDebug.LogError("FileUtil.RenameFile " + path + ": " + e.Message);
				return false;
			}
		}
	}
}
