using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using pt.ActorManager;
using pt.Actor;
using pt.Define;
using pt.Event;
using pt.Formula;
using pt.Log;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace pt.TestMain
{
    using Enemy = pt.Actor.Enemy;
    using TreasureBox = pt.Actor.TreasureBox;
    using Key = pt.Actor.Key;
    public class TestMain
    {
        /// <summary>
        /// バッチのデバッグログを取るか
        /// </summary>
        public bool DebugLog
        {
            // The state lives on the BatchEvent singleton, so this flag is shared with every other
            // user of BatchEvent.Instance.
            get { return BatchEvent.Instance.EditorLog;} 
            set { BatchEvent.Instance.EditorLog = value;}
        }
        
        /// <summary>
        /// プレイヤーキャラクター
        /// </summary>
        private Actor.Player _playerCharacter;
        public Actor.Player PlayerCharacter { get { return _playerCharacter; }}

        /// <summary>
        /// ステージに配置したアクター情報を収める
        /// </summary>
        private List<Actor.Actor> _onStageActors;
        public List<Actor.Actor> OnStageActors { get { return _onStageActors; } }

        /// <summary>
        /// アクターマネージャー
        /// </summary>
        private ActorManager.ActorManager _actorManager;

        private DungeonData _dungeonsList;
        private EquipList _equipmentsList;
        private CostumeList _costumesList;
        private BossPatern _bossPattern;

        /// <summary>
        /// 現在のボス魂
        /// </summary>
        private int _currentBossSoul;
        public int CurrentBossSoul { get { return _currentBossSoul; } set { _currentBossSoul = value;} }

        /// <summary>
        /// 現在のフロア
        /// </summary>
        private int _currentFloor;
        public int CurrentFloor { get { return _currentFloor; } set{ _currentFloor = value; } }

        /// <summary>
        /// 現在のステージ番号
        /// </summary>
        private int _currentStageNumber;
        public int CurrentStageNumber { get { return _currentStageNumber; } set { _currentStageNumber = value; } }

        /// <summary>
        /// ダンジョンデータ
        /// </summary>
        public DungeonData DungeonsList
        {
            get
            {
                // Resources.Load returns null for a missing asset, so a missing asset is looked up
                // again on every access.
                if (_dungeonsList == null)
                {
                    _dungeonsList = Resources.Load<DungeonData>(Define.Define.SCRIPTABLE_ROOT + "DungeonData");
                }
                return _dungeonsList;
            }
        }

        /// <summary>
        /// 装備品リスト
        /// </summary>
        public EquipList EquipmentsList
        {
            get
            {
                if (_equipmentsList == null)
                {
                    _equipmentsList = Resources.Load<EquipList>(Define.Define.SCRIPTABLE_ROOT + "EquipmentStatus/EquipList");
                }
                return _equipmentsList;
            }
        }

        /// <summary>
        /// 衣装ステータスのsオブジェクト
        /// </summary>
        public CostumeList CostumesList
        {
            get
            {
                if (_costumesList == null)
                {
                    _costumesList = Resources.Load<CostumeList>(Define.Define.SCRIPTABLE_ROOT + "CharacterData/Player/CostumeList");
                }
                return _costumesList;
            }
        }

        /// <summary>
        /// 現在のマップデータ
        /// </summary>
        public MapData CurrentMapData { get { return DungeonsList.mapData[_currentStageNumber]; } }

        /// <summary>
        /// ルーム強化
        /// </summary>
        private EnhanceData _roomEnhance;
        public EnhanceData RoomEnhance { get { return _roomEnhance; } }

        /// <summary>
        /// アクターマネージャー
        /// </summary>
        public ActorManager.ActorManager ActorManager { get { return _actorManager; } }
        
        /// <summary>
        /// ログ
        /// </summary>
        private BatchLogger _logger;
        public BatchLogger Logger { get { return _logger; } }
        
        /// <summary>
        /// アクターIDカウンター
        /// </summary>
        private int _actorIDCounter;

        /// <summary>
        /// ボス戦か
        /// </summary>
        private bool _isBossRoom;

        /// <summary>
        /// リバースした回数
        /// </summary>
        private int _rebornCount;
        
        public TestMain()
        {
            // This is set before the player is built, so anything reaching BatchFormula during
            // construction finds this instance.
            BatchFormula.TestMain = this;
            _playerCharacter = new Actor.Player(0, 0);
            _playerCharacter.InitializeStatus();
            
            _onStageActors = new List<Actor.Actor>();
            _actorManager = new ActorManager.ActorManager(this);
            
            _bossPattern = Resources.Load<BossPatern>(
                Define.Define.SCRIPTABLE_ROOT + "BossPattern");
            _roomEnhance = new EnhanceData();

            _logger = new BatchLogger(this, true);
            
            Initialize();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Initialize()
        {
            _roomEnhance.Reset();

            _currentStageNumber = 0;
            _currentBossSoul = 0;
            _actorIDCounter = 0;
            _rebornCount = 0;
            _currentFloor = 1;
            _isBossRoom = false;
            
            InstanceRoom();
            _actorManager.ResetStage();
            
            // 本来は個々のクラスが持つ処理なのだが、バッチを回している間はさせない
            // 理由は不可視となる処理によってログを追いづらいため
            BatchEvent.Instance.TestMain = this;
        }

        /// <summary>
        /// ルームの生成
        /// </summary>
        public void InstanceRoom()
        {
            MapData nextMapData = DungeonsList.mapData[_currentStageNumber];

            int instanceEnemyNum = TDDefine.MAX_ENEMY;
            int instanceRecoveryItemsNum = TDDefine.MAX_RECOVERY;
            int instanceItemsNum = TDDefine.MAX_ITEM;
            int instanceKeyNum = TDDefine.MAX_KEY;
            
            // 偶数の階層(二階層おき)の場合、1部屋の配置数を増やす
            if (_currentFloor % 2 == 0)
            {
                int normalRoomPer = TDDefine.NORMAL_ROOM_PER;
                int enemyRoomPer = normalRoomPer + TDDefine.ENEMY_ROOM_PER;
                int itemRoom = enemyRoomPer + TDDefine.ENEMY_ROOM_PER;
                int obstacleRoom = itemRoom + TDDefine.OBSTACLE_ROOM_PER;
                int maxPercentAmount = obstacleRoom;
                
                int floorRndNum = UnityEngine.Random.Range(0, maxPercentAmount);

                if (floorRndNum > normalRoomPer && floorRndNum <= enemyRoomPer)
                {
                    instanceEnemyNum += TDDefine.ADD_NUMBER;
                }
                else if (floorRndNum > enemyRoomPer && floorRndNum <= itemRoom)
                {
                    instanceItemsNum += TDDefine.ADD_NUMBER;
                }
            }

            _onStageActors.Clear();
            // IDs restart at 0 each room. Items are added first, so the treasure box always gets
            // ID 0; enemies, recovery items and the key follow.
            _actorIDCounter = 0;
            
            InstanceItems(nextMapData, instanceItemsNum);

            InstanceEnemies(nextMapData, instanceEnemyNum);
            
            InstanceRecoveryItems(instanceRecoveryItemsNum);
            
            InstanceKey();
            
            // The list is shuffled before ResetStage, so encounter order does not follow creation
            // order.
            ShuffleActorsList();
            
            _actorManager.ResetStage();
        }

        /// <summary>
        /// ボスルームの生成
        /// </summary>
        private void InstanceBossRoom()
        {
            _actorIDCounter = 0;
            _onStageActors.Clear();
            
            // First() throws InvalidOperationException when no boss pattern matches the current
            // map type.
            BossPaternData bossEnemyData = _bossPattern.dataArray.Where(
                x => x.Map.mapTypeID == DungeonsList.mapData[_currentStageNumber].mapTypeID).First();

            for (int i = 0; i < bossEnemyData.Enemynum.Length; i++)
            {
                CharacterData enemyData = bossEnemyData.Enemynum[i];
                _onStageActors.Add(new Enemy(_actorIDCounter++, i, enemyData));
            }
            
            _actorManager.ResetStage();
        }

        /// <summary>
        /// アクターの並びをシャッフル
        /// </summary>
        public void ShuffleActorsList()
        {
            for (int i = 0; i < _onStageActors.Count; i++)
            {
                // Range(int, int) excludes the upper bound, so rnd falls in [i, Count - 1]. Each
                // element may stay put, and every order is equally likely.
                int rnd = UnityEngine.Random.Range(i, _onStageActors.Count);

                Actor.Actor tmp = _onStageActors[rnd];
                _onStageActors[rnd] = _onStageActors[i];
                _onStageActors[i] = tmp;
            }
        }

        /// <summary>
        /// 敵を生成
        /// </summary>
        public void AddEnemy()
        {
            _onStageActors.Add(
                new Enemy(
                    _actorIDCounter++, 
                    UnityEngine.Random.Range(10, 100), 
                    RandomSelectEnemy(CurrentMapData) ));
        }

        /// <summary>
        /// ダンジョンを動的生成
        /// </summary>
        public void DungeonProgress()
        {
            _currentBossSoul = 0;

            _currentFloor = 1;
            
            bool abandonGame = false;

            _currentStageNumber = 0;
            // This uses the backing field directly. It is non-null only because construction
            // already went through DungeonsList via InstanceRoom.
            while(_currentStageNumber < _dungeonsList.mapData.Length && !abandonGame)
            {
                _currentBossSoul = 0;
                _isBossRoom = false;
                
                // Rooms repeat until the boss soul count reaches MAX_BOSS_SOUL. Nothing in this
                // method raises it, so this loop ends only through event handlers or abandonment.
                while (_currentBossSoul < TDDefine.MAX_BOSS_SOUL && !abandonGame)
                {
                    InstanceRoom();
                    
                    // Range(0, 100) yields 0 to 99, so BOSS_SOUL_PERSENT is a chance in percent;
                    // for example, 30 gives a 30 % chance.
                    bool isGottenSoul = UnityEngine.Random.Range(0, 100) < TDDefine.BOSS_SOUL_PERSENT;
                    if (isGottenSoul)
                    {
                        BatchEvent.Instance.FireOfEvent(
                            EventCategory.GET_BOSS_SOUL, null, null);
                    }
                    
                    bool hasKey = false;
                    // The current actor is handled before advancing. The null check covers a stage
                    // with no actors.
                    do
                    {
                        Actor.Actor currentActor = _actorManager.CurrentActor();
                        if (currentActor == null)
                        {
                            break;
                        }

                        switch (currentActor.Category)
                        {
                            case ActorCategory.ENEMY :
                                Enemy enemy = (Enemy)currentActor;
                                while (!enemy.Status.IsDead)
                                {
                                    AttackFromEnemy(enemy);

                                    // abandonGame becomes true only if the ABANDON_GAME callback
                                    // runs. The break leaves only the attack loop; the do-while
                                    // condition then ends the room.
                                    if (!IsContinueGame())
                                    {
                                        BatchEvent.Instance.FireOfEvent(
                                            EventCategory.ABANDON_GAME, 
                                            null, 
                                            delegate(Hashtable hash)
                                            {
                                                Debug.Log("Abandon game");
                                                abandonGame = true;
                                                return ;
                                            });
                                        break;
                                    }
                                    
                                    if(!abandonGame)AttackToEnemy(enemy);
                                }

                                break;
                            case ActorCategory.KEY :
                                BatchEvent.Instance.FireOfEvent(
                                    EventCategory.GET_KEY, 
                                    null, 
                                    delegate(Hashtable hash){
                                        hasKey = true;
                                        return ;
                                    });
                                break;
                            case ActorCategory.RECOVERY :
                                Hashtable h = new Hashtable();
                                BatchEvent.SetActorToHashtable(ref h, currentActor);
                                BatchEvent.Instance.FireOfEvent(
                                    EventCategory.GET_RECOVER_ITEM, 
                                    h,
                                    null );
                                break;
                            case ActorCategory.TREASURE_BOX :
                                BatchEvent.Instance.FireOfEvent(
                                    EventCategory.OPEN_TREASURE_BOX, 
                                    null,
                                    null );
                                break;
                            case ActorCategory.WOOD_BOX :
                                BatchEvent.Instance.FireOfEvent(
                                    EventCategory.OPEN_WOOD_BOX, 
                                    null,
                                    null );
                                break;
                        }
                    }
                    while (_actorManager.NextActor() != null && !abandonGame);

                    if(abandonGame) break;
                    // Each cleared room adds one random room enhance level.
                    BatchEvent.Instance.FireOfEvent(
                        EventCategory.UP_FLOOR, 
                        null, 
                        delegate(Hashtable _ ) {
                            AddRoomEnhance();
                            return;
                        });
                }

                if (abandonGame) break;

                _onStageActors.Clear();
                InstanceBossRoom();

                // This tells RebornInitializeStage to rebuild the boss room rather than a normal
                // room.
                _isBossRoom = true;

                do
                {
                    Actor.Actor currentActor = _actorManager.CurrentActor();
                    if(currentActor == null) break;
                    
                    // Non-enemy actors in the boss room are skipped.
                    Enemy enemy = currentActor as Enemy;
                    if (enemy != null)
                    {
                        while (!enemy.Status.IsDead)
                        {
                            AttackFromEnemy(enemy);

                            if (!IsContinueGame())
                            {
                                BatchEvent.Instance.FireOfEvent(
                                    EventCategory.ABANDON_GAME,
                                    null,
                                    delegate(Hashtable hash)
                                    {
                                        Debug.Log("Abandon game");
                                        abandonGame = true;
                                    });
                                break;
                            }

                            if (!abandonGame)AttackToEnemy(enemy);
                        }
                    }
                }
                while (_actorManager.NextActor() != null && !abandonGame);

                // Room enhance is reset only when the dungeon is cleared, not on abandonment.
                if (!abandonGame)
                {
                    BatchEvent.Instance.FireOfEvent(
                       EventCategory.CHANGE_DUNGEON,
                       null,
                       delegate (Hashtable _)
                       {
                           ResetRoomEnhance();
                       });
                }
                
                // This also runs after an abandoned boss fight; the loop condition then ends the
                // run.
                _currentStageNumber++;
            }

            Debug.Log("Completed events batch");
            // The log is written once, whether every dungeon was cleared or the game was
            // abandoned.
            _logger.WriteToTextFile();
            
        }

        /// <summary>
        /// 敵を攻撃するメソッド
        /// </summary>
        private void AttackToEnemy(Enemy enemy)
        {
            Hashtable toEnemy = new Hashtable();
            BatchEvent.SetActorToHashtable(ref toEnemy,enemy);
            bool isDeadEnemy = false;
            BatchEvent.Instance.FireOfEvent(
                EventCategory.ATTACK_TO_ENEMY,
                toEnemy,
                delegate(Hashtable hash)
                {
                    // The cast throws if the handler leaves isDead missing or not a bool. If the
                    // callback never runs, the enemy counts as alive.
                    isDeadEnemy = (bool)hash["isDead"];
                });
            if (isDeadEnemy)
            {
                Hashtable deadEnemyData = new Hashtable();
                BatchEvent.SetActorToHashtable(ref deadEnemyData, enemy);
                BatchEvent.Instance.FireOfEvent(
                    EventCategory.DEAD_ENEMY,
                    deadEnemyData,
                    delegate (Hashtable _)
                    {
                        BatchEvent.Instance.TakeLog(
                            string.Format("{0} died by player character's attack.",enemy.Status.Name));
                        return;
                    });
            }
        }

        /// <summary>
        /// 敵から攻撃するメソッド
        /// </summary>
        private void AttackFromEnemy(Enemy enemy)
        {
            Hashtable fromEnemy = new Hashtable();
            BatchEvent.SetActorToHashtable(ref fromEnemy, enemy);
            bool isDeadPlayer = false;
            // There is one attack event per ActionOfNum, all sharing one hashtable, stopping at
            // the first attack that kills the player. An ActionOfNum of 0 means no attack.
            for (int i = 0; i < enemy.Status.ActionOfNum; i++)
            {
                BatchEvent.Instance.FireOfEvent(
                    EventCategory.ATTACK_FROM_ENEMY,
                    fromEnemy,
                    delegate (Hashtable hash) {
                        isDeadPlayer = (bool)hash["isDead"];
                        return;
                    });

                if (isDeadPlayer) break;
            }
                
            if (isDeadPlayer)
            {
                BatchEvent.Instance.FireOfEvent(
                    EventCategory.DEAD_PLAYER, 
                    null, 
                    delegate(Hashtable _)  {
                        BatchEvent.Instance.TakeLog(
                            string.Format("Player character died by {0}'s attack",enemy.Status.Name)); 
                        return ;
                    });

                // _rebornCount is reset only in Initialize, so REBORN_MAX caps revivals for the
                // whole run, not per dungeon. For example, 3 means a fourth death fires no REBORN.
                if (_rebornCount < Define.Define.REBORN_MAX)
                {
                    _rebornCount++;
                    BatchEvent.Instance.FireOfEvent(
                        EventCategory.REBORN,
                        null,
                        null);
                }
            }
        }

        /// <summary>
        /// ルームのパラメータ強化(部屋順次の強化)
        /// </summary>
        public void AddRoomEnhance()
        {
            // Range(int, int) excludes Count, so this picks 0 to Count - 1. It assumes ENHANCE
            // values run contiguously from 0.
            _roomEnhance.AddLevelR(
                (ENHANCE)UnityEngine.Random.Range(0, EnumSize<ENHANCE>.Count) );
        }

        /// <summary>
        /// ルームのパラメータ強化をリセット
        /// </summary>
        public void ResetRoomEnhance()
        {
            _roomEnhance.Reset();
        }

        /// <summary>
        /// 初期化したステージを再ロード
        /// </summary>
        public void RebornInitializeStage()
        {
            if (_isBossRoom)
            {
                InstanceBossRoom();
            }
            else
            {
                // InstanceRoom rolls fresh contents, so a reborn normal room is not the same room.
                InstanceRoom();
            }
        }

        /// <summary>
        /// 続けるか
        /// </summary>
        /// <returns>ゲームを続けるなら true を返す</returns>
        public bool IsContinueGame()
        {
            if (_playerCharacter.Status.IsDead)
            {
                return false;
            }
            return true;
        }

        public void DungeonProgressTest()
        {
            Stopwatch st = new Stopwatch();
            
            MapData nextMapData = DungeonsList.mapData[0];
            
            _onStageActors.Clear();

            // Only CHANGE_WEAPON is timed, over 100 newly added enemies. Actor IDs and the actor
            // manager are not reset here.
            InstanceEnemies(nextMapData, 100);

            st.Start();
            BatchEvent.Instance.FireOfEvent(EventCategory.CHANGE_WEAPON, null, null);
            st.Stop();

            TimeSpan timespan = st.Elapsed;
            
            BatchEvent.Instance.TakeLog("Elapsed time is " + timespan.ToString());
            
            BatchEvent.Instance.TakeLog("all completed");

        }
        
        /// <summary>
        /// 敵を生成
        /// </summary>
        private void InstanceEnemies(MapData nextMapData, int instanceNum)
        {
            for (int i = 0; i < instanceNum; i++)
            {
                Enemy enemy = new Enemy(_actorIDCounter++, i,
                    RandomSelectEnemy(nextMapData));
                _onStageActors.Add(enemy);
            }
        }

        /// <summary>
        /// アイテムを部屋内に生成
        /// </summary>
        private void InstanceItems(MapData nextMapData, int instanceNum)
        {
            // One treasure box is always added, then instanceNum - 1 wood boxes. For example, 3
            // gives one treasure box and two wood boxes, and 0 still gives the treasure box.
            _onStageActors.Add(new TreasureBox(_actorIDCounter++, 0, nextMapData));
            
            for (int i = 1; i < instanceNum; i++)
            {
                _onStageActors.Add(new WoodBox(_actorIDCounter++, i));
                
            }
        }

        /// <summary>
        /// 回復アイテムを生成
        /// </summary>
        private void InstanceRecoveryItems(int instanceNum)
        {
            for (int i = 0; i < instanceNum; i++)
            {
                _onStageActors.Add(new Recovery(_actorIDCounter++, i));
            }
        }

        /// <summary>
        /// 鍵を生成
        /// </summary>
        private void InstanceKey()
        {
            _onStageActors.Add(new Key(_actorIDCounter++, 0));
        }
        
        /// <summary>
        /// 敵の出現をパーセンテージで決める
        /// </summary>
        /// <param name="mapData"></param>
        /// <returns></returns>
        private CharacterData RandomSelectEnemy(MapData mapData)
        {
            // LINQ Reverse leaves the source order unchanged. This picks the last entry whose Turn
            // is below the current floor. First() throws if none qualifies, for example on floor 1
            // without a Turn of 0 or less.
            EnemyPercent enemyPercent = 
                mapData.enemyPercent.Reverse().Where(x => x.Turn < _currentFloor).First();
            
            // Percent entries are weights matched by index to EnemyDatas. For example, with {50,
            // 30, 20} the roll is 0–99: 0–49 gives index 0, 50–79 gives index 1 and 80–99 gives
            // index 2.
            int maxPercentAmount = enemyPercent.Percent.Sum(); ;
            
            int rndNum = UnityEngine.Random.Range(0, maxPercentAmount);
            int maxPercent = 0;
            for (int i = 0; i < enemyPercent.Percent.Length; i++)
            {
                maxPercent += enemyPercent.Percent[i];
                
                if (rndNum < maxPercent)
                {
                    return mapData.EnemyDatas[i];
                }
            }
            
            // This is reached when all weights are 0, since the roll is then 0 and never below the
            // running total.
            return null;
        }
    }
}
