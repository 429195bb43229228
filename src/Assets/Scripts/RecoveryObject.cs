using UnityEngine;

/// <summary>
/// プレイヤー回復オブジェクト．
/// </summary>
public class RecoveryObject : MapObject
{
	private const float SHAKING_WIDTH = 1.0f;

	/// <summary>
	/// HPを何%回復するかのどれか o : 100, 5,4,3,2,1 : 20
	/// </summary>
	public float RecoveryPersent;

	public GameObject _childObject;

	private float _shakingWidth;
    

	/// <summary>
	/// 使用するアイテムの位置
	/// </summary>
	public int PositionX{ get; set;}
	public int PositionY{ get; set;}

	public override void Awake()
	{
		base.Awake();

		// アニメーションの調整
		foreach (Transform t in this.gameObject.transform)
		{
			// Every child except the shadow clone is lifted. With several, _childObject ends as
			// the last one, and Update needs at least one.
			if(t.gameObject.name != "shd_001(Clone)")
			{
				_childObject = t.gameObject;
				_childObject.transform.position = new Vector3( _childObject.transform.position.x , 1 , _childObject.transform.position.z);
			}
		}

		// A random phase keeps neighbouring objects from bobbing in step.
		_shakingWidth = Random.Range( 0f , 10.0f );
	}

	private void Update(){
		// PingPong with length 1.0 moves y between 0 and 1.
		_childObject.transform.position = new Vector3( _childObject.transform.position.x ,
		                                              Mathf.PingPong( Time.time + _shakingWidth , SHAKING_WIDTH ),
		                                              _childObject.transform.position.z);
	}

	public override void GetMapObject(float destroyTime = 0)
	{
		
		// Healing runs before the base class destroys this object.
		Player.Instance.RecoveryProcess(this);
		Instantiate(MapObject._effect, this.transform.position, this.transform.rotation);

		base.GetMapObject(destroyTime);
	}
}
