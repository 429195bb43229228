// Stand-in for Unity's Transform, RectTransform and RectTransformUtility, written from this project's callers.
// It is not Unity's code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Position, rotation and scale of a GameObject, composed through the parent chain; enumerates its direct children.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Vector3 _localPosition = Vector3.zero;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }

        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }

        /// <summary>World rotation as Euler angles in [0, 360).</summary>
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        /// <summary>The parent; setting it keeps the world position, rotation and (as far as possible) scale.</summary>
        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public int childCount { get { return _children.Count; } }

        public Transform GetChild(int index) { return _children[index]; }

        internal Transform root
        {
            get
            {
                Transform t = this;
                while (t._parent != null) t = t._parent;
                return t;
            }
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return _parent == null ? q : _parent.TransformPoint(q);
        }

        internal Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 p = _parent == null ? world : _parent.InverseTransformPoint(world);
            Vector3 l = Quaternion.Inverse(_localRotation) * (p - _localPosition);
            return new Vector3(Div(l.x, _localScale.x), Div(l.y, _localScale.y), Div(l.z, _localScale.z));
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        internal void SetParent(Transform newParent, bool keepWorld)
        {
            if (ReferenceEquals(newParent, _parent)) return;
            for (Transform a = newParent; a != null; a = a._parent)
            {
                if (ReferenceEquals(a, this))
                {
                    Debug.LogError("Cannot make " + name + " a child of itself or of its own child.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = _gameObject.activeInHierarchy;
            string oldScene = Runtime.SceneOf(_gameObject);
            if (_parent != null) _parent._children.Remove(this);
            _parent = newParent;
            if (newParent != null) newParent._children.Add(this);
            else _gameObject._scene = oldScene;
            if (keepWorld)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                _localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            Runtime.ActiveChanged(_gameObject, wasActive);
        }

        /// <summary>The descendant at the relative path "a/b/c" (inactive ones included), or null.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t._children)
                {
                    if (c._gameObject.name == part) { next = c; break; }
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        /// <summary>Same as <see cref="Find"/>.</summary>
        public Transform FindChild(string n) { return Find(n); }

        public void LookAt(Transform target) { LookAt(target.position); }

        /// <summary>Turns the forward axis toward the point, with the world up as up.</summary>
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.magnitude < 1E-06f) return;
            rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        /// <summary>Rotates in local space: localRotation = localRotation * Euler(eulers).</summary>
        public void Rotate(Vector3 eulers) { _localRotation = _localRotation * Quaternion.Euler(eulers); }

        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

        /// <summary>Enumerates the direct children in order.</summary>
        public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }
    }

    /// <summary>The Transform of a UI object; anchoredPosition is the local x and y (anchors at the parent's centre).</summary>
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return new Vector2(_localPosition.x, _localPosition.y); }
            set { _localPosition = new Vector3(value.x, value.y, _localPosition.z); }
        }
    }

    /// <summary>Screen-to-UI conversions.</summary>
    public static class RectTransformUtility
    {
        /// <summary>The screen point relative to the rectangle's screen position (the camera's projection, or the raw position for an overlay canvas).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 origin = cam == null ? rect.position : cam.WorldToScreenPoint(rect.position);
            Vector3 scale = rect.lossyScale;
            localPoint = new Vector2((screenPoint.x - origin.x) / (scale.x == 0f ? 1f : scale.x), (screenPoint.y - origin.y) / (scale.y == 0f ? 1f : scale.y));
            return true;
        }
    }
}
