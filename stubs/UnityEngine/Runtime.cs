// Engine stand-in: Time, Input, Screen, Application, PlayerPrefs, Resources, Debug, WWW and the other
// static services of UnityEngine, set by the host program instead of a real player.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Time here moves only when the host calls Advance, by fixedDeltaTime times timeScale per
    /// frame, so deltaTime is 0.02 s at the defaults; Unity's deltaTime instead follows the real
    /// time between frames.
    /// </summary>
    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        internal static int frameCount;
        internal static void Advance()
        {
            deltaTime = fixedDeltaTime * timeScale;
            time += deltaTime;
            frameCount++;
        }
        internal static void Reset() { time = 0; deltaTime = 0; timeScale = 1; frameCount = 0; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    /// <summary>Input as the host sets it: held keys (and mouse buttons), axes, the mouse position.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;

        public static void Hold(KeyCode key) { held.Add(key); }
        public static void Release(KeyCode key) { held.Remove(key); }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        internal static void BeginFrame() { before = now; now = new HashSet<KeyCode>(held); }
        internal static void Reset() { held.Clear(); now.Clear(); before.Clear(); axes.Clear(); mousePosition = Vector3.zero; }

        public static bool GetKey(KeyCode key) { return now.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
        /// <summary>By Unity's key name; a letter key is named by its lower-case letter.</summary>
        public static bool GetKeyUp(string name)
        {
            // Enum.Parse accepts only KeyCode member names, case ignored, so "a" or "space" work
            // but a Unity key name such as "left shift" throws here, although Unity accepts it.
            var key = (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
            return !now.Contains(key) && before.Contains(key);
        }
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return !now.Contains(KeyCode.Mouse0 + button) && before.Contains(KeyCode.Mouse0 + button); }
        public static bool anyKey { get { return now.Count > 0; } }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width = 1024, height = 768;
        public static bool fullScreen;
        public static bool lockCursor;
        public static bool showCursor = true;
        /// <summary>
        /// A fixed list of four modes, whatever the display; Unity reports the modes the monitor
        /// supports.
        /// </summary>
        public static Resolution[] resolutions =
        {
            new Resolution { width = 800, height = 600 },
            new Resolution { width = 1024, height = 768 },
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1920, height = 1080 },
        };
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class QualitySettings
    {
        public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int level = 3;
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
    }

    public static class Application
    {
        public static int loadedLevel;
        public static string loadedLevelName = "";
        public static bool isEditor;
        public static bool isWebPlayer;
        static string dataPath;
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                    dataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
                        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "CarCombat");
                return dataPath;
            }
            // Unity's persistentDataPath has no setter; here setting it also drops the loaded
            // PlayerPrefs, so the next read loads PlayerPrefs.txt under the new path.
            set { dataPath = value; PlayerPrefs.Unload(); }
        }
        internal static void Reset() { loadedLevel = 0; loadedLevelName = ""; }

        public static void LoadLevel(int index) { LoadLevel(Host.LevelName(index) ?? ("#" + index)); }
        public static void LoadLevel(string name) { Host.RequestLevel(name); }
        /// <summary>A scene streamed in a bundle: blank placeholder art, an empty object named after it, added to the level.</summary>
        public static void LoadLevelAdditive(string name) { new GameObject(name); }
        public static bool CanStreamedLevelBeLoaded(string name) { return Host.LevelNames.Contains(name); }
        // Every level is built in the program, so all of it is there at once.
        public static float GetStreamProgressForLevel(string name) { return CanStreamedLevelBeLoaded(name) ? 1f : 0f; }
        public static void Quit() { Host.QuitRequested = true; Debug.Log("Application.Quit"); }
        /// <summary>
        /// Only logs the address; Unity opens it in a browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        public static void ExternalEval(string script) { Debug.Log("ExternalEval " + script); }
    }

    /// <summary>PlayerPrefs kept in a plain file under persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        internal static void Unload() { values = null; }
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3) continue;
                        var key = Uri.UnescapeDataString(p[1]);
                        var val = Uri.UnescapeDataString(p[2]);
                        if (p[0] == "i") values[key] = int.Parse(val, CultureInfo.InvariantCulture);
                        else if (p[0] == "f") values[key] = float.Parse(val, CultureInfo.InvariantCulture);
                        else values[key] = val;
                    }
                return values;
            }
        }
        static void Set(string key, object v)
        {
            Values[key] = v;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(kv =>
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
                Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key) { object v; return Values.TryGetValue(key, out v) && v is int i ? i : 0; }
        public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
    }

    public class TextAsset : Object
    {
        public string text;
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Resources: text files under a Resources folder beside the program.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        public static Object Load(string path)
        {
            Object asset;
            if (registered.TryGetValue(path, out asset)) return asset;
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (var ext in new[] { ".json", ".txt" })
            {
                var file = Path.Combine(dir, path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            return null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Log(message); }
        internal static void LogError(object message) { Host.ErrorCount++; Log("Error: " + message); }
    }

    public static class LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>Unity's built-in layers, then each project layer gets the next free index when first named.</summary>
        public static int NameToLayer(string name)
        {
            // A name not yet known gets the next free index from 8 up, and -1 once 32 layers are
            // taken; Unity's NameToLayer gives -1 for any layer not defined in the project.
            int i = names.IndexOf(name);
            if (i >= 0) return i;
            while (names.Count < 8) names.Add("");
            if (names.Count >= 32) return -1;
            names.Add(name);
            return names.Count - 1;
        }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string field, string value) { fields.Add(new KeyValuePair<string, string>(field, value)); }
        public void AddField(string field, int value) { AddField(field, value.ToString(CultureInfo.InvariantCulture)); }
        internal byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); } }
    }

    /// <summary>WWW over real HTTP through the proxy that http_proxy names; an asset bundle is a blank placeholder.</summary>
    public class WWW : IDisposable
    {
        static HttpClient client;
        static string clientProxy;
        // The proxy is read at each request, so that setting http_proxy points the game's addresses elsewhere.
        static HttpClient Client()
        {
            var proxy = Environment.GetEnvironmentVariable("http_proxy");
            if (client != null && proxy == clientProxy) return client;
            clientProxy = proxy;
            var handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy), Proxy = string.IsNullOrEmpty(proxy) ? null : new System.Net.WebProxy(proxy) };
            return client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(20) };
        }
        readonly System.Threading.Tasks.Task task;
        readonly string url;
        byte[] body;
        string err;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            var client = Client();
            task = System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage r;
                    if (form == null) r = await client.GetAsync(url);
                    else
                    {
                        var content = new ByteArrayContent(form.data);
                        content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                        r = await client.PostAsync(url, content);
                    }
                    body = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e) { err = e.GetBaseException().Message; body = new byte[0]; }
            });
        }
        /// <summary>
        /// The version is ignored and nothing is cached; every call downloads again, unlike Unity,
        /// which keeps the bundle in its cache.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        internal void WaitDone() { try { task.Wait(TimeSpan.FromSeconds(25)); } catch (Exception) { } }
        readonly int startFrame = Time.frameCount;
        // As in Unity, a download is not done in the frame in which it starts.
        public bool isDone { get { return task.IsCompleted && Time.frameCount > startFrame; } }
        /// <summary>
        /// Only 0 or 1, with no values in between; Unity reports fractional progress while
        /// downloading.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { WaitDone(); return err; } }
        public string text { get { WaitDone(); return Encoding.UTF8.GetString(body ?? new byte[0]); } }
        public AssetBundle assetBundle { get { WaitDone(); return err != null ? null : new AssetBundle(Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath)); } }
        public void Dispose() { }
    }

    /// <summary>A downloaded asset bundle: a blank placeholder whose assets are empty objects named as asked.</summary>
    public class AssetBundle : Object
    {
        public AssetBundle(string name) { this.name = name; }
        public Object mainAsset { get { return Host.Prefab(name); } }
        // By name alone: its one caller loads the music clip of a level.
        public Object Load(string name) { return new AudioClip { name = name }; }
        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            return new AssetBundleRequest { asset = type == typeof(AudioClip) ? (Object)new AudioClip { name = name } : Host.Prefab(name) };
        }
        /// <summary>
        /// Does nothing, unlike Unity, which frees the bundle and, when asked, its loaded objects.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }
    public class AssetBundleRequest : AsyncOperation { public Object asset; }

    public static class RenderSettings
    {
        public static float fogEndDistance = 300;
        public static Color fogColor = Color.gray;
    }
}
