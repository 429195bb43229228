using UnityEngine;

// キャラクターの影に関し操作
public class ShadowController : MonoBehaviour {
    const float _defaultShadowHeight = 0.1f;
    const float _defaultItemShadowHeight = -1.0f;
    GameObject _target;
    bool onItem;

    public GameObject Target
    {
        set { _target = value; }
    }

    void Awake()
    {
        Vector3 pos = transform.position;
        // This offset applies only before a target is set; SetPosition then assigns y absolutely.
        pos.y += _defaultShadowHeight;
        transform.position = pos;
        onItem = false;
    }

    void Update()
    {
        SetPosition();
    }

    // 影の追従
    public void SetPosition()
    {
        if (_target != null)
        {
            // On an item the shadow sits at y -1 instead of 0.1.
            if (!onItem)
            {
                Vector3 pos = _target.transform.position;
                pos.y = _defaultShadowHeight;
                transform.position = pos;
            }
            else
            {
                Vector3 pos = _target.transform.position;
                pos.y = _defaultItemShadowHeight;
                transform.position = pos;
            }
        }
    }

    public void SetPosition(Vector3 pos)
    {
        if (_target != null)
        {
            if (!onItem)
            {
                pos.y = _defaultShadowHeight;
                transform.position = pos;
            }
            else
            {
                pos.y = _defaultItemShadowHeight;
                transform.position = pos;
            }
        }
    }

    public void ItemSet()
    {
        // onItem is set here and cleared only in Awake, so the item height stays for the rest of
        // this object's life.
        onItem = true;
        Vector3 pos = transform.position;
        pos.y += _defaultItemShadowHeight;
        transform.position = pos;
    }
}
