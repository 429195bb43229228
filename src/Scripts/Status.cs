using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Status : SingletonMonoBehaviour<Status>
{

    public int playerEXP;
    public int playerLevel = 1;


     // ステータス
    private GameObject _statusUI = null;

    // 初期化フラグ
    private bool _needInitialized = false;

    //ゲージ
    private CacheComponent<UGuiGaugeController> _gaugeAttack;
    private CacheComponent<UGuiGaugeController> _gaugeDefense;
    private CacheComponent<UGuiGaugeController> _gaugeLife;
    private CacheComponent<Text> _rankAttack;
    private CacheComponent<Text> _rankDefense;
    private CacheComponent<Text> _rankLife;
    /// <summary>
    /// Rank index is Attack or Defense divided by 15, or Life divided by 11, capped at SSS. Attack
    /// 47 gives 3 ("C"). Attack 200 gives 13, which is capped to "SSS".
    /// </summary>
    public string[] RANK = {"F", "E", "D", "C", "B", "A", "AA", "AAA", "S", "SS", "SSS" };

    // 基本値 + 装備 + コスチュームをAttackとする
    public float Attack {
        get {
            return GameData._PlayerStatus.SAtk 
                + GameData._PlayerStatus.EquipAtk 
                + GameData._PlayerStatus.CostumeAtk;
        }
    }
    
    // 基本値 + 装備 + コスチュームをDefenceとする
    public float Defense {
		get {
            return GameData._PlayerStatus.SDef 
                + GameData._PlayerStatus.EquipDef 
                + GameData._PlayerStatus.CostumeDef;
        }
	}

	// HPをLifeとする
	public int Life {
		get { return GameData._PlayerStatus.SHp; }
	}
	
	public int Coin {
		get{ return GameData._PlayerStatus.Coin; }
	}

	
	/// <summary>
	/// ステータス初期化
	/// </summary>
	public void Initialize() {
		_needInitialized = true;
	}
	
	void Update() {
		// FindWithTag only finds active objects. A destroyed UI compares equal to null, so the UI
		// is bound again when a new one appears.
		if (null == _statusUI && GameObject.FindWithTag("UIStatus")) {
        
          	_statusUI = GameObject.FindWithTag("UIStatus");

			_gaugeAttack = new CacheComponent<UGuiGaugeController>(FindType.FindChild,
                "Attack/Gauge", _statusUI.transform);
			_gaugeDefense = new CacheComponent<UGuiGaugeController>(FindType.FindChild,
                "Defense/Gauge", _statusUI.transform);
			_gaugeLife = new CacheComponent<UGuiGaugeController>(FindType.FindChild,
                "Life/Gauge", _statusUI.transform);
			_rankAttack = new CacheComponent<Text>(FindType.FindChild,
                "Attack/Rank", _statusUI.transform);
			_rankDefense = new CacheComponent<Text>(FindType.FindChild,
                "Defense/Rank", _statusUI.transform);
			_rankLife = new CacheComponent<Text>(FindType.FindChild,
                "Life/Rank", _statusUI.transform);	
            // Sets the flag so the block below fills the fresh UI in this same frame.
            Initialize();
		}
		
		// 初期化フラグが立っていたら
		if (null != _statusUI && true == _needInitialized) {
			ResetStatusUI();
			_needInitialized = false;
		}

		// The debug dump needs LeftShift+S and onDebug.
		if(Input.GetKey (KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.S) 
			&& DungeonManager.Instance.onDebug){
			Debug.Log("ATK : " + GameData._PlayerStatus.SAtk + " + " + GameData._PlayerStatus.EquipAtk);
			Debug.Log("DEF : " + GameData._PlayerStatus.SDef + " + " + GameData._PlayerStatus.EquipDef);
			Debug.Log("HP  : " + GameData._PlayerStatus.SHp);
		}
	}
	
	public void ResetStatusUI() {
		_rankAttack.cache.text = Attack / 15 >= RANK.Length 
			? RANK[RANK.Length - 1] : RANK[(int)Attack/15];
		_rankDefense.cache.text = Defense / 15 >= RANK.Length 
			? RANK[RANK.Length - 1] : RANK[(int)Defense/15];
		_rankLife.cache.text =  Life / 11 >= RANK.Length 
			? RANK[RANK.Length - 1] : RANK[Life/11];
		
		// The gauge shows progress within the current block of 5. Attack 47 shows 2 of 5.
		_gaugeAttack.cache.UpdateGauge(5.0f, Attack % 5);
		_gaugeDefense.cache.UpdateGauge(5.0f, Defense % 5);
		_gaugeLife.cache.UpdateGauge(5.0f, Life % 5);
		
		// Player.Instance can be null when no player exists.
		if(Player.Instance != null) {
            Player.Instance.UpdateStatus();
        }
	}



    /// <summary>
    /// n uses the same 0/1/2 order as RandomStatusUp: attack, defense, life. The effect spawns 10
    /// units above the box, or above the player if there is no box.
    /// </summary>
    private void UpdateStatusUI (int n, GameObject treasureBox, int upStatus) {


		ResetStatusUI();

        Vector3 effectPos = (treasureBox != null) ? treasureBox.transform.position + Vector3.up * 10: 
			Player.Instance.transform.position + Vector3.up * 10;

        SoundManager.Instance.PlaySE(3);


        switch (n) 
		{
		//Attack
		case 0: 
           var effect =(GameObject) Instantiate(Resources.Load("Effect/GetAttack_01"), effectPos, Quaternion.identity);
            // Each effect prefab needs a child "Canvas" with a Text under it.
            Text effectText = effect.transform.FindChild("Canvas").GetComponentInChildren<Text>();
            effectText.text = "ATK +" + upStatus;
            break;
		//Defense
		case 1: 
			  effect =(GameObject) Instantiate(Resources.Load("Effect/GetDefense_01"), effectPos, Quaternion.identity);
              effectText = effect.transform.FindChild("Canvas").GetComponentInChildren<Text>();
              effectText.text = "DEF +" + upStatus;
            break;
		//Life
		case 2: 
			effect =(GameObject) Instantiate(Resources.Load("Effect/GetHeart_01"), effectPos, Quaternion.identity);
            effectText = effect.transform.FindChild("Canvas").GetComponentInChildren<Text>();
            effectText.text = "HP +" + upStatus;
            break;


		}



	}

	/// <summary>
	/// UIをポップさせる
	/// </summary>
	/// <param name="target">Target.</param>
	private IEnumerator PopUI(GameObject target)
	{
	if(DungeonManager.Instance.onDebug)
	{
		Debug.Log(target.transform.parent.name+" : "+target.name);
	}

		// Only x and z are scaled. Each step starts before the previous tween's time is up, and
		// the last step returns to the original scale.
		Vector3 defScale = target.transform.localScale;
		
		iTween.ScaleTo(target, iTween.Hash("x", defScale.x * 1.5f, "z", defScale.z * 1.5f, "islocal", true,
		                                   "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds(0.2f);

		iTween.ScaleTo(target, iTween.Hash("x", defScale.x * 0.5f, "z", defScale.z * 0.5f, "islocal", true, 
		                                   "time", 0.2f, "easetype", iTween.EaseType.easeInOutCubic));
		yield return new WaitForSeconds(0.2f);

		iTween.ScaleTo(target, iTween.Hash("x", defScale.x, "z", defScale.z, "islocal", true, 
		                                   "time", 0.2f, "easetype", iTween.EaseType.easeInOutCubic));
	}
	
	/// <summary>
	/// ランダムでステータスを上げる処理
	/// </summary>
	public void RandomStatusUp(GameObject treasureBox = null) {
		
		// Picks 0, 1 or 2.
		int abilityRand = Random.Range(0, 3);

        const int UP_STATUS = 1;

        switch (abilityRand) 
		{
		//Attack
		case 0: 			
			GameData._PlayerStatus.SAtk += UP_STATUS;            
            break;
		//Defense
		case 1: 
			GameData._PlayerStatus.SDef += UP_STATUS;            
            break;
		//Life
		case 2: 
			GameData._PlayerStatus.SHp += UP_STATUS;
            break;
		}

        // The player is updated every time. The UI and the popup only refresh when a treasure box
        // is passed.
        Player.Instance.UpdateStatus();

        if (DungeonManager.Instance.onDebug) {
		    Debug.Log("StatusUp : " + abilityRand);
        }
	
        if (treasureBox != null) {
            UpdateStatusUI(abilityRand, treasureBox, UP_STATUS);
        }
	}
	
	// For Debug
	public void RandomStatusDown() {
		
		int abilityRand = Random.Range(0, 3);

		switch (abilityRand) 
		{

		//Attack
		case 0: 
			// Stats never drop below 0 here.
			if(GameData._PlayerStatus.SAtk > 0)
				GameData._PlayerStatus.SAtk--;
			break;
		//Defense
		case 1: 
			if(GameData._PlayerStatus.SDef > 0)
				GameData._PlayerStatus.SDef--;
			break;
		//Life
		case 2: 
			if(GameData._PlayerStatus.SHp > 0)
				GameData._PlayerStatus.SHp--;
			break;
		}

		ResetStatusUI();

	}
	
	// For Debug
	public void AllStatusDown() {
		//Attack
		if(GameData._PlayerStatus.SAtk > 0)
			GameData._PlayerStatus.SAtk--;
		//Defence
		if(GameData._PlayerStatus.SDef > 0)
			GameData._PlayerStatus.SDef--;
		//Life
		if(GameData._PlayerStatus.SHp > 0)
				GameData._PlayerStatus.SHp--;

				ResetStatusUI();
	}
	
	public void AddMoney(int money)
		{
		int moneyTemp = money + GameData._PlayerStatus.Coin;
		// Coin stays within 0..99999. For example, 99990 + 20 gives 99999, and a negative amount
		// stops at 0.
		GameData._PlayerStatus.Coin = Mathf.Clamp(moneyTemp, 0, 99999);
    }

    public void TakeMoney(int money) {
        // Subtracts without the clamp that AddMoney applies.
        GameData._PlayerStatus.Coin -= money;
    }
	
	/// <summary>
	/// スタタスのロード
	/// </summary>
	public void LoadStatus() {
		ResetStatusUI();
	}


}
