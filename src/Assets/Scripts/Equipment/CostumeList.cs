using UnityEngine;

/// <summary>
/// プレイヤーのコスチュームの一覧(0番目が初期コスチューム)
/// </summary>
public class CostumeList : ScriptableObject
{
    /// <summary>コスチューム</summary>
    public CostumeParams[] list;
}
