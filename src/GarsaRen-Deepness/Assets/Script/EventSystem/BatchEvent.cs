using UnityEngine;

using System.Collections;

using pt.TestMain;

using pt.Formula;

using pt.Actor;


namespace pt.Event
{
    using Enemy = pt.Actor.Enemy;
    using Player = pt.Actor.Player;
    /// <summary>
    /// イベント制御クラス
    /// </summary>
    public class BatchEvent
    {
        #region private *** field
        /// <summary>
        /// Created lazily by Instance; every caller shares this one object.
        /// </summary>
        private static BatchEvent _singleton;

        /// <summary>
        /// Every event handler reads this, so TestMain must be set before any event is fired.
        /// </summary>
        private TestMain.TestMain _testMain;
        #endregion

        public BatchEvent()
        {

        }



        #region public *** property

        /// <summary>
        /// 静的で保持
        /// </summary>
        public static BatchEvent Instance
        {
            get
            {
                if (_singleton == null)
                {
                    _singleton = new BatchEvent();
                }
                return _singleton;
            }
        }

        /// <summary>
        /// テストメインクラスを取得
        /// </summary>
        public TestMain.TestMain TestMain
        {
            get
            {
                return _testMain;
            }
            set
            {
                _testMain = value;
            }
        }

        /// <summary>
        /// ログを有効にしているかどうか
        /// </summary>
        public bool EditorLog
        {
            // Off by default, so TakeLog prints nothing until this is set to true.
            get;
            set;
        }

        #endregion



        #region public *** property

        /// <summary>
        /// 指定したアクターに関してのイベントを呼び出します
        /// </summary>
        /// <param name="actor">呼び出し元アクター</param>
        /// <returns>呼び出されたイベント</returns>
        public EventCategory EventSelecter(Actor.Actor actor)
        {
            // Only a BOSS_SOUL actor maps to an event; every other category logs a warning and
            // returns NONE.
            switch (actor.Category)
            {
                case ActorCategory.BOSS_SOUL:
                    break;

                default:

                    Debug.LogWarning(actor.Category + " is have not event category");

                    return EventCategory.NONE;
            }

            return EventCategory.GET_BOSS_SOUL;
        }

        /// <summary>
        /// イベントを呼び出します
        /// </summary>
        /// <param name="category">呼び出すイベント種類</param>
        /// <param name="datas">引き渡すデータ</param>
        public void FireOfEvent(EventCategory category, Hashtable datas = null, System.Action<Hashtable> callback = null)
        {
            // ログを取ります
            this.TakeLog("Fired event of " + category.ToString());

            // 渡されたカテゴリを元にイベントを呼び出します
            switch (category)
            {
                // プレイヤーが敵に攻撃した
                case EventCategory.ATTACK_TO_ENEMY:

                    AttackToEnemy(datas, callback);
                    break;

                // 敵がプレイヤーに攻撃した
                case EventCategory.ATTACK_FROM_ENEMY:

                    AttackFromEnemy(datas, callback);
                    break;

                // コスチュームが変更された
                case EventCategory.CHANGE_COSTUME:

                    ChangeCostume(datas, callback);
                    break;

                // ダンジョンが変更された
                case EventCategory.CHANGE_DUNGEON:

                    ChangeDungeon(datas, callback);
                    break;

                // シールドが変更された
                case EventCategory.CHANGE_SHIELD:

                    ChangeShield(datas, callback);
                    break;

                // 武器が変更された
                case EventCategory.CHANGE_WEAPON:

                    ChangeWeapon(datas, callback);
                    break;

                // プレイヤーが死んだ
                case EventCategory.DEAD_PLAYER:

                    DeadPlayer(datas, callback);
                    break;

                // 敵が死んだ
                case EventCategory.DEAD_ENEMY:

                    DeadEnemy(datas, callback);
                    break;

                // ボスソウルを取得した
                case EventCategory.GET_BOSS_SOUL:

                    GetBossSoul(datas, callback);
                    break;

                // カギを取った
                case EventCategory.GET_KEY:

                    GetKey(datas, callback);
                    break;

                // 回復アイテムを獲得した
                case EventCategory.GET_RECOVER_ITEM:

                    GetRecoverItem(datas, callback);
                    break;

                // 宝箱を開けた
                case EventCategory.OPEN_TREASURE_BOX:

                    OpenTreasureBox(datas, callback);
                    break;

                // 木箱を開けた
                case EventCategory.OPEN_WOOD_BOX:

                    OpenWoodBox(datas, callback);
                    break;

                // プレイヤーの攻撃力が上昇した
                case EventCategory.PARAM_UP_ATK:

                    ParamUpATK(datas, callback);
                    break;

                // プレイヤーのディフェンスが上昇した
                case EventCategory.PARAM_UP_DEF:

                    ParamUpDEF(datas, callback);
                    break;

                // プレイヤーのHPが上昇した
                case EventCategory.PARAM_UP_HP:

                    ParamUpHP(datas, callback);
                    break;

                // プレイヤーが死んで復活した
                case EventCategory.REBORN:

                    Reborn(datas, callback);
                    break;

                // 現在の階層が上がった
                case EventCategory.UP_FLOOR:

                    UpFloor(datas, callback);
                    break;
				
				// ゲームを諦める
				case EventCategory.ABANDON_GAME:
					
					AbandonGame(datas, callback);
					break;

                // 敵を発生させる
                case EventCategory.INSTANCE_ENEMY:
                    
                    InstanceEnemy(datas, callback);
                    break;

                // NONE and any category not listed here only log a warning, and the callback is
                // never called. Every handler above runs synchronously, so its callback has
                // already run when FireOfEvent returns.
                default:
                    Debug.LogWarning("Not implement event method " + category);
                    break;
            }
        }



        /// <summary>
        /// ボスのソウルを取得したときのイベントを呼び出します
        /// </summary>
        /// <param name="datas">引数として引き渡すデータ</param>
        private void GetBossSoul(Hashtable datas, System.Action<Hashtable> callback)
        {
            // The count is raised before logging, so the log shows the new total.
            _testMain.CurrentBossSoul++;

            TakeLog("Got boss soul\nCurrent have boss soul count : " + _testMain.CurrentBossSoul);

            _testMain.Logger.Log(EventCategory.GET_BOSS_SOUL);

            if (callback != null)
            {
                callback(null);
            }
        }

        /// <summary>
        /// カギを取得したときのイベント
        /// </summary>
        /// <param name="datas">引数として引き渡すデータ</param>
        private void GetKey(Hashtable datas, System.Action<Hashtable> callback)
        {
            _testMain.Logger.Log(EventCategory.GET_KEY);

            if (callback != null)
            {
                callback(null);
            }
        }

        /// <summary>
        /// プレイヤーが敵に攻撃したときのイベント
        /// </summary>
        /// <param name="datas">プレイヤーと敵のアクター</param>
        private void AttackToEnemy(Hashtable datas, System.Action<Hashtable> callback)
        {
            // datas must hold the enemy under the key "ENEMY", which is the enum name of
            // ActorCategory.ENEMY.
            Enemy enemy = (Enemy)GetActorFromHashtable(datas, ActorCategory.ENEMY);

            // プレイヤー
            Player player = _testMain.PlayerCharacter;
            float damage = (float)BatchFormula.DamageEval(CSVFormula.GetFormula(FormulaLabel.Damage.ToString()), player, enemy);
            // A hit always deals at least 1, even when the formula gives 0 or a negative value.
            damage = Mathf.Max(damage, 1.0f);
            // The damage is truncated before it is subtracted and HP never drops below 0: with HP
            // 10 and damage 7.9, HP becomes 3.
            enemy.Status.CurrentHp = Mathf.Max(enemy.Status.CurrentHp - (int)damage, 0);

            // The log receives the untruncated damage (7.9 in the example above), not the amount
            // actually subtracted.
            _testMain.Logger.Log(EventCategory.ATTACK_TO_ENEMY, enemy, damage);

            Hashtable hash = new Hashtable();
            // Callers read "isDead" to decide whether to fire DEAD_ENEMY.
            hash.Add("isDead", enemy.Status.IsDead);

            if (callback != null)
            {
                callback(hash);
            }
        }

        /// <summary>
        /// 敵がプレイヤーに攻撃したときのイベント
        /// </summary>
        /// <param name="datas">敵とプレイヤーのアクター</param>
        private void AttackFromEnemy(Hashtable datas, System.Action<Hashtable> callback)
        {
            Enemy enemy = (Enemy)GetActorFromHashtable(datas, ActorCategory.ENEMY);
            Player player = _testMain.PlayerCharacter;

            float damage = (float)BatchFormula.DamageEval(CSVFormula.GetFormula(FormulaLabel.Damage.ToString()), enemy,
                                                                                                        player);
            damage = Mathf.Max(damage, 1.0f);

            // Here the subtraction is done in float and the result is truncated: with HP 10 and
            // damage 3.7, 6.3 becomes 6. Truncating the damage first would give 7.
            player.Status.CurrentHp = (int)Mathf.Max(player.Status.CurrentHp - damage, 0);
            

            _testMain.Logger.Log(EventCategory.ATTACK_FROM_ENEMY, enemy, damage);

            Hashtable hash = new Hashtable();
            hash.Add("isDead", player.Status.IsDead);

            if (callback != null)
            {
                callback(hash);
            }
        }

        /// <summary>
        /// 回復アイテムを取得した時のイベント
        /// </summary>
        /// <param name="datas">回復アイテムアクター</param>
        private void GetRecoverItem(Hashtable datas, System.Action<Hashtable> callback)
        {
            Recovery recovery = (Recovery)GetActorFromHashtable(datas, ActorCategory.RECOVERY);

            ActorStatus playerStatus = _testMain.PlayerCharacter.Status;
            // The heal amount is truncated and HP is capped at CalcedHp: with CalcedHp 100, rate
            // 0.3 and HP 80, HP becomes min(110, 100) = 100.
            playerStatus.CurrentHp = Mathf.Min(playerStatus.CurrentHp + (int)(playerStatus.CalcedHp * recovery.RecoveryRate), (int)playerStatus.CalcedHp);

            _testMain.Logger.Log(EventCategory.GET_RECOVER_ITEM, null, 0f, recovery.ResourceName);

            if (callback != null)
            {
                callback(null);
            }
        }

        /// <summary>
        /// 木箱をあけた時のイベント
        /// </summary>
        /// <param name="datas">引数として投げられるデータ</param>
        private void OpenWoodBox(Hashtable datas, System.Action<Hashtable> callback)
        {
            // rand is 0 to 99: values 0 to 79 choose a stat increase, 80 to 89 spawn an enemy, and
            // 90 to 99 leave NONE.
            int rand = Random.Range(0, 100);

            EventCategory category = EventCategory.NONE;

            if (rand < 80)
            {
                // Four values are drawn but only three are handled, so a 3 leaves NONE. Overall
                // each stat rises 20% of the time, an enemy spawns 10% of the time, and 30% of
                // boxes give nothing.
                rand = Random.Range(0, 4);

                if (rand == 0)
                {
                    category = EventCategory.PARAM_UP_HP;


                }

                if (rand == 1)
                {
                    category = EventCategory.PARAM_UP_ATK;


                }

                if (rand == 2)
                {
                    category = EventCategory.PARAM_UP_DEF;


                }
            }

            else if (rand < 90)
            {
                category = EventCategory.INSTANCE_ENEMY;
            }


            _testMain.Logger.Log(EventCategory.OPEN_WOOD_BOX, null, 0f);


            Hashtable hash = new Hashtable();
            // The ParamUp handlers unbox this value as float, so it must be a float literal; a
            // boxed int would make that unbox throw.
            hash["UpValue"] = 1.0f;

            // When the category is still NONE, this call only logs a warning.
            FireOfEvent(category, hash, null);

            if (callback != null)
            {
                callback(null);
            }
        }

        /// <summary>
        /// 宝箱を開けたときのイベント
        /// </summary>
        /// <param name="datas">引数として投げられたデータ</param>
        private void OpenTreasureBox(Hashtable datas, System.Action<Hashtable> callback)
        {
            // The bands use <=, so the weapon band covers WEAPON_RATE + 1 values of rand, counting
            // 0. A rand above all three bands fires nothing and returns EventCategory NONE.
            int rand = Random.Range(0, 100);

            Hashtable passDatas = new Hashtable();
            passDatas["EventCategory"] = EventCategory.NONE;
            passDatas["EquipData"] = null;
            passDatas["CostumeParams"] = null;

            // This runs synchronously inside FireOfEvent, so passDatas is filled before the
            // callback below receives it.
            System.Action<Hashtable> subCallback = delegate (Hashtable hash)
            {
                if (hash.ContainsKey("EquipData"))
                {
                    // The type must match EquipData exactly; subclasses are not copied.
                    if (hash["EquipData"].GetType() == typeof(EquipData))
                    {
                        passDatas["EquipData"] = hash["EquipData"];
                    }
                }
            };

            _testMain.Logger.Log(EventCategory.OPEN_TREASURE_BOX);

            // 武器のレート内
            if (rand <= TDDefine.WEAPON_RATE)
            {
                // 呼び出したイベントを保持しておく
                passDatas["EventCategory"] = EventCategory.CHANGE_WEAPON;

                // No data is passed; the weapon is chosen from the current map data.
                FireOfEvent(EventCategory.CHANGE_WEAPON, null, subCallback);


            }
            // 盾のレート内
            else if (rand <= TDDefine.WEAPON_RATE + TDDefine.SHIELD_RATE)
            {
                passDatas["EventCategory"] = EventCategory.CHANGE_SHIELD;

                FireOfEvent(EventCategory.CHANGE_SHIELD, null, subCallback);

            }
            // コスチュームのレート内
            else if (rand <= TDDefine.WEAPON_RATE + TDDefine.SHIELD_RATE + TDDefine.COSTUME_RATE)
            {
                passDatas["EventCategory"] = EventCategory.CHANGE_COSTUME;

                FireOfEvent(EventCategory.CHANGE_COSTUME, null, delegate (Hashtable hash) {
                    if (hash.ContainsKey("CostumeParams"))
                    {
                        if (hash["CostumeParams"].GetType() == typeof(CostumeParams))
                        {
                            passDatas["CostumeParams"] = hash["CostumeParams"];
                        }
                    }
                });
            }

            // The callback always gets all three keys, and EquipData or CostumeParams stays null
            // unless the matching event was fired.
            if (callback != null)
            {
                callback(passDatas);
            }
        }

        /// <summary>
        /// 攻撃力の上昇
        /// </summary>
        /// <param name="datas">引数として引き渡されたデータ</param>
        private void ParamUpATK(Hashtable datas, System.Action<Hashtable> callback)
        {
            // datas must not be null and must contain "UpValue" as a boxed float; a missing key
            // logs an error, changes nothing and leaves the callback uncalled.
            if (!datas.ContainsKey("UpValue"))
            {
                Debug.LogError("Not found 'UpValue' in received hashtable");
                return;
            }

            // The full float is added to AddAtk, but the callback receives the value truncated to
            // int.
            _testMain.PlayerCharacter.Status.AddAtk += (float)datas["UpValue"];

            _testMain.Logger.Log(EventCategory.PARAM_UP_ATK, null, 0f, "Add value : " + datas["UpValue"]);

            if (callback != null)
            {
                Hashtable dataTable = new Hashtable();
                dataTable.Add("UpValue", (int)(float)datas["UpValue"]);
                dataTable.Add("PlayerStatus", _testMain.PlayerCharacter.Status);

                callback(dataTable);
            }
        }

        /// <summary>
        /// ディフェンスの上昇
        /// </summary>
        /// <param name="datas">引数として引き渡されたデータ</param>
        private void ParamUpDEF(Hashtable datas, System.Action<Hashtable> callback)
        {
            if (!datas.ContainsKey("UpValue"))
            {
                Debug.LogError("Not found key 'UpValue' in received hashtable");
                return;
            }

            _testMain.PlayerCharacter.Status.AddDef += (float)datas["UpValue"];
            
            _testMain.Logger.Log(EventCategory.PARAM_UP_DEF, null, 0f, "Add value : " + datas["UpValue"]);

            if (callback != null)
            {
                Hashtable dataTable = new Hashtable();
                dataTable.Add("UpValue", (int)(float)datas["UpValue"]);
                dataTable.Add("PlayerStatus", _testMain.PlayerCharacter.Status);

                callback(dataTable);
            }
        }

        /// <summary>
        /// HPの上昇
        /// </summary>
        /// <param name="datas">引数として引き渡されたデータ</param>
        private void ParamUpHP(Hashtable datas, System.Action<Hashtable> callback)
        {
            if (!datas.ContainsKey("UpValue"))
            {
                Debug.LogError("Not found key 'UpValue' in received hashtable");
                return;
            }

            // Unlike ATK and DEF, HP gains are truncated before they are added, so an UpValue of
            // 1.9 adds only 1.
            float upValue = (float)datas["UpValue"];
            _testMain.PlayerCharacter.Status.AddHp += (int)upValue;
            

            _testMain.Logger.Log(EventCategory.PARAM_UP_HP, null, 0f, "Add value : " + datas["UpValue"]);

            if (callback != null)
            {
                Hashtable dataTable = new Hashtable();
                dataTable.Add("UpValue", (int)(float)datas["UpValue"]);
                dataTable.Add("PlayerStatus", _testMain.PlayerCharacter.Status);

                callback(dataTable);
            }
        }

        /// <summary>
        /// 敵を発生させる
        /// </summary>
        /// <param name="datas">发生数などを含むハッシュテーブル</param>
        private void InstanceEnemy(Hashtable datas, System.Action<Hashtable> callback)
        {
            // 現在のマップデータに出現する敵を追加する
            _testMain.AddEnemy();

            // The callback receives the same datas it was given, which may be null.
            _testMain.Logger.Log(EventCategory.INSTANCE_ENEMY);

            if (callback != null)
            {
                callback(datas);
            }
        }

        /// <summary>
        /// プレイヤーのコスチュームが変更されるときのイベント
        /// </summary>
        /// <param name="datas"></param>
        private void ChangeCostume(Hashtable datas, System.Action<Hashtable> callback)
        {
            MapData mapData = _testMain.CurrentMapData;

            // Unity's int Random.Range never returns its upper bound, so costumeMaxNum itself is
            // never chosen; the same holds for the weapon and shield ranges below.
            int costumeNum = Random.Range(mapData.costumeMinNum, mapData.costumeMaxNum);
            CostumeParams costume = CostumeParams.Trace(_testMain.CostumesList.list[costumeNum]);
            // The costume is equipped before its stats are evaluated, so cosATK, cosDEF and cosHP
            // in these formulas read the values it had before the assignments below.
            _testMain.PlayerCharacter.Costume = costume;

            costume.Attack = (int)BatchFormula.Eval(CSVFormula.GetFormula(FormulaLabel.CostumeATK.ToString()));
            costume.Defence = (int)BatchFormula.Eval(CSVFormula.GetFormula(FormulaLabel.CostumeDEF.ToString()));
            costume.HP = (int)BatchFormula.Eval(CSVFormula.GetFormula(FormulaLabel.CostumeHP.ToString()));

            _testMain.Logger.Log(EventCategory.CHANGE_COSTUME);

            if (callback != null)
            {
                Hashtable hash = new Hashtable();
                hash.Add("MapData", mapData);
                hash.Add("CostumeParams", _testMain.PlayerCharacter.Costume);

                callback(hash);
            }
        }

        /// <summary>
        /// プレイヤーの武器が変更
        /// </summary>
        /// <param name="datas"></param>
        private void ChangeWeapon(Hashtable datas, System.Action<Hashtable> callback)
        {
            MapData mapData = _testMain.CurrentMapData;

			int weaponNum = Random.Range(mapData.weakWeaponNum, mapData.strongWeaponNum);
            EquipData weapon = EquipData.Trace(_testMain.EquipmentsList.weaponList[weaponNum]);
            // The weapon is equipped before ATK is evaluated, so equipATK in the Weapon formula
            // reads the new weapon's ATK from before this assignment, not the old weapon's.
            _testMain.PlayerCharacter.Weapon = weapon;

            weapon.ATK = (float)BatchFormula.Eval(CSVFormula.GetFormula(FormulaLabel.Weapon.ToString()));
           
            _testMain.Logger.Log(EventCategory.CHANGE_WEAPON);

            if (callback != null)
            {
                Hashtable hash = new Hashtable();
                hash.Add("MapData", mapData);
                hash.Add("EquipData", _testMain.PlayerCharacter.Weapon);

                callback(hash);
            }
        }

        /// <summary>
        /// プレイヤーの盾が変更
        /// </summary>
        /// <param name="datas"></param>
        private void ChangeShield(Hashtable datas, System.Action<Hashtable> callback)
        {
            MapData mapData = _testMain.CurrentMapData;

            int shieldNum = Random.Range(mapData.weakShieldNum, mapData.strongShieldNum);
            EquipData shield = EquipData.Trace(_testMain.EquipmentsList.shieldList[shieldNum]);
            // Equipping comes first for the same reason, so equipDEF reads the new shield.
            _testMain.PlayerCharacter.Shield = shield;

            shield.DEF = (float)BatchFormula.Eval(CSVFormula.GetFormula(FormulaLabel.Shield.ToString()));

            _testMain.Logger.Log(EventCategory.CHANGE_SHIELD);

            if (callback != null)
            {
                Hashtable hash = new Hashtable();
                hash.Add("MapData", mapData);
                hash.Add("EquipData", _testMain.PlayerCharacter.Shield);

                callback(hash);
            }
        }

        /// <summary>
        /// プレイヤーのHPが0になった時のイベント
        /// </summary>
        /// <param name="datas">引数として渡されたデータ</param>
        private void DeadPlayer(Hashtable datas, System.Action<Hashtable> callback)
        {
            _testMain.Logger.Log(EventCategory.DEAD_PLAYER);

            if (callback != null)
            {
                callback(null);
            }
        }

        /// <summary>
        /// 敵が死んだ時のイベント
        /// </summary>
        /// <param name="datas">キャラクターのステータスが格納されたハッシュテーブル</param>
        private void DeadEnemy(Hashtable datas, System.Action<Hashtable> callback)
        {
            // datas must hold the enemy under "ENEMY"; it is passed on under the same key in a
            // fresh table.
            Enemy enemy = (Enemy)GetActorFromHashtable(datas, ActorCategory.ENEMY);

            _testMain.Logger.Log(EventCategory.DEAD_ENEMY, enemy);

            if (callback != null)
            {
                Hashtable table = new Hashtable();
                SetActorToHashtable(ref table, GetActorFromHashtable(datas, ActorCategory.ENEMY));

                callback(table);
            }
        }

        /// <summary>
        /// プレイヤー復活
        /// </summary>
        /// <param name="datas">引数として引き渡されるデータ</param>
        private void Reborn(Hashtable datas, System.Action<Hashtable> callback)
        {
            ActorStatus playerStatus = _testMain.PlayerCharacter.Status;
            // HP回復
            playerStatus.CurrentHp = playerStatus.SumHp;

            // HP is restored before the stage is reinitialized.
            _testMain.RebornInitializeStage();

            _testMain.Logger.Log(EventCategory.REBORN);

            if (callback != null)
            {
                callback(null);
            }
        }
		
		/// <summary>
        /// ゲームを諦める
        /// </summary>
        /// <param name="datas">引数として引き渡されるデータ</param>
        private void AbandonGame(Hashtable datas, System.Action<Hashtable> callback)
        {
            _testMain.Logger.Log(EventCategory.ABANDON_GAME);

            if (callback != null)
            {
                callback(null);
            }
        }


        /// <summary>
        /// １階層アップするイベント
        /// </summary>
        /// <param name="datas">引数として引き渡されたデータ</param>
        private void UpFloor(Hashtable datas, System.Action<Hashtable> callback)
        {
            _testMain.CurrentFloor++;
            
            _testMain.Logger.Log(EventCategory.UP_FLOOR);
            
            if (callback != null)
            {
                callback(null);
            }
        }

        private void ChangeDungeon(Hashtable datas, System.Action<Hashtable> callback)
        {
            // Entering a dungeon always restarts at floor 1.
            _testMain.CurrentFloor = 1;

            // This callback runs before the event is logged, unlike every other handler.
            if (callback != null)
            {
                callback(null);
            }

            _testMain.Logger.Log(EventCategory.CHANGE_DUNGEON);
        }

        /// <summary>
        /// ログ出力する
        /// </summary>
        /// <param name="obj">出力内容</param>
        public void TakeLog(object obj)
        {
            if (EditorLog)
            {
                Debug.Log(obj);
            }
        }

        /// <summary>
        /// ハッシュテーブルから指定したアクターを取得する
        /// </summary>
        private Actor.Actor GetActorFromHashtable(Hashtable table, ActorCategory category)
        {
            // Every failure returns null, so callers that cast the result and read Status need the
            // table and key to be present.
            if (table == null)
            {
                Debug.LogError("Not received hashtable in GetActorFromHashtable method");

                return null;
            }

            // The key is the category's enum name, and the stored value must be an Actor.
            if (table.ContainsKey(category.ToString()))
            {
                if (table[category.ToString()] is Actor.Actor)
                {
                    return (Actor.Actor)table[category.ToString()];
                }
            }

            Debug.LogError(category.ToString() + " is not found from passed hashtable");

            return null;
        }

        /// <summary>
        /// 指定したハッシュテーブルにActorの情報を書き込む
        /// </summary>
        public static void SetActorToHashtable(ref Hashtable table, Actor.Actor actor)
        {
            if (table == null)
            {
                Debug.LogError("Received hashtable was null");

                return;
            }

            // Only one actor per category is kept; a second actor of the same category is logged
            // and not stored, so the first one remains.
            if (table.ContainsKey(actor.Category.ToString()))
            {
                Debug.LogError("Already exist " + actor.Category.ToString() +
                                        ".\n So, Object didn't regist to hashtable");

                return;
            }

            table.Add(actor.Category.ToString(), actor);
        }
        #endregion
    }
}
