// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI), which is not on this machine.
// It holds only the members that the game's scripts and the example host call, and runs a scene
// as the Unity player does: activation, Awake, OnEnable, Start, Update and LateUpdate, coroutines,
// Invoke, and level loads at the end of a frame. What a player would see or hear is printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The player's loop: the scenes that the host builds, the frames and what runs in them.
    /// </summary>
    public static class Engine
    {
        public const float frameTime = 1f / 32;
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static string sceneName;
        internal static string nextScene;
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static float clock;
        internal static int frame;
        static bool building;

        public static void LoadScene(string name)
        {
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            nextScene = null;
            building = true;
            scenes[name]();
            building = false;
            sceneName = name;
            Console.WriteLine("scene " + name);
            Refresh();
        }

        /// <summary>
        /// Wakes and enables the behaviours that have become active in the hierarchy, and stops the
        /// coroutines of those that no longer are.
        /// </summary>
        internal static void Refresh()
        {
            if (building)
                return;
            foreach (var b in behaviours.ToArray())
            {
                bool active = b.gameObject.activeInHierarchy;
                if (active == b.live)
                    continue;
                b.live = active;
                if (!active)
                {
                    // Deactivation here only drops the behaviour's coroutines and calls no
                    // OnDisable, unlike Unity, which calls OnDisable when a behaviour's object is
                    // deactivated.
                    coroutines.RemoveAll(c => c.owner == b);
                    continue;
                }
                if (!b.awoken)
                {
                    b.awoken = true;
                    b.Call("Awake");
                }
                b.Call("OnEnable");
            }
        }

        /// <summary>
        /// One frame. The behaviours active when it begins are the ones that run in it.
        /// </summary>
        public static void Frame()
        {
            // Each frame advances a fixed 1/32 s times the time scale, unlike Unity, where
            // deltaTime follows the real time between frames.
            Time.deltaTime = frameTime * Time.timeScale;
            clock += Time.deltaTime;
            frame++;
            var running = behaviours.Where(b => b.live).ToList();
            foreach (var b in running.Where(b => b.live && !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (var i in invokes.Where(i => i.at <= clock).ToList())
            {
                invokes.Remove(i);
                i.owner.Call(i.method);
            }
            foreach (var b in running.Where(b => b.live))
                b.Call("Update");
            foreach (var c in coroutines.Where(c => c.frame < frame && c.until <= clock).ToList())
                if (coroutines.Contains(c))
                    c.Step();
            foreach (var b in running.Where(b => b.live))
                b.Call("LateUpdate");
            Input.mouseUp = false;
            Input.heldKey = null;
            if (nextScene != null)
                LoadScene(nextScene);
        }
    }

    public class Object
    {
        public string name;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            activeSelf = value;
            Engine.Refresh();
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                Engine.behaviours.Add(b);
                Engine.Refresh();
            }
            return c;
        }

        /// <summary>
        /// Any string works as a tag here and an unknown one gives null, unlike Unity, which throws
        /// for a tag not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field here, so code may assign position.y directly, which Unity's position
        /// property does not allow.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation;
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            // Setting the parent only moves the transform between child lists, and positions stay
            // unrelated to the parent's, unlike Unity, where a child moves with its parent.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, live, started;
        const BindingFlags AnyMember = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal void Call(string method)
        {
            GetType().GetMethod(method, AnyMember, null, Type.EmptyTypes, null)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, AnyMember).Invoke(this, null));

        public void StopCoroutine(IEnumerator routine) => Engine.coroutines.RemoveAll(c => c.routine == routine);
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.clock + time));
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float until;
        internal int frame;

        /// <summary>
        /// Runs the routine to its next yield: WaitForSeconds waits that much scaled time, null one
        /// frame. A routine that ends is dropped.
        /// </summary>
        internal void Step()
        {
            if (!routine.MoveNext())
            {
                Engine.coroutines.Remove(this);
                return;
            }
            until = Engine.clock + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            frame = Engine.frame;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Camera : Component
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
        /// <summary>
        /// The ray starts at the screen point itself and points along z, unlike Unity, which
        /// projects the point through the camera.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) => new Ray(position, new Vector3(0, 0, 1));
    }

    public class Collider : Component { }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Material : Object
    {
        public Color color;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public void Play() => Console.WriteLine("play " + clip.name);
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Animation : Component
    {
        public void Play(string animation) => Console.WriteLine("animate " + animation);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
    }

    public struct Color
    {
        public float r, g, b, a;
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) => new Color { r = c.r / 255f, g = c.g / 255f, b = c.b / 255f, a = c.a / 255f };
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// Hits the first collider, active in the hierarchy, whose x and y lie within 0.5 of the ray's
        /// origin.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit
            {
                collider = Engine.objects.Where(o => o.activeInHierarchy
                    && Math.Abs(o.transform.position.x - ray.origin.x) <= 0.5f
                    && Math.Abs(o.transform.position.y - ray.origin.y) <= 0.5f)
                    .Select(o => o.GetComponent<Collider>()).FirstOrDefault(c => c != null)
            };
            return hitInfo.collider != null;
        }
    }

    public struct Touch { }

    public enum KeyCode { Escape, Home, Menu }

    public enum RuntimePlatform { Android }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static bool mouseUp;
        internal static KeyCode? heldKey;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetKey(KeyCode key) => heldKey == key;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    /// <summary>
    /// In memory for one run; the host lists them with all and a test clears them with DeleteAll.
    /// </summary>
    public static class PlayerPrefs
    {
        public static readonly SortedDictionary<string, object> all = new SortedDictionary<string, object>();
        public static int GetInt(string key) => all.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static void SetInt(string key, int value) => all[key] = value;
        public static string GetString(string key) => all.TryGetValue(key, out var v) && v is string s ? s : "";
        public static void SetString(string key, string value) => all[key] = value;
        public static void DeleteAll() => all.Clear();
    }

    public static class Application
    {
        public static bool quitting;
        /// <summary>
        /// Always Android here, whatever machine runs it, unlike Unity, which reports the actual
        /// platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static void LoadLevel(string name) => Engine.nextScene = name;
        public static void OpenURL(string url) => Console.WriteLine("open " + url);

        public static void Quit()
        {
            quitting = true;
            Console.WriteLine("quit");
        }
    }

    public class HideInInspector : Attribute { }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color;
    }

    public class Button : Component { }

    public class ScrollRect : Component { }
}
