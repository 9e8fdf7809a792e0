// Stand-in for UnityEngine.Texture2D: pixels kept in memory, rows from the bottom up as in Unity; PNG and JPEG through StbImageSharp, PNG out through StbImageWriteSharp.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        Color32[] pixels_;
        TextureFormat format_;

        // For the asset loader.
        Texture2D() : this(0, 0)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format_ = textureFormat;
            pixels_ = new Color32[width * height];
        }

        // The native texture belongs to a plugin; this one keeps only its size.
        public static Texture2D CreateExternalTexture(int width, int height, TextureFormat format, bool mipChain, bool linear, IntPtr nativeTex)
        {
            return new Texture2D(width, height, format, mipChain);
        }

        public void UpdateExternalTexture(IntPtr nativeTex)
        {
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])pixels_.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length < pixels_.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, pixels_, pixels_.Length);
        }

        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return pixels_[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            pixels_[y * width + x] = color;
        }

        // Pixels set are already what the texture holds; there is no GPU copy to upload.
        public void Apply()
        {
        }

        // Reads from RenderTexture.active, which nothing draws into: the pixels stay as they are.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        // Replaces size and pixels with those of a PNG or JPEG image; false when the bytes are no image.
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            } catch (Exception) {
                return false;
            }
            width = image.Width;
            height = image.Height;
            format_ = TextureFormat.RGBA32;
            pixels_ = new Color32[width * height];
            for (int y = 0; y < height; ++y) {
                int source = (height - 1 - y) * width * 4;
                for (int x = 0; x < width; ++x, source += 4) {
                    pixels_[y * width + x] = new Color32(image.Data[source], image.Data[source + 1], image.Data[source + 2], image.Data[source + 3]);
                }
            }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            var data = new byte[width * height * 4];
            for (int y = 0; y < height; ++y) {
                int target = (height - 1 - y) * width * 4;
                for (int x = 0; x < width; ++x, target += 4) {
                    Color32 c = pixels_[y * width + x];
                    data[target] = c.r;
                    data[target + 1] = c.g;
                    data[target + 2] = c.b;
                    data[target + 3] = c.a;
                }
            }
            using (var stream = new MemoryStream()) {
                new ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        // The pixels in the texture's own format, bottom row first.
        public byte[] GetRawTextureData()
        {
            int size = format_ == TextureFormat.RGB24 ? 3 : 4;
            var data = new byte[pixels_.Length * size];
            for (int i = 0; i < pixels_.Length; ++i) {
                Color32 c = pixels_[i];
                if (format_ == TextureFormat.RGB24) {
                    data[i * 3] = c.r; data[i * 3 + 1] = c.g; data[i * 3 + 2] = c.b;
                } else if (format_ == TextureFormat.ARGB32) {
                    data[i * 4] = c.a; data[i * 4 + 1] = c.r; data[i * 4 + 2] = c.g; data[i * 4 + 3] = c.b;
                } else {
                    data[i * 4] = c.r; data[i * 4 + 1] = c.g; data[i * 4 + 2] = c.b; data[i * 4 + 3] = c.a;
                }
            }
            return data;
        }
    }
}
