using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scripted ending: enemies attack, the player counters and runs off, the rest cheer, the camera
/// tilts down and the thanks text fades in.
/// </summary>
public class EndingDebug : MonoBehaviour
{
	List<CacheComponent<AnimationController>> _enemiesAnim;
	CacheComponent<AnimationController> _playerAnim;
	List<CacheComponent<AnimationController>> _playersAnim;
    List<CacheComponent<Text>> _endingTexts;
	CacheComponent<Camera> _characterCamera;

	// Use this for initialization
	void Start ()
	{
		_enemiesAnim = CacheComponent<AnimationController>.FindAllInChildren("Enemies");
		_playersAnim = CacheComponent<AnimationController>.FindAllInChildren("Players");
        _endingTexts = CacheComponent<Text>.FindAllInChildren("ThanksForPlaying");
		_playerAnim = new CacheComponent<AnimationController>(FindType.Find, "Player");
		_characterCamera = new CacheComponent<Camera>(FindType.Find, "CharacterCamera");
		StartCoroutine(StartCharacterAnimation());
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	private IEnumerator StartCharacterAnimation()
	{
		// Timeline: attack, then damage after 0.5 s, counter after 2 s, enemies die after 2 s, and
		// the run-off after 3 s.
		_enemiesAnim.ForEach(x => x.cache.ChangeAnimation("ATTACK_1"));
		yield return new WaitForSeconds(0.5f);
		_playerAnim.cache.ChangeAnimation("DAMAGE_1");
		yield return new WaitForSeconds(2.0f);
		_playerAnim.cache.ChangeAnimation("ATTACK_6");
		yield return new WaitForSeconds(2.0f);
		_enemiesAnim.ForEach(x => x.cache.ChangeAnimation("DEAD"));
		yield return new WaitForSeconds(3f);

		//走り去る
		_playerAnim.cache.transform.Rotate(new Vector3(0, 90, 0));
		_playerAnim.cache.ChangeAnimation("RUN");
		yield return new WaitForSeconds(0.2f);
		Hashtable hash = new Hashtable();
		hash.Add("x", 20f);
		hash.Add("time", 2f);
		hash.Add("easetype", iTween.EaseType.linear);
		// Moves to world x 20 over 2 s. The player is destroyed after 1 s, halfway along.
		iTween.MoveTo(_playerAnim.cache.transform.gameObject, hash);
		yield return new WaitForSeconds(1f);
		Destroy(_playerAnim.cache.gameObject);
		yield return new WaitForSeconds(1f);

		//全キャラクターをジャンプさせる
		foreach (var x in _playersAnim)
		{
			x.cache.ChangeAnimation("HAPPY");
            // A short random gap between characters keeps their jumps out of step.
            yield return new WaitForSeconds(Random.Range(0.01f, 0.05f));
        }

		//注目させるように下に下ろす
		hash = new Hashtable();
		// Camera move and rotation both last 4 s. The text fade starts after 3.5 s, so the two
		// overlap.
		hash.Add("z", -35.5);
		hash.Add("time", 4);
		hash.Add("easetype", iTween.EaseType.easeInSine);
		iTween.MoveTo(_characterCamera.cache.gameObject, hash);

		hash = new Hashtable();
		hash.Add("x", 45);
		hash.Add("time", 4);
		hash.Add("easetype", iTween.EaseType.easeInSine);
		iTween.RotateTo(_characterCamera.cache.gameObject, hash);

		yield return new WaitForSeconds(3.5f);

		hash = new Hashtable();
		hash.Add("from", 0);
		hash.Add("to", 1);
		hash.Add("time", 2f);
		hash.Add("easetype", iTween.EaseType.linear);
		// iTween calls TextColorUpdate by name with the tweened 0 to 1 value, so renaming that
		// method stops the fade.
		hash.Add("onupdate", "TextColorUpdate");
		hash.Add("onupdatetarget", this.gameObject);
		iTween.ValueTo(this.gameObject, hash);

		yield return new WaitForSeconds(2.0f);
		Debug.Log("finish");
    }

    void TextColorUpdate(float alpha)
    {
		// Only alpha changes during the fade.
		Color color = new Color(255, 255, 255, alpha);
		_endingTexts.ForEach(x => x.cache.color = color);
	}
}
