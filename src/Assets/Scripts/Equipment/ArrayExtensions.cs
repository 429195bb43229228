using UnityEngine;

/// <summary>
/// 配列の拡張メソッド
/// </summary>
public static class ArrayExtensions
{
    /// <summary>
    /// 配列からランダムに一つ選ぶ
    /// </summary>
    public static T GetRandom<T>(this T[] array)
    {
        return array[Random.Range(0, array.Length)];
    }
}
