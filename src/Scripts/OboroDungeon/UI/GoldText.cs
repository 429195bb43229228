using UnityEngine;

// ゴールドテキスト
public class GoldText : MonoBehaviour {
    const int _displayPlace = 4;
    TextMesh _textmesh;

    void Awake()
    {
        _textmesh = GetComponent<TextMesh>();
    }

    // 所持ゴールドを表示させてる
    public void UpdateText(int current)
    {
        // ゴールド
        string goldText = "x" + current;

        // スペース空ける
        while (goldText.Length <= _displayPlace)
        {
            // The text is padded on the left to at least 5 characters, so 42 becomes "  x42".
            goldText = " " + goldText;
        }

        _textmesh.text = goldText;
    }
}
