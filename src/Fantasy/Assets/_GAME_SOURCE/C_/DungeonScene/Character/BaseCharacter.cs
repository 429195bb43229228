/*
 * Shared behaviour for dungeon characters: stats filled from CharacterData, occupation of a map
 * chip, a timed walk to a neighbouring chip, dealing and taking damage, and death. A character
 * blocks its chip by setting OnCharacter and clearing Path, which IsTargetPath reads, so MoveStart
 * frees the old chip and claims the new one before the walk starts. The walk coroutine signals
 * DungeonEventManager.EventFinished when done, and death marks the character and removes it from
 * DungeonManager.AllEnemies at the end of the frame.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// キャラクターの基本クラス（プレイヤー・敵共通）
/// ステータス、マップチップ上の位置、移動、ダメージ処理を持つ
/// </summary>
public class BaseCharacter : MonoBehaviour
{
    /// <summary>
    /// 移動にかかる時間（秒）
    /// </summary>
    private const float MOVE_TIME = 0.3f;

    /// <summary>
    /// ヒットエフェクトの高さ（キャラクターのコライダーの中心）
    /// </summary>
    private const float HIT_EFFECT_HEIGHT = 6.0f;

    /// <summary>
    /// ヒットエフェクトを消すまでの時間（秒）
    /// </summary>
    private const float HIT_EFFECT_LIFE_TIME = 2.0f;

    /// <summary>
    /// キャラクターデータ（プレハブに設定しておき、Awakeの時点で有効）
    /// </summary>
    [SerializeField]
    protected CharacterData _characterData;

    /// <summary>
    /// 吹き出し（頭上のダメージ表示の起点）
    /// </summary>
    [SerializeField]
    protected GameObject _fukidashi;

    /// <summary>
    /// Filled in Awake and used without null checks by Moving and ReceiveDamage, so those need an
    /// AnimationController on the same object.
    /// </summary>
    protected AnimationController _animationController;

    /// <summary>
    /// 最後に生成したヒットエフェクト
    /// </summary>
    protected GameObject _effectObject;

    protected bool _isMoving;

    private int _hp;
    private bool _isDead;

    /// <summary>
    /// AnimationController uses this to find the character's animation data.
    /// </summary>
    public string ID { get; set; }

    /// <summary>
    /// Virtual so overrides see every change, including the damage and full-heal writes in this
    /// class.
    /// </summary>
    public virtual int HP
    {
        get { return _hp; }
        set { _hp = value; }
    }

    public int MAX_HP { get; set; }

    public float ATK { get; set; }

    public float DEF { get; set; }

    /// <summary>
    /// 倒されたときにプレイヤーが得る経験値
    /// </summary>
    public int EXP
    {
        get { return _characterData != null ? _characterData.EXP : 0; }
    }

    /// <summary>
    /// 現在いるマップチップ
    /// </summary>
    public MapChip CurrentMapChip { get; set; }

    public CharacterData GetCharacterData
    {
        get { return _characterData; }
    }

    public AnimationController AnimController
    {
        get { return _animationController; }
    }

    public bool IsMoving
    {
        get { return _isMoving; }
    }

    /// <summary>
    /// 死亡済みか
    /// </summary>
    public bool IsDead
    {
        get { return _isDead; }
    }

    /// <summary>
    /// 初期化（ステータス計算はSetParameters/UpdateStatusで行う）
    /// </summary>
    public virtual void Awake()
    {
        _animationController = GetComponent<AnimationController>();

        if (_fukidashi == null)
        {
            Transform fukidashi = transform.FindChild("fukidashi");
            // Without a child named fukidashi, the character's own object is used.
            _fukidashi = (fukidashi != null) ? fukidashi.gameObject : gameObject;
        }

        if (string.IsNullOrEmpty(ID) && _characterData != null)
        {
            ID = _characterData.UnitID();
        }
    }

    /// <summary>
    /// キャラクターデータを設定してステータスを更新する
    /// </summary>
    public virtual void SetParameters(CharacterData data)
    {
        // ID follows the new data only when empty or still equal to the old data's UnitID; an ID
        // set to anything else is kept. Passing null clears the data and leaves the stats
        // unchanged.
        if (data != null && (string.IsNullOrEmpty(ID) || (_characterData != null && ID == _characterData.UnitID())))
        {
            ID = data.UnitID();
        }

        _characterData = data;
        UpdateStatus();
    }

    /// <summary>
    /// ステータスの更新（基本はキャラクターデータの値）
    /// </summary>
    public virtual void UpdateStatus()
    {
        if (_characterData == null)
        {
            return;
        }

        ATK = _characterData.UnitAtk;
        DEF = _characterData.UnitDef;
        MAX_HP = _characterData.UnitHp;
        // Every update restores HP to the full maximum.
        HP = MAX_HP;
    }

    /// <summary>
    /// 移動開始：マップチップを移ってから歩いて移動し、終わったらイベント終了にする
    /// </summary>
    public virtual void MoveStart(MapChip target)
    {
        // LeaveCharacter must run while CurrentMapChip is still the old chip; the target is
        // claimed at once so IsTargetPath reports it blocked during the walk.
        LeaveCharacter();
        CurrentMapChip = target;
        PutInCharacter();

        TargetLook(target.gameObject);
        StartCoroutine(Moving(target.transform.position));
    }

    /// <summary>
    /// 目的地まで歩く
    /// </summary>
    private IEnumerator Moving(Vector3 destination)
    {
        _isMoving = true;
        _animationController.ChangeAnimation("RUN");

        Vector3 start = transform.position;
        float time = 0f;
        // Vector3.Lerp clamps t at 1, so the frame that passes 0.3 s already lands on the
        // destination.
        while (time < MOVE_TIME)
        {
            time += Time.deltaTime;
            transform.position = Vector3.Lerp(start, destination, time / MOVE_TIME);
            yield return null;
        }
        transform.position = destination;

        _isMoving = false;
        // This only ever sets EventFinished to true; it is never cleared here.
        SingletonMonoBehaviour<DungeonEventManager>.Instance.EventFinished = true;
    }

    /// <summary>
    /// ダメージを受ける（HP減少、ダメージ表示、ダメージモーション、ヒットエフェクト、SE）
    /// </summary>
    public virtual void ReceiveDamage(int damage, DamageType damageType)
    {
        // Guarded and negative hits count as 0, so the text shows 0 and HP is untouched.
        if (damageType == DamageType.GUARD || damage < 0)
        {
            damage = 0;
        }

        // HP never drops below 0: 5 HP taking 8 becomes 0.
        HP = (HP - damage) < 0 ? 0 : HP - damage;

        // ダメージ数値
        GameObject damageText = Instantiate(Resources.Load("Effect/DamageText"), transform.position, Quaternion.identity) as GameObject;
        // The damage text is parented to the character so it follows it, 13 units above its
        // origin.
        damageText.transform.parent = transform;
        damageText.transform.localPosition = Vector3.up * 13;
        damageText.GetComponent<DamageText>().Value = damage;

        // ダメージモーション
        if (damageType != DamageType.GUARD)
        {
            _animationController.ChangeAnimation("DAMAGE_1");
        }

        // ヒットエフェクト
        _effectObject = Instantiate(Resources.Load("Effect/Hit_01"), transform.position + Vector3.up * HIT_EFFECT_HEIGHT, Quaternion.identity) as GameObject;
        Destroy(_effectObject, HIT_EFFECT_LIFE_TIME);

        // Needs a SoundManager instance in the scene.
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(damageType == DamageType.GUARD ? SoundManager.SE.GUARD : SoundManager.SE.HIT);
    }

    /// <summary>
    /// 攻撃側のダメージ計算（Damage式、クリティカルは2倍、最低1）
    /// </summary>
    public void ApplyDamage(BaseCharacter target, DamageType damageType)
    {
        // The formula result is truncated, doubled on a critical, then raised to at least 1: 3.7
        // becomes 3, or 6 as a critical, and -2 becomes 1. A GUARD hit is still zeroed by
        // ReceiveDamage.
        int damage = (int)FormulaCalc.DamageEval(CSVFormula.GetFormula(FormulaLabel.Damage.ToString()), this, target);
        if (damageType == DamageType.CRITICAL)
        {
            damage *= 2;
        }
        if (damage < 1)
        {
            damage = 1;
        }

        target.ReceiveDamage(damage, damageType);
    }

    /// <summary>
    /// 現在のマップチップに自身を登録する（通れなくする）
    /// </summary>
    public virtual void PutInCharacter()
    {
        if (CurrentMapChip == null)
        {
            return;
        }

        CurrentMapChip.OnCharacter = gameObject;
        CurrentMapChip.Path = false;
    }

    /// <summary>
    /// 現在のマップチップから自身を外す（通れるようにする）
    /// </summary>
    public virtual void LeaveCharacter()
    {
        // Only frees the chip when this character is the one on it, so a chip already taken by
        // someone else stays blocked.
        if (CurrentMapChip == null || CurrentMapChip.OnCharacter != gameObject)
        {
            return;
        }

        CurrentMapChip.OnCharacter = null;
        CurrentMapChip.Path = true;
    }

    /// <summary>
    /// 指定方向のマップチップが道か
    /// </summary>
    public virtual bool IsTargetPath(InputDirection direction)
    {
        if (CurrentMapChip == null)
        {
            return false;
        }

        int row = CurrentMapChip.Row;
        int column = CurrentMapChip.Column;
        // Up and down step the column, right and left the row: at Row 3, Column 5, RIGHT tests Row
        // 2, Column 5 and UP tests Row 3, Column 4. Other directions are never paths.
        switch (direction)
        {
            case InputDirection.UP:
                column--;
                break;
            case InputDirection.DOWN:
                column++;
                break;
            case InputDirection.RIGHT:
                row--;
                break;
            case InputDirection.LEFT:
                row++;
                break;
            default:
                return false;
        }

        // A null chip counts as no path.
        MapChip target = MapChipManager.Instance.GetMapChip(row, column);
        return target != null && target.Path;
    }

    /// <summary>
    /// 対象の方を向く（高さは変えない）
    /// </summary>
    public void TargetLook(GameObject target)
    {
        Vector3 lookPosition = target.transform.position;
        lookPosition.y = transform.position.y;
        // Skipped when the target is at the character's own spot, where there is no direction to
        // face.
        if (lookPosition != transform.position)
        {
            transform.LookAt(lookPosition);
        }
    }

    /// <summary>
    /// 死亡状態にして、フレームの終わりに敵リストから外す
    /// （AllEnemiesをforeachで回しながら倒す処理があるため、その場では外さない）
    /// </summary>
    protected void SetDead()
    {
        // Later calls do nothing, so only one removal is scheduled.
        if (_isDead)
        {
            return;
        }
        _isDead = true;

        DungeonManager dungeon = SingletonMonoBehaviour<DungeonManager>.Instance;
        if (dungeon != null)
        {
            // The coroutine runs on DungeonManager, so the removal still happens if this
            // character's object is destroyed or disabled first.
            dungeon.StartCoroutine(RemoveFromEnemies(dungeon));
        }
    }

    private IEnumerator RemoveFromEnemies(DungeonManager dungeon)
    {
        yield return new WaitForEndOfFrame();

        if (dungeon.AllEnemies != null)
        {
            // Remove does nothing if the character is not in the list.
            dungeon.AllEnemies.Remove(this);
        }
    }
}
