using UnityEngine;

/// <summary>
/// Holds a costume's stats. The name starts empty and every number starts at zero.
/// </summary>
public class CostumeInfo
{
    private string _costumeName;

    private int _attack;

    private int _defence;

    private int _hp;

    private int _costumeNumber;

    public CostumeInfo()
    {
        _costumeName = string.Empty;
        _attack = 0;
        _defence = 0;
        _costumeNumber = 0;
    }

    /// <summary>
    /// Unlike the constructor, this also clears HP. It leaves CostumeNumber as it was.
    /// </summary>
    public void ResetInfo()
    {
        _costumeName = string.Empty;
        _attack = 0;
        _defence = 0;
        _hp = 0;
    }

    public string EquipName
    {
        get { return _costumeName; }
        set { _costumeName = value; }
    }

    public int Atk
    {
        get { return _attack; }
        set { _attack = value; }
    }

    public int Def
    {
        get { return _defence; }
        set { _defence = value; }
    }

	public int HP
	{
		set { _hp = value; }
		get { return _hp; }
	}

    public int CostumeNumber
    {
        get { return _costumeNumber; }
        set { _costumeNumber = value; }
    }

}
