using System;
using UnityEngine;

public class MapChip : MonoBehaviour
{
    [SerializeField]
    private int thisRow; // 縦
    [SerializeField]
    private int thisColumn; // 横

    /// +キャラクター関連
    [SerializeField]
    private GameObject _onCharacter;    //< null の場合はだれもいない

    /// +アイテム関連
    [SerializeField]
    private GameObject _onItem;    //< アイテム用

    [SerializeField]
    private bool _nonRepeat;

    /// <summary>
    /// True only when an item is present and reports Acquisition.
    /// </summary>
    public bool ItemAcquisition
    {
        get
        {
            // The item must carry a MapObject component.
            if (_onItem != null)
            {
                return _onItem.GetComponent<MapObject>().Acquisition;
            }

            return false;
        }
    }

    private bool _enemyPath;          // 敵が通れるかどうか
    private bool _thisAttackRange;                  // 攻撃可能フラグ　

    // 変更系
	public bool _path;           // true :　道　false : 壁
   
    /// +属性関連
    private string _id;             /// マップ切り替え時に使用するID
    private string _name;		    ///　CToDoor以外ではマップチップ本体の名前
    public string _attribute;     //CToDoorのベースとなるマップチップの属性（HToDoor等）

    private bool _onDoor;               // マップチップ上にドアがあるかどうか

	//=========================
	//C#プロパティ群
	//=========================
	public bool IsOnDoor
    {
        get { return _onDoor; }
        set { _onDoor = value;  }
    }
   	
	//=========================
	//Unityイベント
	//=========================
    void Awake()
    {
        //ドア情報の初期化
        _id = string.Empty;
        _name = string.Empty;
        // Attribute is the object name with every "MapChip" and "(Clone)" removed, so
        // "MapChipHToDoor(Clone)" gives "HToDoor".
        _attribute = this.gameObject.name.Replace("MapChip", string.Empty);
        _attribute = _attribute.Replace("(Clone)", string.Empty);
      
        // This overrides any inspector value, so every chip starts walkable.
        _path = true;
        _onDoor = false;
    }

	//=========================
    //ゲッター・セッター
	//=========================   
    public bool EnemyPath
    {
        get { return _enemyPath; }
        set { _enemyPath = value; }
    }

    public bool Path
    {
        get { return _path; }
        set { _path = value; }
    }

    public int Row
    {
        get { return thisRow; }
        set { thisRow = value; }
    }

    public int Column
    {
        get { return thisColumn; }
        set { thisColumn = value; }
    }

    public string Attribute
    {
        get { return _attribute; }
        set { _attribute = value; }
    }

    public void SetName(string newName)
    {
        // Null or empty names are ignored, and the previous value is kept.
        if (newName != null && newName.Length > 0)
        {
            _name = newName;
        }
    }

    public void SetID(string newID)
    {
        // Null or empty IDs are ignored, so Awake's empty ID stays until a real one is set.
        if (newID != null && newID.Length > 0)
        {
            _id = newID;
        }
    }


    //= アイテム
    public GameObject OnItem
    {
        get { return _onItem; }
        set { _onItem = value; }
    }
  
    //= キャラクター
    public GameObject OnCharacter
    {
        get { return _onCharacter; }
        set { _onCharacter = value; }
    }

    public bool GetAttackRange()
    {
        return _thisAttackRange;
    }
    
    public Transform ObjectTransform
    {
        get
        {
            return this.transform;
        }
    }

    public bool NonRepeat
    {
        get
        {
            return _nonRepeat;
        }
    }
}
