// Stand-in for the Unity engine's core: objects and components, the lifecycle by the engine's
// method names, coroutines, time, scenes, PlayerPrefs and the device calls the game makes. No
// rendering, physics or sound. Engine is the host's side of it: scenes, frames and held keys.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Objects, components and coroutines share Engine's static lists. Load rebuilds those lists
    /// for a scene, and each Frame drives the lifecycle calls by reflection, so no Start, Update or
    /// coroutine step runs until the host calls Frame.
    /// </summary>
    public class Object
    {
        public string name;

        public static Object FindObjectOfType(System.Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        /// <summary>
        /// Components of active objects only; the array's runtime type is type[], as in the engine.
        /// </summary>
        public static Object[] FindObjectsOfType(System.Type type)
        {
            var found = Engine.components.Where(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).ToArray();
            var array = System.Array.CreateInstance(type, found.Length);
            found.CopyTo(array, 0);
            return (Object[])array;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public GameObject parent;
        public Transform transform;
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name, GameObject parent = null)
        {
            this.name = name;
            this.parent = parent;
            Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy => activeSelf && (parent == null || parent.activeInHierarchy);

        /// <summary>
        /// Activating wakes what was never awake; deactivating stops the coroutines of every
        /// component that is no longer active in the hierarchy.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
                Engine.Awake();
            else
                Engine.routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            // Awake is not called here, unlike Unity, which wakes a component added to an active
            // object at once; here it waits for the next SetActive(true) or scene load.
            components.Add(component);
            Engine.components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public void SendMessage(string methodName, object value)
        {
            // Components without the method are skipped silently, unlike Unity's default, which
            // logs an error when no receiver is found.
            foreach (var component in components.ToList())
                Engine.Call(component, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken, started;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            // There is no check for an inactive object here, unlike Unity, which refuses to start
            // a coroutine on one and logs an error.
            Engine.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.routines.RemoveAll(routine => routine.owner == this);
        }
    }

    /// <summary>
    /// Positions and rotations are kept as set, with no parent transforms.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Quaternion localRotation { get => rotation; set => rotation = value; }

        public void LookAt(Transform target)
        {
            double x = target.position.x - position.x, y = target.position.y - position.y, z = target.position.z - position.z;
            double toDegrees = 180 / System.Math.PI;
            rotation = Quaternion.Euler((float)(-System.Math.Atan2(y, System.Math.Sqrt(x * x + z * z)) * toDegrees), (float)(System.Math.Atan2(x, z) * toDegrees), 0);
        }

        public void Rotate(Vector3 eulers)
        {
            rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;

        /// <summary>
        /// This is a fixed 0.02 s step scaled by timeScale, unlike Unity, where it is the measured
        /// length of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f * timeScale;

        /// <summary>
        /// It is not smoothed, unlike Unity.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        public static void LoadLevel(string name)
        {
            // An unknown name gives index -1, so nothing loads and nothing is reported, unlike
            // Unity, which logs an error.
            LoadLevel(Engine.scenes.FindIndex(s => s.name == name));
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadLevel(int index)
        {
            Engine.next = index;
        }

        public static void OpenURL(string url)
        {
            // This only prints the URL and opens nothing, unlike Unity.
            System.Console.WriteLine("open URL " + url);
        }

        public static void Quit()
        {
            System.Console.WriteLine("quit");
            Engine.quit = true;
        }
    }

    /// <summary>
    /// Ints by key, kept in the file that Open names (a key and a value a line), else in memory.
    /// </summary>
    public static class PlayerPrefs
    {
        public static readonly SortedDictionary<string, int> values = new SortedDictionary<string, int>();
        static string file;

        public static void Open(string path)
        {
            file = path;
            values.Clear();
            if (path != null && File.Exists(path))
            {
                foreach (var line in File.ReadAllLines(path))
                {
                    var parts = line.Split('\t');
                    values[parts[0]] = int.Parse(parts[1]);
                }
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            // The whole file is rewritten on every SetInt, unlike Unity, which keeps changes in
            // memory until Save or quit.
            values[key] = value;
            if (file != null)
                File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        public static bool GetKey(KeyCode key)
        {
            return Engine.keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.pressed.Contains(key);
        }
    }

    class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator steps;
        public int frame;
        public double until;
    }

    /// <summary>
    /// The host's side: scenes by name in build order, the objects of the loaded one, and frames of
    /// 0.02 s. A frame runs Start where it is due, then Update, in the order the components were
    /// added, then advances the coroutines and loads the scene asked for.
    /// </summary>
    public static class Engine
    {
        public static readonly List<(string name, System.Action build)> scenes = new List<(string, System.Action)>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        /// <summary>
        /// Keys that went down for the next frame only; the frame clears them.
        /// </summary>
        public static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        public static bool loaded, quit;
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static int next = -1;
        static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();
        static int frame;
        static double time;
        static bool building;

        public static void Load(int index)
        {
            objects.Clear();
            components.Clear();
            routines.Clear();
            next = -1;
            Application.loadedLevel = index;
            building = true;
            scenes[index].build();
            building = false;
            loaded = true;
            Awake();
        }

        public static void Frame()
        {
            frame++;
            time += 0.02 * Time.timeScale;
            foreach (var component in components.ToList())
            {
                if (Live(component) && !component.started)
                {
                    component.started = true;
                    Call(component, "Start");
                }
            }
            foreach (var component in components.ToList())
            {
                if (Live(component) && component.started)
                    Call(component, "Update");
            }
            foreach (var routine in routines.ToList())
            {
                if (routines.Contains(routine) && routine.frame < frame && time >= routine.until - 1e-9)
                    Step(routine);
            }
            pressed.Clear();
            if (next >= 0)
                Load(next);
        }

        static bool Live(Component component)
        {
            return component is MonoBehaviour behaviour && behaviour.enabled && component.gameObject.activeInHierarchy;
        }

        internal static void Awake()
        {
            if (building)
                return;
            foreach (var component in components.ToList())
            {
                if (!component.awoken && component.gameObject.activeInHierarchy)
                {
                    component.awoken = true;
                    Call(component, "Awake");
                }
            }
        }

        /// <summary>
        /// Calls the component's method of that name, if it has one; what it throws is printed and
        /// the frame goes on, as in the engine.
        /// </summary>
        internal static void Call(Component component, string name, object value = null)
        {
            var type = component.GetType();
            if (!methods.TryGetValue((type, name), out var method))
                methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        public static void Report(System.Exception e)
        {
            System.Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            var routine = new Routine { owner = owner, steps = steps };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine routine)
        {
            bool more;
            try
            {
                more = routine.steps.MoveNext();
            }
            catch (System.Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frame;
            routine.until = routine.steps.Current is WaitForSeconds wait ? time + wait.seconds : 0;
        }
    }
}
