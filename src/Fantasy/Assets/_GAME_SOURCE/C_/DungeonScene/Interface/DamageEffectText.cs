using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DamageEffectText : MonoBehaviour
{
    private GameObject _targetObject;
    private Vector3 _targetObjectPosition;

    private Vector3 _initPos;

    private Vector3 _targetPos;

    //テキスト演出
    private IEnumerator Up()
    {
        // Rises 4 units over 0.6 s, but Down starts after 0.3 s.
        iTween.MoveTo(this.gameObject, iTween.Hash("position", _targetPos, "time", 0.6f, "easetype", iTween.EaseType.easeOutQuad));

        yield return new WaitForSeconds(0.3f);
        StartCoroutine(Down());
    }

    //テキスト演出
    private IEnumerator Down()
    {
        // Returns in 0.1 s, and the object is destroyed 0.7 s later, about 1.0 s after SetText.
        iTween.MoveTo(this.gameObject, iTween.Hash("position", _initPos, "time", 0.1f, "easetype", iTween.EaseType.easeInQuad));
        yield return new WaitForSeconds(0.7f);

        Destroy(this.gameObject);
    }

    //テキスト演出
    private IEnumerator Delete()
    {
        yield return new WaitForSeconds(1.5f);
    }

    /// <summary>
    /// 表示するTextの設定
    /// </summary>
    /// <param name="target"></param>
    /// <param name="damage"></param>
    public void SetText(GameObject target, float damage)
    {
        _targetObject = target;
        _initPos = target.transform.position;
        _targetPos = _initPos + Vector3.up * 4;
        SetPosition();

        GetComponentInChildren<Text>().text = damage + string.Empty;
        StartCoroutine(Up());
    }

    private void SetPosition()
    {
        // The screen point is computed once from the start position.
        Vector2 apos = Camera.main.WorldToScreenPoint(_initPos);
        transform.FindChild("Text").transform.position = apos;
    }
}
