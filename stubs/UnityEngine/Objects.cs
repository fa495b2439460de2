// A plain stand-in for the Unity engine's object model: objects, components, behaviours and the
// transform hierarchy. Host (Host.cs) runs their callbacks the way the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Only this bool test treats a destroyed object as false, and == null stays false for it.
        /// Unity overloads == so that a destroyed object equals null.
        /// </summary>
        public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

        /// <summary>Copies a prefab or scene object with its children and components' field values.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Host.suspend++;
            var map = new Dictionary<object, object>();
            GameObject copy = Clone(source, null, map);
            foreach (var pair in map.ToList()) CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (copy.activeSelf) Host.Wake(copy);
            Host.Release();
            return (T)(original is GameObject ? (object)copy : map[original]);
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localScale = source.transform.localScale;
            if (parent != null) copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (Component c in source.components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                map[c] = nc;
                copy.Attach(nc);
            }
            foreach (Transform child in source.transform.children) Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            if (from is GameObject || from is Transform) return;
            if (from is Behaviour fb) ((Behaviour)to)._enabled = fb._enabled;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engineType = t.Assembly == typeof(Object).Assembly;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object v = f.GetValue(from);
                    // Arrays keep the same reference in the original and the copy. Unity's
                    // Instantiate gives the copy its own serialized arrays.
                    if (v != null && map.TryGetValue(v, out object mapped)) v = mapped;
                    else if (v is Material m) v = new Material { color = m.color, mainTexture = m.mainTexture };
                    else if (v is IList list && v.GetType().IsGenericType)
                    {
                        var nl = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object e in list) nl.Add(e != null && map.TryGetValue(e, out object me) ? me : e);
                        v = nl;
                    }
                    f.SetValue(to, v);
                }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component).gameObject;
            Host.kept.Add(go.transform.root.gameObject);
        }

        /// <summary>The components of that type on active objects, as an array of that element type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Host.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToList();
            var array = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
            return (Object[])array;
        }

    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        internal bool prefab;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Host.roots.Add(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            if (c is MonoBehaviour b) Host.behaviours.Add(b);
        }

        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy) Host.Wake(this);
            else if (was && !activeInHierarchy) Host.Sleep(this);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        /// <summary>Adds a component; its serialized strings start empty, as in the engine.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (f.FieldType == typeof(string) && f.GetValue(c) == null && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)) f.SetValue(c, string.Empty);
            Attach(c);
            if (activeInHierarchy) Host.Wake(this);
            return c;
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name) { return Host.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy); }

        /// <summary>
        /// A tag that was never defined just gives null here. Unity throws for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return Host.AllObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string t) { return gameObject.tag == t; }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        internal bool awoken, onEnabled, started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour b && awoken && gameObject.activeInHierarchy)
                {
                    if (value) Host.Wake(gameObject); else { onEnabled = false; Host.Call(b, "OnDisable"); }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine now up to its first yield; the host resumes it each frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Starts even on an inactive object, running to its first yield; the next Step then
            // drops it. Unity refuses to start a coroutine on an inactive object and logs an
            // error.
            var co = new Coroutine { routine = routine, owner = this };
            co.Advance();
            if (!co.done) Host.coroutines.Add(co);
            return co;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal float wait;

        internal void Advance()
        {
            try { done = !routine.MoveNext(); }
            catch (Exception e) { done = true; Host.Report(e); }
            if (!done && routine.Current is WaitForSeconds w) wait = w.seconds;
        }

        internal bool Ready(float dt)
        {
            object current = routine.Current;
            if (current is WaitForSeconds) return (wait -= dt) <= 0;
            if (current is WWW www) return www.isDone;
            if (current is Coroutine inner) return inner.done;
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        /// <summary>Setting the parent keeps the world position, as in the engine.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 world = position;
                Quaternion worldRotation = rotation;
                if (_parent != null) _parent.children.Remove(this); else Host.roots.Remove(gameObject);
                _parent = value;
                if (value != null) value.children.Add(this); else Host.roots.Add(gameObject);
                position = world;
                rotation = worldRotation;
            }
        }

        public Transform root { get { return _parent == null ? this : _parent.root; } }

        public Vector3 position
        {
            // World position ignores every parent's scale. In Unity, a parent scaled by 2 doubles
            // its children's offsets.
            get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
            set { localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>A direct child of that name, active or not.</summary>
        public Transform FindChild(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z); }
        public void LookAt(Transform target) { Vector3 d = target.position - position; if (d.magnitude > 0) rotation = Quaternion.LookRotation(d); }
    }
}
