/// <summary>
/// CacheComponent / CacheGameObject がオブジェクトを探す方法
/// </summary>
public enum FindType
{
    /// <summary>GameObject.Find(名前またはパス)</summary>
    Find,
    /// <summary>親 Transform の下の相対パス</summary>
    FindChild,
    /// <summary>GameObject.FindWithTag(タグ)</summary>
    WithTag,
    /// <summary>渡された Transform そのもの(名前は使わない)</summary>
    Transform,
}
