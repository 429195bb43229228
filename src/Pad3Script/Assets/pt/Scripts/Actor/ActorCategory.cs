namespace pt.Actor {
    /// <summary>
    /// アクターの種類(名前はイベント間で受け渡すハッシュテーブルのキーになる)
    /// </summary>
    public enum ActorCategory {
        /// <summary>未分類</summary>
        NONE,
        /// <summary>プレイヤー</summary>
        PLAYER,
        /// <summary>敵</summary>
        ENEMY,
        /// <summary>鍵</summary>
        KEY,
        /// <summary>回復アイテム</summary>
        RECOVERY,
        /// <summary>宝箱</summary>
        TREASURE_BOX,
        /// <summary>木箱</summary>
        WOOD_BOX,
        /// <summary>ボスソウル</summary>
        BOSS_SOUL,
    }
}
