/*
 * Waits for one valid player input per visit, stores its direction on DungeonEventManager and
 * hands control to DungeonPlayerAction.
 */
using UnityEngine;

/// <summary>
/// ダンジョン：プレイヤーの入力待ち（開始ステート）
/// </summary>
public class DungeonInputWait : Tez.StateBehaviour
{
    /// <summary>
    /// バースト攻撃に必要な怒りゲージ
    /// </summary>
    private const int BURST_ANGRY_VALUE = 8;

    /// <summary>
    /// このステートで入力を受け付け済みか
    /// </summary>
    private bool _inputAccepted;

    public override void StateBegin()
    {
        _inputAccepted = false;
    }

    /// <summary>
    /// 入力を受け取り、プレイヤーの行動に移る
    /// </summary>
    public void Input(InputDirection dir)
    {
        // Input arriving while another state runs, or a second input in the same visit, is dropped
        // so the transition happens once.
        if (StateMachine.CurrentState != this || _inputAccepted)
        {
            return;
        }

        DungeonEventManager eventManager = SingletonMonoBehaviour<DungeonEventManager>.Instance;
        // A rejected input leaves _inputAccepted false, so the player can try again.
        if (!eventManager.EventFinished || !CanAccept(dir))
        {
            return;
        }

        _inputAccepted = true;
        // Stored before the transition because DungeonPlayerAction reads InputDir in its
        // StateBegin.
        eventManager.InputDir = dir;
        StateMachine.Transition(StateMachine.FindState<DungeonPlayerAction>(), string.Empty);
    }

    /// <summary>
    /// 実行できる入力か（InputManager.Pushと同じく、進めない方向は無視する）
    /// </summary>
    private bool CanAccept(InputDirection dir)
    {
        Player player = Player.Instance;
        if (player == null || player.CurrentMapChip == null || player.HP <= 0)
        {
            return false;
        }

        switch (dir)
        {
            case InputDirection.CENTER:
                return true;

            case InputDirection.BURST_ATTACK:
                // 怒りゲージが足りない間はバーストボタンが出ない(InputManager.UpdateUI)
                return player.AngryValue >= BURST_ANGRY_VALUE;

            case InputDirection.NONE:
                return false;

            default:
                // Arrow directions are accepted only when the neighbouring map chip is walkable.
                return player.IsTargetPath(dir);
        }
    }
}
