using System;

/// <summary>
/// 1キャラクター分のアニメーション情報：ステート名とその長さ（秒）
/// </summary>
[Serializable]
public class CharacterAnimParameter
{
    /// <summary>
    /// キャラクターID（BaseCharacter.ID）
    /// </summary>
    public string id;

    public string[] stateNames;

    /// <summary>
    /// stateNamesと同じ並びのステートの長さ（秒）
    /// </summary>
    public float[] stateLengths;
}
