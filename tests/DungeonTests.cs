using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The player's turn in the dungeon, pressed on the on-screen buttons; items are placed beside him first.</summary>
    [Collection("Game")]
    public class DungeonTests
    {
        readonly Player _player;
        readonly InputDirection _side;
        readonly MapChip _beside;

        /// <summary>
        /// Every test boots a new game on seed 5, so the room and its enemies come out the same
        /// each time. The free side is chosen before anything is put beside the player.
        /// </summary>
        public DungeonTests()
        {
            Play.NewGame(5);
            _player = Player.Instance;
            _side = Play.FreeSide();
            _beside = Play.Beside(_player, _side);
        }

        [Fact]
        public void PressingADirectionMovesThePlayerOneChip()
        {
            MapChip from = _player.CurrentMapChip;
            // The chip in that direction is free floor, so the press is a step, not an attack.
            Commands.Press(_side);
            Assert.Same(_beside, _player.CurrentMapChip);
            Assert.Same(_player.gameObject, _beside.OnCharacter);
            Assert.Null(from.OnCharacter);
            // The chip the player left goes back to walkable floor.
            Assert.True(from.Path);
        }

        [Fact]
        public void AttackThatKillsAnEnemyGivesItsCoinsAndExp()
        {
            Enemy enemy = Play.Enemies[0];
            // Moving the enemy onto the chip beside the player turns the press into an attack.
            // With HP at 1, that single hit kills it.
            Play.MoveTo(enemy, _beside);
            enemy.HP = 1;
            int coins = GameData._PlayerStatus.Coin, exp = _player.CurrentEXP;
            Commands.Press(_side);
            Assert.True(enemy.IsDead);
            Assert.Equal(coins + enemy.GetCharacterData.AmountMoney, GameData._PlayerStatus.Coin);
            Assert.Equal(exp + enemy.EXP, _player.CurrentEXP);
            Assert.DoesNotContain(enemy, DungeonManager.Instance.AllEnemies);
            // An attack does not move the player, even when it kills: he stays on his own chip.
            Assert.NotSame(_beside, _player.CurrentMapChip);
        }

        [Fact]
        public void StepOntoTheKeyTakesIt()
        {
            // This moves the dungeon's own key rather than spawning a new one, so KeyObject can be
            // checked for null once the key is taken.
            Play.Put<Key>(DungeonManager.Instance.KeyObject, _beside);
            Commands.Press(_side);
            Assert.True(_player.PossessionKey);
            Assert.Null(DungeonManager.Instance.KeyObject);
            Assert.Same(_beside, _player.CurrentMapChip);
        }

        [Fact]
        public void RecoveryItemsHealByTheirShareOfMaxHpUpToTheMax()
        {
            // With no enemies left, no enemy turn changes HP between the two pickups.
            Play.Debug("KillAllEnemy");
            _player.HP = 5;
            Play.Spawn<RecoveryObject>("Recovery01", _beside);
            Commands.Press(_side);
            // The heal is 30% of MAX_HP, truncated to an int. With MAX_HP 40 that is 5 + 12 = 17.
            Assert.Equal(5 + (int)(0.3f * _player.MAX_HP), _player.HP);

            // The free side is looked up again because the player now stands on the chip he
            // stepped to.
            InputDirection side = Play.FreeSide();
            Play.Spawn<RecoveryObject>("Recovery03", Play.Beside(_player, side));
            Commands.Press(side);
            // A second heal that would overshoot stops exactly at MAX_HP.
            Assert.Equal(_player.MAX_HP, _player.HP);
        }

        [Fact]
        public void BossSoulCountsOneMoreSoul()
        {
            BossBall soul = Play.Spawn<BossBall>("BossBall", _beside);
            Commands.Press(_side);
            Assert.Equal(1, _player.BossSoul);
            // Unity's overloaded == is true for a destroyed object, while Assert.Null would still
            // see a live C# reference.
            Assert.True(soul == null);
        }

        /// <summary>
        /// Put does not register boxes, so the helper adds the box to TreasureBoxList itself. The
        /// tests then check that opening removes it.
        /// </summary>
        static TreasureBox Box(string prefab, bool wood, MapChip chip)
        {
            TreasureBox box = Play.Spawn<TreasureBox>(prefab, chip);
            box.WoodBox = wood;
            DungeonManager.Instance.TreasureBoxList.Add(box);
            return box;
        }

        [Fact]
        public void WoodBoxRaisesOneStatusByOne()
        {
            PlayerStatus s = GameData._PlayerStatus;
            float before = s.SAtk + s.SDef + s.SHp;
            TreasureBox box = Box("WoodBox", true, _beside);
            // SeedWhere leaves the generator on the seed it probed, so the press draws the same
            // values the probe saw: first Range(0, 10) below 8.
            Play.SeedWhere(() => Random.Range(0, 10) < 8);
            Commands.Press(_side);
            Assert.Equal(before + 1, s.SAtk + s.SDef + s.SHp);
            Assert.DoesNotContain(box, DungeonManager.Instance.TreasureBoxList);
            Assert.Null(_beside.OnItem);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TreasureBoxWeaponIsRegisteredOnlyWhenTheDialogSaysYes(bool yes)
        {
            Box("TreasureBox", false, _beside);
            // The first condition always holds and only uses up the Range(0, 10) draw. The second
            // draw, Range(0, 100), must fall inside the weapon share.
            Play.SeedWhere(() => Random.Range(0, 10) >= 0 && Random.Range(0, 100) < TDDefine.WEAPON_RATE);
            Commands.Press(_side);
            EquipInfo offered = EquipmentChange.Instance.AfterInfo;
            EquipDialog dialog = Object.FindObjectOfType<EquipDialog>();
            Assert.NotNull(dialog);
            Assert.Equal(EquipmentType.Weapon, offered.EquipType);
            // The weapon takes its pose from its data (turned 45 degrees); the dialog keeps its own.
            Assert.Equal(45f, dialog.AfterBackground.transform.GetChild(0).localRotation.eulerAngles.z, 3);
            // The dialog itself stays unrotated.
            Assert.Equal(Vector3.zero, dialog.transform.eulerAngles);

            Play.Click(yes ? "Yes" : "No");
            // Waits until the dialog is destroyed and the dungeon is back waiting for input.
            Assert.True(Play.Until(() => Play.Waiting && Object.FindObjectOfType<EquipDialog>() == null));
            EquipInfo weapon = GameData._PlayerStatus.WeaponInfo;
            if (yes)
            {
                Assert.Same(offered, weapon);
                // The starting ATK is 5, and accepting adds the weapon's Atk to it. Refusing
                // leaves ATK at 5 and an empty weapon path.
                Assert.Equal(5 + offered.Atk, _player.ATK);
            }
            else
            {
                Assert.Equal(string.Empty, weapon.EquipObjPath);
                Assert.Equal(5f, _player.ATK);
            }
        }

        [Fact]
        public void TreasureBoxCostumeDialogYesDressesThePlayer()
        {
            Box("TreasureBox", false, _beside);
            // A second draw at or above WEAPON_RATE + SHIELD_RATE lies past both the weapon and
            // the shield shares, so the box gives a costume.
            Play.SeedWhere(() => Random.Range(0, 10) >= 0 && Random.Range(0, 100) >= TDDefine.WEAPON_RATE + TDDefine.SHIELD_RATE);
            Commands.Press(_side);
            GameObject panel = Object.FindObjectOfType<CostumeDialog>().transform.Find("Panel").gameObject;
            Assert.True(panel.activeSelf);
            string offered = panel.transform.Find("Background/CostumeName").GetComponent<Text>().text;

            Play.Click("YesButton");
            Assert.True(Play.Until(() => Play.Waiting));
            Assert.False(panel.activeSelf);
            CostumeInfo costume = GameData._PlayerStatus.CostumeData;
            Assert.Equal(offered, costume.EquipName);
            // Costume number 0 is the starting one. The offered name must match the player's
            // costume list at the new number.
            Assert.NotEqual(0, costume.CostumeNumber);
            Assert.Equal(offered, _player.playerCostume.list[costume.CostumeNumber].Name);
        }

        [Fact]
        public void TreasureBoxCostumeDialogNoKeepsTheCostumeAndLeavesThePlayerDressable()
        {
            Box("TreasureBox", false, _beside);
            Play.SeedWhere(() => Random.Range(0, 10) >= 0 && Random.Range(0, 100) >= TDDefine.WEAPON_RATE + TDDefine.SHIELD_RATE);
            Commands.Press(_side);
            Play.Click("NoButton");
            Assert.True(Play.Until(() => Play.Waiting));
            // Refusing keeps the current costume number at 0.
            Assert.Equal(0, DungeonManager.Instance.CurrentCostumeNumber);

            // The debug menu's map list changes the costume straight on the player (TreasureBox.GetEquipment).
            _player.ChangeCostume(2);
            Assert.Equal(2, DungeonManager.Instance.CurrentCostumeNumber);
        }

        [Fact]
        public void DoorWithTheKeyLeadsToTheNextFloor()
        {
            Play.Debug("GetKey", "DoorWarp");
            Assert.True(Play.Until(() => Play.Waiting && _player.CurrentMapChip.IsOnDoor));
            int seed = GameData._RoomData.Seed;
            // DoorLine counts from 1, so one less is the direction to press toward the door.
            Commands.Press((InputDirection)(MapChipManager.Instance.DoorLine - 1));
            Assert.True(Play.Until(() => Play.Waiting && DungeonManager.Instance.CurrentFloor == 1));
            Assert.False(Player.Instance.PossessionKey);
            // The next floor gets a new room seed.
            Assert.NotEqual(seed, GameData._RoomData.Seed);
            Assert.Contains("floor 1-2", TextScreen.Render());
        }
    }
}
