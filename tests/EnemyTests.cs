using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The enemies' turn after the player's; the room is emptied with the debug menu and one enemy placed.</summary>
    [Collection("Game")]
    public class EnemyTests
    {
        readonly Player _player;

        /// <summary>
        /// The debug menu empties the room first, so only the enemy a test places takes a turn.
        /// </summary>
        public EnemyTests()
        {
            Play.NewGame(5);
            _player = Player.Instance;
            Play.Debug("KillAllEnemy");
        }

        static int Distance(BaseCharacter a, BaseCharacter b)
        {
            return MapChipManager.Instance.GetManhattanDistance(a.CurrentMapChip, b.CurrentMapChip);
        }

        /// <summary>A free floor chip at that Manhattan distance from the player.</summary>
        MapChip FreeChipAt(int distance)
        {
            MapChipManager chips = MapChipManager.Instance;
            // Both loops include MapWidth and MapHeight, which are highest indices, not counts.
            // The first matching chip in row-then-column order wins.
            for (int row = 0; row <= chips.MapWidth; row++)
                for (int column = 0; column <= chips.MapHeight; column++)
                {
                    MapChip chip = chips.GetMapChip(row, column);
                    if (Play.IsFree(chip) && chips.GetManhattanDistance(chip, _player.CurrentMapChip) == distance) return chip;
                }
            throw new Xunit.Sdk.XunitException("no free chip at distance " + distance);
        }

        [Fact]
        public void EnemyComesBesideThePlayerThenAttacksHim()
        {
            // Two free chips in a line let the slime start at distance 2, so one step brings it
            // beside the player.
            InputDirection side = Play.Directions.First(d => Play.IsFree(Play.Beside(_player, d)) && Play.IsFree(Play.Beside(Play.Beside(_player, d), d)));
            Enemy slime = Play.SpawnEnemy<Enemy>("Slime", Play.Beside(Play.Beside(_player, side), side));
            int hp = _player.HP;

            Commands.Press(InputDirection.CENTER);
            Assert.Equal(1, Distance(slime, _player));
            // Up to five more waits, stopping at the first hit. This allows for turns that leave
            // HP unchanged, such as the player's one-in-ten guard.
            for (int turn = 0; turn < 5 && _player.HP == hp; turn++) Commands.Press(InputDirection.CENTER);
            Assert.True(_player.HP < hp);
            Assert.Equal(1, Distance(slime, _player));
        }

        [Fact]
        public void NinjaTeleportsBesideThePlayer()
        {
            // The ninja starts four chips away and is beside the player after one turn, which a
            // single one-chip step could not give.
            Ninja ninja = Play.SpawnEnemy<Ninja>("Ninja", FreeChipAt(4));
            Commands.Press(InputDirection.CENTER);
            Assert.Equal(1, Distance(ninja, _player));
            Assert.Same(ninja.gameObject, ninja.CurrentMapChip.OnCharacter);
        }

        [Fact]
        public void WizardCountsDownThenCastsThunderOrAFireballThatEndsTheTurn()
        {
            Wizard wizard = Play.SpawnEnemy<Wizard>("Wizard", FreeChipAt(3));
            SpriteNumber count = wizard.transform.Find("MagicCount").GetComponent<SpriteNumber>();
            Commands.Press(InputDirection.CENTER);
            // The count shows 14 after one turn. After a cast it is back at 15.
            Assert.Equal(14, count.Value);

            // Thunder: one of attack, defence, life goes down by one.
            PlayerStatus s = GameData._PlayerStatus;
            float stats = s.SAtk + s.SDef + s.SHp;
            // Setting _countdown to 1 makes the next enemy turn cast.
            Inspector.Set(wizard, "_countdown", 1);
            // Here a first Range(0, 2) draw of 0 gives thunder and 1 gives a fireball.
            Play.SeedWhere(() => Random.Range(0, 2) == 0);
            Commands.Press(InputDirection.CENTER);
            Assert.Equal(stats - 1, s.SAtk + s.SDef + s.SHp);
            Assert.Equal(15, count.Value);

            // Fireball: flies to the player, hurts him, and only then is the turn over.
            int hp = _player.HP;
            Inspector.Set(wizard, "_countdown", 1);
            Play.SeedWhere(() => Random.Range(0, 2) == 1);
            Commands.Press(InputDirection.CENTER);
            Assert.True(Play.Waiting);
            // The fireball does 5 damage and is gone by the time the dungeon waits for input
            // again.
            Assert.Equal(hp - 5, _player.HP);
            Assert.Null(Object.FindObjectOfType<FireBall>());
        }

        [Fact]
        public void LastBossDeathKillsTheOtherEnemies()
        {
            InputDirection side = Play.FreeSide();
            LastBoss boss = Play.SpawnEnemy<LastBoss>("DemonLord", Play.Beside(_player, side));
            Enemy[] others = { Play.SpawnEnemy<Enemy>("Slime", FreeChipAt(3)), Play.SpawnEnemy<Enemy>("Bat", FreeChipAt(4)) };
            boss.HP = 1;
            Commands.Press(side);
            Assert.True(boss.IsDead);
            Assert.All(others, e => Assert.True(e.IsDead));
            Assert.Empty(DungeonManager.Instance.AllEnemies);
        }

        [Fact]
        public void MonsterHoleSpawnsAnEnemyAfterFiveTurnsWithoutEnemies()
        {
            Assert.NotEmpty(DungeonManager.Instance.MonsterHoles);
            // Starting at 1 gives four presses with no spawn; the fifth press spawns.
            for (int turn = 1; turn < 5; turn++)
            {
                Commands.Press(InputDirection.CENTER);
                Assert.Empty(DungeonManager.Instance.AllEnemies);
            }
            Commands.Press(InputDirection.CENTER);
            Enemy spawned = Assert.IsAssignableFrom<Enemy>(Assert.Single(DungeonManager.Instance.AllEnemies));
            Assert.Same(spawned.gameObject, spawned.CurrentMapChip.OnCharacter);
        }
    }
}
