/*
 * Moves the camera so a target sits a set distance straight ahead of it while the rotation stays
 * unchanged. Each zoom request stops any move in progress and starts a new timed glide from the
 * current position.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ダンジョンカメラの演出（対象へのズーム）
/// 視線の向きは変えずに、対象が画面中央に来る位置へ移動する
/// </summary>
public class CameraBehaviour : SingletonMonoBehaviour<CameraBehaviour>
{
    /// <summary>
    /// ズーム1のときの対象までの距離
    /// </summary>
    [SerializeField]
    private float _distance = 20.0f;

    /// <summary>
    /// 移動にかかる時間（秒）
    /// </summary>
    [SerializeField]
    private float _moveTime = 0.5f;

    /// <summary>
    /// プレイヤー攻撃時のズーム
    /// </summary>
    [SerializeField]
    private float _attackZoom = 1.5f;

    /// <summary>
    /// 対象にズームする（zoomは距離の倍率）
    /// </summary>
    public void TargetZoom(GameObject target, float zoom)
    {
        StopAllCoroutines();
        StartCoroutine(MoveTo(target.transform.position, _distance * zoom));
    }

    /// <summary>
    /// プレイヤーの攻撃演出：攻撃対象へ寄る
    /// </summary>
    public void PlayerAttack(BaseCharacter target)
    {
        TargetZoom(target.gameObject, _attackZoom);
    }

    private IEnumerator MoveTo(Vector3 lookPoint, float distance)
    {
        // Stepping back from the look point along the camera's forward direction puts that point
        // on the view axis. With forward (0,0,1), point (0,0,0) and an attack distance of 20 × 1.5
        // = 30, the destination is (0,0,-30).
        Vector3 forward = transform.rotation * Vector3.forward;
        Vector3 start = transform.position;
        Vector3 destination = lookPoint - forward * distance;

        float time = 0f;
        while (time < _moveTime)
        {
            time += Time.deltaTime;
            transform.position = Vector3.Lerp(start, destination, time / _moveTime);
            yield return null;
        }
        // When _moveTime is zero or less the loop never runs, and this line alone places the
        // camera.
        transform.position = destination;
    }
}
