// Stand-in for the Unity engine's Texture and Texture2D: keeps an image's real bytes and size
// (LoadImage reads the size from the PNG or JPEG header; EncodeToPNG gives the kept PNG or a real blank PNG of the size).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_width;
        internal int m_height;

        /// <summary>
        /// Only height is exposed here; Unity's Texture also has a public width.
        /// </summary>
        public int height { get { return m_height; } }
    }

    public class Texture2D : Texture
    {
        byte[] m_png;

        public Texture2D(int width, int height)
        {
            m_width = width;
            m_height = height;
        }

        // Takes PNG or JPEG bytes; the texture takes the image's size. Other bytes leave it unchanged and return false.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            // Only the header is read, for the size; the pixels are never decoded, unlike Unity's
            // LoadImage.
            if (!ReadImageSize(data, out w, out h))
                return false;
            m_width = w;
            m_height = h;
            m_png = IsPng(data) ? (byte[])data.Clone() : null;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            // Gives back the loaded PNG bytes untouched, or a blank transparent PNG of the size
            // for a JPEG or a texture never loaded; Unity encodes the texture's current pixels
            // instead.
            return m_png != null ? (byte[])m_png.Clone() : BlankPng(m_width, m_height);
        }

        static bool IsPng(byte[] d)
        {
            return d != null && d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G';
        }

        static int BigEndian(byte[] d, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++)
                v = (v << 8) | d[at + i];
            return v;
        }

        internal static bool ReadImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (IsPng(d))
            {
                // IHDR: width and height right after the chunk header
                w = BigEndian(d, 16, 4);
                h = BigEndian(d, 20, 4);
                return w > 0 && h > 0;
            }
            if (d != null && d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                // JPEG: walk the segments to a start-of-frame marker
                int i = 2;
                while (i + 9 < d.Length && d[i] == 0xFF)
                {
                    int marker = d[i + 1];
                    int len = BigEndian(d, i + 2, 2);
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = BigEndian(d, i + 5, 2);
                        w = BigEndian(d, i + 7, 2);
                        return w > 0 && h > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        // A valid PNG of the size, every pixel transparent.
        static byte[] BlankPng(int width, int height)
        {
            width = Math.Max(width, 1);
            height = Math.Max(height, 1);
            byte[] raw = new byte[(width * 4 + 1) * height];
            byte[] packed;
            using (MemoryStream ms = new MemoryStream())
            {
                using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Optimal, true))
                    z.Write(raw, 0, raw.Length);
                packed = ms.ToArray();
            }
            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                byte[] ihdr = new byte[13];
                PutBigEndian(ihdr, 0, width);
                PutBigEndian(ihdr, 4, height);
                ihdr[8] = 8;   // bit depth
                ihdr[9] = 6;   // RGBA
                WriteChunk(png, "IHDR", ihdr);
                WriteChunk(png, "IDAT", packed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        static void PutBigEndian(byte[] d, int at, int v)
        {
            d[at] = (byte)(v >> 24); d[at + 1] = (byte)(v >> 16); d[at + 2] = (byte)(v >> 8); d[at + 3] = (byte)v;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            PutBigEndian(head, 0, data.Length);
            for (int i = 0; i < 4; i++)
                head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFFu;
            crc = Crc(crc, head, 4, 4);
            crc = Crc(crc, data, 0, data.Length);
            byte[] tail = new byte[4];
            PutBigEndian(tail, 0, (int)(crc ^ 0xFFFFFFFFu));
            s.Write(tail, 0, 4);
        }

        static uint Crc(uint crc, byte[] d, int at, int count)
        {
            for (int i = at; i < at + count; i++)
            {
                crc ^= d[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return crc;
        }
    }
}
