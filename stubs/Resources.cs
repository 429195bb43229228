// Stand-in for Unity's Resources and TextAsset, written from this project's callers. It is not Unity's code.
// Assets are files under every folder named "Resources" below "Assets/" in the current directory; a .prefab is a
// GameObject tree in JSON and a .asset a ScriptableObject in JSON; art and sound files are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Text from a .txt or .csv resource.</summary>
    public class TextAsset : Object
    {
        readonly string _text;

        internal TextAsset(string text) { _text = text ?? ""; }

        /// <summary>
        /// Only text is exposed. Unity's TextAsset also has a bytes property, and that property is
        /// missing here. Files read into a TextAsset, including .bytes files, pass through
        /// File.ReadAllText, so their raw binary content is not kept.
        /// </summary>
        public string text { get { return _text; } }
        public override string ToString() { return _text; }
    }

    /// <summary>Loads assets by path (case-insensitive, without extension); the same instance every time, null if missing or of another type.</summary>
    public static class Resources
    {
        public static Object Load(string path) { return ResourceLoader.Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance) { return ResourceLoader.Load(path, systemTypeInstance ?? typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)ResourceLoader.Load(path, typeof(T)); }

        /// <summary>Every asset of type T at that path and in that folder and its subfolders, by path.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            return ResourceLoader.LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }
    }

    internal static class ResourceLoader
    {
        static readonly JsonDocumentOptions JsonOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
        static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
        static Dictionary<string, List<string>> _index;
        static Dictionary<string, Object> _cache;
        static string _root;
        static bool _triedGameAssembly;

        static void EnsureIndex()
        {
            string root = Directory.GetCurrentDirectory();
            if (_index != null && root == _root) return;
            _root = root;
            _index = new Dictionary<string, List<string>>();
            _cache = new Dictionary<string, Object>();
            string assets = Path.Combine(root, "Assets");
            if (!Directory.Exists(assets)) return;
            string[] folders = Directory.GetDirectories(assets, "*", SearchOption.AllDirectories)
                .Where(d => string.Equals(Path.GetFileName(d), "Resources", StringComparison.OrdinalIgnoreCase)).OrderBy(d => d, StringComparer.Ordinal).ToArray();
            foreach (string folder in folders)
            {
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                    string relative = Path.GetRelativePath(folder, file).Replace('\\', '/');
                    string key = Normalize(relative.Substring(0, relative.Length - Path.GetExtension(relative).Length));
                    if (!_index.TryGetValue(key, out List<string> files)) _index[key] = files = new List<string>();
                    files.Add(file);
                }
            }
            foreach (List<string> files in _index.Values) files.Sort((a, b) => Rank(a) != Rank(b) ? Rank(a) - Rank(b) : string.CompareOrdinal(a, b));
        }

        /// <summary>Prefabs and data assets come first when several files share a path.</summary>
        static int Rank(string file) { return file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase) || file.EndsWith(".asset", StringComparison.OrdinalIgnoreCase) ? 0 : 1; }

        static string Normalize(string path) { return path.Replace('\\', '/').Trim().Trim('/').ToLowerInvariant(); }

        internal static Object Load(string path, Type type)
        {
            if (path == null) return null;
            EnsureIndex();
            if (!_index.TryGetValue(Normalize(path), out List<string> files)) return null;
            foreach (string file in files)
            {
                Object asset = LoadFile(file, type);
                if (asset == null) continue;
                if (type.IsInstanceOfType(asset)) return asset;
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
                {
                    Component c = go.GetComponent(type);
                    if (c != null) return c;
                }
            }
            return null;
        }

        internal static List<Object> LoadAll(string path, Type type)
        {
            EnsureIndex();
            string key = Normalize(path ?? "");
            List<Object> found = new List<Object>();
            foreach (string k in _index.Keys.Where(k => key.Length == 0 || k == key || k.StartsWith(key + "/", StringComparison.Ordinal)).OrderBy(k => k, StringComparer.Ordinal))
            {
                Object asset = Load(k, type);
                if (asset != null) found.Add(asset);
            }
            return found;
        }

        static Object LoadFile(string file, Type requested)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            bool image = ext == ".png" || ext == ".jpg";
            bool sprite = image && typeof(Sprite).IsAssignableFrom(requested);
            string cacheKey = file + (sprite ? "|sprite" : "");
            if (_cache.TryGetValue(cacheKey, out Object cached)) return cached;
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            switch (ext)
            {
                case ".prefab": return LoadPrefab(file, cacheKey, name);
                case ".asset": return LoadScriptable(file, cacheKey, name);
                case ".mat": asset = new Material(); break;
                case ".mesh": asset = new Mesh(); break;
                case ".png":
                case ".jpg": asset = sprite ? new Sprite() : (Object)new Texture2D(); break;
                case ".wav":
                case ".ogg":
                // A length comes only from a file whose first bytes spell "RI". The length is the
                // data size after an assumed 44-byte header, divided by the byte rate at offset
                // 28. As an example, 176,444 bytes at 176,400 bytes per second give 1 second.
                // Every .ogg or .mp3 clip reports a length of 0, whereas Unity reports the clip's
                // real duration.
                case ".mp3": asset = new AudioClip { _length = WavLength(file) }; break;
                case ".txt":
                case ".csv":
                case ".json":
                case ".xml":
                case ".bytes": asset = new TextAsset(File.ReadAllText(file)); break;
                // Any other extension gives null in this stub, so files such as .tga, .psd, .fbx
                // or .shader can't be loaded through Resources here, although Unity imports them
                // as assets.
                default: return null;
            }
            asset.name = name;
            _cache[cacheKey] = asset;
            if ((ext == ".mat" || ext == ".mesh") && new FileInfo(file).Length > 0)
            {
                ReadJson(file, root => Serialization.ReadFields(root, asset, (s, t) => Resolve(s, t, null, file), file));
            }
            return asset;
        }

        static float WavLength(string file)
        {
            byte[] bytes = File.ReadAllBytes(file);
            if (bytes.Length <= 44 || bytes[0] != 'R' || bytes[1] != 'I') return 0f;
            int byteRate = BitConverter.ToInt32(bytes, 28);
            return byteRate > 0 ? (bytes.Length - 44) / (float)byteRate : 0f;
        }

        static void ReadJson(string file, Action<JsonElement> read)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), JsonOptions)) read(doc.RootElement);
            }
            catch (JsonException e)
            {
                Debug.LogError("Resources: " + file + ": " + e.Message);
            }
        }

        static Object LoadPrefab(string file, string cacheKey, string fileName)
        {
            bool wasTemplate = Runtime._creatingTemplate;
            Runtime._creatingTemplate = true;
            try
            {
                if (string.IsNullOrWhiteSpace(File.ReadAllText(file)))
                {
                    GameObject blank = new GameObject(fileName);
                    _cache[cacheKey] = blank;
                    return blank;
                }
                GameObject root = null;
                ReadJson(file, json =>
                {
                    List<KeyValuePair<Component, JsonElement>> pending = new List<KeyValuePair<Component, JsonElement>>();
                    root = Build(json, null, fileName, pending, file);
                    if (root == null) return;
                    _cache[cacheKey] = root;
                    foreach (KeyValuePair<Component, JsonElement> p in pending)
                    {
                        Serialization.ReadFields(p.Value, p.Key, (s, t) => Resolve(s, t, root, file), file);
                    }
                });
                return root;
            }
            finally
            {
                Runtime._creatingTemplate = wasTemplate;
            }
        }

        static GameObject Build(JsonElement json, Transform parent, string defaultName, List<KeyValuePair<Component, JsonElement>> pending, string file)
        {
            if (json.ValueKind != JsonValueKind.Object)
            {
                Debug.LogError("Resources: " + file + ": a GameObject must be a JSON object");
                return null;
            }
            string name = json.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName;
            bool hasComponents = json.TryGetProperty("components", out JsonElement components) && components.ValueKind == JsonValueKind.Object;
            GameObject go = hasComponents && components.TryGetProperty("RectTransform", out _) ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            Transform t = go._transform;
            foreach (JsonProperty p in json.EnumerateObject())
            {
                try
                {
                    switch (p.Name)
                    {
                        case "name":
                        case "components":
                        case "children": break;
                        case "tag": go.tag = p.Value.GetString(); break;
                        case "layer": go.layer = p.Value.GetInt32(); break;
                        case "active": go._activeSelf = p.Value.GetBoolean(); break;
                        case "position": t._localPosition = Vector(p.Value); break;
                        case "rotation": t._localRotation = Quaternion.Euler(Vector(p.Value)); break;
                        case "scale": t._localScale = Vector(p.Value); break;
                        default: Debug.LogError("Resources: " + file + ": unknown key '" + p.Name + "' on " + name); break;
                    }
                }
                catch (Exception e) when (e is InvalidOperationException || e is FormatException)
                {
                    Debug.LogError("Resources: " + file + ": key '" + p.Name + "' on " + name + ": " + e.Message);
                }
            }
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
            }
            if (hasComponents)
            {
                foreach (JsonProperty c in components.EnumerateObject())
                {
                    Type type = FindType(c.Name, typeof(Component));
                    if (type == null)
                    {
                        Debug.LogError("Resources: " + file + ": unknown component type '" + c.Name + "'");
                        continue;
                    }
                    Component component = typeof(Transform).IsAssignableFrom(type) ? t : go.AddComponent(type);
                    if (component != null && c.Value.ValueKind == JsonValueKind.Object) pending.Add(new KeyValuePair<Component, JsonElement>(component, c.Value));
                }
            }
            if (json.TryGetProperty("children", out JsonElement children) && children.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement child in children.EnumerateArray()) Build(child, t, "GameObject", pending, file);
            }
            return go;
        }

        static Vector3 Vector(JsonElement e)
        {
            float[] f = Serialization.Floats(e, "xyz", 0f);
            return new Vector3(f[0], f[1], f[2]);
        }

        static Object LoadScriptable(string file, string cacheKey, string fileName)
        {
            ScriptableObject asset = null;
            ReadJson(file, json =>
            {
                string typeName = json.ValueKind == JsonValueKind.Object && json.TryGetProperty("type", out JsonElement t) ? t.GetString() : null;
                Type type = typeName == null ? null : FindType(typeName, typeof(ScriptableObject));
                if (type == null)
                {
                    Debug.LogError("Resources: " + file + ": unknown or missing ScriptableObject \"type\" '" + typeName + "'");
                    return;
                }
                asset = ScriptableObject.CreateInstance(type);
                asset.name = fileName;
                _cache[cacheKey] = asset;
                Serialization.ReadFields(json, asset, (s, ft) => Resolve(s, ft, null, file), file, "type");
            });
            return asset;
        }

        /// <summary>"./a/b" (or ".") inside the same prefab; anything else is a Resources path.</summary>
        static Object Resolve(string path, Type type, GameObject root, string file)
        {
            if (string.IsNullOrEmpty(path)) return null;
            Object found;
            if (root != null && (path == "." || path.StartsWith("./", StringComparison.Ordinal)))
            {
                Transform t = path == "." ? root._transform : root._transform.Find(path.Substring(2));
                if (t == null) found = null;
                else if (type.IsAssignableFrom(typeof(GameObject))) found = t._gameObject;
                else if (type.IsInstanceOfType(t)) found = t;
                else found = typeof(Component).IsAssignableFrom(type) ? t._gameObject.GetComponent(type) : null;
            }
            else found = Load(path, type);
            if (found == null) Debug.LogError("Resources: " + file + ": no " + type.Name + " at '" + path + "'");
            return found;
        }

        /// <summary>A type by full or simple name, from this assembly and the assemblies that reference it (the game's).</summary>
        internal static Type FindType(string name, Type baseType)
        {
            string key = name + "|" + baseType.FullName;
            if (_types.TryGetValue(key, out Type found) && found != null) return found;
            found = Search(name, baseType);
            if (found == null && !_triedGameAssembly)
            {
                _triedGameAssembly = true;
                try { Assembly.Load("Assembly-CSharp"); } catch (Exception e) when (e is IOException || e is BadImageFormatException) { }
                found = Search(name, baseType);
            }
            _types[key] = found;
            return found;
        }

        static Type Search(string name, Type baseType)
        {
            Type byName = null;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm != typeof(Object).Assembly && !asm.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine")) continue;
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                {
                    if (t.IsAbstract || !baseType.IsAssignableFrom(t)) continue;
                    if (t.FullName == name) return t;
                    if (byName == null && t.Name == name) byName = t;
                }
            }
            return byName;
        }
    }
}
