// Stand-in for Unity's renderers, materials, shaders, lights, particles, sprites, canvas, fonts and TextMesh (renderer, not rebuilt).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[1];

        public bool enabled { get; set; } = true;
        // World-space bounds: set by the scene (nothing is drawn or measured here).
        public Bounds bounds { get; set; }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { var m = (Material[])m_Materials.Clone(); if (m.Length == 0) m = new Material[1]; m[0] = value; m_Materials = m; }
        }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])value.Clone(); }

        // As in Unity, reading material(s) gives this renderer its own copies of the shared materials, once.
        public Material material { get { Own(); return m_Materials.Length > 0 ? m_Materials[0] : null; } set => sharedMaterial = value; }
        public Material[] materials { get { Own(); return (Material[])m_Materials.Clone(); } set => sharedMaterials = value; }

        void Own()
        {
            var m = (Material[])m_Materials.Clone();
            for (int i = 0; i < m.Length; i++)
                if (!ReferenceEquals(m[i]?.owner, this))
                {
                    Material own = m[i] == null ? new Material((Shader)null) : new Material(m[i]);
                    own.name += " (Instance)";
                    own.owner = this;
                    m[i] = own;
                }
            m_Materials = m;
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class Material : Object
    {
        internal Renderer owner;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Shader shader { get; set; }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetFloat(int nameID, float value) { floats[Shader.NameOf(nameID)] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public float GetFloat(int nameID) => GetFloat(Shader.NameOf(nameID));
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : new Color(0f, 0f, 0f, 0f);
    }

    public class Shader : Object
    {
        // Names Shader.Find can find: the host or scene fills it.
        public static HashSet<string> available = new HashSet<string>();
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly List<string> ids = new List<string>();

        Shader() { }

        public static Shader Find(string name)
        {
            if (!available.Contains(name)) return null;
            if (!found.TryGetValue(name, out Shader s)) found[name] = s = new Shader { name = name };
            return s;
        }

        /// <summary>
        /// IDs here count up from 0 in the order names are first asked for. Unity's IDs are
        /// unspecified numbers, usable only as keys.
        /// </summary>
        public static int PropertyToID(string name)
        {
            int id = ids.IndexOf(name);
            if (id < 0) { id = ids.Count; ids.Add(name); }
            return id;
        }

        internal static string NameOf(int id) => ids[id];
    }

    public class Light : Behaviour
    {
        public LightShadows shadows { get; set; }
        public Rendering.LightShadowResolution shadowResolution { get; set; } = Rendering.LightShadowResolution.FromQualitySettings;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play only sets isPlaying: nothing is emitted, and the flag never clears. Unity's system
        /// stops by itself after its duration when it does not loop.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class Sprite : Object { }

    public class Canvas : Behaviour { }

    public class Font : Object
    {
        public Material material { get; set; }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; }
        public Font font { get; set; }
        public int fontSize { get; set; }
        public TextAnchor anchor { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
