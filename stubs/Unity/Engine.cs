// Stand-in for the Unity engine (the player loop: messages, Invoke, coroutines, time, scenes), so the game's scripts run without Unity.
// Engine is the host API (not Unity's): the console player and the tests drive frames and scenes through it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the game's behaviours one frame per Step on one thread. A frame handles posted actions,
    /// then Start for newly woken behaviours, then Invoke timers, FixedUpdate, Update, plain
    /// coroutines, LateUpdate, end-of-frame coroutines and due destroys. Scenes come from
    /// registered builders, and a load asked for during a frame or during another load waits until
    /// that one finishes. While a builder runs, AddComponent only queues new behaviours, and
    /// EndBuild fills their serialized references and sends Awake and OnEnable when the outermost
    /// build ends. Messages are found by name through reflection and cached per type, and any
    /// exception they throw is logged instead of passed on.
    /// </summary>
    public static class Engine
    {
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingWake = new List<MonoBehaviour>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static int buildDepth;
        static bool inFrame, loading;
        static string pendingScene;
        static float lastFrameTime = -1f;

        // ---------------- host API ----------------
        public static void RegisterScene(string name, Action build)
        {
            sceneBuilders[name] = build;
        }

        public static void LoadScene(string name)
        {
            if (inFrame || loading) { pendingScene = name; return; }
            DoLoadScene(name);
        }

        public static void Step()
        {
            if (inFrame) return;
            inFrame = true;
            try
            {
                float now = Time.realtimeSinceStartup;
                float dt = lastFrameTime < 0 ? 1f / 30f : now - lastFrameTime;
                lastFrameTime = now;
                dt = Math.Max(0f, Math.Min(dt, Time.maximumDeltaTime));
                Time.deltaTime = dt * Time.timeScale;
                Time.frameCount++;
                Input.BeginFrame();

                while (posted.TryDequeue(out var a)) Safe(a);

                for (int i = 0; i < behaviours.Count; i++)
                {
                    var b = behaviours[i];
                    if (!b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled) { b.started = true; Call(b, Msg(b).Start); }
                }
                RunInvokes();
                var snap = behaviours.ToArray();
                // FixedUpdate runs exactly once per Step, just before Update. Unity runs it at a
                // fixed timestep instead, so a frame can get zero or several calls there.
                foreach (var b in snap) { var m = Msg(b).FixedUpdate; if (m != null && b.started && b.isActiveAndEnabled) Call(b, m); }
                foreach (var b in snap) { var m = Msg(b).Update; if (m != null && b.started && b.isActiveAndEnabled) Call(b, m); }
                RunCoroutines(false);
                foreach (var b in snap) { var m = Msg(b).LateUpdate; if (m != null && b.started && b.isActiveAndEnabled) Call(b, m); }
                RunCoroutines(true);
                ProcessDestroys();
                behaviours.RemoveAll(b => b.destroyed);
                coroutines.RemoveAll(c => c.done);
                Input.EndFrame();
            }
            finally { inFrame = false; }
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; DoLoadScene(s); }
        }

        public static void Run(float seconds)
        {
            var sw = Stopwatch.StartNew();
            while (sw.Elapsed.TotalSeconds < seconds) Frame();
        }

        public static bool RunUntil(Func<bool> done, float timeoutSeconds)
        {
            var sw = Stopwatch.StartNew();
            while (!done())
            {
                if (sw.Elapsed.TotalSeconds >= timeoutSeconds) return false;
                Frame();
            }
            return true;
        }

        static void Frame()
        {
            var t0 = Stopwatch.GetTimestamp();
            Step();
            var spent = (Stopwatch.GetTimestamp() - t0) * 1000.0 / Stopwatch.Frequency;
            int wait = (int)(1000.0 / 30.0 - spent);
            if (wait > 0) System.Threading.Thread.Sleep(wait);
        }

        public static void Post(Action a) { if (a != null) posted.Enqueue(a); }

        public static void Quit()
        {
            var all = behaviours.Where(b => b.awoken && !b.destroyed).ToArray();
            foreach (var b in all) if (!b.destroyed) Call(b, Msg(b).OnApplicationPause, true);
            foreach (var b in all) if (!b.destroyed) Call(b, Msg(b).OnApplicationQuit);
        }

        public static void Reset()
        {
            foreach (var r in roots.ToArray()) MarkDestroyed(r);
            roots.Clear(); behaviours.Clear(); pendingWake.Clear(); invokes.Clear();
            foreach (var c in coroutines) c.done = true;
            coroutines.Clear(); destroyQueue.Clear();
            while (posted.TryDequeue(out _)) { }
            pendingScene = null; buildDepth = 0; inFrame = false; loading = false; lastFrameTime = -1f;
            Time.timeScale = 1f;
            Input.Reset();
            PlayerPrefs.Reload();
            EventSystems.EventSystem.current = null;
            Purchasing.FakeStore.Reset();
            RalreTro.Internal.BackEndHTTP.Reset();
        }

        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var parts = path.Split(new[] { '/' }, 2, StringSplitOptions.None);
            if (path.StartsWith("/")) parts = path.Substring(1).Split(new[] { '/' }, 2, StringSplitOptions.None);
            var root = roots.FirstOrDefault(r => !r.destroyed && r.name == parts[0]);
            if (root == null) return null;
            if (parts.Length == 1 || parts[1] == "") return root;
            return root.transform.FindExisting(parts[1])?.gameObject;
        }

        public static IEnumerable<GameObject> Roots { get { return roots.Where(r => !r.destroyed).ToArray(); } }

        public static void Touch(TouchPhase? phase) { Input.touchPhase = phase; }

        public static void PressKey(KeyCode key) { Input.pendingKeys.Add(key); }

        // ---------------- scenes ----------------
        static void DoLoadScene(string name)
        {
            if (name == null || !sceneBuilders.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            loading = true;
            try
            {
                foreach (var r in roots.ToArray()) if (!r.dontDestroyOnLoad && !r.destroyed) DestroyNow(r, true);
                buildDepth++;
                try { build(); }
                catch (Exception e) { Debug.LogException(e); }
                finally { EndBuild(); }
            }
            finally { loading = false; }
            SceneManagement.SceneManager.RaiseSceneLoaded(new SceneManagement.Scene(name));
            if (pendingScene != null && !inFrame) { var s = pendingScene; pendingScene = null; DoLoadScene(s); }
        }

        // Ends a build: fills every new component's Inspector references, then wakes them (Awake, OnEnable) in creation order.
        static void EndBuild()
        {
            for (int i = 0; i < pendingWake.Count; i++) if (!pendingWake[i].refsFilled && !pendingWake[i].destroyed) FillRefs(pendingWake[i]);
            buildDepth--;
            if (buildDepth > 0) return;
            var list = pendingWake.ToArray();
            pendingWake.Clear();
            foreach (var mb in list) mb.pendingBuild = false;
            foreach (var mb in list) if (!mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        // ---------------- objects ----------------
        internal static void AddRoot(GameObject go) { roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
        internal static int RootIndex(GameObject go) { return roots.IndexOf(go); }
        internal static GameObject FindOrCreateRoot(string name)
        {
            return roots.FirstOrDefault(r => !r.destroyed && r.name == name) ?? new GameObject(name);
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            var stack = new Stack<Transform>();
            foreach (var r in roots.ToArray().Reverse()) if (!r.destroyed) stack.Push(r.transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--) if (!t.children[i].destroyed) stack.Push(t.children[i]);
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var go in AllObjects().ToArray())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (var c in go.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go is null || go.destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && go.Lookup(t) == null && !t.IsAbstract) AddComponent(go, t);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (buildDepth > 0) { mb.pendingBuild = true; pendingWake.Add(mb); }
                else if (go.activeInHierarchy) Wake(mb);
            }
            return c;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed || mb.pendingBuild) return;
            if (!mb.refsFilled) FillRefs(mb);
            mb.awoken = true;
            var msg = Msg(mb);
            Call(mb, msg.Awake);
            if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.onEnableCalled = true; Call(mb, msg.OnEnable); }
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (active)
            {
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed || mb.pendingBuild || !go.activeInHierarchy) continue;
                    if (!mb.awoken) Wake(mb);
                    else if (mb.enabled && !mb.onEnableCalled) { mb.onEnableCalled = true; Call(mb, Msg(mb).OnEnable); }
                }
                foreach (var t in go.transform.children.ToArray()) if (t.gameObject.activeInHierarchy) ActiveChanged(t.gameObject, true);
            }
            else
            {
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    StopCoroutines(mb, x => true);
                    if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, Msg(mb).OnDisable); }
                }
                foreach (var t in go.transform.children.ToArray()) if (!t.destroyed) ActiveChanged(t.gameObject, false);
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool value)
        {
            if (!mb.awoken || mb.destroyed) return;
            if (value && !mb.onEnableCalled && mb.gameObject.activeInHierarchy) { mb.onEnableCalled = true; Call(mb, Msg(mb).OnEnable); }
            else if (!value && mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, Msg(mb).OnDisable); }
        }

        internal static void QueueDestroy(Object obj, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        static void ProcessDestroys()
        {
            var now = Time.time;
            var due = destroyQueue.Where(p => p.Value <= now).ToArray();
            destroyQueue.RemoveAll(p => p.Value <= now);
            foreach (var p in due) if (!p.Key.destroyed) DestroyNow(p.Key, true);
        }

        internal static void DestroyNow(Object obj, bool messages)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (messages)
                {
                    if (go.activeInHierarchy) ActiveChanged(go, false);
                    SendDestroy(go);
                }
                if (go.transform.parent != null) go.transform.DetachQuietly(); else roots.Remove(go);
                MarkDestroyed(go);
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + ((Transform)obj).name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && messages)
                {
                    StopCoroutines(mb, x => true);
                    if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, Msg(mb).OnDisable); }
                    if (mb.awoken) Call(mb, Msg(mb).OnDestroy);
                }
                c.destroyed = true;
                c.gameObject?.components.Remove(c);
                if (c is MonoBehaviour m2) { CancelInvoke(m2, null); StopCoroutines(m2, x => true); }
            }
            else obj.destroyed = true;
        }

        static void SendDestroy(GameObject go)
        {
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, Msg(mb).OnDestroy);
            foreach (var t in go.transform.children.ToArray()) SendDestroy(t.gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) { CancelInvoke(mb, null); StopCoroutines(mb, x => true); }
            }
            foreach (var t in go.transform.children.ToArray()) MarkDestroyed(t.gameObject);
        }

        // ---------------- the scene stand-in: Inspector references ----------------
        static bool IsUnityType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

        static void FillRefs(MonoBehaviour mb)
        {
            mb.refsFilled = true;
            for (var t = mb.GetType(); t != null && !IsUnityType(t); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    bool serialized = f.IsPublic
                        ? !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsDefined(typeof(HideInInspector), false)
                        : f.IsDefined(typeof(SerializeField), false);
                    if (!serialized) continue;
                    try
                    {
                        // Serialized arrays and lists are empty, never null, as after Unity loads a scene.
                        var ft = f.FieldType;
                        bool list = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
                        if ((ft.IsArray && ft.GetArrayRank() == 1) || list)
                        {
                            if (f.GetValue(mb) == null) f.SetValue(mb, list ? Activator.CreateInstance(ft) : Array.CreateInstance(ft.GetElementType(), 0));
                            continue;
                        }
                        if (!typeof(Object).IsAssignableFrom(ft)) continue;
                        if (f.GetValue(mb) is Object cur && cur) continue;
                        // An unassigned serialized reference gets an object made up here: a child
                        // named after the field, a component on such a child, or the first live
                        // instance of a game type. In Unity the field stays null. Abstract and
                        // base component types, and types with no parameterless constructor, still
                        // stay null here.
                        var v = Blank(mb, f.Name, f.FieldType);
                        if (!(v is null)) f.SetValue(mb, v);
                    }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }

        static Object Blank(MonoBehaviour owner, string name, Type ft)
        {
            if (ft == typeof(GameObject)) return Child(owner, name).gameObject;
            if (typeof(Transform).IsAssignableFrom(ft)) return Child(owner, name);
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (ft.IsAbstract || ft.IsInterface || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour)) return null;
                if (!IsUnityType(ft))
                {
                    var live = FindObjects(ft, true).FirstOrDefault();
                    if (live != null) return live;
                }
                return Child(owner, name).gameObject.GetComponent(ft);
            }
            if (ft.IsAbstract || ft == typeof(Object)) return null;
            if (ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var o = (Object)Activator.CreateInstance(ft, true);
            o.name = name;
            return o;
        }

        static Transform Child(MonoBehaviour owner, string name)
        {
            var tr = owner.transform;
            var c = tr.children.FirstOrDefault(x => !x.destroyed && x.gameObject.name == name);
            if (c != null) return c;
            var go = new GameObject(name);
            go.transform.SetParent(tr, false);
            return go.transform;
        }

        // ---------------- messages ----------------
        internal sealed class MsgInfo
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationPause, OnApplicationQuit;
        }
        static readonly Dictionary<Type, MsgInfo> msgCache = new Dictionary<Type, MsgInfo>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        internal static MsgInfo Msg(MonoBehaviour mb)
        {
            var t = mb.GetType();
            if (msgCache.TryGetValue(t, out var info)) return info;
            info = new MsgInfo
            {
                Awake = FindMethod(t, "Awake", 0), OnEnable = FindMethod(t, "OnEnable", 0), Start = FindMethod(t, "Start", 0),
                Update = FindMethod(t, "Update", 0), LateUpdate = FindMethod(t, "LateUpdate", 0), FixedUpdate = FindMethod(t, "FixedUpdate", 0),
                OnDisable = FindMethod(t, "OnDisable", 0), OnDestroy = FindMethod(t, "OnDestroy", 0),
                OnApplicationPause = FindMethod(t, "OnApplicationPause", 1), OnApplicationQuit = FindMethod(t, "OnApplicationQuit", 0),
            };
            msgCache[t] = info;
            return info;
        }

        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = type.AssemblyQualifiedName + "|" + name + "|" + argc;
            lock (methodCache)
            {
                if (methodCache.TryGetValue(key, out var m)) return m;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
                    if (m != null) break;
                }
                methodCache[key] = m;
                return m;
            }
        }

        internal static void Call(MonoBehaviour mb, MethodInfo m, params object[] args)
        {
            if (m == null) return;
            try
            {
                var r = m.Invoke(mb, args == null || args.Length == 0 ? null : args);
                if (r is IEnumerator e) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void Safe(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        // ---------------- Invoke ----------------
        sealed class Invocation { public MonoBehaviour owner; public string method; public float time, rate; public bool cancelled; }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
        {
            invokes.Add(new Invocation { owner = mb, method = method, time = Time.time + Math.Max(0f, time), rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            foreach (var i in invokes) if (ReferenceEquals(i.owner, mb) && (method == null || i.method == method)) i.cancelled = true;
            invokes.RemoveAll(i => i.cancelled);
        }

        static void RunInvokes()
        {
            float now = Time.time;
            foreach (var inv in invokes.ToArray())
            {
                if (inv.cancelled || inv.owner.destroyed) { inv.cancelled = true; continue; }
                if (now < inv.time) continue;
                if (inv.rate < 0) inv.cancelled = true;
                else inv.time = inv.rate > 0 ? inv.time + inv.rate : now + 0.0001f;
                var m = FindMethod(inv.owner.GetType(), inv.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                else Call(inv.owner, m);
            }
            invokes.RemoveAll(i => i.cancelled);
        }

        // ---------------- coroutines ----------------
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            var c = new Coroutine { owner = mb, root = routine };
            if (routine == null) { Debug.LogError("Coroutine couldn't be started: the routine is null."); c.done = true; return c; }
            if (mb.destroyed || !mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                c.done = true;
                return c;
            }
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines) if (!c.done && ReferenceEquals(c.owner, mb) && which(c)) c.done = true;
        }

        static void Advance(Coroutine c)
        {
            c.resumeFrame = 0; c.resumeTime = -1f; c.waitWhile = null; c.endOfFrame = false;
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                var y = top.Current;
                c.resumeFrame = Time.frameCount + 1;
                switch (y)
                {
                    case null: return;
                    case WaitForSeconds w: c.resumeTime = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: c.endOfFrame = true; return;
                    case Coroutine other: c.waitWhile = () => !other.done; return;
                    case CustomYieldInstruction cy: c.waitWhile = () => cy.keepWaiting; return;
                    case IEnumerator e: c.stack.Push(e); continue;
                    default: return;
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed) { c.done = true; continue; }
                if (endOfFrame) { if (c.endOfFrame) Advance(c); continue; }
                if (c.endOfFrame || c.resumeFrame > Time.frameCount) continue;
                if (c.resumeTime >= 0 && Time.time < c.resumeTime) continue;
                if (c.waitWhile != null)
                {
                    bool wait;
                    try { wait = c.waitWhile(); }
                    catch (Exception e) { Debug.LogException(e); c.done = true; continue; }
                    if (wait) continue;
                }
                Advance(c);
            }
        }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
        /// <summary>
        /// Time.time here is the unscaled real clock, and it keeps moving within a frame. In Unity
        /// it is game time: timeScale scales it and it stays fixed for the frame. So WaitForSeconds
        /// and Invoke delays here ignore timeScale.
        /// </summary>
        public static float time { get { return realtimeSinceStartup; } }
        public static float deltaTime { get; internal set; } = 1f / 30f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal volatile bool done;
        internal int resumeFrame;
        internal float resumeTime = -1f;
        internal Func<bool> waitWhile;
        internal bool endOfFrame;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
}
