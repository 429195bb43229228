using System.Collections;
using UnityEngine;
using System.Collections.Generic;


//敵の基本クラス
public class Enemy : BaseCharacter
{

	private Enemy thisEnemy;

	protected int _money;

	//敵は透明
	[SerializeField]
	private bool Invisibility;

	//HPゲージ
	[SerializeField]
	private EnemyUIManager _uiManager;

	/// <summary>
	///許容行動回数(デフォルト):4回行動するタイプは4、1回行動するタイプは1
	/// </summary>
	private int _moveCountMax;

	/// <summary>
	/// 許容行動処理回数
	/// </summary>
	private int _moveCount;


	/// <summary>
	/// 許容行動処理回数
	/// </summary>
	public int MoveCount
	{
		get
		{
			return _moveCount;
		}
	}



	/// <summary>
	/// HP強化分 20lev*5=100
	/// </summary>
	public int HitpointPowerUp
	{
		get
		{
			// Each enhancement level from dungeon and room adds 5 HP; levels 3 and 2 give (3+2)*5
			// = 25.
			int Dungeonlevelup = GameData._DungeonEnhance.GetLevel(ENHANCE.HITPOINT_POWER_UP);
			int Roomlevelup = GameData._RoomEnhance.GetLevel(ENHANCE.HITPOINT_POWER_UP);
			return (Dungeonlevelup + Roomlevelup) * 5;
		}
	}

	/// <summary>
	/// 攻撃力強化分 20lev*10=200
	/// </summary>
	public int AttackPowerUp
	{
		get
		{
			// Each combined level adds 10 attack; levels 3 and 2 give (3+2)*10 = 50.
			int Dungeonlevelup = GameData._DungeonEnhance.GetLevel(ENHANCE.ATTACK_POWER_UP);
			int Roomlevelup = GameData._RoomEnhance.GetLevel(ENHANCE.ATTACK_POWER_UP);
			return (Dungeonlevelup + Roomlevelup) * 10;
		}
	}


	// Use this for initialization
	public override void Awake()
	{
		base.Awake();
		_money = _characterData.AmountMoney;
		thisEnemy = GetComponent<Enemy>();

		_moveCountMax = _characterData.ActionOfNum;



	}

	/// <summary>
	/// 敵の行動処理
	/// </summary>
	public virtual void ActionExecute()
	{
		SingletonMonoBehaviour<DungeonEventManager>.Instance.CharacterAction(this, GetNextDirection(), DungeonEnemyAction.Complete);
	}


	//ステータスの更新
	public override void UpdateStatus()
	{
		//敵のステータスの計算方法
		ATK = (int)FormulaCalc.EnemyEval(CSVFormula.GetFormula(FormulaLabel.EnemyATK.ToString(), false), thisEnemy);
		DEF = (int)FormulaCalc.EnemyEval(CSVFormula.GetFormula(FormulaLabel.EnemyDEF.ToString(), false), thisEnemy);
		MAX_HP = (int)FormulaCalc.EnemyEval(CSVFormula.GetFormula(FormulaLabel.EnemyHP.ToString(), false), thisEnemy);
		// HP is refilled to the new maximum, so calling this mid-fight also fully heals.
		HP = MAX_HP;
	}


	//ダメージを受ける
	public override void ReceiveDamage(int damage ,DamageType damageType)
	{
		//透明状態なら、ダメージは0
		if (Invisibility)
		{
			damage = 0;
		}

		// Invisible enemies still go through the base damage handling, only with 0 damage.
		base.ReceiveDamage(damage, damageType);

		//死亡チェック
		CheckDead();

		// The gauge is updated after the death check, using HP as it stands after the hit.
		_uiManager.UpdateGauge(MAX_HP, HP);
	}

	//草刈り罠を跨いだ時ダメージを受ける
	public void ReceiveBurstDamage(int damage)
	{
		// Bypasses Invisibility and base.ReceiveDamage; HP clamps at 0, e.g. HP 5 and damage 8
		// give 0.
		HP = HP - damage < 0 ? 0 : HP - damage;
		var damagePoint = new GameObject("damageEffectPoint");
		damagePoint.transform.position = _fukidashi.transform.position;
		damagePoint.AddComponent<EffectDamageTextMove>();
		var instDamageObject = (GameObject)Instantiate(Resources.Load("Effect/DamageText"), transform.position, Quaternion.identity);
		instDamageObject.transform.parent = transform;
		// The damage text is a child 13 units above the enemy, so it follows it.
		instDamageObject.transform.localPosition = Vector3.up * 13;
		//ダメージSE
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(15);
		//草刈り罠エフェクト
		Instantiate(Resources.Load("Effect/Burst_002"), transform.position, Quaternion.identity);
		instDamageObject.GetComponent<DamageText>().Value = damage;
		//ダメージモーションに変更
		_animationController.ChangeAnimation("DAMAGE_2");
		CheckDead();
	}

	//死亡チェック
	private void CheckDead()
	{
		if (HP <= 0)
		{
			// The drop effect starts after 0.3 s, while money and EXP are granted at once.
			StartCoroutine(ItemDrop(0.3f));
			//御金を加算
			SingletonMonoBehaviour<Status>.Instance.AddMoney(_money);
			//状態を死亡にする
			SetDead();
			//マップチップから存在を消す
			LeaveCharacter();
			//死亡演出
			StartCoroutine(CharacterDead());
			//経験地加算
			Player.Instance.PlusEXP(EXP);
		}
	}

	//死亡アニメーション
	private IEnumerator CharacterDead()
	{
		// == 死亡アニメーション ==
		_animationController.ChangeAnimation("DEAD");
		// Lets a frame pass after switching to DEAD before polling for the end of playback.
		yield return 0;

		// アニメーション終了判定
		while (!_animationController.IsFinishedPlaying())
		{
			yield return 0;
		}

		// The object is destroyed 0.5 s after the death animation ends.
		yield return new WaitForSeconds(0.5f);
		// == 死亡アニメーションここまで ==

		// 自身を消去
		Destroy(this.gameObject);
	}


	//アイテムのドロップ
	private IEnumerator ItemDrop(float interval)
	{
		float time = 0f;

		// Counts frame time, so the wait lasts at least interval and ends on the first frame past
		// it.
		while (time <= interval)
		{
			time += Time.deltaTime;
			yield return 0;
		}

		//大量の御金が落ちる
		GameObject coin = (GameObject)Instantiate(Resources.Load("Effect/ItemDrop_01"), transform.position + Vector3.up * 3, Quaternion.Euler(new Vector3(270, 0, 0)));
		// One coin particle per unit of money, so the burst matches the amount added.
		coin.GetComponent<ParticleSystem>().maxParticles = _money;
		//御金取得SEを再生
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(2);
	}


	/// <summary>
	/// プレイヤーのいる場所かどうか
	/// </summary>
	/// <returns></returns>
	public virtual MapChip GetAroundPlayerOnMapChip()
	{
		MapChip onMapChip = null;

		// Marks this enemy as occupying its current chip on every call.
		CurrentMapChip.OnCharacter = gameObject;

		// 現在のマップチップの上がプレイヤーかどうか
		if (MapChipManager.Instance.GetMapChip(CurrentMapChip.Row - 1, CurrentMapChip.Column) != null &&
			MapChipManager.Instance.GetMapChip(CurrentMapChip.Row - 1, CurrentMapChip.Column).OnCharacter == Player.Instance.gameObject)
		{
			//現在のマップチップの上から取ってくる
			onMapChip = MapChipManager.Instance.GetMapChip(CurrentMapChip.Row - 1, CurrentMapChip.Column);
		}

		// 現在のマップチップの下がプレイヤーかどうか
		if (MapChipManager.Instance.GetMapChip(CurrentMapChip.Row + 1, CurrentMapChip.Column) != null &&
					MapChipManager.Instance.GetMapChip(CurrentMapChip.Row + 1, CurrentMapChip.Column).OnCharacter == Player.Instance.gameObject)
		{
			//現在のマップチップの下から取ってくる
			onMapChip = MapChipManager.Instance.GetMapChip(CurrentMapChip.Row + 1, CurrentMapChip.Column);
		}


		// 現在のマップチップの右がプレイヤーかどうか
		if (MapChipManager.Instance.GetMapChip(CurrentMapChip.Row, CurrentMapChip.Column - 1) != null &&
		  MapChipManager.Instance.GetMapChip(CurrentMapChip.Row, CurrentMapChip.Column - 1).OnCharacter == Player.Instance.gameObject)
		{
			//現在のマップチップの右から取ってくる
			onMapChip = MapChipManager.Instance.GetMapChip(CurrentMapChip.Row, CurrentMapChip.Column - 1);
		}


		// 現在のマップチップの左がプレイヤーかどうか
		if (MapChipManager.Instance.GetMapChip(CurrentMapChip.Row, CurrentMapChip.Column + 1) != null &&
		  MapChipManager.Instance.GetMapChip(CurrentMapChip.Row, CurrentMapChip.Column + 1).OnCharacter == Player.Instance.gameObject)
		{

			//現在のマップチップの左から取ってくる
			onMapChip = MapChipManager.Instance.GetMapChip(CurrentMapChip.Row, CurrentMapChip.Column + 1);
		}

		// Null when the player is not orthogonally adjacent; if several checks match, the last one
		// wins.
		return onMapChip;
	}


	/// <summary>
	/// ラーリングモンスター出現
	/// </summary>
	public void EnemyBorn(bool checkHole)
	{
		if (checkHole == true)
		{
			_animationController.ChangeAnimation("BORN");
		}
		else
		{
			_animationController.ChangeAnimation("Mimic");
		}
	}


	/// <summary>
	/// 目的の方向にマップがあるかどうか
	/// </summary>
	/// <param name="direction"></param>
	/// <returns></returns>
	public override bool IsTargetPath(InputDirection direction)
	{
		// Mapping shared with GetPlayerDirection and FindPlayerRoute: UP is Column-1, DOWN
		// Column+1, RIGHT Row-1, LEFT Row+1.
		bool aroundPath = false;
		MapChip target = null;
		if (direction == InputDirection.UP)
		{
			//現在の座標-1
			target = MapChipManager.Instance.GetMapChip(CurrentMapChip.Row, CurrentMapChip.Column - 1);
		}
		if (direction == InputDirection.DOWN)
		{
			//現在の座標+1
			target = MapChipManager.Instance.GetMapChip(CurrentMapChip.Row, CurrentMapChip.Column + 1);
		}
		if (direction == InputDirection.RIGHT)
		{
			//現在の座標-1
			target = MapChipManager.Instance.GetMapChip(CurrentMapChip.Row - 1, CurrentMapChip.Column);
		}
		if (direction == InputDirection.LEFT)
		{
			//現在の座標+1
			target = MapChipManager.Instance.GetMapChip(CurrentMapChip.Row + 1, CurrentMapChip.Column);
		}
		// An off-map direction leaves target null and counts as closed.
		if (target != null)
		{
			if (target.Path && !target.ItemAcquisition)
			{
				aroundPath = true;
			}
			// A chip holding the player counts as open even when it is not a path.
			if (target.OnCharacter != null)
			{
				if (target.OnCharacter.GetComponent<Player>())
				{
					aroundPath = true;
				}
			}
		}

		return aroundPath;
	}



	/// <summary>
	/// プレイヤーの居る方向を探す
	/// </summary>
	public virtual InputDirection GetNextDirection()
	{
		InputDirection direction = InputDirection.CENTER;

		direction = FindPlayerRoute();	

		//プレイヤーが隣にいて
		int manhattan = MapChipManager.Instance.GetManhattanDistance(CurrentMapChip, Player.Instance.CurrentMapChip);
		if (manhattan == 1)
		{
			Vector3 toPlayerAngles = Quaternion.LookRotation(Player.Instance.transform.position - transform.position).eulerAngles;
			// Only when adjacent and already facing the player exactly does the direct direction
			// replace the route result; the Euler angles must match exactly.
			if (transform.eulerAngles == toPlayerAngles)
			{
				direction = GetPlayerDirection();
			}

		}


		return direction;
	}

	/// <summary>
	/// プレイヤーの位置のマップチップが現在位置マップチップの上か下か左か右か
	/// </summary>
	/// <returns></returns>
	private InputDirection GetPlayerDirection()
	{
		InputDirection direction = InputDirection.CENTER;
		//プレイヤーの位置
		int targetRow = Player.Instance.CurrentMapChip.Row;
		int targetColumn = Player.Instance.CurrentMapChip.Column;

		//敵キャラの位置
		int currentRow = CurrentMapChip.Row;
		int currentColumn = CurrentMapChip.Column;

		//右
        int disRow = currentRow - targetRow;
        int disColumn = currentColumn - targetColumn;
        // Meant for adjacent targets; if both axes differ by 1 the column checks run last and win,
        // otherwise the result stays CENTER.
        if (disRow == 1)
        {
        	direction = InputDirection.RIGHT;
        }
        if (disRow == -1)
        {
        	direction = InputDirection.LEFT;
        }
        if (disColumn == 1)
        {
        	direction = InputDirection.UP;
        }
        if (disColumn == -1)
        {
        	direction = InputDirection.DOWN;
        }

        return direction;
	}

	/// <summary>
	/// 方向をランダムで返す
	/// </summary>
	/// <returns></returns>
	private InputDirection RandomDirection()
	{
		InputDirection inputDirection = InputDirection.CENTER;
		// Integer Random.Range excludes its upper bound, so this yields 1 to 4 and never CENTER.
		switch (Random.Range(1, 5))
		{
			case 1:
				inputDirection = InputDirection.UP;
				break;
			case 2:
				inputDirection = InputDirection.DOWN;
				break;
			case 3:
				inputDirection = InputDirection.LEFT;
				break;
			case 4:
				inputDirection = InputDirection.RIGHT;
				break;
		}
		return inputDirection;
	}


	/// <summary>
	/// プレイヤーへのルートを探す
	/// </summary>
	public InputDirection FindPlayerRoute()
	{
		InputDirection direction = InputDirection.CENTER;
		int targetRow = Player.Instance.CurrentMapChip.Row;
		int targetColumn = Player.Instance.CurrentMapChip.Column;
		int currentRow = CurrentMapChip.Row;
		int currentColumn = CurrentMapChip.Column;

		var upPath    = IsTargetPath(InputDirection.UP);
		var downPath  = IsTargetPath(InputDirection.DOWN); 
		var leftPath  = IsTargetPath(InputDirection.LEFT);
		var rightPath = IsTargetPath(InputDirection.RIGHT);

		// 0 or 1 with equal odds: rows are tried first or columns are tried first.
		switch (Random.Range(0, 2))
		{
			case 0:
				if (targetRow > currentRow && leftPath == true)
				{
					direction = InputDirection.LEFT;
				}
				else if (targetRow < currentRow && rightPath == true)
				{
					direction = InputDirection.RIGHT;
				}
				else if (targetColumn > currentColumn && downPath == true)
				{
					direction = InputDirection.DOWN;
				}
				else if (targetColumn < currentColumn && upPath == true)
				{
					direction = InputDirection.UP;
				}
				break;
			case 1:
				if (targetColumn > currentColumn && downPath == true)
				{
					direction = InputDirection.DOWN;
				}
				else if (targetColumn < currentColumn && upPath == true)
				{
					direction = InputDirection.UP;
				}
				else if (targetRow > currentRow && leftPath == true)
				{
					direction = InputDirection.LEFT;
				}
				else if (targetRow < currentRow && rightPath == true)
				{
					direction = InputDirection.RIGHT;
				}
				break;
		}

		// CENTER when no open step brings the enemy closer; no detour is tried.
		return direction;

	}


	/// <summary>
	/// 移動回数を元に戻す
	/// </summary>
	public void ResetMoveCount()
	{
		// Restores the per-turn allowance read from ActionOfNum.
		_moveCount = _moveCountMax;
	}

	/// <summary>
	/// 移動回数を減らす
	/// </summary>
	public void MoveCountdown()
	{
		// No lower bound; further calls go below 0.
		_moveCount--;
	}
}
