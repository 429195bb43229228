using Tez;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 入力方向かマップチップ上のオブジェクトによってイベントを決定する
/// 
/// オブジェクトの場合はイベントを決定する必要あり
/// IDの取得 = マップチップから上にあるオブジェクトを調べる
/// </summary>
public class DungeonEventManager : SingletonMonoBehaviour<DungeonEventManager> {
	public delegate void OnComplete();

	public const string ON_KEY = "Key";
	public const string ON_BOSS_SOUL = "BossBall";
	public const string ON_RECOVERY_ITEM = "RecoveryObject";
	public const string ON_TREASUE_BOX = "TreasureBox";

	TezFSM _dungeonManager;
	DungeonInputWait _inputWaitState = null;
	/// <summary>
	/// Only one pending callback is held; a new action overwrites it and some paths clear it.
	/// </summary>
	OnComplete callBack;

	BaseCharacter _character;
	MapChip _mapChip;
	public bool tBoxCurrentOpen;

	bool eventFinished;
	static Dictionary<string,int> ew;

	public InputDirection InputDir { get; set; }
	public bool EventFinished {
		get { return eventFinished; }
		set { eventFinished = value; }
	}

	void Start()
	{
		EventFinished = true;
		_dungeonManager = TezFSM.FindFSM("DungeonManager");
		_inputWaitState = _dungeonManager.FindState<DungeonInputWait>();

		InputDir = InputDirection.NONE;
	}

	public void GameInitialize()
	{
		// Stops any event still waiting on EventFinished, so its callback never fires after the
		// reset.
		StopAllCoroutines();
		_dungeonManager.Transition(_dungeonManager.StartState, string.Empty);

		EventFinished = true;
	}

	public void InputReceive(InputDirection dir)
	{
		_inputWaitState.Input(dir);
	}

	/// <summary>
	/// プレイヤーアクション(アクション方向はエンターキーかボタンによる)
	/// </summary>
	/// <param name="dir"></param>
	public void CharacterAction(BaseCharacter character, InputDirection dir, OnComplete cb)
	{
		callBack = cb;
		_character = character;
		_mapChip = GetNextMapchip(character, dir);

		CharacterEventType nextEvent = CharacterEventType.SKIP;
		// Burst input is checked before the character type, so it skips all tile checks.
		if (dir == InputDirection.BURST_ATTACK) {
			nextEvent = CharacterEventType.BURST_ATTACK;
		} else if (character.GetType() == typeof(Player)) {
			nextEvent = CheckNextEventOnPlayer(_mapChip);
		}
		else
		{
			nextEvent = CheckNextEventOnEnemy(_mapChip);
		}

		StartCoroutine(ExecuteEvent(nextEvent));
	}

	public void CharacterAction(BaseCharacter character, MapChip mc, OnComplete cb) {
		callBack = cb;
		_character = character;
		_mapChip = mc;

		CharacterEventType nextEvent = CharacterEventType.SKIP;
		if (character.GetType() == typeof(Player))
			nextEvent = CheckNextEventOnPlayer(_mapChip);
		else
			nextEvent = CheckNextEventOnEnemy(_mapChip);

		StartCoroutine(ExecuteEvent(nextEvent));
	}

	/// <summary>
	/// 魔法使い用特殊アクション(複数移動)
	/// </summary>
	/// <param name="character"></param>
	/// <param name="cb"></param>
	public void MagicEventStart(Wizard character, OnComplete cb)
	{
		callBack = cb;
		_character = character;
		StartCoroutine(MagicEventExecute());
	}

	IEnumerator MagicEventExecute()
	{
		EventFinished = false;
		((Wizard)_character).MagicEventExecute();

		// The Wizard must set EventFinished; until then the callback is held back.
		while (!EventFinished)
			yield return 0;

		if (callBack != null)
			callBack();

		callBack = null;
	}

	/// <summary>
	/// プレイヤーの次にとるアクションをチェックする
	/// </summary>
	/// <param name="mc"></param>
	/// <returns></returns>
	CharacterEventType CheckNextEventOnPlayer(MapChip mc)
	{
		// Runs before the null check below: no next tile while holding the key on a door tile
		// means opening the door.
		if(mc == null && InputDir != InputDirection.CENTER && Player.Instance.PossessionKey
			&& Player.Instance.CurrentMapChip.IsOnDoor)  {
			return CharacterEventType.OPEN_DOOR;
		}

		// 操作方向がセンターの場合
		if (InputDir == InputDirection.CENTER) {
			// Same condition as the door sprite in InputManager.UpdateUI; keep both in step.
			if (SingletonMonoBehaviour<DungeonManager>.Instance.AllEnemies.Count == 0
				&& SingletonMonoBehaviour<DungeonManager>.Instance.TreasureBoxList.Count == 0
				&& Player.Instance.PossessionKey) {
				return CharacterEventType.WARP;
			} else {
				return CharacterEventType.SKIP;
			}
		}

		if (mc == null) {
			return CharacterEventType.SKIP;
		}

		// 当たり判定
		if (Player.Instance.CheckEnemy(InputDir)) {
			return CharacterEventType.ATTACK;
		} 

		if (mc.OnCharacter == null && null != mc.OnItem) {
			MapObject mapObj = mc.OnItem.GetComponent<MapObject> ();
			
			if (mapObj != null) {
				// Matches the runtime type name, so each constant must equal its MapObject
				// subclass name; any other type just moves.
				switch (mapObj.GetType().ToString()) {
				case ON_KEY:
					return CharacterEventType.GET_KEY;

				case ON_RECOVERY_ITEM:
					return CharacterEventType.GET_RECOVERY_ITEM;

				case ON_TREASUE_BOX:
					return CharacterEventType.GET_TREASURE_BOX;

				case ON_BOSS_SOUL:
					return CharacterEventType.GET_BOSS_SOUL;

				default:
					return CharacterEventType.MOVE;
				}
			}
		}

		return CharacterEventType.MOVE;
	}

	/// <summary>
	/// エネミーの次にとるアクションをチェックする
	/// </summary>
	/// <param name="mc"></param>
	/// <returns></returns>
	CharacterEventType CheckNextEventOnEnemy(MapChip mc)
	{
		if (mc == null) {
			return CharacterEventType.SKIP;
		}

		// 当たり判定
		if (mc.OnCharacter != null) {
			// Enemies only attack the player; any other occupant gives MOVE.
			if (null != mc.OnCharacter.GetComponent<Player>()) {
				return CharacterEventType.ATTACK;
			}
		}

		return CharacterEventType.MOVE;
	}

	/// <summary>
	/// キャラクターの次のアクションを実行する
	/// </summary>
	/// <param name="eventType"></param>
	/// <returns></returns>
	IEnumerator ExecuteEvent(CharacterEventType eventType)
	{
		// Every branch must eventually set EventFinished to true, or the callback below is never
		// called.
		EventFinished = false;

		switch (eventType) {
		case CharacterEventType.MOVE:
			_character.MoveStart(_mapChip);
			break;

		case CharacterEventType.SKIP:
			EventFinished = true;
			break;

		case CharacterEventType.WARP:
			Player.Instance.WarpDoorPosition();
			break;

		case CharacterEventType.ATTACK:
			BattleStart(_character, _mapChip.OnCharacter.GetComponent<BaseCharacter>(), false);
			break;

		case CharacterEventType.BURST_ATTACK:
			ExecuteBurstAttack();
			break;

		case CharacterEventType.GET_TREASURE_BOX:
			GetTreasureBox(_mapChip);
			break;

		case CharacterEventType.GET_RECOVERY_ITEM:
			_character.MoveStart(_mapChip);
			GetRecoveryItem(_mapChip);
			break;

		case CharacterEventType.GET_KEY:
			_character.MoveStart(_mapChip);
			GetKey();
			break;

		case CharacterEventType.GET_BOSS_SOUL:
			// 移動開始
			_character.MoveStart(_mapChip);

			// ボスコア取得
			GetBossSoul(_mapChip);
			break;

		case CharacterEventType.OPEN_DOOR:
			DoorOpen();
			// Cleared so the door sequence does not hand control back through the callback.
			callBack = null;
			break;

		default:
			break;
		}

		while (!EventFinished)
			yield return 0;

		if (callBack != null)
			callBack();

		callBack = null;
	}

	/// <summary>
	/// 次のマップチップを取得する
	/// </summary>
	/// <param name="character"></param>
	/// <param name="dir"></param>
	/// <returns></returns>
	MapChip GetNextMapchip(BaseCharacter character, InputDirection dir)
	{
		// UP and DOWN step the column, LEFT and RIGHT the row; returns null when no chip exists
		// there.
		MapChip c = null;
		int row = character.CurrentMapChip.Row;
		int column = character.CurrentMapChip.Column;

		switch (dir) {
		case InputDirection.UP:
			if (null != MapChipManager.Instance.GetMapChip(row, column - 1)) {
				c = MapChipManager.Instance.GetMapChip(row, column - 1);
			}
			break;
		case InputDirection.DOWN:
			if (null != MapChipManager.Instance.GetMapChip(row, column + 1)) {
				c = MapChipManager.Instance.GetMapChip(row, column + 1);
			}
			break;
		case InputDirection.LEFT:
			if (null != MapChipManager.Instance.GetMapChip(row + 1, column)) {
				c = MapChipManager.Instance.GetMapChip(row + 1, column);
			}
			break;
		case InputDirection.RIGHT:
			if (null != MapChipManager.Instance.GetMapChip(row - 1, column)) {
				c = MapChipManager.Instance.GetMapChip(row - 1, column);
			}
			break;
		default:
			break;
		}

		return c;
	}
	
	public void GetKey()
	{
		Key key = DungeonManager.Instance.KeyObject.GetComponent<Key>();
		key.GetMapObject(0.0f);
	}
	
	public void GetTreasureBox(MapChip mc)
	{
		foreach(TreasureBox t in DungeonManager.Instance.TreasureBoxList)
		{
			if(t.gameObject.Equals(mc.OnItem))
			{
				t.Open();
				// Break right after Remove: continuing the foreach over the changed list would
				// throw.
				DungeonManager.Instance.TreasureBoxList.Remove(t);
				break;
			}
		}
	}
	
	public void GetRecoveryItem(MapChip mc)
	{
		RecoveryObject rm = mc.OnItem.GetComponent<RecoveryObject>();
		rm.GetMapObject(0.0f);
	}
	
	public void GetBossSoul(MapChip mc)
	{
		BossBall c = mc.OnItem.GetComponent<BossBall>();
		c.GetMapObject (0.0f);
	}

	/// <summary>
	/// プレイヤーによる全体攻撃を開始する
	/// </summary>
	public void ExecuteBurstAttack()
	{
		// Set before the anger check so both outcomes return to input waiting.
		callBack = _dungeonManager.FindState<DungeonPlayerAction>().TransitionInputWait;
	
		if (Player.Instance.AngryValue < 8) {
			EventFinished = true;
			return;
		}

		// Each 8 points of anger is one burst level; e.g. AngryValue 20 gives level 2. Only levels
		// 1 to 3 start an attack.
		int burstLevel = Mathf.FloorToInt(Player.Instance.AngryValue / 8);
		switch (burstLevel) {
		case 1:
			Player.Instance.BurstAttack(AoERange.burstAttackLv1);
			break;
		case 2:
			Player.Instance.BurstAttack(AoERange.burstAttackLv2);
			break;
		case 3:
			Player.Instance.BurstAttack(AoERange.burstAttackLv3);
			break;
		}
	}

	public void BattleStart(BaseCharacter from, BaseCharacter to, bool allAttack)
	{
		StartCoroutine(ExecuteBattle(from, to, allAttack));
	}

	IEnumerator ExecuteBattle(BaseCharacter from, BaseCharacter to, bool allAttack)
	{
		// Waits for the player's move to finish before the fighters turn to face each other.
		while (Player.Instance.IsMoving)
			yield return 0;

		// プレイヤー攻撃の場合はズーム演出を入れる
		if (allAttack == false) {
			if (from.GetType() == typeof(Player)) {
				CameraBehaviour.Instance.PlayerAttack(to);
			}

			yield return new WaitForSeconds (0.3f);
		}

		// ターン交代までにかかる時間
		float delayTime = 0.3f;
		// The 0.3 delay is subtracted below, leaving 0.7 after damage so the turn lasts 1.0 second
		// in total.
		float battleTime = 1.0f;

		// ターン交代までに待機
		float t = 0.0f;

		// 戦闘演出にかかる時間(delayを引かないとトータルターン時間が短くなる)
		battleTime -= delayTime;

		// クリティカル判定
		int rand = UnityEngine.Random.Range(1,101);
		DamageType damageType = DamageType.NORMAL;
		if(rand <= 20) {
			damageType = DamageType.CRITICAL;
		}

		// 対戦相手の座標をキャラクターの正面に
		from.transform.LookAt(to.transform.position);
		to.transform.LookAt(from.transform.position);

		AnimationController ac = from.GetComponent<AnimationController> ();
		System.Type fromType = from.GetType ();

		if (fromType == typeof(Player)) {
			switch(damageType)
			{
				case DamageType.NORMAL:
					ac.ChangeAnimation("ATTACK_1");
					break;
	
				case DamageType.CRITICAL:
					ac.ChangeAnimation("ATTACK_4");
					break;
			}
		} else if (from.ID == "e101_000" || from.ID == "e101_002") {
			rand = UnityEngine.Random.Range (1,101);
			// ATTACK_1 for 49 of the 100 values, ATTACK_2 otherwise.
			if (rand < 50) {
				ac.ChangeAnimation ("ATTACK_1");
			} else {
				ac.ChangeAnimation ("ATTACK_2");
			}
		} else {
			ac.ChangeAnimation ("ATTACK_1");
		}

		// Damage is applied after this delay, not when the animation starts.
		while (t <= delayTime) {
			t += Time.deltaTime;
			yield return 0;
		}

		// ダメージ処理
		from.ApplyDamage(to, damageType);

		yield return new WaitForSeconds (battleTime);

		EventFinished = true;
	}

	void DoorOpen() 
	{
		// 次の階で会ったときのためにプレイヤーのステータスを保存
		Status.Instance.playerLevel = Player.Instance.CurrentLevel;
		Status.Instance.playerEXP = Player.Instance.CurrentEXP;
		GameData._RoomData.Seed = -1;

		StartCoroutine(ExecuteDoorOpen());
	}

	IEnumerator ExecuteDoorOpen() 
	{
		// The floor counter rises before the next room loads.
		DungeonManager.Instance.CurrentFloor++;
		CameraBehaviour.Instance.TargetZoom(Player.Instance.gameObject, 3.0f);
		
		yield return new WaitForSeconds(0.5f);
		
		// ドアをくぐったら次の階へ 
		DungeonManager.Instance.RoomLoad(DungeonManager.Instance.RandomSeed);

		// ドア座標へ向いて開けるアニメーションをする
		Player.Instance.gameObject.transform.LookAt(DungeonManager.Instance.DoorObj.transform.position);
		Player.Instance.AnimController.ChangeAnimation("DOOR_OPEN");
		DungeonManager.Instance.DoorObj.GetComponent<Animator>().CrossFade("OPEN", 0.0f);

		// Signals ExecuteEvent, whose callback was already cleared for OPEN_DOOR.
		EventFinished = true;

		// PlayerHPを次の部屋に引き継ぐ
		PlayerPrefs.SetInt("PlayerHp", DungeonManager.Instance.PlayerObj.GetComponent<Player>().HP);
	}

	/// <summary>
	/// ゲームオーバー時のステートに以降する
	/// </summary>
	/// <param name="type"></param>
	public void TransitionGameOver(ResultType type)
	{
		// Cleared first so a pending event does not run its callback after the switch to game
		// over.
		callBack = null;
		DungeonGameOver gameOverState = _dungeonManager.FindState<DungeonGameOver>();
		gameOverState.SetResult(type);
		_dungeonManager.Transition(gameOverState, string.Empty);
	}
}
