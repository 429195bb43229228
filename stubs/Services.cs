// Stand-in for Unity's static services (Debug, Input, KeyCode, PlayerPrefs, JsonUtility),
// written from this project's callers. It is not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Writes one line per message to standard output; warnings and errors are prefixed.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(Format(message)); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + Format(message)); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + Format(message)); }

        /// <summary>Logs an exception as an error: type, message, then the stack trace.</summary>
        public static void LogException(Exception exception)
        {
            Console.Out.WriteLine("Error: " + exception.GetType().Name + ": " + exception.Message + Environment.NewLine + exception.StackTrace);
        }

        static string Format(object message) { return message == null ? "Null" : message.ToString(); }
    }

    /// <summary>Key codes (values as in Unity).</summary>
    public enum KeyCode
    {
        /// <summary>
        /// Only a subset of Unity's key codes is declared (there are no function keys, for
        /// example), so code that names other members will not compile against this stub.
        /// </summary>
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    /// <summary>Mouse and keyboard state set by the host; Down/Up are true in the first frame after a change.</summary>
    public static class Input
    {
        internal static readonly HashSet<int> _mouse = new HashSet<int>();
        internal static readonly HashSet<int> _keys = new HashSet<int>();
        static readonly HashSet<int> _mousePrevious = new HashSet<int>();
        static readonly HashSet<int> _keysPrevious = new HashSet<int>();
        internal static Vector3 _mousePosition;

        public static Vector3 mousePosition { get { return _mousePosition; } }

        public static bool GetMouseButton(int button) { return _mouse.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return _mouse.Contains(button) && !_mousePrevious.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return !_mouse.Contains(button) && _mousePrevious.Contains(button); }
        public static bool GetKey(KeyCode key) { return _keys.Contains((int)key); }
        /// <summary>
        /// Unity also offers GetKeyUp, but this stub has no such method.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return _keys.Contains((int)key) && !_keysPrevious.Contains((int)key); }

        internal static void Set(HashSet<int> set, int code, bool down)
        {
            if (down) set.Add(code);
            else set.Remove(code);
        }

        /// <summary>
        /// In Unity the engine advances input state by itself every frame, but nothing here does.
        /// The host must call EndFrame once per frame after the game's update, or
        /// GetMouseButtonDown, GetMouseButtonUp and GetKeyDown keep returning true.
        /// </summary>
        internal static void EndFrame()
        {
            _mousePrevious.Clear();
            _mousePrevious.UnionWith(_mouse);
            _keysPrevious.Clear();
            _keysPrevious.UnionWith(_keys);
        }

        internal static void Reset()
        {
            _mouse.Clear();
            _keys.Clear();
            EndFrame();
            _mousePosition = Vector3.zero;
        }
    }

    /// <summary>Small persistent settings, kept in Library/PlayerPrefs.json under the current directory.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _values;
        static string _path;

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key) is int v ? v : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key) is float v ? v : defaultValue; }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key) is string v ? v : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static bool HasKey(string key) { return Get(key) != null; }

        public static void DeleteKey(string key)
        {
            Load();
            if (_values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Load();
            _values.Clear();
            Save();
        }

        /// <summary>Writes the file (every change also writes it).</summary>
        public static void Save()
        {
            Load();
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                using (MemoryStream stream = new MemoryStream())
                {
                    using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                    {
                        w.WriteStartObject();
                        WriteSection(w, "ints", typeof(int));
                        WriteSection(w, "floats", typeof(float));
                        WriteSection(w, "strings", typeof(string));
                        w.WriteEndObject();
                    }
                    File.WriteAllBytes(_path, stream.ToArray());
                }
            }
            catch (IOException e)
            {
                Debug.LogError("PlayerPrefs: cannot write " + _path + ": " + e.Message);
            }
        }

        static void WriteSection(Utf8JsonWriter w, string section, Type type)
        {
            w.WriteStartObject(section);
            foreach (KeyValuePair<string, object> kv in _values)
            {
                if (kv.Value.GetType() != type) continue;
                if (kv.Value is int i) w.WriteNumber(kv.Key, i);
                else if (kv.Value is float f) w.WriteNumber(kv.Key, f);
                else w.WriteString(kv.Key, (string)kv.Value);
            }
            w.WriteEndObject();
        }

        static object Get(string key)
        {
            Load();
            return key != null && _values.TryGetValue(key, out object v) ? v : null;
        }

        static void Set(string key, object value)
        {
            Load();
            _values[key] = value;
            Save();
        }

        /// <summary>Reads the file on first use (and again if the current directory has changed).</summary>
        static void Load()
        {
            // Unity keeps PlayerPrefs in a per-platform store keyed by company and product name,
            // such as the registry on Windows. Here the file sits under the working directory, so
            // changing directory switches to a different set of values and reloads them from that
            // folder.
            string path = Path.Combine(Directory.GetCurrentDirectory(), "Library", "PlayerPrefs.json");
            if (_values != null && path == _path) return;
            _path = path;
            _values = new Dictionary<string, object>();
            if (!File.Exists(path)) return;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path, Encoding.UTF8)))
                {
                    foreach (JsonProperty section in doc.RootElement.EnumerateObject())
                    {
                        foreach (JsonProperty p in section.Value.EnumerateObject())
                        {
                            if (section.Name == "ints") _values[p.Name] = p.Value.GetInt32();
                            else if (section.Name == "floats") _values[p.Name] = p.Value.GetSingle();
                            else if (section.Name == "strings") _values[p.Name] = p.Value.GetString();
                        }
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is JsonException || e is InvalidOperationException || e is FormatException)
            {
                Debug.LogError("PlayerPrefs: cannot read " + path + ": " + e.Message);
            }
        }
    }

    /// <summary>JSON for serializable objects, with the field rules of Instantiate (public or [SerializeField]).</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
                {
                    Serialization.WriteObject(w, obj, 0);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            if (typeof(Object).IsAssignableFrom(typeof(T))) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + ".'");
            if (string.IsNullOrEmpty(json)) return default(T);
            object target = Serialization.CreateInstance(typeof(T));
            FromJsonOverwrite(json, target);
            return (T)target;
        }

        /// <summary>Sets the fields named in the JSON; others keep their values.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            using (JsonDocument doc = JsonDocument.Parse(json)) Serialization.ReadFields(doc.RootElement, objectToOverwrite, null, null);
        }
    }
}
