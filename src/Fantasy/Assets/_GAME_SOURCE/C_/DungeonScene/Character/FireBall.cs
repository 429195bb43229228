/*
 * Flies a fireball from where it spawned to a point above the player over a set time. It then
 * damages the player, marks the current dungeon event as finished and destroys itself. The whole
 * flight runs as one coroutine started in Start.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 魔法使いのファイヤーボール（Effect/magic_fireball_001）
/// 生成位置からプレイヤーまで飛び、当たったらダメージを与えて魔法イベントを終了する
/// </summary>
public class FireBall : MonoBehaviour
{
    /// <summary>
    /// 当たる高さ（キャラクターのコライダーの中心）
    /// </summary>
    private const float TARGET_HEIGHT = 6.0f;

    /// <summary>
    /// プレイヤーに与えるダメージ
    /// </summary>
    [SerializeField]
    private int _damage = 10;

    /// <summary>
    /// プレイヤーに届くまでの時間（秒）
    /// </summary>
    [SerializeField]
    private float _flightTime = 1.0f;

    void Start()
    {
        StartCoroutine(Flight());
    }

    private IEnumerator Flight()
    {
        Vector3 start = transform.position;
        float time = 0f;
        // The target is recomputed every frame, so the ball follows a moving player. If the player
        // vanishes, the loop ends early, no damage is dealt and the event still finishes.
        while (time < _flightTime && Player.Instance != null)
        {
            time += Time.deltaTime;
            Vector3 target = Player.Instance.transform.position + Vector3.up * TARGET_HEIGHT;
            transform.position = Vector3.Lerp(start, target, time / _flightTime);
            yield return null;
        }

        // 着弾
        if (Player.Instance != null)
        {
            Player.Instance.ReceiveFireball(_damage);
        }
        SingletonMonoBehaviour<DungeonEventManager>.Instance.EventFinished = true;
        Destroy(gameObject);
    }
}
