// Stand-in for the Unity engine: the player loop that the host steps one frame at a time, with
// Time, Input, Application and Debug. The host's entry points are the public members of Player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.AddressableAssets;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        public const float FrameTime = 1f / 60;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        internal static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        internal static readonly List<(string label, Object asset)> catalog = new List<(string, Object)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static int deferMessages;
        internal static int sceneId;
        internal static int frame;
        internal static double time;
        internal static double realtime;
        internal static bool loadingPass;
        internal static Touch? touch;
        internal static Vector3 mouse;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static GameObject _pointed;
        static GameObject _shown;
        static GameObject _pressed;

        /// <summary>Where Debug.Log and Application.OpenURL print.</summary>
        public static TextWriter output = Console.Out;
        /// <summary>Application.version.</summary>
        public static string version = "";
        /// <summary>Set by Application.Quit.</summary>
        public static bool quit;
        /// <summary>Exceptions thrown by scripts; each is printed, and the frame goes on as in Unity.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        // A component enabled by a frame's scripts starts and updates from the next frame on; one
        // enabled while a scene loads, at the start of a frame, from that frame.
        internal static int EnableFrame => loadingPass ? frame - 1 : frame;

        /// <summary>Forgets every object, scene, asset and input: a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            nextFrame.Clear();
            loading.Clear();
            catalog.Clear();
            scenes.Clear();
            errors.Clear();
            keys.Clear();
            touch = null;
            _pointed = _shown = _pressed = null;
            frame = 0;
            time = realtime = 0;
            Time.timeScale = 1;
            quit = false;
            SceneManager.Clear();
            Advertisement.Clear();
        }

        /// <summary>Registers a scene: build makes its objects, whose messages wait for the load.</summary>
        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>Makes a hierarchy a prefab: a template outside the scene that gets no messages.</summary>
        public static void MakePrefab(GameObject go)
        {
            go.template = true;
        }

        /// <summary>Puts an asset in the Addressables catalog under a label.</summary>
        public static void AddAsset(string label, Object asset)
        {
            catalog.Add((label, asset));
        }

        /// <summary>The finger on the screen for the next frames, or none.</summary>
        public static void SetTouch(TouchPhase phase, Vector2 position, int tapCount)
        {
            touch = new Touch { phase = phase, position = position, tapCount = tapCount, fingerId = 0 };
            mouse = position;
        }

        public static void ClearTouch()
        {
            touch = null;
        }

        /// <summary>A key pressed in the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            keys.Add(key);
        }

        /// <summary>The UI object under the pointer, or null.</summary>
        public static void PointAt(GameObject ui)
        {
            _pointed = ui;
        }

        public static GameObject Pointed => _pointed != null && _pointed.activeInHierarchy ? _pointed : null;

        /// <summary>Every live object of the loaded scenes, inactive ones included.</summary>
        public static IEnumerable<GameObject> SceneObjects() => objects.Where(go => go.InScene);

        public static string SceneName { get; private set; }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            frame++;
            realtime += FrameTime;
            time += FrameTime * Time.timeScale;

            foreach (AsyncOperation op in loading.ToList())
            {
                if (op.progress >= 0.9f && op.allowSceneActivation)
                {
                    loading.Remove(op);
                    op.progress = 1;
                    Load(op.scene);
                }
                else
                {
                    // Progress rises 0.1 a frame and stops at 0.9 until activation is allowed; the
                    // scene then loads inside Step, before that frame's Start and Update calls.
                    op.progress = Math.Min(0.9f, op.progress + 0.1f);
                }
            }
            List<Action> due = nextFrame.ToList();
            nextFrame.Clear();
            due.ForEach(Run);

            DispatchPointer();

            List<Component> all = Components();
            foreach (MonoBehaviour m in all.OfType<MonoBehaviour>())
            {
                if (!m.started && m.awoken && m.enabled && !m.destroyed && m.gameObject.activeInHierarchy && m.enableFrame < frame)
                {
                    m.started = true;
                    Send(m, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame, just before Update; Unity runs it on its
            // own fixed timestep, zero or more times a frame. No LateUpdate is sent.
            foreach (string message in new[] { "FixedUpdate", "Update" })
            {
                foreach (MonoBehaviour m in Components().OfType<MonoBehaviour>())
                {
                    if (m.started && m.enabled && !m.destroyed && m.gameObject.activeInHierarchy && m.enableFrame < frame)
                    {
                        Send(m, message);
                    }
                }
            }

            // Coroutines resume after Update; the yieldFrame < frame test keeps one started or
            // resumed earlier in this frame from stepping twice.
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.done && c.yieldFrame < frame && time + 1e-9 >= c.resumeAt)
                {
                    Advance(c);
                }
            }
            coroutines.RemoveAll(c => c.done);

            List<GameObject> doomed = destroyQueue.ToList();
            destroyQueue.Clear();
            doomed.ForEach(DestroyNow);
            // Keys last one frame, but the touch stays until ClearTouch or the next SetTouch.
            keys.Clear();
        }

        static List<Component> Components() => SceneObjects().SelectMany(go => go.components).ToList();

        internal static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                errors.Add(e);
                output.WriteLine($"Exception: {e}");
            }
        }

        static void DispatchPointer()
        {
            GameObject pointed = Pointed;
            if (pointed != _shown)
            {
                if (_shown != null)
                {
                    Bubble<IPointerExitHandler>(_shown, (h, e) => h.OnPointerExit(e));
                }
                _shown = pointed;
                if (pointed != null)
                {
                    Bubble<IPointerEnterHandler>(pointed, (h, e) => h.OnPointerEnter(e));
                }
            }
            if (touch?.phase == TouchPhase.Began && pointed != null)
            {
                _pressed = pointed;
                Bubble<IPointerDownHandler>(pointed, (h, e) => h.OnPointerDown(e));
            }
            if (touch?.phase == TouchPhase.Ended)
            {
                // A click: pressed and released on the same button, shown at the time.
                if (pointed != null && pointed == _pressed && pointed.GetComponent<Button>() is Button button)
                {
                    Run(() => button.onClick.Invoke());
                }
                _pressed = null;
            }
        }

        // The nearest handler on the object or its ancestors gets the event.
        static void Bubble<T>(GameObject go, Action<T, PointerEventData> send)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Component handler = t.gameObject.components.FirstOrDefault(c => c is T && (c is not Behaviour b || b.enabled));
                if (handler != null)
                {
                    PointerEventData data = new PointerEventData(EventSystem.current) { position = mouse };
                    Run(() => send((T)(object)handler, data));
                    return;
                }
            }
        }

        internal static void Load(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                output.WriteLine($"Scene '{name}' couldn't be loaded: it is not registered.");
                return;
            }
            sceneId++;
            SceneName = name;
            deferMessages++;
            try
            {
                build();
            }
            finally
            {
                deferMessages--;
            }

            // Every Awake and OnEnable of the scene runs before any Start.
            loadingPass = true;
            foreach (GameObject go in objects.Where(go => go.sceneId == sceneId && go.InScene).ToList())
            {
                foreach (Component c in go.components.ToList())
                {
                    if (!c.awoken && go.activeInHierarchy)
                    {
                        Wake(c);
                    }
                }
            }
            loadingPass = false;
            SceneManager.Loaded(name);

            foreach (GameObject go in objects.Where(go => go.InScene && go.transform.parent == null && !go.persistent && go.sceneId != sceneId).ToList())
            {
                DestroyNow(go);
            }
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            for (int i = 0; i < go.transform.childCount; i++)
            {
                foreach (GameObject child in Subtree(go.transform.GetChild(i).gameObject))
                {
                    yield return child;
                }
            }
        }

        internal static void Activate(GameObject root)
        {
            foreach (GameObject go in Subtree(root).ToList())
            {
                foreach (Component c in go.components.ToList())
                {
                    if (go.activeInHierarchy && !c.destroyed)
                    {
                        Wake(c);
                    }
                }
            }
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy && !c.destroyed)
            {
                c.enableFrame = EnableFrame;
                Send(c, "OnEnable");
            }
        }

        // Deactivating a GameObject disables its behaviours and stops their coroutines.
        internal static void Deactivate(GameObject root)
        {
            List<GameObject> gone = new List<GameObject>();
            void Walk(GameObject go)
            {
                gone.Add(go);
                for (int i = 0; i < go.transform.childCount; i++)
                {
                    GameObject child = go.transform.GetChild(i).gameObject;
                    if (child.activeSelf)
                    {
                        Walk(child);
                    }
                }
            }
            Walk(root);
            foreach (Behaviour b in gone.SelectMany(go => go.components).OfType<Behaviour>().Where(b => b.awoken && b.enabled).ToList())
            {
                Send(b, "OnDisable");
            }
            StopCoroutines(gone);
        }

        static void StopCoroutines(List<GameObject> gos)
        {
            foreach (Coroutine c in coroutines.Where(c => gos.Contains(c.owner.gameObject)))
            {
                c.done = true;
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            List<GameObject> all = Subtree(go).ToList();
            if (go.InScene)
            {
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.Where(c => c.awoken).ToList())
                    {
                        if (c is Behaviour b && b.enabled && g.activeInHierarchy)
                        {
                            Send(c, "OnDisable");
                        }
                        Send(c, "OnDestroy");
                    }
                }
                StopCoroutines(all);
            }
            deferMessages++;
            // deferMessages keeps the detach from sending OnEnable or OnDisable a second time.
            go.transform.SetParent(null, false);
            deferMessages--;
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                objects.Remove(g);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            // Found by name on the class and its base classes, private ones included.
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (found != null)
                {
                    break;
                }
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static void Send(Component c, string message)
        {
            if (c is MonoBehaviour && FindMethod(c.GetType(), message) is MethodInfo method)
            {
                Run(() =>
                {
                    try
                    {
                        method.Invoke(c, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        throw e.InnerException;
                    }
                });
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                output.WriteLine($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more = false;
            Run(() => more = c.routine.MoveNext());
            if (!more)
            {
                c.done = true;
                return;
            }
            c.yieldFrame = frame;
            // Only WaitForSeconds delays by time, measured in scaled game time; any other yielded
            // value, even a Coroutine from StartCoroutine, resumes on the next frame instead of
            // waiting for it to finish as in Unity.
            c.resumeAt = c.routine.Current is WaitForSeconds wait ? time + wait.seconds : 0;
        }

        // A deep copy of the hierarchy: public and [SerializeField] fields copied, references into
        // the hierarchy pointed at the copies.
        internal static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy;
            deferMessages++;
            try
            {
                copy = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
                copy.name = source.name + "(Clone)";
                if (parent != null)
                {
                    copy.transform.SetParent(parent, false);
                }
                if (placed)
                {
                    copy.transform.position = position;
                    copy.transform.rotation = rotation;
                }
            }
            finally
            {
                deferMessages--;
            }
            if (copy.InScene && copy.activeInHierarchy)
            {
                Activate(copy);
            }
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = source.tag;
            go._active = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform._localPosition = source.transform._localPosition;
            go.transform._localRotation = source.transform._localRotation;
            go.transform._localScale = source.transform._localScale;
            foreach (Component c in source.components.Skip(1))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = go;
                if (c is Behaviour b)
                {
                    ((Behaviour)n)._enabled = b._enabled;
                }
                go.components.Add(n);
                map[c] = n;
            }
            for (int i = 0; i < source.transform.childCount; i++)
            {
                CloneTree(source.transform.GetChild(i).gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        /// <summary>
        /// Public fields are copied even when marked NonSerialized, and a list or array of plain
        /// values is shared by reference between original and copy; Unity's serialization skips
        /// NonSerialized fields and gives the clone its own copies.
        /// </summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(GameObject); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly)
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array array when typeof(Object).IsAssignableFrom(array.GetType().GetElementType()):
                    Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        copy.SetValue(Remap(array.GetValue(i), map), i);
                    }
                    return copy;
                case UnityEventBase:
                    // Listeners added at run time are not serialized.
                    return Activator.CreateInstance(value.GetType());
                default:
                    return value;
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Constant: FrameTime times timeScale, e.g. 1/120 at timeScale 0.5, whereas Unity's
        /// deltaTime follows the real frame length.
        /// </summary>
        public static float deltaTime => Player.FrameTime * timeScale;
        public static float time => (float)Player.time;
        public static float realtimeSinceStartup => (float)Player.realtime;
        public static float timeScale { get; set; } = 1;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public int tapCount;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        Space = 32,
        C = 99,
        X = 120,
        Z = 122,
    }

    public static class Input
    {
        public static int touchCount => Player.touch.HasValue ? 1 : 0;
        public static Touch GetTouch(int index) => index == 0 && Player.touch.HasValue ? Player.touch.Value : throw new ArgumentException("Index out of bounds.");
        // Follows the first touch.
        public static Vector3 mousePosition => Player.mouse;
        /// <summary>
        /// True in every frame while the host's touch stays in phase Began, not only in the frame
        /// of the press as in Unity; the host has to move the phase on.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Player.touch?.phase == TouchPhase.Began;
        public static bool GetMouseButtonUp(int button) => button == 0 && Player.touch?.phase == TouchPhase.Ended;
        public static bool GetKeyDown(KeyCode key) => Player.keys.Contains(key);
        /// <summary>
        /// Names are parsed as KeyCode members ignoring case, and an unknown name gives false;
        /// Unity throws ArgumentException for a key name it doesn't know.
        /// </summary>
        public static bool GetKeyDown(string name) => Enum.TryParse(name, true, out KeyCode key) && GetKeyDown(key);
    }

    public static class Application
    {
        public static string version => Player.version;
        /// <summary>
        /// Stored only; the frame rate is set by how often the host calls Step.
        /// </summary>
        public static int targetFrameRate { get; set; }

        // Prints the address and opens nothing.
        public static void OpenURL(string url)
        {
            Player.output.WriteLine($"OpenURL {url}");
        }

        /// <summary>
        /// Only sets the flag; Step keeps running frames until the host stops calling it.
        /// </summary>
        public static void Quit()
        {
            Player.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Player.output.WriteLine(message);
        }
    }

    public class AsyncOperation
    {
        internal string scene;
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
