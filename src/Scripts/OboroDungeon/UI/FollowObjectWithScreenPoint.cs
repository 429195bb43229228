using UnityEngine;

// オブジェクトをスクリーン座標経由で追従させる
public class FollowObjectWithScreenPoint : MonoBehaviour {
    CacheComponent<Camera> _cam;

	void Start () {
        _cam = new CacheComponent<Camera>(FindType.WithTag, "UICamera");
	}

    /// <summary>
    /// The target's screen point from the main camera keeps its depth as z, which the UI camera
    /// uses as distance before z is forced to 0.
    /// </summary>
    public void Follow(GameObject fukidashi)
    {
        // カメラを使ってスクリーン座標に変換
        Vector3 pos = Camera.main.WorldToScreenPoint(fukidashi.transform.position);
        // スクリーン座標をUIカメラを使ってワールド座標に変換
        Vector3 uposition = _cam.cache.ScreenToWorldPoint(pos);
        //座標をZ=0に固定
        uposition.z = 0;

        // 位置を代入する //
        this.transform.position = uposition;
	}
}
