using System;

/// <summary>
/// 列挙型の要素数
/// </summary>
public static class EnumSize<T> where T : struct
{
    /// <summary>
    /// T の要素数
    /// </summary>
    public static readonly int Count = Enum.GetValues(typeof(T)).Length;
}
