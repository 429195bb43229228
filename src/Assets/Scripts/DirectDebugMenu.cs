using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Kender.uGUI;

//--------------------------------------------------
//メニュー画面の機能
//--------------------------------------------------

public class DirectDebugMenu : SingletonMonoBehaviour<DirectDebugMenu> {
	//--------------------------------------------------
	//インスペクタから操作する変数
	//--------------------------------------------------
	public GameObject Content;             // メニューボタンのコンテンツを入れる場所
	public Text FPSText;                   // 経過時間を表示するテキスト

	//--------------------------------------------------
	//フィールド変数
	//--------------------------------------------------
	GameObject SeedTexts;                  // Seedをセットするテキストのオブジェクト
	GameObject ChangeStageStates;          // ステージ概要とマップチェンジのオブジェクト
	GameObject ChangeBackground;           // 背景変更オブジェクト
	GameObject ChangeParametor;            // パラメータ変更オブジェクト
	GameObject PlayerStates;               // プレイヤーのステータスオブジェクト
	GameObject MapNameObject;              // マップ名文字オブジェクト
	GameObject ChangeCostume;              // 衣装を変更するオブジェクト

	Toggle    _invisibilityPlayerToggle;   // プレイヤー無敵設定用
	Toggle    _invisibilityEnemyToggle;    // エネミー無敵設定用

	bool _invisibilityPlayer;              // プレイヤー無敵設定用
	bool _invisibilityEnemy;               // エネミー無敵設定用

	public bool InvisibilityPlayer { get { return _invisibilityPlayer; } }
	public bool InvisibilityEnemy { get { return _invisibilityEnemy; } }

	Text _currentSeed;                     // 現在のシードを表示するテキストのコンポーネント

	Text _playerAtk;                       // プレイヤーの攻撃力を入手するテキストのコンポーネント
	Text _playerDef;                       // プレイヤーの守備力を入手するテキストのコンポーネント
	Text _playerLife;                      // プレイヤーのライフを入手するテキストのコンポーネント
	Text _equipmentAtk;                    // 装備の攻撃力を入手するテキストのコンポーネント
	Text _equipmentDef;                    // 装備の守備力を入手するテキストのコンポーネント
	Text _playerAtkInput;                  // プレイヤーの攻撃力を入力するテキストのコンポーネント
	Text _playerDefenceInput;              // プレイヤーの守備力を入力するテキストのコンポーネント
	Text _playerLifeInput;                 // プレイヤーのライフを入力するテキストのコンポーネント
	Text _equipmentAtkInput;               // 装備の攻撃力を入力するテキストのコンポーネント
	Text _equipmentDefInput;               // 装備の守備力を入力するテキストのコンポーネント

	Player _player;                        // プレイヤー(ステータス用)
	GameObject _backgroundPanel;           // 背景
	int _currentBGNumber;                  // 現在の背景のナンバー
	ComboBox _backgroundCombobox;          // 背景を選択するコンボボックス
	ComboBox _directionalLightCombobox;    // 指向性ライトを選択するコンボボックス
	ComboBox _mapCombobox;                 // マップを選択するコンボボックス
	int _currentDLightNumber;              // 現在の指向性ライトのナンバー
	int _currentMapNumber;                 // 現在のマップのナンバー
	InputField _costumeNumber;             // プレイヤーの衣装ナンバー
	List<Material> _backgrounds                // 背景マテリアル列
		= new List<Material>();             // ここでnewしとかないとNullReferenceExceptionを吐く

	Text _mapNameText;                     // マップネームを変更するよのテキスト
	string _mapName;                       // マップのネーム

	public string MapName {
		get { return _mapName; }
		set { 
			_mapName = value;
			_mapNameText.text = _mapName;
		}
	}

	float timecount = 0;
	//--------------------------------------------------
	//関数
	//--------------------------------------------------

	/// <summary>
	/// 初期化処理
	/// </summary>
	void Start() {
		// Each panel is found by its child name under Content. Renaming one in the scene makes
		// FindChild return null and .gameObject throws here.
		SeedTexts          = Content.transform.FindChild("SeedTexts").gameObject;
		ChangeStageStates  = Content.transform.FindChild("ChangeStageStates").gameObject;
		ChangeBackground   = Content.transform.FindChild("ChangeBackground").gameObject;
		ChangeParametor    = Content.transform.FindChild("ChangeParametor").gameObject;
		PlayerStates       = Content.transform.FindChild("PlayerStates").gameObject;
		MapNameObject      = Content.transform.FindChild("MapName").gameObject;
		ChangeCostume      = Content.transform.FindChild("ChangeCostume").gameObject;

		_currentSeed = SeedTexts.transform.FindChild("CurrentSeedText").GetComponent<Text>();
		// This only fills the text at start. Update overwrites it from the same source every
		// frame.
		_currentSeed.text = GameData._RoomData.Seed + "";

		_invisibilityPlayerToggle = ChangeParametor.transform.FindChild("InvisibilityPlayerToggle").gameObject.GetComponent<Toggle>();
		_invisibilityEnemyToggle = ChangeParametor.transform.FindChild("InvisibilityEnemyToggle").gameObject.GetComponent<Toggle>();

		_playerAtk = PlayerStates.transform.FindChild("PlayerAttack").gameObject.GetComponent<Text>();
		_playerDef = PlayerStates.transform.FindChild("PlayerDefence").gameObject.GetComponent<Text>();
		_playerLife = PlayerStates.transform.FindChild("PlayerLife").gameObject.GetComponent<Text>();
		_equipmentAtk = PlayerStates.transform.FindChild("EquAttack").gameObject.GetComponent<Text>();
		_equipmentDef = PlayerStates.transform.FindChild("EquDefence").gameObject.GetComponent<Text>();

		// The coroutine restarts itself after each pass, so the status texts refresh about once
		// per second while this object lives.
		StartCoroutine("PlayerStatesProcessing");

		GameObject InputValue = PlayerStates.transform.FindChild("Input").gameObject;
		_playerAtkInput = InputValue.transform.FindChild("PlayerAttack").gameObject.transform.FindChild("Text").GetComponent<Text>();
		_playerDefenceInput = InputValue.transform.FindChild("PlayerDefence").gameObject.transform.FindChild("Text").GetComponent<Text>();
		_playerLifeInput = InputValue.transform.FindChild("PlayerLife").gameObject.transform.FindChild("Text").GetComponent<Text>();
		_equipmentAtkInput = InputValue.transform.FindChild("EquipmentAttack").gameObject.transform.FindChild("Text").GetComponent<Text>();
		_equipmentDefInput = InputValue.transform.FindChild("EquipmentDefence").gameObject.transform.FindChild("Text").GetComponent<Text>();

		_backgroundPanel = GameObject.FindWithTag("Background");
		_backgroundCombobox = ChangeBackground.transform.FindChild("BackgroundComboBox").gameObject.GetComponent<ComboBox>();
		// The combobox's starting selection decides which background is applied at start.
		_currentBGNumber = _backgroundCombobox.SelectedIndex;

		//背景を読み込む
		for (int bgNum = 1; GetBackgrounds(bgNum) != null; bgNum++) {
			_backgrounds.Add(GetBackgrounds(bgNum));
		}

		// The combobox index must be below the number of loaded materials, or the list indexer
		// throws.
		_backgroundPanel.GetComponent<Renderer>().material = _backgrounds[_currentBGNumber];
		_backgroundCombobox.SelectedIndex = _currentBGNumber;

		GameObject spotLightPanel = GameObject.FindWithTag("SpotLightPanel");
		// The panel name is logged only when DungeonManager is in debug mode.
		if (spotLightPanel != null & SingletonMonoBehaviour<DungeonManager>.Instance.onDebug) {
			Debug.Log(spotLightPanel.gameObject.name);
		}

		_mapCombobox = ChangeStageStates.transform.FindChild("MapComboBox").gameObject.GetComponent<ComboBox>();
		// Both start at 0, so ChangeMap does nothing until the map combobox moves off index 0.
		_currentDLightNumber = 0;
		_currentMapNumber = 0;

		//ライト色を変更--------------------------
		//ライトを呼び出す(色号とライト強さ)
		SingletonMonoBehaviour<DungeonManager>.Instance.GetMapTypeName(_currentDLightNumber);
		// The light for type 0 is applied at start to match _currentDLightNumber.
		DungeonLightManager.Instance.SetDungeonLight(_currentDLightNumber);

		_mapNameText = MapNameObject.transform.FindChild("Name").gameObject.GetComponent<Text>();

		_costumeNumber = ChangeCostume.transform.FindChild("Input").GetComponent<InputField>();
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update() {
		// Controls are polled every frame rather than through events. The toggles are read before
		// the background and map are checked.
		ChangeParametorProcessing();
		ChangeBackgroundProcessing();
		ChangeMap();
		_currentSeed.text = GameData._RoomData.Seed + "";
		timecount += Time.deltaTime;
		// This shows seconds since updates began, not a frame rate.
		FPSText.text = "TIME : " + timecount;
	}

	/// <summary>
	/// プレイヤーステータスを更新するコルーチン
	/// </summary>
	/// <returns>待機時間</returns>
	IEnumerator PlayerStatesProcessing() {
		// Each pass waits one second first. _player is fetched on the first pass and then kept.
		yield return new WaitForSeconds(1.0f);
		if (_player == null) {
			_player = SingletonMonoBehaviour<DungeonManager>.Instance.PlayerObj.GetComponent<Player>();
		}

		_playerAtk.text = _player.ATK + "";
		_playerDef.text = _player.DEF + "";
		_playerLife.text = _player.HP + "";

		_equipmentAtk.text = GameData._PlayerStatus.EquipAtk + "";
		_equipmentDef.text = GameData._PlayerStatus.EquipDef + "";
		// A fresh coroutine starts and this one ends, so only one refresh loop runs at a time.
		StartCoroutine(PlayerStatesProcessing());
	}

	//指向性ライトを変更する
	void ChangeDirectionalLight() {
		if (_directionalLightCombobox.SelectedIndex != _currentDLightNumber) {
			_currentDLightNumber = _directionalLightCombobox.SelectedIndex;

			// An index at or above TypeCountMAX falls back to type 0.
			if (_currentDLightNumber >= SingletonMonoBehaviour<DungeonManager>.Instance.TypeCountMAX) {
				_currentDLightNumber = 0;
			}
			//ライトを呼び出す(色号とライト強さ)
			SingletonMonoBehaviour<DungeonManager>.Instance.GetMapTypeName(_currentDLightNumber);
			DungeonLightManager.Instance.SetDungeonLight(_currentDLightNumber);
		}
	}

	/// <summary>
	/// マップを変更する
	/// </summary>
	void ChangeMap() {
		if (_mapCombobox.SelectedIndex != _currentMapNumber) {
			_currentMapNumber = _mapCombobox.SelectedIndex;

			// An index at or above TypeCountMAX resets the number and does not rebuild the map.
			if (_currentMapNumber >= SingletonMonoBehaviour<DungeonManager>.Instance.TypeCountMAX) {
				_currentMapNumber = 0;
			} else {
				SingletonMonoBehaviour<MapType>.Instance.MapTypeNumber = 0;
				ChangeMapProcess(_currentMapNumber);
			}
		}
	}

	/// <summary>
	/// マップを変更する実際の処理
	/// </summary>
	/// <param name="nextMap">マップナンバー</param>
	void ChangeMapProcess(int nextMap) {
		// Dungeon and player data are reset first, so the simulated run starts clean. For nextMap
		// = 2: LevelUpD runs twice, then two floors are simulated.
		GameData.ResetDungeonData();
		GameData.ResetPlayerStatus();

		for (int i = 0; i < nextMap; ++i) {
			GameData._DungeonEnhance.LevelUpD();
		}

		for (int i = 0; i < nextMap; i++) {
			int cnt = 0;
			Debug.Log("BossSoulMax : " + SingletonMonoBehaviour<DungeonManager>.Instance.BossSoulMax);
			// The `<=` means a floor ends after BossSoulMax + 1 successful soul rolls.
			while (cnt <= SingletonMonoBehaviour<DungeonManager>.Instance.BossSoulMax) {
				TreasureBox.GetEquipment();

				// Range(0, 100) >= 90 hits 10 of 100 values, so a 10% chance of ADD_NUMBER extra
				// boxes on top of MAX_ITEM.
				int woodboxCount = Random.Range(0, 100) >= 90 ? TDDefine.ADD_NUMBER : 0;

				woodboxCount += TDDefine.MAX_ITEM;

				for (int n = 0; n < woodboxCount; n++) {
					TreasureBox.OpenWoodboxSimulation();
				}

				// Each pass counts a soul with a chance of BOSS_SOUL_PERSENT out of 100.
				if (Random.Range(0, 100) < TDDefine.BOSS_SOUL_PERSENT) {
					cnt++;
				}
			}

			// Saved after every simulated floor. Floors after the first use MAX_BOSS_SOUL as their
			// soul target.
			GameData.Save();
			//step数増やす
			GameData._RoomData.CurrentMapStep++;
			SingletonMonoBehaviour<DungeonManager>.Instance.BossSoulMax = TDDefine.MAX_BOSS_SOUL;
		}

		Debug.Log("-----Change Dungeon Process------");
		Player.Instance.UpdateStatus();
		Debug.Log(string.Format("Player status hp:{0} atk:{1} def:{2}"
			, Player.Instance.MAX_HP
			, GameData._PlayerStatus.SAtk
			, GameData._PlayerStatus.SDef
		));
		if (GameData._PlayerStatus.WeaponInfo != null) {
			Debug.Log(string.Format("Weapon status atk:{0} def:{1}"
				, GameData._PlayerStatus.WeaponInfo.Atk
				, GameData._PlayerStatus.WeaponInfo.Def
			));
		}
		if (GameData._PlayerStatus.ShieldInfo != null) {
			Debug.Log(string.Format("Shield status atk:{0} def:{1}"
				, GameData._PlayerStatus.ShieldInfo.Atk
				, GameData._PlayerStatus.ShieldInfo.Def
			));
		}
		Debug.Log("---------------------------------");

		// The loop adds nextMap steps and this removes one before the clear transition. For
		// nextMap = 3 the step count rises by 2.
		GameData._RoomData.CurrentMapStep--;
		DungeonClear();
	}

	/// <summary>
	/// 整数を背景ナンバーに変換する
	/// </summary>
	/// <param name="num">背景ナンバー</param>
	/// <returns>マテリアル</returns>
	Material GetBackgrounds(int num) {
		// Returns null when "Material/BG_<num>" is missing or is not a Material; the load loop in
		// Start relies on that null to stop.
		return Resources.Load("Material/BG_" + num, typeof(Material)) as Material;
	}

	/// <summary>
	/// 背景を変更する
	/// </summary>
	void ChangeBackgroundProcessing() {
		if (_backgroundCombobox.SelectedIndex != _currentBGNumber) {
			_currentBGNumber = _backgroundCombobox.SelectedIndex;
			// Same bound as at start: the index must be below the number of loaded materials.
			_backgroundPanel.GetComponent<Renderer>().material = _backgrounds[_currentBGNumber];
		}
	}

	/// <summary>
	/// コンテンツのパラメータ情報を読み込む処理
	/// </summary>
	void ChangeParametorProcessing() {
		// Copied every frame, so InvisibilityPlayer and InvisibilityEnemy follow the toggles one
		// frame late at most.
		_invisibilityPlayer = _invisibilityPlayerToggle.isOn;
		_invisibilityEnemy = _invisibilityEnemyToggle.isOn;
	}

	/// <summary>
	/// セーブデータを削除する
	/// </summary>
	public void DeleteButton() {
		GameData.Reset();
	}

	/// <summary>
	/// ダンジョンクリアにする
	/// </summary>
	public void DungeonClear() {
		SingletonMonoBehaviour<DungeonEventManager>.Instance.TransitionGameOver(ResultType.DungeonClear);
	}

	/// <summary>
	/// ダンジョンゲームオーバーにする
	/// </summary>
	public void DungeonFaild() {
		SingletonMonoBehaviour<DungeonEventManager>.Instance.TransitionGameOver(ResultType.DungeonFailed);
	}

	/// <summary>
	/// 入力した数値でマップを再生成する
	/// </summary>
	public void LoadSeedText() {
		GameObject inputSeed = SeedTexts.transform.FindChild("InputSeed").gameObject;
		inputSeed = inputSeed.transform.FindChild("Text").gameObject;
		Text text = inputSeed.GetComponent<Text>();
		int seed = 0;
		// Non-integer input does nothing. Otherwise the player is destroyed and the floor reset to
		// 0 before the room loads with the seed.
		if (int.TryParse(text.text, out seed)) {
			SingletonMonoBehaviour<DungeonManager>.Instance.DestroyPlayer();
			SingletonMonoBehaviour<DungeonManager>.Instance.CurrentFloor = 0;
			SingletonMonoBehaviour<DungeonManager>.Instance.RoomLoad(seed);

			Text currentSeedText = SeedTexts.transform.FindChild("CurrentSeedText").GetComponent<Text>();
			// Update overwrites this text from GameData._RoomData.Seed each frame.
			currentSeedText.text = seed + "";
		}
	}

	/// <summary>
	/// マップのライトをon/offする
	/// </summary>
	public void SpotLight() {
		GameObject spotlightPanel = GameObject.FindWithTag("SpotLightPanel");
		if (spotlightPanel != null) {
			// Flips the renderer on or off. If no panel has the tag, nothing happens.
			spotlightPanel.GetComponent<MeshRenderer>().enabled = !spotlightPanel.GetComponent<MeshRenderer>().enabled;
		}
	}

	/// <summary>
	/// 現在出現しているエネミーをすべて倒す
	/// </summary>
	public void KillAllEnemy() {
		foreach (BaseCharacter enemy in SingletonMonoBehaviour<DungeonManager>.Instance.AllEnemies
			) { 
				enemy.ReceiveDamage(9999, DamageType.CRITICAL);
		}
	}

	/// <summary>
	/// フロアのボス魂をすべてとる
	/// </summary>
	public void AllBossSoul() {
		GameData._RoomData.SoulCount = GameData._RoomData.SoulMax;
	}
	/// <summary>
	/// 装備を変更する
	/// </summary>
	public void ChangeEquipment() {
	}

	/// <summary>
	/// プレイヤーのステータスを更新する
	/// </summary>
	public void UpdatePlayerStates() {
		int value = 0;
		if (SingletonMonoBehaviour<DungeonManager>.Instance.onDebug) {
			Debug.Log(_playerAtkInput.text);
		}
		// The player is re-fetched on each call. Each field applies only when its input parses as
		// an int, so blank inputs leave values unchanged.
		_player = SingletonMonoBehaviour<DungeonManager>.Instance.PlayerObj.GetComponent<Player>();
		if (int.TryParse(_playerAtkInput.text, out value)) {
			_player.ATK = value;
			// Written to both the live Player and GameData.
			GameData._PlayerStatus.SAtk = value;
			_playerAtk.text = _playerAtkInput.text;
			_playerAtkInput.text = string.Empty;
		}

		if (int.TryParse(_playerDefenceInput.text, out value)) {
			_player.DEF = value;
			GameData._PlayerStatus.SDef = value;
			_playerDef.text = _playerDefenceInput.text;
			_playerDefenceInput.text = string.Empty;
		}

		if (int.TryParse(_playerLifeInput.text, out value)) {
			_player.HP = value;
			GameData._PlayerStatus.SHp = value;
			_playerLife.text = _playerLifeInput.text;
			_playerLifeInput.text = string.Empty;
		}

		if (int.TryParse(_equipmentAtkInput.text, out value)) {
			GameData._PlayerStatus.EquipAtk = value;
			_equipmentAtk.text = _equipmentAtkInput.text;
			_equipmentAtkInput.text = string.Empty;
		}

		if (int.TryParse(_equipmentDefInput.text, out value)) {
			GameData._PlayerStatus.EquipDef = value;
			_equipmentDef.text = _equipmentDefInput.text;
			_equipmentDefInput.text = string.Empty;
		}
	}


	/// <summary>
	/// プレイヤーをドアまで移動する
	/// </summary>
	public void DoorWarp() {
		_player = SingletonMonoBehaviour<DungeonManager>.Instance.PlayerObj.GetComponent<Player>();
		_player.WarpDoorPosition();
	}

	/// <summary>
	/// 強制的に鍵を手に入れる
	/// </summary>
	public void GetKey() {
		Key key = SingletonMonoBehaviour<DungeonManager>.Instance.KeyObject.GetComponent<Key>();
		key.GetMapObject(0.0f);
	}

	/// <summary>
	/// お金を満タンにする
	/// </summary>
	public void FullMoney() {
		// This adds to the current money rather than setting it.
		SingletonMonoBehaviour<Status>.Instance.AddMoney(100000000);
	}

	/// <summary>
	/// 衣装を変更するスクリプト
	/// </summary>
	public void ChangeCostumeButton() {
		string num = _costumeNumber.text;
		int costumeNum = 0;
		// TryParse leaves 0 on failure, so invalid input falls back to costume 0.
		bool isInt = int.TryParse(num, out costumeNum);
		if (!isInt) {
			Debug.Log("値が不正です。");
			costumeNum = 0;
		}
		Player.Instance.GetMeshComponents(Player.Instance.gameObject);
		Player.Instance.ChangeCostume(costumeNum, true);
	}

	/// <summary>
	/// 衣装を変更するスクリプトからコスチュームダイアログを開く
	/// </summary>
	public void ChangeCostumeDialogButton() {
		string num = _costumeNumber.text;
		int costumeNum = 0;
		// Unlike ChangeCostumeButton, invalid input aborts here instead of using 0.
		bool isInt = int.TryParse(num, out costumeNum);
		if (!isInt) {
			Debug.Log("値が不正です。");
			return;
		}

		SingletonMonoBehaviour<DungeonEventManager>.Instance.EventFinished = false;

		// A CostumeDialog must exist in the scene, or Appear is called on null.
		CostumeDialog costumeDialog = GameObject.FindObjectOfType<CostumeDialog>();

		costumeDialog.Appear(costumeNum);
	}
}
