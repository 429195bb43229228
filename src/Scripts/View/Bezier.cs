/*
 * Evaluates a cubic Bézier curve from four absolute points fixed at construction, weighting each
 * by its Bernstein polynomial in t.
 */
using UnityEngine;

/// <summary>
/// 3次ベジェ曲線（制御点はすべて絶対座標）
/// </summary>
public class Bezier
{
    private Vector3 _p0;
    private Vector3 _p1;
    private Vector3 _p2;
    private Vector3 _p3;

    /// <summary>
    /// p0：始点、p1・p2：制御点、p3：終点
    /// </summary>
    public Bezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        _p0 = p0;
        _p1 = p1;
        _p2 = p2;
        _p3 = p3;
    }

    /// <summary>
    /// t（0～1）の位置
    /// </summary>
    public Vector3 GetPointAtTime(float t)
    {
        // At t = 0 only p0 counts (u = 1), and at t = 1 only p3; t is not clamped, so values
        // outside 0..1 extrapolate.
        float u = 1f - t;
        return _p0 * (u * u * u)
            + _p1 * (3f * u * u * t)
            + _p2 * (3f * u * t * t)
            + _p3 * (t * t * t);
    }
}
