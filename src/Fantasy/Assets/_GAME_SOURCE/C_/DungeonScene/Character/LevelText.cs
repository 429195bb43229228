using UnityEngine;

/// <summary>
/// プレイヤーのレベル表示（Player._levelText の型）。
/// その唯一の参照は使われていない private フィールドなので、メンバーは持たない。
/// </summary>
public class LevelText : MonoBehaviour
{
}
