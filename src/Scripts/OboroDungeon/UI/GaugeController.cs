using UnityEngine;
using System.Collections;

/// <summary>
/// A world-space gauge that tracks a target through the UI camera. Unless _isActiveAlways, it is
/// visible only while an animated update runs.
/// </summary>
public class GaugeController : MonoBehaviour {
    GameObject _target;
    [SerializeField]GameObject _gaugeForward, _gaugeForward_back;
    [SerializeField]GameObject _gaugeBackground;

    bool _gaugeActive = false;

    MeshRenderer[] _gaugeMesh;

    float _initialSizeX, _initialPosX;

    [SerializeField] bool _isActiveAlways;

    CacheComponent<Camera> _uiCamera;

    // Gauge自身のScale.x
    float _defaultSize;

    // 実行中のゲージ更新アニメーション
    Coroutine _updateGaugeAnimation;

    void Awake()
    {
        _uiCamera = new CacheComponent<Camera>(FindType.WithTag, "UICamera");
        // Every MeshRenderer below this object is collected, so showing and hiding toggles all
        // gauge parts together.
        _gaugeMesh = GetComponentsInChildren<MeshRenderer>();
        _gaugeActive = false;
        _defaultSize = transform.localScale.x;

        // The full-size scale and x of the front bar. Every fill is computed relative to these, so
        // they are read before any update.
        _initialSizeX = _gaugeForward.transform.localScale.x;
        _initialPosX = _gaugeForward.transform.localPosition.x;

        if (!_isActiveAlways)
        {
            DeActiveMesh();
        }
    }

    void Update()
    {
        // Targetが存在していないか、ゲージ更新中でなければ更新しない
        if ((_target == null) || (_gaugeActive == false))
        {
            return;
        }

        SetTargetPosition();
        SetSize();
    }

    void ActiveMesh()
    {
        System.Array.ForEach(_gaugeMesh, m => { m.enabled = true; });
    }

    void DeActiveMesh()
    {
        System.Array.ForEach(_gaugeMesh, m => { m.enabled = false; });
    }


    public void SetTarget(GameObject obj)
    {
        _target = obj;

        // Parenting follows the target, but Update still overwrites the position from the screen
        // projection while active.
        transform.parent = obj.transform;
    }

    // カメラからの距離に応じて
    void SetSize()
    {
        // カメラとTarget(自分)の距離
        float dis = Vector3.Distance(_target.transform.position, Camera.main.transform.position);
        // カメラから近いとき大きくしたい
        float value = _defaultSize + ((1f - (dis / 110)) * (_defaultSize * 1.5f));
        // The scale grows as the camera approaches. At distance 0 it is 2.5 times _defaultSize, at
        // 110 exactly _defaultSize, and it reaches 0 near 183.
        transform.localScale = new Vector3(value, value, value);
    }

    public void UpdateGauge(float maxValue, float currentValue, bool animating = true)
    {
        if (animating)
        {
            if (_updateGaugeAnimation != null)
            {
                // Stopping the old coroutine leaves the meshes shown and _gaugeActive true; the
                // new coroutine clears them when it ends.
                StopCoroutine(_updateGaugeAnimation);
            }
            _updateGaugeAnimation = StartCoroutine(UpdateGaugeAnimation(maxValue, currentValue));
        }
        else
        {
            Vector3 scale = _gaugeForward.transform.localScale;
            Vector3 newscale = scale;
            // The instant path changes only the front bar; the back bar, visibility and
            // _gaugeActive stay as they are, and currentValue is not clamped at 0 here.
            newscale.x = _initialSizeX * (currentValue / maxValue);
            _gaugeForward.transform.localScale = newscale;

            Vector3 currentpos = _gaugeForward.transform.localPosition;
            Vector3 newpos = currentpos;
            // Shrinking moves the bar by (ratio - 1) * 5 * _initialSizeX, which keeps one end
            // fixed for a mesh 10 units wide at scale 1. Half fill with size 1 moves x by -2.5.
            float addPosX = ((newscale.x / _initialSizeX) - 1.0f) * (5.0f * _initialSizeX);
            newpos.x = _initialPosX + addPosX;
            _gaugeForward.transform.localPosition = newpos;
        }
    }
    #region
    IEnumerator UpdateGaugeAnimation(float maxValue, float currentValue)
    {
        // While this is true, Update keeps repositioning and resizing the gauge every frame.
        _gaugeActive = true;
        // 怒りゲージ(HPゲージ)が0未満になったら0にする
        if (currentValue < 0)
        {
            currentValue = 0;
        }
        ActiveMesh();
        // The gauge is positioned at once so its first visible frame is not at a stale spot.
        SetTargetPosition();

        // 現在のスケール
        Vector3 size = _gaugeForward.transform.localScale;
        // 変更するスケール
        Vector3 newSize = size;
        // 現在の怒り量/最大量をスケールの大きさを求めるためのローカルスケールへ代入
        newSize.x = _initialSizeX * (currentValue / maxValue);
        // 現在のスケールを代入
        _gaugeForward.transform.localScale = newSize;
        

        // 現在のポジション
        Vector3 currentpos = _gaugeForward.transform.localPosition;
        // 変更するポジション
        Vector3 newpos = currentpos;
        // 変更するポジションの変更量
        float addPosX = ((newSize.x / _initialSizeX) - 1.0f) * (5.0f * _initialSizeX);
        // 初期値X座標に上記の量を足す
        newpos.x = _initialPosX + addPosX;
        // 新しい座標を代入
        _gaugeForward.transform.localPosition = newpos;

        yield return new WaitForSeconds(0.2f);
        // 0.2秒間待機

        
        // First側が0.2秒後に徐々に縮んでくる表現
        float t = 0f;
        float totalTime = 1f;       //  アニメーションの総時間
        // The back bar interpolates from the front bar's old scale, not its own, but from its own
        // current position to the front bar's new x.
        currentpos = _gaugeForward_back.transform.localPosition;    // 現在の座標
        newpos = currentpos;        // 変更する座標
        newpos.x = _initialPosX +addPosX;   // 変更座標にずれ量を足す

        while (t < totalTime)
        {
            _gaugeForward_back.transform.localScale = Vector3.Lerp(size,newSize, t/totalTime);
            _gaugeForward_back.transform.localPosition = Vector3.Lerp(currentpos, newpos, t/totalTime);
            t += Time.deltaTime;
            yield return 0;
        }

        _gaugeForward_back.transform.localScale = newSize;      // 現在のスケールに変化
        _gaugeForward_back.transform.localPosition = newpos;    // 現在の座標に変化
        
        yield return new WaitForSeconds(0.5f);
        // 0.5秒間待機

        DeActiveMesh();
        // Clearing this stops Update from following the target until the next animated update.
        _gaugeActive = false;
        yield break;
    }
    #endregion

    void SetTargetPosition()
    {
        // UIカメラがキャラを向いている事に合わせている
        transform.rotation = Quaternion.identity;

        // キャラの位置をスクリーン座標に変換する
        Vector3 pos = Camera.main.WorldToScreenPoint(_target.transform.position);
        // ここでの座標はZ無関係
        pos.z = 0f;
        // スクリーン座標からUIカメラ上の位置を算出
        Vector3 uposition = _uiCamera.cache.ScreenToWorldPoint(pos);
        // 上に移動
        uposition.y += 1;
        // カメラの方に寄せる
        uposition.z = 2;
        // With pos.z 0 the point lies on the UI camera's plane; only x and y are kept before z is
        // set to 2.
        transform.position = uposition;
    }
}
