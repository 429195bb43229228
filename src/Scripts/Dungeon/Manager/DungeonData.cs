using UnityEngine;

/// <summary>
/// ダンジョン全体のデータ
/// </summary>
public class DungeonData : ScriptableObject
{
    /// <summary>各ダンジョンのマップデータ(mapData[i].mapTypeID == i)</summary>
    public MapData[] mapData;
    /// <summary>プレイヤーのデータ</summary>
    public CharacterData playerData;
}
