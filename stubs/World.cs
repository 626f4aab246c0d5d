// Plain stand-in for the engine's player loop (not the engine): the objects of the world, their
// life cycle, the frame order, invokes, coroutines, destroys, scenes, time and input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Invocation
    {
        internal readonly MonoBehaviour target;
        internal readonly string method;
        internal readonly float due;

        internal Invocation(MonoBehaviour target, string method, float due)
        {
            this.target = target;
            this.method = method;
            this.due = due;
        }
    }

    /// <summary>
    /// Everything that lives between frames, and one frame in the engine's order: starts,
    /// FixedUpdate, a physics step, pointer messages, Update, invokes, coroutines, OnGUI,
    /// end-of-frame coroutines, destroys, then a pending scene load.
    /// </summary>
    internal static class World
    {
        internal const float dt = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object target, float due)> destroys = new List<(Object, float)>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static bool building;
        internal static bool endOfFrame;
        internal static bool inFrame;
        internal static int frame;
        internal static int activeScene;
        internal static int? pendingScene;

        internal static IEnumerable<GameObject> Active() => objects.Where(g => !g.destroyed && g.activeInHierarchy).ToList();

        static IEnumerable<T> Live<T>() where T : Behaviour => Active().SelectMany(g => g.components.OfType<T>()).Where(b => b.Live).ToList();

        /// <summary>
        /// A message of the game's own scripts, found by name up their class chain.
        /// </summary>
        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; t != null && t.Assembly != typeof(World).Assembly; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
                if (found != null)
                    break;
            }
            messages[(type, name)] = found;
            return found;
        }

        internal static void Wake(GameObject go)
        {
            foreach (Component c in go.components.ToList())
                Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy)
                return;
            if (!c.awoken)
            {
                c.awoken = true;
                c.Send("Awake");
            }
            if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy && !c.destroyed)
                c.Send("OnEnable");
        }

        internal static void Destroy(Object target, float delay)
        {
            if (target != null)
                destroys.Add((target, Time.time + delay));
        }

        static void DestroyNow(Object target)
        {
            if (target.destroyed)
                return;
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList())
                    DestroyNow(child.gameObject);
                bool wasActive = go.activeInHierarchy;
                foreach (Component c in go.components.ToList())
                    Remove(c, wasActive);
                go.destroyed = true;
                go.transform.destroyed = true;
                go.transform.parent = null;
                objects.Remove(go);
            }
            else if (target is Component c)
            {
                Remove(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
        }

        static void Remove(Component c, bool wasActive)
        {
            if (c.destroyed)
                return;
            if (wasActive && c is Behaviour b && b.enabled && c.awoken)
                c.Send("OnDisable");
            if (c.awoken)
                c.Send("OnDestroy");
            c.destroyed = true;
            (c as MonoBehaviour)?.StopAllCoroutines();
            invokes.RemoveAll(i => i.target == (object)c);
        }

        /// <summary>
        /// Copies a game object, its children and their components; references inside the copied
        /// hierarchy point at the copy.
        /// </summary>
        internal static GameObject Clone(GameObject original, Vector3 position)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            bool wasBuilding = building;
            building = true;
            GameObject copy = CloneTree(original, null, map, pairs);
            copy.name = original.name + "(Clone)";
            building = wasBuilding;
            foreach ((Component from, Component to) in pairs)
            {
                for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    // Copies every instance field, private and unserialized ones included, and
                    // shares a list or array with the original unless it is a mapped object.
                    // Unity's Instantiate copies only serialized fields and gives the copy its own
                    // serialized lists and arrays.
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(from);
                        if (value != null && map.TryGetValue(value, out object mapped))
                            value = mapped;
                        field.SetValue(to, value);
                    }
                }
                if (from is Behaviour b)
                    ((Behaviour)to).enabled = b.enabled;
                to.AfterClone();
            }
            copy.transform.position = position;
            if (!building && copy.activeInHierarchy)
            {
                foreach (GameObject go in copy.transform.Hierarchy())
                    Wake(go);
            }
            return copy;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components)
            {
                Component to = (Component)Activator.CreateInstance(c.GetType(), true);
                to.Attach(copy);
                copy.components.Add(to);
                map[c] = to;
                pairs.Add((c, to));
            }
            foreach (Transform child in original.transform.children)
                CloneTree(child.gameObject, copy.transform, map, pairs);
            return copy;
        }

        /// <summary>
        /// Destroys what DontDestroyOnLoad does not keep and builds the scene registered under
        /// that build index; its objects wake once the whole scene is built.
        /// </summary>
        internal static void LoadNow(int index)
        {
            pendingScene = null;
            if (!scenes.TryGetValue(index, out Action build))
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded: it is not in the build");
                return;
            }
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keep).ToList())
                DestroyNow(go);
            activeScene = index;
            int first = objects.Count;
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.Skip(first).ToList())
                Wake(go);
            ProcessDestroys();
        }

        static void ProcessDestroys()
        {
            List<(Object target, float due)> due = destroys.Where(d => d.due <= Time.time + 0.0001f).ToList();
            destroys.RemoveAll(d => due.Contains(d));
            foreach ((Object target, float _) in due)
                DestroyNow(target);
        }

        static void RunStarts()
        {
            foreach (Behaviour b in Live<Behaviour>())
            {
                if (b.awoken && !b.started && b.Live)
                {
                    b.started = true;
                    b.Send("Start");
                }
            }
        }

        /// <summary>
        /// Sends the message to each live behaviour of the object, when it is active.
        /// </summary>
        internal static void SendTo(GameObject target, string message, params object[] args)
        {
            if (target == null || !target.activeInHierarchy)
                return;
            foreach (Behaviour b in target.components.OfType<Behaviour>().ToList())
            {
                if (b.Live)
                    b.Send(message, args);
            }
        }

        static void SendAll(string message)
        {
            foreach (Behaviour b in Live<Behaviour>())
            {
                if (b.started && b.Live)
                    b.Send(message);
            }
        }

        static void RunRoutines(bool atEnd)
        {
            foreach (MonoBehaviour m in Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                foreach (Routine r in m.routines.ToList())
                {
                    if (r.Due(atEnd) && m.gameObject.activeInHierarchy)
                        r.Advance();
                }
                m.routines.RemoveAll(r => r.done);
            }
        }

        internal static void Frame()
        {
            frame++;
            Time.time = frame * dt;
            inFrame = true;
            try
            {
                Input.BeginFrame();
                RunStarts();
                // FixedUpdate and the physics step run exactly once per frame here. In Unity their
                // count per frame follows the fixed timestep and the frame's real duration, and
                // may be zero or several.
                SendAll("FixedUpdate");
                Physics2D.Step();
                Input.SendPointerMessages();
                RunStarts();
                SendAll("Update");
                foreach (Invocation i in invokes.Where(i => i.due <= Time.time + 0.0001f).OrderBy(i => i.due).ToList())
                {
                    invokes.Remove(i);
                    if (!i.target.destroyed)
                        i.target.Send(i.method);
                }
                RunRoutines(false);
                // OnGUI is called once per frame here, where Unity calls it once for each GUI
                // event, usually several times a frame.
                SendAll("OnGUI");
                endOfFrame = true;
                RunRoutines(true);
            }
            finally
            {
                endOfFrame = false;
                inFrame = false;
            }
            ProcessDestroys();
            if (pendingScene != null)
                LoadNow(pendingScene.Value);
        }

        /// <summary>
        /// Drops every object and every pending call, as a new start of the program would.
        /// </summary>
        internal static void Clear()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                    c.destroyed = true;
            }
            objects.Clear();
            invokes.Clear();
            destroys.Clear();
            pendingScene = null;
            activeScene = 0;
            frame = 0;
            Time.time = 0;
        }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 1/60 second for every frame. Unity measures the real duration of the previous
        /// frame, and inside FixedUpdate it returns fixedDeltaTime, which this stub does not.
        /// </summary>
        public static float deltaTime => World.dt;
        public static float time { get; internal set; }
    }

    /// <summary>
    /// The pointer as mouse button 0: a press or release takes effect in the next frame.
    /// </summary>
    public static class Input
    {
        internal static bool held, pressQueued, releaseQueued, down, up;
        internal static Vector3 pointer;
        static GameObject pressedObject;

        public static Vector3 mousePosition => pointer;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && (held || down);
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        /// <summary>
        /// Always false, since this stub has no keyboard, unlike Unity, which reports whether the
        /// key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => false;

        internal static void BeginFrame()
        {
            down = pressQueued;
            up = releaseQueued;
            pressQueued = false;
            releaseQueued = false;
        }

        /// <summary>
        /// A press sends OnMouseDown to the topmost collider under the pointer; the release sends
        /// OnMouseUp to that same object.
        /// </summary>
        internal static void SendPointerMessages()
        {
            if (down)
            {
                pressedObject = null;
                Camera camera = Camera.main;
                if (camera != null)
                {
                    Collider2D hit = Physics2D.Topmost(camera.ScreenToWorldPoint(pointer));
                    pressedObject = hit?.gameObject;
                    World.SendTo(pressedObject, "OnMouseDown");
                }
            }
            if (up)
            {
                World.SendTo(pressedObject, "OnMouseUp");
                pressedObject = null;
            }
        }

        internal static void Clear()
        {
            held = pressQueued = releaseQueued = down = up = false;
            pointer = Vector3.zero;
            pressedObject = null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    /// <summary>
    /// LoadScene takes effect at the end of the current frame (or of the next one, when called
    /// between frames).
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => World.pendingScene = sceneBuildIndex;

        public static Scene GetActiveScene() => new Scene { buildIndex = World.activeScene };
    }
}
