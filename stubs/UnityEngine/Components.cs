// Engine stand-in: rendering, camera, light, audio, animation, particle and text components. They keep
// state only (enabled, colour, text, isPlaying, counts); nothing is drawn or heard. Art is a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        public int maximumLOD = -1;
        public static int globalMaximumLOD = -1;
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object { public int width = 2, height = 2; public FilterMode filterMode; public TextureWrapMode wrapMode; }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { ARGB32 = 5, RGB24 = 3 }
    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color GetPixel(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height ? pixels[y * width + x] : Color.clear; }
        public void Apply() { }
    }
    public class RenderTexture : Texture { }
    public class Sprite : Object { }
    public class Font : Object { public Material material; }
    public class Cubemap : Texture { }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;
        public int renderQueue = 2000;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { if (source != null) { shader = source.shader; name = source.name; foreach (var kv in source.props) props[kv.Key] = kv.Value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { object v; return props.TryGetValue("_MainTex_ST", out v) ? (Vector2)v : Vector2.zero; } set { props["_MainTex_ST"] = value; } }
        public Vector2 mainTextureScale = Vector2.one;
        public void SetColor(string name, Color c) { props[name] = c; }
        public Color GetColor(string name) { object v; return props.TryGetValue(name, out v) && v is Color c ? c : Color.white; }
        public void SetFloat(string name, float f) { props[name] = f; }
        public float GetFloat(string name) { object v; return props.TryGetValue(name, out v) && v is float f ? f : 0f; }
        public void SetVector(string name, Vector4 v) { props[name] = v; }
        public Vector4 GetVector(string name) { object v; return props.TryGetValue(name, out v) && v is Vector4 f ? f : Vector4.zero; }
        public void SetTexture(string name, Texture t) { props[name] = t; }
        public Texture GetTexture(string name) { object v; return props.TryGetValue(name, out v) ? v as Texture : null; }
        public bool HasProperty(string name) { return true; }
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
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
        public int vertexCount { get { return vertices.Length; } }
        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; tangents = new Vector4[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals() { normals = vertices.Select(v => Vector3.up).ToArray(); }
    }
    public class MeshFilter : Component
    {
        Mesh _mesh;
        public Mesh sharedMesh;
        public Mesh mesh { get { return _mesh ?? (_mesh = sharedMesh ?? new Mesh()); } set { _mesh = value; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material _material;
        public Material sharedMaterial = new Material((Shader)null) { name = "Default-Diffuse" };
        Material[] _materials;
        public bool castShadows = true, receiveShadows = true;
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Material material
        {
            get { return _material ?? (_material = new Material(sharedMaterial) { name = (sharedMaterial != null ? sharedMaterial.name : "") + " (Instance)" }); }
            set { _material = value; sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { return _materials ?? (_materials = new[] { material }); }
            set { _materials = value; if (value.Length > 0) material = value[0]; }
        }
        public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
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
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
    public class LineRenderer : Renderer
    {
        public void SetPosition(int index, Vector3 p) { }
        public void SetVertexCount(int n) { }
        public void SetWidth(float a, float b) { }
        public void SetColors(Color a, Color b) { }
    }
    public class TrailRenderer : Renderer { public float time = 5, startWidth = 1, endWidth; }
    public class ParticleRenderer : Renderer { }

    public enum LightType { Spot, Directional, Point }
    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f, range = 10f, spotAngle = 30f;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public bool orthographic;
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0, 0, 1, 1);
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public static Camera main
        {
            get { return (Camera)Host.FindAll(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).tag == "MainCamera"); }
        }
        public static Camera current { get { return main; } }
        public static Camera[] allCameras { get { return Host.FindAll(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray(); } }

        float Tan { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        /// <summary>A plain pinhole projection: screen x/y in pixels, z the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = transform.InverseTransformPoint(p);
            float z = Mathf.Abs(l.z) < 1e-5f ? 1e-5f : l.z;
            float h = Screen.height * 0.5f, w = Screen.width * 0.5f;
            return new Vector3(w + l.x / (z * Tan * aspect) * w, h + l.y / (z * Tan) * h, l.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var s = WorldToScreenPoint(p);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float h = Screen.height * 0.5f, w = Screen.width * 0.5f;
            var l = new Vector3((s.x - w) / w * s.z * Tan * aspect, (s.y - h) / h * s.z * Tan, s.z);
            return transform.TransformPoint(l);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z)); }
        public Ray ScreenPointToRay(Vector3 s)
        {
            var far = ScreenToWorldPoint(new Vector3(s.x, s.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
        public Ray ViewportPointToRay(Vector3 v) { return ScreenPointToRay(new Vector3(v.x * Screen.width, v.y * Screen.height, 0)); }
    }
    public class GUILayer : Behaviour { }
    public class Flare : Object { }
    public class LensFlare : Behaviour { public float brightness = 1; public Color color = Color.white; }
    public class Skybox : Behaviour { public Material material; }
    public class Projector : Behaviour { public Material material; }

    public class AudioClip : Object
    {
        public float length = 1f;
        public int samples = 44100, frequency = 44100, channels = 1;
        public bool isReadyToPlay = true;
    }
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, playOnAwake = true, mute, ignoreListenerVolume, bypassEffects;
        public float minDistance = 1f, maxDistance = 500f, panLevel = 1f, dopplerLevel = 1f, spread, pan;
        public int priority = 128;
        public AudioRolloffMode rolloffMode;
        bool playing;
        float startedAt;
        /// <summary>How many times a one-shot clip was started on this source.</summary>
        public int oneShots;
        public bool isPlaying { get { return playing && clip != null && (loop || Time.time - startedAt < clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f)); } }
        public float time { get { return playing ? Time.time - startedAt : 0f; } set { startedAt = Time.time - value; } }
        public void Play() { playing = true; startedAt = Time.time; }
        public void Play(ulong delay) { Play(); }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) oneShots++; }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
        internal override void OnEngineAwake() { if (playOnAwake && clip != null && enabled) Play(); }
    }
    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public class AnimationClip : Object { public float length = 1f; public WrapMode wrapMode; }
    public class AnimationState
    {
        public string name;
        public float speed = 1f, time, weight = 1f, length = 1f;
        public bool enabled;
        public int layer;
        public WrapMode wrapMode;
        public AnimationClip clip;
        public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
    }
    public class Animation : Behaviour, IEnumerable
    {
        public WrapMode wrapMode;
        public bool playAutomatically = true;
        public AnimationClip clip;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string current;
        float startedAt;
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name, wrapMode = wrapMode };
                return s;
            }
        }
        public bool isPlaying { get { return current != null && IsPlaying(current); } }
        public bool IsPlaying(string name)
        {
            if (current != name) return false;
            var s = this[name];
            var mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
            return mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever || Time.time - startedAt < s.length / Mathf.Max(Mathf.Abs(s.speed), 0.01f);
        }
        public bool Play() { return Play(clip != null ? clip.name : states.Keys.FirstOrDefault() ?? ""); }
        public bool Play(string name) { current = name; startedAt = Time.time; this[name].enabled = true; return true; }
        public bool Play(string name, PlayMode mode) { return Play(name); }
        public bool Play(PlayMode mode) { return Play(); }
        public void CrossFade(string name) { Play(name); }
        public void CrossFade(string name, float fadeLength) { Play(name); }
        public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name); }
        public AnimationState CrossFadeQueued(string name) { Play(name); return this[name]; }
        public AnimationState PlayQueued(string name) { Play(name); return this[name]; }
        public void Blend(string name) { }
        public void Blend(string name, float weight) { }
        public void Blend(string name, float weight, float fade) { }
        public void Stop() { current = null; }
        public void Stop(string name) { if (current == name) current = null; }
        public void Sample() { }
        public void AddClip(AnimationClip c, string name) { this[name].clip = c; }
        public int GetClipCount() { return states.Count; }
        public IEnumerator GetEnumerator() { return states.Values.ToList().GetEnumerator(); }
    }

    public struct Particle
    {
        public Vector3 position, velocity;
        public float energy, startEnergy, size, rotation, angularVelocity;
        public Color color;
    }
    public class ParticleEmitter : Component
    {
        public bool emit = true, enabled = true, useWorldSpace = true;
        public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f;
        public Vector3 localVelocity, worldVelocity, rndVelocity;
        public Particle[] particles = new Particle[0];
        /// <summary>How many particles were emitted by hand (Emit).</summary>
        public int emitted;
        public int particleCount { get { return particles.Length; } }
        public void Emit() { emitted++; }
        public void Emit(int count) { emitted += count; }
        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { emitted++; }
        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color, float rotation, float angularVelocity) { emitted++; }
        public void ClearParticles() { particles = new Particle[0]; }
    }
    public class ParticleAnimator : Component { public bool autodestruct; }
    public class ParticleSystem : Component
    {
        public float emissionRate = 10f, startSize = 1f, startSpeed = 5f, startLifetime = 5f, playbackSpeed = 1f;
        public Color startColor = Color.white;
        public bool enableEmission = true, loop = true, playOnAwake = true;
        bool playing = true;
        public int emitted;
        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }
        public int particleCount { get { return emitted; } }
        public void Play() { playing = true; }
        public void Play(bool withChildren) { playing = true; }
        public void Stop() { playing = false; }
        public void Stop(bool withChildren) { playing = false; }
        public void Pause() { playing = false; }
        public void Clear() { emitted = 0; }
        public void Emit(int count) { emitted += count; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left, Center, Right }
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
        public float characterSize = 1f, offsetZ, lineSpacing = 1f;
        public TextAnchor anchor;
        public TextAlignment alignment;
        public Font font;
        public FontStyle fontStyle;
    }
    public class GUIElement : Behaviour { }
    public class GUIText : GUIElement
    {
        public string text = "";
        public Material material = new Material((Shader)null);
        public Vector2 pixelOffset;
        public Color color = Color.white;
        public int fontSize;
        public Font font;
        public TextAnchor anchor;
        public TextAlignment alignment;
    }
    public class GUITexture : GUIElement
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;
    }

    public class InteractiveCloth : Behaviour
    {
        public bool isTeared;
        public float tearFactor;
    }

    public class Terrain : Behaviour
    {
        public static Terrain activeTerrain;
        public float SampleHeight(Vector3 p) { return 0f; }
    }
}
