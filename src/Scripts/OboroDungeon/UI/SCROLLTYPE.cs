/// <summary>
/// UVScroll がスクロールさせるテクスチャ(シリアライズ値は固定)
/// </summary>
public enum SCROLLTYPE
{
    /// <summary>_MainTex</summary>
    MainTexture = 0,
    /// <summary>_BumpMap</summary>
    BumpMap = 1,
}
