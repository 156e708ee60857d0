// Stand-in for the Unity engine: only the members the game's scripts and the start call. It keeps
// the scene's objects in memory, wakes and starts their scripts, runs frames and Invoke in game
// time, loads scenes from builders and keeps PlayerPrefs in memory. Nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static bool loading;
        static float clock;

        // One frame: Start once on scripts that have not had it, then Update, then the Invokes due.
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            clock += Time.deltaTime;
            StartAll();
            foreach (var script in Scripts())
            {
                Call(script, "Update");
            }
            var due = invokes.Where(i => i.at <= clock).ToList();
            invokes.RemoveAll(due.Contains);
            foreach (var i in due)
            {
                Call(i.target, i.method);
            }
        }

        public static void Reset()
        {
            objects.Clear();
            invokes.Clear();
            Time.timeScale = 1f;
        }

        internal static void StartAll()
        {
            foreach (var script in Scripts().Where(s => !s.started))
            {
                script.started = true;
                Call(script, "Start");
            }
        }

        internal static void Invoke(MonoBehaviour target, string method, float time)
        {
            invokes.Add((target, method, clock + time));
        }

        // The components of type T on active objects, in scene order.
        internal static IEnumerable<T> Active<T>()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>();
        }

        static List<MonoBehaviour> Scripts()
        {
            return Active<MonoBehaviour>().ToList();
        }

        // Calls a script's message by name, private too; an exception is logged and the game goes on.
        internal static void Call(object target, string method)
        {
            try
            {
                target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("exception in " + target.GetType().Name + "." + method + ": " + e.InnerException.Message);
            }
        }
    }

    public class Object
    {
        public string name;

        public static T FindObjectOfType<T>() where T : class
        {
            return Engine.Active<T>().FirstOrDefault();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
        }
    }

    public class GameObject : Object
    {
        public List<Component> components = new List<Component>();
        internal bool kept;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Unity also sends OnEnable and OnDisable on activation changes; this stub only runs a
        /// first Awake, and only once the object is active in the hierarchy.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            Wake();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Wake();
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // Awake, once, on the scripts of an active object and its children, outside a scene's build.
        internal void Wake()
        {
            // Unity runs Awake at AddComponent or activation even while a scene loads; this stub
            // holds it back while a builder runs, and LoadScene wakes all objects afterward.
            if (Engine.loading || !activeInHierarchy)
            {
                return;
            }
            foreach (var script in components.OfType<MonoBehaviour>().Where(s => !s.awoken).ToList())
            {
                script.awoken = true;
                Engine.Call(script, "Awake");
            }
            foreach (var child in transform.children)
            {
                child.gameObject.Wake();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time)
        {
            Engine.Invoke(this, methodName, time);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void Rotate(Vector3 eulers)
        {
            // Unity's Rotate turns in local space and reports eulerAngles within 0 to 360; this
            // one just adds the angles, which may go negative or past 360.
            rotation.eulerAngles = rotation.eulerAngles + eulers;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public override string ToString() => FormattableString.Invariant($"({x:0.#}, {y:0.#}, {z:0.#})");
    }

    // Holds the euler angles only.
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(x, y, z) };
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class AudioSource : Component
    {
        public float volume = 1f;
    }

    public class AudioListener : Component
    {
        public static float volume = 1f;
    }

    public class Sprite : Object
    {
    }

    public class Camera : Component
    {
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only five members, where Unity's KeyCode covers the whole keyboard and more; parsing any
        /// other key name throws.
        /// </summary>
        None, A, D, S, W
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component
    {
        public Image image;
    }

    public class Text : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string active = "";

        // Drops all but the kept objects, then builds the named scene, wakes and starts it.
        public static void LoadScene(string sceneName)
        {
            // Unity completes LoadScene only at the next frame; here the old scene is dropped and
            // the new one built, woken and started before the call returns.
            var dropped = Engine.objects.Where(o => !o.kept).ToList();
            foreach (var script in dropped.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(s => s.awoken))
            {
                Engine.Call(script, "OnDestroy");
            }
            Engine.objects.RemoveAll(dropped.Contains);
            Engine.invokes.RemoveAll(i => dropped.Contains(i.target.gameObject));
            active = sceneName;
            Engine.loading = true;
            scenes[sceneName]();
            Engine.loading = false;
            foreach (var o in Engine.objects.ToList())
            {
                o.Wake();
            }
            Engine.StartAll();
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = active };
        }
    }
}
