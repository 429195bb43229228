/// <summary>
/// キャラクターの行動から決まるイベントの種類
/// </summary>
public enum CharacterEventType
{
    /// <summary>何もしない</summary>
    SKIP,
    /// <summary>移動</summary>
    MOVE,
    /// <summary>攻撃</summary>
    ATTACK,
    /// <summary>必殺攻撃</summary>
    BURST_ATTACK,
    /// <summary>次の部屋へワープ</summary>
    WARP,
    /// <summary>扉を開ける</summary>
    OPEN_DOOR,
    /// <summary>鍵を取る</summary>
    GET_KEY,
    /// <summary>回復アイテムを取る</summary>
    GET_RECOVERY_ITEM,
    /// <summary>宝箱を開ける</summary>
    GET_TREASURE_BOX,
    /// <summary>ボスソウルを取る</summary>
    GET_BOSS_SOUL,
}
