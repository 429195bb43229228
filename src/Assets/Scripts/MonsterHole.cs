using UnityEngine;
using System.Collections;

/// <summary>
/// モンスターハウス．
/// </summary>
public class MonsterHole : MapObject
{
	/// <summary>
	/// ターン数.
	/// </summary>
	private const int TURN_COUNT = 5;

	/// <summary>
	/// 召喚時の移動する速さ
	/// </summary>
	private const float MOVEMENT_TIME = 60.0f;

	/// <summary>
	/// モンスターハウスの何倍モンスターを出現されるか
	/// </summary>
	private const float ADD_COUNT = 2.5f;

	/// <summary>
	/// 現在のターン数．
	/// </summary>
	private int _turnCount;

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Awake()
	{
		// base.Awake is not called, so this object never sets _animator, its rotation or the
		// shared _effect.
		this.EnemyCountInit();
	}
	/// <summary>
	/// 開始
	/// </summary>
	public void Start()
	{
		this._turnCount = TURN_COUNT;
	}

	/// <summary>
	/// モンスターハウスがプレイヤーに触られた時のイベント．
	/// </summary>
	public void EventExecute()
	{
		// The countdown only advances on calls made while no enemies are alive.
		if (DungeonManager.Instance.AllEnemies.Count == 0)
		{
			this._turnCount--;

			// Equality makes it fire once. The InstanceEnemy override then resets the count to
			// TURN_COUNT.
			if (this._turnCount == 0)
			{
				StartCoroutine(EnemySpawnAndWait());
			}
		}
	}

	/// <summary>
	/// コルーチンを使い敵の召喚待機
	/// </summary>
	/// <returns></returns>
	private IEnumerator EnemySpawnAndWait()
	{
		// EventFinished stays false for one second while the spawn plays.
		SingletonMonoBehaviour<DungeonEventManager>.Instance.EventFinished = false;
		// Vector3.zero is ignored because defaultFlag defaults to true.
		this.InstanceEnemy(Vector3.zero);
		yield return new WaitForSeconds(1.0f);
		SingletonMonoBehaviour<DungeonEventManager>.Instance.EventFinished = true;
	}

	/// <summary>
	/// モンスターハウス専用敵召喚．
	/// </summary>
	public override GameObject InstanceEnemy(Vector3 pos,bool defaultFlag = true)
	{
		GameObject enemy = base.InstanceEnemy(pos,defaultFlag);
		this.Start();

		return enemy;
	}
}
