// Stand-in for the Unity engine (UnityEngine): only what the game's scripts call, so they run on .NET.
// Engine.Frame() is the one added call: it runs one frame (Start, Update, coroutines due).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Empty here; Unity keeps the target alive across scene loads, and this stub has no scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public sealed class GameObject : Object
    {
        static readonly List<GameObject> all = new List<GameObject>();
        readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public static GameObject Find(string name) => all.Find(g => g.activeSelf && g.name == name);

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        // On an inactive object Awake and OnEnable wait for SetActive(true), as in a loading scene.
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.behaviours.Add(behaviour);
                if (activeSelf) behaviour.Activate();
            }
            return component;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                if (value) behaviour.Activate();
                else if (behaviour.enabled) behaviour.Send("OnDisable");
            }
            if (!value) Engine.routines.ForEach(c => c.done |= c.owner.gameObject == this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 localScale { get; set; } = Vector3.one;
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour b && b.awake && gameObject.activeSelf) b.Send(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        internal bool running => awake && enabled && gameObject.activeSelf;

        internal void Activate()
        {
            if (!awake)
            {
                awake = true;
                Send("Awake");
            }
            if (enabled) Send("OnEnable");
        }

        /// <summary>
        /// Only the parameterless method is called and its return value is dropped. A Start or
        /// other message written as an IEnumerator therefore never runs its body here, unlike
        /// Unity, which starts it as a coroutine.
        /// </summary>
        internal void Send(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);

        // Runs to the first yield at once; the rest runs in Engine.Frame.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            coroutine.Step();
            if (!coroutine.done) Engine.routines.Add(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine) => coroutine.done = true;
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;

        internal void Step() => done = !routine.MoveNext();

        // yield return null or a number waits one frame; a Coroutine waits until it is done.
        internal bool due => !done && !(routine.Current is Coroutine c && !c.done);
    }

    public static class Engine
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();

        public static void Frame()
        {
            foreach (var b in behaviours.ToArray().Where(b => b.running && !b.started))
            {
                b.started = true;
                b.Send("Start");
            }
            foreach (var b in behaviours.ToArray().Where(b => b.running)) b.Send("Update");
            foreach (var c in routines.ToArray()) if (c.due) c.Step();
            routines.RemoveAll(c => c.done);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
    }

    public class Texture2D : Object { }

    public static class Resources
    {
        static readonly JsonSerializerOptions fields = new JsonSerializerOptions { IncludeFields = true };

        // Reads Resources/<path>.bytes as a TextAsset, or Resources/<path>.asset, a JSON object whose
        // "m_Script" names the ScriptableObject's class and whose other keys set its public fields.
        public static Object Load(string path)
        {
            path = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (File.Exists(path + ".bytes")) return new TextAsset { bytes = File.ReadAllBytes(path + ".bytes") };
            if (!File.Exists(path + ".asset")) return null;
            var json = JsonDocument.Parse(File.ReadAllText(path + ".asset")).RootElement;
            var script = json.GetProperty("m_Script").GetString();
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script)).First(t => t != null);
            var asset = ScriptableObject.CreateInstance(type);
            foreach (var property in json.EnumerateObject())
            {
                var field = type.GetField(property.Name);
                field?.SetValue(asset, property.Value.Deserialize(field.FieldType, fields));
            }
            return asset;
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

        public static Vector3 one => new Vector3(1, 1, 1);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static string temporaryCachePath => Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "Cache")).FullName;
        public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "Data")).FullName;
    }

    // Kept in memory; Save writes them to persistentDataPath/PlayerPrefs.json, read at the next start.
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static readonly Dictionary<string, string> prefs = File.Exists(file)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) =>
            prefs.TryGetValue(key, out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0) =>
            prefs.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

        public static void SetInt(string key, int value) => prefs[key] = value.ToString(CultureInfo.InvariantCulture);

        public static void SetFloat(string key, float value) => prefs[key] = value.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Writes only when called; Unity also saves PlayerPrefs by itself when the application
        /// quits, so a run that never calls Save loses its changes here.
        /// </summary>
        public static void Save() => File.WriteAllText(file, JsonSerializer.Serialize(prefs));
    }

    // A real HTTP GET, started by the constructor.
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task request;

        public bool isDone => request.IsCompleted;
        public string error { get; private set; }
        public string text { get; private set; } = string.Empty;

        public WWW(string url)
        {
            request = Get(url);
        }

        // The response is released as soon as it is read, so nothing is left to free.
        public void Dispose() { }

        async Task Get(string url)
        {
            try
            {
                using (var response = await client.GetAsync(url))
                {
                    text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped; Unity shows it above the field in the Inspector, which has
        /// no counterpart here.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    public class ExecuteInEditMode : Attribute { }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
