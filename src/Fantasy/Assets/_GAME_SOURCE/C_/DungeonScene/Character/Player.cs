using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The player character. HP reads and writes GameData._PlayerStatus.Hp, so every HP change goes to
/// that shared status and not to a field of this object.
/// </summary>
public class Player : BaseCharacter
{
    public bool PossessionKey { get; set; }

    private LevelText _levelText;
    private UnityEngine.UI.Text _goldText;

    private int _currentLevel = 0;
    private int _needEXP = 0;
    private int _currentEXP = 0;

    public bool moveComp = false;
    private int _angryValue = 0;

    private CacheGameObject _playerBody;
    private CacheComponent<PlayerUIManager> _playerUI;

    public int CurrentLevel
    {
        get { return _currentLevel; }
    }

    public int CurrentEXP
    {
        get { return _currentEXP; }
    }

    public int BossSoul 
    {
        get { return GameData._RoomData.SoulCount; }
        set { GameData._RoomData.SoulCount = value; }
    }

    public override int HP
    {
        get{return GameData._PlayerStatus.Hp;}
        set{GameData._PlayerStatus.Hp = value;}
    }

    public int AngryValue
    {
        get { return _angryValue; }
        set { _angryValue = value; }
    }

    public GameObject Body
    {
        get { return _playerBody.cache; }
    }

    #region SINGLETON
    /// <summary>
    /// Found lazily with FindObjectOfType and then cached. It is null while no Player exists in the
    /// scene.
    /// </summary>
    private static Player instance;
    public static Player Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (Player)FindObjectOfType(typeof(Player));
            }

            return instance;
        }
    }
    #endregion

    public override void Awake()
    {
        ID = "p000_001";

        _currentLevel = SingletonMonoBehaviour<Status>.Instance.playerLevel;
        _currentEXP = SingletonMonoBehaviour<Status>.Instance.playerEXP;

        base.Awake();
        // This must run before ChangeCostume below, because ChangeCostume looks up each part in
        // playerMesh by name.
        GetMeshComponents(this.gameObject);
        _goldText = GameObject.FindWithTag("GoldText").GetComponent<Text>();
        _playerBody = new CacheGameObject(FindType.FindChild, "root/body", this.transform);
        _playerUI = new CacheComponent<PlayerUIManager>(FindType.WithTag, "PlayerUI", null);
        if (_playerUI == null && SingletonMonoBehaviour<DungeonManager>.Instance.onDebug)
        {
            Debug.Log("PlayerUi is not set an object");
        }
        // The fury gauge starts at zero each time the player is created.
        _angryValue = 0;
        _playerUI.cache.UpdateFuryGauge(_angryValue);
        if (!string.IsNullOrEmpty(GameData._PlayerStatus.WeaponInfo.EquipObjPath))
        {
            SingletonMonoBehaviour<EquipmentChange>.Instance.SetEquipmentWeapon(GameData._PlayerStatus.WeaponInfo);
        }
        if (!string.IsNullOrEmpty(GameData._PlayerStatus.ShieldInfo.EquipObjPath))
        {
            SingletonMonoBehaviour<EquipmentChange>.Instance.SetEquipmentShield(GameData._PlayerStatus.ShieldInfo);
        }
        ChangeCostume(SingletonMonoBehaviour<DungeonManager>.Instance.CurrentCostumeNumber, true);

    }

    void Update()
    {
        // Gold text and the HP bar are redrawn every frame, so changes to Coin or HP show without
        // an explicit refresh.
        _goldText.text = "x" + GameData._PlayerStatus.Coin;
        _playerUI.cache.UpdateHitPoint(MAX_HP,HP);
    }

    public override void SetParameters(CharacterData charaData)
    {
        base.SetParameters(charaData);
        // A stored PlayerHp of 0, or no key at all, means start at full HP. UpdateStatus runs
        // first so MAX_HP is current before HP is set.
        var currentHp = PlayerPrefs.GetInt("PlayerHp",0);
        UpdateStatus();
        
        if (currentHp != 0)
        {
            HP = PlayerPrefs.GetInt("PlayerHp");
        }
        else
        {
            HP = MAX_HP;
        }
    }

    /// <summary>
    /// 移動開始
    /// </summary>
    public override void MoveStart(MapChip target)
    {
        base.MoveStart(target);
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(10);
    }

    private void CheckDying()
    {
        // The player is dying at or below a tenth of MAX_HP, using integer division: with MAX_HP
        // 95 the threshold is 9, so HP 9 is dying and HP 10 is not.
        if ((MAX_HP / 10) >= HP)
        {
            _animationController.SetBool("Dying", true);
        }
        else
        {
            _animationController.SetBool("Dying", false);
        }
    }

    //プレイヤー　攻撃力・防御力・HP最大値　ステータスアップ処理
    public override void UpdateStatus()
    {
        // Each stat is the player formula plus the costume formula.
        ATK = (float)FormulaCalc.Eval(CSVFormula.GetFormula(FormulaLabel.PlayerATK.ToString()))
            + (float)FormulaCalc.Eval(CSVFormula.GetFormula(FormulaLabel.CostumeATK.ToString()));

        DEF = (float)FormulaCalc.Eval(CSVFormula.GetFormula(FormulaLabel.PlayerDEF.ToString()))
            + (float)FormulaCalc.Eval(CSVFormula.GetFormula(FormulaLabel.CostumeDEF.ToString()));

        // Each part is cast to int before the sum, so 10.7 + 5.6 gives 15, not 16.
        MAX_HP = (int)FormulaCalc.Eval(CSVFormula.GetFormula(FormulaLabel.PlayerHP.ToString()))
            + (int)FormulaCalc.Eval(CSVFormula.GetFormula(FormulaLabel.CostumeHP.ToString()));

        //プレイヤーのHPが最大値を超えていたら
        if (HP > MAX_HP)
        {
            HP = MAX_HP; //プレイヤーのHPを最大HPに
        }
    }

    //プレイヤーのスクリーン座標の取得
    private Vector3 GetThisScreenPoint()
    {
        return Camera.main.WorldToScreenPoint(this.gameObject.transform.position);
    }

    /// <summary>
    /// 回復処理
    /// </summary>
    /// <param name="recoveryObj"></param>
    public void RecoveryProcess(RecoveryObject recoveryObj)
    {
        float recoveryPersent = recoveryObj.RecoveryPersent;
        // RecoveryPersent is a fraction of MAX_HP. With MAX_HP 100, a value of 0.3 heals 30.
        if (HP + recoveryPersent * MAX_HP > MAX_HP)
        {//回復量が超えるなら
            HP = MAX_HP;
        }
        else
        {
            // The fraction is truncated: 0.25 × 50 = 12.5 heals 12.
            HP += (int)(recoveryPersent * MAX_HP);
        }

        CheckDying();
    }
    /// <summary>
    /// プレイヤーに加える経験値
    /// </summary>
    /// <param name="exp">経験値</param>
    public void PlusEXP(int exp)
    {
        // At most one level is gained per call and leftover EXP carries over. With _needEXP 100,
        // EXP 90 plus 30 gives one level and EXP 20.
        _currentEXP += exp;		//現在の経験値を足す

        if (_currentEXP >= _needEXP)		//経験値が溜まっていたら
        {
            _currentLevel += 1;		//レベルを上げる
            _currentEXP -= _needEXP;	//必要経験値マイナス
        }
    }

    /// <summary>
    /// レベル取得getter
    /// </summary>
    /// <returns>プレイヤーのレベル</returns>
    public int GetLevel()
    {
        return _currentLevel;
    }

    /// <summary>
    /// 被弾
    /// </summary>
    /// <param name="damage">ダメージ</param>
    public override void ReceiveDamage(int damage,DamageType damageType)
    {
        // The integer Range excludes its upper bound, so num is 1–100. Values 1–10 give a 10%
        // chance of a guard with zero damage.
        int num = Random.Range(1,101);
        if(num<=10)
        {
            damage = 0;
            damageType = DamageType.GUARD;
        }

        base.ReceiveDamage(damage, damageType);

        // Fury rises by one per hit and is held at a maximum of 24.
        _angryValue++;
        if (_angryValue > 24)
        {
            _angryValue--;
        }
        _playerUI.cache.UpdateFuryGauge(_angryValue);

        CheckDying();

        if (HP <= 0)
        {
            SingletonMonoBehaviour<DungeonEventManager>.Instance.TransitionGameOver(ResultType.DungeonFailed);
        }
    }

    /// <summary>
    /// 被ファイヤーボール
    /// </summary>
    /// <param name="damage">ダメージ</param>
    public void ReceiveFireball(int damage)
    {
        // Fireball damage skips the guard roll, base.ReceiveDamage and the fury gain. HP is
        // floored at 0.
        HP = (HP - damage) < 0 ? 0 : HP - damage;
        GameObject damagePoint = new GameObject("damageEffectPoint");
        damagePoint.transform.position = _fukidashi.transform.position;
        damagePoint.AddComponent<EffectDamageTextMove>();
        GameObject effectDamage = Instantiate(Resources.Load("Effect/DamageText"),
        transform.position, Quaternion.identity) as GameObject;
        effectDamage.transform.parent = transform;
        // The damage text sits 13 units above the player.
        effectDamage.transform.localPosition = Vector3.up * 13;
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(5);
        Instantiate(Resources.Load("Effect/magic_fireball_002"), transform.FindChild("root/body/shoulder_L/arm_L/hand_L/HAND_L").position, Quaternion.identity);
        effectDamage.GetComponent<DamageText>().Value = damage;
        _animationController.ChangeAnimation("DAMAGE_2");

        if (HP <= 0)
        {
            SingletonMonoBehaviour<DungeonEventManager>.Instance.TransitionGameOver(ResultType.DungeonFailed);
        }

        CheckDying();
    }

    public void BoxOpen(GameObject box)
    {
        transform.LookAt(box.transform.position);
        _animationController.ChangeAnimation("BOX_OPEN");
    }

    /// <summary>
    /// Reports whether any character, enemy or not, stands on the neighbouring chip. UP/DOWN change
    /// Column and RIGHT/LEFT change Row, the same mapping as IsTargetPath, so keep the two in step.
    /// CENTER and NONE leave target null and return false.
    /// </summary>
    public bool CheckEnemy(InputDirection direction)
    {
        bool isEnemy = false;
        MapChip target = null;

        switch (direction)
        {
            case InputDirection.UP:
                target = MapChipManager.Instance.GetMapChip(CurrentMapChip.Row, CurrentMapChip.Column - 1);
                break;

            case InputDirection.DOWN:
                target = MapChipManager.Instance.GetMapChip(CurrentMapChip.Row, CurrentMapChip.Column + 1);
                break;

            case InputDirection.RIGHT:
                target = MapChipManager.Instance.GetMapChip(CurrentMapChip.Row - 1, CurrentMapChip.Column);
                break;

            case InputDirection.LEFT:
                target = MapChipManager.Instance.GetMapChip(CurrentMapChip.Row + 1, CurrentMapChip.Column);
                break;
        }

        if (target != null && target.OnCharacter)
        {
            isEnemy = true;

        }

        return isEnemy;
    }

    /// <summary>
    /// 接地パネルであるか
    /// </summary>
    /// <param name="direction">進行方向</param>
    /// <returns>接地パネルか</returns>
    public override bool IsTargetPath(InputDirection direction)
    {
        bool isPath = false;
        MapChip target = null;

        switch (direction)
        {
            case InputDirection.CENTER:
                isPath = true;
                break;

            case InputDirection.UP:
                target = MapChipManager.Instance.GetMapChip(CurrentMapChip.Row, CurrentMapChip.Column - 1);
                break;

            case InputDirection.DOWN:
                target = MapChipManager.Instance.GetMapChip(CurrentMapChip.Row, CurrentMapChip.Column + 1);
                break;

            case InputDirection.RIGHT:
                target = MapChipManager.Instance.GetMapChip(CurrentMapChip.Row - 1, CurrentMapChip.Column);
                break;

            case InputDirection.LEFT:
                target = MapChipManager.Instance.GetMapChip(CurrentMapChip.Row + 1, CurrentMapChip.Column);
                break;

            case InputDirection.NONE:
                return false;
        }

        if (target != null)
        {
            if (target.Path)
            {
                isPath = true;
            }

            if (target.ItemAcquisition)
            {
                isPath = true;
            }

            if (target.OnCharacter != null)
            {
                isPath = true;
            }
        }

        if (DoorDirection(direction))
        {
            isPath = true;
        }

        return isPath;

    }

    /// <summary>
    /// DoorMapChip方向であるか
    /// </summary>
    /// <param name="direction">進行方向</param>
    /// <returns>DoorMapChip方向か</returns>
    public bool DoorDirection(InputDirection direction)
    {
        bool isDirection = false;

        if (Instance.PossessionKey)
        {
            if (CurrentMapChip.IsOnDoor)
            {
                // DoorLine is compared with the direction's enum value plus one.
                if (MapChipManager.Instance.DoorLine == (int)direction + 1)
                {
                    isDirection = true;
                }
            }
            
        }

        return isDirection;
    }

    public void WarpDoorPosition()
    {
        StartCoroutine(StartTeleport(MapChipManager.Instance.DoorFrontMapChip.transform.position));
    }

    /// <summary>
    /// The player leaves its chip, waits off-map at x = 1000 for 1.5 s, then is placed on the
    /// door-front chip. EventFinished is set only after the player is back on a chip.
    /// </summary>
    public IEnumerator StartTeleport(Vector3 target)
    {
        Instantiate(Resources.Load("Effect/Warp_001"), transform.position + Vector3.up * 0.1f, Quaternion.identity);
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(6);
        LeaveCharacter();

        transform.position = new Vector3(1000, 0, 0);

        yield return new WaitForSeconds(1);

        Instantiate(Resources.Load("Effect/Warp_001"), MapChipManager.Instance.DoorFrontMapChip.transform.position + Vector3.up * 0.1f, Quaternion.identity);
        yield return new WaitForSeconds(0.5f);

        // Set before PutInCharacter so that the door-front chip becomes the current one.
        CurrentMapChip = MapChipManager.Instance.DoorFrontMapChip;
        PutInCharacter();

        transform.position = target;
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(6);
        SingletonMonoBehaviour<DungeonEventManager>.Instance.EventFinished = true;
    }

    public override void PutInCharacter()
    {
        base.PutInCharacter();
        moveComp = true;
    }

    public override void LeaveCharacter()
    {
        base.LeaveCharacter();
        moveComp = false;
    }

    //バースト攻撃の範囲を決める処理
    //そこから敵のスクリプトを呼んでダメージを与える
    public void BurstAttack(AoERange.Position[] range)
    {
        // A burst spends the whole fury gauge.
        AngryValue = 0;
        _playerUI.cache.UpdateFuryGauge(AngryValue);
        List<Enemy> charas = new List<Enemy>();
        foreach (var pos in range)
        {
            // Offsets are relative to the player: x is added to Row and y to Column. Chips off the
            // map come back null and are skipped. Only characters with an Enemy component are hit.
            MapChip mapChip = MapChipManager.Instance.GetMapChip(CurrentMapChip.Row + pos.x, CurrentMapChip.Column + pos.y);
            if (mapChip != null)
            {
                if (mapChip.OnCharacter != null)
                {
                    if (mapChip.OnCharacter.GetComponent<Enemy>())
                    {
                        charas.Add(mapChip.OnCharacter.GetComponent<Enemy>());
                    }
                }
            }
        }

        StartCoroutine(ExecuteBurstAttack(charas));
    }

    /// <summary>
    /// Timing: the animation plays, the effect appears at 1.5 s, every target takes 9999 at 2.2 s,
    /// and the event finishes at 3.2 s.
    /// </summary>
    private IEnumerator ExecuteBurstAttack(List<Enemy> charas)
    {
        AnimController.ChangeAnimation("ATTACK_6");
        yield return new WaitForSeconds(1.5f);
        Instantiate(Resources.Load("Effect/Burst_001"), transform.position, Quaternion.identity);
        yield return new WaitForSeconds(0.7f);

        foreach (Enemy chara in charas)
        {
            chara.ReceiveBurstDamage(9999);
        }
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(14);
        yield return new WaitForSeconds(1f);

        //終了処理
        SingletonMonoBehaviour<DungeonEventManager>.Instance.EventFinished = true;
        yield return 0;
    }

    private Dictionary<string, PlayerMesh> playerMesh;
    public CostumeList playerCostume;

    /// <summary>
    /// PlayerMesh is a struct, so each Add stores a copy. That is why one local can be reused for
    /// every part.
    /// </summary>
    private struct PlayerMesh
    {
        public MeshFilter filter;
        public MeshRenderer renderer;
    }

    /// <summary>
    /// Rebuilds playerMesh from obj. Afterwards ChangeCostume edits obj's meshes, whichever object
    /// that is.
    /// </summary>
    public void GetMeshComponents(GameObject obj)
    {
        playerMesh = new Dictionary<string, PlayerMesh>();

        PlayerMesh _playerMesh;
        GameObject body = obj.transform.FindChild("root/body").gameObject;

        _playerMesh.filter = body.transform.FindChild("head/HEAD").GetComponentInChildren<MeshFilter>();
        _playerMesh.renderer = body.transform.FindChild("head/HEAD").GetComponentInChildren<MeshRenderer>();
        playerMesh.Add("head", _playerMesh);

        _playerMesh.filter = body.transform.FindChild("BODY").GetComponentInChildren<MeshFilter>();
        _playerMesh.renderer = body.transform.FindChild("BODY").GetComponentInChildren<MeshRenderer>();
        playerMesh.Add("body", _playerMesh);

        _playerMesh.filter = body.transform.FindChild("foot_L/FOOT_L").GetComponentInChildren<MeshFilter>();
        _playerMesh.renderer = body.transform.FindChild("foot_L/FOOT_L").GetComponentInChildren<MeshRenderer>();
        playerMesh.Add("foot_L", _playerMesh);

        _playerMesh.filter = body.transform.FindChild("foot_R/FOOT_R").GetComponentInChildren<MeshFilter>();
        _playerMesh.renderer = body.transform.FindChild("foot_R/FOOT_R").GetComponentInChildren<MeshRenderer>();
        playerMesh.Add("foot_R", _playerMesh);

        string handR_path = "shoulder_R/arm_R/hand_R/HAND_R";
        string handL_path = "shoulder_L/arm_L/hand_L/HAND_L";

        // If the shoulder/arm path is absent, both hands are looked up directly under body. Only
        // the right hand's path is tested.
        if (body.transform.FindChild(handR_path) == null)
        {//未エクセル対応用
            handR_path = "hand_R/HAND_R";
            handL_path = "hand_L/HAND_L";
        }

        _playerMesh.filter = body.transform.FindChild(handR_path).GetComponentInChildren<MeshFilter>();
        _playerMesh.renderer = body.transform.FindChild(handR_path).GetComponentInChildren<MeshRenderer>();
        playerMesh.Add("hand_R", _playerMesh);

        _playerMesh.filter = body.transform.FindChild(handL_path).GetComponentInChildren<MeshFilter>();
        _playerMesh.renderer = body.transform.FindChild(handL_path).GetComponentInChildren<MeshRenderer>();
        playerMesh.Add("hand_L", _playerMesh);
    }

    public void ChangeCostume(int num, bool generateStatus = true)
    {
        int _num = num;
        // A number past the end of the list shows costume 0.
        if (num >= playerCostume.list.Length)
        {
            _num = 0;
            Debug.Log("衣装ナンバーが不正です。");
        }

        CostumeParams _costume = playerCostume.list[_num];
        playerMesh["head"].filter.mesh = _costume.HeadMesh;
        playerMesh["head"].renderer.materials = _costume.HeadMaterial;
        playerMesh["head"].filter.transform.localScale = _costume.HeadScale;
        playerMesh["head"].filter.transform.localPosition = _costume.HeadPosition;

        playerMesh["body"].filter.mesh = _costume.BodyMesh;
        playerMesh["body"].renderer.materials = _costume.BodyMaterial;
        playerMesh["body"].filter.transform.localScale = _costume.BodyScale;

        playerMesh["foot_L"].filter.mesh = _costume.L_FootMesh;
        playerMesh["foot_L"].renderer.materials = _costume.L_FootMaterial;
        playerMesh["foot_L"].filter.transform.localScale = _costume.L_FootScale;
        playerMesh["foot_L"].filter.transform.localPosition = _costume.L_FootPosition;

        playerMesh["foot_R"].filter.mesh = _costume.R_FootMesh;
        playerMesh["foot_R"].renderer.materials = _costume.R_FootMaterial;
        playerMesh["foot_R"].filter.transform.localScale = _costume.R_FootScale;
        playerMesh["foot_R"].filter.transform.localPosition = _costume.R_FootPosition;

        playerMesh["hand_R"].renderer.materials = _costume.HandMaterial;
        playerMesh["hand_R"].filter.mesh = _costume.HandMesh_R;
        playerMesh["hand_R"].filter.transform.localPosition = _costume.HandPos_R;

        playerMesh["hand_L"].renderer.materials = _costume.HandMaterial;
        playerMesh["hand_L"].filter.mesh = _costume.HandMesh_L;
        playerMesh["hand_L"].filter.transform.localPosition = _costume.HandPos_L;

        // With false, only the looks change: no status is generated and CurrentCostumeNumber is
        // kept.
        if (generateStatus)
        {
            _costume.GenerateStatus();
            SingletonMonoBehaviour<DungeonManager>.Instance.CurrentCostumeNumber = num;
        }
    }
}
