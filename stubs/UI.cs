// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events) and EventSystems types, written from
// this project's callers. They hold the state the game sets and reads; nothing is drawn. Not Unity's code.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>A parameterless callback.</summary>
    public delegate void UnityAction();

    /// <summary>A list of callbacks run in order by <see cref="Invoke"/>.</summary>
    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            if (call != null) _listeners.Add(call);
        }

        public void RemoveListener(UnityAction call) { _listeners.RemoveAll(l => l == call); }
        public void RemoveAllListeners() { _listeners.Clear(); }

        /// <summary>Calls every listener (those added while invoking wait for the next Invoke).</summary>
        public void Invoke()
        {
            foreach (UnityAction listener in _listeners.ToArray()) listener();
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>A UI element with a colour (stored exactly as given).</summary>
    public class Graphic : MonoBehaviour
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    /// <summary>A text label (null is stored as "").</summary>
    public class Text : Graphic
    {
        [SerializeField] string _text = "";

        public string text { get { return _text; } set { _text = value ?? ""; } }
    }

    /// <summary>An image showing a sprite.</summary>
    public class Image : Graphic
    {
        [field: SerializeField] public Sprite sprite { get; set; }
    }

    /// <summary>A UI control that can be made non-interactable.</summary>
    public class Selectable : MonoBehaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;
    }

    /// <summary>A button; the host "clicks" it with onClick.Invoke().</summary>
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [field: SerializeField] public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    /// <summary>An on/off toggle.</summary>
    public class Toggle : Selectable
    {
        [field: SerializeField] public bool isOn { get; set; } = true;
    }

    /// <summary>A text input (null is stored as "").</summary>
    public class InputField : Selectable
    {
        [SerializeField] string _text = "";

        public string text { get { return _text; } set { _text = value ?? ""; } }
    }

    /// <summary>A slider over [0, 1]; the value is clamped.</summary>
    public class Slider : Selectable
    {
        [SerializeField] float _value;

        public float value { get { return _value; } set { _value = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Inspector-wired pointer events (none are raised here).</summary>
    public class EventTrigger : MonoBehaviour { }
}
