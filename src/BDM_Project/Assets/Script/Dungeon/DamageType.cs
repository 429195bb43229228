/// <summary>
/// ダメージの種類
/// </summary>
public enum DamageType
{
    /// <summary>通常攻撃</summary>
    NORMAL,
    /// <summary>クリティカル</summary>
    CRITICAL,
    /// <summary>ガード(ダメージ0)</summary>
    GUARD,
}
