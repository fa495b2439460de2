// A plain stand-in for the engine's player loop: the host registers a builder for each scene index,
// loads scenes and steps frames; callbacks are found by name, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>The builder that creates a scene's objects, by build index.</summary>
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        public static bool quit;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int suspend, loaded;
        static readonly List<GameObject> pending = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static int next = -1;

        /// <summary>Keeps an object out of the running scene, as a prefab: it gets no callbacks.</summary>
        public static GameObject Prefab(GameObject go)
        {
            roots.Remove(go);
            Mark(go, g => g.prefab = true);
            return go;
        }

        internal static void LoadAtEndOfFrame(int index) { next = index; }

        /// <summary>Destroys every object not kept (OnDisable, then OnDestroy where Awake ran) and builds scene index; callbacks wait until the builder returns. An index with no builder loads nothing.</summary>
        public static void Load(int index)
        {
            next = -1;
            if (!Scenes.ContainsKey(index)) { Debug.Log("Scene " + index + " is not in the build"); return; }
            foreach (GameObject g in roots.ToList()) if (!kept.Contains(g)) Destroy(g);
            behaviours.RemoveAll(b => b.destroyed);
            loaded = index;
            suspend++;
            try { Scenes[index](); }
            finally { Release(); }
        }

        /// <summary>Destroys every object, kept ones too, and forgets the pending scene.</summary>
        public static void Reset()
        {
            foreach (GameObject g in roots.ToList()) Destroy(g);
            kept.Clear(); behaviours.Clear(); coroutines.Clear(); pending.Clear(); touching.Clear();
            next = -1; suspend = 0; quit = false;
        }

        static void Destroy(GameObject g)
        {
            if (g.activeInHierarchy) Sleep(g);
            roots.Remove(g);
            Mark(g, o =>
            {
                o.destroyed = true;
                foreach (Component c in o.components.ToList())
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
                }
            });
        }

        static void Mark(GameObject g, Action<GameObject> act)
        {
            act(g);
            foreach (Transform t in g.transform.children) Mark(t.gameObject, act);
        }

        /// <summary>One frame: Start where due, the host's input, Update, coroutines, LateUpdate, triggers, then a requested scene load.</summary>
        public static void Step(float dt, Action input = null)
        {
            Time.deltaTime = dt;
            Time.frameCount++;
            foreach (MonoBehaviour b in behaviours.ToList())
                if (Live(b) && !b.started)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
                }
            input?.Invoke();
            foreach (MonoBehaviour b in behaviours.ToList()) if (Live(b) && b.started) Call(b, "Update");
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else if (co.Ready(dt)) co.Advance();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour b in behaviours.ToList()) if (Live(b) && b.started) Call(b, "LateUpdate");
            // Triggers are checked once a frame, after LateUpdate. Unity detects them in its fixed
            // physics step, before Update.
            Triggers();
            if (next >= 0) Load(next);
        }

        static bool Live(MonoBehaviour b)
        {
            return !b.destroyed && !b.gameObject.prefab && b.awoken && b._enabled && b.gameObject.activeInHierarchy;
        }

        /// <summary>Every object of the running scene, active or not, depth first.</summary>
        public static IEnumerable<GameObject> AllObjects()
        {
            var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                GameObject g = stack.Pop();
                yield return g;
                for (int i = g.transform.children.Count - 1; i >= 0; i--) stack.Push(g.transform.children[i].gameObject);
            }
        }

        internal static void Wake(GameObject go)
        {
            if (go.prefab || go.destroyed) return;
            if (suspend > 0) { pending.Add(go); return; }
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!go.activeInHierarchy) return;
                if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
                if (b._enabled && !b.onEnabled && go.activeInHierarchy) { b.onEnabled = true; Call(b, "OnEnable"); }
            }
            foreach (Transform t in go.transform.children.ToList()) if (t.gameObject.activeInHierarchy) Wake(t.gameObject);
        }

        internal static void Sleep(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>())
                if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
            foreach (Coroutine co in coroutines) if (co.owner.gameObject == go) co.done = true;
            foreach (Transform t in go.transform.children.ToList()) Sleep(t.gameObject);
        }

        internal static void Release()
        {
            if (--suspend > 0) return;
            var woken = pending.ToList();
            pending.Clear();
            foreach (GameObject g in woken) if (g.activeInHierarchy) Wake(g);
        }

        /// <summary>Calls a callback by name, private ones too; an exception is printed and the frame goes on.</summary>
        internal static object Call(MonoBehaviour b, string name, params object[] args)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                methods[(type, name)] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        internal static void Report(Exception e) { Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim()); }

        internal static List<Collider> Colliders()
        {
            return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();
        }

        /// <summary>OnTriggerEnter to both objects when two colliders, one at least a trigger, start to overlap.</summary>
        static void Triggers()
        {
            // Only OnTriggerEnter is sent, and no Rigidbody is needed. Unity also sends
            // OnTriggerStay and OnTriggerExit, and only when one collider of the pair has a
            // Rigidbody.
            var cols = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            var enters = new List<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Overlaps(b))
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b))) enters.Add((a, b));
                    }
                }
            touching = now;
            foreach (var (a, b) in enters)
            {
                Send(a.gameObject, b);
                Send(b.gameObject, a);
            }
        }

        static void Send(GameObject receiver, Collider other)
        {
            // Disabled scripts get no trigger message here. Unity sends trigger events to disabled
            // MonoBehaviours too.
            foreach (MonoBehaviour b in receiver.components.OfType<MonoBehaviour>().ToList())
                if (Live(b)) Call(b, "OnTriggerEnter", other);
        }
    }
}
