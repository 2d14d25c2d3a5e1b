// Plain stand-in for the Unity engine (renderers, materials, textures, meshes, terrain, animators, GUI, gizmos):
// nothing is drawn; objects hold what is set on them so a run can read it back. Texture2D keeps its pixels;
// EncodeToPNG/EncodeToJPG hand on to StbImageWriteSharp, EncodeToEXR writes a plain uncompressed OpenEXR file.
// Written from Unity's documented behaviour; Unity does not run here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Material : Object
    {
        // Values by kind and property name: "c" colours, "t" textures, "s" texture scales, "o" texture offsets.
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            values = new Dictionary<string, object>(source.values);
        }

        public Texture mainTexture { get { return Get("t_MainTex", (Texture)null); } set { values["t_MainTex"] = value; } }

        T Get<T>(string key, T unset)
        {
            return values.TryGetValue(key, out object value) ? (T)value : unset;
        }

        public void SetColor(string name, Color value) { values["c" + name] = value; }
        public Color GetColor(string name) { return Get("c" + name, default(Color)); }
        public void SetTextureScale(string name, Vector2 value) { values["s" + name] = value; }
        public Vector2 GetTextureScale(string name) { return Get("s" + name, Vector2.one); }
        public void SetTextureOffset(string name, Vector2 value) { values["o" + name] = value; }
        public Vector2 GetTextureOffset(string name) { return Get("o" + name, Vector2.zero); }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { shared = new[] { value }; instanced = false; }
        }

        // As in Unity, the first read of material/materials gives this renderer its own copies.
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    shared = Array.ConvertAll(shared, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
                    instanced = true;
                }
                return (Material[])shared.Clone();
            }
            set { shared = (Material[])value.Clone(); instanced = true; }
        }

        public Material material
        {
            get { Material[] all = materials; return all.Length > 0 ? all[0] : null; }
            set { shared = new[] { value }; instanced = true; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGBAHalf = 17
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    // Pixels are kept as Unity orders them: row by row from the bottom row up.
    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The mipChain argument is ignored and only one level of width*height pixels is kept,
        /// whereas Unity allocates a full mip chain when mipChain is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = new Color[width * height];
        }

        public TextureFormat format { get; private set; }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length)
                throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, pixels, pixels.Length);
        }

        // Copies the source rectangle of the active RenderTexture (the screen when none is active) to destX/destY.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            RenderTexture active = RenderTexture.active;
            Color[] from = active != null ? active.pixels : Host.screenPixels;
            int fromWidth = active != null ? active.width : Host.screenWidth;
            int fromHeight = from == null ? 0 : from.Length / Math.Max(fromWidth, 1);
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    // Pixels that fall outside the source image or this texture are skipped
                    // without any message, whereas Unity reports an error when ReadPixels reads
                    // outside the bounds.
                    if (sx < 0 || sy < 0 || sx >= fromWidth || sy >= fromHeight || dx < 0 || dy < 0 || dx >= width || dy >= height)
                        continue;
                    pixels[dy * width + dx] = from[sy * fromWidth + sx];
                }
            }
        }

        /// <summary>
        /// This is empty because writes to pixels are seen at once by GetPixels and the encoders,
        /// whereas Unity's Apply uploads the CPU-side pixel changes to the GPU.
        /// </summary>
        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
        internal Color[] pixels;

        /// <summary>
        /// The depth argument is ignored, so no depth buffer exists and only colour pixels are
        /// kept, whereas Unity creates a depth buffer with that many bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public static RenderTexture active { get; set; }
    }

    public static class ImageConversion
    {
        // Image files run from the top row down, Unity's pixels from the bottom row up: rows are flipped.
        static byte[] Bytes(Texture2D tex, int components)
        {
            Color[] pixels = tex.GetPixels();
            byte[] data = new byte[pixels.Length * components];
            for (int i = 0; i < pixels.Length; i++)
            {
                Color32 c = pixels[(tex.height - 1 - i / tex.width) * tex.width + i % tex.width];
                byte[] channels = { c.r, c.g, c.b, c.a };
                Array.Copy(channels, 0, data, i * components, components);
            }
            return data;
        }

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            bool alpha = tex.format != TextureFormat.RGB24;
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WritePng(Bytes(tex, alpha ? 4 : 3), tex.width, tex.height,
                    alpha ? ColorComponents.RedGreenBlueAlpha : ColorComponents.RedGreenBlue, stream);
                return stream.ToArray();
            }
        }

        public static byte[] EncodeToJPG(this Texture2D tex)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WriteJpg(Bytes(tex, 3), tex.width, tex.height, ColorComponents.RedGreenBlue, stream, 75);
                return stream.ToArray();
            }
        }

        // A single-part scanline OpenEXR file: half-float channels A, B, G, R, no compression, one line per block,
        // lines in increasing y (top row first).
        public static byte[] EncodeToEXR(this Texture2D tex)
        {
            int w = tex.width, h = tex.height;
            Color[] pixels = tex.GetPixels();
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter o = new BinaryWriter(stream))
            {
                o.Write(20000630);
                o.Write(2);
                Attribute(o, "channels", "chlist", 4 * 18 + 1);
                foreach (string channel in new[] { "A", "B", "G", "R" })
                {
                    o.Write(Encoding.ASCII.GetBytes(channel + "\0"));
                    o.Write(1); // HALF
                    o.Write(0); // pLinear and reserved bytes
                    o.Write(1);
                    o.Write(1);
                }
                o.Write((byte)0);
                Attribute(o, "compression", "compression", 1);
                o.Write((byte)0);
                foreach (string window in new[] { "dataWindow", "displayWindow" })
                {
                    Attribute(o, window, "box2i", 16);
                    o.Write(0);
                    o.Write(0);
                    o.Write(w - 1);
                    o.Write(h - 1);
                }
                Attribute(o, "lineOrder", "lineOrder", 1);
                o.Write((byte)0);
                Attribute(o, "pixelAspectRatio", "float", 4);
                o.Write(1f);
                Attribute(o, "screenWindowCenter", "v2f", 8);
                o.Write(0f);
                o.Write(0f);
                Attribute(o, "screenWindowWidth", "float", 4);
                o.Write(1f);
                o.Write((byte)0);
                long blockSize = 8 + w * 4 * 2;
                long first = stream.Position + 8L * h;
                for (int y = 0; y < h; y++)
                    o.Write(first + y * blockSize);
                for (int y = 0; y < h; y++)
                {
                    o.Write(y);
                    o.Write(w * 4 * 2);
                    int row = (h - 1 - y) * w;
                    for (int channel = 3; channel >= 0; channel--)
                    {
                        for (int x = 0; x < w; x++)
                        {
                            Color c = pixels[row + x];
                            o.Write((Half)(channel == 0 ? c.r : channel == 1 ? c.g : channel == 2 ? c.b : c.a));
                        }
                    }
                }
                o.Flush();
                return stream.ToArray();
            }
        }

        static void Attribute(BinaryWriter o, string name, string type, int size)
        {
            o.Write(Encoding.ASCII.GetBytes(name + "\0" + type + "\0"));
            o.Write(size);
        }
    }

    public class Mesh : Object
    {
        readonly List<int[]> subMeshes = new List<int[]> { new int[0] };
        Vector3[] points = new Vector3[0];

        public Bounds bounds { get; set; }
        public int subMeshCount { get { return subMeshes.Count; } }

        // Setting the vertices recalculates the bounds, as Unity does.
        public Vector3[] vertices
        {
            get { return (Vector3[])points.Clone(); }
            set
            {
                points = (Vector3[])value.Clone();
                Bounds b = new Bounds(points.Length > 0 ? points[0] : Vector3.zero, Vector3.zero);
                foreach (Vector3 p in points)
                    b.Encapsulate(p);
                bounds = b;
            }
        }

        // All sub-meshes' triangles in order; setting them makes a single sub-mesh.
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                subMeshes.ForEach(all.AddRange);
                return all.ToArray();
            }
            set
            {
                subMeshes.Clear();
                subMeshes.Add((int[])value.Clone());
            }
        }

        public int[] GetTriangles(int submesh)
        {
            return (int[])subMeshes[submesh].Clone();
        }

    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Animator : Behaviour
    {
        public void SetTrigger(string name)
        {
            // The call is only recorded in Host.AnimatorTriggers and no state machine reads it,
            // whereas in Unity the trigger parameter drives transitions and is reset once a
            // transition uses it.
            Host.AnimatorTriggers.Add(new KeyValuePair<Animator, string>(this, name));
        }
    }

    // Nothing is animated: Play starts it and it plays until stopped.
    public class Animation : Behaviour
    {
        bool playing;

        public bool isPlaying { get { return playing && isActiveAndEnabled; } }

        public bool Play()
        {
            playing = true;
            // This always reports success, whereas Unity's Animation.Play returns false when there
            // is no default clip to play.
            return true;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class SplatPrototype
    {
        public Texture2D texture { get; set; }
    }

    public class TerrainData : Object
    {
        // Layout as Unity's: [y, x, layer].
        float[,,] alphamaps = new float[0, 0, 0];

        public Vector3 size { get; set; }
        public SplatPrototype[] splatPrototypes { get; set; } = new SplatPrototype[0];
        public int alphamapWidth { get { return alphamaps.GetLength(1); } }
        public int alphamapHeight { get { return alphamaps.GetLength(0); } }

        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            if (x < 0 || y < 0 || width < 0 || height < 0 || x + width > alphamapWidth || y + height > alphamapHeight)
                throw new ArgumentException("Trying to access out-of-bounds terrain alphamap information.");
            int layers = alphamaps.GetLength(2);
            float[,,] result = new float[height, width, layers];
            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    for (int l = 0; l < layers; l++)
                        result[j, i, l] = alphamaps[y + j, x + i, l];
                }
            }
            return result;
        }

        // Writes the map at x/y; the alphamap grows to hold it (Unity sizes it by alphamapResolution).
        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            int h = map.GetLength(0), w = map.GetLength(1), layers = map.GetLength(2);
            if (y + h > alphamapHeight || x + w > alphamapWidth || layers != alphamaps.GetLength(2))
            {
                float[,,] old = alphamaps;
                alphamaps = new float[Math.Max(alphamapHeight, y + h), Math.Max(alphamapWidth, x + w), layers];
                Copy(old, alphamaps, 0, 0);
            }
            Copy(map, alphamaps, x, y);
        }

        static void Copy(float[,,] from, float[,,] to, int x, int y)
        {
            int layers = Math.Min(from.GetLength(2), to.GetLength(2));
            for (int j = 0; j < from.GetLength(0); j++)
            {
                for (int i = 0; i < from.GetLength(1); i++)
                {
                    for (int l = 0; l < layers; l++)
                        to[y + j, x + i, l] = from[j, i, l];
                }
            }
        }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }

        public Vector3 GetPosition()
        {
            return transform.position;
        }
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }
    }

    public static partial class Host
    {
        internal static Color[] screenPixels;
        internal static int screenWidth;

        /// <summary>Every Animator.SetTrigger call, in order.</summary>
        public static readonly List<KeyValuePair<Animator, string>> AnimatorTriggers = new List<KeyValuePair<Animator, string>>();

        /// <summary>Sets the screen's size and the image that Texture2D.ReadPixels reads when no RenderTexture is
        /// active (pixels row by row from the bottom row up, as Unity orders them).</summary>
        public static void SetScreenPixels(int width, int height, Color[] pixels)
        {
            SetScreen(width, height, Screen.dpi);
            screenWidth = width;
            screenPixels = (Color[])pixels.Clone();
        }
    }
}

namespace UnityEngine.UI
{
    // The scripts import this namespace without using any of its types.
    internal static class NamespaceMarker
    {
    }
}
