using UnityEngine;
using Tez;
using UnityEngine.UI;

/// <summary>
/// 入力管理クラス
/// </summary>
public class InputManager : SingletonMonoBehaviour<InputManager> {
	const string BUTTON_CENTER = "Center";
	const string BUTTON_UP = "Up";
	const string BUTTON_DOWN = "Down";
	const string BUTTON_LEFT = "Left";
	const string BUTTON_RIGHT = "Right";

	/// <summary>
	/// Sprite paths under Resources; each is loaded as pass plus one of the names below.
	/// </summary>
	const string pass = "UI/GameScene/";
	const string none = "Ctrl_base";
	const string stay = "Ctrl_stay";
	const string door = "Ctrl_door";
	const string arrow = "Ctrl_L";
	const string sword = "Ctrl_swd_L";

	// インプットマネージャー上のUI関連
	CacheComponent<Camera> _uiCam;
	CacheComponent<Image> _centerImg;
	CacheComponent<Image> _upImg;
	CacheComponent<Image> _downImg;
	CacheComponent<Image> _leftImg;
	CacheComponent<Image> _rightImg;
	CacheGameObject _burst;
	CacheComponent<Image> _burstImg;
	public Sprite[] burstImages;

	void Start()
	{
		_uiCam = new CacheComponent<Camera>(FindType.WithTag, "UICamera", null);
		_centerImg = new CacheComponent<Image>(FindType.FindChild, BUTTON_CENTER, GameObject.FindWithTag("InputInterface").transform);
		_upImg = new CacheComponent<Image>(FindType.FindChild, BUTTON_UP, GameObject.FindWithTag("InputInterface").transform);
		_downImg = new CacheComponent<Image>(FindType.FindChild, BUTTON_DOWN, GameObject.FindWithTag("InputInterface").transform);
		_leftImg = new CacheComponent<Image>(FindType.FindChild, BUTTON_LEFT, GameObject.FindWithTag("InputInterface").transform);
		_rightImg = new CacheComponent<Image>(FindType.FindChild, BUTTON_RIGHT, GameObject.FindWithTag("InputInterface").transform);
		_burst = new CacheGameObject(FindType.FindChild, "Burst", GameObject.FindWithTag("InputInterface").transform);
		_burstImg = new CacheComponent<Image>(FindType.FindChild, "Burst", GameObject.FindWithTag("InputInterface").transform);
	}

	void Update()
	{
		// Skips UI updates until a Player exists.
		if (Player.Instance == null)
			return;

		// 操作UIの更新
		UpdateUI();
	}

	/// <summary>
	/// 操作UIの更新
	/// </summary>
	void UpdateUI()
	{
		// 上下左右ボタンの更新
		UpdateInputUISprite(InputDirection.UP, _upImg.cache);
		UpdateInputUISprite(InputDirection.DOWN, _downImg.cache);
		UpdateInputUISprite(InputDirection.LEFT, _leftImg.cache);
		UpdateInputUISprite(InputDirection.RIGHT, _rightImg.cache);

		// 怒りボタンの押し込み状態を更新
		if (false == _burst.cache.activeSelf) {
			// Threshold 8 matches the minimum burst level in
			// DungeonEventManager.ExecuteBurstAttack.
			if (Player.Instance.AngryValue >= 8) {
				_burst.cache.SetActive (true);
				// Re-showing the button resets its colour and pressed state.
				_burst.cache.GetComponent<Image> ().color = Color.white;
				_burst.cache.GetComponent<OnClickSendDirection>().IsPush = false;
			}
		} else {
			if (Player.Instance.AngryValue < 8) {
				_burst.cache.SetActive(false);
			}
		}

		// 怒りレベルの更新
		if (_burst.cache.activeSelf) {
			// One sprite per burst level; e.g. AngryValue 17 gives level 2 and burstImages[1]. The
			// array needs an entry for every reachable level.
			int angryUIImgNum = Mathf.FloorToInt(Player.Instance.AngryValue / 8);
			_burstImg.cache.sprite = burstImages [angryUIImgNum - 1];
		}

		// 中央ボタンの更新
			if (DungeonManager.Instance.AllEnemies.Count == 0 
				&& DungeonManager.Instance.TreasureBoxList.Count == 0
				&& Player.Instance.PossessionKey) {
				// Door icon under the same condition as WARP in
				// DungeonEventManager.CheckNextEventOnPlayer.
				_centerImg.cache.sprite = Resources.Load(pass + door, typeof(Sprite)) as Sprite;
			} else{
				_centerImg.cache.sprite = Resources.Load(pass + stay, typeof(Sprite)) as Sprite;
			}
	}

	void UpdateInputUISprite(InputDirection dir, Image img)
	{
		// Blocked directions show the base sprite; open ones show a sword when an enemy is there,
		// else an arrow.
		if (Player.Instance.IsTargetPath(dir)) {
			if (Player.Instance.CheckEnemy(dir)) {
				img.sprite = Resources.Load(pass + sword, typeof(Sprite)) as Sprite;
			} else {
				img.sprite = Resources.Load(pass + arrow, typeof(Sprite)) as Sprite;
			}
		} else {
			img.sprite = Resources.Load(pass + none, typeof(Sprite)) as Sprite;
		}
	}

	void Push(InputDirection direction)
	{
		// 中央に来たとき以外は移動できない方向の入力は無視する
		if (direction != InputDirection.CENTER && !Player.Instance.IsTargetPath(direction)) {
			return;
		}

		TezFSM.FindFSM("DungeonManager").FindState<DungeonInputWait>().Input(direction);
	}
}
