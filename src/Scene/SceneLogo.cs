using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ロゴ表示のステート
/// </summary>
public class SceneLogo : Tez.StateBehaviour
{
	private Tez.NextState<SceneTitle> _titleState;
	
	private CacheComponent<UGUIController> _makerLogoTex;

	/// <summary>
	/// 初期化
	/// </summary>
    public override void Initialize() {
        _titleState = new Tez.NextState<SceneTitle>(StateMachine);
		
		_makerLogoTex = new CacheComponent<UGUIController>(FindType.Find,
		"MakerLogo", null);
    }

	/// <summary>
	/// ステート開始時
	/// </summary>
	public override void StateBegin()
    {
		StartCoroutine(ShowLogo());
    }
	
	/// <summary>
	/// ロゴを表示し一定時間後再生
	/// </summary>
	IEnumerator ShowLogo()
	{
		// Fade-in, hold and fade-out add up to 3 s, matching the wait below.
		_makerLogoTex.cache.TemporaryDisplay(0.5f, 2.0f, 0.5f);
		yield return new WaitForSeconds(3.0f);
		_titleState.Transition();
	}

}
