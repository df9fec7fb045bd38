// Stand-in for the Unity engine's services as src/ calls them: Debug (console), Application,
// PlayerPrefs (in memory), Resources (files under the output's Resources/), JsonUtility (on
// Newtonsoft), Camera, Physics (a raycast hits what the host last tapped), colliders, UnityEvent,
// and the XR/Rendering names src imports. No rendering and no physics engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Console logging, an in-memory PlayerPrefs, file-based Resources and a tap-driven Physics
    /// imitate Unity's services without an engine. LogError also records each message in
    /// StandIn.Errors.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message)
        {
            StandIn.Errors.Add(message?.ToString());
            Console.Error.WriteLine("Error: " + message);
        }
        public static void LogException(Exception e) => LogError(e);
    }

    public enum ThreadPriority { Low, BelowNormal, Normal, High = 4 }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian = 18, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

    public static class Application
    {
        public static string persistentDataPath { get { Directory.CreateDirectory(StandIn.PersistentDataPath); return StandIn.PersistentDataPath; } }
        public static SystemLanguage systemLanguage => StandIn.SystemLanguage;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        static T Get<T>(string key, T fallback) => prefs.TryGetValue(key, out var v) && v is T t ? t : fallback;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static void DeleteAll() => prefs.Clear();
    }

    public static class Resources
    {
        /// <summary>Loads Resources/&lt;path&gt;.&lt;any extension&gt; beside the program as a TextAsset.</summary>
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        /// <summary>
        /// Any file with a matching name comes back as a TextAsset of its raw bytes, whatever its
        /// extension or the requested type. Asset kinds that Unity would load as other types give
        /// null through the generic overload.
        /// </summary>
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
        }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
    }

    public static class JsonUtility
    {
        /// <summary>As Unity: public fields and [SerializeField] private ones, no properties.</summary>
        class Fields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo m, MemberSerialization ms)
            {
                var p = base.CreateProperty(m, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new Fields(), ObjectCreationHandling = ObjectCreationHandling.Replace };
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>The first enabled Camera on an active object.</summary>
        public static Camera main => Loop.AllObjects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components).OfType<Camera>().FirstOrDefault(c => c.enabled);
        /// <summary>
        /// The position argument is ignored. The ray always starts at the camera and runs along its
        /// forward axis, unlike Unity's ray through the given screen point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.forward);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        internal static GameObject lastTap;
        /// <summary>Hits the enabled collider of the object the host last tapped, if it is active.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            // The ray direction and maxDistance play no part, and the hit point is the collider
            // object's position rather than a surface point.
            var c = lastTap && lastTap.activeInHierarchy ? lastTap.GetComponents<Collider>().FirstOrDefault(x => x.enabled) : null;
            if (c == null) return false;
            hitInfo = new RaycastHit { collider = c, point = c.transform.position, distance = Vector3.Distance(ray.origin, c.transform.position) };
            return true;
        }
        public static bool Raycast(Ray ray) => Raycast(ray, out _);
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }
    public class MeshCollider : Collider
    {
        public bool convex;
    }
    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase { }
    public class UnityEvent : UnityEventBase
    {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
    public class UnityEvent<T0> : UnityEventBase
    {
        UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.XR
{
    public static class XRSettings { public static bool enabled; }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
