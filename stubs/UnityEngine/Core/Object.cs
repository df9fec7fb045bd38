// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, ScriptableObject): written from the calls in src/, no engine code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Managed imitation of Unity's object model. Destroyed objects compare equal to null, and each
    /// GameObject keeps its components in a list with the Transform first. Lifecycle calls,
    /// destruction and coroutines go through Loop.
    /// </summary>
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal static int NewId() => ++nextId;
        internal bool destroyed;
        string objName;
        public virtual string name { get => objName; set => objName = value; }
        public override string ToString() => name + " (" + GetType().Name + ")";
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
        public override int GetHashCode() => id;
        protected internal virtual void OnDestroyed() { }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        public static void Destroy(Object obj, float t = 0) { if (!Dead(obj)) Loop.ScheduleDestroy(obj, t); }
        public static void DontDestroyOnLoad(Object target)
        {
            // Unity keeps only root objects this way and warns for others. Here, passing a child
            // keeps its whole root hierarchy instead.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, position, rotation);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Constructs the instance directly, so no Awake or OnEnable runs, unlike Unity's
        /// CreateInstance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        internal virtual string ScreenText() => null;
        internal virtual void OnTap() { }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type t) => go.GetComponent(t);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour mb && go != null && go.activeInHierarchy && mb.awoken)
                {
                    if (value) Loop.Call(mb, "OnEnable"); else Loop.Call(mb, "OnDisable");
                }
            }
        }
        public bool isActiveAndEnabled => on && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Loop.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Loop.StopCoroutines(this);

        public void Invoke(string methodName, float time) => Loop.invokes.Add(new Loop.Pending { target = this, method = methodName, due = Loop.now + time });
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep, self = true;
        public Transform transform { get; private set; }
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types) : this(name, false)
        {
            foreach (var t in types) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.go = this;
            components.Add(transform);
            Loop.roots.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && !destroyed && (transform.parent == null || transform.parent.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            if (was != activeInHierarchy) Loop.Activate(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform rt) return rt;
                var n = new RectTransform();
                n.Take(transform);
                components[0] = transform = n;
                return n;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Loop.behaviours.Add(mb);
                if (activeInHierarchy) Loop.Wake(mb);
            }
            return c;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            void Walk(GameObject g)
            {
                if (!includeInactive && !g.activeInHierarchy) return;
                list.AddRange(g.components.OfType<T>());
                foreach (var ch in g.transform.children.ToList()) Walk(ch.go);
            }
            Walk(this);
            return list.ToArray();
        }
        public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.go.activeInHierarchy) list.AddRange(t.go.components.OfType<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
                Loop.Call(mb, methodName, value == null ? null : new[] { value });
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (var g in name.StartsWith("/") ? Loop.roots.ToList() : Loop.AllObjects())
            {
                if (!g.activeInHierarchy || g.name != parts[0]) continue;
                Transform t = g.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                    t = t.children.FirstOrDefault(c => c.go.name == parts[i] && c.go.activeInHierarchy);
                if (t != null) return t.go;
            }
            return null;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var g = new GameObject(type.ToString());
            g.AddComponent<MeshFilter>();
            g.AddComponent<MeshRenderer>();
            // Unity gives spheres a SphereCollider and gives capsules and cylinders a
            // CapsuleCollider. Here every shape except the cube gets a MeshCollider.
            if (type == PrimitiveType.Cube) g.AddComponent<BoxCollider>(); else g.AddComponent<MeshCollider>();
            return g;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.All)]
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
        public RequireComponent(Type t, Type t1, Type t2) { m_Type0 = t; m_Type1 = t1; m_Type2 = t2; }
    }
}
