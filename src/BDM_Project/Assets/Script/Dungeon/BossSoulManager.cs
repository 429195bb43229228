using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Places collected boss souls into up to SOUL_MAX sockets named Socket1 to Socket10 under this
/// object; _soulCount is the index of the next free socket.
/// </summary>
public class BossSoulManager : SingletonMonoBehaviour<BossSoulManager> {
	const int SOUL_MAX = 10;
	const float _socketRadius = 100.0f;

	CacheComponent<Camera> _uiCam;
	RectTransform _rectTransform;
	CacheGameObject[] _sockets;
	List<GameObject> _souls;
	int _soulCount;
	public GameObject _socketBase;
	public float _offSet;

	void Start () 
	{
		_uiCam = new CacheComponent<Camera>(FindType.WithTag, "UICamera", null);
		_soulCount = 0;
		_souls = new List<GameObject>();

		_sockets = new CacheGameObject[SOUL_MAX];
		for (int i = 0; i < SOUL_MAX; i++) {
			_sockets[i] = new CacheGameObject(FindType.FindChild, "Socket" + (i + 1), transform);
		}
	}

	/// <summary>
	/// num must not exceed SOUL_MAX, since only that many sockets exist. Example: num 4 with
	/// _offSet 0 puts sockets at 0, 90, 180 and 270 degrees, 100 units from the base.
	/// </summary>
	public void SetSockets(int num) {
		float angleStep = 360.0f / num;
		for (int i = 0; i < num; i++) {
			RectTransform rt = _sockets [i].cache.transform as RectTransform;
			RectTransform cent = _socketBase.transform as RectTransform;
			float angle = angleStep * i + _offSet;

			rt.anchoredPosition = cent.anchoredPosition + (new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) * _socketRadius);
		}
	}

	public void AddSoul(int num) {
		// Fills sockets from _soulCount up to num; a num at or below _soulCount does nothing.
		int loop = num - _soulCount;
		for (int i = 0; i < loop; i++) {
			GameObject soul = _sockets [_soulCount].cache.transform.FindChild ("Soul").gameObject;
			Vector3 pos = _sockets [_soulCount].cache.transform.position;
			soul.transform.position = pos;
			_soulCount++;
		}
	}

	// 取ったボスコアを取得した順にソケットにセットする
	public void AddSoul(GameObject soulObject) {
		GameObject soul = _sockets [_soulCount].cache.transform.FindChild ("Soul").gameObject;

		// ボスコアオブジェクトのワールド座標を変換してUIコンポーネントの座標へ変換する
		Vector2 localPoint = Vector2.zero;
		Vector2 screenPoint = Camera.main.WorldToScreenPoint(soulObject.transform.position);
		RectTransformUtility.ScreenPointToLocalPointInRectangle (_sockets[_soulCount].cache.GetComponent<RectTransform>(), screenPoint, _uiCam.cache, out localPoint);

		soul.transform.localPosition = localPoint;
		// Must start before _soulCount++ below: the coroutine reads its target socket before its
		// first yield.
		StartCoroutine(SoulAnimation(soul));
		_souls.Add (soul);

		_soulCount++;
	}

	// ソケットにセットするボスコアをリセット
	public void ResetBossSoul() {
		// ソケットにセットするボスコアをリセット
		_soulCount = 0;
	}

	// ボスコアアニメーション
	IEnumerator SoulAnimation(GameObject soul) {
		// ソケットのワールド座標を先に取得しておく
		Vector3 targetSocket = _sockets [_soulCount].cache.transform.position;

		// 経過時間待機後、スタートアニメーション開始
		yield return new WaitForSeconds (0.7f);

		// スタートアニメーション開始時にワールド座標取得
		Vector3 soulDefPos = soul.transform.position;

		// スタートアニメーション
		float totalTime = 0.5f;
		float t = 0.0f;
		while (t < totalTime) {
			// The lerp ends before t / totalTime reaches 1, so the position is snapped after the
			// loop.
			soul.transform.position = Vector3.Lerp(soulDefPos, targetSocket, (t / totalTime));
			t += Time.deltaTime;
			yield return 0;
		}

		// 座標を強制セット
		soul.transform.position = targetSocket;
	}
}
