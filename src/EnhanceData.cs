using System;
using UnityEngine;


public enum ENHANCE
{
    ATTACK_POWER_UP,
    DEFENSE_POWER_UP,
    HITPOINT_POWER_UP,
}

/// <summary>
/// Levels are indexed by (int)ENHANCE; callers assume at least EnumSize&lt;ENHANCE&gt;.Count
/// entries.
/// </summary>
public class EnhanceData
{
	private int[] _enhance;

	public EnhanceData()
	{
		_enhance = new int[EnumSize<ENHANCE>.Count];

		for ( int i = 0; i < EnumSize<ENHANCE>.Count; ++i )
		{
			_enhance[i] = 0;
		}
	}

	public int[] Enhance
	{
		get
		{
			return _enhance;
		}
		// A shorter replacement array makes Reset and the level methods throw.
		set
		{
			_enhance = value;
		}
	}

	public void Reset()
	{
		for ( int i = 0; i < EnumSize<ENHANCE>.Count; ++i )
		{
			_enhance[i] = 0;
		}	
	}

	public void LevelUpD()
	{
		AddLevelD(ENHANCE.ATTACK_POWER_UP);
        AddLevelD(ENHANCE.DEFENSE_POWER_UP);
        AddLevelD(ENHANCE.HITPOINT_POWER_UP);
	}

	public void AddLevelD(ENHANCE en)
	{
        // ●最大値はENHANCEEx.Max()で設定している
        if (en == ENHANCE.HITPOINT_POWER_UP)
        {
            _enhance[(int)en]++;
            // HP gains one plus the map step, so level 5 on step 3 becomes 9.
            _enhance[(int)en] += GameData._RoomData.CurrentMapStep;
        }
        else
        {
            _enhance[(int)en]++;
        }

        _enhance[(int)en] = Mathf.Clamp(_enhance[(int)en], 0, en.Max());
	}	

    public void AddLevelR(ENHANCE en)
    {
        _enhance[(int)en]++;

        _enhance[(int)en] = Mathf.Clamp(_enhance[(int)en], 0, en.Max());
    }	

	public void SetLevel(ENHANCE en, int val)
	{
		_enhance[(int)en] = val;
        // Negative input is stored as 0.
        _enhance[(int)en] = Mathf.Clamp(_enhance[(int)en], 0, en.Max());
					
	}

	public int GetLevel(ENHANCE en)
    {
        return _enhance[(int)en];
    }

    public override string ToString()
    {
        return String.Format("ATK : {0} / DEF : {1} / HP : {2}", _enhance[(int)ENHANCE.ATTACK_POWER_UP], 
                                                                _enhance[(int)ENHANCE.DEFENSE_POWER_UP], 
                                                                _enhance[(int)ENHANCE.HITPOINT_POWER_UP]);
    }
}


static class ENHANCEEx
{
    public static int Max(this ENHANCE en)
    {
        // Entries follow enum order, and each new ENHANCE member needs one here.
        int[] list = { 999, 999, 999 };
        return list[(int)en];
    }
}
