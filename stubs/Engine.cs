// A stand-in for the Unity engine: its objects, components and the frame loop that runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name;

        static bool Gone(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other && this == other; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T FindObjectOfType<T>() where T : Object { return Host.all.OfType<T>().FirstOrDefault(); }

        /// <summary>
        /// Unlike Unity, which destroys an object only after the current frame's updates, this stub
        /// destroys it at once, along with its children and components.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray()) Destroy(child.gameObject);
                g.transform.parent = null;
                foreach (Component c in g.components.ToArray()) Destroy(c);
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                Host.all.Remove(c);
            }
            o.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            // Of the given types only RectTransform is checked, to pick the transform; Unity would
            // also add each listed component, which this stub does not.
            transform = types.Contains(typeof(RectTransform)) ? Attach(new RectTransform()) : Attach(new Transform());
        }

        /// <summary>
        /// Awake is not called here but at the start of the next Host.Frame, unlike Unity, which
        /// calls it during AddComponent on an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() { return Attach(new T()); }

        T Attach<T>(T c) where T : Component
        {
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            Host.all.Add(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>()
        {
            IEnumerable<T> found = gameObject.components.OfType<T>();
            foreach (Transform child in transform.children) found = found.Concat(child.GetComponentsInChildren<T>());
            return found.ToArray();
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Position is the parent's position plus the local offset; unlike Unity, rotation and
            // scale play no part.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            Vector3 p = rect.position;
            return Math.Abs(screenPoint.x - p.x) <= rect.sizeDelta.x / 2 && Math.Abs(screenPoint.y - p.y) <= rect.sizeDelta.y / 2;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Host.Step(c);
            return c;
        }

        internal void Call(string message)
        {
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try { m.Invoke(this, null); }
                catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
                return;
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
    }

    /// <summary>
    /// A coroutine that yields this resumes after the next frame's Update, not at the end of the
    /// current frame as in Unity.
    /// </summary>
    public class WaitForEndOfFrame { }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitUntil
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    // The host's part: one call of Frame runs one frame, in Unity's order.
    public static class Host
    {
        internal static readonly List<Component> all = new List<Component>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static int frameCount;

        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = Time.unscaledDeltaTime = deltaTime;
            Time.time += deltaTime;
            Send("Awake", b => !b.awoken && (b.awoken = true));
            Send("Start", b => b.enabled && !b.started && (b.started = true));
            Send("Update", b => b.enabled);
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.owner == null) routines.Remove(c);
                else if (c.frame != frameCount && Ready(c.routine.Current)) Step(c);
            }
            GUI.labels.Clear();
            Send("OnGUI", b => b.enabled);
            Input.down.Clear();
        }

        static void Send(string message, Func<MonoBehaviour, bool> when)
        {
            foreach (MonoBehaviour b in all.OfType<MonoBehaviour>().ToArray())
                if (b != null && when(b)) b.Call(message);
        }

        static bool Ready(object wait)
        {
            WaitForSeconds seconds = wait as WaitForSeconds;
            WaitUntil until = wait as WaitUntil;
            // A WaitForSeconds is due once its time is up, allowing for the rounding of float frame times.
            return seconds != null ? (seconds.seconds -= Time.deltaTime) < 1e-4f : until == null || until.predicate();
        }

        internal static void Step(Coroutine c)
        {
            c.frame = frameCount;
            if (!c.routine.MoveNext()) routines.Remove(c);
            else if (!routines.Contains(c)) routines.Add(c);
        }

        public static void Clear()
        {
            foreach (Component c in all) c.destroyed = c.gameObject.destroyed = true;
            all.Clear();
            routines.Clear();
            Input.axes.Clear();
            Debug.messages.Clear();
            Networking.NetworkServer.active = Networking.NetworkClient.active = false;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
    }
}
