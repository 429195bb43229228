// Stand-in for Unity's player loop: messages, coroutines, deferred destroys, scenes, Time, and the Host
// interface through which the console host drives it. Written from this project's callers; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Base of the values a coroutine can yield to wait.</summary>
    public class YieldInstruction { }

    /// <summary>A running coroutine; yield it to wait until it finishes.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal string _methodName;
        internal bool _done;
        internal int _wait;            // 0 next frame, 1 seconds, 2 end of frame, 3 another coroutine
        internal int _frame;
        internal double _until;
        internal Coroutine _waitFor;

        internal Coroutine() { }
    }

    /// <summary>Waits the given seconds of game time (at least one frame).</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    /// <summary>Waits until the end-of-frame phase.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Frame timing: a fixed step set by the host.</summary>
    public static class Time
    {
        /// <summary>
        /// Time.deltaTime returns the step that the host last passed to Step (0.02 until the first
        /// one), and Time.time is the sum of those steps. Neither is a measured frame duration,
        /// unlike in Unity.
        /// </summary>
        public static float deltaTime { get { return Runtime._deltaTime; } }
        public static float time { get { return (float)Runtime._time; } }
        public static int frameCount { get { return Runtime._frameCount; } }
    }

    /// <summary>Driving interface for the console host and the tests (not Unity API).</summary>
    public static class Host
    {
        /// <summary>Registers the code that builds the scene of that name.</summary>
        public static void RegisterScene(string name, Action build) { Runtime._scenes[name] = build; }

        /// <summary>Sets Time.deltaTime and runs one frame.</summary>
        public static void Step(float deltaTime) { Runtime.Step(deltaTime); }

        /// <summary>Steps frames of <paramref name="deltaTime"/> until <paramref name="seconds"/> of game time have passed.</summary>
        public static void Run(float seconds, float deltaTime)
        {
            if (deltaTime <= 0f) throw new ArgumentOutOfRangeException("deltaTime");
            double end = Runtime._time + seconds - 1E-06;
            while (Runtime._time < end) Runtime.Step(deltaTime);
        }

        public static void SetMouseButton(int button, bool down) { Input.Set(Input._mouse, button, down); }
        public static void SetKey(KeyCode key, bool down) { Input.Set(Input._keys, (int)key, down); }
        public static Vector3 MousePosition { set { Input._mousePosition = value; } }

        /// <summary>Destroys every object at once (no OnDestroy), clears pending work, and sets the clock and input back to zero.</summary>
        public static void Reset() { Runtime.Reset(); }
    }

    internal static class Runtime
    {
        internal const string DontDestroyScene = "DontDestroyOnLoad";
        internal static readonly List<GameObject> _objects = new List<GameObject>();
        internal static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> _destroys = new List<KeyValuePair<Object, double>>();
        static readonly List<KeyValuePair<string, LoadSceneMode>> _loads = new List<KeyValuePair<string, LoadSceneMode>>();
        static readonly List<MonoBehaviour> _pendingAwake = new List<MonoBehaviour>();
        static readonly HashSet<string> _loadedScenes = new HashSet<string>();
        static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        static int _deferDepth;
        static string _buildingScene;
        static string _activeScene = "";
        static bool _inFrame, _inEndOfFrame;
        internal static bool _creatingTemplate;
        internal static float _deltaTime = 0.02f;
        internal static double _time;
        internal static int _frameCount;

        // ---- objects -------------------------------------------------------------------------

        internal static Component CreateComponent(Type type) { return (Component)Activator.CreateInstance(type, true); }

        internal static void Register(GameObject go)
        {
            if (_creatingTemplate) { go._template = true; return; }
            go._scene = _buildingScene ?? _activeScene;
            _objects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && !c._gameObject._template)
            {
                _behaviours.Add(mb);
                RequestAwake(mb);
            }
        }

        internal static string SceneOf(GameObject go) { return go._transform.root._gameObject._scene; }

        static bool Live(GameObject go) { return !go._destroyed && go.activeInHierarchy; }

        internal static Object[] FindObjects(Type type, bool firstOnly)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in _objects)
            {
                if (!Live(go)) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                else
                {
                    foreach (Component c in go._components)
                    {
                        if (type.IsInstanceOfType(c)) found.Add(c);
                    }
                }
                if (firstOnly && found.Count > 0) break;
            }
            return found.ToArray();
        }

        internal static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rootOnly = name[0] == '/';
            string path = rootOnly ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in _objects)
            {
                if (!Live(go) || go.name != first || (rootOnly && go._transform._parent != null)) continue;
                if (slash < 0) return go;
                Transform t = go._transform.Find(path.Substring(slash + 1));
                if (t != null && Live(t._gameObject)) return t._gameObject;
            }
            return null;
        }

        internal static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in _objects)
            {
                if (Live(go) && go.tag == tag) return go;
            }
            return null;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?._gameObject;
            if (Object.IsNull(go) || go._template) return;
            go._transform.root._gameObject._scene = DontDestroyScene;
        }

        static void CollectTree(Transform t, List<GameObject> into)
        {
            into.Add(t._gameObject);
            foreach (Transform c in t._children) CollectTree(c, into);
        }

        // ---- messages ------------------------------------------------------------------------

        /// <summary>The message method declared closest to the most-derived type (public or private, parameterless).</summary>
        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (_messages.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            _messages[(type, name)] = found;
            return found;
        }

        static void SendMessage(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMessage(mb.GetType(), name);
            if (m == null) return;
            try
            {
                // A message method that returns IEnumerator is started as a coroutine whatever the
                // message, Awake included. Unity runs Start as a coroutine but does not allow
                // Awake to be one.
                if (m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null) is IEnumerator routine) StartCoroutine(mb, routine, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void RequestAwake(MonoBehaviour mb)
        {
            if (_deferDepth > 0) _pendingAwake.Add(mb);
            else DoAwake(mb);
        }

        static void DoAwake(MonoBehaviour mb)
        {
            if (mb._awoken || mb._destroyed || mb._gameObject._template || !mb._gameObject.activeInHierarchy) return;
            mb._awoken = true;
            SendMessage(mb, "Awake");
        }

        /// <summary>Holds back Awake calls until the matching <see cref="EndDefer"/> (scene building, Instantiate).</summary>
        internal static void BeginDefer() { _deferDepth++; }

        internal static void EndDefer()
        {
            if (--_deferDepth > 0) return;
            while (_pendingAwake.Count > 0)
            {
                MonoBehaviour[] list = _pendingAwake.ToArray();
                _pendingAwake.Clear();
                foreach (MonoBehaviour mb in list) DoAwake(mb);
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive || go._template) return;
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go._transform, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g._components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    if (now) RequestAwake(mb);
                    else StopCoroutines(mb, null, true);
                }
            }
        }

        // ---- frame loop ----------------------------------------------------------------------

        static bool CanRun(MonoBehaviour mb)
        {
            return !mb._destroyed && mb._awoken && mb.enabled && mb._gameObject.activeInHierarchy;
        }

        internal static void Step(float deltaTime)
        {
            _deltaTime = deltaTime;
            _inFrame = true;
            try
            {
                MonoBehaviour[] behaviours = _behaviours.ToArray();
                foreach (MonoBehaviour mb in behaviours)
                {
                    if (mb._started || !CanRun(mb)) continue;
                    mb._started = true;
                    SendMessage(mb, "Start");
                }
                // A frame here sends only Start and Update. It has no FixedUpdate or LateUpdate
                // phase, unlike Unity's player loop.
                foreach (MonoBehaviour mb in behaviours)
                {
                    if (mb._started && CanRun(mb)) SendMessage(mb, "Update");
                }
                RunCoroutines(false);
                _inEndOfFrame = true;
                RunCoroutines(true);
                _inEndOfFrame = false;
                // Pending destroys are carried out only after the end-of-frame coroutines have
                // run, so those coroutines still see objects destroyed during this frame. In
                // Unity, destruction happens before rendering, and so before WaitForEndOfFrame
                // resumes.
                FlushDestroys();
                ProcessLoads();
            }
            finally
            {
                _inFrame = false;
                _inEndOfFrame = false;
                _time += deltaTime;
                _frameCount++;
                Input.EndFrame();
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in _objects)
            {
                go._destroyed = true;
                foreach (Component c in go._components) c._destroyed = true;
            }
            foreach (Coroutine co in _coroutines) co._done = true;
            _objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _destroys.Clear();
            _loads.Clear();
            _pendingAwake.Clear();
            _loadedScenes.Clear();
            _deferDepth = 0;
            _buildingScene = null;
            _activeScene = "";
            _inFrame = _inEndOfFrame = false;
            _time = 0;
            _frameCount = 0;
            Input.Reset();
        }

        // ---- coroutines ----------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started: the routine is null.");
                return null;
            }
            if (owner._destroyed || owner._gameObject._template || !owner._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { _owner = owner, _methodName = methodName };
            co._stack.Push(routine);
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName, bool all)
        {
            foreach (Coroutine co in _coroutines)
            {
                if (ReferenceEquals(co._owner, owner) && (all || (co._methodName != null && co._methodName == methodName))) co._done = true;
            }
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
        static void Advance(Coroutine co)
        {
            while (!co._done)
            {
                IEnumerator top = co._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co._done) return;
                if (!moved)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co._stack.Push(nested); continue; }
                if (y is Coroutine other)
                {
                    if (other._done) continue;
                    co._wait = 3;
                    co._waitFor = other;
                    return;
                }
                co._frame = _inFrame ? _frameCount + 1 : _frameCount;
                if (y is WaitForSeconds ws)
                {
                    co._wait = 1;
                    co._until = _time + ws._seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co._wait = 2;
                    co._frame = _inEndOfFrame ? _frameCount + 1 : _frameCount;
                }
                else co._wait = 0;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co._done = true;
            foreach (Coroutine waiter in _coroutines.ToArray())
            {
                if (!waiter._done && waiter._wait == 3 && waiter._waitFor == co) Advance(waiter);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co._done) continue;
                bool ready;
                switch (co._wait)
                {
                    case 1: ready = !endOfFrame && _frameCount >= co._frame && _time >= co._until - 1E-05; break;
                    case 2: ready = endOfFrame && _frameCount >= co._frame; break;
                    case 3: ready = !endOfFrame && co._waitFor._done; break;
                    default: ready = !endOfFrame && _frameCount >= co._frame; break;
                }
                if (ready) Advance(co);
            }
            _coroutines.RemoveAll(c => c._done);
        }

        // ---- destroy -------------------------------------------------------------------------

        internal static void Destroy(Object obj, float t)
        {
            if (Object.IsNull(obj)) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            _destroys.Add(new KeyValuePair<Object, double>(obj, _time + Math.Max(0f, t)));
        }

        static void FlushDestroys()
        {
            while (true)
            {
                List<Object> due = new List<Object>();
                _destroys.RemoveAll(d =>
                {
                    if (d.Value > _time + 1E-05) return false;
                    due.Add(d.Key);
                    return true;
                });
                if (due.Count == 0) break;
                foreach (Object o in due) DestroyNow(o);
                Cleanup();
            }
        }

        /// <summary>Destroys at once: OnDestroy for awoken behaviours, then the object, its children and their coroutines.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is Component c)
            {
                if (c is Transform) return;
                if (c is MonoBehaviour mb && mb._awoken) SendMessage(mb, "OnDestroy");
                c._destroyed = true;
                if (c._gameObject != null) c._gameObject._components.Remove(c);
                if (c is MonoBehaviour owner) StopCoroutines(owner, null, true);
                return;
            }
            if (!(obj is GameObject go))
            {
                obj._destroyed = true;
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go._transform, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component comp in g._components.ToArray())
                {
                    if (comp is MonoBehaviour mb && mb._awoken && !mb._destroyed) SendMessage(mb, "OnDestroy");
                }
            }
            foreach (GameObject g in tree)
            {
                g._destroyed = true;
                foreach (Component comp in g._components) comp._destroyed = true;
            }
            foreach (Coroutine co in _coroutines)
            {
                if (co._owner._destroyed) co._done = true;
            }
            Transform parent = go._transform._parent;
            if (parent != null) parent._children.Remove(go._transform);
        }

        static void Cleanup()
        {
            _objects.RemoveAll(o => o._destroyed);
            _behaviours.RemoveAll(b => b._destroyed);
        }

        // ---- scenes --------------------------------------------------------------------------

        internal static void LoadScene(string name, LoadSceneMode mode)
        {
            if (name == null || !_scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings (no builder is registered).");
                return;
            }
            _loads.Add(new KeyValuePair<string, LoadSceneMode>(name, mode));
        }

        static void ProcessLoads()
        {
            KeyValuePair<string, LoadSceneMode>[] loads = _loads.ToArray();
            _loads.Clear();
            foreach (KeyValuePair<string, LoadSceneMode> load in loads)
            {
                if (load.Value == LoadSceneMode.Single)
                {
                    foreach (GameObject go in _objects.ToArray())
                    {
                        if (!go._destroyed && go._transform._parent == null && go._scene != DontDestroyScene) DestroyNow(go);
                    }
                    Cleanup();
                    _loadedScenes.Clear();
                    _activeScene = load.Key;
                }
                _loadedScenes.Add(load.Key);
                _buildingScene = load.Key;
                BeginDefer();
                try
                {
                    _scenes[load.Key]();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    _buildingScene = null;
                    EndDefer();
                }
            }
        }

        internal static bool UnloadScene(string name)
        {
            bool found = _loadedScenes.Remove(name);
            foreach (GameObject go in _objects.ToArray())
            {
                if (go._destroyed || go._transform._parent != null || go._scene != name) continue;
                DestroyNow(go);
                found = true;
            }
            Cleanup();
            return found;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>How a scene is loaded.</summary>
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    /// <summary>Loads the scenes registered with Host.RegisterScene; a load takes effect at the end of the frame.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Runtime.LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Runtime.LoadScene(sceneName, mode); }

        /// <summary>Destroys the objects of that scene at once.</summary>
        public static bool UnloadScene(string sceneName) { return Runtime.UnloadScene(sceneName); }
    }
}
