/*
 * Finds a GameObject by name, tag, child name or a given parent, and searches again whenever the
 * stored reference reads as null, for example after the object is destroyed. The search settings
 * are fixed at construction.
 */
using UnityEngine;

/// <summary>
/// 一度探した GameObject を保持する(生成時に探し、破棄されていたら探し直す)
/// </summary>
public class CacheGameObject
{
    private readonly FindType _type;
    private readonly string _name;
    private readonly Transform _parent;
    private GameObject _cache;

    /// <summary>
    /// 探し方・名前・親を指定して探す
    /// </summary>
    public CacheGameObject(FindType type, string name, Transform parent = null)
    {
        _type = type;
        _name = name;
        _parent = parent;
        _cache = Find();
    }

    /// <summary>
    /// 保持している GameObject
    /// </summary>
    public GameObject cache
    {
        get
        {
            // Unity's null check is true for destroyed objects, which triggers the new search. A
            // search that keeps failing is repeated on every access.
            if (_cache == null)
            {
                _cache = Find();
            }
            return _cache;
        }
    }

    // 探し方に従って GameObject を探す(見つからなければ null)
    private GameObject Find()
    {
        switch (_type)
        {
            case FindType.Find:
                return GameObject.Find(_name);
            case FindType.WithTag:
                return GameObject.FindWithTag(_name);
            case FindType.FindChild:
                Transform child = _parent != null ? _parent.Find(_name) : null;
                return child != null ? child.gameObject : null;
            default:
                return _parent != null ? _parent.gameObject : null;
        }
    }
}
