using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq; //拡張メソッド

public class DungeonManager : SingletonMonoBehaviour<DungeonManager> {

	#region 定数

	/// <summary>
	/// 生成番号：鍵・宝箱
	/// </summary>
	const int KEY_NUMBER = 0;
	const int TREASURE_BOX = 1;

	const int ADD_NUMBER = 15;

	#endregion

	#region プレイヤーステータス

	private List<BaseCharacter> _allCharacters;

	#endregion

	#region プレイヤー用オブジェクト

	//マップチップの座標列(被り防止)
	private List<GameObject> _instanceMapChipPosition;

	//生成番号
	private int _objectNumber;

	//プレイヤーオブジェクト
	private GameObject _player;

	//スタート地点のマップチップ
	private MapChip _startMapChip;

	public GameObject PlayerObj {
		get{return _player;}
	}

	#endregion

	#region エネミー用オブジェクト

	/// <summary>
	/// ダンジョン変数管理用List
	/// </summary>
	private List<GameObject> _allItems;
	private int _enemyHole;
	private int _instanceItemCount;

	//ダンジョン生成数インデックス
	//(インデックスは生成する物のプレハブは予め決められておりLoadするときのインデックスは決まっているためエディタから指定した数を自動で表示させる)
	List<GameObject> _allObstacle;
	int _instanceObstacleCount;

	List<GameObject> _allRecovery;
	int _instanceRecoveryCount;

	//カギオブジェクト
	public GameObject KeyObject { get; set; }

	//宝箱のList
	public List<TreasureBox> TreasureBoxList { get; set;}

	//敵の巣のList
	public List<MonsterHole> MonsterHoles { get ; set;}

	private List<BaseCharacter> _allEnemies;

	private int _enemyCount;
	private int _instanceEnemyCount;
	public int EnemyCount{	get{	return _enemyCount;		}	}

	private bool _createPassage;
	private bool _passageBossRoom;
	public bool Passage{ get{ return _createPassage;}}


	private bool _bossRoom;
	public bool BossRoom{
		get{ return _bossRoom; }
	}
	public BossPatern BossPatern;


	public int BossSoulMax {
		get { return GameData._RoomData.SoulMax; }
		set { GameData._RoomData.SoulMax = value; }
	}
	private bool _bossRoomClear;

	public GameObject DoorObj { get{ return doorObj; } }

	#region オブジェクトAddRandomNumberの守護神領域

	private int _modeChange;
	private int _addObstacle;
	private int _addItem;
	private int _addEnemy;

	#endregion

	//ボス部屋の敵の生成位置
	private GameObject[] instancePosition;

	#endregion

	private int _colliderBoxSize;

	/// <summary>
	/// ドアオブジェクト
	/// </summary>
	private GameObject doorObj;

	/// <summary>
	/// ダンジョンの親オブジェクト
	/// </summary>
	private GameObject _allParentObj;

	/// <summary>
	/// マップチップの種類の総数
	/// </summary>
	private int _typeCountMAX;
	public int TypeCountMAX{ get{ return _typeCountMAX; } }

	/// <summary>
	/// 現在生成しているマップチップの種類
	/// </summary>
	private int _currentType;
	public int CurrentType { get{ return _currentType; } }

	/// <summary>
	/// 橋の近くにあるマスの座標配列
	/// </summary>
	private List<GameObject> _bridgeNearList;

	private string _mapTypeID;//マップのタイプ

	public string[] DungeonName = new string[]{
		"FOREST",
		"GRASSLAND",
		"WASTELAND",
		"CAVE",
		"REMAINS",
		"FORT",
		"CASTLE",
		"BAMBOO",
		"NAGAYA",
		"CASTLETOWN",
		"JAPANESECASTLE"
	};

	public CacheGameObject _backgroundPanel;

	public DungeonData DungeonData;
	public CharacterAnimData CAData;

	public int CurrentFloor {
		get { return GameData._RoomData.Floor; }
		set { GameData._RoomData.Floor = value; }
	}
	public bool DoorKeyNecessity { get; set;}
	public string MapTypeName {	get;set; }
	public string MapTypeID {
		get { return _mapTypeID; }
		set { _mapTypeID = value; }
	}


	//親オブジェクト
	public GameObject AllParentObj {
		get{ return _allParentObj;}
		set{ _allParentObj = value; }
	}
	/// <summary>
	/// CharacterDataの敵を入れてるやつ
	/// </summary>
	/// <param name="addEnemyObject">Enemy data.</param>
	public void AddEnemy(BaseCharacter addEnemyObject){
		_allEnemies.Add (addEnemyObject);
	}

	public List<BaseCharacter> AllEnemies{
		get{ return _allEnemies; }

	}
	public void AddAllCharacters(BaseCharacter obj){
		_allCharacters.Add(obj);
	}

	private EnemyPercent[] percentData;

	public int CurrentCostumeNumber {
		get{ return GameData._PlayerStatus.CostumeData.CostumeNumber; }
		set { GameData._PlayerStatus.CostumeData.CostumeNumber = value; }
	}

	public int seedWhenDead;
	public int floorWhenDead;

	#region プレイヤーデータ

	public CharacterData _playerData;

	#endregion

    public bool onDebug = true;

	#region ダンジョンマネージャー共通処理

	private int[] percentNumbers;

	/// <summary>
	/// デフォルト値設定
	/// </summary>
	void Awake() {
		_colliderBoxSize = 6;

		_createPassage = false;
		_bossRoom = false;

		_backgroundPanel = new CacheGameObject(FindType.WithTag, "Background");
	}

	/// <summary>
	/// シードを受け取る。
	/// </summary>
	public void SetSeed(int seed = 0){
		// After a cleared boss room this only resets the floor and flags, and no dungeon is
		// generated.
		if (_bossRoomClear) {
			CurrentFloor = 0;
			_bossRoom = false;
			_createPassage = false;
		} else {
			GameData._RoomData.Seed = seed;
			SetDungeon(seed);
		}
	}

    readonly int MAX_CHARACTERS = TDDefine.MAX_ENEMY + 1;

	/// <summary>
	/// シード値からダンジョン生成
	/// </summary>
	public void SetDungeon(int seed){
		// A continued game keeps the saved seed, so the floor layout matches the one that was
		// saved.
		if (!CheckContinue ()) {
			//続きから生成していない場合はシードをセット
			GameData._RoomData.Seed = seed;
		}else {
			//続きから生成しているときは、ソウルカウントを追加する。
			SingletonMonoBehaviour<BossSoulManager>.Instance.AddSoul(GameData._RoomData.SoulCount);
		}

		// The seed must be set before Initialize. Initialize draws the hole count and _modeChange,
		// and every later Random call depends on this order. The same seed and the same call order
		// rebuild the same floor.
		UnityEngine.Random.seed = GameData._RoomData.Seed;

		// Once the soul count has reached the maximum, each generation flips between a passage
		// floor and a normal one.
		if (Player.Instance != null && Player.Instance.BossSoul >= BossSoulMax) {
			if (!_createPassage) {
				_createPassage = true;
			} else {
				_createPassage = false;
			}
		}
		//初期化 Initialize
		Initialize ();

		//生成する数は限界値を超えてはいけない
		bool judgmentLoop = false;//エネミー＋リカバリー＋障害物　は
		// Every object takes a distinct chip, so the total must stay below width × height. Each
		// pass lowers every non-zero count by one. On a 10×10 map with counts 40+20+30+15 = 105,
		// two passes give 97.
		do {
            if (_instanceEnemyCount + _instanceRecoveryCount + _instanceObstacleCount + _instanceItemCount < (MapChipManager.Instance.MapWidth * MapChipManager.Instance.MapHeight)) {
                judgmentLoop = true;
			} else {
				if (SingletonMonoBehaviour<DungeonManager>.Instance.onDebug) {
                    Debug.LogError("アイテムと敵の生成数がMapChipの数を超えていました\n"
                                         + (MapChipManager.Instance.MapWidth * MapChipManager.Instance.MapHeight)
                                         + "未満にしました");
				}
				//再計算のために減らす
				if (_instanceEnemyCount > 0) 		_instanceEnemyCount--;
				if (_instanceRecoveryCount > 0) 	_instanceRecoveryCount--;
				if (_instanceObstacleCount > 0) 	_instanceObstacleCount--;
				if (_instanceItemCount > 0) 		_instanceItemCount--;
			}
		} while (!judgmentLoop);

		//プレイヤー生成
		InstancePlayerObject ();

		//敵親オブジェクト
		var enemyObj = new GameObject ("Enemies");
		//アイテム親オブジェクト
		var itemObj = new GameObject ("Items");
		//障害物親オブジェクト
		var obstacleObj = new GameObject ("Obstacle");
		//リカバリー親オブジェクト
		var recoveryObj = new GameObject ("Recovery");
		//ダンジョンに出る敵数を管理するList
		_allEnemies = new List<BaseCharacter> ();
        _allItems = new List<GameObject>();

        //マップによってスタートの地点の場所を再度取得
        if (MapChipManager.Instance.CreateRiver)
        {
            switch (SingletonMonoBehaviour<MapType>.Instance.MapTypeNumber)
            {
                //地面
                case 0:
                //草地
                case 1:
                //洞窟
                case 3:
                //フィールド
                case 4:
                    //橋の近くは除去で使用
                    _bridgeNearList = new List<GameObject>();

                    //橋近くのマスを取得する。
                    _bridgeNearList.AddRange(MapChipManager.Instance.MapChipNear(SingletonMonoBehaviour<MapType>.Instance.CenterBridge));
                    break;
            }
        }

        // This must run before InstanceEnemyObject. It decides _bossRoom, which the enemy
        // placement and EnemyInstance both read.
        InstanceBossSoul();

        if (!_createPassage)
        {
            InstanceEnemyObject(enemyObj);
        }

        if (_createPassage)
        {
            // Only the key is placed in a passage, and no obstacles, recovery objects or holes
            // are.
            _instanceItemCount = 1;
            InstanceItemObject(itemObj);
            _passageBossRoom = true;
        }
        else if (!_bossRoom)
        {
            _passageBossRoom = false;
            InstanceItemObject(itemObj);
            InstanceObstacleObject(obstacleObj);
            InstanceRecoveryObject(recoveryObj);

			InstanceMonsterHoleObject ();
        }
        else
        {
            if (SingletonMonoBehaviour<DungeonManager>.Instance.onDebug)
            {
                Debug.Log("Boss Room 生成");
            }
            
        }
        enemyObj.transform.parent = _allParentObj.transform;
		itemObj.transform.parent = _allParentObj.transform;
		obstacleObj.transform.parent = _allParentObj.transform;
		recoveryObj.transform.parent = _allParentObj.transform;

		#region 物体追加

		//描画を一元化するオブジェクトを追加する。
		GameObject minimizer = (GameObject)Instantiate(Resources.Load("Map/DrawCallMinimizer"));
		minimizer.name = "DrawCallMinimizer";

		//道の入口を作る
		doorObj = (GameObject)Instantiate(
			MapChipManager.Instance.GetMapTypePrefab("Door"),
			MapChipManager.Instance.DoorObject.transform.position, MapChipManager.Instance.DoorObject.transform.rotation
			);
		doorObj.transform.parent = _allParentObj.transform;

		#endregion

        //カメラの設定を行う
        var vs = new Vector3[2];
        // The map's corner chips, pushed outward by MapSize on x and z, give the camera its
        // bounds.
        var offset = new Vector3(MapChipManager.Instance.MapSize, 0, MapChipManager.Instance.MapSize);
        vs[0] = MapChipManager.Instance.GetMapChip(0, 0).transform.position;
        vs[0] -= offset;
        vs[1] = MapChipManager.Instance.GetMapChip(MapChipManager.Instance.MapWidth, MapChipManager.Instance.MapHeight).transform.position;
        vs[1] += offset;
        SingletonMonoBehaviour<SetCamera>.Instance.Set(vs);

        //モンスターが通れる道を作る
        MapChipManager.Instance.PathTrue();
		CameraBehaviour.Instance.TargetZoom(Player.Instance.gameObject, 2.5f);
		SingletonMonoBehaviour<DungeonEventManager>.Instance.GameInitialize();
    }

	private void Initialize () {
		_bossRoomClear = false;
		BossSoulMax = TDDefine.MAX_BOSS_SOUL;
		SingletonMonoBehaviour<BossSoulManager>.Instance.SetSockets(BossSoulMax);

		DoorKeyNecessity = true;

		MonsterHoles = new List<MonsterHole> ();


		//生成する敵の巣穴のオブジェクト数
		_enemyHole = UnityEngine.Random.Range(0, 2);

		//すでにオブジェクトが存在する場合リセット(すでに存在する場合のみ)
		if(GameObject.Find("Dungeon")){
            //マップを取得して破棄する。
			Destroy(_allParentObj);
		}
		DestroyCombined();
        //親オブジェクト生成
        _allParentObj = new GameObject("Dungeon");
        AllParentObj = _allParentObj;
        //ダンジョンの中に存在して全てデータを管理するList
        _allCharacters = new List<BaseCharacter>();
        //マップチップの座標のList
        _instanceMapChipPosition = new List<GameObject>();
        //マップの種類
        _typeCountMAX = 11;
        //マップの総数を取得(マップのタイプの数とは違う)
        int mapCount = 0;
        foreach(var mapD in DungeonData.mapData){
            mapCount++;
        }
        var mapName = new string[mapCount];
        //マップの名前を各IDのマップに付ける
        int counter = 0;
        foreach(var mapD in DungeonData.mapData){
            mapName [counter] = mapD.name;
            counter++;
        }

        //パーセント
        int[] ran = new int[4];

        _currentType = SingletonMonoBehaviour<MapType>.Instance.MapTypeNumber;
		DungeonLightManager.Instance.SetDungeonLight (_currentType);
		//ID設定
		if(_currentType < 10){
			_mapTypeID = "map00" + _currentType + "_001";
		}else{
			_mapTypeID = "map0" + _currentType + "_001";
		}
        
		MapTypeName = DungeonData.mapData [_currentType].GetMapName();

		MapChipManager.Instance.SetMap (_allParentObj);

		//オブジェクト識別番号
		_objectNumber = 0;
		// On a passage floor the counts from the previous Initialize are kept. SetDungeon then
		// overrides the item count.
		if (!_createPassage) {
			//ダンジョンによって生成オブジェクトが変わるように数値を変更
			_addEnemy = 0;
			_addItem = 0;
			_addObstacle = 0;

			int normalRoom = TDDefine.NORMAL_ROOM_PER;
			int enemyRoom = normalRoom + TDDefine.ENEMY_ROOM_PER;

			int itemRoom = enemyRoom + TDDefine.ENEMY_ROOM_PER;
			int obstacleRoom = itemRoom + TDDefine.OBSTACLE_ROOM_PER;

			int sumRate = obstacleRoom;
			// Range(0, sumRate) excludes sumRate. The thresholds are cumulative. With 50, 20 and
			// 10 the cut points are 50, 70, 90 and 100. A value of 0 to 50 gives a normal room,
			// because each band starts strictly above the previous cut point. A value of 51 to 70
			// adds enemies, 71 to 90 adds items, and 91 to 99 adds obstacles.
			_modeChange = UnityEngine.Random.Range(0, sumRate);

			if (_modeChange > normalRoom && _modeChange <= enemyRoom) {
				_addEnemy = TDDefine.ADD_NUMBER;
			} else if (_modeChange > enemyRoom && _modeChange <= itemRoom) {
				_addItem = TDDefine.ADD_NUMBER;
			} else if (_modeChange > itemRoom && _modeChange <= obstacleRoom) {
				_addObstacle = TDDefine.ADD_NUMBER;
			}

			_instanceEnemyCount = TDDefine.MAX_ENEMY + _addEnemy;
			_instanceItemCount = TDDefine.MAX_ITEM + _addItem;

			//障害物の生成数設定
			_instanceRecoveryCount = TDDefine.MAX_RECOVERY;
			_instanceObstacleCount = TDDefine.MAX_OBSTACLE + _addObstacle;

		}
	}

	/// <summary>
	/// プレイヤーオブジェクトを生成する処理
	/// </summary>
	private void InstancePlayerObject(){
		// A player that already exists is reused across floors, and only its state is reset below.
		if (Player.Instance == null) {
			_player = Instantiate(
				GetMapCharaPrefab("Player"),
				MapChipManager.Instance.StartPlayerMapChip.transform.position,
				Quaternion.identity
			) as GameObject;
		}

		//プレイヤーステータスを取得&生成
		_player.GetComponent<BaseCharacter>().SetParameters(DungeonData.playerData);		
		_player.GetComponent<BaseCharacter>().CurrentMapChip = MapChipManager.Instance.StartPlayerMapChip.GetComponent< MapChip >();
		_player.name = "Player";
		//敵の数を計算できるようにListに登録 ほかキャラ
		_allCharacters.Add (_player.GetComponent <BaseCharacter>() );

		_startMapChip = MapChipManager.Instance.StartPlayerMapChip.GetComponent<MapChip> ();
		// With the start chip closed to Path and registered as used, nothing else can spawn on it.
		_startMapChip.Path = false;
		//生成場所の管理
		_instanceMapChipPosition.Add(MapChipManager.Instance.StartPlayerMapChip);

		#region プレイヤー内処理
		_startMapChip.OnCharacter = _player;

		//プレイヤー オブジェクトの座標をスタートのマップチップの位置に設定
		_player.transform.position = MapChipManager.Instance.StartPlayerMapChip.transform.position;

		//プレイヤーの鍵所持数(初期はこれ)
		_player.GetComponent<Player>().PossessionKey = false;

		//プレイヤーのコライダー
		if (_player.GetComponent<BoxCollider>() == null) {
			_player.AddComponent<BoxCollider>();
		}
		// With _colliderBoxSize 6 the box is 6×12×6, centred at height 6, so its bottom sits on
		// the object's origin.
		_player.GetComponent<BoxCollider>().size = new Vector3(_colliderBoxSize, _colliderBoxSize * 2, _colliderBoxSize);
		_player.GetComponent<BoxCollider>().center = new Vector3(0, _colliderBoxSize, 0);

		//プレイヤー動かせるにして
		_player.GetComponent<Player>().moveComp = true;

		#endregion
		
	}

	/// <summary>
	/// 敵を生成する処理
	/// </summary>
	private void InstanceEnemyObject(GameObject parentObj)
    {
        GameObject randomMapChip = null;
        int createEnemyCount = 0;
        Vector3 createPosition = Vector3.zero;
        var judgment = false;
        //bossRoomの時に使用
        int bossRoomId = 0;
        if (_bossRoom)
        {
            // The loop scans the first 11 pattern entries, and the last match wins. If no entry's
            // map name matches, pattern ID 0 is used.
            for (int i = 0; i < 11; i++)
            {
                if (MapTypeName == BossPatern.dataArray[i].Map.GetMapName())
                {
                    bossRoomId = BossPatern.dataArray[i].ID;
                }
            }
            instancePosition = new GameObject[BossPatern.dataArray[bossRoomId].Enemynum.Length];
            _instanceEnemyCount = BossPatern.dataArray[bossRoomId].Enemynum.Length;
            for (int i = 0; i < _instanceEnemyCount; i++)
            {
                // X and Y are read in parallel with Enemynum, so both must be at least as long as
                // Enemynum.
                instancePosition[i] = MapChipManager.Instance.GetMapChip(BossPatern.dataArray[bossRoomId].X[i], BossPatern.dataArray[bossRoomId].Y[i]).gameObject;
            }
        }
        for (int i = 0; i < _instanceEnemyCount; i++)
        {
            // In a boss room this random pick is still made and then discarded for the fixed
            // position. That keeps the random sequence advancing as in other rooms.
            do
            {
                //マップチップの場所をランダムで取得
                randomMapChip = MapChipManager.Instance.GetMapRandomObject();
            } while (_instanceMapChipPosition.IndexOf(randomMapChip) != -1 || !randomMapChip.GetComponent<MapChip>().EnemyPath || !randomMapChip.GetComponent<MapChip>().Path);

            if (_bossRoom)
            {
                randomMapChip = instancePosition[i];
            }
            //生成場所の管理
            _instanceMapChipPosition.Add(randomMapChip);
            //MapChipのオブジェクトの座標を取得
            createPosition = randomMapChip.transform.position;

            var enemy = EnemyInstance(createPosition, Quaternion.identity, randomMapChip,
                (_bossRoom) ? BossPatern.dataArray[bossRoomId].Enemynum[i] : null);

            SettingEnemy(enemy, i, randomMapChip.GetComponent<MapChip>());

            createEnemyCount++;

            enemy.transform.parent = parentObj.transform;
        }

        //生成した数を保管
        _enemyCount = createEnemyCount;
    }

    private void SettingEnemy(GameObject enemy, int number, MapChip randomMapChip)
    {
        BaseCharacter enemyStatus = enemy.GetComponent<Enemy>();
        enemyStatus.UpdateStatus();
        //旧敵管理用リストに登録
        _allCharacters.Add(enemyStatus);

        enemyStatus.CurrentMapChip = randomMapChip;
        enemyStatus.PutInCharacter();
        //新敵管理用リストに登録
        _allEnemies.Add(enemyStatus);
        enemy.name = "enemy(" + number + ")";

        enemyStatus.CurrentMapChip.OnCharacter = enemy;

        //プレイヤーチップ生成できないように(リストに登録したのでプレイヤー生成は制御できている)
        randomMapChip.EnemyPath = false;

        //通り抜け防止コライダー
        enemy.AddComponent<BoxCollider>();
        enemy.GetComponent<BoxCollider>().size = new Vector3(_colliderBoxSize, _colliderBoxSize * 2, _colliderBoxSize);
        enemy.GetComponent<BoxCollider>().center = new Vector3(0, _colliderBoxSize, 0);
    }

    /// <summary>
    /// アイテムを生成する処理
    /// </summary>
    private void InstanceItemObject(GameObject parentObj)
    {
        GameObject randomMapChip = null;

		//アイテムタイプの種類 0 = 鍵 1 = 宝箱・木箱

		TreasureBoxList =new List<TreasureBox>();

        int useItemNum = UnityEngine.Random.Range(0, TDDefine.MAX_ITEM);
        if (_createPassage)
        {
            useItemNum = 0;
        }

        // In a passage floor useItemNum is 0 and _instanceItemCount is 1, so only the key is
        // created.
        for (int i = 0; i < useItemNum + _instanceItemCount; i++)
        {
            randomMapChip = SetPlace(_instanceMapChipPosition, randomMapChip);
            if (randomMapChip == null)
            {
                //生成位置取得に失敗してる場合、鍵がない状態は致命的なので再び追加
                if (i == KEY_NUMBER)
                {
					// When the key's chip cannot be found, i becomes -1, so the increment retries
					// index 0. Other indices are simply skipped.
					i = -1;
                }
            }
            else
            {
                randomMapChip = MapChipManager.Instance.GetMapChip(randomMapChip.GetComponent<MapChip>().Row, randomMapChip.GetComponent<MapChip>().Column).gameObject;
                //生成場所の管理
                _instanceMapChipPosition.Add(randomMapChip);
                randomMapChip.GetComponent<MapChip>().Path = false;
                //オブジェクトの座標取得
                var objectPosition = randomMapChip.transform.position;

                //アイテムの生成
                GameObject instanceItem = null;

				// The int overload excludes the upper bound, so this is always 0. Index 1
				// therefore always creates a treasure box, and the draw still advances the random
				// sequence.
				var treasureSelect = UnityEngine.Random.Range (0, 1);

                switch(i)
                {
                    //鍵をFOR文の最初にして一番初めに生成できるように処理してる(スタート位置と被らせないため)
				    case KEY_NUMBER:
					    instanceItem = (GameObject)Instantiate(
						    GetMapObjectPrefab("Key"), objectPosition, Quaternion.identity
						);
					    KeyObject = instanceItem;
					    if (!_createPassage)
					    {
						    MapChipManager.Instance.KeyPathRoute(randomMapChip);
					    }
					    break;
				    case TREASURE_BOX:
					switch (treasureSelect) {
					case 0:
						//宝箱
						instanceItem = (GameObject)Instantiate(
							GetMapObjectPrefab ("TreasureBox"), objectPosition, Quaternion.identity
						);
						instanceItem.GetComponent<TreasureBox> ().WoodBox = false;
						TreasureBoxList.Add (instanceItem.GetComponent<TreasureBox> ());
						break;
					}
					break;
				default:
					//木箱
					instanceItem = (GameObject)Instantiate(
						GetMapObjectPrefab("WoodBox"), objectPosition, Quaternion.identity
					);
					instanceItem.GetComponent<TreasureBox>().WoodBox = true;
					TreasureBoxList.Add(instanceItem.GetComponent<TreasureBox>());
					break;
                }
                instanceItem.GetComponent<MapObject>().IsOnMapChip = randomMapChip;
                instanceItem.transform.parent = parentObj.transform;
                _allItems.Add(instanceItem);

				//取得可能
				instanceItem.GetComponent<MapObject>().Acquisition = true;
                randomMapChip.GetComponent<MapChip>().OnItem = instanceItem;
                //生成したオブジェクトの当たり判定を取る
                instanceItem.AddComponent<BoxCollider>();
                instanceItem.GetComponent<BoxCollider>().size = new Vector3(_colliderBoxSize, _colliderBoxSize * 2, _colliderBoxSize);
            }
        }
    }

	public void ResetBossRoom(){
		_bossRoom = false;
	}

    private void InstanceObstacleObject(GameObject parentObj)
    {
        GameObject randomMapChip = null;

        //消して生成するオブジェクト配列
        _allObstacle = new List<GameObject>();


        int obstacleNumber;

        for (int i = 0; i < _instanceObstacleCount; i++)
        {
            obstacleNumber = UnityEngine.Random.Range(0, DungeonData.mapData[SingletonMonoBehaviour<MapType>.Instance.MapTypeNumber].Obstracles.Length);

            var instanceItem = DungeonData.mapData[SingletonMonoBehaviour<MapType>.Instance.MapTypeNumber].Obstracles[obstacleNumber];

            randomMapChip = SetPlace(_instanceMapChipPosition, randomMapChip);
            if (randomMapChip == null)
            {
                continue;
            }
            //鍵から生成オブジェクトのチップの距離を測る
            if (MapChipManager.Instance.MapChipPathJudgment(randomMapChip))
            {
                continue;
            }

            //最後に被らないように座標アップ処理
            randomMapChip = MapChipManager.Instance.GetMapChip(randomMapChip.GetComponent<MapChip>().Row, randomMapChip.GetComponent<MapChip>().Column).gameObject;
            _instanceMapChipPosition.Add(randomMapChip);
            randomMapChip.GetComponent<MapChip>().Path = false;
            var objectPosition = randomMapChip.transform.position;

            // Obstacles take the manager's own rotation, not the chip's.
            GameObject addObject = (GameObject)Instantiate(instanceItem, objectPosition, transform.rotation);

            // This counter is shared with recovery objects, so the names stay unique across both
            // within one floor.
            _objectNumber++;
            addObject.name = "Obstacle : " + _objectNumber;
            addObject.transform.parent = parentObj.transform;
            _allObstacle.Add(addObject);

            addObject.GetComponent<MapObject>().Acquisition = false;
            addObject.GetComponent<MapObject>().IsOnMapChip = randomMapChip;
            addObject.GetComponent<MapObject>().IsOnMapChip.GetComponent<MapChip>().OnItem = addObject;

            //生成したオブジェクトの当たり判定を取る
            addObject.AddComponent<BoxCollider>();
            addObject.GetComponent<BoxCollider>().size = new Vector3(_colliderBoxSize, _colliderBoxSize * 2, _colliderBoxSize);
        }
    }

    private void InstanceRecoveryObject(GameObject parentObj)
    {
        GameObject randomMapChip = null;
        _allRecovery = new List<GameObject>();

        for (int i = 0; i < _instanceRecoveryCount; i++)
        {
            int recoveryNumber = UnityEngine.Random.Range(0, 3);
            randomMapChip = SetPlace(_instanceMapChipPosition, randomMapChip);
            if (randomMapChip == null)
            {
                continue;
            }
            //鍵から生成オブジェクトのチップの距離を測る
            if (MapChipManager.Instance.MapChipPathJudgment(randomMapChip))
            {
                continue;
            }


            //生成場所を管理
            _instanceMapChipPosition.Add(randomMapChip);
            // Recovery objects are raised 1 unit and leave the chip's Path unchanged, unlike items
            // and obstacles.
            var objectPosition = randomMapChip.transform.position + new Vector3(0, 1, 0);
            string addObject = "Recovery0";
            // Range(1, 4) gives 1 to 3, so the prefab is Recovery01 to Recovery03.
            int random = UnityEngine.Random.Range(1, 4);
            var instanceObject = (GameObject)Instantiate(GetMapObjectPrefab(addObject + random), objectPosition, Quaternion.identity);

            _objectNumber++;
            instanceObject.name = "RecoveryNumber: " + _objectNumber;
            instanceObject.transform.parent = parentObj.transform;
            _allRecovery.Add(instanceObject);

            instanceObject.GetComponent<RecoveryObject>().Acquisition = true;
            instanceObject.GetComponent<MapObject>().IsOnMapChip = randomMapChip;
            instanceObject.GetComponent<MapObject>().IsOnMapChip.GetComponent<MapChip>().OnItem = instanceObject;
            instanceObject.GetComponent<RecoveryObject>().PositionX = randomMapChip.GetComponent<MapChip>().Row;
            instanceObject.GetComponent<RecoveryObject>().PositionY = randomMapChip.GetComponent<MapChip>().Column;

            //生成したオブジェクトの衝突判定を取る
            instanceObject.AddComponent<BoxCollider>();
            instanceObject.GetComponent<BoxCollider>().size = new Vector3(_colliderBoxSize, _colliderBoxSize * 2, _colliderBoxSize);
        }
    }

	private void InstanceMonsterHoleObject(){
		GameObject randomMapChip = null;
		GameObject randomCorrectChip = null;

		//敵の巣存在チェック
		if (_enemyHole != 0) {
			//敵の巣設定
			for (int i = 0; i < _enemyHole; i++) {
				randomMapChip = SetPlace (_instanceMapChipPosition, randomMapChip);

				if (randomMapChip == null) {
					continue;
				}
				if (MapChipManager.Instance.MapChipPathJudgment (randomMapChip)) {
					continue;
				}

				randomCorrectChip = MapChipManager.Instance.GetMapChip(randomMapChip.GetComponent<MapChip> ().Row, randomMapChip.GetComponent<MapChip> ().Column).gameObject;
				_instanceMapChipPosition.Add (randomCorrectChip);
				randomCorrectChip.GetComponent<MapChip> ().Path = false;
				GameObject holeObject = (GameObject)Instantiate (
					Resources.Load ("Effect/Enemy_Hole_001"), randomMapChip.transform.position, randomMapChip.transform.rotation
				);
				holeObject.GetComponent<MonsterHole> ().IsOnMapChip = randomMapChip;

				MonsterHoles.Add (holeObject.GetComponent<MonsterHole> ());

				holeObject.transform.parent = _allParentObj.transform;

			}
		}
	}

	private void InstanceBossSoul(){
		GameObject randomMapChip = null;

		// This is drawn on every call, even in a boss room, so the random sequence advances the
		// same way either way.
		var percentage = UnityEngine.Random.Range (0, 100);

		if (CurrentFloor == 0) {
			_bossRoom = false;
		}

		// _passageBossRoom still holds the previous floor's value here, because SetDungeon assigns
		// it later. A boss room therefore needs full souls, a previous floor that was not a
		// passage, and a floor other than 0.
		if (Player.Instance.BossSoul >= BossSoulMax && !_passageBossRoom && CurrentFloor != 0) {
			_bossRoom = true;
		}

		if (!_bossRoom && percentage < TDDefine.BOSS_SOUL_PERSENT) {
			//BossBallの生成処理
			randomMapChip = SetPlace (_instanceMapChipPosition, randomMapChip);


			_instanceMapChipPosition.Add (randomMapChip);
			GameObject bossBallObject = (GameObject)Instantiate(
				Resources.Load ("MapObject/BossBall"), randomMapChip.transform.position, randomMapChip.transform.rotation
			);
			bossBallObject.GetComponent<BossBall> ().IsOnMapChip = randomMapChip;
			bossBallObject.GetComponent<BossBall> ().Acquisition = true;
			bossBallObject.GetComponent<BossBall> ().IsOnMapChip.GetComponent<MapChip> ().OnItem = bossBallObject;
			bossBallObject.GetComponent<BossBall> ().PositionX = randomMapChip.GetComponent<MapChip> ().Row;
			bossBallObject.GetComponent<BossBall> ().PositionY = randomMapChip.GetComponent<MapChip> ().Column;
			bossBallObject.AddComponent<SphereCollider> ();
			bossBallObject.transform.parent = _allParentObj.transform;
		}
	}

	#endregion

	#region マップチップ共通処理

	/// <summary>
	/// マップチップの判定
	/// マップチップに生成した敵やアイテムのオブジェクトは無かったら次に進む
	/// </summary>
	/// <returns>The place.</returns>
	/// <param name="alreadyVector">Already vector.</param>
	/// <param name="randomMapChipObject">Random map chip object.</param>
	/// <param name="limitMapChip">オブジェクトを生成できる場所を制限する</param>
	private GameObject SetPlace(List<GameObject> alreadyVector, GameObject randomMapChipObject, string limitMapChip = ""){
		// The select methods never read randomMapChipObject. The result depends only on
		// alreadyVector, the flags and limitMapChip. An empty limitMapChip means any attribute.
		GameObject instanceCorrectMapChip = randomMapChipObject;

		//マップチップの種類の条件で生成する場所を制限する(橋は川のマップチップを除く)
		switch(SingletonMonoBehaviour<MapType>.Instance.MapTypeNumber){
		//地面
		case 0:
		    //草地
		case 1:
		    //洞窟
		case 3:
		    //フィールド
		case 4:
			if (MapChipManager.Instance.CreateRiver) {
				instanceCorrectMapChip = SelectMapChipRiver (alreadyVector, randomMapChipObject, limitMapChip);
			} else {
				instanceCorrectMapChip = SelectMapChipNormal (alreadyVector, randomMapChipObject, limitMapChip);
			}
			break;
		default:
			instanceCorrectMapChip = SelectMapChipNormal (alreadyVector, randomMapChipObject, limitMapChip);
			break;
		}

		return instanceCorrectMapChip;
	}	

	/// <summary>
	/// 川も条件なの場合、マップチップを選択して返す。
	/// </summary>
	private GameObject SelectMapChipRiver(List<GameObject> alreadyVector, GameObject randomMapChipObject, string limitMapChip){
		GameObject instanceCorrectMapChip = null;
		var roopCount = 0;

		if (limitMapChip.Equals (string.Empty)) {
			do {
				//マップチップの総数以上は回らない。
				if(roopCount >( MapChipManager.Instance.MapWidth * MapChipManager.Instance.MapHeight)){
					instanceCorrectMapChip = null;
					break;
				}

				instanceCorrectMapChip = MapChipManager.Instance.GetMapRandomObject ();
				roopCount++;
			} while (
				alreadyVector.IndexOf (instanceCorrectMapChip) != -1
				|| !instanceCorrectMapChip.GetComponent<MapChip> ().Path
				|| _bridgeNearList.IndexOf(instanceCorrectMapChip) != -1
			);

		} else {
			do {
				//マップチップの総数以上は回らない。
				if(roopCount >( MapChipManager.Instance.MapWidth * MapChipManager.Instance.MapHeight)){
					instanceCorrectMapChip = null;
					break;
				}

				instanceCorrectMapChip = MapChipManager.Instance.GetMapRandomObject ();
				roopCount++;
			} while (
				alreadyVector.IndexOf (instanceCorrectMapChip) != -1
				|| !instanceCorrectMapChip.GetComponent<MapChip> ().Path
				|| _bridgeNearList.IndexOf(instanceCorrectMapChip) != -1
				|| instanceCorrectMapChip.GetComponent<MapChip> ().Attribute != limitMapChip
			);
		}
		return instanceCorrectMapChip;

	}

	/// <summary>
	/// 通常時のマップチップを選択して返す。
	/// </summary>
	private GameObject SelectMapChipNormal(List<GameObject> alreadyVector, GameObject randomMapChipObject, string limitMapChip){
		GameObject instanceCorrectMapChip = null;
		var roopCount =0;
		if (limitMapChip.Equals (string.Empty)) {
			do {
				//マップチップの総数以上は回らない。
				if(roopCount >( MapChipManager.Instance.MapWidth * MapChipManager.Instance.MapHeight)){
					instanceCorrectMapChip = null;
					break;
				}

				instanceCorrectMapChip = MapChipManager.Instance.GetMapRandomObject ();
				roopCount++;
			} while (alreadyVector.IndexOf (instanceCorrectMapChip) != -1 || !instanceCorrectMapChip.GetComponent<MapChip> ().Path);

		} else {
			do {
				//マップチップの総数以上は回らない。
				if(roopCount >( MapChipManager.Instance.MapWidth * MapChipManager.Instance.MapHeight)){
					instanceCorrectMapChip = null;
					break;
				}

				instanceCorrectMapChip = MapChipManager.Instance.GetMapRandomObject ();
				roopCount++;
			} while (
				alreadyVector.IndexOf (instanceCorrectMapChip) != -1
				|| !instanceCorrectMapChip.GetComponent<MapChip> ().Path
				|| instanceCorrectMapChip.GetComponent<MapChip> ().Attribute != limitMapChip
			);
		}
		return instanceCorrectMapChip;
	}

	/// <summary>
	/// マップオブジェクトのプレハブを取得する
	/// </summary>
	/// <returns>The map object prefab.</returns>
	/// <param name="mapObjectName">Map object name.</param>
	private GameObject GetMapObjectPrefab(string mapObjectName){
		return Resources.Load ("MapObject/" + mapObjectName, typeof(GameObject)) as GameObject;
	}

	/// <summary>
	/// キャラクターのプレハブを取得する
	/// </summary>
	/// <returns>The map chara prefab.</returns>
	/// <param name="mapCharaName">Map chara name.</param>
	private GameObject GetMapCharaPrefab(string mapCharaName){
		return Resources.Load ("Chara/" + mapCharaName, typeof(GameObject)) as GameObject;
	}

	/// <summary>
	/// 指定した場所のダンジョン名を返す。
	/// </summary>
	/// <returns>The map type.</returns>
	/// <param name="typeNumber">Type number.</param>
	public string GetMapTypeName (int typeNumber){
		return DungeonData.mapData [typeNumber].GetMapName();
	}

	/// <summary>
	/// Enemies the instance.
	/// </summary>
	/// <returns>The instance.</returns>
	/// <param name="enemyPosition">Enemy position.</param>
	/// <param name="enemyRotation">Enemy rotation.</param>
	/// <param name="randomMapChip">Random map chip.</param>
	public GameObject EnemyInstance(Vector3 enemyPosition, Quaternion enemyRotation, GameObject randomMapChip, CharacterData data = null){
		//生成するオブジェクト
		GameObject instanceObject = null;
		//フェイク
		int fakeType = 5;
		string enemyID = string.Empty;

		var row = randomMapChip.GetComponent<MapChip> ().Row;
		var column = randomMapChip.GetComponent<MapChip> ().Column;

		//フェイク生成したオブジェクトの処理
		int fakeValue = -1;

		//ボスが生成されるとき、フェイクを生成しないようにする
		if (!_bossRoom) {
			fakeValue = UnityEngine.Random.Range (0, fakeType);
		}

		// With the type IDs built in Initialize, characters 4 and 5 are the two digits after
		// "map0": "map003_001" gives "03", so 3, and "map010_001" gives "10". This holds only
		// while the map type stays below 100. If parsing fails, mapIdNum stays 0 and map 0's data
		// is used.
		var mapId = _mapTypeID.Substring (4, 2);

		int mapIdNum = 0;
		if (!int.TryParse (mapId, out mapIdNum)) {
			if (SingletonMonoBehaviour<DungeonManager>.Instance.onDebug) {
				Debug.LogError ("MapTypeIDからマップの情報を取り出せませんでした。仮のモンスターが出現します");
                }
            }
        //フィールド生成の判定
        //フィールドが生成できる場所に1ブロックでもあるなら
        bool fieldJudgment = GetPercentData (mapIdNum).InstanceBigEnemy;
		if (_bossRoom) {
			GameObject prefab = data.Prefab;
			// e100 units are shifted by (-5, 0, -5), the same offset the fake branch applies to
			// the e100 prefabs.
			if (data.UnitID ().Substring (0, 4) == "e100") {
				enemyPosition -= new Vector3 (5, 0, 5);
			}
			instanceObject = Instantiate (
				prefab,
				enemyPosition, enemyRotation
			) as GameObject;
			instanceObject.GetComponent<BaseCharacter> ().SetParameters (data);
		}
		//雑魚敵の処理
		//フェイク生成しない、フィールド生成条件が合っていたら、
		//Fake Character
		else if (fakeValue == UnityEngine.Random.Range (0, fakeType) && row > 0 && column > 0 && MapChipManager.Instance.GetFourMapChipPath (row, column) && fieldJudgment) {
			switch (fakeValue) {
			case 0:
				
				enemyID = "e100_000";

				instanceObject = Instantiate(
					GetMapCharaPrefab(enemyID),
					new Vector3(enemyPosition.x - 5, enemyPosition.y, enemyPosition.z - 5),
					enemyRotation
				) as GameObject;

				break;
			case 1:
				enemyID = "e100_001";

                instanceObject = Instantiate(
                    GetMapCharaPrefab(enemyID),
                    new Vector3(enemyPosition.x - 5, enemyPosition.y, enemyPosition.z - 5),
                    enemyRotation
                ) as GameObject;

                break;
			case 2:
				enemyID = "e100_002";
				instanceObject = Instantiate(
					GetMapCharaPrefab(enemyID),
					new Vector3(enemyPosition.x - 5, enemyPosition.y, enemyPosition.z - 5),
					enemyRotation
				) as GameObject;
				break;
			case 3:
				enemyID = "e101_000";
				instanceObject = Instantiate(
					GetMapCharaPrefab(enemyID),
					enemyPosition, enemyRotation
				) as GameObject;
				break;
			case 4:
				enemyID = "e101_001";
				instanceObject = Instantiate(
					GetMapCharaPrefab(enemyID),
					enemyPosition, enemyRotation
				) as GameObject;
				break;
			case 5:
				enemyID = "e101_002";
				instanceObject = Instantiate(
					GetMapCharaPrefab(enemyID),
					enemyPosition, enemyRotation
				) as GameObject;
				break;
			}
		}
		//フェイク生成に成功しなかった場合敵生成

		//CharacterManagerが見ている部分
		else {
			CharacterData enemyStatus;

			enemyStatus = MonsterSelect (mapIdNum);

			instanceObject = Instantiate (
				enemyStatus.Prefab,
				enemyPosition, enemyRotation
			) as GameObject;
			instanceObject.GetComponent<BaseCharacter> ().SetParameters (enemyStatus);
		}
		return instanceObject;
    }

	public CharacterData MonsterSelect(int id){
		//パーセント処理
		percentNumbers = GetPercentData (id).Percent;
		// The int overload excludes 101, so rand runs from 0 to 100 inclusive.
		int rand = UnityEngine.Random.Range (0, 101);

		int startNum = 0;
		// Percent must have at least one entry.
		int endNum = percentNumbers[0];

		int i;
		for (i = 0; i < percentNumbers.Length; i++) {
			// The buckets are (start, end]. With Percent {30, 50, 20}, rand 1 to 30 gives index 0,
			// 31 to 80 gives index 1, and 81 to 100 gives index 2. A rand of 0 fits no bucket.
			// Like any rand above the running total, it falls through to the last index.
			if (startNum < rand && rand <= endNum) {
				break;
			} else if (i + 1 == percentNumbers.Length) {
				break;
			}
			startNum += percentNumbers [i];
			endNum += percentNumbers [i + 1];
		}

		return DungeonData.mapData [id].EnemyDatas [i];
	} 

	public EnemyPercent GetPercentData(int id){
		//mapData
		percentData = DungeonData.mapData [id].enemyPercent;
		EnemyPercent enemyPercent = null;
		for (int i = 0; i < percentData.Length; i++) {
			// This keeps the last entry whose Turn is at or below the floor. If the entries are in
			// ascending Turn order, that is the highest tier reached. It returns null when no
			// entry qualifies.
			if (CurrentFloor >= percentData [i].Turn) {

				enemyPercent = percentData [i];
			}
		}
		if (enemyPercent == null) {
			if (SingletonMonoBehaviour<DungeonManager>.Instance.onDebug) {
                Debug.Log ("出現率データを取得できませんでした。");
            }
        }
		return enemyPercent;
	}

	public void RoomLoad(int seed){
		int stepNumber;
		stepNumber = GameData._RoomData.CurrentMapStep + 1;

		// The label shows 1-based step and floor, for example "Dungeon\n2-4" for step index 1 and
		// floor 3.
		SingletonMonoBehaviour<FadeManager>.Instance.LoadRoom("Dungeon\n" + stepNumber + "-" + (CurrentFloor+1),1.0f,0.5f,2.0f,seed);

		// These values let DungeonLoadContinue reload the same seed and floor.
		seedWhenDead = seed;
		floorWhenDead = CurrentFloor;

		if( GameObject.Find("Manager")!=null ) {
			// ドアの位置を保存する。
			int doorLine = GameObject.Find("Manager").GetComponent<MapChipManager>().DoorLine;
			// DoorLine carries over only through room loads. DungeonLoad resets it to 0.
			PlayerPrefs.SetInt("DoorLine",doorLine);
		}
	}

	public void DungeonLoad(int seed){
		PlayerPrefs.SetInt("DoorLine",0);

		int stepNumber;
		stepNumber = GameData._RoomData.CurrentMapStep + 1;

		SingletonMonoBehaviour<FadeManager>.Instance.LoadDungeon("Dungeon\n" + stepNumber + "-" + (CurrentFloor+1),0.5f,0.5f,2.0f,seed,true);

		seedWhenDead = seed;
		floorWhenDead = CurrentFloor;
	}

	public void DungeonLoadContinue(){
		SavableSingleton<GameData.SaveData>.Load();

		int stepNumber;
		stepNumber = GameData._RoomData.CurrentMapStep + 1;

		SingletonMonoBehaviour<FadeManager>.Instance.LoadDungeon("Dungeon\n" + stepNumber + "-" + (floorWhenDead+1),0.5f,0.5f,2.0f,seedWhenDead,false);
	}

	public void SetBackground(){
		int firstBackground = 1;
		int lastBackground = 4;

		// The int overload excludes the upper bound, so this is lastBackground + 1 to include
		// BG_4.
		_backgroundPanel.cache.GetComponent<Renderer>().material = GetBackgrounds(UnityEngine.Random.Range(firstBackground, lastBackground + 1));
	}

	#endregion

	public int RandomSeed{
		// Int32.MaxValue itself is never returned.
		get{return UnityEngine.Random.Range(0, System.Int32.MaxValue);}
	}

	/// <summary>
	///	マップを生成する前に初期化
	/// </summary>
	public void DestroyPlayer(){
        Destroy(_player);
    }

	public void DestroyCombined () {
		foreach (GameObject item in FindObjectsOfType (typeof(GameObject))) {
			// Every active object whose name contains "Combined" is removed, whatever its parent.
			if (item.activeInHierarchy && item.name.IndexOf ("Combined") >= 0) {
				Destroy (item);
			}
		}
	}

	Material GetBackgrounds(int num){
		return Resources.Load ("Material/BG_" + num, typeof(Material)) as Material;
	}

	#region モンスターハウス関連の処理
	/// <summary>
	/// Chips registered here are skipped by every later SetPlace call in this floor.
	/// </summary>
	public void RegisterMapChip(GameObject addObject){
		_instanceMapChipPosition.Add(addObject);
	}
	#endregion

	public CharacterAnimParameter AnimationData(string id){
		// The first character with a matching id is returned, or null if none matches.
		foreach (var d in CAData.Characters) {
			if (d.id == id) {
				return d;
			}
		}
		return null;
	}

	public bool CheckContinue(){
		// -1 marks that no start position is saved, which means a fresh game.
		return GameData._RoomData.StartPositionX != -1;
	}

}
