using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

/// <summary>
/// Holding the mouse button for TO_AVAILABLE_TIME starts a per-frame refresh of the parameter
/// texts. Releasing the button stops it.
/// </summary>
public class CheckEnemyParam : MonoBehaviour
{
    public enum TapState
    {
        NO_CLICK,
        WHILE_CLICK,
    }

    public const float TO_AVAILABLE_TIME = 2.0f;    //起動宣言(デバッグ用)

    [SerializeField]
    private bool IsEnemyParamCheck;



    [SerializeField]
    private GameObject _panel;
    private TapState _currentState;
    private Coroutine _parameterCheckProcess;
    private Ray _ray;
    private List<RaycastHit> _hit;
    private Vector3 _mousePosition;
    private GameObject _hitObject;
    private GameObject _backGroundImage;
    private Text _nameText;
    private Text _hpText;
    private Text _atkText;
    private Text _defText;

    void Start()
    {
        _currentState = TapState.NO_CLICK;
        _parameterCheckProcess = null;
        _ray = new Ray();
        _hit = new List<RaycastHit>();
        _backGroundImage = _panel.transform.FindChild("Back").gameObject;

        _nameText = _backGroundImage.transform.FindChild("Name").GetComponent<Text>();
        _hpText = _backGroundImage.transform.FindChild("Hp").GetComponent<Text>();
        _atkText = _backGroundImage.transform.FindChild("Attack").GetComponent<Text>();
        _defText = _backGroundImage.transform.FindChild("Deffence").GetComponent<Text>();
    }

    void Update()
    {
        // The null check keeps at most one check running.
        if (Input.GetMouseButtonDown(0) && _parameterCheckProcess == null)
        {//マウスを押したら
            _parameterCheckProcess = StartCoroutine(ParameterCheck());
        }

        if (Input.GetMouseButtonUp(0) && _parameterCheckProcess != null)
        {//マウスを離したら
            // Clearing the handle lets the next press start over with the full 2 s wait.
            StopCoroutine(_parameterCheckProcess);
            _parameterCheckProcess = null;
        }
    }

    public IEnumerator ParameterCheck()
    {
        yield return new WaitForSeconds(TO_AVAILABLE_TIME);

        // The loop never ends by itself. Only the StopCoroutine on release in Update ends it.
        while (true)
        {
            Enemy getEnemyData = null;

            if (getEnemyData != null)
            {
                _nameText.text = string.Format("Name : {0}", getEnemyData.GetCharacterData.name);
                _hpText.text = string.Format("Hp : {0}/{1}", getEnemyData.HP, getEnemyData.MAX_HP);
                _atkText.text = string.Format("ATK : {0}", getEnemyData.ATK);
                _defText.text = string.Format("DEF : {0}", getEnemyData.DEF);
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Toggles only the Back image, not _panel.
    /// </summary>
    public void EnableCheckBoard()
    {
        _backGroundImage.SetActive(true);
    }

    public void DisEnableCheckBoard()
    {
        _backGroundImage.SetActive(false);
    }
}
