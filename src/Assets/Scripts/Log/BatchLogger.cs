using System;
using System.Collections.Generic;
using System.Linq;
using pt.Actor;
using pt.Define;
using pt.Event;
using pt.TestMain;
using UnityEngine;

namespace pt.Log
{
    using Enemy = pt.Actor.Enemy;
    public class BatchLogger
    {
        /// <summary>
        /// Each value is a CSV column index. Columns 3, 7, 11, 13, 18 and 37 have no field; the
        /// first header row puts section titles in all of them except 11.
        /// </summary>
        private enum ColNum
        {
            ColCount = 0,

            EventCategory = 1,
            EventRemark = 2,

            DungeonName = 4,
            Floor = 5,
            CurrentBossSoul = 6,

            ReAtk = 8,
            ReDef = 9,
            ReHp = 10,

            Damage = 12,
            EnemyName = 14,
            EnemyHp = 15,
            EnemyAtk = 16,
            EnemyDef = 17,
            CurrentHp = 19,

            CalcedAtk = 20,
            CalcedDef = 21,
            CalcedHp = 22,

            UnitAtk = 23,
            UnitDef = 24,
            UnitHp = 25,

            AddAtk = 26,
            AddDef = 27,
            AddHp = 28,

            WeaponName = 29,
            WeaponAtk = 30,
            ShieldName = 31,
            ShieldDef = 32,
            CostumeName = 33,
            CostumeAtk = 34,
            CostumeDef = 35,
            CostumeHp = 36,

            EnemyCount = 38,
            TreasureBox = 39,
            WoodBox = 40,
            RecoveryItem = 41,
            Key = 42,
            BossSoul = 43,
        }

        /// <summary>
        /// This must stay one more than the largest ColNum (BossSoul = 43), or row indexing throws
        /// IndexOutOfRangeException.
        /// </summary>
        private const int COL_MAX = 44;

        /// <summary>
        /// ログを取るか
        /// </summary>
        private bool _takeLog = false;

        /// <summary>
        /// ログデータ
        /// </summary>
        private List<string[]> _allLog;

        /// <summary>
        /// カウンター
        /// </summary>
        private int _countCol;

        /// <summary>
        /// テストメイン
        /// </summary>
        private TestMain.TestMain _testMain;
        
        public BatchLogger(TestMain.TestMain testMain, bool takeLog)
        {
            _testMain = testMain;
            _takeLog = takeLog;
            
            _countCol = 0;
            _allLog = new List<string[]>();
            
            // Every row starts as COL_MAX empty strings, so unset cells print as nothing. Both
            // header rows are added even when logging is off, so a written file always begins with
            // them.
            string[] titles = new string[COL_MAX].Select(x => string.Empty).ToArray();
            titles[3] = "Dungeon status";
            titles[7] = "Room enhance";
            titles[13] = "Enemy parametor";
            titles[18] = "Player parametor";
            titles[37] = "Remaining map actor count";
            _allLog.Add(titles);
            
            string[] items = 
                new string[COL_MAX].Select(x => string.Empty).ToArray();
            items[(int)ColNum.EventCategory] = "Event category";
            items[(int)ColNum.EventRemark] = "Event remark";
            
            items[(int)ColNum.DungeonName] = "Dungeon name";
            items[(int)ColNum.Floor] = "Floor";
            items[(int)ColNum.CurrentBossSoul] = "Current boss soul";
                
            items[(int)ColNum.ReAtk] = "Atk";
            items[(int)ColNum.ReDef] = "Def";
            items[(int)ColNum.ReHp] = "Hp";
                
            items[(int)ColNum.EnemyName] = "Name";
            items[(int)ColNum.EnemyAtk] = "(Calced)Atk";
            items[(int)ColNum.EnemyDef] = "(Calced)Def";
            items[(int)ColNum.EnemyHp] = "(Calced)Hp";
            items[(int)ColNum.Damage] = "Damage";
            items[(int)ColNum.CurrentHp] = "Current hp";
            items[(int)ColNum.CalcedAtk] = "Calced atk";
            items[(int)ColNum.CalcedDef] = "Calced def";
            items[(int)ColNum.CalcedHp] = "Calced hp";
            items[(int)ColNum.UnitAtk] = "Unit atk";
            items[(int)ColNum.UnitDef] = "Unit def";
            items[(int)ColNum.UnitHp] = "Unit hp";
            items[(int)ColNum.AddAtk] = "Add atk";
            items[(int)ColNum.AddDef] = "Add def";
            items[(int)ColNum.AddHp] = "Add hp";
            items[(int)ColNum.WeaponName] = "Weapon name";
            items[(int)ColNum.WeaponAtk] = "Weapon atk";
            items[(int)ColNum.ShieldName] = "Shield name";
            items[(int)ColNum.ShieldDef] = "Shield def";
            items[(int)ColNum.CostumeName] = "Costume name";
            items[(int)ColNum.CostumeAtk] = "Costume atk";
            items[(int)ColNum.CostumeDef] = "Costume def";
            items[(int)ColNum.CostumeHp] = "Costume hp";
                
            items[(int)ColNum.EnemyCount] = "Enemy count";
            items[(int)ColNum.TreasureBox] = "Treasure box count";
            items[(int)ColNum.WoodBox] = "Wood box count";
            items[(int)ColNum.RecoveryItem] = "Recovery item count";
            items[(int)ColNum.Key] = "Key count";
            items[(int)ColNum.BossSoul] = "Boss soul count";
            _allLog.Add(items);
        }
        
        /// <summary>
        /// ログを数値化して貯めておく
        /// </summary>
        public void Log(EventCategory eventCategory, Enemy enemy = null, float damage = 0, string eventRemark = "")
        {
            // When logging is off, nothing is recorded and the row counter does not advance.
            if (!_takeLog) return;
            
            string[] logArray = new string[COL_MAX].Select(x => string.Empty).ToArray();
            
            // The counter is incremented before use, so the first data row is numbered 1. Header
            // rows leave column 0 empty.
            _countCol++;
            logArray[(int)ColNum.ColCount] = _countCol.ToString();
            logArray[(int)ColNum.EventCategory] = eventCategory.ToString();
            logArray[(int)ColNum.EventRemark] = eventRemark;
            
            // CurrentMapData indexes by CurrentStageNumber, so a valid stage index is needed at
            // log time.
            logArray[(int)ColNum.DungeonName] = _testMain.CurrentMapData.GetMapName();
            logArray[(int)ColNum.Floor] = _testMain.CurrentFloor.ToString();
            logArray[(int)ColNum.CurrentBossSoul] = _testMain.CurrentBossSoul.ToString();
            
            logArray[(int)ColNum.ReAtk] = _testMain.RoomEnhance
                .GetLevel(ENHANCE.ATTACK_POWER_UP).ToString();
            logArray[(int)ColNum.ReDef] = _testMain.RoomEnhance
                .GetLevel(ENHANCE.DEFENSE_POWER_UP).ToString();
            logArray[(int)ColNum.ReHp] = _testMain.RoomEnhance
                .GetLevel(ENHANCE.HITPOINT_POWER_UP).ToString();

            // Without an enemy, the enemy columns and Damage stay empty, even if a damage value
            // was passed.
            if (enemy != null)
            {
                logArray[(int)ColNum.EnemyName] = enemy.Status.Name;
                logArray[(int)ColNum.EnemyAtk] = enemy.Status.CalcedAtk.ToString();
                logArray[(int)ColNum.EnemyDef] = enemy.Status.CalcedDef.ToString();
                logArray[(int)ColNum.EnemyHp] = enemy.Status.CalcedHp.ToString();
                logArray[(int)ColNum.Damage] = damage.ToString();
            }

            logArray[(int)ColNum.CurrentHp] = _testMain.PlayerCharacter.Status.CurrentHp.ToString();
            logArray[(int)ColNum.CalcedAtk] = _testMain.PlayerCharacter.Status.CalcedAtk.ToString();
            logArray[(int)ColNum.CalcedDef] = _testMain.PlayerCharacter.Status.CalcedDef.ToString();
            logArray[(int)ColNum.CalcedHp]  = _testMain.PlayerCharacter.Status.CalcedHp .ToString();
            logArray[(int)ColNum.UnitAtk]   = _testMain.PlayerCharacter.Status.UnitAtk  .ToString();
            logArray[(int)ColNum.UnitDef]   = _testMain.PlayerCharacter.Status.UnitDef  .ToString();
            logArray[(int)ColNum.UnitHp]    = _testMain.PlayerCharacter.Status.UnitHp   .ToString();
            logArray[(int)ColNum.AddAtk]    = _testMain.PlayerCharacter.Status.AddAtk   .ToString();
            logArray[(int)ColNum.AddDef]    = _testMain.PlayerCharacter.Status.AddDef   .ToString();
            logArray[(int)ColNum.AddHp]     = _testMain.PlayerCharacter.Status.AddHp    .ToString();

            if (_testMain.PlayerCharacter.Weapon != null)
            {
                logArray[(int)ColNum.WeaponName] = 
                    _testMain.PlayerCharacter.Weapon.GetName;
                logArray[(int)ColNum.WeaponAtk] = 
                    _testMain.PlayerCharacter.Weapon.ATK.ToString();
            }
            if (_testMain.PlayerCharacter.Shield != null)
            {
                logArray[(int)ColNum.ShieldName] = 
                    _testMain.PlayerCharacter.Shield.GetName;
                logArray[(int)ColNum.ShieldDef] = 
                    _testMain.PlayerCharacter.Shield.DEF.ToString();
            }

            // Costume is read directly, so the player must have one whenever Log runs.
            logArray[(int)ColNum.CostumeName] = 
                _testMain.PlayerCharacter.Costume.Name;
            logArray[(int)ColNum.CostumeAtk] = 
                _testMain.PlayerCharacter.Costume.Attack.ToString();
            logArray[(int)ColNum.CostumeDef] = 
                _testMain.PlayerCharacter.Costume.Defence.ToString();
            logArray[(int)ColNum.CostumeHp] = 
                _testMain.PlayerCharacter.Costume.HP.ToString();

            // Each count re-queries CurrentIndexAfterActors() and keeps one category; the six
            // counts are separate scans.
            logArray[(int)ColNum.EnemyCount] =
                _testMain.ActorManager.CurrentIndexAfterActors().Where(x
                    => x.Category == ActorCategory.ENEMY).Count().ToString();
            logArray[(int)ColNum.TreasureBox] =
                _testMain.ActorManager.CurrentIndexAfterActors().Where(x
                    => x.Category == ActorCategory.TREASURE_BOX).Count()
                    .ToString();
            logArray[(int)ColNum.WoodBox] =
                _testMain.ActorManager.CurrentIndexAfterActors().Where(x
                    => x.Category == ActorCategory.WOOD_BOX).Count().ToString();
            logArray[(int)ColNum.RecoveryItem] =
                _testMain.ActorManager.CurrentIndexAfterActors().Where(x
                    => x.Category == ActorCategory.RECOVERY).Count().ToString();
            logArray[(int)ColNum.Key] =
                _testMain.ActorManager.CurrentIndexAfterActors().Where(x
                    => x.Category == ActorCategory.KEY).Count().ToString();
            logArray[(int)ColNum.BossSoul] =
                _testMain.ActorManager.CurrentIndexAfterActors().Where(x
                    => x.Category == ActorCategory.BOSS_SOUL).Count().ToString();
            
            _allLog.Add(logArray);
        }
        
        /// <summary>
        /// テキストファイルに書き出し
        /// </summary>
        public void WriteToTextFile()
        {
            System.IO.StreamWriter writer;

            System.IO.FileInfo fileInfo;
            
            // Hour, minute and second are unpadded and comma-separated, so 9:05:03 gives 9,5,3
            // before the @ and the date.
            string dateName = DateTime.Now.ToString("H,m,s@yyyy_MM_dd");
            
            fileInfo = new System.IO.FileInfo(
                Define.Define.LOG_TEXT_DIRECTRY + dateName + ".csv");
            // Deleting first and then appending amounts to overwriting a file of the same name.
            if (fileInfo.Exists)
            {
                fileInfo.Delete();
            }

            writer = fileInfo.AppendText();
            writer.AutoFlush = true;

            // All rows held since construction are written, headers first. The list is not
            // cleared, so a second call writes everything again.
            foreach (string[] log in _allLog)
            {
                for (int i = 0; i < log.Length; i++)
                {
                    // Every cell, including the last, is followed by a comma, so each line ends in
                    // a trailing comma.
                    writer.Write(log[i] + ",");
                }

                writer.WriteLine(string.Empty);
            }

            writer.Close();
        }
    }
}
