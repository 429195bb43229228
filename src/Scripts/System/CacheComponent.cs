/*
 * Wraps a CacheGameObject and keeps the T component found on it. The lookup is repeated whenever
 * the stored reference compares equal to null, as Unity reports for destroyed objects.
 * FindAllInChildren builds one wrapper per component found under a named object, each bound to
 * that component's own transform.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一度探したコンポーネントを保持する(生成時に探し、破棄されていたら探し直す)
/// </summary>
public class CacheComponent<T> where T : Component
{
    private readonly CacheGameObject _object;
    private T _cache;

    /// <summary>
    /// 探し方・名前・親を指定して、見つけた GameObject のコンポーネントを取る
    /// </summary>
    public CacheComponent(FindType type, string name, Transform parent = null)
    {
        _object = new CacheGameObject(type, name, parent);
        _cache = Resolve();
    }

    /// <summary>
    /// 保持しているコンポーネント
    /// </summary>
    public T cache
    {
        get
        {
            if (_cache == null)
            {
                _cache = Resolve();
            }
            return _cache;
        }
    }

    /// <summary>
    /// path の GameObject とその子孫にある T をヒエラルキー順にすべて取る
    /// </summary>
    public static List<CacheComponent<T>> FindAllInChildren(string path)
    {
        List<CacheComponent<T>> result = new List<CacheComponent<T>>();
        GameObject root = GameObject.Find(path);
        if (root != null)
        {
            foreach (T component in root.GetComponentsInChildren<T>())
            {
                // FindType.Transform with an empty name falls to the default branch of
                // CacheGameObject.Find, which returns the parent's own GameObject. If one object
                // holds two T components, both wrappers resolve to the first one.
                result.Add(new CacheComponent<T>(FindType.Transform, string.Empty, component.transform));
            }
        }
        return result;
    }

    private T Resolve()
    {
        GameObject obj = _object.cache;
        return obj != null ? obj.GetComponent<T>() : null;
    }
}
