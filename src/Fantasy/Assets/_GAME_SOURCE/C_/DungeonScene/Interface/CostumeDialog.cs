using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a costume on a spinning preview model. Yes applies it to the player and No discards it.
/// </summary>
public class CostumeDialog : MonoBehaviour
{
    private GameObject _panel;
    private Button _yesButton;
    private Button _noButton;
    private Text _costumeName;
    private GameObject _instanceInfo;
    private GameObject _character;

    Vector3 _oldMousePos;
    ParticleSystem _getOtherParticle;

    void Start()
    {
        _panel = transform.Find("Panel").gameObject;
        _yesButton = _panel.transform.Find("Background/YesButton").GetComponent<Button>();
        _noButton = _panel.transform.Find("Background/NoButton").GetComponent<Button>();
        _costumeName = _panel.transform.Find("Background/CostumeName").GetComponent<Text>();
        _instanceInfo = _panel.transform.Find("Background/InstanceInfo").gameObject;
        _getOtherParticle = _panel.transform.Find("Background/Base/GetOthers_01").GetComponent<ParticleSystem>();
    }

    void Update()
    {
        //回転
        if (_character != null)
        {
            bool rotate = false;
            //マウスドラッグで回転
            if (Input.GetMouseButtonDown(0))
            {
                _oldMousePos = Input.mousePosition;
            }
            if (Input.GetMouseButton(0))
            {
                // One degree of yaw per pixel of horizontal drag. Dragging left gives a positive
                // turn.
                float deltaX = _oldMousePos.x - Input.mousePosition.x;
                _character.transform.Rotate(0, deltaX, 0);
                _oldMousePos = Input.mousePosition;
                rotate = true;
            }
            //自動で回転
            if (!rotate)
            {
                // When not dragging, the model spins at 90 degrees per second.
                _character.transform.Rotate(0, 90 * Time.deltaTime, 0);
            }
        }
    }

    /// <summary>
    /// 引数は衣装のコード
    /// </summary>
    /// <param name="costumeNum"></param>
    public void Appear(int costumeNum)
    {
        _panel.SetActive(true);
        // The preview is always built from costume 0's prefab and then reskinned by ChangeCostume.
        CostumeParams targetCostume = Player.Instance.playerCostume.list[0];
        Transform parents = _instanceInfo.transform;
        _character = (GameObject)Instantiate(targetCostume.Prefab, parents);

        _character.transform.localPosition = Vector3.zero;
        _character.transform.localRotation = Quaternion.Euler(Vector3.zero);
        _character.transform.localScale = Vector3.one;

        // Points the player's mesh table at the preview, so ChangeCostume with false alters only
        // the preview. Yes and No point it back at the player before anything else uses it.
        Player.Instance.GetMeshComponents(_character);
        Player.Instance.ChangeCostume(costumeNum, false);

        CostumeParams usePlayerCostume = Player.Instance.playerCostume.list[costumeNum];
        _costumeName.text = usePlayerCostume.Name;

        _getOtherParticle.Play();

        // Cleared first so that repeated Appear calls do not stack handlers for earlier costume
        // numbers.
        _yesButton.onClick.RemoveAllListeners();
        _yesButton.onClick.AddListener(()=>YesButton(costumeNum));
    }

    public void YesButton(int costumeNum)
    {
        Player.Instance.GetMeshComponents(Player.Instance.gameObject);
        Player.Instance.ChangeCostume(costumeNum);
        Destroy(_character);
        _panel.SetActive(false);

        SingletonMonoBehaviour<DungeonEventManager>.Instance.EventFinished = true;
    }

    public void NoButton()
    {
        Player.Instance.GetMeshComponents(Player.Instance.gameObject);
        Destroy(_character);
        _panel.SetActive(false);
        SingletonMonoBehaviour<DungeonEventManager>.Instance.EventFinished = true; //イベント終了処理   
    }
}
