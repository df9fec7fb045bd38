// Stand-in for the Unity engine's player loop: simulated frames, MonoBehaviour messages,
// coroutines and their yield instructions, Invoke, deferred Destroy, Instantiate, scene loading,
// Time/Input/Screen, and the host-only StandIn class that drives it all (not Unity's API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Host-only controls of the stand-in (the example and the tests play Unity's part).</summary>
    public static class StandIn
    {
        public const float Step = 1 / 30f;
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "standin-persistent");
        public static int ScreenWidth = 1080, ScreenHeight = 1920;
        public static SystemLanguage SystemLanguage = SystemLanguage.English;
        /// <summary>Messages of Debug.LogError/LogException since the last Reset.</summary>
        public static readonly List<string> Errors = new List<string>();
        public static string CurrentScene => Loop.scene;
        internal static event Action NetworkPhase, ResetPhase;
        internal static void RaiseNetwork() { try { NetworkPhase?.Invoke(); } catch (Exception e) { Debug.LogException(e); } }

        /// <summary>Runs one frame of dt simulated seconds.</summary>
        public static void Frame(float dt = Step) => Loop.Frame(dt);
        /// <summary>Runs frames of the default step until that much simulated time has passed.</summary>
        public static void Wait(float seconds) { double end = Loop.now + seconds - 1e-6; while (Loop.now < end) Loop.Frame(Step); }
        /// <summary>A finger down for one frame on target (runs that frame).</summary>
        public static void Tap(GameObject target)
        {
            Loop.tap = Physics.lastTap = target;
            Input.down = true;
            Input.mousePosition = new Vector3(ScreenWidth / 2f, ScreenHeight / 2f, 0);
            Frame();
        }
        /// <summary>Input.GetButtonDown(button) true for one frame (runs that frame).</summary>
        public static void Press(string button) { Input.buttons.Add(button); Frame(); }
        /// <summary>The text the screen shows: active Texts and Images in hierarchy order, one per line.</summary>
        public static string Screen()
        {
            var lines = new List<string>();
            foreach (var g in Loop.AllObjects())
                if (g.activeInHierarchy)
                    foreach (var c in g.components)
                        if (!(c is Behaviour b) || b.enabled) { var s = c.ScreenText(); if (s != null) lines.Add(s); }
            return string.Join("\n", lines);
        }
        /// <summary>Destroys everything (DontDestroyOnLoad too) and clears time, timers, input, PlayerPrefs.</summary>
        public static void Reset()
        {
            foreach (var g in Loop.roots.ToList()) Loop.DestroyNow(g);
            Loop.roots.Clear(); Loop.behaviours.Clear(); Loop.routines.Clear(); Loop.invokes.Clear();
            Loop.doomed.Clear(); Loop.loads.Clear();
            Loop.now = 0; Loop.dt = 0; Loop.frame = 0; Loop.scene = ""; Loop.tap = Physics.lastTap = null;
            Input.Clear(); PlayerPrefs.DeleteAll(); Errors.Clear(); SceneManager.ClearListeners();
            ResetPhase?.Invoke();
        }
    }

    internal static class Loop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<(Object o, double due)> doomed = new List<(Object, double)>();
        internal static readonly List<(string name, LoadSceneMode mode, AsyncOperation op, int frame)> loads = new List<(string, LoadSceneMode, AsyncOperation, int)>();
        internal class Pending { public MonoBehaviour target; public string method; public double due; }
        internal static double now;
        internal static float dt;
        internal static int frame;
        internal static bool eofPhase;
        internal static string scene = "";
        internal static GameObject tap;

        internal static IEnumerable<GameObject> AllObjects()
        {
            var list = new List<GameObject>();
            void Walk(Transform t) { list.Add(t.go); foreach (var c in t.children) Walk(c); }
            foreach (var r in roots) Walk(r.transform);
            return list;
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static MethodInfo Find(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(type, name, args)] = m;
        }
        /// <summary>Calls a message by name (as Unity does: any access level); errors are logged.</summary>
        internal static object Call(MonoBehaviour mb, string name, object[] args = null)
        {
            var m = Find(mb.GetType(), name, args?.Length ?? 0) ?? (args != null ? Find(mb.GetType(), name, 0) : null);
            if (m == null) return null;
            try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
            catch (ArgumentException e) { Debug.LogException(e); return null; }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, "OnEnable");
        }

        /// <summary>A subtree became active (on) or inactive: Awake/OnEnable or OnDisable, coroutines stop.</summary>
        internal static void Activate(GameObject g, bool on)
        {
            if (g.activeInHierarchy != on) return;
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.destroyed || g.activeInHierarchy != on) continue;
                if (on) { if (!mb.awoken) Wake(mb); else if (mb.enabled) Call(mb, "OnEnable"); }
                else { if (mb.awoken && mb.enabled) Call(mb, "OnDisable"); StopCoroutines(mb); }
            }
            foreach (var c in g.transform.children.ToList()) if (c.go.activeSelf) Activate(c.go, on);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb };
            c.stack.Push(routine);
            routines.Add(c);
            Run(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour mb) { foreach (var c in routines) if (c.owner == mb) c.done = true; }

        /// <summary>Runs a coroutine up to its next yield and records what it waits for.</summary>
        static void Run(Coroutine c)
        {
            while (!c.done)
            {
                if (c.owner.destroyed) { c.done = true; return; }
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); if (c.stack.Count == 0) c.done = true; continue; }
                object y = top.Current;
                c.until = null; c.eof = false; c.after = frame + 1;
                switch (y)
                {
                    case WaitForEndOfFrame _: c.eof = true; c.after = eofPhase ? frame + 1 : frame; return;
                    case WaitForSeconds w: double t = now + w.seconds - 1e-6; c.until = () => now >= t; return;
                    case Coroutine o: c.until = () => o.done; return;
                    case AsyncOperation op: c.until = () => op.isDone; return;
                    case CustomYieldInstruction cy: c.until = () => !cy.keepWaiting; return;
                    case IEnumerator e: c.stack.Push(e); continue;
                    default: return;
                }
            }
        }

        internal static void Frame(float step)
        {
            frame++; dt = step; now += step;
            foreach (var mb in behaviours.ToList())
                if (!mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e);
                }
            if (tap != null)
            {
                var g = tap; tap = null;
                // As Unity's event system: the tap goes to the nearest object (self, then parents) that handles it.
                for (var t = g && g.activeInHierarchy ? g.transform : null; t != null; t = t.parent)
                {
                    var hs = t.go.components.Where(c => c.GetType().GetMethod("OnTap", BindingFlags.Instance | BindingFlags.NonPublic).DeclaringType != typeof(Component)).ToList();
                    foreach (var c in hs) try { c.OnTap(); } catch (Exception e) { Debug.LogException(e); }
                    if (hs.Count > 0) break;
                }
            }
            // Only Update is sent each frame: FixedUpdate and LateUpdate are never called in this
            // stub, unlike Unity, which calls them every fixed step and after every Update.
            foreach (var mb in behaviours.ToList())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, "Update");
            foreach (var c in routines.ToList())
                if (!c.done && !c.eof && frame >= c.after && (c.until == null || c.until())) Run(c);
            foreach (var p in invokes.ToList())
            {
                if (p.due > now + 1e-6) continue;
                if (p.target.destroyed) { invokes.Remove(p); continue; }
                invokes.Remove(p);
                Call(p.target, p.method);
            }
            StandIn.RaiseNetwork();
            foreach (var l in loads.ToList())
                if (l.frame < frame) { loads.Remove(l); LoadNow(l.name, l.mode, l.op); }
            eofPhase = true;
            foreach (var c in routines.ToList())
                if (!c.done && c.eof && frame >= c.after) Run(c);
            eofPhase = false;
            foreach (var d in doomed.ToList())
                if (d.due <= now + 1e-6) { doomed.Remove(d); DestroyNow(d.o); }
            routines.RemoveAll(c => c.done);
            behaviours.RemoveAll(b => b.destroyed);
            Input.Clear();
        }

        static void LoadNow(string name, LoadSceneMode mode, AsyncOperation op)
        {
            if (mode == LoadSceneMode.Single) foreach (var g in roots.ToList()) if (!g.keep) DestroyNow(g);
            scene = name;
            if (StandIn.Scenes.TryGetValue(name, out var build)) build();
            else Debug.LogError("Scene '" + name + "' couldn't be loaded: not in StandIn.Scenes");
            try { op?.Finish(); SceneManager.RaiseLoaded(new Scene(name), mode); } catch (Exception e) { Debug.LogException(e); }
        }
        internal static void QueueLoad(string name, LoadSceneMode mode, AsyncOperation op) => loads.Add((name, mode, op, frame));

        internal static void ScheduleDestroy(Object o, float t) => doomed.Add((o, now + t));
        internal static void DestroyNow(Object o)
        {
            // Destroying a Transform is silently skipped here, whereas Unity logs an error and
            // keeps the component.
            if (o.destroyed || o is Transform) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Disable(g);
                Kill(g);
                var p = g.transform.up_;
                if (p != null) p.children.Remove(g.transform); else roots.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.isActiveAndEnabled) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                }
                c.go.components.Remove(c);
                End(c);
            }
            else End(o);
        }
        static void Disable(GameObject g)
        {
            foreach (var mb in g.components.OfType<MonoBehaviour>()) if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
            foreach (var c in g.transform.children.ToList()) if (c.go.activeSelf) Disable(c.go);
        }
        static void Kill(GameObject g)
        {
            foreach (var c in g.components.ToList())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
            foreach (var ch in g.transform.children.ToList()) Kill(ch.go);
            foreach (var c in g.components) End(c);
            End(g);
        }
        static void End(Object o)
        {
            o.destroyed = true;
            if (o is MonoBehaviour mb) { StopCoroutines(mb); invokes.RemoveAll(p => p.target == mb); }
            try { o.OnDestroyed(); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>Instantiate: copies a hierarchy and its components' fields, re-pointing references inside it.</summary>
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        /// <summary>
        /// Every instance field is copied, private and unserialized ones (dictionaries, plain
        /// object references) included, unlike Unity, which copies only serialized fields and
        /// leaves the others at their initial values.
        /// </summary>
        static FieldInfo[] Fields(Type type)
        {
            if (fields.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                if (t != typeof(MonoBehaviour))
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => !(t == typeof(Transform) && (x.Name == "up_" || x.Name == "children"))));
            return fields[type] = list.ToArray();
        }

        internal static Object Clone(Object original, Transform parent, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // Other objects, such as a ScriptableObject, get a shallow copy that shares any
                // list or array with the original, unlike Unity, which copies their serialized
                // data into new ones.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                copy.id = Object.NewId();
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            GameObject Copy(GameObject s)
            {
                var g = new GameObject(s.name, s.transform is RectTransform) { tag = s.tag, self = s.self };
                map[s] = g;
                pairs.Add((s.transform, g.transform));
                foreach (var c in s.components.Skip(1))
                {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.go = g; g.components.Add(n);
                    pairs.Add((c, n));
                }
                foreach (var ch in s.transform.children)
                {
                    var cg = Copy(ch.go);
                    roots.Remove(cg);
                    cg.transform.up_ = g.transform; g.transform.children.Add(cg.transform);
                }
                return g;
            }
            var root = Copy(src);
            root.name = src.name + "(Clone)";
            foreach (var (from, to) in pairs) map[from] = to;
            foreach (var (from, to) in pairs)
                foreach (var f in Fields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map));
            if (parent != null) root.transform.SetParent(parent, false);
            if (pos != null) { root.transform.position = pos.Value; root.transform.rotation = rot.Value; }
            foreach (var (_, to) in pairs)
                if (to is MonoBehaviour mb)
                {
                    Loop.behaviours.Add(mb);
                    if (!mb.destroyed && mb.go.activeInHierarchy) Loop.Wake(mb);
                }
            return map[original];
        }
        static List<GameObject> roots => Loop.roots;

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var n) ? n : o;
                // A UnityEvent field gets a new empty event, unlike Unity, which copies its
                // persistent listeners to the clone.
                case Events.UnityEventBase e: return Activator.CreateInstance(e.GetType(), true);
                case Delegate _: return null;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) copy.Add(Remap(x, map));
                    return copy;
                default: return v;
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, eof;
        internal int after;
        internal Func<bool> until;
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        /// <summary>
        /// Stays 0 until Finish sets it to 1, unlike Unity, which reports intermediate progress
        /// while a scene loads.
        /// </summary>
        public float progress { get; private set; }
        /// <summary>
        /// A handler added after Finish is never called here, unlike Unity, which calls it at once
        /// when the operation has already completed.
        /// </summary>
        public event Action<AsyncOperation> completed;
        protected internal void Finish() { isDone = true; progress = 1; completed?.Invoke(this); }
    }

    public static class Time
    {
        /// <summary>
        /// Time.time is the sum of simulated steps since Reset and deltaTime the step of the
        /// current Frame (1/30 s by default), not measured real time as in Unity.
        /// </summary>
        public static float time => (float)Loop.now;
        public static float deltaTime => Loop.dt;
    }

    public static class Input
    {
        internal static bool down;
        internal static readonly HashSet<string> buttons = new HashSet<string>();
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 can ever be down, and only for the frame a tap runs, unlike Unity, where 1
        /// and 2 report the right and middle mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        /// <summary>
        /// An unknown button name gives false here, whereas Unity throws an ArgumentException for a
        /// name not set up in its Input Manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName);
        internal static void Clear() { down = false; buttons.Clear(); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at StandIn.ScreenWidth and ScreenHeight (1080 by 1920 unless a host changes them),
        /// unlike Unity, which reports the current window or display size.
        /// </summary>
        public static int width => StandIn.ScreenWidth;
        public static int height => StandIn.ScreenHeight;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public struct Scene
    {
        public string name { get; }
        internal Scene(string name) { this.name = name; }
    }
    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded(Scene s, LoadSceneMode m) => sceneLoaded?.Invoke(s, m);
        internal static void ClearListeners() => sceneLoaded = null;
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Loop.QueueLoad(sceneName, mode, null);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            Loop.QueueLoad(sceneName, mode, op);
            return op;
        }
    }
}
