using UnityEngine;

/// <summary>
/// UV値(テクスチャ配寿)をスクロールさせるコンポーネントを切り出したスクリプト
/// </summary>
public class UVScroll : MonoBehaviour {
	public SCROLLTYPE _type;
	protected Material _mat;
    // どこに適用しているか
    public string _typeText;
	public Vector2 _scrollVec = new Vector2(0, 0);

	public virtual void Awake() {
		_mat = gameObject.GetComponent<Renderer>().material;
	}

	public virtual void Update() {
		// The offset is derived from total time rather than accumulated, so (0.1, 0) gives an
		// offset of 0.5 after 5 seconds.
		Vector2 v = _scrollVec * Time.time;

		// For any other _type, the serialized _typeText is used as the property name.
		switch (_type) {
			case SCROLLTYPE.MainTexture:
				_typeText = "_MainTex";
				break;
			case SCROLLTYPE.BumpMap:
				_typeText = "_BumpMap";
				break;
		}

		_mat.SetTextureOffset(_typeText, v);
	}

}
