using UnityEngine;

/// <summary>
/// Keeps the text at its spawn x and z and moves it only up and down, then removes it after a fixed
/// delay.
/// </summary>
public class EffectDamageTextMove : MonoBehaviour
{
	private Bezier _bezier;
	private Vector3 _initLocalPos;

	// Use this for initialization
	void Awake ()
	{
		_initLocalPos = transform.position;
	}

	void Start()
	{
		t = 0f;
		Vector3 start = transform.position;
		Vector3 middle = start + (Vector3.up * 2.5f);
		Vector3 end = start + (Vector3.up * 3f);
		Vector3 endControl = start + (Vector3.up * 0.3f);

		_bezier = new Bezier(start, middle, end, endControl);
	}

	float t;
	float totalTime = 0.5f;

	float destroyTime = 1;

	// Update is called once per frame
	void Update () {
		// The curve also sets x and z, but both are replaced with the Awake position, so only the
		// height follows the curve.
		Vector3 newPosition = _bezier.GetPointAtTime (t);
		newPosition.x = _initLocalPos.x;
		newPosition.z = _initLocalPos.z;

		transform.position = newPosition;

		if(t < 1)
		{
			// t goes from 0 to 1 over totalTime (0.5 s). After that the text holds at the end
			// point for destroyTime (1 s).
			t += Time.deltaTime / totalTime;
		}
		else
		{
			// 終点で壊す
			t = 1;

			destroyTime -= Time.deltaTime;
			if (destroyTime <= 0)
			{
				// 消すならこのくらいの秒数を設定してください
				Destroy (gameObject);
			}

		}
	}
}
