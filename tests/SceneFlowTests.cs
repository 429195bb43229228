using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The scene flow: logo, title, new game, dungeons, story, ending, death, save and continue, debug menu.</summary>
    [Collection("Game")]
    public class SceneFlowTests
    {
        [Fact]
        public void GameShowsTheLogoThenTheTitleWithOnlyNewGameClickableWithoutASave()
        {
            Play.Boot();
            // One frame loads the first scene.
            Host.Step(GameScenes.FrameTime);
            Assert.Equal("SceneLogo", Play.Scene);
            // After 2.5 seconds the logo must still be showing.
            Host.Run(2.5f, GameScenes.FrameTime);
            Assert.Equal("SceneLogo", Play.Scene);
            Assert.True(Play.Until(() => Play.TitleButton("NewGame"), 10f));
            Assert.False(GameObject.Find("Continue").GetComponent<Button>().interactable);
        }

        [Fact]
        public void NewGameBuildsTheRoomFromTheSeedSameSeedSameRoom()
        {
            Play.NewGame(11);
            string first = TextScreen.Render();
            int seed = GameData._RoomData.Seed;
            Play.NewGame(11);
            Assert.Equal(first, TextScreen.Render());
            Assert.Equal(seed, GameData._RoomData.Seed);
            Assert.Contains("floor 1-1  HP 30/30", first);
            // Only the map rows start with two spaces, so the header is left out of the P, K and D
            // counts.
            string grid = string.Concat(first.Split('\n').Where(l => l.StartsWith("  ")));
            Assert.Equal(1, grid.Count(c => c == 'P'));
            Assert.Equal(1, grid.Count(c => c == 'K'));
            Assert.Equal(1, grid.Count(c => c == 'D'));
            Play.NewGame(12);
            Assert.NotEqual(first, TextScreen.Render());
        }

        /// <summary>Takes the key and warps to the door with the debug menu, then walks through the door.</summary>
        static void ThroughTheDoor()
        {
            int floor = DungeonManager.Instance.CurrentFloor;
            Play.Debug("GetKey", "DoorWarp");
            Assert.True(Play.Until(() => Play.Waiting && Player.Instance.CurrentMapChip.IsOnDoor));
            // DoorLine is cast to the InputDirection one below it, and that press walks the player
            // from the door tile to the next floor.
            Commands.Press((InputDirection)(MapChipManager.Instance.DoorLine - 1));
            Assert.True(Play.Until(() => Play.Waiting && DungeonManager.Instance.CurrentFloor == floor + 1));
        }

        /// <summary>Waits for the story dialog to fade in, clicks Back and waits for the next dungeon.</summary>
        static void StoryThenNextDungeon()
        {
            Assert.True(Play.Until(() => Object.FindObjectOfType<StoryDialog>() != null, 5f));
            // Gives the story dialog time to fade in before Back is clicked.
            Host.Run(1.5f, GameScenes.FrameTime);
            Play.Click("Back");
            Assert.True(Play.Until(() => Play.Waiting && Object.FindObjectOfType<StoryDialog>() == null));
        }

        [Fact]
        public void ClearingTheBossRoomShowsTheStoryThenTheNextDungeon()
        {
            Play.NewGame(5);
            Play.Debug("AllBossSoul");
            ThroughTheDoor();
            Assert.True(DungeonManager.Instance.Passage);
            Assert.Empty(Play.Enemies);
            ThroughTheDoor();
            Assert.True(DungeonManager.Instance.BossRoom && !DungeonManager.Instance.Passage);
            Assert.Equal(3, Play.Enemies.Length);

            Play.Debug("KillAllEnemy");
            // One waiting turn lets the clear take effect. After it the save points at step 1,
            // floor 0, with no souls.
            Commands.Press(InputDirection.CENTER);
            Assert.Equal("x30 left", GameObject.Find("StoryDialogCanvas/BossSoulCount").GetComponent<Text>().text);
            Assert.Equal(1, GameData._RoomData.CurrentMapStep);
            Assert.Equal(0, GameData._RoomData.Floor);
            Assert.Equal(0, GameData._RoomData.SoulCount);

            int clearedSeed = GameData._RoomData.Seed;
            StoryThenNextDungeon();
            Assert.NotEqual(clearedSeed, GameData._RoomData.Seed);
            Assert.Equal(MapType.ID_GRASSLAND, MapType.Instance.MapTypeNumber);
            Assert.Contains("floor 2-1", TextScreen.Render());
        }

        [Fact]
        public void ClearingTheLastDungeonShowsTheEndingThenTheTitle()
        {
            Play.NewGame(5);
            // The last step makes DungeonClear end the game, and the step then goes back to 0.
            GameData._RoomData.CurrentMapStep = DungeonManager.Instance.DungeonData.mapData.Length - 1;
            Play.Debug("DungeonClear");
            Assert.True(Play.Until(() => Play.Scene == "SceneEnding", 5f));
            Assert.Equal(0, GameData._RoomData.CurrentMapStep);
            Assert.NotNull(GameObject.Find("ThanksForPlaying"));
            // Holding the button skips through the ending, which can take up to 60 seconds.
            Host.SetMouseButton(0, true);
            Assert.True(Play.Until(() => Play.TitleButton("NewGame"), 60f));
            Assert.False(GameObject.Find("Continue").GetComponent<Button>().interactable);
        }

        [Fact]
        public void DyingReturnsToTheTitle()
        {
            Play.NewGame(5);
            Player player = Player.Instance;
            // The enemy sits beside the player and the player has 1 HP, so waiting turns lets it
            // kill the player. The loop gives up after 10 turns.
            Play.MoveTo(Play.Enemies[0], Play.Beside(player, Play.FreeSide()));
            player.HP = 1;
            for (int turn = 0; turn < 10 && Play.Scene == "SceneDungeon"; turn++) Commands.Press(InputDirection.CENTER);
            Assert.Equal("SceneTitle", Play.Scene);
            // The dungeon objects must be gone once the title is shown.
            Assert.True(Play.Until(() => GameObject.Find("NewGame") != null && GameObject.Find("DungeonManager") == null, 5f));
        }

        [Fact]
        public void ContinueAfterARestartResumesTheSavedDungeonStepFloorAndRoom()
        {
            Play.NewGame(5);
            Play.Debug("DungeonClear");
            StoryThenNextDungeon();
            ThroughTheDoor();
            string room = TextScreen.Render();
            Assert.Contains("floor 2-2", room);

            // A fresh start: the engine and the game data are rebuilt from what was saved.
            Host.Reset();
            SavableSingleton<GameData.SaveData>.Load();
            GameScenes.Register();
            GameScenes.Start();
            Assert.True(Play.Until(() => Play.TitleButton("Continue")));
            Play.Click("Continue");
            Assert.True(Play.Until(() => Play.Scene == "SceneDungeon" && Play.Waiting));
            Assert.Equal(room, TextScreen.Render());
        }

        [Fact]
        public void DebugMenuFillsTheMoneyGivesTheKeySetsStatusReloadsASeedAndClearsTheDungeon()
        {
            Play.NewGame(5);
            Play.Debug("FullMoney", "GetKey");
            Assert.Equal(9999, GameData._PlayerStatus.Coin);
            Assert.True(Player.Instance.PossessionKey);
            // Taking the key removes the key object from the map.
            Assert.Null(DungeonManager.Instance.KeyObject);

            Commands.Type("DungeonCanvas/DebugMenu/Panel/Content/PlayerStates/Input/PlayerAttack/Text", "42");
            Play.Click("UpdatePlayerStates");
            Assert.Equal(42f, Player.Instance.ATK);
            Assert.Equal(42f, GameData._PlayerStatus.SAtk);

            Commands.Type("DungeonCanvas/DebugMenu/Panel/Content/SeedTexts/InputSeed/Text", "1234");
            Play.Click("LoadSeedText");
            Assert.True(Play.Until(() => Play.Waiting && GameData._RoomData.Seed == 1234));
            Assert.Contains("floor 1-1", TextScreen.Render());

            Play.Click("DungeonClear");
            Assert.NotNull(Object.FindObjectOfType<StoryDialog>());
            Assert.Equal(1, GameData._RoomData.CurrentMapStep);

            // The map list: the picked dungeon starts after the story, with the boxes of the dungeons before it.
            StoryThenNextDungeon();
            Play.Debug();
            // The index is zero-based, so "4" starts the fifth dungeon, which shows as floor 5-1.
            Assert.Null(Commands.Select("MapComboBox", "4"));
            StoryThenNextDungeon();
            Assert.Contains("floor 5-1", TextScreen.Render());
            // Stats above the starting ATK 5, DEF 2 and MAX_HP 30 show that the boxes of the
            // skipped dungeons were applied.
            Assert.True(Player.Instance.ATK > 5 && Player.Instance.DEF > 2 && Player.Instance.MAX_HP > 30);
        }
    }
}
