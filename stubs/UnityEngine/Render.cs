// Stand-in for UnityEngine's renderers, Camera, Animator, ParticleSystem and art assets (Unity engine is not available here): they keep the values set on them; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Material : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Vector2 mainTextureOffset;

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            mainTextureOffset = source.mainTextureOffset;
        }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetColor(string name, Color value) { colors[name] = value; }
    }

    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material m_Material = new Material();
        [System.NonSerialized] Renderer m_MaterialOwner;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; m_MaterialOwner = null; } }
        // Like Unity, the first read of material makes this renderer its own copy.
        public Material material
        {
            get
            {
                if (m_MaterialOwner != this) { m_Material = m_Material == null ? new Material() : new Material(m_Material); m_MaterialOwner = this; }
                return m_Material;
            }
            set { m_Material = value; m_MaterialOwner = this; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public Color colorMax;
            public MinMaxGradient(Color color) { colorMax = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct MainModule
        {
            ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxGradient startColor { get { return system.m_StartColor; } set { system.m_StartColor = value; } }
        }

        MinMaxGradient m_StartColor = Color.white;
        bool m_Playing;
        public MainModule main { get { return new MainModule(this); } }
        public bool isPlaying { get { return m_Playing; } }
        /// <summary>
        /// Play only sets a flag and nothing ever clears it, so isPlaying stays true and there is
        /// no Stop; Unity's isPlaying turns false when a system is stopped or finishes its
        /// duration.
        /// </summary>
        public void Play() { m_Playing = true; }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }
    }

    // Keeps its parameters (bools and triggers as 1/0); no state machine runs and no events fire.
    public class Animator : Behaviour
    {
        Dictionary<string, float> m_Params = new Dictionary<string, float>();
        public float speed = 1;

        float Get(string name) { float v; return m_Params.TryGetValue(name, out v) ? v : 0; }
        public void SetBool(string name, bool value) { m_Params[name] = value ? 1 : 0; }
        public bool GetBool(string name) { return Get(name) != 0; }
        public void SetTrigger(string name) { m_Params[name] = 1; }
        public void SetInteger(string name, int value) { m_Params[name] = value; }
        public void SetFloat(string name, float value) { m_Params[name] = value; }
    }
}
