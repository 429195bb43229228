using UnityEngine;

public class EquipStatus : MonoBehaviour {
    public string _name;
    public string[] _nameOne;
    public string[] _nameTwo;
    public int _addAttack;
    public int _addDefence;

	[Header("出現時の回転度合い")]
	public Vector3 _appearAngle;

    public EquipmentType _equipmentType;
    public EquipInfo Info { get; set; }

    /// <summary>
    /// Builds a random "X of Y" name and a level, then overwrites the player's matching slot with
    /// the result.
    /// </summary>
    public void GenerateStatus()
    {
        string name = string.Empty;
        name += _nameOne.GetRandom();
        name += " of ";
        name += _nameTwo.GetRandom();

        Info = new EquipInfo();
        Info.EquipObjPath = _name;
        Info.EquipName = name;
        Info.EquipType = _equipmentType;
        int levelRange = 3;
        int bossSoulRate = 3;
        int bossSoulMax = SingletonMonoBehaviour<DungeonManager>.Instance.BossSoulMax;
        int currentFloor = SingletonMonoBehaviour<DungeonManager>.Instance.CurrentFloor;
        // Level is centred on floor + 3 × BossSoulMax, ±3. For example, floor 4 and BossSoulMax 2
        // give 7..13; the +1 below is there because the integer Range excludes its max.
        int minRandNum = currentFloor + (bossSoulMax * bossSoulRate) - levelRange;
        int maxRandNum = currentFloor + (bossSoulMax * bossSoulRate) + levelRange;
        Info.EquipLv = UnityEngine.Random.Range(minRandNum, maxRandNum + 1);
        // Only the stat matching the type gets the level added, and the other stat stays 0.
        if (_equipmentType == EquipmentType.Weapon)
        {
            Info.Atk = _addAttack + Info.EquipLv;
        }
        else
        {
            Info.Def = _addDefence + Info.EquipLv;
        }

        if (_equipmentType == EquipmentType.Weapon)
        {
            GameData._PlayerStatus.WeaponInfo = Info;
        }
        else
        {
            GameData._PlayerStatus.ShieldInfo = Info;
        }
    }
}
