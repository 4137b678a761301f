using UnityEngine;

namespace QuabeRex.Utils
{
	public static class AssetManager
	{
		/// <summary>
		/// A URL that WWW can load the file from: a path that is already a URL (as streaming
		/// assets inside an Android package) is kept, a plain path gets file://.
		/// </summary>
		public static string GetFileURL(string path)
		{
			if (path.Contains("://"))
			{
				return path;
			}
			return "file://" + path;
		}

		public static Texture2D GetSmallTexture(Color color)
		{
			Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			for (int x = 0; x < texture.width; x++)
			{
				for (int y = 0; y < texture.height; y++)
				{
					texture.SetPixel(x, y, color);
				}
			}
			texture.Apply();
			return texture;
		}
	}
}
