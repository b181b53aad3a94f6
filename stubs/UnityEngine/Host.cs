// Engine stand-in: the player loop that Unity runs around the scripts (scene registry, messages,
// coroutines, the frame, level loading, cloning). The host program (Player/) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
        static int loading;
        static bool levelLoaded;
        static string pendingLevel;

        /// <summary>Errors and exceptions logged so far (Debug.LogError, LogException, exceptions inside scripts).</summary>
        public static int ErrorCount;
        /// <summary>Set when a script calls Application.Quit.</summary>
        public static bool QuitRequested;

        // ---- levels and assets registered by the host ----
        public static void RegisterLevel(string name, Action build) { levels.Add(new KeyValuePair<string, Action>(name, build)); }
        internal static IList<string> LevelNames { get { return levels.Select(l => l.Key).ToList(); } }
        internal static string LevelName(int index) { return index >= 0 && index < levels.Count ? levels[index].Key : null; }

        /// <summary>A prefab: a GameObject that lives outside the scene until it is instantiated.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name, true);
            go.isAsset = true;
            return go;
        }

        /// <summary>An asset that Resources.Load finds by this path (prefabs the code loads by name).</summary>
        public static void RegisterResource(string path, Object asset) { Resources.registered[path] = asset; }

        /// <summary>Clears the whole engine state (levels, scene, time, input): a fresh start.</summary>
        public static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); pendingDestroy.Clear(); coroutines.Clear(); startQueue.Clear();
            levels.Clear(); Resources.registered.Clear(); loading = 0; levelLoaded = false; pendingLevel = null; ErrorCount = 0; QuitRequested = false;
            Time.Reset(); Input.Reset(); Physics.Reset(); Application.Reset();
        }

        /// <summary>Loads a level at once: the scene goes (but for DontDestroyOnLoad objects), the builder runs, Awake/OnEnable follow.</summary>
        public static void LoadLevelNow(string name)
        {
            int index = levels.FindIndex(l => l.Key == name);
            if (index < 0) { Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings."); return; }
            foreach (var go in objects.ToList())
                if (go._transform._parent == null && !go.transform.root.gameObject.keepOnLoad) DestroyNow(go);
            Application.loadedLevel = index;
            Application.loadedLevelName = name;
            loading++;
            try { levels[index].Value(); }
            catch (Exception e) { LogException(e); }
            finally { loading--; }
            foreach (var go in objects.ToList()) AwakeTree(go, false);
            // Unity tells of a level load only when one level replaces another, not for the first.
            if (levelLoaded) foreach (var go in objects.ToList()) if (go.activeInHierarchy) Send(go, "OnLevelWasLoaded", index);
            levelLoaded = true;
        }
        internal static void RequestLevel(string name) { pendingLevel = name; }

        // ---- one frame ----
        public static void Frame()
        {
            Input.BeginFrame();
            Time.Advance();
            RunStarts();
            if (Input.GetMouseButtonDown(0)) MouseDown();
            // Unity may run FixedUpdate and the physics step several times in a frame, or not at
            // all, depending on the fixed timestep; this loop runs each exactly once per frame.
            foreach (var b in Behaviours()) Message(b, "FixedUpdate", null);
            Physics.Step();
            RunStarts();
            foreach (var b in Behaviours()) Message(b, "Update", null);
            RunCoroutines();
            foreach (var b in Behaviours()) Message(b, "LateUpdate", null);
            GUIHost.BeginFrame();
            // Unity calls OnGUI several times per frame, once for each GUI event such as Layout,
            // Repaint and input; here it is called once, with the single event GUIHost.BeginFrame
            // prepared.
            foreach (var b in Behaviours()) Message(b, "OnGUI", null);
            GUIHost.EndFrame();
            RunDestroys();
            if (pendingLevel != null) { var l = pendingLevel; pendingLevel = null; LoadLevelNow(l); }
        }
        public static void Frames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }

        // A click: OnMouseDown to the scripts of the collider under the mouse, seen from the main camera.
        static void MouseDown()
        {
            RaycastHit hit;
            var cam = Camera.main;
            if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue, Physics.DefaultRaycastLayers))
                foreach (var m in hit.collider.GetComponents<MonoBehaviour>()) if (m.enabled) Message(m, "OnMouseDown", null);
        }

        /// <summary>Sends OnApplicationQuit to every script, as Unity does when the player quits.</summary>
        public static void Quit() { foreach (var b in Behaviours()) Message(b, "OnApplicationQuit", null); }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToList())
                if (go.activeInHierarchy)
                    foreach (var c in go.components) if (c is MonoBehaviour m && m.enabled && m.started && !m.destroyed) list.Add(m);
            return list;
        }

        internal static void QueueStart(MonoBehaviour m) { if (!m.started && !m.startQueued) { m.startQueued = true; startQueue.Add(m); } }
        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var batch = startQueue.ToList(); startQueue.Clear();
                foreach (var m in batch)
                {
                    m.startQueued = false;
                    if (m.started || m.IsDead) continue;
                    if (!m.enabled || !m._gameObject.activeInHierarchy) continue;
                    m.started = true;
                    Message(m, "Start", null);
                }
            }
        }

        static void RunDestroys()
        {
            foreach (var p in pendingDestroy.ToList())
                if (p.Value <= Time.time) { pendingDestroy.Remove(p); if (p.Key) DestroyNow(p.Key); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (var c in go._transform.children.ToList()) DestroyNow(c._gameObject);
                foreach (var comp in go.components.ToList()) DestroyComponent(comp, go.activeInHierarchy);
                if (go._transform._parent != null) go._transform._parent.children.Remove(go._transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t._gameObject);
            else if (obj is Component comp)
            {
                DestroyComponent(comp, comp._gameObject != null && comp._gameObject.activeInHierarchy);
                comp._gameObject?.components.Remove(comp);
            }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component comp, bool live)
        {
            if (comp.destroyed) return;
            if (comp is MonoBehaviour m && m.awoken)
            {
                if (live && m.enabled) Message(m, "OnDisable", null);
                Message(m, "OnDestroy", null);
            }
            comp.destroyed = true;
            coroutines.RemoveAll(c => c.owner == (object)comp);
        }

        // ---- lifecycle ----
        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(go._transform is RectTransform)) ReplaceTransform(go, new RectTransform());
                return go._transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            if (!IsEngine(type)) InspectorDefaults(c);
            c._gameObject = go;
            go.components.Add(c);
            if (loading == 0 && go.activeInHierarchy) AwakeComponent(c);
            return c;
        }
        // As Unity's inspector does, a serialized array, list, string or serializable class field is never null.
        static void InspectorDefaults(object script)
        {
            for (var t = script.GetType(); t != null && !IsEngine(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || !SerializableType(f.FieldType) || f.GetValue(script) != null) continue;
                    if (f.FieldType.IsArray) f.SetValue(script, System.Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType == typeof(string)) f.SetValue(script, "");
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(script, Activator.CreateInstance(f.FieldType));
                    else if (f.FieldType.IsClass && !typeof(Object).IsAssignableFrom(f.FieldType) && f.FieldType.GetConstructor(Type.EmptyTypes) != null) f.SetValue(script, Activator.CreateInstance(f.FieldType));
                }
        }

        static void ReplaceTransform(GameObject go, Transform t)
        {
            var old = go._transform;
            t._gameObject = go; t.lpos = old.lpos; t.lrot = old.lrot; t.lscale = old.lscale; t._parent = old._parent;
            t.children.AddRange(old.children);
            foreach (var c in old.children) c._parent = t;
            if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = t;
            go.components[go.components.IndexOf(old)] = t;
            go._transform = t;
        }

        static void AwakeComponent(Component c)
        {
            if (c is MonoBehaviour m)
            {
                if (m.awoken) return;
                m.awoken = true;
                Message(m, "Awake", null);
                if (m.enabled && !m.IsDead && m._gameObject.activeInHierarchy) { Message(m, "OnEnable", null); QueueStart(m); }
            }
            else if (c is Behaviour b) { if (!b.awoken) { b.awoken = true; c.OnEngineAwake(); } }
            else c.OnEngineAwake();
        }
        static void AwakeTree(GameObject go, bool deep)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToList()) if (!c.destroyed) AwakeComponent(c);
            if (deep) foreach (var ch in go._transform.children.ToList()) AwakeTree(ch._gameObject, true);
        }

        internal static List<MonoBehaviour> ActiveBehaviours(GameObject go)
        {
            return Tree(go).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.awoken && m.enabled).ToList();
        }
        internal static void ActivationChanged(GameObject go, List<MonoBehaviour> before)
        {
            if (loading > 0) return;
            foreach (var m in before)
                if (!m._gameObject.activeInHierarchy)
                {
                    Message(m, "OnDisable", null);
                    coroutines.RemoveAll(c => c.owner == m);
                }
            if (go.activeInHierarchy)
                foreach (var g in Tree(go).ToList())
                    if (g.activeInHierarchy)
                        foreach (var c in g.components.ToList())
                        {
                            if (c is MonoBehaviour m && m.awoken) { if (m.enabled && !before.Contains(m)) { Message(m, "OnEnable", null); QueueStart(m); } }
                            else if (!c.destroyed) AwakeComponent(c);
                        }
        }
        internal static void Reparented(GameObject go, List<MonoBehaviour> before)
        {
            var p = go._transform._parent;
            if (p != null && p._gameObject.isAsset && !go.isAsset)
            {
                foreach (var g in Tree(go)) { g.isAsset = true; objects.Remove(g); }
                return;
            }
            ActivationChanged(go, before);
        }

        // ---- finding ----
        internal static IEnumerable<GameObject> Live() { return objects.Where(o => !o.destroyed).ToList(); }
        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (var c in go._transform.children.ToList())
                foreach (var g in Tree(c._gameObject)) yield return g;
        }
        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var go in Live())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToList()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
        internal static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var path = name.TrimStart('/');
                var first = path.Split('/')[0];
                foreach (var root in Live().Where(g => g._transform._parent == null && g.name == first))
                {
                    var t = path.Contains("/") ? root._transform.Find(path.Substring(first.Length + 1)) : root._transform;
                    if (t != null && t._gameObject.activeInHierarchy) return t._gameObject;
                }
                return null;
            }
            return Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        internal static IEnumerable<Component> InChildren(GameObject go, Type type)
        {
            foreach (var g in Tree(go))
                if (g.activeInHierarchy || g.isAsset)
                    foreach (var c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
        }
        internal static Component[] Typed(IEnumerable<Component> items, Type type)
        {
            var list = items.ToList();
            var t = typeof(Component).IsAssignableFrom(type) ? type : typeof(Component);
            var arr = (Component[])System.Array.CreateInstance(t, list.Count);
            for (int i = 0; i < list.Count; i++) arr[i] = list[i];
            return arr;
        }
        internal static bool TypeHasName(Type t, string name)
        {
            for (; t != null; t = t.BaseType) if (t.Name == name || t.FullName == name) return true;
            return false;
        }
        // ---- messages ----
        static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
        static MethodInfo[] Methods(Type type, string name)
        {
            var key = type.AssemblyQualifiedName + ":" + name;
            MethodInfo[] found;
            if (methodCache.TryGetValue(key, out found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
                        && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition() || SameSignature(x, m)))
                        list.Add(m);
            found = list.ToArray();
            methodCache[key] = found;
            return found;
        }
        static bool SameSignature(MethodInfo a, MethodInfo b)
        {
            return a.GetParameters().Select(p => p.ParameterType).SequenceEqual(b.GetParameters().Select(p => p.ParameterType));
        }
        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            var ms = Methods(type, name);
            return ms.FirstOrDefault(m => m.GetParameters().Length == 1 && (arg == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0);
        }

        /// <summary>Calls a message on one script; an exception is logged and the frame goes on.</summary>
        internal static bool Message(MonoBehaviour target, string name, object arg)
        {
            var m = FindMethod(target.GetType(), name, arg);
            if (m == null) return false;
            Invoke(target, m, arg);
            return true;
        }
        static void Invoke(MonoBehaviour target, MethodInfo m, object arg)
        {
            try
            {
                var ps = m.GetParameters();
                object a = ps.Length == 0 ? null : Coerce(arg, ps[0].ParameterType);
                var r = m.Invoke(m.IsStatic ? null : target, ps.Length == 0 ? null : new[] { a });
                // Any message whose method returns an IEnumerator starts a coroutine here, Update
                // and LateUpdate included; Unity does this only for messages that may be
                // coroutines, such as Start, and refuses an Update written as a coroutine.
                if (r is IEnumerator e) StartCoroutine(target, e, m.Name);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            catch (Exception e) { LogException(e); }
        }
        static object Coerce(object arg, Type t)
        {
            if (arg == null || t.IsInstanceOfType(arg)) return arg;
            try { return Convert.ChangeType(arg, t); } catch { return arg; }
        }

        /// <summary>SendMessage: every script on the object (disabled ones too) with a method of that name.</summary>
        internal static bool Send(GameObject go, string name, object arg)
        {
            bool found = false;
            foreach (var c in go.components.ToList())
            {
                if (c.destroyed || !(c is MonoBehaviour mb)) continue;
                var m = FindMethod(mb.GetType(), name, arg);
                if (m == null) continue;
                found = true;
                Invoke(mb, m, arg);
            }
            return found;
        }

        internal static void LogException(Exception e)
        {
            ErrorCount++;
            var lines = e.ToString().Split('\n');
            // Only the first two lines of the exception's text are printed; Unity's console keeps
            // the whole stack trace.
            Console.WriteLine(string.Join("\n", lines.Take(2)).TrimEnd());
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var c = new Coroutine { owner = owner, method = method };
            if (routine == null) { c.done = true; return c; }
            c.stack.Push(routine);
            Step(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner && which(c)).ToList()) { c.done = true; coroutines.Remove(c); }
        }
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); c.done = true; return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (cur is Coroutine co && co.done) continue;
                c.wait = cur;
                c.yieldFrame = Time.frameCount;
                if (cur is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
                return;
            }
        }
        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.time >= c.resumeTime;
                case Coroutine co: return co.done;
                case WWW www: www.WaitDone(); return true;
                case AsyncOperation op: return op.isDone;
                // Any other yielded value resumes the routine in the coroutine pass of the first
                // later frame; Unity resumes a WaitForEndOfFrame at the end of the same frame that
                // yielded it.
                default: return Time.frameCount > c.yieldFrame;
            }
        }
        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.owner.IsDead) { coroutines.Remove(c); continue; }
                if (c.owner._gameObject != null && !c.owner._gameObject.activeInHierarchy) continue;
                if (!Ready(c)) continue;
                Step(c);
                if (c.done) coroutines.Remove(c);
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?._gameObject;
            if (src == null)
            {
                var copy = original.ShallowCopy();
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(src, map);
            foreach (var pair in map.ToList())
                if (pair.Key is MonoBehaviour && !IsEngine(pair.Key.GetType())) CopyFields(pair.Key, pair.Value, map, 0);
            root.name = src.name + "(Clone)";
            if (pos.HasValue) root._transform.lpos = pos.Value;
            if (rot.HasValue) root._transform.lrot = rot.Value;
            foreach (var g in Tree(root)) objects.Add(g);
            if (loading == 0) AwakeTree(root, true);
            return map[original];
        }
        static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true);
            go.tag = src.tag; go.layer = src.layer; go.activeSelfValue = src.activeSelfValue; go.isStatic = src.isStatic;
            map[src] = go;
            go.components.Clear();
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                Component copy;
                if (c is Transform t)
                {
                    var nt = (Transform)Activator.CreateInstance(t.GetType(), true);
                    nt.lpos = t.lpos; nt.lrot = t.lrot; nt.lscale = t.lscale;
                    if (t is RectTransform rt) { ((RectTransform)nt).sizeDelta = rt.sizeDelta; }
                    go._transform = nt;
                    copy = nt;
                }
                else if (IsEngine(c.GetType())) copy = (Component)c.ShallowCopy();
                else copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = go;
                copy.destroyed = false;
                if (copy is Behaviour b) { b.enabled = ((Behaviour)c).enabled; b.awoken = false; }
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var ch in src._transform.children)
            {
                if (ch.IsDead) continue;
                var cg = CloneTree(ch._gameObject, map);
                cg._transform._parent = go._transform;
                go._transform.children.Add(cg._transform);
            }
            return go;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), true)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }
        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);
        }
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (var t = src.GetType(); t != null && !IsEngine(t) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    if (Serialized(f) && SerializableType(f.FieldType)) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is System.Array a)
            {
                var na = (System.Array)a.Clone();
                for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return na;
            }
            if (v is IList list && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var x in list) nl.Add(CopyValue(x, map, depth));
                return nl;
            }
            if (depth > 6) return v;
            var copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
