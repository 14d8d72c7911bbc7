// Stand-in for Unity's renderers, sprites, textures, camera and canvas: a plain stand-in; keeps what it is told and draws nothing (textures hold their size, PNGs are read for their size and written blank).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private string m_SortingLayerName = "Default";
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }
        // No culling: an enabled renderer on an active object counts as seen by a camera.
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Vector2 m_Size;
        [SerializeField] private SpriteMaskInteraction m_MaskInteraction;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public Vector2 size { get => m_Size; set => m_Size = value; }
        public SpriteMaskInteraction maskInteraction { get => m_MaskInteraction; set => m_MaskInteraction = value; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public Texture2D texture { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        // As in Unity, the mesh hands out and takes in copies of its vertices.
        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = (Vector3[])value.Clone(); }
    }

    public class Texture : Object
    {
        [SerializeField] private int m_Width;
        [SerializeField] private int m_Height;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; internal set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// mipChain is ignored and no mip levels are kept; Unity gives the texture a full mip chain
        /// when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
        }

        /// <summary>
        /// Copies nothing, so the texture keeps its contents; Unity reads the rectangle from the
        /// active render target into the texture at destX, destY.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }

        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        /// <summary>
        /// depth is dropped; Unity keeps it as the bit count of the depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public static class ImageConversion
    {
        private static readonly byte[] pngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] crcTable;

        // Takes the size of a PNG image; the pixels are not kept.
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable = false)
        {
            // Only PNG data is accepted: anything else, JPG included, gives false and leaves the
            // texture as it was, where Unity also loads JPG files.
            if (data == null || data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(pngSignature.AsSpan())) return false;
            tex.width = (int)ReadUInt32(data, 16);
            tex.height = (int)ReadUInt32(data, 20);
            tex.format = data.Length > 25 && (data[25] & 4) != 0 ? TextureFormat.RGBA32 : TextureFormat.RGB24;
            return true;
        }

        // A valid PNG of the texture's size; nothing is drawn, so every pixel is zero (black, transparent).
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            bool alpha = tex.format != TextureFormat.RGB24;
            int rowBytes = tex.width * (alpha ? 4 : 3) + 1;
            var output = new MemoryStream();
            output.Write(pngSignature);
            var header = new byte[13];
            WriteUInt32(header, 0, (uint)tex.width);
            WriteUInt32(header, 4, (uint)tex.height);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            WriteChunk(output, "IHDR", header);
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                var row = new byte[rowBytes];
                for (int y = 0; y < tex.height; y++) zlib.Write(row);
            }
            WriteChunk(output, "IDAT", pixels.ToArray());
            WriteChunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }

        private static void WriteChunk(Stream output, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 12];
            WriteUInt32(chunk, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) chunk[4 + i] = (byte)type[i];
            data.CopyTo(chunk, 8);
            WriteUInt32(chunk, data.Length + 8, Crc(chunk, 4, data.Length + 4));
            output.Write(chunk);
        }

        private static uint Crc(byte[] bytes, int start, int count)
        {
            if (crcTable == null)
            {
                crcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    crcTable[n] = c;
                }
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = start; i < start + count; i++) crc = crcTable[(crc ^ bytes[i]) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        private static uint ReadUInt32(byte[] b, int i) => (uint)(b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]);

        private static void WriteUInt32(byte[] b, int i, uint v)
        {
            b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v;
        }
    }

    public class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private int m_EventMask = -1;
        [SerializeField] private RenderTexture m_TargetTexture;
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public int eventMask { get => m_EventMask; set => m_EventMask = value; }
        public RenderTexture targetTexture { get => m_TargetTexture; set => m_TargetTexture = value; }
        public void Render() { }
    }

    public class Canvas : Behaviour
    {
        [SerializeField] private Camera m_WorldCamera;
        public Camera worldCamera { get => m_WorldCamera; set => m_WorldCamera = value; }
    }
}
