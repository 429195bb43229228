using System;

/// <summary>
/// ある階層から使われる敵の出現率
/// </summary>
[Serializable]
public class EnemyPercent
{
    /// <summary>この出現率を使い始める階層</summary>
    public int Turn;
    /// <summary>MapData.EnemyDatas それぞれの出現率(%)</summary>
    public int[] Percent;
    /// <summary>大きな敵を出してよいか</summary>
    public bool InstanceBigEnemy;
}
