// Stand-in for the Unity engine's runtime: the frame loop, lifecycle calls, coroutines, scenes,
// the simulated clock and the settings that point the stand-in at this machine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly object gate = new object();
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Func<bool>> tickers = new List<Func<bool>>();
        static readonly Queue<Action> posted = new Queue<Action>();
        static List<Component> loading;
        static int pendingScene = -1;
        internal static Thread mainThread = Thread.CurrentThread;

        // Settings: environment variables, so a person's run and the tests set them alike.
        /// <summary>Every WWW request goes to this base URL, the original host kept in the Host header.</summary>
        public static string ServerUrl = Environment.GetEnvironmentVariable("STANDIN_SERVER_URL");
        /// <summary>Simulated seconds per real second; 0 runs frames as fast as they go.</summary>
        public static float Speed = float.Parse(Environment.GetEnvironmentVariable("STANDIN_SPEED") ?? "1", System.Globalization.CultureInfo.InvariantCulture);
        public static string PersistentDataPath = Environment.GetEnvironmentVariable("STANDIN_DATA_PATH") ?? System.IO.Path.Combine(AppContext.BaseDirectory, "persistent");
        public static string ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>The identity the phone's sign-in stand-in logs in with.</summary>
        public static string SignInId = Environment.GetEnvironmentVariable("STANDIN_SIGNIN_ID") ?? "tester";
        public static float FrameTime = 1f / 30f;
        public static Action<string> Log = Console.WriteLine;

        public static readonly List<(string name, Action build)> Scenes = new List<(string, Action)>();
        /// <summary>The build's prefabs that hold components: path → the components the prefab holds.</summary>
        public static readonly Dictionary<string, Type[]> Prefabs = new Dictionary<string, Type[]>();
        /// <summary>How many objects a scene holds in a list field the code cannot name: "Type.field" → count.</summary>
        public static readonly Dictionary<string, int> ListCounts = new Dictionary<string, int>();
        /// <summary>Fields whose object the scene holds inactive until the code shows it: "Type.field".</summary>
        public static readonly HashSet<string> InactiveAtStart = new HashSet<string>();
        /// <summary>Scene objects in GameObject fields that hold components of their own: "Type.field" → the components;
        /// "Type.field/child" → those of a child it holds.</summary>
        public static readonly Dictionary<string, Type[]> Holds = new Dictionary<string, Type[]>();
        /// <summary>Objects a component's field names that stand below another of its parts: "Type.field" → that part's path.</summary>
        public static readonly Dictionary<string, string> Under = new Dictionary<string, string>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static int ActiveScene = -1;
        public static bool QuitRequested;
        internal static float time, deltaTime, realStart = Environment.TickCount64 / 1000f;
        internal static int frameCount, requestsInFlight;

        public static void Reset()
        {
            lock (gate)
            {
                foreach (GameObject go in roots.ToArray()) DestroyObject(go);
                roots.Clear(); coroutines.Clear(); invokes.Clear(); tickers.Clear(); posted.Clear();
                Scenes.Clear(); Prefabs.Clear(); ListCounts.Clear(); InactiveAtStart.Clear(); Holds.Clear(); Under.Clear(); OpenedUrls.Clear();
            }
            ActiveScene = pendingScene = -1; QuitRequested = false; time = 0; frameCount = 0;
            Time.timeScale = 1;
            mainThread = Thread.CurrentThread;
            Resources.cache.Clear();
            Spine.Unity.SkeletonAnimation.Data.Clear(); Animator.Events.Clear();
            AndroidJavaObject.Reset();
        }

        // ---------- scene graph ----------
        internal static void AddRoot(GameObject go) { lock (gate) if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { lock (gate) roots.Remove(go); }
        public static GameObject[] Roots() { lock (gate) return roots.ToArray(); }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            Transform[] kids;
            lock (gate) kids = go.transform.children.ToArray();
            foreach (Transform k in kids)
                foreach (GameObject g in Subtree(k.gameObject)) yield return g;
        }

        public static IEnumerable<GameObject> AllObjects() { return Roots().SelectMany(Subtree); }

        static IEnumerable<Component> ComponentsOf(GameObject go) { lock (gate) return go.components.ToArray(); }

        public static T FindObjectOfType<T>() where T : Component { return (T)FindObjectOfType(typeof(T)); }
        public static Component FindObjectOfType(Type type)
        {
            return AllObjects().SelectMany(ComponentsOf).FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        /// <summary>An existing object by its path from the roots ("name#2": the second child of that name); nothing is made.</summary>
        public static GameObject Lookup(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            // Only the first root with the name is searched, and "#n" counts from 1 among children
            // of that name, so "Canvas/Button#2" picks the second child named Button under the
            // first root named Canvas; a missing step gives null.
            GameObject go = Roots().FirstOrDefault(r => r.name == parts[0]);
            foreach (string part in parts.Skip(1))
            {
                if (go == null) return null;
                string[] p = part.Split('#');
                lock (gate) go = go.transform.children.Select(t => t.gameObject).Where(g => g.name == p[0]).Skip(p.Length > 1 ? int.Parse(p[1]) - 1 : 0).FirstOrDefault();
            }
            return go;
        }

        public static string PathOf(GameObject go)
        {
            string p = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
            return p;
        }

        // ---------- lifecycle ----------
        /// <summary>Objects made between Begin and EndLoad are wired and woken together, as a scene is.</summary>
        public static void BeginLoad() { loading = new List<Component>(); }
        public static void EndLoad()
        {
            List<Component> list = loading;
            loading = null;
            // Every listed component is wired before any of them wakes, so an Awake can already
            // reach fields filled for objects made later in the same load.
            foreach (Component c in list) Wire(c, new HashSet<Type>());
            foreach (Component c in list) Wake(c);
        }

        internal static void ComponentAdded(Component c)
        {
            if (loading != null) { loading.Add(c); return; }
            Wire(c, new HashSet<Type>());
            Wake(c);
        }

        static void Wake(Component c)
        {
            if (c is Behaviour b && !b.awoken && c.gameObject.activeInHierarchy && !c.destroyed)
            {
                b.awoken = true;
                Call(b, "Awake");
                if (b.enabled) Call(b, "OnEnable");
            }
        }

        internal static void Activated(GameObject go)
        {
            foreach (GameObject g in Subtree(go))
                if (g.activeInHierarchy)
                    foreach (Component c in ComponentsOf(g))
                        if (c is Behaviour b && b.awoken) { if (b.enabled) Call(b, "OnEnable"); }
                        else Wake(c);
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (GameObject g in Subtree(go))
                foreach (Component c in ComponentsOf(g))
                    if (c is Behaviour b && b.awoken)
                    {
                        if (b.enabled) Call(b, "OnDisable");
                        if (b is MonoBehaviour m) StopCoroutines(m, null);
                    }
        }

        internal static void DestroyObject(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) Deactivated(go);
            foreach (GameObject g in Subtree(go).ToList())
            {
                foreach (Component c in ComponentsOf(g))
                {
                    if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
                    if (c is MonoBehaviour m) { StopCoroutines(m, null); CancelInvoke(m); }
                    c.destroyed = true;
                }
                g.destroyed = true;
            }
            lock (gate)
            {
                if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
                roots.Remove(go);
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && b.awoken)
            {
                if (b.enabled && c.gameObject.activeInHierarchy) Call(b, "OnDisable");
                Call(b, "OnDestroy");
            }
            if (c is MonoBehaviour m) StopCoroutines(m, null);
            c.destroyed = true;
            lock (gate) c.gameObject.components.Remove(c);
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(HideInInspector))) return false;
            return f.IsPublic ? !f.IsNotSerialized : f.IsDefined(typeof(SerializeField));
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) yield return f;
        }

        /// <summary>Fills what a scene's author would have set in the Inspector: an unassigned engine
        /// object gets a new child; a project component, the one on a scene's root (a controller), or a
        /// new child (a widget such as an OnlinePicture is each field's own).</summary>
        static void Wire(Component c, HashSet<Type> chain)
        {
            if (c.GetType().Assembly == typeof(Engine).Assembly) return;
            chain.Add(c.GetType());
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                object value = f.GetValue(c);
                // A field counts as unset when it holds an Object that converts to false, is null,
                // or is an empty collection; anything else is left as set.
                if (value is Object o ? (bool)o : value != null && !(value is ICollection { Count: 0 })) continue;
                Type ft = f.FieldType;
                object made = null;
                string key = c.GetType().Name + "." + f.Name;
                bool inactive = InactiveAtStart.Contains(key);
                if (ft == typeof(GameObject))
                {
                    made = Child(c, f.Name, inactive).gameObject;
                    if (Holds.TryGetValue(key, out Type[] held))
                        foreach (Type h in held) ((GameObject)made).AddComponent(h);
                    foreach (var part in Holds.Where(h => h.Key.StartsWith(key + "/")).ToList())
                        foreach (Type h in part.Value) ((GameObject)made).transform.Find(part.Key.Substring(key.Length + 1)).gameObject.AddComponent(h);
                }
                else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
                {
                    bool project = ft.Assembly != typeof(Engine).Assembly;
                    // Project components are shared: the first live one found on a root object
                    // fills the field before a new child is made.
                    if (project) made = Roots().SelectMany(ComponentsOf).FirstOrDefault(r => ft.IsInstanceOfType(r) && !r.destroyed);
                    // chain holds the types being wired along this path, so a type that refers
                    // back to one of them gets no new child and the nesting ends.
                    if (made == null && !chain.Contains(ft))
                    {
                        Transform child = Child(c, f.Name, inactive);
                        made = typeof(Transform).IsAssignableFrom(ft) ? child : child.gameObject.AddComponent(ft);
                        if (project && loading == null) Wire((Component)made, chain);
                    }
                }
                else if (typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract && !typeof(Component).IsAssignableFrom(ft))
                {
                    made = Activator.CreateInstance(ft, true);
                    ((Object)made).name = f.Name;
                }
                else if (ListCounts.TryGetValue(key, out int count))
                    made = MakeList(c, f, count);
                if (made != null) f.SetValue(c, made);
            }
            chain.Remove(c.GetType());
        }

        /// <summary>Instantiate: the hierarchy with its components; serialized fields copied, and
        /// references into the original's hierarchy pointed into the clone.</summary>
        internal static Object Clone(Object original)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading != null;
            if (!wasLoading) BeginLoad();
            GameObject copy = CloneTree(src, null, map);
            copy.name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    foreach (FieldInfo f in SerializedFields(from.GetType()))
                        f.SetValue(pair.Value, Remap(f.GetValue(from), map));
            if (!wasLoading)
            {
                List<Component> list = loading;
                loading = null;
                foreach (Component c in list) Wake(c);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.activeSelfValue = src.activeSelfValue;
            if (parent != null) go.transform.SetParent(parent, false);
            // Only local position, local scale and sizeDelta are copied; Unity's Instantiate
            // copies the whole Transform, rotation and anchors included.
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            ((RectTransform)go.transform).sizeDelta = ((RectTransform)src.transform).sizeDelta;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in ComponentsOf(src))
                if (!(c is Transform))
                {
                    Component n = go.AddComponent(c.GetType());
                    if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                    map[c] = n;
                }
            Transform[] kids;
            lock (gate) kids = src.transform.children.ToArray();
            foreach (Transform k in kids) CloneTree(k.gameObject, go.transform, map);
            return go;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object n) ? n : o;
            if (value is IList list && value.GetType().IsGenericType && !(value is Array))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            if (value is Array arr)
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }

        static object MakeList(Component c, FieldInfo f, int count)
        {
            Type item = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
            for (int i = 0; i < count; i++)
            {
                Transform child = Child(c, f.Name + i);
                // Each item is a new child named by the field and its index, as items0, items1.
                list.Add(item == typeof(GameObject) ? child.gameObject : (object)child.gameObject.AddComponent(item));
            }
            if (!f.FieldType.IsArray) return list;
            Array array = Array.CreateInstance(item, count);
            list.CopyTo(array, 0);
            return array;
        }

        static Transform Child(Component c, string name, bool inactive = false)
        {
            var go = new GameObject(name);
            go.activeSelfValue = !inactive;
            go.transform.SetParent(Under.TryGetValue(c.GetType().Name + "." + name, out string under) ? c.transform.Find(under) : c.transform, false);
            return go.transform;
        }

        internal static object Call(object target, string method, params object[] args)
        {
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                if (m == null && args.Length == 1)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 0);
                if (m == null) continue;
                try
                {
                    object r = m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
                    // An IEnumerator returned by Awake is run as a coroutine too; Unity does not
                    // run Awake as a coroutine.
                    if (r is IEnumerator e && target is MonoBehaviour mb && (method == "Start" || method == "Awake"))
                        StartCoroutine(mb, e);
                    return r;
                }
                catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
            }
            return null;
        }

        public static void LogException(Exception e) { Log("[Exception] " + e); }

        /// <summary>A message to an object's method by name, on the main thread: what the phone does.</summary>
        public static void SendMessage(string objectName, string method, string arg)
        {
            Post(() =>
            {
                GameObject go = AllObjects().FirstOrDefault(g => g.name == objectName);
                if (go == null) { Log("SendMessage: no object " + objectName); return; }
                SendMessage(go, method, arg);
            });
        }

        internal static void SendMessage(GameObject go, string method, object value)
        {
            foreach (Component c in ComponentsOf(go))
                if (c is MonoBehaviour) Call(c, method, value == null ? new object[0] : new[] { value });
        }

        public static void Post(Action a) { lock (posted) posted.Enqueue(a); }
        public static void EveryFrame(Func<bool> tick) { lock (gate) tickers.Add(tick); }

        // ---------- coroutines and Invoke ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, root = routine };
            if (routine == null) { co.done = true; return co; }
            co.stack.Push(routine);
            if (Step(co)) lock (gate) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            lock (gate)
                foreach (Coroutine co in coroutines)
                    if (co.owner == owner && (routine == null || co.root == routine)) co.done = true;
        }

        /// <summary>Runs a coroutine to its next wait; false when it has ended.</summary>
        static bool Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); co.done = true; break; }
                if (co.done) break;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingOn = y;
                if (y is WaitForSeconds w) co.resumeAt = time + w.seconds;
                return true;
            }
            co.done = true;
            return false;
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waitingOn)
            {
                // A wait ends on the first frame at or after its time; the float sum of the frame
                // times may fall a hair short of it (ten 0.1 s waits would end before one 1 s wait).
                case WaitForSeconds _: return time >= co.resumeAt - FrameTime * 0.01f;
                case WWW w: return w.isDone;
                case AsyncOperation a: return a.isDone;
                case Coroutine c: return c.done;
                // Any other yielded value, null included, resumes on the next frame's pass, so
                // WaitForEndOfFrame and WaitForFixedUpdate are not timed as Unity times them.
                default: return true;
            }
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay)
        {
            lock (gate) invokes.Add((target, method, time + delay));
        }

        internal static void CancelInvoke(MonoBehaviour target) { lock (gate) invokes.RemoveAll(i => i.target == target); }

        // ---------- scenes ----------
        public static void LoadScene(int index)
        {
            if (index < 0 || index >= Scenes.Count) { Log("LoadScene: no scene " + index); return; }
            pendingScene = index;
        }

        public static void LoadScene(string name) { LoadScene(Scenes.FindIndex(s => s.name == name)); }

        static void DoLoad()
        {
            int index = pendingScene;
            pendingScene = -1;
            foreach (GameObject go in Roots()) if (!go.dontDestroy) DestroyObject(go);
            ActiveScene = index;
            BeginLoad();
            Scenes[index].build();
            EndLoad();
            foreach (GameObject go in AllObjects().ToList())
                foreach (Component c in ComponentsOf(go))
                    if (c is MonoBehaviour m && m.awoken && go.activeInHierarchy) Call(m, "OnLevelWasLoaded", index);
        }

        /// <summary>What the player does for an application event (pause, focus, quit).</summary>
        public static void Broadcast(string method, params object[] args)
        {
            foreach (GameObject go in AllObjects().ToList())
                if (go.activeInHierarchy)
                    foreach (Component c in ComponentsOf(go))
                        if (c is MonoBehaviour m && m.awoken) Call(m, method, args);
        }

        // ---------- the frame ----------
        public static void Frame()
        {
            for (; ; )
            {
                Action a;
                lock (posted) { if (posted.Count == 0) break; a = posted.Dequeue(); }
                try { a(); } catch (Exception e) { LogException(e); }
            }
            if (pendingScene >= 0) DoLoad();
            // live is taken once, before Start: a behaviour woken later in this frame gets its
            // Start and first Update on the next frame.
            List<MonoBehaviour> live = AllObjects().Where(g => g.activeInHierarchy).SelectMany(ComponentsOf)
                .OfType<MonoBehaviour>().Where(m => m.awoken && m.enabled).ToList();
            foreach (MonoBehaviour m in live)
                if (!m.started && !m.destroyed && m.enabled && m.gameObject.activeInHierarchy) { m.started = true; Call(m, "Start"); }
            foreach (MonoBehaviour m in live)
                if (m.started && !m.destroyed && m.enabled && m.gameObject.activeInHierarchy) Call(m, "Update");
            Coroutine[] cos;
            lock (gate) cos = coroutines.ToArray();
            foreach (Coroutine co in cos)
                if (!co.done && Ready(co) && !Step(co)) co.done = true;
            lock (gate) coroutines.RemoveAll(c => c.done);
            (MonoBehaviour target, string method, float at)[] due;
            // Invokes due by the current time run once each and are removed before any runs, so a
            // call that schedules a new Invoke with no delay waits for the next frame.
            lock (gate) { due = invokes.Where(i => i.at <= time).ToArray(); invokes.RemoveAll(i => i.at <= time); }
            foreach (var i in due) if (!i.target.destroyed) Call(i.target, i.method);
            Func<bool>[] ticks;
            lock (gate) ticks = tickers.ToArray();
            foreach (Func<bool> t in ticks)
            {
                bool more;
                // A ticker that throws is logged and dropped, like one that returns false.
                try { more = t(); } catch (Exception e) { LogException(e); more = false; }
                if (!more) lock (gate) tickers.Remove(t);
            }
            foreach (MonoBehaviour m in live)
                if (m.started && !m.destroyed && m.enabled && m.gameObject.activeInHierarchy) Call(m, "LateUpdate");
            // deltaTime is FrameTime times timeScale, not measured time, and the clock moves only
            // after LateUpdate, so the first frame sees time 0; Unity measures each frame's real
            // duration.
            deltaTime = FrameTime * Time.timeScale;
            time += deltaTime;
            frameCount++;
        }

        /// <summary>Runs frames for the given simulated seconds, paced by Speed; while a request is
        /// in flight the clock runs no faster than the real one.</summary>
        public static void Run(float seconds)
        {
            float end = time + seconds;
            while (time < end && !QuitRequested)
            {
                long start = Environment.TickCount64;
                Frame();
                // At the default 30 frames a second, Speed 4 aims at about 8 ms a frame but 33 ms
                // while a request is in flight; Speed 0 skips sleeping except during requests,
                // when it paces at 1; a Speed below 1 stays as it is. The frame's own work time is
                // taken off the sleep.
                float pace = requestsInFlight > 0 ? Math.Min(Speed <= 0 ? 1 : Speed, 1) : Speed;
                if (pace > 0)
                {
                    int ms = (int)(FrameTime * 1000 / pace - (Environment.TickCount64 - start));
                    if (ms > 0) Thread.Sleep(ms);
                }
            }
        }
    }
}
