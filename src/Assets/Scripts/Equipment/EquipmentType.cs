/// <summary>
/// 装備の種類(名前は画面に表示される)
/// </summary>
public enum EquipmentType
{
    /// <summary>武器</summary>
    Weapon,
    /// <summary>盾</summary>
    Shield,
}
