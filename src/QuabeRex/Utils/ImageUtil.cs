using UnityEngine;
using UnityEngine.UI;

namespace QuabeRex.Utils
{
	public static class ImageUtil
	{
		public static void SetImageWithSpriteNativeSize(Image image, Sprite sprite)
		{
			image.sprite = sprite;
			SetSizeAsSpriteNativeSize(image);
		}

		public static void SetSizeAsSpriteNativeSize(Image image)
		{
			if (image.sprite != null)
			{
				image.SetNativeSize();
			}
		}
	}
}
