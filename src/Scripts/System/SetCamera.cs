/*
 * Points the camera down at a rectangular area so the whole area fits in view. Set takes two
 * opposite corners and finds the centre and the larger of the x and z spans. It turns the
 * transform to the pitch and yaw fields, then backs it off from the centre along its view
 * direction by the distance that fits that span.
 */
using UnityEngine;

/// <summary>
/// マップ全体が映るようにカメラを配置する
/// </summary>
public class SetCamera : SingletonMonoBehaviour<SetCamera>
{
    /// <summary>
    /// 見下ろす角度（度）
    /// </summary>
    [SerializeField]
    private float _pitch = 60.0f;

    /// <summary>
    /// 水平方向の向き（度）
    /// </summary>
    [SerializeField]
    private float _yaw = 0.0f;

    /// <summary>
    /// カメラの視野角（度）
    /// </summary>
    [SerializeField]
    private float _fieldOfView = 60.0f;

    /// <summary>
    /// bounds[0]とbounds[1]を対角とする範囲が収まるように、その中心を見下ろす
    /// </summary>
    public void Set(Vector3[] bounds)
    {
        Vector3 center = (bounds[0] + bounds[1]) * 0.5f;
        // Only the x and z extents count, so height differences between the corners are ignored,
        // and bounds must hold at least two points.
        float size = Mathf.Max(Mathf.Abs(bounds[1].x - bounds[0].x), Mathf.Abs(bounds[1].z - bounds[0].z));

        // 範囲の大きさが視野に収まる距離
        float halfAngle = _fieldOfView * 0.5f * Mathf.Deg2Rad;
        // This is half the span times the cotangent of half the field of view; for example, size
        // 10 and 60° give 5 × 1.732 ≈ 8.66.
        float distance = size * 0.5f * Mathf.Cos(halfAngle) / Mathf.Sin(halfAngle);

        transform.rotation = Quaternion.Euler(_pitch, _yaw, 0f);
        // Moving backwards along the rotated forward axis keeps the centre on the view's centre
        // line at any pitch or yaw.
        transform.position = center - (transform.rotation * Vector3.forward) * distance;
    }
}
