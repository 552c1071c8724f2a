// Stand-in for UnityEngine's Texture, Texture2D, RenderTexture and Sprite: real pixels in memory, PNG/JPG decoded with StbImageSharp.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3 }
    public enum RenderTextureFormat { ARGB32 = 0 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; }
    }

    public class Texture2D : Texture
    {
        byte[] rgba; // rows bottom-up, 4 bytes a pixel, as Unity orders GetPixels

        public Texture2D(int width, int height)
        {
            this.width = width; this.height = height;
            rgba = new byte[Math.Max(0, width * height * 4)];
        }

        /// <summary>
        /// The format and mipmap flag are ignored, so pixels always keep four channels and alpha
        /// written with SetPixels reads back, while an RGB24 texture in Unity reads alpha as 1.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        static float F(byte b) { return b / 255f; }
        static byte B(float f) { return (byte)Math.Round(Math.Max(0f, Math.Min(1f, f)) * 255f); }

        Color GetPixel(int x, int y)
        {
            int i = (y * width + x) * 4;
            return new Color(F(rgba[i]), F(rgba[i + 1]), F(rgba[i + 2]), F(rgba[i + 3]));
        }

        void SetPixel(int x, int y, Color c)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            int i = (y * width + x) * 4;
            rgba[i] = B(c.r); rgba[i + 1] = B(c.g); rgba[i + 2] = B(c.b); rgba[i + 3] = B(c.a);
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height)
                throw new ArgumentException("Texture rectangle is out of bounds");
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) result[j * blockWidth + i] = GetPixel(x + i, y + j);
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < width * height)
                throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < height; j++)
                for (int i = 0; i < width; i++) SetPixel(i, j, colors[j * width + i]);
        }

        /// <summary>
        /// This does nothing here, since pixels exist only in the byte array; Unity uploads them to
        /// the GPU in this call.
        /// </summary>
        public void Apply() { }

        // There is no rendered screen here: the region read becomes opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, new Color(0f, 0f, 0f, 1f));
        }

        // Decodes PNG/JPG (and the other formats StbImageSharp reads); the texture takes the image's size.
        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img == null) return false;
            width = img.Width; height = img.Height;
            rgba = new byte[width * height * 4];
            for (int row = 0; row < height; row++) // stb gives rows top-down
                Buffer.BlockCopy(img.Data, row * width * 4, rgba, (height - 1 - row) * width * 4, width * 4);
            return true;
        }

        public byte[] EncodeToPNG()
        {
            var ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var hdr = new byte[13];
            BE(hdr, 0, width); BE(hdr, 4, height);
            hdr[8] = 8; hdr[9] = 6; // 8 bits, RGBA
            Chunk(ms, "IHDR", hdr);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int row = height - 1; row >= 0; row--)
                {
                    z.WriteByte(0);
                    z.Write(rgba, row * width * 4, width * 4);
                }
            Chunk(ms, "IDAT", raw.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        static void BE(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static uint[] crcTable;

        static void Chunk(Stream s, string type, byte[] data)
        {
            if (crcTable == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                crcTable = t;
            }
            var head = new byte[8];
            BE(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFFu;
            for (int i = 4; i < 8; i++) crc = crcTable[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
            foreach (byte x in data) crc = crcTable[(crc ^ x) & 0xFF] ^ (crc >> 8);
            var tail = new byte[4];
            BE(tail, 0, (int)(crc ^ 0xFFFFFFFFu));
            s.Write(tail, 0, 4);
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// The texture, rect and pivot are ignored, so the sprite keeps none of them, unlike
        /// Unity's sprite, which refers to its texture region.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }
}
