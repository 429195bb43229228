using UnityEngine;
using UnityEngine.UI;

//--------------------------------------------------
//デバッグメニューを開かせる機能
//--------------------------------------------------

public class OpenCloseButton : MonoBehaviour {
	//--------------------------------------------------
	//インスペクタから操作する変数
	//--------------------------------------------------
	public GameObject _panel;	// 開く対象のpanel

	//--------------------------------------------------
	//フィールド変数
	//--------------------------------------------------
	bool _open;                // 開閉判定用
	Text _text;				   // ボタンのテキスト参照用

	//--------------------------------------------------
	//関数
	//--------------------------------------------------

	/// <summary>
	/// 初期化処理
	/// </summary>
	void Start() {
		_open = false;                          // 開いているか開いていないか
		_text = transform.FindChild("Text").GetComponent<Text>();
		// The panel starts hidden whatever its scene state, matching _open being false.
		_panel.SetActive(false);
	}

	/// <summary>
	/// ボタンを押したときにパネルの表示を行う
	/// </summary>
	public void PushButton() {
		_open = !_open;

		// The label names what the next press does: "Close" while open, "Debug" while closed.
		if (_open) {
			_text.text = "Close";
			_panel.SetActive(true);
		} else {
			_text.text = "Debug";
			_panel.SetActive(false);
		}
	}
}
