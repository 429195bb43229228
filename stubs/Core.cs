// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject and the field attributes), written from this project's callers. It is not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of every engine object. A destroyed object compares equal to null and converts to false.</summary>
    public class Object
    {
        string _name = "";
        internal bool _destroyed;

        public string name { get { return GetName(); } set { SetName(value); } }

        internal virtual string GetName() { return _name; }
        internal virtual void SetName(string value) { _name = value ?? ""; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>Clones the object; a GameObject is cloned with its children and components, then awoken.</summary>
        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, Vector3.zero, Quaternion.identity); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, true, position, rotation); }

        /// <summary>Clones under <paramref name="parent"/>, keeping the original's local position, rotation and scale.</summary>
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj) { Runtime.Destroy(obj, 0f); }

        /// <summary>Destroys the object <paramref name="t"/> seconds of game time later (at the end of that frame).</summary>
        public static void Destroy(Object obj, float t) { Runtime.Destroy(obj, t); }

        /// <summary>Keeps the object's root alive across single-mode scene loads.</summary>
        public static void DontDestroyOnLoad(Object target) { Runtime.DontDestroyOnLoad(target); }

        /// <summary>The first live, active scene object of the type (a GameObject or a component); never a Resources template.</summary>
        public static Object FindObjectOfType(Type type)
        {
            Object[] found = Runtime.FindObjects(type, true);
            return found.Length > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type) { return Runtime.FindObjects(type, false); }
    }

    /// <summary>A scene object: a name, a tag, an active flag, a Transform and components.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _template;
        internal string _scene;

        public GameObject(string name) : this(name, null) { }

        /// <summary>Creates the object with the given components; a Transform subclass (RectTransform) in the list replaces the Transform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = typeof(Transform);
            if (components != null)
            {
                foreach (Type t in components)
                {
                    if (t != null && typeof(Transform).IsAssignableFrom(t)) transformType = t;
                }
            }
            _transform = (Transform)Runtime.CreateComponent(transformType);
            _transform._gameObject = this;
            _components.Add(_transform);
            Runtime.Register(this);
            if (components == null) return;
            foreach (Type t in components)
            {
                if (t != null && !typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            }
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }

        /// <summary>The tag ("Untagged" by default); the host sets it when it builds a scene.</summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return _activeSelf && (_transform._parent == null || _transform._parent._gameObject.activeInHierarchy); }
        }

        /// <summary>Activates or deactivates the object; the first activation runs Awake, deactivation stops coroutines.</summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            Runtime.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Adds a component; on an active scene object its Awake runs inside this call.</summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + (componentType == null ? "null" : componentType.FullName));
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(_transform)) return _transform;
                Debug.LogError("Cannot add a " + componentType.Name + " to " + name + ": it already has a Transform.");
                return null;
            }
            Component c = Runtime.CreateComponent(componentType);
            c._gameObject = this;
            _components.Add(c);
            Runtime.ComponentAdded(c);
            return c;
        }

        /// <summary>The first component assignable to T, or null.</summary>
        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T found) return found;
            }
            return default(T);
        }

        /// <summary>Every component assignable to T on this object, in order.</summary>
        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in _components)
            {
                if (c is T item) found.Add(item);
            }
            return found.ToArray();
        }

        /// <summary>Searches this object, then its children depth-first; active objects only.</summary>
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>Every component of type T on this object and its descendants (active objects only, depth-first).</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(_transform, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found)
        {
            if (!t._gameObject.activeInHierarchy) return;
            foreach (Component c in t._gameObject._components)
            {
                if (c is T item) found.Add(item);
            }
            foreach (Transform child in t._children) Collect(child, found);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        /// <summary>The first active scene object with that name, or, for "a/b/c", the active object at that path under any object named "a".</summary>
        public static GameObject Find(string name) { return Runtime.Find(name); }

        public static GameObject FindWithTag(string tag) { return Runtime.FindWithTag(tag); }
    }

    /// <summary>Something attached to a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject == null ? null : _gameObject._transform; } }

        internal override string GetName() { return _gameObject == null ? base.GetName() : _gameObject.name; }

        internal override void SetName(string value)
        {
            if (_gameObject == null) base.SetName(value);
            else _gameObject.name = value;
        }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }

        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }

        /// <summary>Searches this object, then its children depth-first; active objects only.</summary>
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }

        /// <summary>Every component of type T on this object and its descendants (active objects only, depth-first).</summary>
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
    }

    /// <summary>A component that can be enabled or disabled.</summary>
    public class Behaviour : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
    }

    /// <summary>Base of the game's scripts: messages (Awake, Start, Update, OnDestroy) and coroutines.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;

        /// <summary>Runs the routine up to its first yield now, and the rest in later frames while this object lives.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine, null); }

        /// <summary>Starts the parameterless IEnumerator method of that name (any visibility).</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(methodName, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m != null && typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
                {
                    return Runtime.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
                }
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        /// <summary>Stops the coroutines of this behaviour that were started with StartCoroutine(string) and that name.</summary>
        public void StopCoroutine(string methodName) { Runtime.StopCoroutines(this, methodName, false); }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine._owner == this) routine._done = true;
        }

        public void StopAllCoroutines() { Runtime.StopCoroutines(this, null, true); }
    }

    /// <summary>A data asset (loaded from a .asset file or created with CreateInstance).</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        internal static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }

    /// <summary>Marks a private or protected field as serialized (copied by Instantiate, read from resource files).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    /// <summary>Inspector header (inert).</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    /// <summary>Inspector tooltip (inert).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    /// <summary>Inspector slider range (inert).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
}
