using UnityEngine;

public class OnClickSendDirection : MonoBehaviour {
    //合図の送り手側は
	public InputDirection dir;

    private UnityEngine.UI.Button btn;

    private UnityEngine.UI.Image _image;

    UnityEngine.EventSystems.EventTrigger eventtrigger;

    bool _isPush;
    public bool IsPush
    {
        get { return _isPush; }
        set { _isPush = value; }
    }

    // Use this for initialization
    void Start()
    {
        _isPush = false;
        _image = GetComponent<UnityEngine.UI.Image>();
    }

    // Update is called once per frame
    void Update()
    {
        // ボタンが押されている間は入力情報を渡す
        if (IsPush)
        {
            // Input is sent every frame while held, not once per press.
            SingletonMonoBehaviour<DungeonEventManager>.Instance.InputReceive(dir);
        }
    }

    // 押された
    public void Push()
    {
        // Only Release clears this flag, so a press without a matching Release keeps sending input
        // every frame.
        _isPush = true;
        // ボタンの色を押していることがわかる色に
        _image.color = Color.gray;
    }

    // 離れた
    public void Release()
    {
        _isPush = false;
        // ボタンの色を通常の色に戻す
        _image.color = Color.white;
    }
}
