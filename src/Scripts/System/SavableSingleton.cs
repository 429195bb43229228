/*
 * Keeps one lazily created instance of T, stored as JSON in PlayerPrefs under the type's name.
 * Instance loads on first access, Save writes the current state, and Reset deletes the stored
 * entry and starts a new instance.
 */
using UnityEngine;

/// <summary>
/// PlayerPrefs に JSON で保存するシングルトン(キーは型名)
/// </summary>
public abstract class SavableSingleton<T> where T : SavableSingleton<T>, new()
{
    private static T _instance;

    private static string Key
    {
        get { return typeof(T).Name; }
    }

    /// <summary>
    /// 現在のインスタンス(初めて使われたときに保存データを読み込む)
    /// </summary>
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                Load();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 現在のインスタンスを保存する
    /// </summary>
    public static void Save()
    {
        // Saving goes through Instance, so a save before any access first loads the stored data
        // and writes it back.
        PlayerPrefs.SetString(Key, JsonUtility.ToJson(Instance));
    }

    /// <summary>
    /// 保存されたインスタンスを読み込む(保存がなければ新しいインスタンス)
    /// </summary>
    public static void Load()
    {
        // With no stored key, or if deserializing yields null, a new default T is used instead.
        _instance = PlayerPrefs.HasKey(Key) ? JsonUtility.FromJson<T>(PlayerPrefs.GetString(Key)) : null;
        if (_instance == null)
        {
            _instance = new T();
        }
    }

    /// <summary>
    /// 保存を削除し、新しいインスタンスにする
    /// </summary>
    public static void Reset()
    {
        PlayerPrefs.DeleteKey(Key);
        _instance = new T();
    }
}
