// Engine stand-in: the plain object model of UnityEngine (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform), enough for the game's scripts to run outside Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates UnityEngine's object model so scripts can run without the engine. Objects count as
    /// null once destroyed. Each game object keeps a component list that starts with its Transform,
    /// and transforms form a parent tree from which world position, rotation and scale are derived.
    /// Creation, destruction, activation, messages and coroutines are handed to Host, which keeps
    /// the list of live objects and the queue of pending destroys.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    [AttributeUsage(AttributeTargets.Method)] public class RPC : Attribute { }

    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        internal virtual bool IsDead { get { return destroyed; } }

        /// <summary>
        /// Built from RuntimeHelpers.GetHashCode, which is not guaranteed to be unique, so two live
        /// objects can share an ID in this stub. In Unity, every live object has its own instance
        /// ID.
        /// </summary>
        public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.IsDead; }

        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && IsNull(this)); }
        public override int GetHashCode() { return GetInstanceID(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Host.pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object Instantiate(Object original) { return Host.Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Clone(original, position, rotation); }

        public static Object FindObjectOfType(Type type) { return Host.FindAll(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var all = Host.FindAll(type).ToList();
            var arr = (Object[])System.Array.CreateInstance(type, all.Count);
            for (int i = 0; i < all.Count; i++) arr[i] = all[i];
            return arr;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

        // Engine components are cloned field for field; scripts get a fresh instance (see Host.Clone).
        internal virtual Object ShallowCopy() { return (Object)MemberwiseClone(); }
    }

    public class GameObject : Object
    {
        internal Transform _transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;
        internal bool keepOnLoad;
        /// <summary>
        /// Any string is accepted in this stub. Unity throws when a tag that is not defined in the
        /// project's tag list is assigned.
        /// </summary>
        public string tag = "Untagged";
        int _layer;
        public bool isStatic;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool detached)
        {
            this.name = name;
            _transform = new Transform();
            _transform._gameObject = this;
            components.Add(_transform);
            if (!detached) Host.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return _transform; } }
        /// <summary>
        /// Any int is stored in this stub. Unity accepts only layers 0 to 31 and reports an error
        /// for other values.
        /// </summary>
        public int layer { get { return _layer; } set { _layer = value; } }

        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset) return false;
                for (var t = _transform; t != null; t = t._parent) if (!t._gameObject.activeSelfValue) return false;
                return true;
            }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            var before = Host.ActiveBehaviours(this);
            activeSelfValue = value;
            Host.ActivationChanged(this, before);
        }

        public Component AddComponent(Type type) { return Host.AddComponent(this, type); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T GetComponent<T>() { return (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed); }
        public Component GetComponent(string type)
        {
            return components.FirstOrDefault(c => !c.destroyed && Host.TypeHasName(c.GetType(), type));
        }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public Component GetComponentInChildren(Type type) { return Host.InChildren(this, type).FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        public Component[] GetComponentsInChildren(Type type) { return Host.Typed(Host.InChildren(this, type), type); }
        public T[] GetComponentsInChildren<T>() { return Host.InChildren(this, typeof(T)).Cast<T>().ToArray(); }
        public Component GetComponentInParent(Type type)
        {
            for (var t = _transform; t != null; t = t._parent) { var c = t._gameObject.GetComponent(type); if (c) return c; }
            return null;
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
        public void SendMessage(string method, object value, SendMessageOptions options)
        {
            if (!Host.Send(this, method, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogWarning("SendMessage " + method + " has no receiver!");
        }

        public void SendMessageUpwards(string method, object value, SendMessageOptions options)
        {
            bool any = false;
            for (var t = _transform; t != null; t = t._parent) any |= Host.Send(t._gameObject, method, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogWarning("SendMessage " + method + " has no receiver!");
        }

        public static GameObject Find(string name) { return Host.Find(name); }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// A tag that is not defined gives null in this stub, and an empty array from
        /// FindGameObjectsWithTag. Unity throws in both cases.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return Host.Live().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.Live().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
        /// <summary>
        /// In this stub the MeshFilter gets no mesh, and only SphereCollider or BoxCollider is
        /// added. Unity fills the MeshFilter with the shape's mesh, gives capsules and cylinders a
        /// CapsuleCollider, and gives planes and quads a MeshCollider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
            else go.AddComponent<BoxCollider>();
            return go;
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public class Component : Object
    {
        internal GameObject _gameObject;

        internal override bool IsDead { get { return destroyed || (!ReferenceEquals(_gameObject, null) && _gameObject.destroyed); } }
        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject == null ? null : _gameObject._transform; } }
        public override string name
        {
            get { return _gameObject == null ? base.name : _gameObject.name; }
            set { if (_gameObject == null) base.name = value; else _gameObject.name = value; }
        }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
        public bool active { get { return _gameObject.active; } set { _gameObject.active = value; } }

        public Component GetComponent(Type type) { return _gameObject?.GetComponent(type); }
        public T GetComponent<T>() { return _gameObject == null ? default(T) : _gameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return _gameObject?.GetComponent(type); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public Component GetComponentInChildren(Type type) { return _gameObject.GetComponentInChildren(type); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
        public Component[] GetComponentsInChildren(Type type) { return _gameObject.GetComponentsInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }

        public void SendMessage(string method) { _gameObject.SendMessage(method); }
        public void SendMessage(string method, object value) { _gameObject.SendMessage(method, value); }
        public void SendMessage(string method, SendMessageOptions options) { _gameObject.SendMessage(method, options); }
        public void SendMessage(string method, object value, SendMessageOptions options) { _gameObject.SendMessage(method, value, options); }
        public void SendMessageUpwards(string method, object value, SendMessageOptions options) { _gameObject.SendMessageUpwards(method, value, options); }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

        // Called on an engine component when it joins a live scene (playOnAwake and the like).
        internal virtual void OnEngineAwake() { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (awoken && _gameObject != null && _gameObject.activeInHierarchy && this is MonoBehaviour mb)
                {
                    Host.Message(mb, value ? "OnEnable" : "OnDisable", null);
                    if (value) Host.QueueStart(mb);
                }
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always reports done in this stub. In Unity, isDone stays false until the operation
        /// finishes.
        /// </summary>
        public virtual bool isDone { get { return true; } }
        public virtual float progress { get { return isDone ? 1f : 0f; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeTime;
        internal int yieldFrame;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal bool startQueued;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Host.FindMethod(GetType(), methodName, null);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = m.Invoke(m.IsStatic ? null : this, m.GetParameters().Length == 0 ? null : new object[] { null }) as IEnumerator;
            return e == null ? null : Host.StartCoroutine(this, e, methodName);
        }
        public void StopCoroutine(string methodName) { Host.StopCoroutines(this, c => c.method == methodName); }

        internal override Object ShallowCopy()
        {
            var c = (MonoBehaviour)base.ShallowCopy();
            c.awoken = c.started = c.startQueued = false;
            return c;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 lpos = Vector3.zero;
        internal Quaternion lrot = Quaternion.identity;
        internal Vector3 lscale = Vector3.one;
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
        public Quaternion localRotation { get { return lrot; } set { lrot = value; } }
        public Vector3 localScale { get { return lscale; } set { lscale = value; } }
        public Vector3 lossyScale { get { return _parent == null ? lscale : Vector3.Scale(_parent.lossyScale, lscale); } }

        public Vector3 position
        {
            get { return _parent == null ? lpos : _parent.TransformPoint(lpos); }
            set { lpos = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return _parent == null ? lrot : _parent.rotation * lrot; }
            set { lrot = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return lrot.eulerAngles; } set { lrot = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this) return;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            var before = Host.ActiveBehaviours(_gameObject);
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                if (p != null) { var ps = p.lossyScale; lscale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z)); }
                else lscale = ws;
            }
            Host.Reparented(_gameObject, before);
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount { get { return children.Count; } }
        public int GetChildCount() { return children.Count; }
        public Transform GetChild(int index) { return children[index]; }
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (var part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.children.FirstOrDefault(c => !c.IsDead && c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        /// <summary>Moves along the transform's own axes.</summary>
        public void Translate(Vector3 t) { position += TransformDirection(t); }
        /// <summary>Turns about the transform's own axes (degrees, Z then X then Y).</summary>
        public void Rotate(Vector3 euler) { lrot = lrot * Quaternion.Euler(euler); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        internal string Path() { return _parent == null ? name : _parent.Path() + "/" + name; }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>The rectangle around the pivot, which sits in the middle.</summary>
        public Rect rect { get { return new Rect(-sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y); } }
    }
}
