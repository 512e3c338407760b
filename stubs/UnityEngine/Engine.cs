// Stand-in for Unity's player loop, coroutines, Time, Input, Resources, scene loading, Debug and
// Gizmos. The host's own calls, which Unity has no name for, live in Engine alone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    /// The host: frames, the virtual input device, the asset registry, the scene list and a reset.
    public static class Engine {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<Collider> colliders = new List<Collider>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> destroyQueue = new List<Object>();
        static List<Component> pendingStart = new List<Component>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string sceneToLoad;
        static float fixedTimeBank;
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static HashSet<string> held = new HashSet<string>(), heldBefore = new HashSet<string>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static string SceneName { get; private set; }

        public static void Register(string path, Object asset) { resources[path] = asset; }
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetButton(string name, bool down) { if (down) held.Add(name); else held.Remove(name); }

        /// Destroys every object, drops assets, scenes and input, and restarts time.
        public static void Reset() {
            foreach (var go in objects.ToArray()) Destroy(go);
            objects.Clear(); components.Clear(); colliders.Clear(); coroutines.Clear(); destroyQueue.Clear(); pendingStart.Clear();
            resources.Clear(); scenes.Clear(); axes.Clear(); held.Clear(); heldBefore.Clear();
            sceneToLoad = SceneName = null;
            fixedTimeBank = 0;
            Time.Reset();
        }

        public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }

        /// One frame of 1/60 s.
        public static void Step() {
            Time.frameCount++;
            Time.frameDeltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.frameDeltaTime;
            Input.down = new HashSet<string>(held.Except(heldBefore));
            heldBefore = new HashSet<string>(held);
            RunStarts();
            fixedTimeBank += Time.frameDeltaTime;
            while (fixedTimeBank >= Time.fixedDeltaTime) {
                fixedTimeBank -= Time.fixedDeltaTime;
                // Time.time keeps its frame value through these steps; in Unity it reads fixedTime
                // inside FixedUpdate.
                Time.inFixedStep = true;
                SendAll("FixedUpdate");
                Physics.Step();
                Time.inFixedStep = false;
            }
            // Only FixedUpdate and Update are sent each frame; Unity also sends LateUpdate after
            // coroutines resume.
            SendAll("Update");
            foreach (var co in coroutines.ToArray()) co.Tick();
            coroutines.RemoveAll(co => co.done);
            EndOfFrame();
        }

        static void RunStarts() {
            bool any = true;
            while (any) {
                any = false;
                foreach (var c in pendingStart.ToArray()) {
                    if (c.destroyed) { pendingStart.Remove(c); continue; }
                    if (!Live(c)) continue;
                    pendingStart.Remove(c);
                    c.started = any = true;
                    if (Send(c, "Start") is IEnumerator routine) ((MonoBehaviour)c).StartCoroutine(routine);
                }
            }
        }

        static bool Live(Component c) => !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        static void SendAll(string message) {
            foreach (var c in components.ToArray())
                if (c.started && c is MonoBehaviour && Live(c)) Send(c, message);
        }

        internal static void Awake(Component c) {
            if (c.awoken) return;
            c.awoken = true;
            // No OnEnable follows Awake here, as it does in Unity.
            if (c is MonoBehaviour) { pendingStart.Add(c); Send(c, "Awake"); }
        }

        /// Calls a message method, public or not, as Unity does; an exception is logged, not thrown.
        internal static object Send(Component c, string message, params object[] args) {
            var type = c.GetType();
            if (!methods.TryGetValue((type, message), out var method)) {
                for (var t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                methods[(type, message)] = method;
            }
            if (method == null) return null;
            try { return method.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void SendToObject(GameObject go, string message, object arg) {
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour && !c.destroyed) Send(c, message, arg);
        }

        static void EndOfFrame() {
            while (destroyQueue.Count > 0) {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in batch) Destroy(o);
            }
            Compact();
            if (sceneToLoad != null) {
                SceneName = sceneToLoad;
                sceneToLoad = null;
                foreach (var go in objects.Where(g => g.transform.parent is null && !g.keepOnLoad).ToArray()) Destroy(go);
                Compact();
                if (scenes.TryGetValue(SceneName, out var build)) build();
            }
        }

        static void Compact() {
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
            colliders.RemoveAll(c => c.destroyed);
        }

        static void Destroy(Object o) {
            if (o.destroyed) return;
            if (o is GameObject go) {
                foreach (var child in go.transform.children.ToArray()) Destroy(child.gameObject);
                foreach (var c in go.components.ToArray()) Destroy(c);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
            } else if (o is Component c) {
                // OnDestroy comes without the OnDisable that Unity sends first to an enabled
                // component.
                if (c.awoken && c is MonoBehaviour) Send(c, "OnDestroy");
                c.destroyed = true;
                if (c is MonoBehaviour m) m.StopAllCoroutines();
            } else o.destroyed = true;
        }

        internal static void LoadScene(string name) { sceneToLoad = name; }
    }

    public class Coroutine {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        Func<bool> ready;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        /// Runs until the next yield. A yielded IEnumerator runs nested at once; whatever a routine
        /// yields, it goes on no sooner than the next frame.
        internal void Tick() {
            if (done) return;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy) { done = true; return; }
            if (ready != null && !ready()) return;
            int frame = Time.frameCount, pushed = 0;
            ready = () => Time.frameCount > frame;
            while (!done) {
                bool more;
                try { more = stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (done) return;
                if (!more) {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    // The caller goes on now unless it yielded in this very frame.
                    if (pushed > 0) return;
                    continue;
                }
                switch (stack.Peek().Current) {
                    case IEnumerator nested: stack.Push(nested); pushed++; continue;
                    case WaitForSeconds w: float until = Time.time + w.seconds; ready = () => Time.frameCount > frame && Time.time >= until; return;
                    case WaitUntil w: ready = () => Time.frameCount > frame && w.predicate(); return;
                    case Coroutine other: ready = () => Time.frameCount > frame && other.done; return;
                    default: return;
                }
            }
        }
    }

    public class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitUntil {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public static class Time {
        internal static bool inFixedStep;
        internal static float frameDeltaTime;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDeltaTime;
        /// <summary>
        /// Every frame lasts exactly 1/60 s; Unity measures the real time elapsed.
        /// </summary>
        public static float unscaledDeltaTime => 1 / 60f;
        public static float fixedDeltaTime { get; set; }
        public static float timeScale { get; set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        internal static void Reset() { fixedDeltaTime = 0.02f; timeScale = 1; time = 0; frameCount = 0; frameDeltaTime = 0; inFixedStep = false; }
        static Time() { Reset(); }
    }

    public static class Input {
        internal static HashSet<string> down = new HashSet<string>();
        /// <summary>
        /// An axis never set reads 0 here; Unity throws for an axis not defined in its input
        /// settings.
        /// </summary>
        public static float GetAxis(string name) => Engine.axes.TryGetValue(name, out var v) ? v : 0;
        /// <summary>
        /// Likewise an undefined button simply reads as not held here, where Unity throws.
        /// </summary>
        public static bool GetButton(string name) => Engine.held.Contains(name);
        public static bool GetButtonDown(string name) => down.Contains(name);
    }

    public static class Resources {
        public static Object Load(string path) => Engine.resources.TryGetValue(path, out var o) ? o : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
        /// <summary>
        /// Draws nothing; Unity shows the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    public static class Gizmos {
        /// <summary>
        /// These draw nothing; in Unity they draw in the Scene view during gizmo callbacks.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        /// Loads at the end of the frame: every root object not kept on load goes, then the scene's
        /// builder runs.
        public static void LoadSceneAsync(string name) { Engine.LoadScene(name); }
    }
}
