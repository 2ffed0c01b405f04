// Stand-in for the Unity engine: renderers, sprites, textures (real PNG encoding), camera, GL.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Renderer : Component
    {
        static readonly List<string> sortingLayers = new List<string> { "Default" };

        public bool enabled { get; set; } = true;
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }

        public string sortingLayerName
        {
            get => sortingLayerID >= 0 && sortingLayerID < sortingLayers.Count ? sortingLayers[sortingLayerID] : "";
            set
            {
                int i = sortingLayers.IndexOf(value);
                if (i < 0) { i = sortingLayers.Count; sortingLayers.Add(value); }
                sortingLayerID = i;
            }
        }

        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);

        // The local bounds scaled by the absolute lossy scale, around the transformed local centre.
        public Bounds bounds
        {
            // Rotation is ignored here and the box size is only scaled. Unity's Renderer.bounds is
            // the world axis-aligned box, which grows when the object is rotated.
            get
            {
                Bounds local = LocalBounds;
                Vector3 s = transform.lossyScale;
                var abs = new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z));
                return new Bounds(transform.ToWorld(local.center), Vector3.Scale(local.size, abs));
            }
        }
    }

    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

    public sealed class SpriteRenderer : Renderer
    {
        Vector2 drawSize;

        public Sprite sprite { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }

        // In Simple mode the sprite's own size; otherwise the size set for tiling or slicing.
        public Vector2 size
        {
            get => drawMode == SpriteDrawMode.Simple && sprite != null ? (Vector2)sprite.bounds.size : drawSize;
            set => drawSize = value;
        }

        internal override Bounds LocalBounds =>
            drawMode != SpriteDrawMode.Simple ? new Bounds(Vector3.zero, drawSize)
            : sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero);
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Vector2 pivot { get; private set; }   // in pixels, from the rect's bottom left
        internal Texture2D texture;

        public Bounds bounds => new Bounds(
            new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f),
            new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));

        // pivot is normalized (0..1) over the rect.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite
            {
                texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height)
            };
    }

    public class Texture : Object
    {
        internal int w, h;
        public virtual int width => w;
        public virtual int height => h;
    }

    public sealed class Texture2D : Texture
    {
        readonly Color[] pixels;   // row 0 is the bottom row

        public Texture2D(int width, int height)
        {
            w = width; h = height;
            pixels = new Color[width * height];
        }

        // RenderTexture.active holds no drawing here, so what is read is blank.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < w && destY + y < h && destX + x >= 0 && destY + y >= 0)
                        pixels[(destY + y) * w + destX + x] = Color.clear;
        }

        /// <summary>
        /// Empty here, since EncodeToPNG reads the pixel array directly. Unity's Apply uploads the
        /// changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        // A real PNG: RGBA, 8 bits per channel, top row first.
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = h - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < w; x++)
                    {
                        Color c = pixels[y * w + x];
                        foreach (float v in new[] { c.r, c.g, c.b, c.a })
                            z.WriteByte((byte)System.Math.Round(Mathf.Clamp01(v) * 255f));
                    }
                }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, (uint)w);
            BigEndian(ihdr, 4, (uint)h);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[12 + data.Length];
            BigEndian(b, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            data.CopyTo(b, 8);
            BigEndian(b, 8 + data.Length, Crc32.Compute(b, 4, 4 + data.Length));
            s.Write(b, 0, b.Length);
        }
    }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { w = width; h = height; }
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float aspect => (float)Screen.width / Screen.height;
        public RenderTexture targetTexture { get; set; }

        // The enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.objects)
                    if (go.live && go.tag == "MainCamera")
                        foreach (Component c in go.components)
                            if (c is Camera cam && cam.enabled) return cam;
                return null;
            }
        }

        // Nothing is drawn.
        public void Render() { }
    }

    public static class GL
    {
        /// <summary>
        /// Does nothing in this stub. Unity's GL.Clear clears the colour and/or depth of the active
        /// render target.
        /// </summary>
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
    }

    static class Crc32
    {
        static readonly uint[] table = new uint[256];
        static Crc32()
        {
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
        }

        internal static uint Compute(byte[] data, int start, int count)
        {
            uint c = 0xFFFFFFFFu;
            for (int i = start; i < start + count; i++) c = table[(c ^ data[i]) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }
    }
}
