/*
 * Shows a string by giving each character its own SpriteRenderer from the base class and assigning
 * it the sprite named after that character. Setting text redraws at once. Initialize sets the
 * sprite path before calling the base Initialize.
 */
using UnityEngine;

/// <summary>
/// 文字スプライトで短い文字列を表示する（Sprite/Font：文字と同じ名前のスプライト、'/' は "slash"）
/// </summary>
public class SpriteFont : BaseSprite
{
    private string _text = string.Empty;

    /// <summary>
    /// 表示する文字列
    /// </summary>
    public string text
    {
        get { return _text; }
        set
        {
            // null is stored as an empty string, so SetText never sees null and simply hides every
            // renderer.
            _text = value ?? string.Empty;
            SetText(_text);
        }
    }

    protected override void Initialize()
    {
        SPRITE_PASS = "Sprite/Font";
        base.Initialize();
    }

    /// <summary>
    /// 文字数分のSpriteRendererを用意して、文字のスプライトを割り当てる
    /// </summary>
    private void SetText(string value)
    {
        CreateSpriteRenderers(value.Length);

        // The loop covers every renderer, not just value.Length, so renderers left over from a
        // longer earlier text are hidden.
        for (int i = 0; i < _spriteRenderers.Count; i++)
        {
            bool used = i < value.Length;
            _spriteRenderers[i].gameObject.SetActive(used);
            if (used)
            {
                _spriteRenderers[i].sprite = FindSprite(value[i]);
            }
        }
    }

    private Sprite FindSprite(char character)
    {
        // '/' maps to the sprite named "slash"; any other character looks for a sprite named after
        // itself. A miss logs a warning and leaves that renderer without a sprite.
        string spriteName = (character == '/') ? "slash" : character.ToString();
        foreach (Sprite sprite in _sprites)
        {
            if (sprite.name == spriteName)
            {
                return sprite;
            }
        }
        Debug.LogWarning("SpriteFont : " + spriteName + " のスプライトがありません");
        return null;
    }
}
