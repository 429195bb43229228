using UnityEngine;

/// <summary>
/// シーン上に一つだけ置くコンポーネントの基底クラス
/// (Instance は最初に使われたときに探し、破棄されていたら探し直す。Awake は持たない)
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    /// <summary>
    /// シーン上のインスタンス(見つからなければ null)
    /// </summary>
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)FindObjectOfType(typeof(T));
            }
            return _instance;
        }
    }
}
