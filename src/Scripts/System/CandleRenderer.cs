using UnityEngine;
using System.Collections;

/// <summary>
/// CandleParticle用スクリプト 
/// 最初表示したときに白い線が表示されるため最初は非表示
/// </summary>
public class CandleRenderer : MonoBehaviour {

	ParticleSystemRenderer _sys;
	
	// Use this for initialization
	void Start () {
		_sys = GetComponent<ParticleSystemRenderer>();
		StartCoroutine( EnableRenderer() );
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	IEnumerator EnableRenderer()
	{
		// The renderer starts disabled, so the white line shown on the first frame stays hidden
		// for 1 s.
		yield return new WaitForSeconds(1);
		_sys.enabled = true;
	}
}
