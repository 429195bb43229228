using UnityEngine;

/// <summary>
/// ボス部屋の配置パターン(アセット名は BossPattern)
/// </summary>
public class BossPatern : ScriptableObject
{
    /// <summary>ダンジョンごとのボス部屋(ID は添字と同じ)</summary>
    public BossPaternData[] dataArray;
}
