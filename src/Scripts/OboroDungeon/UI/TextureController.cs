using UnityEngine;
using System.Collections;

/// <summary>
/// テクスチャ操作用コントローラ (テクスチャの透明度調整)
/// </summary>
public class TextureController : MonoBehaviour {
	private const string SHADER_COLOR = "_Color";
	private Color _color;
	private Renderer _renderer;

	private bool _isFading;
	private bool _isDisplaying;

	public bool IsFading {
		get { return _isFading; }
	}
	public bool IsDisplaying {
		get { return _isDisplaying; }
	}


	void Awake()
	{
		_renderer = this.gameObject.GetComponent<Renderer>();  
		// Reading .material gives this renderer its own material instance. The fades change only
		// the alpha of this copy, so RGB stays as read here.
		_color = _renderer.material.GetColor(SHADER_COLOR);

	}

	// フェードイン操作
	public void Fadein(float fadeTime, float waitTime) {
		// Each call starts an independent coroutine, so overlapping fades all write alpha every
		// frame until each finishes.
		StartCoroutine(TextureFadein(fadeTime, waitTime));

	}

	// フェードアウト操作
	public void Fadeout(float fadeTime, float waitTime) {
		StartCoroutine(TextureFadeout(fadeTime, waitTime));
	}

	// フェードイン
	public void Fadein(float fadeTime) {
		StartCoroutine(TextureFadein(fadeTime, 0.0f));
		
	}	

	// フェードアウト
	public void Fadeout(float fadeTime) {
		StartCoroutine(TextureFadeout(fadeTime, 0.0f));
	}


    // 一時的な表示
	public void TemporaryDisplay(float fadeinTime, float displayTime, float fadeoutTime) {
		StartCoroutine(TextureTemporaryDisplay(fadeinTime, displayTime, fadeoutTime));
	}

    // (フェードイン→表示→フェードアウト)するコルーチン
	IEnumerator TextureTemporaryDisplay(float fadeinTime, float displayTime, float fadeoutTime) {
		// This stays true through fade-in, hold and fade-out; the nested fades also set and clear
		// _isFading.
		_isDisplaying = true;

		// フェードイン
		yield return StartCoroutine(TextureFadein(fadeinTime, 0.0f));
		// 表示時間
		yield return new WaitForSeconds(displayTime);
		// フェードアウト
		yield return StartCoroutine(TextureFadeout(fadeoutTime, 0.0f));

		_isDisplaying = false;
	}

	// フェードインを行うコルーチン
	IEnumerator TextureFadein(float fadeTime, float waitTime) {
		// _isFading is cleared by whichever running fade finishes first.
		_isFading = true;
		// 時間
		float time = 0f;
		// 透明度
		float fadeAlpha = 0f;

		yield return new WaitForSeconds(waitTime);

		while (time <= fadeTime) {
			// With fadeTime 0 the body runs once with 0/0, and the alpha set after the loop is
			// what remains.
			fadeAlpha = Mathf.Lerp(0f, 1f, (time / fadeTime));
			time += Time.deltaTime;
			_color.a = fadeAlpha;
			_renderer.material.SetColor(SHADER_COLOR, _color);
			yield return null;
		}
		_color.a = 1f;
		_renderer.material.SetColor(SHADER_COLOR, _color);
		_isFading = false;

    }

	// フェードアウト
	IEnumerator TextureFadeout(float fadeTime, float waitTime) {
		_isFading = true;
		// 時間
		float time = 0f;
		// 透明度
		float fadeAlpha = 0.5f;

		yield return new WaitForSeconds(waitTime);

		while (time <= fadeTime) {
			fadeAlpha = Mathf.Lerp(1f, 0f, (time / fadeTime));
			time += Time.deltaTime;
			_color.a = fadeAlpha;
			_renderer.material.SetColor(SHADER_COLOR, _color);
			yield return 0;
		}
		_color.a = 0f;
		_renderer.material.SetColor(SHADER_COLOR, _color);
		_isFading = false;

	}


}
