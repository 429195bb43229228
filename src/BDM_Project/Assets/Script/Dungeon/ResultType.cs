/// <summary>
/// ダンジョンの結果
/// </summary>
public enum ResultType
{
    /// <summary>ダンジョンクリア</summary>
    DungeonClear,
    /// <summary>プレイヤー死亡</summary>
    DungeonFailed,
}
