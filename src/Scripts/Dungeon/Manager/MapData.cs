using UnityEngine;

/// <summary>
/// 一つのダンジョン(マップの種類)のデータ
/// </summary>
public class MapData : ScriptableObject
{
    /// <summary>マップの種類の番号(DungeonData.mapData の添字)</summary>
    public int mapTypeID;
    /// <summary>床のマップチップ(0 と 1 から選ぶ)</summary>
    public GameObject[] MapChips;
    /// <summary>障害物</summary>
    public GameObject[] Obstracles;
    /// <summary>出現する敵(enemyPercent の Percent と同じ並び)</summary>
    public CharacterData[] EnemyDatas;
    /// <summary>階層ごとの敵の出現率(Turn の昇順)</summary>
    public EnemyPercent[] enemyPercent;
    /// <summary>宝箱から出る武器の番号の下限</summary>
    public int weakWeaponNum;
    /// <summary>宝箱から出る武器の番号の上限(含まない)</summary>
    public int strongWeaponNum;
    /// <summary>宝箱から出る盾の番号の下限</summary>
    public int weakShieldNum;
    /// <summary>宝箱から出る盾の番号の上限(含まない)</summary>
    public int strongShieldNum;
    /// <summary>宝箱から出るコスチュームの番号の下限</summary>
    public int costumeMinNum;
    /// <summary>宝箱から出るコスチュームの番号の上限(含まない)</summary>
    public int costumeMaxNum;

    /// <summary>
    /// マップ名(アセット名。Resources の Map/マップ名/ フォルダと同じ)
    /// </summary>
    public string GetMapName()
    {
        return name;
    }
}
