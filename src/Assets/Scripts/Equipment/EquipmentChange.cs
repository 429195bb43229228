using UnityEngine;

/// <summary>
/// Attaches equipment models to the player's hands and holds the before/after items for the equip
/// dialog.
/// </summary>
public class EquipmentChange : SingletonMonoBehaviour<EquipmentChange>
{
    /// <summary>
    /// Paths under the player's root/body. The right hand carries weapons and the left hand carries
    /// shields.
    /// </summary>
    private const string _attachPassR = "shoulder_R/arm_R/hand_R/HAND_R";
    private const string _attachPassL = "shoulder_L/arm_L/hand_L/HAND_L";
    private GameObject _currentEquipmentR;
    private GameObject _currentEquipmentL;
    private EquipInfo _beforeInfo;
    private EquipInfo _afterInfo;
    private EquipmentType _type;

    private EquipData _beforeEquipData;
    private EquipData _afterEquipData;

    private string[] _equipmentNameR = new string[] { "WoodClube", "Cane", "Knife", "Sword", "Axe" };
    private string[] _equipmentNameL = new string[] { "WoodShield", "RectShield", "FireShield", "CircleShield", "IronShield" };

    public string[] EquipmentNameR
    {
        get { return _equipmentNameR; }
    }
    
    public string[] EquipmentNameL
    {
        get { return _equipmentNameL; }
    }

    public EquipInfo BeforeInfo
    {
        get { return _beforeInfo; }
        set { _beforeInfo = value; }
    }

    public EquipInfo AfterInfo
    {
        get { return _afterInfo; }
        set { _afterInfo = value; }
    }

    public EquipData BeforeEquipData
    {
        get { return _beforeEquipData; }
        set { _beforeEquipData = value; }
    }

    public EquipData AfterEquipData
    {
        get { return _afterEquipData; }
        set { _afterEquipData = value; }
    }

    public EquipmentType CurrentEquipmentType
    {
        get { return _type; }
        set { _type = value; }
    }

    public GameObject SetEquipmentToHand(EquipInfo info, string equipmentPointHierarchy)
    {
        GameObject player = Player.Instance.gameObject;
        // The hand path must exist; otherwise Find returns null and this line throws.
        GameObject hand = player.transform.Find("root/body/" + equipmentPointHierarchy).gameObject;

        GameObject prefab = EquipData.GetPrefab(info.EquipObjPath);
        GameObject equipment = Instantiate(prefab, hand.transform.position, hand.transform.rotation) as GameObject;
        equipment.name = info.EquipName;
        equipment.transform.parent = GameObject.Find(Player.Instance.gameObject.name + "/root/body/" + equipmentPointHierarchy).gameObject.transform;

        // Only the two known paths replace and destroy the previous model. Any other path leaves
        // the new object untracked.
        if (equipmentPointHierarchy == _attachPassR)
        {
            if(_currentEquipmentR != null)
            {
                Destroy(_currentEquipmentR);
            }
            _currentEquipmentR = equipment;
        }
        if (equipmentPointHierarchy == _attachPassL)
        {
            if (_currentEquipmentL != null)
            {
                Destroy(_currentEquipmentL);
            }
            _currentEquipmentL = equipment;
        }
        return equipment;
    }

    public void SetRandamEquipment()
    {
        string name = Player.Instance.gameObject.name;

        string eRName = _equipmentNameR[Random.Range(0, _equipmentNameR.Length)];
        string eLName = _equipmentNameL[Random.Range(0, _equipmentNameL.Length)];
    }

    /// <summary>
    /// 引数で指定した武器を装備させる「武器情報」を戻り値として返す
    /// </summary>
    public EquipInfo SetEquipment(EquipInfo equipInfo, bool generateStatus = true)
    {
        var name = Player.Instance.gameObject.name;

        if (equipInfo.EquipType == EquipmentType.Weapon)
        {
            SetEquipmentToHand(equipInfo, _attachPassR);
            // Returns whatever the player status slot holds. This method does not write that slot,
            // so callers store the new item themselves.
            return GameData._PlayerStatus.WeaponInfo;
        }
        else
        {
            SetEquipmentToHand(equipInfo, _attachPassL);
            return GameData._PlayerStatus.ShieldInfo;
        }
    }

    /// <summary>
    /// Removes only the visible model. Player status keeps its info.
    /// </summary>
    public void UnsetPlayerEquipment(EquipmentType type)
    {
        if (type == EquipmentType.Weapon)
        {
            if (_currentEquipmentR != null)
            {
                Destroy(_currentEquipmentR);
            }
        }
        else
        {
            if (_currentEquipmentL != null)
            {
                Destroy(_currentEquipmentL);
            }
        }
    }

    /// <summary>
    /// The hand is chosen from info.EquipType, but the slot written is always the weapon slot, so
    /// the two must agree.
    /// </summary>
    public void SetEquipmentWeapon(EquipInfo info)
    {
        SetEquipment(info, false);
        GameData._PlayerStatus.WeaponInfo = info;
    }

    public void SetEquipmentShield(EquipInfo info)
    {
        SetEquipment(info, false);
        GameData._PlayerStatus.ShieldInfo = info;
    }
}
