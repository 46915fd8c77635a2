// Stand-in for the Unity engine: the frame loop the host drives, scenes built by registered
// builders, messages, Time, Input, Screen, Camera and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the engine does between frames; the host calls Boot, Frame and SendToAll.
    /// </summary>
    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<(Object, float)> destroyQueue = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        private static string pendingScene;
        private static AsyncOperation pendingLoad;
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour, string, float)> Invokes = new List<(MonoBehaviour, string, float)>();

        public static bool Building { get; private set; }
        public static string ActiveScene { get; private set; } = "";
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>
        /// Raised once a frame after the updates, Invokes and coroutines; the plug-in replacements count on it.
        /// </summary>
        public static event Action FrameDone;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        internal static void Register(GameObject go) => objects.Add(go);

        /// <summary>
        /// Marks an object as a prefab asset: never woken, only cloned.
        /// </summary>
        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            return go;
        }

        /// <summary>
        /// The scene's objects, prefabs left out.
        /// </summary>
        public static GameObject[] Objects() => objects.Where(o => !o.destroyed && !o.InPrefab).ToArray();

        private static GameObject[] Roots() => objects.Where(o => !o.destroyed && o.transform.parent == null).ToArray();

        /// <summary>
        /// Builds the objects that live across scene loads, then wakes them.
        /// </summary>
        public static void Boot(Action build)
        {
            Build(build);
        }

        private static void Build(Action build)
        {
            int first = objects.Count;
            Building = true;
            try
            {
                build();
            }
            finally
            {
                Building = false;
            }
            foreach (GameObject go in objects.Skip(first).Where(o => o.transform.parent == null).ToArray())
            {
                WakeTree(go);
            }
        }

        /// <summary>
        /// Drops every object with its messages, as a restart of the application does.
        /// </summary>
        public static void Reset()
        {
            for (GameObject[] roots = Roots(); roots.Length > 0; roots = Roots())
            {
                Array.ForEach(roots, DestroyNow);
            }
            objects.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            destroyQueue.Clear();
            loads.Clear();
            scenes.Clear();
            Errors.Clear();
            pendingScene = null;
            pendingLoad = null;
            ActiveScene = "";
            Time.time = 0;
            Time.frameCount = 0;
            Input.Clear();
            PlayerPrefs.Reload();
            Application.QuitRequested = false;
        }

        /// <summary>
        /// Frame sends no FixedUpdate or LateUpdate, which Unity's player loop does send. Time
        /// advances only by the deltaTime the host passes, not by the clock as in Unity.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            if (pendingScene != null)
            {
                LoadNow();
            }
            foreach (Behaviour b in LiveBehaviours().Where(b => b.awoken && !b.started).ToArray())
            {
                if (b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (Behaviour b in LiveBehaviours().Where(b => b.started).ToArray())
            {
                if (b.isActiveAndEnabled && !b.destroyed)
                {
                    Send(b, "Update");
                }
            }
            foreach (var invoke in Invokes.Where(i => i.Item3 <= Time.time + 1e-4f).ToArray())
            {
                Invokes.Remove(invoke);
                if (invoke.Item1)
                {
                    Send(invoke.Item1, invoke.Item2);
                }
            }
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                }
                else if (c.Ready)
                {
                    c.Step();
                }
            }
            Coroutines.RemoveAll(c => c.done);
            FrameDone?.Invoke();
            foreach (AsyncOperation load in loads.ToArray())
            {
                // Progress grows by a fixed 0.3 a frame: 0.3, then 0.6, then 0.9 on the third
                // frame, whatever the scene. Unity reports the actual loading work.
                load.progress = Mathf.Min(0.9f, load.progress + 0.3f);
                if (load.progress >= 0.9f && load.allowSceneActivation && pendingScene == null)
                {
                    loads.Remove(load);
                    pendingScene = load.sceneName;
                    pendingLoad = load;
                }
            }
            foreach (var item in destroyQueue.Where(d => d.Item2 <= Time.time + 1e-4f).ToArray())
            {
                destroyQueue.Remove(item);
                DestroyNow(item.Item1);
            }
            Input.EndFrame();
        }

        private static IEnumerable<Behaviour> LiveBehaviours()
        {
            foreach (GameObject go in Objects())
            {
                if (go.Live)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is Behaviour b)
                        {
                            yield return b;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends an application message (OnApplicationPause, OnApplicationFocus, OnApplicationQuit) to every live component.
        /// </summary>
        public static void SendToAll(string message, params object[] args)
        {
            foreach (Behaviour b in LiveBehaviours().ToArray())
            {
                Send(b, message, args);
            }
        }

        internal static void LoadScene(string name, AsyncOperation load)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            }
            else if (load == null)
            {
                pendingScene = name;
            }
            else
            {
                loads.Add(load);
            }
        }

        private static void LoadNow()
        {
            string name = pendingScene;
            AsyncOperation load = pendingLoad;
            pendingScene = null;
            pendingLoad = null;
            foreach (GameObject go in Roots().Where(o => !o.persistent))
            {
                DestroyNow(go);
            }
            objects.RemoveAll(o => o.destroyed);
            Coroutines.RemoveAll(c => !c.owner);
            ActiveScene = name;
            Console.WriteLine("[Scene] " + name);
            Build(scenes[name]);
            if (load != null)
            {
                load.isDone = true;
            }
        }

        internal static void QueueDestroy(Object o, float delay) => destroyQueue.Add((o, Time.time + delay));

        private static void DestroyNow(Object o)
        {
            if (!o)
            {
                return;
            }
            if (o is GameObject go)
            {
                var tree = go.GetComponentsInChildren<Transform>(true);
                foreach (Transform t in tree)
                {
                    foreach (Component c in t.gameObject.components.ToArray())
                    {
                        Farewell(c);
                    }
                }
                go.transform.Attach(null);
                foreach (Transform t in tree)
                {
                    t.gameObject.destroyed = true;
                    t.gameObject.components.ForEach(c => c.destroyed = true);
                }
            }
            else if (o is Component c && !(c is Transform))
            {
                Farewell(c);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        private static void Farewell(Component c)
        {
            if (c.enableSent)
            {
                c.enableSent = false;
                Send(c, "OnDisable");
            }
            if (c.awoken && !c.destroyed)
            {
                Send(c, "OnDestroy");
            }
        }

        internal static void Wake(Component c)
        {
            if (c.destroyed || !c.gameObject.Live)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (!c.enableSent && (!(c is Behaviour b) || b.enabled) && c.gameObject.Live && !c.destroyed)
            {
                c.enableSent = true;
                Send(c, "OnEnable");
            }
        }

        internal static void Disable(Component c)
        {
            if (c.enableSent && (!c.gameObject.Live || c is Behaviour b && !b.enabled))
            {
                c.enableSent = false;
                Send(c, "OnDisable");
            }
        }

        internal static void WakeTree(GameObject go)
        {
            if (!go.Live)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                Wake(c);
            }
            foreach (Transform child in go.transform)
            {
                WakeTree(child.gameObject);
            }
        }

        internal static void LiveChanged(GameObject go, bool wasLive)
        {
            if (go.Live && !wasLive)
            {
                WakeTree(go);
            }
            else if (!go.Live && wasLive)
            {
                foreach (Component c in go.GetComponentsInChildren<Component>(true))
                {
                    Disable(c);
                }
                Coroutines.ForEach(c => c.done |= !c.owner || !c.owner.gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// Calls the method of that name, private or public, as Unity sends its messages.
        /// </summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            var key = (c.GetType(), message, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = c.GetType(); method == null && t != null; t = t.BaseType)
                {
                    var found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == message && m.GetParameters().Length <= args.Length).ToArray();
                    method = found.FirstOrDefault(m => m.GetParameters().Length == args.Length) ?? found.FirstOrDefault();
                }
                methods[key] = method;
            }
            try
            {
                method?.Invoke(c, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.WriteLine("[Exception] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>
    /// The host sets the pointer, touches and keys before each frame; down and up last one frame.
    /// </summary>
    public static class Input
    {
        private static bool held;
        private static bool wasHeld;
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount => touches.Length;

        /// <summary>
        /// Only button 0 is tracked, so any other button always reads false, where Unity also
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;

        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;

        public static bool GetMouseButton(int button) => button == 0 && held;

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        public static void SetPointer(Vector2 position, bool pressed)
        {
            mousePosition = position;
            held = pressed;
        }

        public static void SetTouches(params Touch[] current) => touches = current;

        public static void PressKey(KeyCode key) => keys.Add(key);

        internal static void EndFrame()
        {
            wasHeld = held;
            keys.Clear();
        }

        internal static void Clear()
        {
            held = wasHeld = false;
            touches = new Touch[0];
            keys.Clear();
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is a fixed 1080 by 1920 unless the host sets it, while in Unity width
        /// and height are read-only and follow the real display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        /// <summary>
        /// sleepTimeout and fullScreen only hold the value set and act on no display, unlike Unity.
        /// </summary>
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Takes whatever FindObjectOfType returns, with no tag check, where Unity's main camera is
        /// the first enabled one tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        /// <summary>
        /// The tooltip text is dropped, while Unity's attribute keeps it in a tooltip field.
        /// </summary>
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped, while Unity's RangeAttribute keeps them as fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Holds only a name, with none of Unity's other scene members such as isLoaded or buildIndex.
    /// </summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName, null);

        /// <summary>
        /// Progress stops at 0.9 until allowSceneActivation.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var load = new AsyncOperation { sceneName = sceneName };
            Engine.LoadScene(sceneName, load);
            return load;
        }

        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>
    /// Empty, so none of Unity's assertion methods such as IsTrue or AreEqual exist here.
    /// </summary>
    public static class Assert
    {
    }
}
