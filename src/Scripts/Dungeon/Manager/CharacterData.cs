using UnityEngine;

/// <summary>
/// キャラクター(プレイヤー・敵)の基本データ
/// </summary>
public class CharacterData : ScriptableObject
{
    [SerializeField]
    private string _unitID;

    /// <summary>基本攻撃力</summary>
    public int UnitAtk;
    /// <summary>基本防御力</summary>
    public int UnitDef;
    /// <summary>基本HP</summary>
    public int UnitHp;
    /// <summary>1ターンの行動回数</summary>
    public int ActionOfNum;
    /// <summary>倒したときに落とすお金</summary>
    public int AmountMoney;
    /// <summary>倒したときの経験値</summary>
    public int EXP;
    /// <summary>キャラクターのプレハブ</summary>
    public GameObject Prefab;

    /// <summary>
    /// ユニットID(例: "e100_000"。"e100" は 2x2 の大きな敵)
    /// </summary>
    public string UnitID()
    {
        return _unitID;
    }
}
