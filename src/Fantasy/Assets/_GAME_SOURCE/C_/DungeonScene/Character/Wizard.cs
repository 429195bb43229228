using UnityEngine;
/// <summary>
/// Counts down one per MagicEventExecute from 15. At zero it casts a spell and the count restarts
/// at 15.
/// </summary>
public class Wizard : Enemy
{
    private const int MAGIC_COUNT_MAX = 15;

    private int _countdown;
    private CacheComponent<SpriteNumber> _magicCount;

    public override void Awake()
    {
        base.Awake();
        _countdown = MAGIC_COUNT_MAX;
        _magicCount = new CacheComponent<SpriteNumber>(FindType.FindChild, "MagicCount", this.transform);
    }

    void Start()
    {
        _magicCount.cache.Value = _countdown;
    }

    public void MagicEventExecute()
    {
        _countdown--;
        if(_countdown <= 0){
            // Range(0, 2) gives 0 or 1, so each spell has even odds.
            int rand = Random.Range(0, 2);
            switch(rand){
                case 0:
                    MagicThunder();
                    break;
                case 1:
                    MagicFireball();
                    break;
            }
            _countdown = MAGIC_COUNT_MAX;
        }else{
            SingletonMonoBehaviour<DungeonEventManager>.Instance.EventFinished = true;
        }
        _magicCount.cache.Value = _countdown;
    }

    public void MagicThunder(){
        _animationController.ChangeAnimation("ATTACK_2");
        Instantiate(Resources.Load("Effect/magic_thunder_002"), Player.Instance.gameObject.transform.position, Quaternion.identity);
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(12);
        SingletonMonoBehaviour<Status>.Instance.RandomStatusDown();
        SingletonMonoBehaviour<DungeonEventManager>.Instance.EventFinished = true;
    }

    /// <summary>
    /// Unlike MagicThunder, this does not set EventFinished itself.
    /// </summary>
    public void MagicFireball()
    {
        _animationController.ChangeAnimation("ATTACK_2");
        Instantiate(Resources.Load("Effect/magic_fireball_001"),
                transform.FindChild("FireBallPosition").transform.position, transform.FindChild("FireBallPosition").transform.rotation);
    }

}
