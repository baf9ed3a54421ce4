// Stand-in for UnityEngine's asset types: Texture, Texture2D, RenderTexture, TextAsset and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7
    }

    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;

        public int width
        {
            get { return m_Width; }
        }

        public int height
        {
            get { return m_Height; }
        }
    }

    public class Texture2D : Texture
    {
        private byte[] m_Encoded;
        private TextureFormat m_Format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The mipChain argument is ignored, and no pixel storage is allocated.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            m_Format = textureFormat;
        }

        // Reads the size from a PNG or JPEG header and keeps the bytes; false (size unchanged) for other data.
        public bool LoadImage(byte[] data)
        {
            return LoadImage(data, false);
        }

        /// <summary>
        /// The markNonReadable argument is ignored, and the pixels are never decoded, unlike Unity,
        /// which decodes the image into the texture.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (!TryReadSize(data, out int w, out int h))
            {
                return false;
            }
            m_Width = w;
            m_Height = h;
            m_Encoded = data;
            return true;
        }

        internal static bool TryReadSize(byte[] data, out int w, out int h)
        {
            w = h = 0;
            if (data == null || data.Length < 24)
            {
                return false;
            }
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                w = ReadInt32BE(data, 16);
                h = ReadInt32BE(data, 20);
                return w > 0 && h > 0;
            }
            if (data[0] != 0xFF || data[1] != 0xD8)
            {
                return false;
            }
            int i = 2;
            while (i + 9 < data.Length)
            {
                if (data[i] != 0xFF)
                {
                    i++;
                    continue;
                }
                byte marker = data[i + 1];
                if (marker == 0xFF || marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                {
                    i += marker == 0xFF ? 1 : 2;
                    continue;
                }
                int length = (data[i + 2] << 8) | data[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = (data[i + 5] << 8) | data[i + 6];
                    w = (data[i + 7] << 8) | data[i + 8];
                    return w > 0 && h > 0;
                }
                i += 2 + length;
            }
            return false;
        }

        private static int ReadInt32BE(byte[] d, int o)
        {
            return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3];
        }

        // The screen and render textures hold no pixels here, so reading them leaves the texture as it is.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>
        /// Does nothing, unlike Unity, which uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// Returns a zero-filled array of width times height times 3 (RGB24) or 4 bytes, unlike
        /// Unity, which returns the texture's actual pixel data.
        /// </summary>
        public byte[] GetRawTextureData()
        {
            int bpp = m_Format == TextureFormat.RGB24 ? 3 : 4;
            return new byte[m_Width * m_Height * bpp];
        }

        // The loaded bytes when there are some, else a blank PNG of the texture's size.
        public byte[] EncodeToPNG()
        {
            // Loaded bytes are returned unchanged, so a texture loaded from a JPEG gives JPEG
            // bytes, unlike Unity, which always encodes PNG.
            return m_Encoded ?? BlankPng(m_Width, m_Height);
        }

        public byte[] EncodeToJPG(int quality)
        {
            // The quality argument is ignored and PNG bytes are returned, unlike Unity, which
            // encodes a JPEG.
            return EncodeToPNG();
        }

        private static byte[] BlankPng(int w, int h)
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteInt32BE(header, 0, w);
            WriteInt32BE(header, 4, h);
            header[8] = 8;
            header[9] = 2;
            WriteChunk(png, "IHDR", header);
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + w * 3];
                for (int y = 0; y < h; y++)
                {
                    z.Write(row, 0, row.Length);
                }
            }
            WriteChunk(png, "IDAT", pixels.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4];
            WriteInt32BE(len, 0, data.Length);
            s.Write(len, 0, 4);
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
            {
                body[i] = (byte)type[i];
            }
            Buffer.BlockCopy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            WriteInt32BE(len, 0, (int)~crc);
            s.Write(len, 0, 4);
        }

        private static void WriteInt32BE(byte[] d, int o, int v)
        {
            d[o] = (byte)(v >> 24);
            d[o + 1] = (byte)(v >> 16);
            d[o + 2] = (byte)(v >> 8);
            d[o + 3] = (byte)v;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public int antiAliasing = 1;
        public int depth;
        public RenderTextureFormat format;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
            this.format = format;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        public override string ToString()
        {
            return text;
        }
    }

    // Loads files from ProjectPath/Assets/Resources by path without extension.
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        private static readonly string[] s_TextExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        private static readonly string[] s_ImageExtensions = { ".png", ".jpg", ".jpeg" };
        private static readonly string[] s_AudioExtensions = { ".wav" };

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>
        /// Reads loose files from the project folder and caches them by path and type, unlike
        /// Unity, which loads from assets built into the player.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            if (s_Loaded.TryGetValue(key, out Object cached) && cached != null)
            {
                return cached;
            }
            string basePath = Path.Combine(EngineHost.ProjectPath, "Assets", "Resources", path.Replace('/', Path.DirectorySeparatorChar));
            Object asset = null;
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                asset = LoadWith(basePath, s_TextExtensions, file => new TextAsset(File.ReadAllBytes(file)));
            }
            if (asset == null && systemTypeInstance.IsAssignableFrom(typeof(Texture2D)))
            {
                asset = LoadWith(basePath, s_ImageExtensions, file =>
                {
                    Texture2D t = new Texture2D(2, 2);
                    t.LoadImage(File.ReadAllBytes(file));
                    return t;
                });
            }
            if (asset == null && systemTypeInstance.IsAssignableFrom(typeof(AudioClip)))
            {
                // Only .wav files are found here, unlike Unity, which also loads other imported
                // audio formats.
                asset = LoadWith(basePath, s_AudioExtensions, file => AudioClip.FromWav(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file)));
            }
            if (asset != null)
            {
                asset.name = Path.GetFileName(path);
                s_Loaded[key] = asset;
            }
            return asset;
        }

        private static Object LoadWith(string basePath, string[] extensions, Func<string, Object> load)
        {
            foreach (string ext in extensions)
            {
                if (File.Exists(basePath + ext))
                {
                    return load(basePath + ext);
                }
            }
            return null;
        }
    }
}
