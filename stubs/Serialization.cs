// Stand-in for Unity's serialization as this project's callers rely on it: which fields are serialized,
// how Instantiate clones objects (with references inside the clone remapped), and how fields are read from
// and written to JSON (resource files, JsonUtility). It is not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
        static readonly object Skip = new object();

        /// <summary>Serialized fields: public or [SerializeField], not static, readonly or [NonSerialized], of a serializable type; base classes first.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (_fields.TryGetValue(type, out FieldInfo[] found)) return found;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                List<FieldInfo> level = new List<FieldInfo>();
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (IsSerializable(f.FieldType)) level.Add(f);
                }
                list.InsertRange(0, level);
            }
            found = list.ToArray();
            _fields[type] = found;
            return found;
        }

        static bool IsUnityValue(Type t)
        {
            // Only these four engine value types are kept as values. Unity also serializes other
            // built-in types such as Vector4, Rect and Bounds.
            return t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Quaternion) || t == typeof(Color);
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (IsUnityValue(t) || typeof(Object).IsAssignableFrom(t)) return true;
            Type element = ElementType(t);
            if (element != null) return ElementType(element) == null && IsSerializable(element);
            // Generic custom types are rejected here, unlike current Unity, which serializes
            // fields of closed generic [Serializable] types.
            if (t.IsArray || t.IsAbstract || t.IsInterface || t.IsGenericType || t.IsPointer || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        internal static object CreateInstance(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        // ---- cloning -------------------------------------------------------------------------

        internal static void CopyFields(object from, object to, Func<Object, Object> remap, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Clone(f.GetValue(from), remap, depth));
        }

        static object Clone(object value, Func<Object, Object> remap, int depth)
        {
            // A null field stays null in the clone. In Unity, a null field of a [Serializable]
            // class comes back after Instantiate as a default instance, and a null array or list
            // comes back empty.
            if (value == null) return null;
            if (value is Object o) return remap(o);
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || IsUnityValue(t)) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Clone(array.GetValue(i), remap, depth), i);
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(Clone(item, remap, depth));
                return copy;
            }
            if (depth > 10) return null;
            object clone = CreateInstance(t);
            CopyFields(value, clone, remap, depth + 1);
            return clone;
        }

        // ---- reading JSON --------------------------------------------------------------------

        /// <summary>
        /// Sets the members named in a JSON object. With a <paramref name="file"/> (resource loading), unknown names are
        /// logged as errors and public settable properties of engine types are accepted too; without one (JsonUtility),
        /// unknown names and object references are ignored.
        /// </summary>
        internal static void ReadFields(JsonElement json, object target, Func<string, Type, Object> resolve, string file, string skipKey = null)
        {
            if (json.ValueKind != JsonValueKind.Object)
            {
                if (file != null) Debug.LogError("Resources: " + file + ": expected an object for " + target.GetType().Name);
                return;
            }
            Type type = target.GetType();
            FieldInfo[] fields = Fields(type);
            foreach (JsonProperty p in json.EnumerateObject())
            {
                if (p.Name == skipKey) continue;
                FieldInfo field = Array.Find(fields, f => f.Name == p.Name);
                PropertyInfo property = null;
                if (field == null && file != null)
                {
                    property = type.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance);
                    if (property != null && (property.DeclaringType.Assembly != typeof(Object).Assembly || property.GetSetMethod() == null)) property = null;
                }
                if (field == null && property == null)
                {
                    if (file != null) Debug.LogError("Resources: " + file + ": unknown field '" + p.Name + "' on " + type.Name);
                    continue;
                }
                try
                {
                    object value = Read(p.Value, field != null ? field.FieldType : property.PropertyType, resolve, file);
                    if (value == Skip) continue;
                    if (field != null) field.SetValue(target, value);
                    else property.SetValue(target, value);
                }
                catch (Exception e) when (e is FormatException || e is InvalidOperationException || e is ArgumentException || e is OverflowException || e is InvalidCastException)
                {
                    Debug.LogError("Resources: " + (file ?? "JSON") + ": field '" + p.Name + "' of " + type.Name + ": " + e.Message);
                }
            }
        }

        static object Read(JsonElement e, Type t, Func<string, Type, Object> resolve, string file)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (resolve == null) return Skip;
                if (e.ValueKind == JsonValueKind.Null) return null;
                if (e.ValueKind != JsonValueKind.String) throw new FormatException("expected a path string");
                return resolve(e.GetString(), t);
            }
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive)
            {
                if (e.ValueKind == JsonValueKind.String) return Convert.ChangeType(e.GetString(), t, CultureInfo.InvariantCulture);
                if (t == typeof(float) || t == typeof(double)) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
                return e.TryGetInt64(out long l) ? Convert.ChangeType(l, t, CultureInfo.InvariantCulture) : Convert.ChangeType(Math.Round(e.GetDouble()), t, CultureInfo.InvariantCulture);
            }
            if (t == typeof(Vector2)) { float[] f = Floats(e, "xy", 0f); return new Vector2(f[0], f[1]); }
            if (t == typeof(Vector3)) { float[] f = Floats(e, "xyz", 0f); return new Vector3(f[0], f[1], f[2]); }
            if (t == typeof(Color)) { float[] f = Floats(e, "rgba", 1f); return new Color(f[0], f[1], f[2], f[3]); }
            if (t == typeof(Quaternion))
            {
                if (e.ValueKind == JsonValueKind.Array && e.GetArrayLength() == 3) { float[] a = Floats(e, "xyz", 0f); return Quaternion.Euler(a[0], a[1], a[2]); }
                float[] f = Floats(e, "xyzw", 0f);
                return new Quaternion(f[0], f[1], f[2], f[3]);
            }
            Type element = ElementType(t);
            if (element != null)
            {
                if (e.ValueKind != JsonValueKind.Array) throw new FormatException("expected an array");
                List<object> items = new List<object>();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    object v = Read(item, element, resolve, file);
                    items.Add(v == Skip ? null : v);
                }
                if (t.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object v in items) list.Add(v);
                return list;
            }
            if (e.ValueKind == JsonValueKind.Object && IsSerializable(t))
            {
                object o = CreateInstance(t);
                ReadFields(e, o, resolve, file);
                return o;
            }
            throw new FormatException("cannot read " + e.ValueKind + " as " + t.Name);
        }

        /// <summary>Numbers from [a, b, ...] or {"x": a, ...}; missing ones are 0 (the last one <paramref name="lastDefault"/>).</summary>
        internal static float[] Floats(JsonElement e, string names, float lastDefault)
        {
            float[] f = new float[names.Length];
            f[names.Length - 1] = lastDefault;
            for (int i = 0; i < names.Length; i++)
            {
                if (e.ValueKind == JsonValueKind.Array)
                {
                    if (i < e.GetArrayLength()) f[i] = (float)e[i].GetDouble();
                }
                else if (e.ValueKind == JsonValueKind.Object)
                {
                    if (e.TryGetProperty(names[i].ToString(), out JsonElement v)) f[i] = (float)v.GetDouble();
                }
                else throw new FormatException("expected [" + string.Join(", ", names.ToCharArray()) + "]");
            }
            return f;
        }

        // ---- writing JSON --------------------------------------------------------------------

        static bool IsObjectReference(Type t)
        {
            Type element = ElementType(t);
            return typeof(Object).IsAssignableFrom(element ?? t);
        }

        internal static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                // Object-reference fields are left out of the output here, whereas Unity's
                // JsonUtility.ToJson writes them as {"instanceID": ...} objects.
                if (IsObjectReference(f.FieldType)) continue;
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
            Type element = ElementType(t);
            if (v == null)
            {
                if (element != null) { w.WriteStartArray(); w.WriteEndArray(); }
                else w.WriteNullValue();
                return;
            }
            if (v is bool b) w.WriteBooleanValue(b);
            else if (v is Enum) w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture));
            else if (v is float fl) w.WriteNumberValue(fl);
            else if (v is double d) w.WriteNumberValue(d);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToDecimal(v, CultureInfo.InvariantCulture));
            else if (v is Vector2 v2) WriteFloats(w, "xy", v2.x, v2.y);
            else if (v is Vector3 v3) WriteFloats(w, "xyz", v3.x, v3.y, v3.z);
            else if (v is Quaternion q) WriteFloats(w, "xyzw", q.x, q.y, q.z, q.w);
            else if (v is Color c) WriteFloats(w, "rgba", c.r, c.g, c.b, c.a);
            else if (element != null)
            {
                w.WriteStartArray();
                foreach (object item in (IList)v) WriteValue(w, item, element, depth);
                w.WriteEndArray();
            }
            else if (depth > 10) w.WriteNullValue();
            else WriteObject(w, v, depth + 1);
        }

        static void WriteFloats(Utf8JsonWriter w, string names, params float[] values)
        {
            w.WriteStartObject();
            for (int i = 0; i < values.Length; i++) w.WriteNumber(names[i].ToString(), values[i]);
            w.WriteEndObject();
        }
    }

    /// <summary>Instantiate: deep clone of a GameObject tree (components and serialized fields) or of an asset.</summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?._gameObject;
            if (source == null) return CloneAsset(original, "(Clone)");
            Runtime.BeginDefer();
            try
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
                GameObject root = CloneTree(source, null, map, pairs);
                Func<Object, Object> remap = o => map.TryGetValue(o, out Object c) ? c : o;
                foreach (KeyValuePair<Component, Component> p in pairs) Serialization.CopyFields(p.Key, p.Value, remap, 0);
                root.name = source.name + "(Clone)";
                Transform t = root._transform;
                // With a parent, the position and rotation arguments are ignored and the source's
                // local pose is kept. Unity's Instantiate(original, position, rotation, parent)
                // places the clone at that world position and rotation.
                if (parent != null)
                {
                    t._parent = parent;
                    parent._children.Add(t);
                }
                else
                {
                    t._localPosition = setPose ? position : source._transform.position;
                    t._localRotation = setPose ? rotation : source._transform.rotation;
                }
                return map[original];
            }
            finally
            {
                Runtime.EndDefer();
            }
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            Type transformType = source._transform.GetType();
            GameObject go = transformType == typeof(Transform) ? new GameObject(source.name) : new GameObject(source.name, transformType);
            go.tag = source.tag;
            go.layer = source.layer;
            go._activeSelf = source._activeSelf;
            Transform t = go._transform;
            t._localPosition = source._transform._localPosition;
            t._localRotation = source._transform._localRotation;
            t._localScale = source._transform._localScale;
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
            }
            map[source] = go;
            map[source._transform] = t;
            foreach (Component c in source._components)
            {
                if (c is Transform || c._destroyed) continue;
                Component copy = Runtime.CreateComponent(c.GetType());
                copy._gameObject = go;
                go._components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
                Runtime.ComponentAdded(copy);
            }
            foreach (Transform child in source._transform._children) CloneTree(child._gameObject, t, map, pairs);
            return go;
        }

        /// <summary>A copy of a non-scene object (ScriptableObject, Material, Mesh...) with its serialized fields.</summary>
        internal static Object CloneAsset(Object original, string suffix)
        {
            Object copy = (Object)Serialization.CreateInstance(original.GetType());
            Serialization.CopyFields(original, copy, o => o, 0);
            copy.name = original.name + suffix;
            return copy;
        }
    }
}
