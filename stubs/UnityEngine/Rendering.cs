// Stand-in for the Unity engine: cameras, lights, materials, renderers, particle systems, line renderers, render
// settings and textures. Nothing is drawn; they hold their values.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    /// <summary>How a renderer casts shadows.</summary>
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3,
    }
}

namespace UnityEngine
{
    using UnityEngine.Rendering;

    /// <summary>
    /// Camera. WorldToScreenPoint / ScreenToWorldPoint map plainly: the screen centre is on the camera's axis;
    /// orthographic: orthographicSize is half the screen height in world units; perspective: fieldOfView is the
    /// vertical angle; screen z is the distance along the camera's forward axis.
    /// </summary>
    public class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        private float aspectOverride;

        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }

        /// <summary>Width / height; the screen's unless set.</summary>
        public float aspect
        {
            get => aspectOverride > 0f ? aspectOverride : (float)Screen.width / Screen.height;
            set => aspectOverride = value;
        }

        private float HalfHeight(float depth) => m_Orthographic ? m_OrthographicSize : depth * (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad / 2f);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfHeight(local.z);
            if (Math.Abs(hh) < 1e-6f) return new Vector3(Screen.width / 2f, Screen.height / 2f, local.z);
            float hw = hh * aspect;
            return new Vector3((local.x / hw * 0.5f + 0.5f) * Screen.width, (local.y / hh * 0.5f + 0.5f) * Screen.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float hh = HalfHeight(position.z), hw = hh * aspect;
            var local = new Vector3((position.x / Screen.width - 0.5f) * 2f * hw, (position.y / Screen.height - 0.5f) * 2f * hh, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    /// <summary>A light: colour and intensity.</summary>
    public class Light : Behaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private float m_Intensity = 1f;

        public Color color { get => m_Color; set => m_Color = value; }
    }

    /// <summary>A material: named colour properties ("_Color" is color, white unless set).</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        internal Material() { }

        /// <summary>A copy of another material.</summary>
        public Material(Material source)
        {
            name = source.name;
            foreach (var p in source.colors) colors[p.Key] = p.Value;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out var c) ? c : (propertyName == "_Color" ? Color.white : Color.clear);
        public void SetColor(string propertyName, Color value) => colors[propertyName] = value;
    }

    /// <summary>
    /// Base of the renderers: a material ("material" in the prefab). Reading material makes a copy of the shared
    /// one for this renderer the first time, as Unity does.
    /// </summary>
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;
        [SerializeField] private ShadowCastingMode m_ShadowCastingMode = ShadowCastingMode.On;
        [SerializeField] private bool m_ReceiveShadows = true;
        private bool instanced;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public ShadowCastingMode shadowCastingMode { get => m_ShadowCastingMode; set => m_ShadowCastingMode = value; }
        public bool receiveShadows { get => m_ReceiveShadows; set => m_ReceiveShadows = value; }

        public Material sharedMaterial
        {
            get => m_Material;
            set { m_Material = value; instanced = false; }
        }

        public Material material
        {
            get
            {
                if (!instanced && m_Material != null)
                {
                    m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                    instanced = true;
                }
                return m_Material;
            }
            set { m_Material = value; instanced = true; }
        }
    }

    /// <summary>Renderer of a mesh.</summary>
    public class MeshRenderer : Renderer { }

    /// <summary>Renderer of a particle system.</summary>
    public class ParticleSystemRenderer : Renderer { }

    /// <summary>A line through points (local or world space).</summary>
    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[0];
        [SerializeField] private bool m_UseWorldSpace = true;
        [SerializeField] private float m_StartWidth = 1f;
        [SerializeField] private float m_EndWidth = 1f;

        public bool useWorldSpace { get => m_UseWorldSpace; set => m_UseWorldSpace = value; }

        public void SetWidth(float start, float end) { m_StartWidth = start; m_EndWidth = end; }
        public void SetVertexCount(int count) => Array.Resize(ref m_Positions, count);
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
    }

    /// <summary>
    /// A particle system: playing starts when it is enabled (playOnAwake); it is alive while it loops, or for
    /// duration + startLifetime seconds after Play.
    /// </summary>
    public class ParticleSystem : Component
    {
        [SerializeField] private Color m_StartColor = Color.white;
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private float m_StartLifetime = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private bool m_PlayOnAwake = true;
        private bool playing;
        private float startTime;

        public Color startColor { get => m_StartColor; set => m_StartColor = value; }
        public bool isPlaying => playing && gameObject.activeInHierarchy && (m_Loop || Time.time - startTime < m_Duration);

        internal override void EngineEnable()
        {
            if (m_PlayOnAwake) Play();
        }

        internal override void EngineDisable() { playing = false; }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop() { playing = false; }

        /// <summary>Whether this system (or one below it) still has particles.</summary>
        public bool IsAlive(bool withChildren = true)
        {
            if (playing && gameObject.activeInHierarchy && (m_Loop || Time.time - startTime < m_Duration + m_StartLifetime)) return true;
            if (!withChildren) return false;
            foreach (var ps in GetComponentsInChildren<ParticleSystem>())
            {
                if (ps != this && ps.IsAlive(false)) return true;
            }
            return false;
        }
    }

    /// <summary>Fog modes.</summary>
    public enum FogMode
    {
        Linear = 1,
        Exponential = 2,
        ExponentialSquared = 3,
    }

    /// <summary>Scene render settings (fog).</summary>
    public static class RenderSettings
    {
        public static Color fogColor { get; set; } = Color.gray;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;

        internal static void Reset()
        {
            fogColor = Color.gray;
            fogMode = FogMode.ExponentialSquared;
            fogStartDistance = 0f;
            fogEndDistance = 300f;
        }
    }

    /// <summary>A texture (blank placeholder).</summary>
    public class Texture : Object { }

    /// <summary>A 2D texture (blank placeholder).</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    /// <summary>A sprite (blank placeholder).</summary>
    public class Sprite : Object
    {
        internal Sprite() { }
    }
}
