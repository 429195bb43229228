/*
 * Asset listing each character's animation state names and lengths.
 */
using UnityEngine;

/// <summary>
/// キャラクターごとのアニメーション情報の一覧（Scriptables/CharacterAnimData）
/// </summary>
public class CharacterAnimData : ScriptableObject
{
    public CharacterAnimParameter[] Characters;
}
