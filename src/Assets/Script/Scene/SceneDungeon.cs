using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// ダンジョン画面
/// </summary>
public class SceneDungeon :Tez.StateBehaviour
{
	
	/// <summary>
	/// タイトル
	/// </summary>
	private Tez.NextState<SceneTitle> _titleScene;
	
	private Tez.NextState<SceneEnding> _endingScene;
	
	private Tez.NextState<SceneDungeon> _nextSceneToDungeon;

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize ()
	{
		_titleScene = new Tez.NextState<SceneTitle>(StateMachine);
		_endingScene = new Tez.NextState<SceneEnding>(StateMachine);
		_nextSceneToDungeon = new Tez.NextState<SceneDungeon>(StateMachine);
	}

	/// <summary>
	/// 遷移開始
	/// </summary>
	public override void StateBegin ()
	{
        //BGMセット
		SoundManager.Instance.PlayBGM(2);
		// Integer Random.Range excludes the upper bound, so this picks BGM 3 or 4 with equal odds.
		if(UnityEngine.Random.Range(0, 2)==0){
			SoundManager.Instance.PlayBGM(3);
		}else{
			SoundManager.Instance.PlayBGM(4);
		}
        
		PlayerPrefs.SetInt("Leave", 0);
	}
	
	public void GameOver(ResultType type)
	{
		
		switch(type)
		{
		case ResultType.DungeonClear:
			// More steps remain while CurrentMapStep is below the last mapData index. With 5
			// entries, steps 0–3 go to the story dialog and step 4 goes to the ending.
			if(GameData._RoomData.CurrentMapStep < DungeonManager.Instance.DungeonData.mapData.Length - 1)
			{
				StartCoroutine(LoadStoryDialog());
			}
			else
			{
				GameData.Reset();
				SceneManager.LoadScene("Ending");
				_endingScene.Transition();
			}
			break;
		case ResultType.DungeonFailed:
			_titleScene.Transition("Title");
			break;
		}

	}
	 /// <summary>
	 /// 遷移を完了
	 /// </summary>
	public void RoadSceneProcessing()
	{
		
		// Rebuilds the dungeon from RandomSeed and clears boss room and souls before re-entering
		// this same state.
		DungeonManager.Instance.DungeonLoad(DungeonManager.Instance.RandomSeed);
		DungeonManager.Instance.ResetBossRoom();
		BossSoulManager.Instance.ResetBossSoul();
		_nextSceneToDungeon.Transition();
	}
	
	IEnumerator LoadStoryDialog()
	{
		SceneManager.LoadScene("StoryDialog",LoadSceneMode.Additive);
		// An additive LoadScene finishes on a later frame. The two end-of-frame waits let
		// StoryDialog exist before FindObjectOfType looks for it.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		FindObjectOfType<StoryDialog>().LoadDungeon = RoadSceneProcessing;
	} 
}
