using UnityEngine;

// Sliderで表示するゲージ
public class UGuiGaugeController : MonoBehaviour {
	
	UnityEngine.UI.Slider _slider = null;
	
	void Start () {
		_slider = GetComponent<UnityEngine.UI.Slider>();

	}
	
	public void UpdateGauge(float maxValue, float currentValue) {
		  
		// The slider value is the fraction currentValue / maxValue, so 30 of 120 sets it to 0.25.
		float t = currentValue / maxValue;
		_slider.value = t;

	}
}
