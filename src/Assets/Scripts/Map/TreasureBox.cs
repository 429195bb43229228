using System.Collections;
using UnityEngine;

/// <summary>
/// Map chest. Opening it raises a status, spawns an enemy, hits every enemy, or offers equipment or
/// a costume.
/// </summary>
public class TreasureBox : MapObject
{
    private CostumeDialog _costumeDialog;
    public EquipList _equipmentList;
	private bool _instanceEnemy;
	private bool _woodbox;

	public bool WoodBox
	{
		set
		{ _woodbox = value; }
	}

	private GameObject _content;

	public GameObject Content
	{
		set { _content = value; }
		get { return _content; }
	}

	public override void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	void Start()
	{
		_instanceEnemy = false;
	    _costumeDialog = FindObjectOfType<CostumeDialog>();
	}

	public void Open()
	{
		// Wood box odds out of 10: 0-7 (80%) raise a status, 8 (10%) spawns an enemy, 9 (10%) hits
		// every enemy.
		int randomNum = Random.Range(0, 10);
		// The tile's item is cleared before the animation, so the tile no longer reports this box.
		IsOnMapChip.GetComponent<MapChip>().OnItem = null;
		Player.Instance.BoxOpen(gameObject);
		ChangeAnimation("OPEN");
		SingletonMonoBehaviour<DungeonEventManager>.Instance.tBoxCurrentOpen = true;

		if (_woodbox)
		{
			switch (randomNum)
			{
				case 0:
				case 1:
				case 2:
				case 3:
                case 4:
                case 5:
				case 6:
				case 7:
					StartCoroutine(OpenOtherProcess());
					break;
				case 8:
					GameObject attacker = InstanceEnemy(this.transform.position, false);
					attacker.GetComponent<Enemy>().EnemyBorn(false);
					SingletonMonoBehaviour<CameraBehaviour>.Instance.TargetZoom(attacker, 1f);
					// This flag keeps the tile unwalkable below and shortens the destroy delay to
					// 1.2 s.
					_instanceEnemy = true;
					StartCoroutine(EnemyInstanceProcess(attacker));
					break;
				case 9:
					if (SingletonMonoBehaviour<DungeonManager>.Instance.onDebug)
					{
						Debug.Log("HappyCard!!");
					}
					StartCoroutine(HappyCardProcess());
					break;
			}
		}
		else
		{
            // The three rates act as weights, and the roll lies in [0, sum).
            int maxNum = TDDefine.WEAPON_RATE + TDDefine.SHIELD_RATE + TDDefine.COSTUME_RATE;
            int random = Random.Range(0, maxNum);
            StartCoroutine(EquipmentChangeProcess(random));
        }
        // The tile becomes walkable only when no enemy was spawned on it.
        if (!_instanceEnemy)
		{
			IsOnMapChip.GetComponent<MapChip>().Path = true;
		}
		// Coroutines on this box stop when it is destroyed, so their waits have to fit inside this
		// delay.
		GetMapObject(2.0f);
		// Reset in the same call, before any coroutine started above resumes.
		SingletonMonoBehaviour<DungeonEventManager>.Instance.tBoxCurrentOpen = false;
	}

	/// <summary>
	/// Same 80% status-up odds as a wood box, without a box object.
	/// </summary>
	public static void OpenWoodboxSimulation()
	{
		int randomNum = Random.Range(0, 100);

		if (randomNum < 80)
		{
			SingletonMonoBehaviour<Status>.Instance.RandomStatusUp(null);
		}
	}

	public override void GetMapObject(float destroyTime = 0)
	{
		if (_instanceEnemy)
		{
			destroyTime = 1.2f;
		}
        Destroy(gameObject, destroyTime);
		_instanceEnemy = false;
	}

	IEnumerator EnemyInstanceProcess(GameObject attacker)
	{
		yield return new WaitForSeconds(1f);

		SingletonMonoBehaviour<DungeonEventManager>.Instance.BattleStart(attacker.GetComponent<Enemy>(), Player.Instance, false);
	}

	IEnumerator OpenOtherProcess()
	{
		yield return new WaitForSeconds(0.6f);
		SingletonMonoBehaviour<Status>.Instance.RandomStatusUp(gameObject);
		yield return new WaitForSeconds(1.0f);
		SingletonMonoBehaviour<DungeonEventManager>.Instance.EventFinished = true;
	}

	public static void GetEquipment()
    {
        // Gives 0..100. The rates are checked cumulatively, so a roll at or above their sum gives
        // nothing.
        int random = Random.Range(0, 101);
        MapData map = SingletonMonoBehaviour<DungeonManager>.Instance.DungeonData.mapData[GameData._RoomData.CurrentMapStep];
        EquipList equipList = Resources.Load<EquipList>("Scriptables/EquipmentStatus/EquipList");

        if (random < TDDefine.WEAPON_RATE)
        {
            // The integer Range excludes its max, so strongWeaponNum itself is never picked. The
            // same holds for shields and costumes.
            int randomRange = Random.Range(map.weakWeaponNum, map.strongWeaponNum);
            SingletonMonoBehaviour<EquipmentChange>.Instance.SetEquipment(equipList.weaponList[randomRange].GenerateInfo());
        }
        else if (random < TDDefine.WEAPON_RATE + TDDefine.SHIELD_RATE)
        {
            int randomRange = Random.Range(map.weakShieldNum, map.strongShieldNum);
            SingletonMonoBehaviour<EquipmentChange>.Instance.SetEquipment(equipList.shieldList[randomRange].GenerateInfo());
        }
        else if (random < TDDefine.WEAPON_RATE + TDDefine.SHIELD_RATE + TDDefine.COSTUME_RATE)
        {
            int randomRange = Random.Range(map.costumeMinNum, map.costumeMaxNum);
            Player.Instance.ChangeCostume(randomRange, true);
        }
    }

    public IEnumerator EquipmentChangeDebug()
    {
        int randNum = Random.Range(0, TDDefine.WEAPON_RATE + TDDefine.SHIELD_RATE + TDDefine.COSTUME_RATE);
        SingletonMonoBehaviour<DungeonEventManager>.Instance.tBoxCurrentOpen = true;
        yield return EquipmentChangeProcess(randNum);
    }

    IEnumerator EquipmentChangeProcess(int randNum)
	{
		yield return new WaitForSeconds(0.6f); //ここの数字を変えると次の装備へ切り替わるタイミングも変わる
		EquipInfo info = null;
        EquipData data = null;

        //ここで装備データをとる
        MapData dungeonData = SingletonMonoBehaviour<DungeonManager>.Instance.DungeonData.mapData[GameData._RoomData.CurrentMapStep];
        bool equipChange = false;
		if (randNum < TDDefine.WEAPON_RATE)
		{
            //武器入手率

            randNum = Random.Range(dungeonData.weakWeaponNum, dungeonData.strongWeaponNum);
			// Only the weapon branch moves the previous AfterEquipData into BeforeEquipData.
			SingletonMonoBehaviour<EquipmentChange>.Instance.BeforeInfo = GameData._PlayerStatus.WeaponInfo;
			SingletonMonoBehaviour<EquipmentChange>.Instance.BeforeEquipData = SingletonMonoBehaviour<EquipmentChange>.Instance.AfterEquipData;
			data = _equipmentList.weaponList[randNum];
			info = data.GenerateInfo();
			SingletonMonoBehaviour<EquipmentChange>.Instance.AfterEquipData = data;
			SingletonMonoBehaviour<EquipmentChange>.Instance.CurrentEquipmentType = EquipmentType.Weapon;
            equipChange = true;
		}
		else if (randNum < TDDefine.WEAPON_RATE + TDDefine.SHIELD_RATE)
		{
            //盾入手率

            randNum = Random.Range(dungeonData.weakShieldNum, dungeonData.strongShieldNum);
			SingletonMonoBehaviour<EquipmentChange>.Instance.BeforeInfo = GameData._PlayerStatus.ShieldInfo;
			data = _equipmentList.shieldList[randNum];
			info = data.GenerateInfo();
            SingletonMonoBehaviour<EquipmentChange>.Instance.AfterEquipData = data;
			SingletonMonoBehaviour<EquipmentChange>.Instance.CurrentEquipmentType = EquipmentType.Shield;
            equipChange = true;
		}
        else if (randNum < TDDefine.WEAPON_RATE + TDDefine.SHIELD_RATE + TDDefine.COSTUME_RATE)
        {
            //コスチューム入手率
            int minNum = dungeonData.costumeMinNum;
            int maxNum = dungeonData.costumeMaxNum;
            int rand = Random.Range(minNum, maxNum);
            // equipChange stays false here, so no item model or Dialog scene follows.
            // CostumeDialog handles the costume.
            _costumeDialog.Appear(rand);
        }

        // The effect spawns 10 units up. The item starts at 7 as its child, rises to 11 in 0.7 s,
        // and goes with the effect after 1.5 s.
        GameObject effect = Instantiate(Resources.Load("Effect/GetOthers_01"), transform.position + Vector3.up * 10, Quaternion.identity) as GameObject;
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(3);
        if (equipChange)
		{
            var eqp = Instantiate(EquipData.GetPrefab(data.name), transform.position + Vector3.up * 7f, Quaternion.identity) as GameObject;
            var eqpStatus = eqp.GetComponent<EquipStatus>();
            eqp.transform.Rotate(eqpStatus._appearAngle);
            eqp.transform.localScale = new Vector3(2, 2, 2);
            eqp.transform.parent = effect.transform;
            iTween.MoveTo(eqp, transform.position + Vector3.up * 11, 0.7f);
            Destroy(effect.gameObject, 1.5f);

            yield return new WaitForSeconds(0.6f);//ここの数字を変えると次の装備へ切り替わるタイミングも変わる

            // Set just before the Dialog scene loads, because EquipDialog.Start reads it.
            SingletonMonoBehaviour<EquipmentChange>.Instance.AfterInfo = info;
            UnityEngine.SceneManagement.SceneManager.LoadScene("Dialog", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        }
	}

	IEnumerator HappyCardProcess()
	{
		// With no enemies left, Open runs again for a fresh roll instead.
		if (SingletonMonoBehaviour<DungeonManager>.Instance.AllEnemies.Count == 0)
		{
			Open();
			yield break;
		}

		_luckyBombEffect = Instantiate(Resources.Load("Effect/LuckyBom_01"), this.transform.position, Quaternion.identity) as GameObject;
		_luckyBombEffect.transform.localPosition = new Vector3(_luckyBombEffect.transform.position.x, _luckyBombEffect.transform.position.y + 10f, _luckyBombEffect.transform.position.z);
		yield return new WaitForSeconds(1.0f);

		// The player starts a battle against every enemy in the dungeon, with the true flag
		// passed.
		foreach (Enemy e in SingletonMonoBehaviour<DungeonManager>.Instance.AllEnemies)
		{
			SingletonMonoBehaviour<DungeonEventManager>.Instance.BattleStart(Player.Instance, e, true);
		}

		yield return new WaitForSeconds(1.5f);
		SingletonMonoBehaviour<DungeonEventManager>.Instance.EventFinished = true;
	}

    GameObject _luckyBombEffect;
	/// <summary>
	/// The bomb effect is not a child of the box, so it is removed here together with it.
	/// </summary>
	void OnDestroy()
	{
		if (_luckyBombEffect != null)
		{
			Destroy(_luckyBombEffect.gameObject);
		}
	}
}
