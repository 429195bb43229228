/*
 * Holds one costume's display name, preview prefab, base attack, defence and HP, plus the mesh,
 * materials, scale and position for each body part. GenerateStatus turns the base stats into the
 * player's costume data through the costume formulas, and Trace gives a copy to edit without
 * touching the stored one.
 */
using System;
using UnityEngine;

/// <summary>
/// 一つのコスチューム(見た目と基本ステータス)
/// </summary>
[Serializable]
public class CostumeParams
{
    /// <summary>表示名</summary>
    public string Name;
    /// <summary>プレビュー用のキャラクター</summary>
    public GameObject Prefab;
    /// <summary>攻撃力</summary>
    public int Attack;
    /// <summary>防御力</summary>
    public int Defence;
    /// <summary>HP</summary>
    public int HP;

    /// <summary>頭のメッシュ</summary>
    public Mesh HeadMesh;
    /// <summary>体のメッシュ</summary>
    public Mesh BodyMesh;
    /// <summary>左足のメッシュ</summary>
    public Mesh L_FootMesh;
    /// <summary>右足のメッシュ</summary>
    public Mesh R_FootMesh;
    /// <summary>右手のメッシュ</summary>
    public Mesh HandMesh_R;
    /// <summary>左手のメッシュ</summary>
    public Mesh HandMesh_L;

    /// <summary>頭のマテリアル</summary>
    public Material[] HeadMaterial;
    /// <summary>体のマテリアル</summary>
    public Material[] BodyMaterial;
    /// <summary>左足のマテリアル</summary>
    public Material[] L_FootMaterial;
    /// <summary>右足のマテリアル</summary>
    public Material[] R_FootMaterial;
    /// <summary>両手のマテリアル</summary>
    public Material[] HandMaterial;

    /// <summary>頭のスケール</summary>
    public Vector3 HeadScale;
    /// <summary>頭の位置</summary>
    public Vector3 HeadPosition;
    /// <summary>体のスケール</summary>
    public Vector3 BodyScale;
    /// <summary>左足のスケール</summary>
    public Vector3 L_FootScale;
    /// <summary>左足の位置</summary>
    public Vector3 L_FootPosition;
    /// <summary>右足のスケール</summary>
    public Vector3 R_FootScale;
    /// <summary>右足の位置</summary>
    public Vector3 R_FootPosition;
    /// <summary>右手の位置</summary>
    public Vector3 HandPos_R;
    /// <summary>左手の位置</summary>
    public Vector3 HandPos_L;

    /// <summary>
    /// コスチュームのステータスを CostumeATK/DEF/HP の式で計算し、名前と一緒にプレイヤーのコスチュームデータに入れる
    /// (式の [cosATK] などはこのコスチュームの基本値。番号は Player.ChangeCostume が続けて入れる)
    /// </summary>
    public void GenerateStatus()
    {
        // Name and the base stats are written into the player's costume data before the formulas
        // run, and the three formula results then replace those base stats.
        CostumeInfo costume = GameData._PlayerStatus.CostumeData;
        costume.EquipName = Name;
        costume.Atk = Attack;
        costume.Def = Defence;
        costume.HP = HP;

        // Each result is cast to int, which truncates toward zero, so a formula value of 12.9 is
        // stored as 12 and -0.5 as 0.
        int atk = (int)FormulaCalc.Eval(CSVFormula.GetFormula(FormulaLabel.CostumeATK.ToString()));
        int def = (int)FormulaCalc.Eval(CSVFormula.GetFormula(FormulaLabel.CostumeDEF.ToString()));
        int hp = (int)FormulaCalc.Eval(CSVFormula.GetFormula(FormulaLabel.CostumeHP.ToString()));
        costume.Atk = atk;
        costume.Def = def;
        costume.HP = hp;
    }

    /// <summary>
    /// 元のデータを変更しないための複製
    /// </summary>
    public static CostumeParams Trace(CostumeParams source)
    {
        // MemberwiseClone is shallow: ints, strings and Vector3 values are copied, but the Prefab,
        // meshes and material arrays are shared, so replacing an element of HeadMaterial on the
        // copy also changes the source.
        return (CostumeParams)source.MemberwiseClone();
    }
}
