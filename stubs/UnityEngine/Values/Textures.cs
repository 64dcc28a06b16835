// Stand-in for the UnityEngine engine (textures, sprites, movie textures); not the engine's code.
// Textures hold their pixels in an array; a texture with no art is blank.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

    public class Texture : Object
    {
        [SerializeField] protected int m_Width;
        [SerializeField] protected int m_Height;

        public virtual int width { get { return m_Width; } }
        public virtual int height { get { return m_Height; } }
    }

    public class Texture2D : Texture
    {
        [SerializeField] private Color[] m_Pixels;

        // A blank texture (what a picture with no art loads as).
        private Texture2D() : this(0, 0, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            name = "";
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[Math.Max(0, width) * Math.Max(0, height)];
        }

        private Color[] Pixels
        {
            get
            {
                if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height) m_Pixels = new Color[Math.Max(0, m_Width * m_Height)];
                return m_Pixels;
            }
        }

        public void SetPixel(int x, int y, Color color)
        {
            // Coordinates outside the texture are dropped here, whereas Unity clamps or repeats
            // them according to the texture's wrap mode.
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            Pixels[y * m_Width + x] = color;
        }

        /// <summary>
        /// Unity uploads the changed pixels to the GPU here; this stub does nothing, because the
        /// pixels are only held in the array.
        /// </summary>
        public void Apply() { }

        // Nothing is drawn, so the screen or render target reads back blank (black, opaque).
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            int w = (int)source.width, h = (int)source.height;
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++)
                    SetPixel(destX + i, destY + j, Color.black);
        }

        // A real PNG (8-bit RGBA) of the held pixels.
        public byte[] EncodeToPNG()
        {
            int w = Math.Max(0, m_Width), h = Math.Max(0, m_Height);
            Color[] p = Pixels;
            byte[] raw = new byte[h * (w * 4 + 1)];
            int o = 0;
            for (int y = h - 1; y >= 0; y--)
            {
                raw[o++] = 0;
                for (int x = 0; x < w; x++)
                {
                    Color32 c = p[y * w + x];
                    raw[o++] = c.r; raw[o++] = c.g; raw[o++] = c.b; raw[o++] = c.a;
                }
            }
            byte[] compressed;
            using (MemoryStream ms = new MemoryStream())
            {
                using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Fastest, true)) z.Write(raw, 0, raw.Length);
                compressed = ms.ToArray();
            }
            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                byte[] ihdr = new byte[13];
                WriteBE(ihdr, 0, w);
                WriteBE(ihdr, 4, h);
                ihdr[8] = 8; ihdr[9] = 6; ihdr[10] = 0; ihdr[11] = 0; ihdr[12] = 0;
                WriteChunk(png, "IHDR", ihdr);
                WriteChunk(png, "IDAT", compressed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static void WriteBE(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4];
            WriteBE(len, 0, data.Length);
            s.Write(len, 0, 4);
            byte[] t = new byte[] { (byte)type[0], (byte)type[1], (byte)type[2], (byte)type[3] };
            s.Write(t, 0, 4);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFFu;
            crc = Crc(crc, t);
            crc = Crc(crc, data);
            crc ^= 0xFFFFFFFFu;
            byte[] c = new byte[4];
            WriteBE(c, 0, (int)crc);
            s.Write(c, 0, 4);
        }

        private static uint Crc(uint crc, byte[] data)
        {
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return crc;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTextureFormat format = RenderTextureFormat.Default;
        public bool autoGenerateMips = true;

        public static RenderTexture active { get; set; }

        private RenderTexture() : this(0, 0, 0, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            name = "";
            m_Width = width;
            m_Height = height;
            this.format = format;
        }

        /// <summary>
        /// Unity frees the GPU memory behind the render texture here; this stub holds no such
        /// memory, so the call does nothing.
        /// </summary>
        public void Release() { }

        /// <summary>
        /// Unity hands out render textures from a pool and may reuse an earlier one; this stub
        /// always makes a new one.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) { return new RenderTexture(width, height, depthBuffer, format); }
        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) temp.Release(); }
    }

    // A video held as a texture: it plays for its duration (0 when there is no footage), or until
    // stopped when looping.
    public class MovieTexture : Texture
    {
        public bool loop;
        public float duration;
        private bool _playing;
        private float _startTime;

        public bool isPlaying
        {
            get
            {
                if (!_playing) return false;
                if (!loop && Time.unscaledTime - _startTime >= duration) _playing = false;
                return _playing;
            }
        }

        public void Play()
        {
            if (!_playing) _startTime = Time.unscaledTime;
            _playing = true;
        }
        public void Stop() { _playing = false; }
    }

    public class Sprite : Object
    {
        [SerializeField] private Rect m_Rect;
        [SerializeField] private Vector2 m_Pivot;
        [SerializeField] private float m_PixelsPerUnit = 100f;

        public Bounds bounds
        {
            get
            {
                float ppu = m_PixelsPerUnit == 0f ? 1f : m_PixelsPerUnit;
                Vector3 size = new Vector3(m_Rect.width / ppu, m_Rect.height / ppu, 0f);
                Vector3 center = new Vector3((m_Rect.width * 0.5f - m_Pivot.x) / ppu, (m_Rect.height * 0.5f - m_Pivot.y) / ppu, 0f);
                return new Bounds(center, size);
            }
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// Unity copies the source into the destination through a shader; these overloads do
        /// nothing, so the destination is left unchanged.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
}
