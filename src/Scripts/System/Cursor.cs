using UnityEngine;

/// <summary>
/// カーソル 
/// </summary>
public class Cursor : MonoBehaviour
{
    public GameObject _target;
    float _radius = 0.05f;
    float _angle = 0f;
    float _speed = 0.2f;
    static Cursor instance;
    public static Cursor Instance
    {
        get
        {
            if (null == instance)
            {
                // Looked up once and cached after that.
                instance = (Cursor)FindObjectOfType(typeof(Cursor));
            }
            return instance;
        }
    }

    void Start()
    {
        _radius = 0.05f;
        _angle = 0f;
        _speed = 0.2f;
    }

    void Update()
    {
        // The cursor faces the camera every frame.
        transform.LookAt(SetCamera.Instance.gameObject.transform);

        if (_target != null)
        {
            // The target needs a child named "CursorPosition".
            var pos = _target.transform.FindChild("CursorPosition").position;
            transform.position = pos;

            foreach (MeshRenderer meshRenderer in GetComponentsInChildren<MeshRenderer>())
            {
                meshRenderer.enabled = true;
            }


        }
        else
        {
            foreach (MeshRenderer meshRenderer in GetComponentsInChildren<MeshRenderer>())
            {
                meshRenderer.enabled = false;
            }
        }
            // With a target set, the position is reset each frame, so the bob stays within ±0.05.
            // _angle grows 0.2 per frame, so one cycle takes about 31 frames.
            Vector3 pos2 = transform.position;
            pos2.y = transform.position.y + Mathf.Sin(_angle) * _radius;
            transform.position = pos2;

            _angle += _speed;
        

    }

    public void SetTarget(GameObject target)
    {
        _target = target;
    }

    public void RemoveTarget()
    {
        _target = null;
    }
}
