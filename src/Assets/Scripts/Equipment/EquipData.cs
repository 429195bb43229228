/*
 * Describes one piece of equipment as a ScriptableObject whose asset name doubles as the prefab
 * path under Resources/Equipment. GenerateInfo loads that prefab's EquipStatus and rolls a fresh
 * EquipInfo with a random two-part name and a level tied to the current floor and boss souls;
 * Trace clones the asset for editing.
 */
using UnityEngine;

/// <summary>
/// 一つの装備のデータ(アセット名は Resources/Equipment/ のプレハブ名と同じ)
/// </summary>
public class EquipData : ScriptableObject
{
    private const string PREFAB_ROOT = "Equipment/";

    // 装備レベルの幅とボスソウル1個あたりのレベル(EquipStatus.GenerateStatus と同じ)
    private const int LEVEL_RANGE = 3;
    private const int BOSS_SOUL_RATE = 3;

    /// <summary>攻撃力(バッチで使う)</summary>
    public float ATK;
    /// <summary>防御力(バッチで使う)</summary>
    public float DEF;
    /// <summary>装備変更ダイアログでの表示位置</summary>
    public EquipmentTransform dialogTransform;

    /// <summary>
    /// 装備名(アセット名)
    /// </summary>
    public string GetName
    {
        get { return name; }
    }

    /// <summary>
    /// この装備の新しい装備情報を作る(プレイヤーには登録しない)
    /// </summary>
    public EquipInfo GenerateInfo()
    {
        // The asset name must match a prefab that carries EquipStatus, or this lookup fails.
        EquipStatus status = GetPrefab(name).GetComponent<EquipStatus>();

        EquipInfo info = new EquipInfo();
        info.EquipObjPath = name;
        info.EquipType = status._equipmentType;
        info.EquipName = status._nameOne.GetRandom() + " of " + status._nameTwo.GetRandom();

        // 階層とボスソウル数からレベルを決める(DungeonManager の CurrentFloor / BossSoulMax と同じ値)
        int baseLevel = GameData._RoomData.Floor + GameData._RoomData.SoulMax * BOSS_SOUL_RATE;
        // Random.Range with ints excludes the maximum, hence the +1: Floor 2 and SoulMax 1 give a
        // base of 5 and a level from 2 to 8 inclusive.
        info.EquipLv = Random.Range(baseLevel - LEVEL_RANGE, baseLevel + LEVEL_RANGE + 1);
        if (info.EquipType == EquipmentType.Weapon)
        {
            info.Atk = status._addAttack + info.EquipLv;
        }
        else
        {
            info.Def = status._addDefence + info.EquipLv;
        }
        return info;
    }

    /// <summary>
    /// 装備のプレハブを読み込む
    /// </summary>
    public static GameObject GetPrefab(string name)
    {
        return Resources.Load<GameObject>(PREFAB_ROOT + name);
    }

    /// <summary>
    /// 元のアセットを変更しないための複製
    /// </summary>
    public static EquipData Trace(EquipData source)
    {
        // Instantiate gives the copy a (Clone) suffix, so the name is restored to keep GetName
        // matching the prefab path.
        EquipData copy = Instantiate(source);
        copy.name = source.name;
        return copy;
    }
}
