// Stand-in for Unity's core services: attributes, Time, Application, Debug, PlayerPrefs, Resources,
// SystemInfo, Screen and the asset types (Sprite, Texture2D, AudioClip, TextAsset, Material).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    #region attributes

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// Only the one-type constructor exists here; Unity's RequireComponent can also take two or
        /// three types.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    #endregion

    public static class Time
    {
        /// <summary>
        /// This is a fixed 1/60 second per frame, times timeScale, unlike Unity, where deltaTime
        /// follows the measured length of each frame.
        /// </summary>
        public static float deltaTime => Engine.frameTime * timeScale;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// This is the engine's clock, which timeScale never changes here; in Unity, Time.time is
        /// scaled time and slows or stops with timeScale.
        /// </summary>
        public static float time => (float)Engine.time;
        public static float timeScale { get; set; } = 1f;
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, WebGLPlayer = 17 }

    /// <summary>
    /// Unity also has ReachableViaCarrierDataNetwork, which is absent here, so
    /// ReachableViaLocalAreaNetwork has the value 1 rather than Unity's 2.
    /// </summary>
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>The game runs as on its device; the editor-only branches stay closed.</summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        /// <summary>The player settings' bundle version: the host sets it.</summary>
        public static string version { get; set; } = "1.0.0";
        /// <summary>The host's `offline` and `online` switch it.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Only prints the address as a [url] line; unlike Unity, no browser opens.
        /// </summary>
        public static void OpenURL(string url) => Engine.output("[url] " + url);
        public static void Quit() => Engine.Quit();
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.output(ToText(message));
        public static void LogFormat(string format, params object[] args) => Log(string.Format(CultureInfo.InvariantCulture, format, args));
        public static void LogWarning(object message) => Engine.output("[warning] " + ToText(message));
        public static void LogError(object message) => Engine.output("[error] " + ToText(message));

        /// <summary>
        /// Prints one line with the exception's type, its message and the first frame of its stack
        /// trace, where Unity logs the whole stack trace.
        /// </summary>
        public static void LogException(Exception e)
        {
            string where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim() ?? "";
            Engine.output($"[exception] {e.GetType().Name}: {e.Message} {where}");
        }

        static string ToText(object message) => message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture);
    }

    /// <summary>Kept in a file in the host's data folder, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Engine.dataPath, "PlayerPrefs.json");
                if (values != null && loadedFrom == file) return values;
                loadedFrom = file;
                values = new Dictionary<string, object>();
                if (File.Exists(file))
                {
                    foreach (var pair in JsonNode.Parse(File.ReadAllText(file)).AsObject())
                    {
                        var v = pair.Value.AsValue();
                        if (v.TryGetValue(out string s)) values[pair.Key] = s;
                        else if (v.TryGetValue(out int i)) values[pair.Key] = i;
                        else values[pair.Key] = v.GetValue<float>();
                    }
                }
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            var o = new JsonObject();
            foreach (var pair in Values)
                o[pair.Key] = pair.Value switch { int i => JsonValue.Create(i), float f => JsonValue.Create(f), _ => JsonValue.Create((string)pair.Value) };
            File.WriteAllText(Path.Combine(Engine.dataPath, "PlayerPrefs.json"), o.ToJsonString());
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
    }

    public static class SystemInfo
    {
        /// <summary>Stable for a data folder, as a device's id is for a device.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Engine.dataPath, "device_id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }

        /// <summary>
        /// These texts are fixed whatever machine runs the host, where Unity reports the device's
        /// own model and system.
        /// </summary>
        public static string deviceModel => "Android Phone";
        public static string operatingSystem => "Android OS 9 / API-28 (PPR1.180610.011)";
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 1280 by 720; Unity reports the real display or window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    /// <summary>
    /// Serves the host's prefab builders first, then the files under the game's Resources folder: a
    /// component's JSON is read with JsonUtility into a new object holding it, an image is a Sprite.
    /// </summary>
    public static class Resources
    {
        static readonly string[] images = { ".png", ".jpg", ".jpeg" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            Object a = Engine.LoadAsset(path) ?? LoadFile(path, type);
            if (a == null) return null;
            if (type.IsInstanceOfType(a)) return a;
            GameObject go = a as GameObject ?? (a as Component)?.gameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            if (a is Sprite s && type == typeof(Texture2D)) return s.texture;
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            string dir = Path.Combine(Engine.resourcesPath, path);
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
                    if (Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'), typeof(T)) is T t) found.Add(t);
            foreach (string key in Engine.prefabs.Keys.ToArray())
                if (key.StartsWith(path + "/") && Load(key, typeof(T)) is T t) found.Add(t);
            return found.ToArray();
        }

        static Object LoadFile(string path, Type type)
        {
            string key = "file:" + path + ":" + type.FullName;
            Object cached = Engine.LoadAsset(key);
            if (cached != null) return cached;
            string basePath = Path.Combine(Engine.resourcesPath, path);
            Object a = null;
            if (File.Exists(basePath + ".json") || File.Exists(basePath + ".txt"))
            {
                string file = File.Exists(basePath + ".json") ? basePath + ".json" : basePath + ".txt";
                string text = File.ReadAllText(file);
                string name = Path.GetFileNameWithoutExtension(file);
                if (typeof(Component).IsAssignableFrom(type) && type != typeof(Component))
                {
                    a = Engine.BuildAsset(() =>
                    {
                        var go = new GameObject(name);
                        Component c = go.AddComponent(type);
                        JsonUtility.FromJsonOverwrite(text, c);
                        return c;
                    });
                }
                else a = new TextAsset(text) { name = name };
            }
            else
            {
                string image = images.Select(e => basePath + e).FirstOrDefault(File.Exists);
                // Only the file's name is used: any image gives a blank 100 by 100 sprite, and the
                // file's pixels and size are never read, unlike Unity's imported texture.
                if (image != null) a = Sprite.Placeholder(Path.GetFileNameWithoutExtension(image));
            }
            if (a != null) Engine.RegisterAsset(key, a);
            return a;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    /// <summary>Placeholder art: a blank image of a size, known by its name.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };

        internal static Sprite Placeholder(string name) =>
            new Sprite { name = name, texture = new Texture2D(100, 100) { name = name }, rect = new Rect(0, 0, 100, 100), pivot = new Vector2(50, 50) };
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    /// <summary>Placeholder sound: a name and a length.</summary>
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class Material : Object
    {
        public Material() { }
        /// <summary>
        /// Copies only mainTextureOffset, where Unity's copy constructor copies the source's shader
        /// and all its properties.
        /// </summary>
        public Material(Material source) { mainTextureOffset = source.mainTextureOffset; }
        public Vector2 mainTextureOffset;
    }
}
