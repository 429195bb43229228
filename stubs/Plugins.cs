// Stand-in for the plug-ins iTween (global class) and Kender.uGUI.ComboBox, written from this project's
// callers. It is not the plug-ins' code.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Tweens of position, rotation, scale or a plain value, run in game time by a component on the target
/// (so a tween dies with its object). A new tween of the same kind on the same object replaces the old one.
/// </summary>
public class iTween : MonoBehaviour
{
    /// <summary>Easing curves (the real formulas).</summary>
    public enum EaseType
    {
        /// <summary>
        /// Only these thirteen curves exist here, while iTween's own EaseType also has names such
        /// as easeInQuart, easeOutBounce, spring and punch. A string easetype with one of those
        /// names fails Enum.TryParse in Launch, which logs an error and falls back to the default
        /// ease.
        /// </summary>
        easeInQuad, easeOutQuad, easeInOutQuad,
        easeInCubic, easeOutCubic, easeInOutCubic,
        easeInSine, easeOutSine, easeInOutSine,
        easeInExpo, easeOutExpo, easeInOutExpo,
        linear
    }

    string _kind;
    Vector3 _from;
    Vector3 _to;
    float _duration;
    float _elapsed;
    EaseType _ease;
    string _onUpdate;
    GameObject _onUpdateTarget;
    bool _stopped;

    /// <summary>A Hashtable from alternating keys and values.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0) Debug.LogError("iTween.Hash: an odd number of arguments.");
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    /// <summary>Moves to "position" (world), with "x"/"y"/"z" replacing single axes; default ease easeOutExpo.</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        if (target == null) return;
        args = Clean(args);
        Vector3 from = target.transform.position;
        Launch(target, "move", from, Target(args, "position", from), args, EaseType.easeOutExpo);
    }

    /// <summary>Turns to the world Euler angles "rotation" / "x", "y", "z" along the shortest way.</summary>
    public static void RotateTo(GameObject target, Hashtable args)
    {
        if (target == null) return;
        args = Clean(args);
        Vector3 from = target.transform.eulerAngles;
        Vector3 to = Target(args, "rotation", from);
        to = new Vector3(from.x + Delta(from.x, to.x), from.y + Delta(from.y, to.y), from.z + Delta(from.z, to.z));
        Launch(target, "rotate", from, to, args, EaseType.easeOutExpo);
    }

    /// <summary>Scales (local scale) to "scale" / "x", "y", "z".</summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        if (target == null) return;
        args = Clean(args);
        Vector3 from = target.transform.localScale;
        Launch(target, "scale", from, Target(args, "scale", from), args, EaseType.easeOutExpo);
    }

    /// <summary>Each frame, calls the "onupdate" method with the current value on every script of "onupdatetarget" (default: the target); default ease linear.</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        if (target == null) return;
        args = Clean(args);
        float from = args["from"] is float f ? f : 0f;
        float to = args["to"] is float t ? t : 0f;
        iTween tween = Launch(target, "value", new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), args, EaseType.linear);
        tween._onUpdate = args["onupdate"] as string;
        tween._onUpdateTarget = args["onupdatetarget"] as GameObject;
    }

    static Hashtable Clean(Hashtable args)
    {
        Hashtable clean = new Hashtable();
        foreach (DictionaryEntry e in args)
        {
            object v = e.Value;
            if (v is int || v is double || v is long) v = Convert.ToSingle(v);
            clean[e.Key.ToString().ToLowerInvariant()] = v;
        }
        return clean;
    }

    static Vector3 Target(Hashtable args, string key, Vector3 current)
    {
        Vector3 v = current;
        if (args[key] is Vector3 p) v = p;
        else if (args[key] is Transform t) v = key == "position" ? t.position : key == "rotation" ? t.eulerAngles : t.localScale;
        if (args["x"] is float x) v.x = x;
        if (args["y"] is float y) v.y = y;
        if (args["z"] is float z) v.z = z;
        return v;
    }

    static float Delta(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return d;
    }

    static iTween Launch(GameObject target, string kind, Vector3 from, Vector3 to, Hashtable args, EaseType defaultEase)
    {
        foreach (Component c in target._components.ToArray())
        {
            if (c is iTween old && old._kind == kind && !old._stopped)
            {
                old._stopped = true;
                Destroy(old);
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween._kind = kind;
        tween._from = from;
        tween._to = to;
        // Only "time" and "easetype" are read from the arguments, apart from the kind-specific
        // keys. Keys that iTween honours, such as "delay", "oncomplete", "looptype", "islocal" and
        // "ignoretimescale", are accepted but have no effect in this stub.
        tween._duration = args["time"] is float time ? time : 1f;
        tween._ease = defaultEase;
        object ease = args["easetype"];
        if (ease is EaseType e) tween._ease = e;
        else if (ease is string name && !Enum.TryParse(name, true, out tween._ease))
        {
            Debug.LogError("iTween: unknown easetype '" + name + "'");
            tween._ease = defaultEase;
        }
        return tween;
    }

    void Update()
    {
        if (_stopped) return;
        _elapsed += Time.deltaTime;
        float t = _duration <= 0f ? 1f : Mathf.Clamp01(_elapsed / _duration);
        float f = t >= 1f ? 1f : Ease(_ease, t);
        if (t >= 1f)
        {
            _stopped = true;
            Destroy(this);
        }
        Vector3 v = _from + (_to - _from) * f;
        if (_kind == "move") transform.position = v;
        else if (_kind == "rotate") transform.eulerAngles = v;
        else if (_kind == "scale") transform.localScale = v;
        else SendUpdate(v.x);
    }

    void SendUpdate(float value)
    {
        if (string.IsNullOrEmpty(_onUpdate)) return;
        GameObject target = _onUpdateTarget == null ? gameObject : _onUpdateTarget;
        foreach (Component c in target._components.ToArray())
        {
            if (!(c is MonoBehaviour)) continue;
            for (Type type = c.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo m = type.GetMethod(_onUpdate, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(float) }, null);
                if (m == null) continue;
                m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, new object[] { value }, null);
                break;
            }
        }
    }

    static float Ease(EaseType ease, float t)
    {
        const float HalfPi = Mathf.PI / 2f;
        switch (ease)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return -t * (t - 2f);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return (t - 1f) * (t - 1f) * (t - 1f) + 1f;
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * HalfPi);
            case EaseType.easeOutSine: return Mathf.Sin(t * HalfPi);
            case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
            case EaseType.easeInExpo: return (float)Math.Pow(2, 10 * (t - 1f));
            case EaseType.easeOutExpo: return 1f - (float)Math.Pow(2, -10 * t);
            case EaseType.easeInOutExpo: return t < 0.5f ? 0.5f * (float)Math.Pow(2, 10 * (2f * t - 1f)) : 0.5f * (2f - (float)Math.Pow(2, -10 * (2f * t - 1f)));
            default: return t;
        }
    }
}

namespace Kender.uGUI
{
    /// <summary>A drop-down list; setting <see cref="SelectedIndex"/> outside [0, Items.Length) is ignored, as in the plug-in.</summary>
    public class ComboBox : MonoBehaviour
    {
        public string[] Items = new string[0];
        [SerializeField] int _selectedIndex;

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (Items != null && value >= 0 && value < Items.Length) _selectedIndex = value;
            }
        }
    }
}
