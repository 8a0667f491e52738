// Stands in for UnityEngine.Texture2D (Unity engine): a picture. Its pixels start transparent black;
// ReadPixels copies the screen, which is blank (opaque black) as nothing is drawn; EncodeToPNG gives a real PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        readonly TextureFormat format;
        byte[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
        {
        }

        /// <summary>
        /// The mipmap argument is dropped here, while Unity builds a mipmap chain when it is true;
        /// format only chooses RGB or RGBA output in EncodeToPNG, since this stub always holds the
        /// pixels as 4-byte RGBA rather than in the given format, as Unity does.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        // Each texture keeps its own pixels.
        protected internal override Object CloneAsset()
        {
            Texture2D copy = (Texture2D)base.CloneAsset();
            copy.pixels = pixels == null ? null : (byte[])pixels.Clone();
            return copy;
        }

        // RGBA, 4 bytes a pixel, rows from the bottom as in Unity.
        byte[] Pixels
        {
            get
            {
                if (pixels == null || pixels.Length != width * height * 4)
                {
                    pixels = new byte[width * height * 4];
                }
                return pixels;
            }
        }

        // Copies the screen's rectangle (blank: opaque black) to (destX, destY) of the texture.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            byte[] p = Pixels;
            int w = (int)source.width;
            int h = (int)source.height;
            for (int y = Math.Max(0, destY); y < Math.Min(height, destY + h); y++)
            {
                for (int x = Math.Max(0, destX); x < Math.Min(width, destX + w); x++)
                {
                    int i = (y * width + x) * 4;
                    p[i] = 0;
                    p[i + 1] = 0;
                    p[i + 2] = 0;
                    p[i + 3] = 255;
                }
            }
        }

        // Uploads the pixels to the graphics card: nothing to do here.
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            int channels = alpha ? 4 : 3;
            byte[] p = Pixels;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + width * channels];
                for (int y = height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Buffer.BlockCopy(p, (y * width + x) * 4, row, 1 + x * channels, channels);
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] b = new byte[12 + data.Length];
            WriteInt(b, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                b[4 + i] = (byte)type[i];
            }
            Buffer.BlockCopy(data, 0, b, 8, data.Length);
            WriteInt(b, 8 + data.Length, (int)Crc(b, 4, 4 + data.Length));
            s.Write(b, 0, b.Length);
        }

        static uint Crc(byte[] b, int start, int count)
        {
            uint c = 0xFFFFFFFF;
            for (int i = start; i < start + count; i++)
            {
                c ^= b[i];
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
            }
            return c ^ 0xFFFFFFFF;
        }
    }
}
