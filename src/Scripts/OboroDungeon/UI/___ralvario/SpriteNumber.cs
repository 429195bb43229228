/*
 * Shows an integer with one SpriteRenderer per decimal digit, matching digit sprites by name from
 * the base class's loaded set. Assigning Value redraws at once. SetValue is virtual.
 */
using UnityEngine;

/// <summary>
/// 数字スプライトで整数を表示する（Sprite/Number の 0～9）
/// </summary>
public class SpriteNumber : BaseSprite
{
    private int _value;

    /// <summary>
    /// 表示する数値
    /// </summary>
    public int Value
    {
        get { return _value; }
        set
        {
            _value = value;
            SetValue(value);
        }
    }

    protected override void Initialize()
    {
        SPRITE_PASS = "Sprite/Number";
        base.Initialize();
    }

    /// <summary>
    /// 桁数分のSpriteRendererを用意して、上の桁から順に数字を割り当てる
    /// </summary>
    protected virtual void SetValue(int value)
    {
        // Only the magnitude is drawn and the sign is dropped. For -305 the digits are "305":
        // three renderers with sprites 3, 0 and 5.
        string digits = Mathf.Abs(value).ToString();
        CreateSpriteRenderers(digits.Length);

        for (int i = 0; i < _spriteRenderers.Count; i++)
        {
            bool used = i < digits.Length;
            _spriteRenderers[i].gameObject.SetActive(used);
            if (used)
            {
                // Subtracting '0' turns the digit character into its value, so '7' becomes 7.
                _spriteRenderers[i].sprite = FindSprite(digits[i] - '0');
            }
        }
    }

    /// <summary>
    /// 数字のスプライト（名前がその数字のもの）
    /// </summary>
    private Sprite FindSprite(int digit)
    {
        string spriteName = digit.ToString();
        foreach (Sprite sprite in _sprites)
        {
            if (sprite.name == spriteName)
            {
                return sprite;
            }
        }
        // Unlike SpriteFont, a missing digit sprite returns null without a warning.
        return null;
    }
}
