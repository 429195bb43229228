using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneEnding : Tez.StateBehaviour {
	/// <summary>
	/// タイトル遷移を宣言
	/// </summary>
	private Tez.NextState<SceneTitle> _nextState;

    private List<CacheComponent<UGUIController>> _endingTexs;

    private Text[] _thanksTexts;
    //敵のアニメーション管理
    private List<CacheComponent<AnimationController>> _enemiesAnim;
    //プレイヤーのアニメーション管理
    private CacheComponent<AnimationController> _playerAnim;

    //各プレイヤーのアニメーション管理
    private List<CacheComponent<AnimationController>> _playersAnim;

    private List<CacheComponent<Text>> _endingTexts;

    private CacheComponent<Camera> _characterCamera;

    private bool canStartAnimation = false;

    private bool startFade = false;

    private Coroutine fadeCoroutine;

	public override void Initialize()
	{
		_nextState = new Tez.NextState<SceneTitle>( StateMachine );
    }

    public override void StateBegin()
    {
        // The coroutine waits 1 s before reading _endingTexs, so the lists assigned below are in
        // place by then.
        StartCoroutine(EndingSlideShow());

        _endingTexs = CacheComponent<UGUIController>.FindAllInChildren("EndingCanvas/EndingImages");

        _enemiesAnim = CacheComponent<AnimationController>.FindAllInChildren("Enemies");

        _playersAnim = CacheComponent<AnimationController>.FindAllInChildren("Players");

        _endingTexts = CacheComponent<Text>.FindAllInChildren("ThanksForPlaying");

        _playerAnim = new CacheComponent<AnimationController>(FindType.Find, "Player", null);

        _characterCamera = new CacheComponent<Camera>(FindType.Find, "CharacterCamera", null);

        _characterCamera.cache.enabled = false;

        // StateUpdate leaves for the title as soon as this is true, so it is cleared on entry.
        canStartAnimation = false;

        // SceneDungeon sets this back to 0 when it begins.
        PlayerPrefs.SetInt("Leave", 1);
    }

    public override void StateUpdate()
    {
        if(canStartAnimation)
        {
            Transition();
        }
    }

    public void Transition()
    {
        _nextState.Transition( "Title" );
    }

    IEnumerator EndingSlideShow()
    {
        yield return new WaitForSeconds(1f);
        CacheComponent<UGUIController> before = null;
        int count = 0;
        foreach (var img in _endingTexs)
        {
            yield return new WaitForSeconds(0.4f);
            img.cache.Fadein(0.5f);
            float waitTime = 4f;
            count ++;

            while (waitTime >= 0) 
            {
                // The last image skips its wait loop and stays on screen while the character
                // animation starts.
                if(count == _endingTexs.Count)
                {
                    break;
                }

                if (Input.GetMouseButton(0)) 
                {
                    break;
                }
                waitTime -= Time.deltaTime;
                yield return 0;
            }
        }

        yield return StartCharacterAnimation();

        // Waits until the left button is held, checking once per frame.
        yield return WaitClick();

        // The 2.3 s fade is not awaited. The transition comes 2 s after the fade starts.
        StartCoroutine(FadeManager.Instance.FadeIn(2.3f, true));

        yield return new WaitForSeconds(2.0f);

        Transition();
    }

    IEnumerator WaitClick()
    {
        while (true) 
        {
            if (Input.GetMouseButton(0)) 
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// The fixed waits add up to 22.2 s, plus a 10–50 ms stagger per entry in _playersAnim.
    /// </summary>
    IEnumerator StartCharacterAnimation()
    {
        _characterCamera.cache.enabled = true;

        Hashtable hash = new Hashtable()
        {
            {"x",20},
            {"time",3.0f},
            {"easeType",iTween.EaseType.linear}
        };

        // The camera turns for 3 s and then holds for 2 s before the enemies attack.
        iTween.RotateTo(_characterCamera.cache.gameObject, hash);

        yield return new WaitForSeconds(5.0f);

        _enemiesAnim.ForEach(x => x.cache.ChangeAnimation("ATTACK_1"));

        yield return new WaitForSeconds(0.5f);

        _playerAnim.cache.ChangeAnimation("DAMAGE_1");

        yield return new WaitForSeconds(2.0f);

        _playerAnim.cache.ChangeAnimation("ATTACK_6");

        yield return new WaitForSeconds(2.0f);

        _enemiesAnim.ForEach(x => x.cache.ChangeAnimation("DEAD"));

        yield return new WaitForSeconds(3.0f);

        // The player turns around and runs 50 units along z for 2 s. It is destroyed halfway
        // through, after 1 s.
        _playerAnim.cache.transform.Rotate(new Vector3(0, 180, 0));

        _playerAnim.cache.ChangeAnimation("RUN");

        yield return new WaitForSeconds(0.2f);

        hash = new Hashtable()
        {
            {"z",50f},
            {"time", 2.0f},
            {"easetype", iTween.EaseType.linear}
        };

        iTween.MoveTo(_playerAnim.cache.gameObject, hash);

        yield return new WaitForSeconds(1.0f);

        // After this, _playerAnim.cache must not be touched.
        Destroy(_playerAnim.cache.gameObject);

        yield return new WaitForSeconds(1f);

        foreach(var x in _playersAnim)
        {
            x.cache.ChangeAnimation("HAPPY");
            // The stagger keeps the players from starting HAPPY on the same frame.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.05f));
        }

        hash = new Hashtable()
        {
            {"z",-35.5},
            {"time", 4},
            {"easetype", iTween.EaseType.easeInSine}
        };

        iTween.MoveTo(_characterCamera.cache.gameObject, hash);

        hash = new Hashtable()
        {
            {"x",45},
            {"time", 4},
            {"easetype", iTween.EaseType.easeInSine}
        };

        iTween.RotateTo(_characterCamera.cache.gameObject, hash);

        // Text fade-in starts 0.5 s before the 4 s camera move ends.
        yield return new WaitForSeconds(3.5f);

         // iTween calls TextColorUpdate by name with alpha going from 0 to 1 over 2 s. Renaming
         // that method stops the fade without a compile error.
         hash = new Hashtable()
        {
            {"from",0},
            {"to",1},
            {"time", 2.0f},
            {"easetype", iTween.EaseType.linear},
            {"onupdate", "TextColorUpdate"},
            {"onupdatetarget", this.gameObject}
        };

        iTween.ValueTo(this.gameObject, hash);

        yield return new WaitForSeconds(4f);

        Debug.Log("finish");
    }

    private void TextColorUpdate(float alpha)
    {
        Color tmpColor = new Color(255, 255, 255, alpha);

        _endingTexts.ForEach(x => x.cache.color = tmpColor);
    }
}
