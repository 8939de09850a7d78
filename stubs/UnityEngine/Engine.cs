// A stand-in for the Unity engine (it can't run here): the player loop, time, mouse input, the
// application's settings, the log and the Resources loader. Engine is the host's side of it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>What the host calls: make prefabs, press the mouse, run frames, print the scene.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static double fixedTimeOwed;

        /// <summary>Empties the scene, as a new scene being loaded does.</summary>
        public static void Reset()
        {
            scene.Clear();
            destroying.Clear();
            fixedTimeOwed = 0;
            Input.pressed = false;
            Application.targetFrameRate = -1;
        }

        /// <summary>A GameObject kept out of the scene; only its clones join it.</summary>
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            scene.Remove(prefab);
            return prefab;
        }

        /// <summary>Presses the left mouse button at a screen pixel for the next frame.</summary>
        public static void Click(float x, float y)
        {
            Input.pressed = true;
            Input.mousePosition = new Vector3(x, y, 0);
        }

        /// <summary>
        /// One frame: Start for new behaviours, the fixed steps that the frame's time owes (each
        /// FixedUpdate, then the bodies moved), Update, then the destroys.
        /// </summary>
        public static void Frame()
        {
            float frameTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            MonoBehaviour[] started = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in started.Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            Time.deltaTime = Time.fixedDeltaTime;
            for (fixedTimeOwed += frameTime; fixedTimeOwed >= Time.fixedDeltaTime - 1e-6; fixedTimeOwed -= Time.fixedDeltaTime)
            {
                foreach (MonoBehaviour behaviour in started) Send(behaviour, "FixedUpdate");
                foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
                {
                    body.transform.position += body.velocity * Time.fixedDeltaTime;
                }
            }
            Time.deltaTime = frameTime;
            foreach (MonoBehaviour behaviour in started) Send(behaviour, "Update");
            Input.pressed = false;
            foreach (GameObject gameObject in destroying.ToList()) Remove(gameObject);
            destroying.Clear();
        }

        static void Remove(GameObject gameObject)
        {
            scene.Remove(gameObject);
            gameObject.transform.parent?.children.Remove(gameObject.transform);
            foreach (Transform child in gameObject.transform.children.ToList()) Remove(child.gameObject);
        }

        /// <summary>Calls the message by name, private ones too; an exception is logged and the frame goes on.</summary>
        static void Send(MonoBehaviour behaviour, string message)
        {
            var key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            }
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine($"{e.InnerException.GetType().Name} in {key.Item1.Name}.{message}: {e.InnerException.Message}");
            }
        }

        /// <summary>The text renderer: a line per live object, with its place and what would be drawn of it.</summary>
        public static void Render(TextWriter writer)
        {
            foreach (GameObject root in scene.Where(o => o.transform.parent == null)) Render(writer, root, 0);
        }

        static void Render(TextWriter writer, GameObject gameObject, int depth)
        {
            Vector3 scale = gameObject.transform.lossyScale;
            string drawn = string.Join("; ", gameObject.components.Select(c => c.Drawn()).Where(d => d != null));
            writer.WriteLine($"{new string(' ', depth * 2)}{gameObject.name} at {gameObject.transform.position}"
                + (scale.x == 1 && scale.y == 1 && scale.z == 1 ? "" : $" scaled {scale}") + (drawn == "" ? "" : ": " + drawn));
            foreach (Transform child in gameObject.transform.children) Render(writer, child.gameObject, depth + 1);
        }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();

        /// <summary>The frame's time, or the fixed step inside FixedUpdate.</summary>
        public static float deltaTime { get; internal set; }

        public static float fixedDeltaTime => 0.02f;

        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
    }

    public static class Input
    {
        internal static bool pressed;

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>True in the frame that the host pressed the left button (0).</summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
    }

    public static class Application
    {
        static string dataPath;

        public static int targetFrameRate = -1;

        /// <summary>The user's folder for the game's files, made when first read; the host may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                dataPath ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "garden");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set => dataPath = value;
        }
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.Error.WriteLine(message);
    }

    /// <summary>
    /// Reads assets from text files (NAME.asset) in the Resources folder beside the program, each made
    /// once and named after its file. A line sets a field: a number, a colour of three or four numbers,
    /// or a list of growth stages, each a blank placeholder prefab whose mesh bears the stage's name.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            string file = Path.GetFullPath(Path.Combine(Root, path + ".asset"));
            if (!File.Exists(file)) return null;
            if (!loaded.TryGetValue(file, out Object asset))
            {
                loaded[file] = asset = Read(typeof(T), file);
            }
            return asset as T;
        }

        public static T[] LoadAll<T>(string folder) where T : Object
        {
            string directory = Path.Combine(Root, folder);
            if (!Directory.Exists(directory)) return new T[0];
            return Directory.GetFiles(directory, "*.asset").OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load<T>(Path.Combine(folder, Path.GetFileNameWithoutExtension(f)))).Where(a => a != null).ToArray();
        }

        static Object Read(Type type, string file)
        {
            Object asset = Object.Create(type);
            asset.name = Path.GetFileNameWithoutExtension(file);
            foreach (string line in File.ReadAllLines(file).Where(l => l.Trim() != ""))
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                FieldInfo field = type.GetField(words[0]);
                float[] numbers = field.FieldType == typeof(GameObject[]) ? null : words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
                object value = field.FieldType == typeof(float) ? numbers[0]
                    : field.FieldType == typeof(Color) ? new Color(numbers[0], numbers[1], numbers[2], numbers.Length > 3 ? numbers[3] : 1)
                    : words.Skip(1).Select(Stage).ToArray();
                field.SetValue(asset, value);
            }
            return asset;
        }

        /// <summary>Plant meshes are authored at a hundredth: the placeholder is a box 0.01 wide.</summary>
        static GameObject Stage(string name)
        {
            GameObject stage = Engine.Prefab(name);
            stage.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name, bounds = new Bounds(Vector3.zero, new Vector3(0.01f, 0.01f, 0.01f)) };
            return stage;
        }
    }
}
