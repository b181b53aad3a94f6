// Engine stand-in: rendering, camera, light, audio, animation, particle and text components. They keep
// state only (enabled, colour, text, isPlaying); nothing is drawn or heard. Art is a blank placeholder.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        public int maximumLOD = -1;
    }

    public class Texture : Object
    {
        public int width, height;
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        // Nothing is drawn, so the pixels are not kept.
        public void SetPixel(int x, int y, Color c) { }
        public void Apply() { }
    }
    public class Font : Object { }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        // Made from nothing, a material still has a (blank) shader, as in Unity.
        public Material(Material source) { if (source != null) { shader = source.shader; name = source.name; color = source.color; } else shader = new Shader(); }
        // Shader parameters only change how a frame looks; nothing is drawn here.
        public void SetVector(string name, Vector4 v) { }
        internal override Object ShallowCopy() { return new Material(this); }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector4[] tangents = new Vector4[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public int[] triangles = new int[0];
        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; tangents = new Vector4[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
    }
    public class MeshFilter : Component
    {
        Mesh _mesh;
        public Mesh mesh { get { return _mesh ?? (_mesh = new Mesh()); } set { _mesh = value; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material _material;
        Material[] _materials;
        public Material material
        {
            get { return _material ?? (_material = new Material((Material)null) { name = "Default-Diffuse (Instance)" }); }
            set { _material = value; }
        }
        public Material[] materials
        {
            get { return _materials ?? (_materials = new[] { material }); }
            set { _materials = value; if (value.Length > 0) material = value[0]; }
        }
        /// <summary>
        /// Unity gives the world-space box around the rendered mesh; this stub ignores the mesh and
        /// builds the box from the transform's position and lossyScale.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        internal override Object ShallowCopy()
        {
            var r = (Renderer)base.ShallowCopy();
            r._material = _material != null ? new Material(_material) : null;
            r._materials = null;
            return r;
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public bool updateWhenOffscreen; }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public static Camera main
        {
            get { return (Camera)Host.FindAll(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).tag == "MainCamera"); }
        }

        float Aspect { get { return (float)Screen.width / Screen.height; } }
        float Tan { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        /// <summary>A plain pinhole projection: screen x/y in pixels, z the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = transform.InverseTransformPoint(p);
            float z = Mathf.Abs(l.z) < 1e-5f ? 1e-5f : l.z;
            float h = Screen.height * 0.5f, w = Screen.width * 0.5f;
            return new Vector3(w + l.x / (z * Tan * Aspect) * w, h + l.y / (z * Tan) * h, l.z);
        }
        /// <summary>The ray from the camera through a screen point, the inverse of WorldToScreenPoint.</summary>
        public Ray ScreenPointToRay(Vector3 s)
        {
            float h = Screen.height * 0.5f, w = Screen.width * 0.5f;
            var local = new Vector3((s.x - w) / w * Tan * Aspect, (s.y - h) / h * Tan, 1f);
            return new Ray(transform.position, transform.TransformPoint(local) - transform.position);
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
        public bool isReadyToPlay = true;
    }
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, playOnAwake = true;
        public float minDistance = 1f;
        public AudioRolloffMode rolloffMode;
        bool playing;
        float startedAt;
        public bool isPlaying { get { return playing && clip != null && (loop || Time.time - startedAt < clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f)); } }
        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() { playing = false; }
        // A one-shot plays over whatever the source plays and leaves its state as it is.
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        /// <summary>
        /// Unity creates a temporary object with an AudioSource at the point and destroys it once
        /// the clip ends; this stub creates nothing, so no object appears in the scene.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
        internal override void OnEngineAwake() { if (playOnAwake && clip != null && enabled) Play(); }
    }
    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public class AnimationState
    {
        public float speed = 1f, weight = 1f, length = 1f;
        public int layer;
        public WrapMode wrapMode;
    }
    public class Animation : Behaviour
    {
        public WrapMode wrapMode;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string current;
        float startedAt;
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                // An unknown name gets a new state here, which takes the component's wrapMode;
                // Unity's indexer returns null for a clip the Animation does not hold.
                if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { wrapMode = wrapMode };
                return s;
            }
        }
        public bool isPlaying { get { return current != null && IsPlaying(current); } }
        /// <summary>A looping clip plays until stopped; another one for its length (1 s, at its speed).</summary>
        public bool IsPlaying(string name)
        {
            if (current != name) return false;
            var s = this[name];
            var mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
            return mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever || Time.time - startedAt < s.length / Mathf.Max(Mathf.Abs(s.speed), 0.01f);
        }
        public bool Play() { return Play(states.Keys.FirstOrDefault() ?? ""); }
        /// <summary>
        /// Any name becomes the current clip and the call always returns true; Unity returns false
        /// when there is no clip of that name.
        /// </summary>
        public bool Play(string name) { current = name; startedAt = Time.time; return true; }
        /// <summary>
        /// The fade length is ignored and the clip switches at once; Unity blends from the playing
        /// clips into the new one over fadeLength seconds.
        /// </summary>
        public void CrossFade(string name, float fadeLength) { Play(name); }
        public void Stop() { current = null; }
    }

    public struct Particle { public Vector3 position; }
    public class ParticleEmitter : Component
    {
        public bool emit = true, enabled = true;
        public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f;
        public Vector3 localVelocity, worldVelocity;
        public Particle[] particles = new Particle[0];
        // Emitted particles would only be drawn; none are kept.
        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { }
    }
    public class ParticleSystem : Component
    {
        public float emissionRate = 10f;
        bool playing = true;
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
    public class GUIElement : Behaviour { }
    public class GUIText : GUIElement
    {
        public string text = "";
        public Material material = new Material((Material)null);
        public Vector2 pixelOffset;
        public Color color = Color.white;
    }
    public class GUITexture : GUIElement
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    /// <summary>A terrain: its heights are kept (the size of the heightmap as the level sets it).</summary>
    public class Terrain : Behaviour
    {
        public TerrainData terrainData = new TerrainData();
        public static Terrain activeTerrain { get { return (Terrain)Host.FindAll(typeof(Terrain)).FirstOrDefault(); } }
    }
    public class TerrainData : Object
    {
        public float[,] heights = new float[0, 0];
        public float[,] GetHeights(int x, int y, int width, int height)
        {
            var h = new float[height, width];
            for (int i = 0; i < height; i++) for (int j = 0; j < width; j++) h[i, j] = heights[y + i, x + j];
            return h;
        }
        public void SetHeights(int x, int y, float[,] h)
        {
            for (int i = 0; i < h.GetLength(0); i++) for (int j = 0; j < h.GetLength(1); j++) heights[y + i, x + j] = h[i, j];
        }
    }

    public class InteractiveCloth : Behaviour
    {
        public bool isTeared;
        public float tearFactor;
    }
}
