using UnityEngine;

/// <summary>
/// ステータス情報．
/// </summary>
public class PlayerStatus
{
	private float _sAtk;	//ベース攻撃力
	private float _sDef;	//ベース防御力
	private int _sHp;		//ベースHP
	private int _hp;		//ベースHP
	private EquipInfo		_weapon;	//装備データ
	private EquipInfo		_shield;	//装備データ
	private CostumeInfo		_costume;	//装備データ
	private int _coin;		//所持金

	/// <summary>
	/// ステータス情報宣言．
	/// </summary>
	public PlayerStatus()
	{
		this._sAtk     = 0;
		this._sDef     = 0;
		this._sHp      = 0;
		this._hp       = 0;
		this._coin     = 0;
		// The equipment objects start non-null so that EquipAtk, EquipDef and the costume
		// properties can be read on a new status.
		this._weapon = new EquipInfo();
		this._shield = new EquipInfo();
		this._costume = new CostumeInfo();
	}

	/// <summary>
	/// 攻撃力．
	/// </summary>
	public float SAtk {
		get {
			return _sAtk;
		}
		set {
			_sAtk = value;
		}
	}

	/// <summary>
	/// 防御力．
	/// </summary>
	public float SDef {
		get {
			return _sDef;
		}
		set {
			_sDef = value;
		}
	}

	/// <summary>
	/// HP．
	/// </summary>
	public int SHp {
		get {
			return _sHp;
		}
		set {
			_sHp = value;
		}
	}

	/// <summary>
	/// HP．
	/// </summary>
	public int Hp {
		get {
			return _hp;
		}
		set {
			_hp = value;
		}
	}

	/// <summary>
	/// プレイヤーの武器のデータ
	/// </summary>
	public EquipInfo WeaponInfo {
		get {
			return _weapon;
		}
		set {
			_weapon = value;
		}
	}

	/// <summary>
	/// プレイヤーの盾のデータ
	/// </summary>
	public EquipInfo ShieldInfo {
		get {
			return _shield;
		}
		set {
			_shield = value;
		}
	}

	/// <summary>
	/// 装備による攻撃力補正値．
	/// </summary>
	public int EquipAtk {
		// Reads and writes go straight through to the weapon object, so replacing WeaponInfo
		// changes this value.
		get {
			return WeaponInfo.Atk;
		}
		
		set {
			WeaponInfo.Atk = value;
		}
	}

	/// <summary>
	/// 装備による防御力補正値．
	/// </summary>
	public int EquipDef {
		get {
			return ShieldInfo.Def;
		}
		
		set {
			ShieldInfo.Def = value;
		}
	}

	/// <summary>
	/// コスチュームデータ
	/// </summary>
	public CostumeInfo CostumeData {
		get
		{
			return _costume;
		}
		set {
			_costume = value;
		}
	}

	/// <summary>
	/// 装備による攻撃力補正値．
	/// </summary>
	public int CostumeAtk {
		get {
			return CostumeData.Atk;
		}
		
		set {
			CostumeData.Atk = value;
		}
	}
	
	/// <summary>
	/// 装備による防御力補正値．
	/// </summary>
	public int CostumeDef {
		get {
			return CostumeData.Def;
		}
		
		set {
			CostumeData.Def = value;
		}
	}
	
	/// <summary>
	/// 所持金．
	/// </summary>
	public int Coin {
		get {
			return _coin;
		}
		
		set {
			// Clamped to 0..9999: setting 12000 stores 9999, and setting -5 stores 0.
			_coin = Mathf.Clamp(value, 0, 9999);
		}
	}
}
