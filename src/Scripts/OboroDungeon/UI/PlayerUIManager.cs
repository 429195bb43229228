using UnityEngine;

public class PlayerUIManager : MonoBehaviour {
    const string PASS_HPGAUGE = "Gauge/HP_gauge_01";
    const string PASS_HP_TEXT = "HP/HP";
    const string PASS_HP_MAX = "HP/Max";
    const string PASS_HP_CURRENT = "HP/Current";
    const string PASS_ANGRY_GAUGE = "Furys";

    [SerializeField]
    PanelGauge _gauge;
    [SerializeField]
    SpriteFont _hpText;
    [SerializeField]
    SpriteNumber _hpMax;
    [SerializeField]
    SpriteNumber _hpCurrent;
    [SerializeField]
    SpriteFont _slash;
    [SerializeField]
    FuryGauge _angry;
    
    // Use this for initialization
    void Start () {
        _hpText.text = "HP";
        _slash.text = "/";
    }
    
    /// <summary>
    /// Values are compared with the ints stored last time, so any fractional currentValue counts as
    /// changed and restarts the gauge animation.
    /// </summary>
    public void UpdateHitPoint(float maxValue, float currentValue) {
        // 最大値 = HPの最大值
        if (maxValue != _hpMax.Value || _hpCurrent.Value != currentValue)
        {
            _gauge.UpdateGauge(maxValue, currentValue);
        }
        // Stored values are truncated toward zero.
        _hpMax.Value = (int)maxValue;
        _hpCurrent.Value = (int)currentValue;
    }

    public void UpdateFuryGauge(int angryValue)
    {
        _angry.UpdateGauge(angryValue);
    }
}
