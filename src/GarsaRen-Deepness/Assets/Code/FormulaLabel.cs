/// <summary>
/// 式の種類(名前が CSV/Formula の Label 列になる)
/// </summary>
public enum FormulaLabel
{
    /// <summary>プレイヤーの攻撃力</summary>
    PlayerATK,
    /// <summary>プレイヤーの防御力</summary>
    PlayerDEF,
    /// <summary>プレイヤーの最大HP</summary>
    PlayerHP,
    /// <summary>敵の攻撃力</summary>
    EnemyATK,
    /// <summary>敵の防御力</summary>
    EnemyDEF,
    /// <summary>敵の最大HP</summary>
    EnemyHP,
    /// <summary>コスチュームの攻撃力</summary>
    CostumeATK,
    /// <summary>コスチュームの防御力</summary>
    CostumeDEF,
    /// <summary>コスチュームのHP</summary>
    CostumeHP,
    /// <summary>武器の攻撃力</summary>
    Weapon,
    /// <summary>盾の防御力</summary>
    Shield,
    /// <summary>攻撃のダメージ</summary>
    Damage,
}
