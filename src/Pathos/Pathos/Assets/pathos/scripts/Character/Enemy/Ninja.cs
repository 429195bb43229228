using UnityEngine;
using System.Collections;

//忍者
public class Ninja : Enemy
{

    public override void Awake()
    {
        base.Awake();
    }

    public override void ActionExecute()
    {
        // Passes a free chip next to the player instead of a direction.
        SingletonMonoBehaviour<DungeonEventManager>.Instance.CharacterAction(this, MapChipManager.Instance.PlayerSideSpaceMapChip(this),DungeonEnemyAction.Complete);
    }

    /// <summary>
    /// プレイヤーサイドの空いているマップチップに忍者の登場演出を行う
    /// </summary>
    /// <param name="target"></param>
    public override void MoveStart(MapChip target)
    {
        LeaveCharacter();
        CurrentMapChip = target;

        // StartCoroutine runs MoveNinja up to its first yield at once, including its
        // LeaveCharacter call; PutInCharacter comes after, so the target stays occupied during the
        // 2.5 s effect.
        StartCoroutine(MoveNinja(target));
        PutInCharacter();
    }


    /// <summary>
    /// 忍者の移動演出
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    private IEnumerator MoveNinja(MapChip target)
    {
        _isMoving = true;
        Instantiate(Resources.Load("Effect/Smoke_001"), transform.position + Vector3.up * 0.1f, Quaternion.identity); // エフェクト再生
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(7); // SE再生
        LeaveCharacter();
        // Parks far away for the 1 s between the two smoke effects.
        transform.position = new Vector3(1000,0,0);
        yield return new WaitForSeconds(1);

        // 到着地点
        Instantiate(Resources.Load("Effect/Smoke_001"), target.transform.position + Vector3.up * 0.1f, Quaternion.identity); // エフェクト再生
        yield return new WaitForSeconds(0.5f);
        CurrentMapChip = target;
        PutInCharacter();
        transform.position = target.transform.position;
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(7); // SE再生
        yield return new WaitForSeconds(1); // エフェクト再生・SE再生

        // === 移動完了 ===
        SingletonMonoBehaviour<DungeonEventManager>.Instance.EventFinished = true;
        _isMoving = false;

    }
}
