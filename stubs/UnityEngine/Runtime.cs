// Engine stand-in: Time, Input, Screen, Application, PlayerPrefs, Resources, Debug, WWW and the other
// static services of UnityEngine, set by the host program instead of a real player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount;
        public static float timeSinceLevelLoad;
        public static float realtimeSinceStartup { get { return (float)(DateTime.Now - start).TotalSeconds; } }
        public static float fixedTime { get { return time; } }
        public static float unscaledDeltaTime { get { return fixedDeltaTime; } }
        static DateTime start = DateTime.Now;
        internal static void Advance()
        {
            deltaTime = fixedDeltaTime * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
            frameCount++;
        }
        internal static void Reset() { time = 0; deltaTime = 0; timeScale = 1; frameCount = 0; timeSinceLevelLoad = 0; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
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
        public static string inputString = "";

        public static void Hold(KeyCode key) { held.Add(key); }
        public static void Release(KeyCode key) { held.Remove(key); }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        internal static void BeginFrame() { before = now; now = new HashSet<KeyCode>(held); }
        internal static void Reset() { held.Clear(); now.Clear(); before.Clear(); axes.Clear(); mousePosition = Vector3.zero; }

        public static bool GetKey(KeyCode key) { return now.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !now.Contains(key) && before.Contains(key); }
        public static bool GetKey(string name) { return GetKey(Key(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(Key(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(Key(name)); }
        static KeyCode Key(string name)
        {
            switch (name)
            {
                case "space": return KeyCode.Space;
                case "return": case "enter": return KeyCode.Return;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "escape": return KeyCode.Escape;
                case "tab": return KeyCode.Tab;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
            }
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            KeyCode k;
            if (Enum.TryParse(name, true, out k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
        public static float GetAxisRaw(string name) { return GetAxis(name); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        static KeyCode Button(string name) { return name == "Fire1" ? KeyCode.Mouse0 : name == "Fire2" ? KeyCode.Mouse1 : name == "Jump" ? KeyCode.Space : Key(name); }
        public static bool GetButton(string name) { return GetKey(Button(name)); }
        public static bool GetButtonDown(string name) { return GetKeyDown(Button(name)); }
        public static bool GetButtonUp(string name) { return GetKeyUp(Button(name)); }
        public static bool anyKey { get { return now.Count > 0; } }
        public static bool anyKeyDown { get { return now.Any(k => !before.Contains(k)); } }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        public static int width = 1024, height = 768;
        public static bool fullScreen;
        public static bool lockCursor;
        public static bool showCursor = true;
        public static float dpi = 96;
        public static Resolution[] resolutions =
        {
            new Resolution { width = 800, height = 600, refreshRate = 60 },
            new Resolution { width = 1024, height = 768, refreshRate = 60 },
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class QualitySettings
    {
        public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int level = 3;
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { SetQualityLevel(index); }
    }

    public enum RuntimePlatform { LinuxPlayer = 13 }

    public static class Application
    {
        public static int loadedLevel;
        public static string loadedLevelName = "";
        public static bool isEditor;
        public static bool isWebPlayer;
        public static bool isPlaying = true;
        public static bool isLoadingLevel;
        public static bool runInBackground;
        public static int targetFrameRate = -1;
        public static string absoluteURL = "";
        public static string srcValue = "";
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string unityVersion = "4.6.0";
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
            set { dataPath = value; PlayerPrefs.Unload(); }
        }
        public static int levelCount { get { return Host.LevelCount; } }
        internal static void Reset() { loadedLevel = 0; loadedLevelName = ""; }

        public static void LoadLevel(int index) { LoadLevel(Host.LevelName(index) ?? ("#" + index)); }
        public static void LoadLevel(string name) { Host.RequestLevel(name); }
        public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return new AsyncOperation(); }
        public static AsyncOperation LoadLevelAsync(int index) { LoadLevel(index); return new AsyncOperation(); }
        public static void LoadLevelAdditive(string name) { Debug.Log("LoadLevelAdditive " + name + ": no such level here"); }
        public static void LoadLevelAdditive(int index) { }
        public static bool CanStreamedLevelBeLoaded(string name) { return Host.LevelNames.Contains(name); }
        public static bool CanStreamedLevelBeLoaded(int index) { return index >= 0 && index < Host.LevelCount; }
        public static float GetStreamProgressForLevel(string name) { return 1f; }
        public static float GetStreamProgressForLevel(int index) { return 1f; }
        public static void Quit() { Host.QuitRequested = true; Debug.Log("Application.Quit"); }
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        public static void ExternalCall(string function, params object[] args) { Debug.Log("ExternalCall " + function); }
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
        static void Set(string key, object v) { Values[key] = v; Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(kv =>
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
                Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public class TextAsset : Object
    {
        public string text;
        public byte[] bytes { get { return Encoding.UTF8.GetBytes(text ?? ""); } }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Resources: assets the host registers, then text files under a Resources folder beside the program.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            var o = Host.Resource(path);
            if (o != null) return o;
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (var ext in new[] { ".json", ".txt", ".xml", ".bytes" })
            {
                var file = Path.Combine(dir, path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            return null;
        }
        public static Object Load(string path, Type type) { var o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public static class Debug
    {
        public static bool isDebugBuild;
        public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Log(message); }
        public static void LogWarning(object message, Object context) { Log(message); }
        public static void LogError(object message) { Host.ErrorCount++; Log("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { Host.LogException(e); }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 d) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
        public static void Break() { }
    }

    public static class LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>Unity's built-in layers, then each project layer gets the next free index when first named.</summary>
        public static int NameToLayer(string name)
        {
            int i = names.IndexOf(name);
            if (i >= 0) return i;
            if (names.Count < 8) while (names.Count < 8) names.Add("");
            if (names.Count >= 32) return -1;
            names.Add(name);
            return names.Count - 1;
        }
        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Count ? names[layer] : ""; }
        public static int GetMask(params string[] layers) { int m = 0; foreach (var l in layers) m |= 1 << NameToLayer(l); return m; }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string field, string value) { fields.Add(new KeyValuePair<string, string>(field, value)); }
        public void AddField(string field, int value) { AddField(field, value.ToString(CultureInfo.InvariantCulture)); }
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); } }
        public Hashtable headers { get { return new Hashtable { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
    }

    /// <summary>WWW over real HTTP (HttpClient honours http_proxy); an asset bundle is a blank placeholder.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly System.Threading.Tasks.Task task;
        byte[] body;
        string err;
        public string url;

        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Hashtable headers)
        {
            this.url = url;
            task = System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage r;
                    if (postData == null) r = await client.GetAsync(url);
                    else
                    {
                        var content = new ByteArrayContent(postData);
                        content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                        r = await client.PostAsync(url, content);
                    }
                    body = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e) { err = e.GetBaseException().Message; body = new byte[0]; }
            });
        }
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
        internal void WaitDone() { try { task.Wait(TimeSpan.FromSeconds(25)); } catch (Exception) { } }
        public bool isDone { get { return task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { WaitDone(); return err; } }
        public byte[] bytes { get { WaitDone(); return body ?? new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { return new Texture2D(2, 2); } }
        public AssetBundle assetBundle { get { WaitDone(); return new AssetBundle(Path.GetFileNameWithoutExtension(new Uri(url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(url).AbsolutePath : url)); } }
        public AudioClip audioClip { get { return new AudioClip { name = Path.GetFileNameWithoutExtension(url) }; } }
        public void Dispose() { }
    }

    /// <summary>A downloaded asset bundle: a blank placeholder whose assets are empty objects named as asked.</summary>
    public class AssetBundle : Object
    {
        public AssetBundle(string name) { this.name = name; }
        public Object mainAsset { get { return Host.Prefab(name); } }
        public Object Load(string name) { return Host.Prefab(name); }
        public Object Load(string name, Type type) { return type == typeof(AudioClip) ? (Object)new AudioClip { name = name } : Host.Prefab(name); }
        public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest { asset = Load(name, type) }; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }
    public class AssetBundleRequest : AsyncOperation { public Object asset; }

    public static class RenderSettings
    {
        public static bool fog;
        public static float fogEndDistance = 300, fogStartDistance, fogDensity;
        public static Color fogColor = Color.gray;
        public static Color ambientLight = Color.gray;
        public static Material skybox;
    }

}
