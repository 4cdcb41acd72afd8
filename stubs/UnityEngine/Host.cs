// Stand-in for the Unity engine: the player loop, time, input, cursor, application and scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Host side, not Unity's API: runs the frame loop and records what the speaker played.
    /// </summary>
    public static class Host
    {
        internal const float frameTime = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static bool inFixedStep;
        private static double accumulator;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Host side: the names of the clips played, in order.</summary>
        public static readonly List<string> Heard = new List<string>();
        /// <summary>Host side: set by Application.Quit.</summary>
        public static bool Quitted { get; internal set; }

        internal static IEnumerable<T> All<T>() where T : Component =>
            objects.ToList().Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components.OfType<T>().ToList());

        private static IEnumerable<MonoBehaviour> Live() => All<MonoBehaviour>().Where(b => b.enabled && b.awoken);

        internal static void Awaken(Component c)
        {
            if (!(c is Behaviour b) || b.awoken) return;
            b.awoken = true;
            if (!(b is MonoBehaviour)) return;
            Send(b, "Awake");
            if (b.enabled) Send(b, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToList()) Awaken(c);
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        /// <summary>Calls a method by name, private too, as Unity's messages do; an exception is printed and the loop goes on.</summary>
        internal static void Send(Component target, string method, params object[] args)
        {
            var key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            try { m.Invoke(target, m.GetParameters().Length == args.Length ? args : null); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        /// <summary>Host side: one frame of 1/60 s.</summary>
        public static void Frame()
        {
            Input.NextFrame();
            foreach (var b in Live().Where(b => !b.started).ToList()) { b.started = true; Send(b, "Start"); }
            Time.time += frameTime * Time.timeScale;
            Time.unscaledTime += frameTime;
            for (accumulator += frameTime * Time.timeScale; accumulator >= Time.fixedDeltaTime - 1e-6; accumulator -= Time.fixedDeltaTime)
            {
                inFixedStep = true;
                foreach (var b in Live()) Send(b, "FixedUpdate");
                Physics2D.Step();
                inFixedStep = false;
            }
            foreach (var b in Live()) Send(b, "Update");
            foreach (var i in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (i.owner) Send(i.owner, i.method);
            }
            foreach (var c in coroutines.ToList())
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (c.waitUntil <= Time.unscaledTime && !c.Step()) coroutines.Remove(c);
            foreach (var a in All<Animator>().ToList())
                a.Tick(a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
            foreach (var b in Live()) Send(b, "LateUpdate");
            SceneManager.EndOfFrame();
        }

        /// <summary>Host side: runs frames, stopping early on Application.Quit.</summary>
        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !Quitted; i++) Frame();
        }

        internal static void Clear()
        {
            foreach (var o in objects)
            {
                o.destroyed = true;
                foreach (var c in o.components) c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            Physics2D.Clear();
            Quitted = false;
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Every frame counts a fixed 1/60 s times timeScale, rather than measured time as in
        /// Unity.
        /// </summary>
        public static float deltaTime => Host.inFixedStep ? fixedDeltaTime : Host.frameTime * timeScale;
        public static float unscaledDeltaTime => Host.frameTime;
        /// <summary>
        /// Inside FixedUpdate this still gives the frame's time, whereas Unity returns
        /// Time.fixedTime there.
        /// </summary>
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
    }

    /// <summary>
    /// Only these keys exist here, unlike Unity's full KeyCode list.
    /// </summary>
    public enum KeyCode { None, A, D, S, W, UpArrow, DownArrow, LeftArrow, RightArrow, Escape }

    public static class Input
    {
        private static HashSet<KeyCode> held = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        private static readonly Dictionary<string, (KeyCode negative, KeyCode positive)> axes = new Dictionary<string, (KeyCode, KeyCode)>();

        /// <summary>Host side: the keys held from the next frame on.</summary>
        public static void Hold(params KeyCode[] keys) { held = new HashSet<KeyCode>(keys); }

        /// <summary>Host side: an axis of the project's input settings.</summary>
        public static void AddAxis(string name, KeyCode negative, KeyCode positive) { axes[name] = (negative, positive); }

        internal static void NextFrame() { before = now; now = new HashSet<KeyCode>(held); }

        public static bool GetKey(KeyCode key) => now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !now.Contains(key) && before.Contains(key);

        public static float GetAxisRaw(string axisName)
        {
            if (!axes.TryGetValue(axisName, out var a)) throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            return (GetKey(a.positive) ? 1 : 0) - (GetKey(a.negative) ? 1 : 0);
        }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        /// <summary>
        /// The value is only stored. No cursor is locked or hidden, unlike in Unity.
        /// </summary>
        public static CursorLockMode lockState { get; set; }
    }

    public static class Application
    {
        /// <summary>
        /// This only sets Quitted, which stops Host.Run and Program's loop, whereas a Unity player
        /// would close.
        /// </summary>
        public static void Quit() { Host.Quitted = true; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        private static Scene active;
        private static int pending = -1;

        /// <summary>Host side: registers a scene at the next build index, or replaces the one of that name.</summary>
        public static void AddScene(string name, Action build)
        {
            int i = scenes.FindIndex(s => s.name == name);
            if (i < 0) scenes.Add((name, build)); else scenes[i] = (name, build);
        }

        public static void LoadScene(int sceneBuildIndex) { pending = sceneBuildIndex; }
        /// <summary>
        /// An unknown name gives -1 and nothing loads, without the error Unity logs.
        /// </summary>
        public static void LoadScene(string sceneName) { pending = scenes.FindIndex(s => s.name == sceneName); }
        public static Scene GetActiveScene() => active;

        internal static void EndOfFrame()
        {
            if (pending < 0) return;
            int i = pending;
            pending = -1;
            Host.Clear();
            active = new Scene { name = scenes[i].name };
            scenes[i].build();
        }

        /// <summary>Host side: loads a scene at once, as the player does with the first one.</summary>
        public static void Start(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex);
            EndOfFrame();
        }
    }
}
