using UnityEngine;

// 怒り値を表示するゲージ
public class FuryGauge : MonoBehaviour {

	// 怒り値レベル(1～3の振り幅)
	private int level;

	// 怒りゲージを更新
	public void UpdateGauge(int angryValue) {
		// 8で割るとレベルが明らかになる
		level = Mathf.FloorToInt(Player.Instance.AngryValue / 8);

		// レベルが変わっているパーツはすべて消して
		for (int i = 1; i <= 3; i++) {
			// The level comes from Player.Instance.AngryValue rather than the angryValue argument.
			// For 19, integer division gives level 2 and the remainder 3 lights children "1" to
			// "3".
			if (i != level) {
				transform.FindChild("Burst_icon_00" + i).gameObject.SetActive(false);
			}
		}

		// レベルごとの特有のパーツを消して表示する
		for (int i = 1; i < 8; i++) {
			transform.FindChild(i.ToString()).gameObject.SetActive((Player.Instance.AngryValue % 8) >= i);
		}

		// レベルイラストを表示
		if (level >= 1) {
			transform.FindChild("Burst_icon_00" + level).gameObject.SetActive(true);
		}
	}

}
