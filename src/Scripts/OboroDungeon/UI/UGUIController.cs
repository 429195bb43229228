using UnityEngine;
using System.Collections;
using UnityEngine.UI;

// 操作情報
public class UGUIController : MonoBehaviour {

	// 表示対象Graphic
	public Graphic _graphic;

	void Start () {
		// A Graphic assigned in the inspector takes priority; otherwise the one on this object is
		// used.
		if(_graphic == null) {
			_graphic = GetComponent<Graphic>();
		}
	}
	
	// フェードイン
	public void Fadein(float fadeTime) {
		StartCoroutine(ExecFadein(fadeTime));
	}

	// フェードアウト
	public void Fadeout(float fadeTime) {
		StartCoroutine(ExecFadeout(fadeTime));
	}

	// (一時的)表示
	public void TemporaryDisplay(float fadeinTime, float displayTime, float fadeoutTime) {
		StartCoroutine(TextureTemporaryDisplay(fadeinTime, displayTime, fadeoutTime));
	}


	// (一時的)表示
	IEnumerator TextureTemporaryDisplay(float fadeinTime, float displayTime, float fadeoutTime) {
		// Each step is awaited, so the whole display takes about fadeinTime + displayTime +
		// fadeoutTime.
		yield return StartCoroutine(ExecFadein(fadeinTime));
		yield return new WaitForSeconds(displayTime);
		yield return StartCoroutine(ExecFadeout(fadeoutTime));
	}

	// フェードイン
	IEnumerator ExecFadein(float fadeTime) {
		float time = 0f;
		float alpha = 0f;
		// Only alpha changes; RGB is kept from the Graphic's color at the start of the fade.
		Color c = _graphic.color;
		// The last step can stop short of 1, so alpha is forced to exactly 1 after the loop.
		while (time <= fadeTime) {
			alpha = Mathf.Lerp(0f, 1f, (time / fadeTime));
			time += Time.deltaTime;
			c.a = alpha;
			_graphic.color = c; 
			yield return 0;
		}
		c.a = 1f;
		_graphic.color = c;
	}

	// フェードアウト
	IEnumerator ExecFadeout(float fadeTime) {
		float time = 0f;
		float alpha = 0f;
		Color c = _graphic.color;
		while (time <= fadeTime) {
			alpha = Mathf.Lerp(1f, 0f, (time / fadeTime));
			time += Time.deltaTime;
			c.a = alpha;
			_graphic.color = c;
			yield return 0;
		}
		c.a = 0f;
		_graphic.color = c;
	}
}
