using UnityEngine;

/// <summary>
/// 宝箱から出る装備の一覧
/// </summary>
public class EquipList : ScriptableObject
{
    /// <summary>武器(弱い順)</summary>
    public EquipData[] weaponList;
    /// <summary>盾(弱い順)</summary>
    public EquipData[] shieldList;
}
