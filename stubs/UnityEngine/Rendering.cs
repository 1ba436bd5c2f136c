// Stand-in for Unity's rendering types (UnityEngine): renderers, sprites, textures, materials, meshes, cameras, text
// meshes and particle systems. They keep their state (sprite, color, sorting, material values, mesh arrays, camera size,
// particle settings, isPlaying) and draw nothing; a texture or sprite made here has its size but no pixels. The camera
// maps screen/viewport points to the world plainly from an orthographic view. Written from what src/ calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_material;

        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";

        /// <summary>This renderer's own material: a shared one is copied on first use, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (m_material == null || m_material.m_owner != this)
                    m_material = m_material == null ? new Material { m_owner = this } : new Material(m_material) { m_owner = this };
                return m_material;
            }
            set { m_material = value; if (value != null && value.m_owner == null) value.m_owner = this; }
        }
        public Material sharedMaterial
        {
            // With no material assigned, this stub creates and stores a blank one, so the getter
            // never returns null; Unity returns null in that case.
            get { if (m_material == null) m_material = new Material(); return m_material; }
            set { m_material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        Mesh m_mesh;
        /// <summary>
        /// Returns the assigned mesh itself, so edits reach every filter that shares it; Unity's
        /// MeshFilter.mesh duplicates a shared mesh on first access. Only the empty case matches
        /// Unity, which also makes a new mesh.
        /// </summary>
        public Mesh mesh { get { if (m_mesh == null) m_mesh = new Mesh(); return m_mesh; } set { m_mesh = value; } }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public bool emitting = true;
        public Color startColor = Color.white;
        /// <summary>No trail points are laid down here.</summary>
        public int positionCount { get { return 0; } }
        public void Clear() { }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public Material trailMaterial;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { ARGB32 = 5 }

    public class Texture2D : Texture
    {
        Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format and mip-chain arguments are dropped in this stub; only the size is kept.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        /// <summary>Nothing is rendered, so there are no pixels to read.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }
        /// <summary>Takes the size from a PNG header; the pixels are not decoded.</summary>
        /// <summary>A real PNG of the texture's size; its pixels are blank, since nothing is rendered.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new System.IO.MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Fastest, true))
                for (int y = 0; y < height; y++) z.Write(new byte[1 + width * 4], 0, 1 + width * 4);
            var png = new System.IO.MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new System.IO.MemoryStream();
            foreach (int v in new[] { width, height }) header.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray()); Chunk(png, "IDAT", raw.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(System.IO.Stream png, string type, byte[] data)
        {
            byte[] body = new byte[4 + data.Length];
            System.Text.Encoding.ASCII.GetBytes(type).CopyTo(body, 0); data.CopyTo(body, 4);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            crc = ~crc;
            foreach (uint v in new[] { (uint)data.Length }) png.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
            png.Write(body, 0, body.Length);
            png.Write(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc }, 0, 4);
        }

        /// <summary>
        /// Only data whose second to fourth bytes are 'P', 'N', 'G' is accepted, and only the
        /// header's width and height are read; no pixels are decoded. Unity also loads JPG data,
        /// which returns false here.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public bool useMipMap = true;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        Texture2D m_texture;
        Vector2 m_pivot;

        Sprite() { }

        /// <summary>In texture pixels; a placeholder sprite is 100 x 100 (one world unit).</summary>
        public Rect rect { get; private set; } = new Rect(0f, 0f, 100f, 100f);
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { m_texture = texture, rect = rect, m_pivot = pivot, pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
        internal Renderer m_owner;

        internal Material() { }
        public Material(Material source)
        {
            name = source.name;
            foreach (var p in source.m_values) m_values[p.Key] = p.Value;
        }

        public Texture mainTexture { set { m_values["_MainTex"] = value; } }
        public void SetFloat(string name, float value) { m_values[name] = value; }
        public void SetInt(string name, int value) { m_values[name] = (float)value; }
        public void SetFloatArray(string name, float[] values) { m_values[name] = values.ToArray(); }
        public void SetVector(string name, Vector4 value) { m_values[name] = value; }
        public void SetColor(string name, Color value) { m_values[name] = value; }
        public Color GetColor(string name) { return m_values.TryGetValue(name, out object v) && v is Color c ? c : Color.white; }
        public void SetTexture(string name, Texture value) { m_values[name] = value; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];

        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
        /// <summary>
        /// Does nothing: this mesh keeps no bounds, whereas Unity recomputes them from the
        /// vertices.
        /// </summary>
        public void RecalculateBounds() { }
    }

    public enum TextAnchor { UpperLeft = 0, MiddleRight = 5 }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public TextAnchor anchor;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        /// <summary>The viewport part of the screen the camera draws to.</summary>
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The first enabled camera tagged "MainCamera" in the scene.</summary>
        public static Camera main
        {
            get
            {
                return Engine.SceneObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                    .SelectMany(g => g.m_components).OfType<Camera>().FirstOrDefault(c => c.enabled);
            }
        }

        /// <summary>Width over height of the screen part the camera draws to.</summary>
        public float aspect
        {
            get
            {
                float h = Screen.height * rect.height;
                return h == 0f ? 1f : Screen.width * rect.width / h;
            }
        }

        /// <summary>Nothing is drawn.</summary>
        public void Render() { }

        /// <summary>
        /// Always maps as an orthographic camera, with position.z carried along the camera's
        /// forward axis; Unity's perspective cameras widen the view with distance, which this stub
        /// never does.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = 2f * orthographicSize, w = h * aspect;
            Vector3 offset = new Vector3((position.x - 0.5f) * w, (position.y - 0.5f) * h, position.z);
            return transform.position + transform.rotation * offset;
        }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            float h = 2f * orthographicSize, w = h * aspect;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(w == 0f ? 0.5f : local.x / w + 0.5f, h == 0f ? 0.5f : local.y / h + 0.5f, local.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float pw = Screen.width * rect.width, ph = Screen.height * rect.height;
            float vx = pw == 0f ? 0f : (position.x - Screen.width * rect.x) / pw;
            float vy = ph == 0f ? 0f : (position.y - Screen.height * rect.y) / ph;
            return ViewportToWorldPoint(new Vector3(vx, vy, position.z));
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(Screen.width * (rect.x + v.x * rect.width), Screen.height * (rect.y + v.y * rect.height), v.z);
        }
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; }
    }

    public enum ParticleSystemTriggerEventType { Enter = 2 }

    /// <summary>Emits no particles: it keeps its settings and whether it plays.</summary>
    public class ParticleSystem : Component
    {
        bool m_playing = true;
        bool m_loop = true;
        MinMaxGradient m_startColor = Color.white;
        List<Sprite> m_sheetSprites = new List<Sprite>();

        public bool isPlaying { get { return m_playing; } }
        public bool isStopped { get { return !m_playing; } }
        /// <summary>No playback here: the play position stays 0.</summary>
        public float time { get { return 0f; } }
        /// <summary>
        /// Fixed at 5 seconds, Unity's default; in Unity a system reports the duration it was
        /// configured with.
        /// </summary>
        public float duration { get { return 5f; } }
        public bool loop { get { return m_loop; } set { m_loop = value; } }
        /// <summary>
        /// Fixed at 1000, Unity's default, whatever a real system would have been set to.
        /// </summary>
        public int maxParticles { get { return 1000; } }
        public float startLifetime = 5f;

        public MainModule main { get { return new MainModule(this); } }
        public TextureSheetAnimationModule textureSheetAnimation { get { return new TextureSheetAnimationModule(this); } }

        /// <summary>Plays this system and the ones below it, as Unity's Play() does.</summary>
        public void Play() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.m_playing = true; }
        public void Stop() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.m_playing = false; }
        public void Clear() { }

        public int GetParticles(Particle[] particles) { return 0; }
        public void SetParticles(Particle[] particles, int size) { }
        public int GetSafeCollisionEventSize() { return 0; }
        public int GetCollisionEvents(GameObject go, ParticleCollisionEvent[] collisionEvents) { return 0; }
        public int GetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles) { return 0; }

        public struct Particle
        {
            public float remainingLifetime;
            public float startLifetime;
        }

        public struct MinMaxGradient
        {
            Color m_color;
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient { m_color = color }; }
        }

        public struct MainModule
        {
            readonly ParticleSystem m_system;
            internal MainModule(ParticleSystem system) { m_system = system; }
            public float duration { get { return m_system.duration; } }
            public bool loop { get { return m_system.m_loop; } set { m_system.m_loop = value; } }
            public int maxParticles { get { return m_system.maxParticles; } }
            public MinMaxGradient startColor { get { return m_system.m_startColor; } set { m_system.m_startColor = value; } }
        }

        public struct TextureSheetAnimationModule
        {
            readonly ParticleSystem m_system;
            internal TextureSheetAnimationModule(ParticleSystem system) { m_system = system; }
            public void SetSprite(int index, Sprite sprite)
            {
                while (m_system.m_sheetSprites.Count <= index) m_system.m_sheetSprites.Add(null);
                m_system.m_sheetSprites[index] = sprite;
            }
        }
    }
}
