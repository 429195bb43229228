/*
 * Carries out the player's chosen action, then moves to the enemy turn, or through the
 * burst-attack callback straight back to input or to a dungeon clear.
 */
using UnityEngine;

/// <summary>
/// ダンジョン：プレイヤーの行動
/// </summary>
public class DungeonPlayerAction : Tez.StateBehaviour
{
    /// <summary>
    /// このステートが実行中か（古いコールバックで遷移しないように）
    /// </summary>
    private bool _active;

    public override void StateBegin()
    {
        _active = true;
        DungeonEventManager eventManager = SingletonMonoBehaviour<DungeonEventManager>.Instance;
        // TransitionEnemyAction is the completion callback; the burst path calls
        // TransitionInputWait instead.
        eventManager.CharacterAction(Player.Instance, eventManager.InputDir, TransitionEnemyAction);
    }

    public override void StateEnd()
    {
        _active = false;
    }

    /// <summary>
    /// 入力待ちに戻る（バースト攻撃のコールバック：敵のターンはない）
    /// </summary>
    public void TransitionInputWait()
    {
        if (!_active)
        {
            return;
        }
        // _active is cleared before transitioning so whichever callback arrives first wins and any
        // later one, or one after StateEnd, is ignored.
        _active = false;

        // バースト攻撃でボス部屋の敵を全滅させた場合はクリア
        if (DungeonEnemyAction.IsBossRoomCleared())
        {
            SingletonMonoBehaviour<DungeonEventManager>.Instance.TransitionGameOver(ResultType.DungeonClear);
            return;
        }

        StateMachine.Transition(StateMachine.FindState<DungeonInputWait>(), string.Empty);
    }

    /// <summary>
    /// 敵の行動に移る
    /// </summary>
    private void TransitionEnemyAction()
    {
        if (!_active)
        {
            return;
        }
        _active = false;

        StateMachine.Transition(StateMachine.FindState<DungeonEnemyAction>(), string.Empty);
    }
}
