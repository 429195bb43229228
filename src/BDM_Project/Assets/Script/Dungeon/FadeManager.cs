using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// フェードイン、フェードアウトひとつにつき必要な処理を
/// シーン不問で使えるようにすること
/// 
/// </summary>
public class FadeManager : SingletonMonoBehaviour<FadeManager> {

	float _fadeAlpha;
	bool _isFading;
	float _fadeTextAlpha;

	CacheComponent<Text> _dungeonName;
	CacheComponent<Image> _fadeImage;

	public float FadeAlpha {
		get { return _fadeAlpha; }

		set {
			_fadeAlpha = value;
			// The overlay is always black; only its alpha changes.
			_fadeImage.cache.color = new Color(0, 0, 0, _fadeAlpha);
		}
	}

	public bool IsFading {
		get { return _isFading; }
	}

	public void Awake()
	{
		// A duplicate removes only this component; the first instance persists across scene loads.
		if (this != FadeManager.Instance) {
			Destroy(this);
			return;
		}

		// 常駐化設定
		DontDestroyOnLoad(this.gameObject);

		// 各部品キャッシュ
		_dungeonName = new CacheComponent<Text>(FindType.Find, "GameManager/UI/DungeonName", null);
		_fadeImage = new CacheComponent<Image>(FindType.Find, "GameManager/UI/Fade", null);

		_fadeImage.cache.enabled = false;
	}

	// シーンの単純遷移
	public void LoadLevel(string scene, float interval)
	{
		StartCoroutine(TransScene(scene, interval));
	}

	// シーン遷移とフェードイン、フェードアウト処理を[StartCoroutine]
	IEnumerator TransScene(string scene, float interval)
	{
		_isFading = true;
		_fadeImage.cache.enabled = true;

		float time = 0.0f;
		while (time <= interval) {
			FadeAlpha = Mathf.Lerp(0.0f, 1.0f, time / interval);
			time += Time.deltaTime;
			yield return 0;
		}
		// The loop ends before time / interval reaches 1, so the end value is set exactly.
		FadeAlpha = 1.0f;

		// This object survives the load, so the fade back in continues in the new scene.
		SceneManager.LoadScene(scene);
		
		time = 0.0f;
		while (time <= interval) {
			FadeAlpha = Mathf.Lerp(1.0f, 0.0f, time / interval);
			time += Time.deltaTime;
			yield return 0;
		}
		FadeAlpha = 0.0f;

		_fadeImage.cache.enabled = false;
		_isFading = false;
	}

	// （部屋を遷移するためのフェードイン、フェードアウトを[StartCoroutine]）
	public void LoadRoom(string floorName, float fadeoutTime, float fadeinTime, float displayTime, int dungeonSeed)
	{
		StartCoroutine(FadeLoadRoom(floorName, fadeoutTime, fadeinTime, displayTime, dungeonSeed));
	}

	// ダンジョンを遷移するためのフェードイン、フェードアウトを[StartCoroutine]
	public void LoadDungeon(string floorName, float fadeoutTime, float fadeinTime, float displayTime, int dungeonSeed, bool save = true)
	{
		StartCoroutine(FadeLoadDungeon(floorName, fadeoutTime, fadeinTime, displayTime, dungeonSeed, save));
	}

	// ダンジョンを遷移する
	IEnumerator FadeLoadDungeon(string dungeonName, float fadeoutTime, float fadeinTime, float displayTime, int dungeonSeed, bool saveJudge = true)
	{
		_fadeImage.cache.enabled = true;

		_isFading = true;
		_fadeImage.cache.enabled = true;
		_dungeonName.cache.enabled = true;

		yield return new WaitForSeconds(1.0f);
		float time = 0.0f;
		while(time <= fadeoutTime) {
			FadeAlpha = Mathf.Lerp(0.0f, 1.0f, time / fadeoutTime);
			time += Time.deltaTime;
			yield return 0;
		}
		FadeAlpha = 1.0f;

		SceneManager.LoadScene("Dungeon");
		// Waits one frame so the loaded Dungeon scene's DungeonManager exists before use.
		yield return 0;

		DungeonManager.Instance.SetDungeon(dungeonSeed);
		DungeonManager.Instance.SetBackground();

		time = 0.0f;
		// Runs alongside the hold below; the screen fade-in starts only after displayTime.
		StartCoroutine(TextFade(dungeonName, displayTime, fadeinTime));
		while(time <= displayTime) {
			time += Time.deltaTime;
			yield return 0;
		}
		
		time = 0.0f;
		while (time <= fadeinTime) {
			FadeAlpha = Mathf.Lerp(1.0f, 0.0f, time / fadeinTime);
			time += Time.deltaTime;
			yield return 0;
		}
		FadeAlpha = 0.0f;
		
		_fadeImage.cache.enabled = false;
		_dungeonName.cache.enabled = false;
		_isFading = false;

		if(saveJudge) {
			GameData.Save();
		}
	}

	// 部屋を遷移する
	IEnumerator FadeLoadRoom(string dungeonName, float fadeoutTime, float fadeinTime, float displayTime, int dungeonSeed)
	{
		// Unlike FadeLoadDungeon, the overlay stays hidden during this first second.
		yield return new WaitForSeconds(1.0f);

		_isFading = true;
		_fadeImage.cache.enabled = true;
		_dungeonName.cache.enabled = true;

		float time = 0.0f;
		while(time <= fadeoutTime) {
			FadeAlpha = Mathf.Lerp(0.0f, 1.0f, time / fadeoutTime);
			time += Time.deltaTime;
			yield return 0;
		}
		FadeAlpha = 1.0f;

		DungeonManager.Instance.SetSeed(dungeonSeed);

		time = 0.0f;
		StartCoroutine(TextFade(dungeonName, displayTime, fadeinTime));
		while(time <= displayTime) {
			time += Time.deltaTime;
			yield return 0;
		}
		
		time = 0.0f;
		while (time <= fadeinTime) {
			FadeAlpha = Mathf.Lerp(1.0f, 0.0f, time / fadeinTime);
			time += Time.deltaTime;
			yield return 0;
		}
		FadeAlpha = 0.0f;
		
		_fadeImage.cache.enabled = false;
		_dungeonName.cache.enabled = false;
		_isFading = false;

		GameData.Save();
	}

	// テロップのフェードイン、フェードアウト処理
	IEnumerator TextFade(string dungeonName, float displayTime, float fadeinTime)
	{
		Color c = _dungeonName.cache.color;
		c.a = 0.0f;
		_dungeonName.cache.text = dungeonName;
		_dungeonName.cache.color = c;

		// Half of displayTime fades the text in and half holds it; e.g. displayTime 2 and
		// fadeinTime 1 give 1 s in, 1 s hold, 0.3 s out.
		displayTime /= 2;

		float time = 0.0f;
		while(time <= displayTime) {
			_fadeTextAlpha = Mathf.Lerp(0.0f, 1.0f, time / displayTime);
			c.a = _fadeTextAlpha;
			_dungeonName.cache.color = c;
			time += Time.deltaTime;
			yield return 0;
		}

		c.a = 1.0f;
		_dungeonName.cache.color = c;

		yield return new WaitForSeconds(displayTime);

		time = 0.0f;
		// The text fades out in 30% of the screen fade-in time.
		fadeinTime *= 0.3f;
		while(time <= fadeinTime) {
			_fadeTextAlpha = Mathf.Lerp(1.0f, 0.0f, time / fadeinTime);
			c.a = _fadeTextAlpha;
			_dungeonName.cache.color = c;
			time += Time.deltaTime;
			yield return 0;
		}
		c.a = 0.0f;
		_dungeonName.cache.color = c;
	}

	// フェードイン
	public IEnumerator FadeIn(float time, bool continueFade = true)
	{
		_isFading = true;
		_fadeImage.cache.enabled = true;
		_dungeonName.cache.enabled = true;
		
		// iTween calls FadeUpdate by name each step; renaming that method stops the fade without
		// an error.
		iTween.ValueTo(gameObject, new Hashtable() {
			{"from", 0.0f},
			{"to", 1.0f},
			{"time", time},
			{"onupdate", "FadeUpdate"}
		});

		yield return new WaitForSeconds(time);
		
		// Passing false leaves the overlay and name text enabled after the tween.
		if (continueFade) {
			_fadeImage.cache.enabled = false;
			_dungeonName.cache.enabled = false;
			_isFading = false;
		}
	}
	
	// フェードアウト
	public IEnumerator FadeOut(float time)
	{
		_isFading = true;

		_fadeImage.cache.enabled = true;
		_dungeonName.cache.enabled = true;
		
		iTween.ValueTo(gameObject, new Hashtable() {
			{"from", 1.0f},
			{"to", 0.0f},
			{"time", time},
			{"onupdate", "FadeUpdate"}
		});

		yield return new WaitForSeconds(time);
		
		_fadeImage.cache.enabled = false;
		_dungeonName.cache.enabled = false;
		
		_isFading = false;
	}

	// フェードイン、フェードアウト時フェード要素を更新
	public void FadeUpdate(float a) {
		FadeAlpha = a;
	}
}
