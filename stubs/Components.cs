// Stand-in for Unity's rendering, physics, animation and audio components and assets, written from this
// project's callers. They hold the data the game sets and reads; nothing is drawn or played. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A camera; <see cref="main"/> is the first enabled camera on an active object tagged "MainCamera".</summary>
    public class Camera : Behaviour
    {
        internal const float ScreenWidth = 1280f;
        internal const float ScreenHeight = 720f;
        [field: SerializeField] public float fieldOfView { get; set; } = 60f;
        [field: SerializeField] public float orthographicSize { get; set; } = 5f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Runtime._objects)
                {
                    if (go._destroyed || !go.activeInHierarchy || go.tag != "MainCamera") continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        float Focal { get { return ScreenHeight / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f); } }

        /// <summary>Perspective projection onto a 1280x720 screen; z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Math.Abs(l.z) < 1E-04f ? 1E-04f : l.z;
            return new Vector3(ScreenWidth / 2f + l.x / z * Focal, ScreenHeight / 2f + l.y / z * Focal, l.z);
        }

        /// <summary>The inverse of <see cref="WorldToScreenPoint"/> (z is the depth).</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 l = new Vector3((position.x - ScreenWidth / 2f) * position.z / Focal, (position.y - ScreenHeight / 2f) * position.z / Focal, position.z);
            return transform.position + transform.rotation * l;
        }
    }

    /// <summary>Something drawn with materials. Reading <see cref="material"/> or <see cref="materials"/> gives this renderer its own copies once.</summary>
    public class Renderer : Component
    {
        [SerializeField] Material[] _materials = new Material[0];
        bool _instanced;
        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set
            {
                Material[] m = _materials.Length > 0 ? (Material[])_materials.Clone() : new Material[1];
                m[0] = value;
                _materials = m;
            }
        }

        public Material material { get { Instance(); return sharedMaterial; } set { sharedMaterial = value; _instanced = true; } }

        public Material[] materials
        {
            get { Instance(); return (Material[])_materials.Clone(); }
            set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); _instanced = true; }
        }

        void Instance()
        {
            if (_instanced) return;
            _instanced = true;
            Material[] m = new Material[_materials.Length];
            for (int i = 0; i < m.Length; i++) m[i] = _materials[i] == null ? null : (Material)Cloner.CloneAsset(_materials[i], " (Instance)");
            _materials = m;
        }
    }

    /// <summary>Renders a mesh.</summary>
    public class MeshRenderer : Renderer { }

    /// <summary>Renders particles.</summary>
    public class ParticleSystemRenderer : Renderer { }

    /// <summary>Draws a sprite; the colour is stored exactly as given.</summary>
    public class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
        [field: SerializeField] public Sprite sprite { get; set; }
    }

    /// <summary>Holds a mesh; reading <see cref="mesh"/> gives this filter its own copy once.</summary>
    public class MeshFilter : Component
    {
        [SerializeField] Mesh _mesh;
        bool _instanced;

        public Mesh mesh
        {
            get
            {
                if (!_instanced && _mesh != null) _mesh = (Mesh)Cloner.CloneAsset(_mesh, " Instance");
                _instanced = true;
                return _mesh;
            }
            set { _mesh = value; _instanced = true; }
        }
    }

    /// <summary>Mesh data: only the UVs (the getter returns a copy).</summary>
    public class Mesh : Object
    {
        [SerializeField] Vector2[] _uv = new Vector2[0];

        public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
    }

    /// <summary>Named colours and texture offsets.</summary>
    public class Material : Object
    {
        [SerializeField] List<string> _colorNames = new List<string>();
        [SerializeField] List<Color> _colors = new List<Color>();
        [SerializeField] List<string> _offsetNames = new List<string>();
        [SerializeField] List<Vector2> _offsets = new List<Vector2>();

        internal Material() { }

        /// <summary>The "_Color" property.</summary>
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        /// <summary>The colour set under that name ("_Color" starts white, others clear).</summary>
        public Color GetColor(string name)
        {
            int i = _colorNames.IndexOf(name);
            return i >= 0 ? _colors[i] : name == "_Color" ? Color.white : Color.clear;
        }

        public void SetColor(string name, Color value) { Set(_colorNames, _colors, name, value); }

        public void SetTextureOffset(string name, Vector2 value) { Set(_offsetNames, _offsets, name, value); }

        internal Vector2 GetTextureOffset(string name)
        {
            int i = _offsetNames.IndexOf(name);
            return i >= 0 ? _offsets[i] : Vector2.zero;
        }

        static void Set<T>(List<string> names, List<T> values, string name, T value)
        {
            int i = names.IndexOf(name);
            if (i >= 0) values[i] = value;
            else { names.Add(name); values.Add(value); }
        }
    }

    /// <summary>An image asset (a blank placeholder).</summary>
    public class Texture2D : Object
    {
        internal Texture2D() { }
    }

    /// <summary>A sprite asset (a blank placeholder with a name).</summary>
    public class Sprite : Object
    {
        internal Sprite() { }
    }

    /// <summary>Records the state it was told to play and its parameters.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        readonly HashSet<string> _triggers = new HashSet<string>();
        internal string _state = "";

        public void CrossFade(string stateName, float transitionDuration) { _state = stateName; }
        public void Play(string stateName) { _state = stateName; }
        public void SetBool(string name, bool value) { _bools[name] = value; }
        public bool GetBool(string name) { return _bools.TryGetValue(name, out bool v) && v; }
        public void SetTrigger(string name) { _triggers.Add(name); }
    }

    /// <summary>Playing flag and particle limit.</summary>
    public class ParticleSystem : Component
    {
        internal bool _playing;
        [field: SerializeField] public int maxParticles { get; set; } = 1000;

        public void Play() { _playing = true; }
        public void Stop() { _playing = false; }
    }

    /// <summary>Box collider data (there are no physics queries).</summary>
    public class BoxCollider : Component
    {
        [field: SerializeField] public Vector3 size { get; set; } = Vector3.one;
        [field: SerializeField] public Vector3 center { get; set; }
    }

    /// <summary>Sphere collider (no data is used).</summary>
    public class SphereCollider : Component { }

    /// <summary>3D text.</summary>
    public class TextMesh : Component
    {
        [field: SerializeField] public string text { get; set; } = "";
    }

    /// <summary>Interactable flag and alpha (clamped to [0, 1]) of a UI group.</summary>
    public class CanvasGroup : Behaviour
    {
        [SerializeField] float _alpha = 1f;
        [field: SerializeField] public bool interactable { get; set; } = true;

        public float alpha { get { return _alpha; } set { _alpha = Mathf.Clamp01(value); } }
    }

    /// <summary>Light colour and intensity.</summary>
    public class Light : Behaviour
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
        [field: SerializeField] public float intensity { get; set; } = 1f;
    }

    /// <summary>A sound asset; its length comes from a WAV header (0 for a blank placeholder).</summary>
    public class AudioClip : Object
    {
        internal float _length;

        internal AudioClip() { }
    }

    /// <summary>Plays clips in game time: isPlaying holds for the clip's length (always, when looping).</summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] float _volume = 1f;
        bool _playing;
        double _playEnd;
        double _oneShotEnd;
        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public bool loop { get; set; }

        public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
        public bool isPlaying { get { return (_playing && clip != null && (loop || Runtime._time < _playEnd)) || Runtime._time < _oneShotEnd; } }

        public void Play()
        {
            _playing = true;
            _playEnd = Runtime._time + (clip == null ? 0f : clip._length);
        }

        public void Stop() { _playing = false; }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null) _oneShotEnd = Math.Max(_oneShotEnd, Runtime._time + clip._length);
        }
    }

    /// <summary>A ray (origin and normalized direction).</summary>
    public struct Ray
    {
        Vector3 _origin;
        Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            _origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin { get { return _origin; } set { _origin = value; } }
        public Vector3 direction { get { return _direction; } set { _direction = value.normalized; } }
    }

    /// <summary>A raycast result (data only).</summary>
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }
}
