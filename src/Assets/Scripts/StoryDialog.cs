using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class StoryDialog : MonoBehaviour {

	[SerializeField] private Text _bossSoulCountText;
	[SerializeField] private Image _image;
	private bool         _endOfFade;
	private float        _timeCounter;
	const float          FADE_TIME = 1.0f;
	List<CacheComponent<UGUIController>> _texts;
	public Action LoadDungeon;

	void Start(){
		_endOfFade = false;

		// Remaining souls = (map count - current step) * MAX_BOSS_SOUL. For example, 5 maps, step
		// 2 and a maximum of 3 give 9.
		int count = DungeonManager.Instance.DungeonData.mapData.Length *TDDefine.MAX_BOSS_SOUL - (GameData._RoomData.CurrentMapStep * TDDefine.MAX_BOSS_SOUL);

		_bossSoulCountText.text = "x" + count + " left";
		_texts = CacheComponent<UGUIController>.FindAllInChildren("StoryDialogCanvas/Panel");
		foreach (var item in _texts)
		{
			Debug.Log(item.cache.name);
			item.cache.Fadein(FADE_TIME);
		}
		StartCoroutine(FadeOut());
	}

	public void BackButton(){
		if(DungeonManager.Instance.onDebug)Debug.Log(_endOfFade);
		// Presses are ignored until FADE_TIME has elapsed.
		if (_endOfFade)
		{
			// LoadDungeon must be assigned before the fade ends, or this call throws.
			LoadDungeon();
			StartCoroutine(DeadThisScene());
		}
	}
	IEnumerator FadeOut()
	{
        yield return new WaitForSeconds(FADE_TIME);
        _endOfFade = true;
	}

	IEnumerator DeadThisScene()
	{
		// The dialog scene stays loaded for 3 s after LoadDungeon is called.
		yield return new WaitForSeconds(3.0f);
		SceneManager.UnloadScene("StoryDialog");
	}

}
