using UnityEngine;
using System.Collections;

public class DamageText : SpriteNumber
{

    Bezier[] _bezier;
    Vector3[] _initLocalPos;

    [SerializeField]
    bool _debugMode = false;

    protected void SetBezier(int dig)
    {
        _bezier = new Bezier[dig];
        _initLocalPos = new Vector3[dig];

        for (int i = 0; i < dig; i++)
        {
            Vector3 pos = _spriteRenderers[i].transform.localPosition;
            // Each digit rises 2 units and settles 0.3 units above where it started.
            Vector3 pos2 = pos + Vector3.up * 1.5f;
            Vector3 pos3 = pos + Vector3.up * 2f;
            Vector3 pos4 = pos + Vector3.up * 0.3f;

            _bezier[i] = new Bezier(pos, pos2, pos3, pos4);
            _initLocalPos[i] = pos;

        }

    }

    protected override void SetValue(int value)
    {
        base.SetValue(value);

        // The digit count is floor(log10(value)) + 1, so 345 gives 3. The clamp keeps at least one
        // digit when the log is not finite, as for 0. _spriteRenderers must hold at least this
        // many entries.
        int digit = (int)Mathf.Floor(Mathf.Log(value) / Mathf.Log(10)) + 1;
        digit = Mathf.Clamp(digit, 1, int.MaxValue);

        SetBezier(digit);

        // Stops the previous value's animations before a new value starts them again.
        StopAllCoroutines();
        StartCoroutine(FadeToOrder(0, digit, 0f, 1f, 0.3f));
    }

    /// <summary>
    /// Each digit starts the next one halfway through its fade. With time 0.3, the digits start
    /// 0.15 s apart.
    /// </summary>
    protected IEnumerator FadeToOrder(int culDigit, int digit, float from, float to, float time)
    {
        float t = 0;
        bool goNext = true;

        if (culDigit >= digit) goNext = false;

        StartCoroutine(MoveDigit(culDigit, time));

        while (t < time)
        {
            if (goNext && t > (time / 2))
            {
                goNext = false;

                if (culDigit < digit - 1)
                {
                    StartCoroutine(FadeToOrder(culDigit + 1, digit, from, to, time));
                }

            }

            t += Time.deltaTime;
            // Alpha reaches 1 at two thirds of time, which is 0.2 s of 0.3.
            _spriteRenderers[culDigit].color = new Color(255, 255, 255, t * 1.5f / time);
            yield return 0;
        }

        // Only the last digit fades the whole number out over 0.2 s and then destroys the object 2
        // s later.
        if (culDigit == digit - 1)
        {
            yield return new WaitForSeconds(0.7f);
            StartCoroutine(Fading(1f, 0f, 0.2f));
            yield return new WaitForSeconds(2f);
            Destroy(this.gameObject);

        }


    }

    protected IEnumerator MoveDigit(int digit, float time)
    {
        float t = 0;

        while (t < 1)
        {
            Vector3 vec = _bezier[digit].GetPointAtTime(t);
            // Only y follows the curve; x and z stay where the digit started.
            vec.x = _initLocalPos[digit].x;
            vec.z = _initLocalPos[digit].z;
            _spriteRenderers[digit].transform.localPosition = vec;

            t += Time.deltaTime / time;
            yield return 0;
        }

        // Snaps to the end point, since the last step may stop short of t = 1.
        _spriteRenderers[digit].transform.localPosition = _bezier[digit].GetPointAtTime(1);
    }

}
