// Stands in for Unity's texture, sprite, material and mesh API (Texture2D, Sprite, Material,
// Shader, Renderer, MeshRenderer, Mesh, MeshFilter). Pixels are kept as RGBA32 bytes with row 0 at
// the bottom, as Unity has them; PNG/JPG go through StbImageSharp/StbImageWriteSharp. Nothing is drawn.
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's textures, sprites, materials and meshes without a GPU: a texture is a flat
    /// RGBA byte array with row 0 at the bottom, filled and read by pixel calls and converted
    /// through StbImageSharp, while meshes keep their arrays and compute bounds and normals on the
    /// CPU.
    /// </summary>
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14 }
    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture : Object
    {
        protected int w, h;
        public int width => w;
        public int height => h;
    }

    public class Texture2D : Texture
    {
        byte[] px;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The format and mip flag are ignored: every texture is RGBA32 with a single level, so
        /// miplevel arguments have no effect.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Alloc(width, height);
        }

        void Alloc(int width, int height) { w = width; h = height; px = new byte[w * h * 4]; }

        // Coordinates outside the texture are clamped to its edge.
        int At(int x, int y)
        {
            x = x < 0 ? 0 : x >= w ? w - 1 : x; y = y < 0 ? 0 : y >= h ? h - 1 : y;
            return (y * w + x) * 4;
        }

        static byte B(float f) => (byte)(f <= 0 ? 0 : f >= 1 ? 255 : f * 255f + 0.5f);
        Color Get(int i) => new Color(px[i] / 255f, px[i + 1] / 255f, px[i + 2] / 255f, px[i + 3] / 255f);
        void Set(int i, Color c) { px[i] = B(c.r); px[i + 1] = B(c.g); px[i + 2] = B(c.b); px[i + 3] = B(c.a); }

        public Color GetPixel(int x, int y) => Get(At(x, y));
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) Set(At(x, y), color); }

        public Color[] GetPixels(int miplevel = 0) => GetPixels(0, 0, w, h);
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel = 0)
        {
            Color[] r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = Get(At(x + i, y + j));
            return r;
        }

        public void SetPixels(Color[] colors, int miplevel = 0) => SetPixels(0, 0, w, h, colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel = 0)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        public void SetPixels32(Color32[] colors, int miplevel = 0)
        {
            for (int i = 0; i < w * h; i++)
            { px[i * 4] = colors[i].r; px[i * 4 + 1] = colors[i].g; px[i * 4 + 2] = colors[i].b; px[i * 4 + 3] = colors[i].a; }
        }

        /// <summary>
        /// Empty here, unlike Unity, which uploads the pixels to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        // Unity leaves the contents undefined after a resize; here they are cleared.
        public bool Resize(int width, int height) { Alloc(width, height); return true; }

        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            ImageResult img;
            try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch { return false; }
            if (img == null) return false;
            Alloc(img.Width, img.Height);
            int row = w * 4;
            for (int y = 0; y < h; y++) System.Array.Copy(img.Data, (h - 1 - y) * row, px, y * row, row);
            return true;
        }

        // Rows top first, as the image files have them.
        byte[] TopDown()
        {
            byte[] d = new byte[px.Length];
            int row = w * 4;
            for (int y = 0; y < h; y++) System.Array.Copy(px, (h - 1 - y) * row, d, y * row, row);
            return d;
        }

        public byte[] EncodeToPNG()
        {
            var s = new MemoryStream();
            new ImageWriter().WritePng(TopDown(), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, s);
            return s.ToArray();
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            var s = new MemoryStream();
            new ImageWriter().WriteJpg(TopDown(), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, s, quality);
            return s.ToArray();
        }

        // Reads the screen: nothing is rendered, so the area read is opaque black.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Color.black);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot and pixelsPerUnit are dropped, whereas Unity stores both on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
            => new Sprite { texture = texture, rect = rect };
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

        // Every shader name is found (Unity gives null for unknown names; here all are known).
        public static Shader Find(string name)
        {
            if (!known.TryGetValue(name, out Shader s)) known[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public Color color = Color.white;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; color = source.color; name = source.name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;

        public Material material
        {
            // Unity's material getter clones the shared material and assigns the copy to this
            // renderer; here the shared one is returned without copying, so changes reach every
            // renderer sharing it.
            get { return sharedMaterial ?? (sharedMaterial = new Material(Shader.Find("Standard"))); }
            set { sharedMaterial = value; }
        }

        // World-space box around the mesh of this object's MeshFilter.
        public Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                Mesh m = f == null ? null : f.sharedMesh;
                if (m == null) return new Bounds(transform.position, Vector3.zero);
                Bounds b = m.bounds;
                Vector3 c = b.center, e = b.extents, min = Vector3.zero, max = Vector3.zero;
                for (int k = 0; k < 8; k++)
                {
                    Vector3 p = transform.TransformPoint(c + new Vector3((k & 1) == 0 ? -e.x : e.x, (k & 2) == 0 ? -e.y : e.y, (k & 4) == 0 ? -e.z : e.z));
                    if (k == 0) min = max = p;
                    min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                    max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Mesh : Object
    {
        Vector3[] v = new Vector3[0], n = new Vector3[0];
        int[] t = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Bounds bounds;

        // Like Unity, the getters hand out copies and assigning vertices recomputes the bounds.
        public Vector3[] vertices { get { return (Vector3[])v.Clone(); } set { v = (Vector3[])value.Clone(); RecalculateBounds(); } }
        /// <summary>
        /// No index is checked, whereas Unity rejects triangles that refer to vertices out of
        /// range.
        /// </summary>
        public int[] triangles { get { return (int[])t.Clone(); } set { t = (int[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])n.Clone(); } set { n = (Vector3[])value.Clone(); } }

        public void RecalculateBounds()
        {
            if (v.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Vector3 min = v[0], max = v[0];
            foreach (Vector3 p in v)
            {
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        // Smooth normals: each vertex gets the normalized sum of its triangles' face normals.
        public void RecalculateNormals()
        {
            n = new Vector3[v.Length];
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 f = Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]);
                n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
        }
    }
}
