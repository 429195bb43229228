/*
 * Ends a dungeon run once: shows the result through SceneDungeon and, after a clear that is not on
 * the last map, advances the room data to the next map's start.
 */
using UnityEngine;

/// <summary>
/// ダンジョン：終了（クリア・ゲームオーバー）
/// </summary>
public class DungeonGameOver : Tez.StateBehaviour
{
    private ResultType _result;

    /// <summary>
    /// このダンジョンの終了処理を済ませたか（二重に進めないように）
    /// </summary>
    private bool _finished;

    /// <summary>
    /// 結果を設定する（遷移の直前に呼ばれる）
    /// </summary>
    public void SetResult(ResultType type)
    {
        _result = type;
    }

    public override void StateBegin()
    {
        // This class never resets _finished, so later entries into this state on the same
        // component do nothing.
        if (_finished)
        {
            return;
        }

        SceneDungeon sceneDungeon = FindObjectOfType<SceneDungeon>();
        _finished = true;

        // クリア時、最後のダンジョンでなければストーリーダイアログから次のダンジョンへ進む
        bool nextDungeon = _result == ResultType.DungeonClear
            && GameData._RoomData.CurrentMapStep < SingletonMonoBehaviour<DungeonManager>.Instance.DungeonData.mapData.Length - 1;

        sceneDungeon.GameOver(_result);

        if (nextDungeon)
        {
            GameData._RoomData.CurrentMapStep++;
            GameData._RoomData.Floor = 0;
            GameData._RoomData.SoulCount = 0;
            // 次のダンジョンは新しいシードとスタート位置で生成する
            GameData._RoomData.StartPositionX = -1;
            GameData._RoomData.StartPositionY = -1;
        }
    }
}
