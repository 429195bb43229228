namespace pt.Event
{
    /// <summary>
    /// バッチで発生するイベントの種類(名前はログに出力される)
    /// </summary>
    public enum EventCategory
    {
        /// <summary>イベントなし</summary>
        NONE,
        /// <summary>プレイヤーが敵に攻撃した</summary>
        ATTACK_TO_ENEMY,
        /// <summary>敵がプレイヤーに攻撃した</summary>
        ATTACK_FROM_ENEMY,
        /// <summary>コスチューム変更</summary>
        CHANGE_COSTUME,
        /// <summary>ダンジョン変更</summary>
        CHANGE_DUNGEON,
        /// <summary>盾変更</summary>
        CHANGE_SHIELD,
        /// <summary>武器変更</summary>
        CHANGE_WEAPON,
        /// <summary>プレイヤー死亡</summary>
        DEAD_PLAYER,
        /// <summary>敵死亡</summary>
        DEAD_ENEMY,
        /// <summary>ボスソウル取得</summary>
        GET_BOSS_SOUL,
        /// <summary>鍵取得</summary>
        GET_KEY,
        /// <summary>回復アイテム取得</summary>
        GET_RECOVER_ITEM,
        /// <summary>宝箱を開けた</summary>
        OPEN_TREASURE_BOX,
        /// <summary>木箱を開けた</summary>
        OPEN_WOOD_BOX,
        /// <summary>攻撃力上昇</summary>
        PARAM_UP_ATK,
        /// <summary>防御力上昇</summary>
        PARAM_UP_DEF,
        /// <summary>HP上昇</summary>
        PARAM_UP_HP,
        /// <summary>プレイヤー復活</summary>
        REBORN,
        /// <summary>階層アップ</summary>
        UP_FLOOR,
        /// <summary>ゲームを諦める</summary>
        ABANDON_GAME,
        /// <summary>敵の発生</summary>
        INSTANCE_ENEMY,
    }
}
