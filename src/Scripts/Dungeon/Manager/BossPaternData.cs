using System;

/// <summary>
/// 一つのボス部屋の配置
/// </summary>
[Serializable]
public class BossPaternData
{
    /// <summary>番号(BossPatern.dataArray の添字)</summary>
    public int ID;
    /// <summary>このボス部屋のダンジョン</summary>
    public MapData Map;
    /// <summary>出現する敵</summary>
    public CharacterData[] Enemynum;
    /// <summary>敵を置くマップチップの X 座標(MapChipManager.GetMapChip の x)</summary>
    public int[] X;
    /// <summary>敵を置くマップチップの Y 座標(MapChipManager.GetMapChip の y)</summary>
    public int[] Y;
}
