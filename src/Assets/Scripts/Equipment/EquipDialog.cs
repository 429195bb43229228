using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Confirmation dialog loaded additively as the "Dialog" scene. It shows the offered item and its
/// stat change against what the player wears now.
/// </summary>
public class EquipDialog : MonoBehaviour {
    public EquipmentTransform[] equipmentTransform;

    private GameObject _beforeEquipmentObject;
    private GameObject _afterEquipmentObject;
    public GameObject AfterBackground;
    public Text NextEquipmentName;
    public Text AfterEquipmentParam;
    public Text DifferenceValueText;
    public Text DifferenceParamGenreText;
    public Text ChangeTheText;
    public EquipList EquipmentList;

	// Use this for initialization
	void Start ()
    {
        // Reads the offer staged on the EquipmentChange singleton, so AfterEquipData and AfterInfo
        // must be set before this scene loads.
        EquipData afterData = SingletonMonoBehaviour<EquipmentChange>.Instance.AfterEquipData;
        GameObject afterObj = EquipData.GetPrefab(afterData.name);
        _afterEquipmentObject = Instantiate(afterObj, Vector3.zero, Quaternion.identity) as GameObject;
        _afterEquipmentObject.transform.parent = AfterBackground.transform;
        // Uses the "after" placement, applied as local values under AfterBackground.
        AssignTransformInfo(_afterEquipmentObject, GetEquipmentTransform(afterData, false));


        EquipmentType type = SingletonMonoBehaviour<EquipmentChange>.Instance.CurrentEquipmentType;
        EquipInfo afterInfo = SingletonMonoBehaviour<EquipmentChange>.Instance.AfterInfo;
        EquipInfo beforeInfo;
        if (type == EquipmentType.Weapon)
        {
            beforeInfo = GameData._PlayerStatus.WeaponInfo == null ? null : GameData._PlayerStatus.WeaponInfo;
        }
        else
        {
            beforeInfo = GameData._PlayerStatus.ShieldInfo == null ? null : GameData._PlayerStatus.ShieldInfo;
        }



        DifferenceParamGenreText.text = type == EquipmentType.Weapon ? "ATK" : "DEF";
        ChangeTheText.text = "Change The " + type.ToString() + "?";
        NextEquipmentName.text = afterInfo.EquipName;
        AfterEquipmentParam.text = (type == EquipmentType.Weapon ? afterInfo.Atk.ToString() : afterInfo.Def.ToString()) + "/";

        int differenceValue = 0;
        if (type == EquipmentType.Weapon)
        {
            // With nothing equipped, the whole new value counts as the gain. For example, Atk 12
            // against nothing shows +12, and against Atk 15 it shows -3.
            differenceValue = beforeInfo == null ? afterInfo.Atk : afterInfo.Atk - beforeInfo.Atk;
        }
        else
        {
            differenceValue = beforeInfo == null ? afterInfo.Def : afterInfo.Def - beforeInfo.Def;
        }

        // Negative values already carry their minus sign, so "+" is added only for zero or more.
        // Zero shows as "+0".
        DifferenceValueText.text = (differenceValue < 0 ? string.Empty : "+") + differenceValue;
        // Blue marks a loss, red marks zero or a gain.
        DifferenceValueText.color = differenceValue < 0 ? new Color(0, 0, 255) : new Color(255, 0, 0);
        AfterEquipmentParam.color = differenceValue < 0 ? new Color(0, 0, 255) : new Color(255, 0, 0);
    }

    /// <summary>
    /// beforeJudge selects the before* fields, otherwise the after* fields.
    /// </summary>
    private Transform GetEquipmentTransform(EquipData data, bool beforeJudge)
    {
        // 値を渡すためだけの一時オブジェクト(フレームの終わりに破棄される)
        Transform t = new GameObject("EquipmentTransform").transform;
        Destroy(t.gameObject);
        if (beforeJudge)
        {
            t.position = data.dialogTransform.beforePos;
            t.eulerAngles = data.dialogTransform.beforeRotation;
            t.localScale = data.dialogTransform.beforeScale;
        }
        else
        {
            t.position = data.dialogTransform.afterPos;
            t.eulerAngles = data.dialogTransform.afterRotation;
            t.localScale = data.dialogTransform.afterScale;
        }

        return t;
    }

    /// <summary>
    /// Copies val's world values into target's local values, so the placement is relative to
    /// target's parent.
    /// </summary>
    private void AssignTransformInfo(GameObject target, Transform val)
    {
        target.transform.localPosition = val.position;
        target.transform.localRotation = val.rotation;
        target.transform.localScale = val.localScale;
    }

    /// <summary>
    /// Leaves the equipment unchanged but still marks the event finished, so the dungeon can
    /// continue.
    /// </summary>
    public void No()
    {
        SingletonMonoBehaviour<Status>.Instance.ResetStatusUI();
        SingletonMonoBehaviour<DungeonEventManager>.Instance.EventFinished = true;
        Player.Instance.UpdateStatus();
        UnityEngine.SceneManagement.SceneManager.UnloadScene("Dialog");
    }

    public void Yes()
    {
        EquipInfo afterInfo = SingletonMonoBehaviour<EquipmentChange>.Instance.AfterInfo;
        // An empty name means no offer was staged, and the dialog then stays open.
        if (afterInfo.EquipName == string.Empty)
        {
            return;
        }

        // Order: attach the model, record it in player status, refresh stats and UI, then unload
        // the dialog.
        SingletonMonoBehaviour<EquipmentChange>.Instance.SetEquipment(afterInfo);

        afterInfo.RegistToPlayerStatus();
        SingletonMonoBehaviour<DungeonEventManager>.Instance.EventFinished = true;
        Player.Instance.UpdateStatus();
        SingletonMonoBehaviour<Status>.Instance.ResetStatusUI();
        UnityEngine.SceneManagement.SceneManager.UnloadScene("Dialog");
    }

    /// <summary>
    /// Weapons are searched before shields and the first name match wins. Returns null when nothing
    /// matches.
    /// </summary>
    private EquipData GetEquipData(string name)
    {
        for (int i = 0; i < EquipmentList.weaponList.Length; ++i)
        {
            if (name == EquipmentList.weaponList[i].name)
            {
                return EquipmentList.weaponList[i];
            }
        }
        for (int i = 0; i < EquipmentList.shieldList.Length; ++i)
        {
            if (name == EquipmentList.shieldList[i].name)
            {
                return EquipmentList.shieldList[i];
            }
        }

        return null;
    }
}

[Serializable]
public class EquipmentTransform
{
    [Header("前に装備していた場合のTransform情報")]
    public Vector3 beforePos;
    public Vector3 beforeRotation;
    public Vector3 beforeScale;

    [Header("後に装備する場合のTransform情報")]
    public Vector3 afterPos;
    public Vector3 afterRotation;
    public Vector3 afterScale;
}
