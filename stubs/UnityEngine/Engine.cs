// Stand-in for the Unity player loop: frames in real time, the lifecycle calls (Awake, OnEnable,
// Start, Update, OnDisable, OnApplicationPause), coroutines, Instantiate, Destroy at the end of the
// frame, and scene loading through builders that the host registers (Host is for the host only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static bool building;
        internal static string activeScene = "", pendingScene;
        internal static int frameCount;

        internal static IEnumerable<GameObject> All()
        {
            foreach (var root in roots.ToArray())
                foreach (var go in Tree(root)) yield return go;
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToArray())
                foreach (var c in Tree(child.gameObject)) yield return c;
        }

        internal static IEnumerable<GameObject> Live() => All().Where(go => go.activeInHierarchy);

        // Awake and OnEnable when an object becomes active in the hierarchy, OnDisable when it stops being so.
        internal static void Refresh(GameObject go)
        {
            if (building) return;
            bool live = go.activeInHierarchy;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.live == live) continue;
                mb.live = live;
                if (live)
                {
                    if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                    // OnEnable follows here whenever the object goes live, even for a behaviour
                    // whose enabled is false, and OnDisable below does the same, unlike Unity,
                    // which calls them only for enabled behaviours.
                    if (mb.live) Call(mb, "OnEnable");
                }
                else
                {
                    Call(mb, "OnDisable");
                    foreach (var co in routines.Where(c => c.owner == mb).ToArray()) Stop(co);
                }
            }
            foreach (var child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            var key = (mb.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = mb.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return null;
            try { return method.Invoke(mb, method.GetParameters().Length == args.Length ? args : null); }
            catch (TargetInvocationException e) { Host.Report(e.InnerException); return null; }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { routine = routine, owner = owner, done = routine == null };
            if (co.done) return co;
            routines.Add(co);
            Step(co);
            return co;
        }

        static void Stop(Coroutine co)
        {
            co.done = true;
            routines.Remove(co);
        }

        static void Step(Coroutine co)
        {
            if (co.wait is WaitForSeconds && Time.time < co.until) return;
            if (co.wait is Coroutine inner && !inner.done) return;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Host.Report(e); more = false; }
            if (co.done) return;
            if (!more) { Stop(co); return; }
            co.frame = frameCount;
            co.wait = co.routine.Current;
            if (co.wait is WaitForSeconds w) co.until = Time.time + w.seconds;
            else if (co.wait is IEnumerator nested) co.wait = StartCoroutine(co.owner, nested);
        }

        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = (original as GameObject) ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Copy(source, map);
            foreach (var pair in map)
            {
                if (!(pair.Key is Component from) || from is Transform) continue;
                for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                        object value = f.GetValue(from);
                        if (value is Object o && map.TryGetValue(o, out var mapped)) value = mapped;
                        // Field values are copied as they stand, so a List or other plain class
                        // value is shared by original and clone in this stub, while Unity's
                        // Instantiate gives the clone its own serialized copy; only references to
                        // objects inside the copied tree are remapped.
                        f.SetValue(pair.Value, value);
                    }
            }
            copy.name = source.name + "(Clone)";
            copy.transform.position = position ?? source.transform.position;
            copy.transform.rotation = rotation ?? source.transform.rotation;
            Refresh(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, active = source.active };
            go.transform.euler = source.transform.euler;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                go.Attach(n);
                map[c] = n;
            }
            foreach (var child in source.transform.children)
            {
                var t = Copy(child.gameObject, map).transform;
                roots.Remove(t.gameObject);
                t.parentT = go.transform;
                t.local = child.local;
                go.transform.children.Add(t);
            }
            return go;
        }

        static void DestroyNow(Object obj)
        {
            // Destroying calls OnDisable but never OnDestroy in this stub, unlike Unity, which
            // calls OnDestroy on destroyed scripts that had been awoken.
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                go.active = false;
                Refresh(go);
                foreach (var c in Tree(go).ToArray()) { c.destroyed = true; c.components.ForEach(x => x.destroyed = true); }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                else roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.live) { Call(mb, "OnDisable"); mb.live = false; }
                foreach (var co in routines.Where(r => r.owner == c).ToArray()) Stop(co);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        internal static void Frame()
        {
            frameCount++;
            float now = (float)clock.Elapsed.TotalSeconds;
            Time.deltaTime = Math.Min(now - Time.realtime, 1f / 3);
            Time.realtime = now;
            Time.time += Time.deltaTime;
            var live = Live().ToList();
            var behaviours = live.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
            foreach (var mb in behaviours)
                if (mb.live && mb.enabled && !mb.started) { mb.started = true; Call(mb, "Start"); }
            foreach (var mb in behaviours)
                if (mb.live && mb.enabled && mb.started) Call(mb, "Update");
            foreach (var c in live.SelectMany(go => go.components).ToArray())
                if (c.gameObject.activeInHierarchy) c.Tick();
            foreach (var co in routines.ToArray())
                if (!co.done && co.frame < frameCount) Step(co);
            if (pendingScene != null) Load();
            foreach (var obj in doomed.ToArray()) DestroyNow(obj);
            doomed.Clear();
        }

        internal static void Load()
        {
            string scene = pendingScene;
            pendingScene = null;
            foreach (var root in roots.ToArray())
                if (!root.keep) DestroyNow(root);
            activeScene = scene;
            building = true;
            try { builders[scene](); }
            finally { building = false; }
            foreach (var root in roots.ToArray()) Refresh(root);
        }
    }

    /// <summary>For the host only (the example and the tests): scenes, frames, focus, quit.</summary>
    public static class Host
    {
        public static readonly List<string> Errors = new List<string>();
        const float FrameSeconds = 1f / 60;

        public static void Register(string scene, Action build) => Engine.builders[scene] = build;

        /// <summary>Clears every object, those kept across loads too, and loads the scene.</summary>
        public static void Start(string scene)
        {
            Engine.roots.ForEach(root => root.keep = false);
            Engine.pendingScene = scene;
            Engine.Load();
        }

        /// <summary>Runs frames in real time for the given seconds, at least one.</summary>
        public static void Run(float seconds)
        {
            double end = Engine.clock.Elapsed.TotalSeconds + seconds;
            do
            {
                double start = Engine.clock.Elapsed.TotalSeconds;
                Engine.Frame();
                double rest = FrameSeconds - (Engine.clock.Elapsed.TotalSeconds - start);
                if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
            } while (Engine.clock.Elapsed.TotalSeconds < end);
        }

        public static void Pause(bool paused)
        {
            foreach (var mb in Engine.Live().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray())
                Engine.Call(mb, "OnApplicationPause", paused);
        }

        public static void Quit() => PlayerPrefs.Save();

        internal static void Report(Exception e)
        {
            Errors.Add(e.ToString());
            Console.WriteLine(e);
        }
    }
}
