using UnityEngine;

// HP表示
public class HitpointText : MonoBehaviour {

    const int _displayPlace = 3;
    UnityEngine.UI.Text _text;

    void Awake()
    {
        _text = GetComponent<UnityEngine.UI.Text>();
    }

    // 現在と最大HPを表示させてる
    public void UpdateText(int max, int current)
    {
        string maxText = string.Empty + max;

        // スペースを開始し
        if (_displayPlace + 1 > maxText.Length)
        {
            while (_displayPlace + 1 > maxText.Length)
            {
                maxText = " " + maxText;
            }
        }


        string currentText = string.Empty + current;

        // スペースを開始し
        if (_displayPlace + 1 > currentText.Length)
        {
            while (_displayPlace + 1 > currentText.Length)
            {
                currentText = " " + currentText;
            }
        }

        // For 35 of 120 this gives "HP   35 /  120".
        _text.text = "HP " + currentText + " / " + maxText;
    }
}
