// A plain stand-in for the Unity engine: objects, components, messages by name, frames and scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's hooks: scene builders by name, a fresh load, one frame, and what the scene holds.</summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static string scene;
        public static float time;
        public static bool quit;
        internal static string pending;
        internal static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Starts afresh: every object goes, kept ones too, and the clock, keys and Random start over.</summary>
        public static void Load(string name)
        {
            objects.ToList().ForEach(Object.Destroy);
            invokes.Clear();
            time = 0;
            Time.timeScale = 1;
            quit = false;
            Random.Reset();
            Input.Hold(new Dictionary<string, float>());
            Build(name);
        }

        static void Build(string name)
        {
            scene = name;
            scenes[name]();
            Starts();
        }

        /// <summary>
        /// Here FixedUpdate and the physics step run exactly once per frame while time runs,
        /// whereas Unity runs as many fixed steps as the elapsed time calls for, zero or several.
        /// </summary>
        public static void Step()
        {
            Starts();
            if (Time.timeScale > 0)
            {
                Send("FixedUpdate");
                Physics.Step();
            }
            Send("Update");
            time += Time.deltaTime;
            foreach (var i in invokes.Where(i => i.due <= time + 1e-4f).ToList())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed && i.owner.gameObject.activeSelf)
                    Call(i.owner, i.method, null);
            }
            Send("LateUpdate");
            Input.EndFrame();
            if (pending != null)
            {
                objects.Where(g => !g.kept).ToList().ForEach(Object.Destroy);
                var name = pending;
                pending = null;
                Build(name);
            }
        }

        /// <summary>Start, once, for each component of an active object that has not had it, new ones too.</summary>
        static void Starts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (var c in objects.Where(g => g.activeSelf).SelectMany(g => g.components).Where(c => !c.started).ToList())
                    if (!c.destroyed && c.gameObject.activeSelf)
                    {
                        c.started = any = true;
                        Call(c, "Start", null);
                    }
            }
        }

        static void Send(string message) => objects.ToList().ForEach(g => Send(g, message, null));

        /// <summary>Sends a message to the started components of a live, active object.</summary>
        internal static void Send(GameObject go, string message, object arg)
        {
            foreach (var c in go.components.ToList())
                if (c.started && !c.destroyed && go.activeSelf)
                    Call(c, message, arg);
        }

        internal static void Call(Component c, string message, object arg)
        {
            var key = (c.GetType(), message);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>An active copy of a GameObject (a prefab or not) at the given place.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only a GameObject can be copied here; any other Object throws on this cast, while
            // Unity's Instantiate also copies a single component.
            var from = (GameObject)original;
            var go = new GameObject(from.name) { tag = from.tag };
            go.transform.position = position;
            go.transform.rotation = rotation;
            go.transform.localScale = from.transform.localScale;
            // Components are copied field by field, so a field that points at the original object
            // still points there, whereas Unity repoints references within the copied object to
            // the copy.
            from.components.ForEach(c => go.Attach(c.Clone()));
            return go;
        }

        /// <summary>
        /// The object leaves the scene at once, while Unity destroys at the end of the frame; a
        /// Component passed here is left in place, whereas Unity removes it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
                Engine.objects.Remove(go);
            }
        }

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        // As in the engine, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform = new Transform();
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        readonly bool prefab;

        /// <summary>A prefab is kept out of the scene; Instantiate puts an active copy in.</summary>
        public GameObject(string name = "", bool prefab = false)
        {
            this.name = name;
            this.prefab = prefab;
            if (!prefab)
                Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (!prefab)
                Engine.Call(c, "Awake", null);
        }

        /// <summary>
        /// No OnEnable or OnDisable message is sent here, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string t) => tag == t;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        // This stand-in has no hierarchy: an object is its only child.
        public T GetComponentInChildren<T>() => GetComponent<T>();
        public static GameObject FindGameObjectWithTag(string t) => Engine.objects.FirstOrDefault(g => g.activeSelf && g.tag == t);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        internal bool started;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public bool CompareTag(string t) => gameObject.CompareTag(t);

        internal Component Clone()
        {
            var c = (Component)MemberwiseClone();
            c.started = false;
            return c;
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>Calls the named method after that many seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));
    }

    public class Transform
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        public Vector3 eulerAngles
        {
            get => rotation.euler;
            set => rotation = new Quaternion(value);
        }

        public Vector3 up => rotation * Vector3.up;
        public void Rotate(Vector3 eulers) => eulerAngles = eulerAngles + eulers;
        public void Rotate(Vector3 axis, float angle) => Rotate(axis * angle);
    }
}
