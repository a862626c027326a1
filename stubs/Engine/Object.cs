// Stand-in for the Unity engine (UnityEngine): the scene graph, components and their lifecycle,
// written from the project's callers. Unity itself cannot be had here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_name = "";
        internal bool destroyed;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object o)
        {
            if (IsNull(o)) return;
            if (o is GameObject go) Engine.DestroyObject(go);
            else if (o is Component c && !(c is Transform)) Engine.DestroyComponent(c);
            else o.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = Instantiate(original);
            GameObject go = clone as GameObject ?? (clone as Component)?.gameObject;
            // Only the position is applied and the rotation argument is ignored, whereas Unity
            // also sets the clone's rotation.
            if (go != null) go.transform.position = position;
            return clone;
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Instantiate<Object>(original, position, rotation);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool dontDestroy;
        internal bool isAsset;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Every object gets a RectTransform as its transform here, whereas Unity gives
            // ordinary objects a plain Transform.
            var t = new RectTransform();
            t.owner = this;
            components.Add(t);
            if (!asset) Engine.AddRoot(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfValue) return false;
                return !transform.root.gameObject.isAsset && !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activated(this);
            else if (was && !now) Engine.Deactivated(this);
        }

        public T GetComponent<T>()
        {
            Component c = GetComponent(typeof(T));
            return c is T t ? t : default(T);
        }

        public Component GetComponent(Type type)
        {
            lock (Engine.gate)
                foreach (Component c in components)
                    if (type.IsInstanceOfType(c)) return c;
            // When no component matches, a component of a type that can be made is added and
            // returned, whereas Unity's GetComponent returns null and adds nothing.
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return AddComponent(type);
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            foreach (GameObject go in Engine.Subtree(this))
                lock (Engine.gate) list.AddRange(go.components.OfType<T>());
            return list.ToArray();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            lock (Engine.gate) components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public void SendMessage(string method, object value = null) { Engine.SendMessage(this, method, value); }

        /// <summary>A path ("A/B/C") from the scene's roots, or a name anywhere; only active objects answer.</summary>
        public static GameObject Find(string path)
        {
            path = path.TrimStart('/');
            if (!path.Contains("/"))
            {
                GameObject[] named = Engine.AllObjects().Where(g => g.name == path).ToArray();
                if (named.Length > 0) return named.FirstOrDefault(g => g.activeInHierarchy);
            }
            string[] parts = path.Split('/');
            // A root or path not in the scene is made on the spot, the root as a new object and
            // any missing children through Transform.Find, whereas Unity's GameObject.Find returns
            // null for a path that doesn't exist.
            GameObject root = Engine.Roots().FirstOrDefault(r => r.name == parts[0]) ?? new GameObject(parts[0]);
            Transform t = parts.Length > 1 ? root.transform.Find(string.Join("/", parts.Skip(1))) : root.transform;
            return t.gameObject.activeInHierarchy ? t.gameObject : null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public void SendMessage(string method, object value = null) { owner.SendMessage(method, value); }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (owner.activeInHierarchy && awoken) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
        internal bool awoken, started;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float resumeAt;
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.Call(this, methodName));
        }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
        public void CancelInvoke() { Engine.CancelInvoke(this); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 m_localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get { return parentValue; } set { SetParent(value); } }
        public Transform root { get { Transform t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
        public int childCount { get { lock (Engine.gate) return children.Count; } }
        public Transform GetChild(int index) { lock (Engine.gate) return children[index]; }
        public IEnumerator GetEnumerator() { lock (Engine.gate) return children.ToArray().GetEnumerator(); }

        public virtual Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Vector3 position
        {
            // World position is the parent's world position plus the local position, without the
            // parents' scale and rotation that Unity applies.
            get { return parentValue == null ? localPosition : parentValue.position + localPosition; }
            set { localPosition = parentValue == null ? value : value - parentValue.position; }
        }
        /// <summary>
        /// Rotation always reads as identity and any value written is dropped, whereas Unity keeps
        /// the object's world rotation.
        /// </summary>
        public Quaternion rotation { get { return Quaternion.identity; } set { } }
        /// <summary>
        /// eulerAngles is the same value as localEulerAngles, without the parents' rotation that
        /// Unity's world euler angles include.
        /// </summary>
        public Vector3 eulerAngles { get { return localEulerAngles; } set { localEulerAngles = value; } }
        public void Rotate(float x, float y, float z) { localEulerAngles += new Vector3(x, y, z); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            lock (Engine.gate)
            {
                if (parentValue != null) parentValue.children.Remove(this);
                else Engine.RemoveRoot(gameObject);
                parentValue = p;
                if (p != null) p.children.Add(this);
                else if (!gameObject.isAsset) Engine.AddRoot(gameObject);
            }
            if (p != null) gameObject.isAsset = false;
            if (worldPositionStays) position = world;
            bool now = gameObject.activeInHierarchy;
            if (!was && now) Engine.Activated(gameObject);
            else if (was && !now) Engine.Deactivated(gameObject);
        }

        public void SetAsLastSibling() { Move(int.MaxValue); }
        public void SetAsFirstSibling() { Move(0); }
        public void SetSiblingIndex(int index) { Move(index); }
        public int GetSiblingIndex() { lock (Engine.gate) return parentValue == null ? 0 : parentValue.children.IndexOf(this); }
        void Move(int index)
        {
            if (parentValue == null) return;
            lock (Engine.gate)
            {
                parentValue.children.Remove(this);
                parentValue.children.Insert(Math.Min(index, parentValue.children.Count), this);
            }
        }

        /// <summary>Finds a child by path, inactive ones too; a path that doesn't exist yet is made.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next;
                lock (Engine.gate) next = t.children.FirstOrDefault(c => c.name == part);
                if (next == null)
                {
                    var go = new GameObject(part);
                    go.transform.SetParent(t, false);
                    next = go.transform;
                }
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine
{
    public abstract class PropertyAttribute : Attribute { }
}
