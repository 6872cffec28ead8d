// Stand-in for the Unity engine's core (UnityEngine), which cannot run here: objects, components,
// the player loop and the members that the game's scripts call, with only the behaviour they rely on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The engine's loop. The host builds scenes through Build and calls Frame once a frame.
    /// </summary>
    public static class Engine
    {
        public static Action<int> Build;
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<MonoBehaviour> behaviours = new();
        internal static readonly List<(MonoBehaviour target, string method, float at)> invokes = new();
        internal static readonly List<Action> later = new();
        internal static readonly HashSet<KeyCode> keys = new();
        internal static int? load;
        internal static int scene;

        /// <summary>Runs the action during the next frame, as a service's answer that comes later.</summary>
        public static void Later(Action action) => later.Add(action);

        /// <summary>The key is down during the next frame.</summary>
        public static void Press(KeyCode key) => keys.Add(key);

        /// <summary>Runs one frame, and says whether a scene was loaded at its end.</summary>
        public static bool Frame()
        {
            Time.time += Time.deltaTime;
            Action[] answers = later.ToArray();
            later.Clear();
            Array.ForEach(answers, a => a());
            // Awake waits here for the next frame, unlike Unity, which calls it when an active
            // object is created or its scene loads.
            Each(b => !b.awoken && (b.awoken = true), "Awake");
            Each(b => !b.started && (b.started = true), "Start");
            Each(b => b.enabled, "Update");
            foreach (var due in invokes.ToArray())
                if (due.at <= Time.time && invokes.Remove(due) && due.target != null)
                    due.target.Call(due.method);
            keys.Clear();
            if (load == null)
                return false;
            scene = load.Value;
            load = null;
            foreach (GameObject o in objects.ToArray())
                if (!o.kept)
                    Object.Destroy(o);
            Build(scene);
            return true;
        }

        // Calls the method on each behaviour whose object is active at that moment, in creation order.
        static void Each(Func<MonoBehaviour, bool> due, string method)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b != null && b.gameObject.activeInHierarchy && due(b))
                    b.Call(method);
        }
    }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Gone(Object o) => o is null || o.destroyed;

        /// <summary>
        /// Destruction happens at once in this stub, unlike Unity, which delays the actual
        /// destruction until after the current frame's update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    Destroy(child.gameObject);
                foreach (Component c in go.components.ToArray())
                    Destroy(c);
                go.transform.SetParent(null);
                Engine.objects.Remove(go);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                Engine.behaviours.Remove(c as MonoBehaviour);
            }
            if (obj is not null)
                obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target) =>
            ((target as Component)?.gameObject ?? (GameObject)target).kept = true;

        /// <summary>The components of type T on active objects, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool kept;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour b)
                Engine.behaviours.Add(b);
            return c;
        }

        /// <summary>Calls the named method, public or private, on every script of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
                b.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => ReferenceEquals(i.target, this));

        // The engine reaches a script's methods by name, private ones too.
        internal void Call(string method, object arg = null)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
        }
    }

    /// <summary>Position without rotation: the world position is the parent's plus the local one.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new();
        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // Parent scale is ignored here, unlike Unity, where a parent's localScale and rotation
            // change the child's world position.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public static float Abs(float f) => Math.Abs(f);
        public static float Round(float f) => MathF.Round(f);
        public static float PingPong(float t, float length) => length - Math.Abs(t % (2 * length) - length);
    }

    public static class Time
    {
        /// <summary>
        /// The frame time is fixed at 1/60 s in this stub, unlike Unity, where deltaTime is the
        /// measured length of the last frame.
        /// </summary>
        public static float deltaTime => 1 / 60f;
        public static float time { get; internal set; }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the current frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.load = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.scene };
    }
}
