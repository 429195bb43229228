using UnityEngine;
using System.Collections;

/// <summary>
/// プレイヤー回復．
/// 敵ポップ．
/// お宝ボックス．
/// </summary>
public class MapObject : MonoBehaviour
{
	/// <summary>
	/// Not read anywhere in this class.
	/// </summary>
	private const int RAY_RANGE = 10;

	public string _id;
	public float _rotationY;

	// 各タイルオブジェクト
	protected Animator	 _animator;
	private bool _acquisition;
	protected GameObject _shadow;

	protected static GameObject _effect;

	private int _enemyCount;

	// 今いるマップチップ
	public GameObject IsOnMapChip { get; set; }

	/// <summary>
	/// 初期化．
	/// </summary>
	public virtual void Awake()
	{
		// _effect is static, so the prefab is loaded once and shared by every MapObject, including
		// RecoveryObject's pickup effect.
		if (_effect == null)
		{
			_effect = Resources.Load("Effect/item_get_001") as GameObject;
		}

		this._animator = GetComponent<Animator>();
		// -1 asks for a random facing. The int overload of Random.Range gives whole degrees from 0
		// to 359.
		if( _rotationY == -1f ){
			_rotationY = Random.Range( 0 , 360 );
		}
		this.transform.rotation = Quaternion.Euler( 0 , _rotationY , 0 );
	}

	/// <summary>
	/// 敵モンスター召喚．
	/// </summary>
	public virtual GameObject InstanceEnemy(Vector3 pos, bool defaultFlag = true)
	{
		GameObject enemy = null;
		Vector3 enemyPos = pos;
		// With defaultFlag set, pos is ignored and the enemy spawns at this object's position.
		if(defaultFlag)
			enemyPos = transform.position;

        GameObject setHoleEffectObj;
        bool isNormalMove;

        if (defaultFlag)
        {
            isNormalMove = true;

            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.CH_SEARCH);

            //敵モンスター召喚演出用のホールを召喚
            setHoleEffectObj = (GameObject)Instantiate(Resources.Load("Effect/Enemy_Hole_002"), enemyPos, Quaternion.Euler(new Vector3(270.0f, 0, 0)));
        }
        else
        {
            isNormalMove = false;

            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.WARP);

            //敵モンスター召喚演出用のホールを召喚
            setHoleEffectObj = (GameObject)Instantiate(Resources.Load("Effect/Smoke_002"), enemyPos, Quaternion.Euler(new Vector3(270.0f, 0, 0)));
        }

        Destroy(setHoleEffectObj, 3.0f);


		GameObject spaceMapChip = MapChipManager.Instance.SpaceMapChip;
		// IsOnMapChip must be set in both modes, because it also supplies the spawn rotation. In
		// default mode the enemy walks to SpaceMapChip; otherwise it stays on this object's own
		// chip.
		if(defaultFlag == false)
			spaceMapChip = IsOnMapChip;

		enemy = DungeonManager.Instance.EnemyInstance (enemyPos, IsOnMapChip.transform.rotation, IsOnMapChip, null);
		enemy.transform.LookAt(spaceMapChip.transform.position);
		// The target chip is marked occupied and non-path at once, before the movement coroutine
		// reaches it.
		spaceMapChip.GetComponent<MapChip>().OnCharacter = enemy;
		spaceMapChip.GetComponent<MapChip>().Path = false;
		DungeonManager.Instance.AddAllCharacters(enemy.GetComponent<BaseCharacter>());
		DungeonManager.Instance.AddEnemy(enemy.GetComponent<BaseCharacter>());
		enemy.GetComponent<Enemy>().UpdateStatus();
		enemy.GetComponent<BaseCharacter>().CurrentMapChip = spaceMapChip.GetComponent<MapChip>();
		// The counter keeps spawned names distinct until EnemyCountInit resets it.
		enemy.name = "addEnemy(" + _enemyCount.ToString() + ")";
		enemy.transform.parent = DungeonManager.Instance.AllParentObj.transform;

		// The coroutine runs on this object, so destroying this object stops the enemy mid-move.
		StartCoroutine(Movement(enemy, spaceMapChip, enemyPos, isNormalMove));


		if(defaultFlag){
			enemy.GetComponent<Enemy>().EnemyBorn (isNormalMove);
		}
		_enemyCount++;
		return enemy;
	}

	/// <summary>
	/// アニメーションに反映．
	/// </summary>
	public void ChangeAnimation(string animationName)
	{
		this._animator.CrossFade(animationName, 0f);
	}

	/// <summary>
	/// 敵の数初期化．
	/// </summary>
	public void EnemyCountInit()
	{
		this._enemyCount = 0;
	}
	/// <summary>
	/// お宝を入手．
	/// </summary>
	public virtual void GetMapObject(float destroyTime = 0)
	{
		Destroy(gameObject, destroyTime);
	}

	/// <summary>
	/// 最初に取得したかどうか
	/// </summary>
	public bool Acquisition
	{
		get{ return _acquisition; }
		set{ _acquisition = value; }
	}


	/// <summary>
	/// 指定時間後にInstantiate
	/// </summary>
	protected IEnumerator DelayInstantiate(GameObject prefab, Vector3 position, Quaternion rotation, float delay)
	{
		if (delay != 0)
		{
			// A zero delay skips the wait, so the instantiate happens in the same frame as
			// StartCoroutine.
			yield return new WaitForSeconds(delay);
		}

		Instantiate(prefab, position, rotation);
	}
	//敵モンスター召喚時にも移動するため敵召喚から綿には出来きない移動処理を別途用意
	private IEnumerator Movement(GameObject enemy,GameObject spaceMapChip , Vector3 startPos,bool checkHole){
		int fps = 30;
		int finishFrame = 25;
		// Fixed duration: 25 / 30 = 0.833 s, whatever the actual frame rate.
		float finishTime = (float)finishFrame/(float)fps;
		float time = 0;

		enemy.GetComponent<BaseCharacter>().TargetLook(spaceMapChip);

		//マップ上の目標位置に移動
		while ( time < finishTime )
		{
			time    += Time.deltaTime;

			enemy.transform.position = Vector3.Lerp( startPos, spaceMapChip.transform.position, time / finishTime );

			yield return 0;
		}

		enemy.transform.position = spaceMapChip.transform.position;

		if (SingletonMonoBehaviour<DungeonManager>.Instance.onDebug) {
			Debug.Log("ENEMYHOLE : INSTANCE_FININSHED");
		}
	}
}
