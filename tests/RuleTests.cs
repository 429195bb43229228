using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using pt.Formula;
using pt.TestMain;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

namespace Game.Tests
{
    /// <summary>The rules the game and the batch rest on: formulas, enemy odds, enhance levels, ranks, coins, rooms, paths, damage.</summary>
    [Collection("Game")]
    public class RuleTests
    {
        [Theory]
        [InlineData("2+3*4", 14)]                     // * before +
        [InlineData("((1+2)*(3+(4-1)))/9", 2)]        // nested parentheses
        [InlineData("-3+-(2*2)", -7)]                 // unary minus on a number and on a group
        [InlineData("2.5E-01*8", 2)]                  // decimals and the exponent float.ToString writes
        public void FormulasFollowArithmeticInTheGameAndTheBatch(string formula, double expected)
        {
            // The game and the batch must agree to 6 decimal places. For example, 2.5E-01*8 is
            // 0.25 * 8 = 2.
            Assert.Equal(expected, FormulaCalc.Eval(formula), 6);
            Assert.Equal(expected, BatchFormula.Eval(formula), 6);
        }

        [Fact]
        public void FormulaVariablesAndRangesTakeTheGamesOrTheBatchsValues()
        {
            // GameData is reset before and after, so the values set here don't leak into the next
            // tests of the shared collection.
            GameData.Reset();
            GameData._PlayerStatus.SAtk = 7;
            GameData._PlayerStatus.WeaponInfo.Atk = 3;
            GameData._RoomData.Floor = 4;
            // 7 + 3 * 2 + 4 = 17.
            Assert.Equal(17, FormulaCalc.Eval("[pATK]+[equipATK]*2+[currentFloor]"));
            Assert.Equal(10, FormulaCalc.Eval(CSVFormula.GetFormula("PlayerATK")));

            TestMain batch = new TestMain();
            batch.CurrentFloor = 6;
            // A fresh batch has pATK 5 here: 5 * 10 + 6 = 56.
            Assert.Equal(5 * 10 + 6, BatchFormula.Eval("[pATK]*10+[currentFloor]"));

            // A range with equal ends gives that value. A random range is sampled 50 times to
            // check it stays within its ends.
            Assert.Equal(3, FormulaCalc.Eval("[3~3]"));
            Assert.Equal(3, BatchFormula.Eval("[3~3]"));
            for (int i = 0; i < 50; i++)
            {
                Assert.InRange(FormulaCalc.Eval("[1~1.2]"), 1, 1.2);
                Assert.InRange(BatchFormula.Eval("[1~1.2]"), 1, 1.2);
            }
            GameData.Reset();
        }

        [Theory]
        [InlineData("(1+2")]      // ')' missing
        [InlineData("1+2)")]      // left over
        [InlineData("3*")]        // ends after an operator
        [InlineData("[pATK+1")]   // ']' missing
        [InlineData("[nope]*2")]  // unknown variable
        public void MalformedFormulasAreRejected(string formula)
        {
            Assert.Throws<FormatException>(() => FormulaCalc.Eval(formula));
        }

        [Fact]
        public void EveryFormulaLabelHasAFormulaTheBatchEvaluatesAndAMissingLabelIsZero()
        {
            TestMain batch = new TestMain();
            pt.Actor.Enemy enemy = new pt.Actor.Enemy(0, 0, batch.DungeonsList.mapData[0].EnemyDatas[0]);
            // Any message the evaluators print lands in this log, which must stay empty.
            string log = Play.Logged(() =>
            {
                foreach (FormulaLabel label in Enum.GetValues(typeof(FormulaLabel)))
                {
                    string formula = CSVFormula.GetFormula(label.ToString());
                    // "0" is what a missing label returns, so no real label may map to it.
                    Assert.NotEqual("0", formula);
                    double value = label == FormulaLabel.Damage
                        ? BatchFormula.DamageEval(formula, batch.PlayerCharacter, enemy)
                        : BatchFormula.EnemyEval(formula, enemy);
                    Assert.False(double.IsNaN(value), label.ToString());
                }
            });
            Assert.Equal(string.Empty, log);

            // Passing false suppresses the not-found message; the default prints it.
            Assert.Equal("0", CSVFormula.GetFormula("NoSuchLabel", false));
            Assert.Contains("Formula 'NoSuchLabel' is not found", Play.Logged(() => Assert.Equal("0", CSVFormula.GetFormula("NoSuchLabel"))));
        }

        [Fact]
        public void EnemyOddsDependOnTheFloorInTheGameAndTheBatch()
        {
            Play.Boot();
            DungeonManager dungeon = DungeonManager.Instance;
            string[] names = dungeon.DungeonData.mapData[0].EnemyDatas.Select(d => d.name).ToArray();   // Slime, Bat, Goblin
            HashSet<string> picked = new HashSet<string>();
            dungeon.CurrentFloor = 2;
            Assert.Equal(new[] { 60, 40 }, dungeon.GetPercentData(0).Percent);
            // The odds for floor 2 cover only the first two enemies, so 300 picks see only those.
            // They are sorted into data order to compare.
            for (int i = 0; i < 300; i++) picked.Add(dungeon.MonsterSelect(0).name);
            Assert.Equal(names.Take(2), picked.OrderBy(n => Array.IndexOf(names, n)));
            dungeon.CurrentFloor = 3;
            Assert.Equal(new[] { 40, 30, 30 }, dungeon.GetPercentData(0).Percent);
            dungeon.CurrentFloor = 9;
            Assert.Equal(new[] { 20, 40, 40 }, dungeon.GetPercentData(0).Percent);
            // picked keeps the names from floor 2, so a count of 3 means the third enemy now
            // appears.
            for (int i = 0; i < 300; i++) picked.Add(dungeon.MonsterSelect(0).name);
            Assert.Equal(names.Length, picked.Count);

            // The batch counts floors from 1: floor 3 still uses the first odds, floor 4 the second.
            TestMain batch = new TestMain();
            batch.CurrentFloor = 3;
            for (int i = 0; i < 300; i++) batch.AddEnemy();
            Assert.DoesNotContain(batch.OnStageActors.OfType<pt.Actor.Enemy>(), e => e.Status.Name == names[2]);
            batch.CurrentFloor = 4;
            for (int i = 0; i < 300; i++) batch.AddEnemy();
            Assert.Contains(batch.OnStageActors.OfType<pt.Actor.Enemy>(), e => e.Status.Name == names[2]);
            GameData.Reset();
        }

        [Fact]
        public void EnhanceLevelsRiseByOneHpAlsoByTheDungeonStepAndStayWithin0To999()
        {
            GameData.Reset();
            // With CurrentMapStep 2, LevelUpD raises every level by one and HP by a further 2: HP
            // goes 1 + 1 + 2 = 4, the others 0 + 1 = 1.
            GameData._RoomData.CurrentMapStep = 2;
            EnhanceData e = new EnhanceData();
            e.AddLevelR(ENHANCE.HITPOINT_POWER_UP);
            Assert.Equal(1, e.GetLevel(ENHANCE.HITPOINT_POWER_UP));
            e.LevelUpD();
            Assert.Equal(new[] { 1, 1, 1 + 3 }, e.Enhance);
            // 5000 is clamped to 999, and a raise at 999 stays at 999. Defence goes 998, 999, then
            // holds at 999.
            e.SetLevel(ENHANCE.ATTACK_POWER_UP, 5000);
            Assert.Equal(999, e.GetLevel(ENHANCE.ATTACK_POWER_UP));
            e.AddLevelR(ENHANCE.ATTACK_POWER_UP);
            e.SetLevel(ENHANCE.DEFENSE_POWER_UP, 998);
            e.AddLevelD(ENHANCE.DEFENSE_POWER_UP);
            e.AddLevelD(ENHANCE.DEFENSE_POWER_UP);
            Assert.Equal(new[] { 999, 999, 4 }, e.Enhance);
            // Negative levels are clamped to 0.
            e.SetLevel(ENHANCE.HITPOINT_POWER_UP, -4);
            Assert.Equal(0, e.GetLevel(ENHANCE.HITPOINT_POWER_UP));
            GameData.Reset();
        }

        [Fact]
        public void StatusRanksStepEvery15AttackOrDefenceAnd11LifeUpToSSS()
        {
            Play.NewGame(5);
            // Attack 22 and life 33 land on E and C. Defence 200 lies past the top rank, which
            // stays SSS. ATK follows SAtk, here 22.
            GameData._PlayerStatus.SAtk = 22;
            GameData._PlayerStatus.SDef = 200;
            GameData._PlayerStatus.SHp = 33;
            Status.Instance.ResetStatusUI();
            Func<string, string> rank = row => GameObject.Find("DungeonCanvas/StatusUI/" + row + "/Rank").GetComponent<Text>().text;
            Assert.Equal("E", rank("Attack"));
            Assert.Equal("SSS", rank("Defense"));
            Assert.Equal("C", rank("Life"));
            Assert.Equal(22f, Player.Instance.ATK);
        }

        [Fact]
        public void CoinsStayWithin0To9999()
        {
            Play.Boot();
            PlayerStatus s = GameData._PlayerStatus;
            // 9998 + 5 caps at 9999, 30 - 100 floors at 0, and taking 20 from 10 also floors at 0.
            s.Coin = 9998;
            Status.Instance.AddMoney(5);
            Assert.Equal(9999, s.Coin);
            s.Coin = 30;
            Status.Instance.AddMoney(-100);
            Assert.Equal(0, s.Coin);
            s.Coin = 10;
            Status.Instance.TakeMoney(20);
            Assert.Equal(0, s.Coin);
        }

        [Fact]
        public void EveryRoomHasAWalkableRouteFromTheStartToADoorOnAnEdgeButNotACorner()
        {
            Play.NewGame(5);
            DungeonManager dungeon = DungeonManager.Instance;
            for (int seed = 1; seed <= 40; seed++)
            {
                GameData._RoomData.StartPositionX = -1;   // a fresh room, as a new game builds it
                dungeon.SetDungeon(seed);
                Host.Step(GameScenes.FrameTime);
                MapChipManager chips = MapChipManager.Instance;
                MapChip door = chips.DoorFrontMapChip;
                // The loop bounds show MapWidth serves as the highest index for both row and
                // column.
                int max = chips.MapWidth;
                Assert.True(door.IsOnDoor);
                bool onRow = door.Row == 0 || door.Row == max, onColumn = door.Column == 0 || door.Column == max;
                // XOR accepts a door on exactly one edge; a corner lies on two and fails.
                Assert.True(onRow ^ onColumn, "seed " + seed + ": door at " + door.Row + "," + door.Column);
                // DoorLine numbering: column 0 is 1, column max is 2, row 0 is 3, row max is 4.
                int line = door.Column == 0 ? 1 : door.Column == max ? 2 : door.Row == 0 ? 3 : 4;
                Assert.Equal(line, chips.DoorLine);
                Assert.True(Reachable(Player.Instance.CurrentMapChip, door), "seed " + seed + ": no way to the door");
            }
        }

        /// <summary>Breadth-first over the chips the player may step on (Player.IsTargetPath: floor, items, characters).</summary>
        static bool Reachable(MapChip from, MapChip to)
        {
            HashSet<MapChip> seen = new HashSet<MapChip> { from };
            Queue<MapChip> queue = new Queue<MapChip>(seen);
            while (queue.Count > 0)
            {
                MapChip chip = queue.Dequeue();
                if (chip == to) return true;
                foreach (InputDirection dir in Play.Directions)
                {
                    MapChip next = Play.Beside(chip, dir);
                    // Collectable items and characters count as passable, as in
                    // Player.IsTargetPath. seen.Add keeps each chip from being queued twice.
                    if (next != null && (next.Path || next.ItemAcquisition || next.OnCharacter != null) && seen.Add(next)) queue.Enqueue(next);
                }
            }
            return false;
        }

        [Fact]
        public void PlayerCannotStepOffTheRoomExceptThroughTheDoorWithTheKey()
        {
            Play.NewGame(5);
            Player player = Player.Instance;
            MapChipManager chips = MapChipManager.Instance;
            MapChip corner = chips.GetMapChip(0, 0);
            // The corner is cleared so the player lands on an empty chip.
            corner.OnItem = null;
            corner.OnCharacter = null;
            Play.MoveTo(player, corner);
            // From (0, 0), UP (column - 1) and RIGHT (row - 1) lead off the room. Waiting in place
            // is allowed; NONE is not.
            Assert.False(player.IsTargetPath(InputDirection.UP));
            Assert.False(player.IsTargetPath(InputDirection.RIGHT));
            Assert.True(player.IsTargetPath(InputDirection.CENTER));
            Assert.False(player.IsTargetPath(InputDirection.NONE));
            MapChip below = chips.GetMapChip(0, 1);
            below.OnCharacter = null;
            below.OnItem = null;
            below.Path = false;
            Assert.False(player.IsTargetPath(InputDirection.DOWN));
            // The key chip becomes a target although its Path is off, because Put marks the key as
            // acquirable.
            Play.Put<Key>(DungeonManager.Instance.KeyObject, below);
            Assert.True(player.IsTargetPath(InputDirection.DOWN));

            Play.MoveTo(player, chips.DoorFrontMapChip);
            // The door direction is refused without the key and allowed with it.
            InputDirection door = (InputDirection)(chips.DoorLine - 1);
            player.PossessionKey = false;
            Assert.False(player.IsTargetPath(door));
            player.PossessionKey = true;
            Assert.True(player.IsTargetPath(door));
        }

        [Fact]
        public void EnemyStepsOnlyOnFreeFloorOrThePlayerAndNeverOffTheRoom()
        {
            Play.NewGame(5);
            MapChipManager chips = MapChipManager.Instance;
            int max = chips.MapWidth;
            Enemy enemy = Play.Enemies[0];
            MapChip corner = chips.GetMapChip(max, max);
            corner.OnItem = null;
            Play.MoveTo(enemy, corner);
            Assert.False(enemy.IsTargetPath(InputDirection.DOWN));
            Assert.False(enemy.IsTargetPath(InputDirection.LEFT));
            // From (max, max), DOWN and LEFT lead off the room, and unlike the player an enemy may
            // not stay in place.
            Assert.False(enemy.IsTargetPath(InputDirection.CENTER));

            MapChip above = chips.GetMapChip(max, max - 1);
            above.OnItem = null;
            above.OnCharacter = null;
            above.Path = true;
            Assert.True(enemy.IsTargetPath(InputDirection.UP));
            Play.Put<Key>(DungeonManager.Instance.KeyObject, above);
            // Path is turned back on so that the item alone is what blocks the enemy.
            above.Path = true;
            Assert.False(enemy.IsTargetPath(InputDirection.UP));
            above.OnItem = null;
            above.Path = false;
            Play.MoveTo(Player.Instance, above);
            // The player's chip is a target even with Path off, since stepping there means
            // attacking him.
            Assert.True(enemy.IsTargetPath(InputDirection.UP));
        }

        [Fact]
        public void DamageIsDoubledByACriticalZeroedByAGuardAndThePlayerGuardsOneHitInTen()
        {
            Play.NewGame(5);
            Player player = Player.Instance;
            Enemy enemy = Play.Enemies[0];
            enemy.HP = 1000;
            // Both attacks start from the same seed and so use the same draws; the critical must
            // then be exactly twice the normal damage.
            Random.seed = 3;
            player.ApplyDamage(enemy, DamageType.NORMAL);
            int normal = 1000 - enemy.HP;
            enemy.HP = 1000;
            Random.seed = 3;
            player.ApplyDamage(enemy, DamageType.CRITICAL);
            Assert.True(normal >= 1);
            Assert.Equal(2 * normal, 1000 - enemy.HP);

            enemy.HP = 1000;
            // A guarded hit does nothing, and negative damage does not heal.
            enemy.ReceiveDamage(50, DamageType.GUARD);
            enemy.ReceiveDamage(-50, DamageType.NORMAL);
            Assert.Equal(1000, enemy.HP);
            // Damage beyond the remaining HP stops at 0 and kills.
            enemy.ReceiveDamage(5000, DamageType.NORMAL);
            Assert.Equal(0, enemy.HP);
            Assert.True(enemy.IsDead);

            player.HP = 20;
            // Range(1, 101) gives 1 to 100, and 10 of those values mean a guard: one hit in ten.
            Play.SeedWhere(() => Random.Range(1, 101) <= 10);
            player.ReceiveDamage(5, DamageType.NORMAL);
            Assert.Equal(20, player.HP);
            Play.SeedWhere(() => Random.Range(1, 101) > 10);
            player.ReceiveDamage(5, DamageType.NORMAL);
            Assert.Equal(15, player.HP);
        }
    }
}
