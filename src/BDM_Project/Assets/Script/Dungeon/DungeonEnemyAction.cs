/*
 * Runs the enemies' turn as a coroutine state: each living enemy acts in turn, the monster holes
 * fire, and the state then ends the dungeon as cleared or returns to DungeonInputWait. Actions are
 * asynchronous, so before each one _waitingAction is set and the coroutine yields until the static
 * Complete callback, routed through _running, clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ダンジョン：敵の行動（敵を1体ずつ行動させ、モンスターハウスを処理して入力待ちに戻る）
/// </summary>
public class DungeonEnemyAction : Tez.StateBehaviour
{
    /// <summary>
    /// 実行中の敵行動ステート（Completeから通知するため）
    /// </summary>
    private static DungeonEnemyAction _running;

    /// <summary>
    /// 1回の行動の完了待ち
    /// </summary>
    private bool _waitingAction;

    public override void StateBegin()
    {
        _running = this;
        StartCoroutine(EnemyTurn());
    }

    public override void StateEnd()
    {
        // Stops a half-finished turn if the state is left early; _running is cleared only when it
        // still points here so a newer instance keeps its link.
        StopAllCoroutines();
        if (_running == this)
        {
            _running = null;
        }
    }

    /// <summary>
    /// 敵1体の1回の行動が終わった（DungeonEventManagerのコールバック）
    /// </summary>
    public static void Complete()
    {
        if (_running != null)
        {
            _running._waitingAction = false;
        }
    }

    /// <summary>
    /// ボス部屋の敵が全滅しているか
    /// （ボス部屋の手前の通路もBossRoomがtrueで敵がいないので除く）
    /// </summary>
    public static bool IsBossRoomCleared()
    {
        DungeonManager dungeon = SingletonMonoBehaviour<DungeonManager>.Instance;
        return dungeon.BossRoom && !dungeon.Passage && dungeon.AllEnemies.Count == 0;
    }

    private IEnumerator EnemyTurn()
    {
        DungeonManager dungeon = SingletonMonoBehaviour<DungeonManager>.Instance;
        DungeonEventManager eventManager = SingletonMonoBehaviour<DungeonEventManager>.Instance;

        // 敵の行動（途中で倒された敵は飛ばす）
        List<BaseCharacter> enemies = new List<BaseCharacter>(dungeon.AllEnemies);
        foreach (BaseCharacter character in enemies)
        {
            if (!IsAlive(character))
            {
                continue;
            }

            // Wizard is tested first, so a character that is both takes only the magic branch.
            Wizard wizard = character as Wizard;
            Enemy enemy = character as Enemy;
            if (wizard != null)
            {
                // The flag is raised before the action starts so a callback that fires immediately
                // is not lost and the wait cannot hang.
                _waitingAction = true;
                eventManager.MagicEventStart(wizard, Complete);
                while (_waitingAction)
                {
                    yield return null;
                }
            }
            else if (enemy != null)
            {
                enemy.ResetMoveCount();
                // An enemy with MoveCount 2 acts twice, stopping early if it or the player dies
                // between actions.
                while (enemy.MoveCount > 0 && IsAlive(enemy) && IsPlayerAlive())
                {
                    enemy.MoveCountdown();
                    _waitingAction = true;
                    enemy.ActionExecute();
                    while (_waitingAction)
                    {
                        yield return null;
                    }
                }
            }

            // プレイヤーが倒された場合はゲームオーバーへ遷移済み
            if (!IsPlayerAlive())
            {
                yield break;
            }
        }

        // モンスターハウス
        foreach (MonsterHole hole in dungeon.MonsterHoles)
        {
            hole.EventExecute();
            // Holes run one at a time, each waiting until the event manager reports its event
            // finished.
            while (!eventManager.EventFinished)
            {
                yield return null;
            }
        }

        if (!IsPlayerAlive())
        {
            yield break;
        }

        // Checked only after every enemy action and hole event has finished.
        if (IsBossRoomCleared())
        {
            eventManager.TransitionGameOver(ResultType.DungeonClear);
        }
        else
        {
            StateMachine.Transition(StateMachine.FindState<DungeonInputWait>(), string.Empty);
        }
    }

    private static bool IsAlive(BaseCharacter character)
    {
        return character != null && !character.IsDead;
    }

    private static bool IsPlayerAlive()
    {
        return Player.Instance != null && Player.Instance.HP > 0;
    }
}
