using UnityEngine;

public class BossBall : MapObject
{
    /// <summary>
    /// フワフワする際の幅
    /// </summary>
    private const float SHAKING_WIDTH = 1.0f;

    /// <summary>
    /// フワフワする際の幅
    /// </summary>
    private float _shakingWidth = 0;

    private GameObject _childObject;
    
    // マップ上に存在する固定の値を呼び出すためのもの 各Boss_Ball側でシリアライズフィールドで入力すれば入手できる
    public int PositionX
    {
        get;
        set;
    }

    // マップ上に存在する値を格納する変数
    public int PositionY
    {
        get;
        set;
    }
        
    // Use this for initialization
    private new void Awake()
    {
        base.Awake();
        // 空いているオブジェクトの子にエフェクトを出してないか確認する
        foreach (Transform childObj in gameObject.transform)
        {
            // The child kept is the last one not named shd_001(Clone); later children overwrite
            // earlier picks.
            if (childObj.gameObject.name.Equals("shd_001(Clone)"))
                continue;

            _childObject = childObj.gameObject;
            _childObject.transform.position = new Vector3(_childObject.transform.position.x, 1.0f, _childObject.transform.position.z);
        }
        // Despite its name, this is a random time offset of 0 to 10 seconds, so separate balls do
        // not bob in step.
        _shakingWidth = Random.Range(0f, 10f);
    }
        
    // Update is called once per frame
    void Update()
    {
        // Height runs from 3 to 4: PingPong of (time + offset) over width 1.0, plus 3. For
        // example, 1.5 gives 0.5, so y is 3.5.
        _childObject.transform.position = 
            new Vector3(_childObject.transform.position.x, 
                Mathf.PingPong(Time.time + _shakingWidth, SHAKING_WIDTH), 
                _childObject.transform.position.z) + Vector3.up * 3;
    }

    public override void GetMapObject(float destroyTime = 0)
    {
        Instantiate(_effect, transform.position, transform.rotation);
        Player.Instance.BossSoul++;

        SingletonMonoBehaviour<BossSoulManager>.Instance.AddSoul(gameObject);
        base.GetMapObject(destroyTime);
    }
}
