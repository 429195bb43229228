/// <summary>
/// ダンジョン生成とドロップの定数(ゲームとバッチで共通)
/// </summary>
public static class TDDefine
{
    /// <summary>1部屋の敵の基本数</summary>
    public const int MAX_ENEMY = 3;
    /// <summary>1部屋のアイテムの基本数(0番目は鍵、1番目は宝箱、残りは木箱)</summary>
    public const int MAX_ITEM = 3;
    /// <summary>1部屋の回復アイテム数</summary>
    public const int MAX_RECOVERY = 1;
    /// <summary>1部屋の障害物の基本数</summary>
    public const int MAX_OBSTACLE = 2;
    /// <summary>1部屋の鍵の数</summary>
    public const int MAX_KEY = 1;
    /// <summary>敵部屋・アイテム部屋・障害物部屋で増える数</summary>
    public const int ADD_NUMBER = 2;
    /// <summary>通常部屋の重み</summary>
    public const int NORMAL_ROOM_PER = 60;
    /// <summary>敵部屋(とアイテム部屋)の重み</summary>
    public const int ENEMY_ROOM_PER = 15;
    /// <summary>障害物部屋の重み</summary>
    public const int OBSTACLE_ROOM_PER = 10;
    /// <summary>ボス部屋に入るのに必要なボスソウル数</summary>
    public const int MAX_BOSS_SOUL = 3;
    /// <summary>1部屋にボスソウルが出る確率(%)</summary>
    public const int BOSS_SOUL_PERSENT = 40;
    /// <summary>宝箱から武器が出る確率(%)</summary>
    public const int WEAPON_RATE = 40;
    /// <summary>宝箱から盾が出る確率(%)</summary>
    public const int SHIELD_RATE = 40;
    /// <summary>宝箱からコスチュームが出る確率(%)</summary>
    public const int COSTUME_RATE = 20;
}
