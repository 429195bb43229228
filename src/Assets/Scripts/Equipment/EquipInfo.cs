using UnityEngine;

/// <summary>
/// Stats of one piece of equipment. The type defaults to Shield.
/// </summary>
public class EquipInfo
{
    private string _equipObjPath;

    private string _equipName;

    private int _equipLv;
    private int _Atk;
    private int _Def;

    private EquipmentType _type;

    public EquipInfo()
    {
        _equipObjPath = string.Empty;
        _equipName = string.Empty;
        _equipLv = 0;
        _Atk = 0;
        _Def = 0;
        _type = EquipmentType.Shield;
    }

    /// <summary>
    /// EquipType is kept, so a reset item still registers into the same slot.
    /// </summary>
    public void ResetInfo()
    {
        _equipObjPath = string.Empty;
        _equipName = string.Empty;
        _equipLv = 0;
        _Atk = 0;
        _Def = 0;
    }

    /// <summary>
    /// Stores this instance itself, so later changes to it show in the player status.
    /// </summary>
    public void RegistToPlayerStatus()
    {
        if (_type == EquipmentType.Weapon)
        {
            GameData._PlayerStatus.WeaponInfo = this;
        }
        else
        {
            GameData._PlayerStatus.ShieldInfo = this;
        }
    }

    public string EquipObjPath
    {
        get { return _equipObjPath; }
        set { _equipObjPath = value; }
    }
    public string EquipName
    {
        get { return _equipName; }
        set { _equipName = value; }
    }

    public int EquipLv
    {
        get { return _equipLv; }
        set { _equipLv = value; }
    }

    public int Atk
    {
        get { return _Atk; }
        set { _Atk = value; }
    }

    public int Def
    {
        get { return _Def; }
        set { _Def = value; }
    }

    public EquipmentType EquipType
    {
        get { return _type; }
        set { _type = value; }
    }
}
