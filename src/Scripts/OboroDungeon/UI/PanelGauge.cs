using UnityEngine;
using System.Collections;

public class PanelGauge : MonoBehaviour {
    GameObject _gaugePanel;
    float _initialSizeX;
    float _initialPosX;
    // 実行中のゲージ更新のコルーチン
    Coroutine _animateUpdateGauge;


    void Start()
    {
        _gaugePanel = gameObject;
        // The full scale and position are read once; every later fill is relative to them.
        _initialSizeX = _gaugePanel.transform.localScale.x;
        _initialPosX = _gaugePanel.transform.localPosition.x;
    }

    public void UpdateGauge(float maxValue, float value)
    {
        // A new update stops the running one, and the next animation starts from wherever the
        // panel was left.
        if (_animateUpdateGauge != null)
        {
            StopCoroutine(_animateUpdateGauge);
        }
        _animateUpdateGauge = StartCoroutine(AnimateUpdateGauge(maxValue, value));
    }

    IEnumerator AnimateUpdateGauge(float maxValue, float value)
    {
        _gaugePanel = gameObject;

        // 現在のスケール
        Vector3 currentscale = _gaugePanel.transform.localScale;
        // 変更後のスケール
        Vector3 newscale = currentscale;
        // (x軸方向に)スケールを変更
        newscale.x = _initialSizeX * (value / maxValue);

        // 現在の座標
        Vector3 currentpos = _gaugePanel.transform.localPosition;
        // 変更後の座標
        Vector3 newpos = currentpos;
        // For value 30 of 120 with _initialSizeX 2, the scale becomes 0.5 and x shifts by (0.25 -
        // 1) * 10 = -7.5.
        float addPosX = ((newscale.x / _initialSizeX) - 1.0f) * (5.0f * _initialSizeX);
        newpos.x = _initialPosX + addPosX;


        // 更新処理の実行時間
        float time = 1f;
        // 実行時間
        float t = 0f;

        // t0から更新処理時間tが経過するかしないかでスケール更新し続け
        while (t <= time)
        {
            // t advances before the Lerp, and Lerp clamps t / time to 1, so the last frame lands
            // exactly on the target.
            t += Time.deltaTime;
            // ゲージスケール
            _gaugePanel.transform.localScale = Vector3.Lerp(currentscale, newscale, t / time);
            _gaugePanel.transform.localPosition = Vector3.Lerp(currentpos, newpos, t / time);


            yield return 0;
        }
    }
}
