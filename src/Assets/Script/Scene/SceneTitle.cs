using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Tez;

/// <summary>
/// タイトルのステート
/// </summary>
public class SceneTitle : Tez.StateBehaviour
{
	//オープニングに必要なテクスチャの枚数
	private const int OPENING_TEX_COUNT = 1;

	/// <summary>
	/// ダンジョン画面遷移を宣言
	/// </summary>
	private Tez.NextState<SceneDungeon> _dungeon;
	
	/// <summary>
	/// タイトルに表示するテクスチャのキャッシュ
	/// </summary>
	private CacheComponent<UGUIController> _titleLogoTex;
	
	private CacheComponent<UGUIController> _titleBackGround;
	
	private CacheComponent<UGUIController> _titleCredit;
	
	private CacheComponent<UGUIController> _newGame;

	private CacheComponent<UGUIController> _continue;

	private CacheComponent<UGUIController> _option;

    private CacheComponent<CanvasGroup> _buttons;
	
	/// <summary>
	/// オープニングに表示するテクスチャのキャッシュ
	/// </summary>
	private List<CacheComponent<UGUIController>> _openingTexs;

	
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize ()
	{
		_dungeon = new Tez.NextState<SceneDungeon>( StateMachine );
		_titleLogoTex = new CacheComponent<UGUIController>(FindType.Find, "TitleLogo", null);
        _titleBackGround = new CacheComponent<UGUIController>(FindType.Find, "TitleBG", null);
        _titleCredit = new CacheComponent<UGUIController>(FindType.Find, "Credit", null);
        _newGame = new CacheComponent<UGUIController>(FindType.Find, "NewGame", null);
        _continue = new CacheComponent<UGUIController>(FindType.Find, "Continue", null);
        _option = new CacheComponent<UGUIController>(FindType.Find, "Option", null);
        _buttons = new CacheComponent<CanvasGroup>(FindType.Find, "Buttons", null);

        _openingTexs = new List<CacheComponent<UGUIController>>();
        for(int i = 1; i <= OPENING_TEX_COUNT; i ++) {
            // GameObject.Find only sees active objects, so "Opening" must be active at Initialize.
            // Its children are named "1" up to OPENING_TEX_COUNT.
            _openingTexs.Add(new CacheComponent<UGUIController>(FindType.FindChild, i.ToString(), GameObject.Find("Opening").transform));
        }
    }

	/// <summary>
	/// ステート開始時
	/// </summary>
	public override void StateBegin()
    {
		StartCoroutine(FadeinTitle());
		SoundManager.Instance.PlayBGM(0);


        Button newGameButton = GameObject.Find("NewGame").GetComponent<Button>();
        Button continueButton = GameObject.Find("Continue").GetComponent<Button>();

        newGameButton.onClick.AddListener(() =>
        {
            NewGame();
        });

        continueButton.onClick.AddListener(() =>
        {
            Continue();
        });

        // NewGame switches the buttons off, so they are switched back on each time the title is
        // entered.
        _buttons.cache.interactable = true;
    }

	/// <summary>
	/// ステート実行時
	/// </summary>
	public override void StateUpdate()
	{
	}

	/// <summary>
	/// 遷移終了時
	/// </summary>
	public override void StateEnd()
	{
	}

	/// <summary>
	/// ステートを終える
	/// </summary>
	private void NewGame()
	{
        // Blocks a second click from starting another slideshow and a second dungeon load.
        _buttons.cache.interactable = false;
		StartCoroutine(OpeningSlideShow());

        // The coroutine started above reaches its foreach only after a 2-second wait, so it
        // iterates the list rebuilt here.
        _openingTexs.Clear();
        for(int i = 1; i <= OPENING_TEX_COUNT; i ++) {
            _openingTexs.Add(new CacheComponent<UGUIController>(FindType.FindChild, i.ToString(), GameObject.Find("Opening").transform));
        }

        // Run data and stored HP are reset before the slideshow ends and the dungeon loads.
        GameData.ResetDungeonData();
        GameData.ResetPlayerStatus();
        GameData.ResetCoinData();

        //HPを初期化
        PlayerPrefs.SetInt("PlayerHp", 0);

    }

	/// <summary>
	/// 遷移を完了
	/// </summary>
	IEnumerator OpeningSlideShow()
	{
		FadeoutTitle ();
        iTween.MoveTo(GameObject.Find("Spirit"), iTween.Hash("y", 8, "time", 1f, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds (2f);
        CacheComponent<UGUIController> before = null;
        // Each image shows for a fixed 2 s, then up to 6 s more unless the left button is held.
        // Every image after the first also waits 0.4 s for the previous one's fade-out.
        foreach(var img in _openingTexs) {
            if(before != null) {
                before.cache.Fadeout(1f);
                yield return new WaitForSeconds(0.4f);
            }
            before = img;
            img.cache.Fadein(1f);
            yield return new WaitForSeconds(2f);
			float waitTime = 6f;
			while (waitTime >= 0) 
			{
				if (Input.GetMouseButton(0)) 
				{
					break;
				}
				waitTime -= Time.deltaTime;
				yield return 0;
			}
        }
        // A new game always builds the dungeon from a random seed.
        DungeonManager.Instance.DungeonLoad(DungeonManager.Instance.RandomSeed);
		_dungeon.Transition();
	}

    private void Continue()
    {
        // A continue rebuilds the saved dungeon from the stored seed. Otherwise it falls back to a
        // random dungeon, as a new game does.
        if(DungeonManager.Instance.CheckContinue())
        {
            DungeonManager.Instance.DungeonLoad(GameData._RoomData.Seed);
            _dungeon.Transition();
        }
        else
        {
            DungeonManager.Instance.DungeonLoad(DungeonManager.Instance.RandomSeed);
            _dungeon.Transition();
        }
    }
	
	/// <summary>
	/// タイトル表示を一定時間後
	/// </summary>
	IEnumerator FadeinTitle()
	{
		_titleLogoTex.cache.Fadein(0.5f);
		_titleBackGround.cache.Fadein(0.5f);
        _titleCredit.cache.Fadein(0.5f);
        // The buttons start fading in 1 s after the 0.5 s logo fade has finished.
        yield return new WaitForSeconds(1.5f);
        _newGame.cache.Fadein(0.5f);
		_continue.cache.Fadein(0.5f);
	}
	
	/// <summary>
	/// タイトル非表示
	/// </summary>
	private void FadeoutTitle()
	{
        _titleLogoTex.cache.Fadeout(0.2f);
        _titleBackGround.cache.Fadeout(0.2f);
        _titleCredit.cache.Fadeout(0.2f);
        _newGame.cache.Fadeout(0.2f);
		_continue.cache.Fadeout(0.5f);
    }
}
