// Plain stand-in for the engine's object model (not the engine): objects, game objects,
// components, behaviours and transforms, written from what src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the world holds. A destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        static bool Dead(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && Dead(this);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj) => World.Destroy(obj, 0);
        public static void Destroy(Object obj, float t) => World.Destroy(obj, t);

        /// <summary>
        /// The rotation argument is ignored here, so the copy keeps the original's rotation; in
        /// Unity the copy takes the given rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            if (original is Component component)
            {
                GameObject copy = World.Clone(component.gameObject, position);
                return (T)(Object)copy.components[component.gameObject.components.IndexOf(component)];
            }
            return (T)(Object)World.Clone((GameObject)(Object)original, position);
        }

        /// <summary>
        /// The first component of type T, in creation order, on an object active in the hierarchy.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in World.objects)
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    T found = go.GetComponent<T>();
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            while (go.transform.parent != null)
                go = go.transform.parent.gameObject;
            go.keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        bool active = true;

        public Transform transform { get; }
        public string tag = "Untagged";

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform(this);
            World.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.Attach(this);
            components.Add(component);
            if (activeInHierarchy && !World.building)
                World.Wake(component);
            return component;
        }

        public T GetComponent<T>() where T : Object => components.OfType<T>().FirstOrDefault(c => !((Object)c).destroyed);

        public T[] GetComponents<T>() where T : Object => components.OfType<T>().Where(c => !((Object)c).destroyed).ToArray();

        public bool CompareTag(string other) => tag == other;

        /// <summary>
        /// Activation wakes (Awake once, then OnEnable) each object that becomes active in the
        /// hierarchy; deactivation sends OnDisable and stops its coroutines.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value)
                return;
            List<GameObject> before = transform.Hierarchy().Where(g => g.activeInHierarchy).ToList();
            active = value;
            if (World.building)
                return;
            foreach (GameObject go in transform.Hierarchy())
            {
                bool now = go.activeInHierarchy;
                if (now && !before.Contains(go))
                    World.Wake(go);
                else if (!now && before.Contains(go))
                {
                    foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
                    {
                        if (b.enabled)
                            b.Send("OnDisable");
                        (b as MonoBehaviour)?.StopAllCoroutines();
                    }
                }
            }
        }

        public static GameObject Find(string name) => World.Active().FirstOrDefault(g => g.name == name);

        public static GameObject FindWithTag(string tag) => World.Active().FirstOrDefault(g => g.tag == tag);

        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }

    public class Component : Object
    {
        GameObject owner;

        internal void Attach(GameObject go) => owner = go;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }

        public string tag
        {
            get => owner.tag;
            set => owner.tag = value;
        }

        public bool CompareTag(string other) => owner.tag == other;
        public T GetComponent<T>() where T : Object => owner.GetComponent<T>();
        public T[] GetComponents<T>() where T : Object => owner.GetComponents<T>();

        internal bool awoken;
        internal bool started;

        /// <summary>
        /// Deep-copies what a field copy would share; called on a copy made by Instantiate.
        /// </summary>
        internal virtual void AfterClone()
        {
        }

        /// <summary>
        /// Calls the message of that name (private ones included) when this type has it.
        /// </summary>
        internal void Send(string message, params object[] args)
        {
            MethodInfo method = World.FindMessage(GetType(), message);
            if (method == null)
                return;
            int count = method.GetParameters().Length;
            try
            {
                method.Invoke(this, args.Take(count).ToArray());
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy)
                    Send(value ? "OnEnable" : "OnDisable");
            }
        }

        internal bool Live => !destroyed && isEnabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Routine> routines = new List<Routine>();

        public void Invoke(string methodName, float time) => World.invokes.Add(new Invocation(this, methodName, Time.time + time));

        public void CancelInvoke(string methodName) => World.invokes.RemoveAll(i => i.target == this && i.method == methodName);

        public Coroutine StartCoroutine(IEnumerator routine) => Start(routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = World.FindMessage(GetType(), methodName);
            return Start((IEnumerator)method.Invoke(this, null), methodName);
        }

        Coroutine Start(IEnumerator enumerator, string methodName)
        {
            Routine routine = new Routine(this, enumerator, methodName);
            routines.Add(routine);
            routine.Advance();
            return new Coroutine();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Routine r in routines.Where(r => r.methodName == methodName))
                r.done = true;
            routines.RemoveAll(r => r.done);
        }

        public void StopAllCoroutines()
        {
            foreach (Routine r in routines)
                r.done = true;
            routines.Clear();
        }
    }

    public sealed class Coroutine
    {
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// A running coroutine and what it waits for.
    /// </summary>
    internal sealed class Routine
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator enumerator;
        internal readonly string methodName;
        internal bool done;
        internal float resumeTime;
        internal int resumeFrame;
        internal bool atEndOfFrame;

        internal Routine(MonoBehaviour owner, IEnumerator enumerator, string methodName)
        {
            this.owner = owner;
            this.enumerator = enumerator;
            this.methodName = methodName;
        }

        internal bool Due(bool endOfFrame) => !done && atEndOfFrame == endOfFrame && Time.time >= resumeTime && World.frame >= resumeFrame;

        internal void Advance()
        {
            if (done || owner.destroyed)
            {
                done = true;
                return;
            }
            if (!enumerator.MoveNext())
            {
                done = true;
                return;
            }
            object current = enumerator.Current;
            resumeTime = current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            atEndOfFrame = current is WaitForEndOfFrame;
            resumeFrame = World.frame + (atEndOfFrame && !World.endOfFrame ? 0 : 1);
        }
    }

    /// <summary>
    /// Position, scale and z rotation. A child's world position is its parent's position plus the
    /// parent's scale times its local position.
    /// </summary>
    public sealed class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        float angle;

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        internal Transform(GameObject owner) => Attach(owner);

        internal Vector3 LossyScale => parentTransform == null ? localScale : Scale(parentTransform.LossyScale, localScale);

        static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public Vector3 position
        {
            // The parent's rotation plays no part in a child's world position here, only the
            // parent's position and scale, unlike Unity, where a rotated parent also turns its
            // children's offsets.
            get => parentTransform == null ? localPosition : parentTransform.position + Scale(parentTransform.LossyScale, localPosition);
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 scale = parentTransform.LossyScale;
                Vector3 offset = value - parentTransform.position;
                localPosition = new Vector3(Divide(offset.x, scale.x), Divide(offset.y, scale.y), Divide(offset.z, scale.z));
            }
        }

        static float Divide(float a, float b) => b == 0 ? 0 : a / b;

        /// <summary>
        /// Setting the parent keeps the world position.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public Vector3 up => new Vector3(-(float)Math.Sin(angle), (float)Math.Cos(angle), 0);

        /// <summary>
        /// Only the z component is applied; x and y are ignored, unlike Unity, which rotates about
        /// all three axes.
        /// </summary>
        public void Rotate(Vector3 eulers) => angle += (float)(eulers.z * Math.PI / 180);

        public Vector3 TransformDirection(Vector3 direction)
        {
            float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
            return new Vector3(direction.x * cos - direction.y * sin, direction.x * sin + direction.y * cos, direction.z);
        }

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return gameObject;
            foreach (Transform child in children.ToList())
            {
                foreach (GameObject go in child.Hierarchy())
                    yield return go;
            }
        }
    }
}
