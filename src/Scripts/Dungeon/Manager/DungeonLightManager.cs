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

    private Light _light;

    /// <summary>
    /// マップの種類のライトにする
    /// </summary>
    public void SetDungeonLight(int mapType)
    {
        if (mapType < 0 || mapType >= _colors.Length || mapType >= _intensities.Length)
        {
            Debug.LogWarning("DungeonLightManager : マップの種類 " + mapType + " のライトがありません");
            return;
        }

        if (_light == null)
        {
            _light = GetComponent<Light>();
        }
        if (_light == null)
        {
            Debug.LogWarning("DungeonLightManager : Light がありません");
            return;
        }

        _light.color = _colors[mapType];
        _light.intensity = _intensities[mapType];
    }
}
