using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This is a base for a row of child SpriteRenderers built from sprites loaded under SPRITE_PASS.
/// </summary>
public class BaseSprite : MonoBehaviour
{
    /// <summary>
    /// フルパス
    /// </summary>
    protected string SPRITE_PASS;
    /// <summary>
    /// レイヤー変更をしますか
    /// </summary>
    [SerializeField]
    protected bool _setLayer = false;
    /// <summary>
    /// Layer番号
    /// </summary>
    [SerializeField]
    protected int _layerNumber;
    /// <summary>
    /// スプライトの描画順
    /// </summary>
    [SerializeField]
    protected int _spriteSortingOrder = 0;
    /// <summary>
    /// スプライト間の幅
    /// </summary>
    [SerializeField]
    protected float _space;
    /// <summary>
    /// スプライトの配列
    /// </summary>
    protected Sprite[] _sprites;
    /// <summary>
    /// 指定数分のスプライトを入れておくList。スプライトを入れ替えられるように
    /// </summary>
    protected List<SpriteRenderer> _spriteRenderers;
    /// <summary>
    /// 表示するスプライト達のスケール
    /// </summary>
    [SerializeField]
    protected float _scale = 1.0f;


    protected virtual void Initialize()
    {
        _spriteRenderers = new List<SpriteRenderer>();

        // A subclass must set SPRITE_PASS before this runs; a null value is only logged and
        // loading still proceeds.
        if (SPRITE_PASS == null)
        {
            Debug.Log(gameObject.name);
        }
        _sprites = Load(SPRITE_PASS);
    }

    /// <summary>
    /// 指定した長さを作る
    /// </summary>
    protected virtual void CreateSpriteRenderers(int digitLength)
    {
        // Renderers are created lazily, so building digits also initializes the list on first use.
        if (_spriteRenderers == null)
        {
            Initialize();
        }

        // Renderers are only added, never removed. A shorter length leaves the extra renderers
        // where they were.
        int count = digitLength - _spriteRenderers.Count;

        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                GameObject obj = new GameObject("digit " + (_spriteRenderers.Count + 1));

                SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
                _spriteRenderers.Add(sr);

                obj.transform.parent = transform;

                if (_setLayer)
                {
                    obj.layer = _layerNumber;
                }

                if (_spriteSortingOrder == 0)
                {
                    sr.sortingOrder = 0;
                }
                else
                {
                    sr.sortingOrder = _spriteSortingOrder;
                }
            }
        }

        // 出来たオブジェクトの位置変更を行う
        SetSpritePosition(digitLength);
    }

    // 表示位置を作る
    protected void SetSpritePosition(int digitLength)
    {
        for (int i = 0; i < digitLength; i++)
        {
            // Digits are spaced 2 * _space * _scale apart and centered on this object, with index
            // 0 leftmost. Three digits with space 1 and scale 1 sit at x -2, 0 and 2.
            Vector3 rightEnd = new Vector3(((digitLength - 1) * _space) * _scale, 0f, 0f);

            Vector3 interval = Vector3.left * i * _space * _scale * 2;

            _spriteRenderers[i].transform.localPosition = -(rightEnd) - interval;

            _spriteRenderers[i].transform.localRotation = Quaternion.identity;


            _spriteRenderers[i].transform.localScale = new Vector3(_scale, _scale, _scale);
        }
    }

    /// <summary>
    /// At least one renderer must exist. Only the first one's alpha decides whether the sprites are
    /// already shown.
    /// </summary>
    public void ActiveSprites(bool fading = false, float t = 1)
    {
        // すでに表示されていたらやめる
        if (_spriteRenderers[0].color.a == 1)
        {
            return;
        }

        if (fading)
        {
            // A t of 0 only warns; Fading then skips its loop and sets the final alpha at once.
            if (t == 0)
            {
                Debug.LogWarning("NumberSprite : フェードしたければ t に数値を入れよう");
            }

            StartCoroutine(Fading(0, 1, t));
        }
        else
        {
            SetAlpha(1);
        }
    }

    public void DeActiveSprites(bool fading = false, float t = 1)
    {
        // すでに隠れていたらやめる
        if (_spriteRenderers[0].color.a == 0)
        {
            return;
        }

        if (fading)
        {
            if (t == 0)
            {
                Debug.LogWarning("NumberSprite : フェードしたければ t に数値を入れよう");
            }

            StartCoroutine(Fading(1, 0, t));
        }
        else
        {
            SetAlpha(0);
        }
    }

    // フェード更新
    protected IEnumerator Fading(float from, float to, float time)
    {
        float t = 0;

        while (t < time)
        {
            t += Time.deltaTime;

            // Lerp clamps t / time, so the last frame already reaches to, and SetAlpha below makes
            // it exact.
            float newAlpha = Mathf.Lerp(from, to, t / time);

            foreach (SpriteRenderer sr in _spriteRenderers)
            {
                // Renderers already at the target alpha are left untouched on each frame.
                if (sr.color.a != to)
                {
                    sr.color = new Color(255, 255, 255, newAlpha);
                }
            }
            yield return 0;
        }

        SetAlpha(to);
    }

    public void SetAlpha(float alpha)
    {
        _spriteRenderers.ForEach(sr =>
        {
            sr.color = new Color(255, 255, 255, alpha);
        });
    }

    protected static Sprite[] Load(string fileName)
    {
        // LoadAll returns every sprite under this Resources path, or an empty array when none are
        // found.
        Sprite[] sprites = Resources.LoadAll<Sprite>(fileName);
        return (sprites);
    }
}
