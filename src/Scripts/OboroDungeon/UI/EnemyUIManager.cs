using UnityEngine;
using System.Collections;

// 敵UIを管理するクラス
public class EnemyUIManager : MonoBehaviour {
    [SerializeField]
    MeshRenderer _hpGauge;
    [SerializeField]
    MeshRenderer _hpGaugeBack;
    // HPゲージのPanelGauge
    CacheComponent<PanelGauge> _panelGauge;
    // 表示中のゲージのコルーチン
    Coroutine _activeGauge;
    
    void Awake()
    {
        _panelGauge = new CacheComponent<PanelGauge>(FindType.Transform, string.Empty, _hpGauge.transform);
		// Both renderers start hidden until the first UpdateGauge call.
		DeactiveMesh();
	}

    // 体力バーを更新
    public void UpdateGauge(float maxValue, float currentValue)
    {
        // Restarting the coroutine means each new update restarts the two-second timer, so an
        // earlier call cannot hide the gauge early.
        if (_activeGauge != null)
        {
            StopCoroutine(_activeGauge);
        }
        _activeGauge = StartCoroutine(ActiveGauge(maxValue, currentValue));
    }
    
    // ゲージ表示(一定時間後に非表示へ)
    IEnumerator ActiveGauge(float maxValue, float currentValue)
    {
        ActiveMesh();
        if (_panelGauge.cache == null && SingletonMonoBehaviour<DungeonManager>.Instance.onDebug)
        {
            Debug.Log("青鬼じゃないかな");
        }
        // The renderers are shown even when no PanelGauge was found; only the fill update is
        // skipped then.
        if (_panelGauge.cache != null)
        {
            _panelGauge.cache.UpdateGauge(maxValue, currentValue);
        }

        yield return new WaitForSeconds(2.0f);
		DeactiveMesh();
    }

    // メッシュレンダラを非表示化
    void DeactiveMesh()
    {
        _hpGauge.enabled = false;
        _hpGaugeBack.enabled = false;
    }

    // メッシュレンダラを表示化
    void ActiveMesh()
    {
        _hpGauge.enabled = true;
        _hpGaugeBack.enabled = true;
    }
}
