/*
 * Sets the Light on this object to the color and intensity for a map type. Both come from
 * serialized arrays indexed by the same number.
 */
using UnityEngine;

/// <summary>
/// ダンジョンのライト（マップの種類ごとの色と強さ）
/// </summary>
public class DungeonLightManager : SingletonMonoBehaviour<DungeonLightManager>
{
    /// <summary>
    /// マップの種類ごとのライトの色（DungeonManager.DungeonNameの順）
    /// </summary>
    [SerializeField]
    private Color[] _colors =
    {
        new Color(1.0f, 0.96f, 0.84f),  // FOREST
        new Color(1.0f, 1.0f, 0.9f),    // GRASSLAND
        new Color(1.0f, 0.85f, 0.65f),  // WASTELAND
        new Color(0.6f, 0.7f, 1.0f),    // CAVE
        new Color(0.85f, 0.9f, 0.8f),   // REMAINS
        new Color(0.95f, 0.85f, 0.75f), // FORT
        new Color(0.8f, 0.75f, 1.0f),   // CASTLE
        new Color(0.85f, 1.0f, 0.85f),  // BAMBOO
        new Color(1.0f, 0.9f, 0.75f),   // NAGAYA
        new Color(1.0f, 0.8f, 0.6f),    // CASTLETOWN
        new Color(1.0f, 0.7f, 0.7f),    // JAPANESECASTLE
    };

    /// <summary>
    /// マップの種類ごとのライトの強さ
    /// </summary>
    [SerializeField]
    private float[] _intensities = { 1.0f, 1.1f, 1.0f, 0.6f, 0.8f, 0.9f, 0.8f, 0.9f, 0.9f, 1.0f, 0.8f };

    /// <summary>
    /// マップの種類のライトにする
    /// </summary>
    public void SetDungeonLight(int mapType)
    {
        Light light = GetComponent<Light>();
        // mapType indexes both arrays directly, so the arrays must stay the same length, and an
        // out-of-range value throws IndexOutOfRangeException. For example, mapType 3 gives color
        // (0.6, 0.7, 1.0) at intensity 0.6.
        light.color = _colors[mapType];
        light.intensity = _intensities[mapType];
    }
}
