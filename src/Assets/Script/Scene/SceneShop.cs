using UnityEngine;
using UnityEngine.UI;
using Tez;

/// <summary>
/// ショップのステート
/// </summary>
public class SceneShop : Tez.StateBehaviour
{
}
