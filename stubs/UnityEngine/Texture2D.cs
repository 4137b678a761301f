// Stand-in for Unity's Texture2D (UnityEngine): a pixel buffer; nothing is drawn or decoded.
using System;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            _pixels = new Color[Math.Max(0, width * height)];
        }

        public TextureFormat format { get; private set; }

        public void SetPixel(int x, int y, Color color)
        {
            // Out-of-range coordinates are dropped here; Unity clamps or repeats them according to
            // the texture's wrap mode.
            if (x < 0 || y < 0 || x >= width || y >= height)
                return;
            _pixels[y * width + x] = color;
        }

        /// <summary>
        /// This does nothing here; Unity copies pixels from the active render target into the
        /// texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        // Takes the size from a PNG or JPEG header; the pixels stay blank (nothing is decoded).
        public bool LoadImage(byte[] data)
        {
            if (!ReadImageSize(data, out int w, out int h))
                return false;
            width = w;
            height = h;
            _pixels = new Color[w * h];
            return true;
        }

        private static bool ReadImageSize(byte[] data, out int w, out int h)
        {
            w = h = 0;
            if (data == null)
                return false;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                w = BigEndian(data, 16, 4);
                h = BigEndian(data, 20, 4);
            }
            else if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 8 < data.Length && data[i] == 0xFF; i += 2 + BigEndian(data, i + 2, 2))
                {
                    byte marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = BigEndian(data, i + 5, 2);
                        w = BigEndian(data, i + 7, 2);
                        break;
                    }
                }
            }
            return w > 0 && h > 0;
        }

        private static int BigEndian(byte[] data, int offset, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
                value = (value << 8) | data[offset + i];
            return value;
        }
    }
}
