using System;
using System.Linq;
using Example;
using Tez;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>Boots the game through the host's scenes and steps it; finds the objects the tests look at.</summary>
    static class Play
    {
        /// <summary>A fresh engine, no saved game, Main + Title loaded.</summary>
        public static void Boot()
        {
            Host.Reset();
            // Deleting the prefs leaves no saved game for the title. GameFixture puts the
            // developer's file back afterwards.
            PlayerPrefs.DeleteAll();
            GameData.Reset();
            GameScenes.Register();
            GameScenes.Start();
        }

        public static string Scene
        {
            get
            {
                TezFSM fsm = TezFSM.FindFSM("GameManager");
                // This is null when there is no GameManager FSM or no current state, so
                // comparisons with scene names come out false instead of throwing.
                return fsm != null && fsm.CurrentState != null ? fsm.CurrentState.GetType().Name : null;
            }
        }

        /// <summary>The dungeon waits for the player's input (no event, no fade running).</summary>
        public static bool Waiting
        {
            get
            {
                TezFSM fsm = TezFSM.FindFSM("DungeonManager");
                // Also false until the player exists and stands on a chip.
                return fsm != null && fsm.CurrentState is DungeonInputWait && DungeonEventManager.Instance.EventFinished
                    && !FadeManager.Instance.IsFading && Player.Instance != null && Player.Instance.CurrentMapChip != null;
            }
        }

        /// <summary>Steps frames until the condition holds; false if it never did within the game time given.</summary>
        public static bool Until(Func<bool> condition, float seconds = 40f)
        {
            // Time here is game time advanced by FrameTime, not wall time. The condition is
            // checked before each step and once more after the last, so a condition already true
            // returns without stepping.
            for (float t = 0f; t < seconds; t += GameScenes.FrameTime)
            {
                if (condition()) return true;
                Host.Step(GameScenes.FrameTime);
            }
            return condition();
        }

        /// <summary>Boots, clicks NewGame on the title with the random seed set (the room's seed is drawn from it).</summary>
        public static void NewGame(int seed)
        {
            Boot();
            Require(Until(() => TitleButton("NewGame")), "title");
            // The seed is set only after the title is ready, so frames stepped while loading don't
            // use up draws from it.
            UnityEngine.Random.seed = seed;
            Click("NewGame");
            Require(Until(() => Scene == "SceneDungeon" && Waiting), "dungeon");
        }

        /// <summary>The title's button of that name can be clicked.</summary>
        public static bool TitleButton(string name)
        {
            GameObject go = GameObject.Find(name);
            return Scene == "SceneTitle" && go != null && go.GetComponent<UnityEngine.UI.Button>().interactable;
        }

        public static void Require(bool ok, string what)
        {
            if (!ok) throw new Xunit.Sdk.XunitException("never reached: " + what + " (scene " + Scene + ")");
        }

        /// <summary>Clicks the button through the host; fails the test if it is missing or not interactable.</summary>
        public static void Click(string name)
        {
            string error = Commands.Click(name);
            if (error != null) throw new Xunit.Sdk.XunitException(error);
        }

        /// <summary>The chip one step from the character in that direction (UP = column - 1, LEFT = row + 1).</summary>
        public static MapChip Beside(BaseCharacter c, InputDirection dir)
        {
            return Beside(c.CurrentMapChip, dir);
        }

        public static MapChip Beside(MapChip from, InputDirection dir)
        {
            // CENTER and NONE fall through the switch and return the chip itself. Off the room the
            // lookup may give null, which IsFree and Reachable allow for.
            int row = from.Row, column = from.Column;
            switch (dir)
            {
                case InputDirection.UP: column--; break;
                case InputDirection.DOWN: column++; break;
                case InputDirection.RIGHT: row--; break;
                case InputDirection.LEFT: row++; break;
            }
            return MapChipManager.Instance.GetMapChip(row, column);
        }

        /// <summary>A direction in which the player has a free floor chip beside him.</summary>
        public static InputDirection FreeSide()
        {
            // Directions are tried in the fixed order UP, DOWN, LEFT, RIGHT, so a given room
            // always yields the same side.
            foreach (InputDirection dir in Directions)
            {
                if (IsFree(Beside(Player.Instance, dir))) return dir;
            }
            throw new Xunit.Sdk.XunitException("the player has no free side");
        }

        public static readonly InputDirection[] Directions = { InputDirection.UP, InputDirection.DOWN, InputDirection.LEFT, InputDirection.RIGHT };

        /// <summary>Floor nobody and nothing stands on.</summary>
        public static bool IsFree(MapChip chip)
        {
            return chip != null && chip.Path && chip.OnItem == null && chip.OnCharacter == null;
        }

        /// <summary>Puts an item on the chip as DungeonManager does (IsOnMapChip, Acquisition, OnItem, Path off).</summary>
        public static T Put<T>(GameObject item, MapChip chip) where T : MapObject
        {
            T obj = item.GetComponent<T>();
            // An item already on a chip frees that chip first, so moving the key leaves no stale
            // OnItem or blocked Path behind.
            if (obj.IsOnMapChip != null)
            {
                MapChip old = obj.IsOnMapChip.GetComponent<MapChip>();
                old.OnItem = null;
                old.Path = true;
            }
            item.transform.position = chip.transform.position;
            obj.IsOnMapChip = chip.gameObject;
            obj.Acquisition = true;
            chip.OnItem = item;
            // A chip holding an item stops being plain floor, so IsFree rejects it.
            chip.Path = false;
            return obj;
        }

        /// <summary>Instantiates a MapObject prefab and puts it on the chip.</summary>
        public static T Spawn<T>(string prefab, MapChip chip) where T : MapObject
        {
            GameObject item = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("MapObject/" + prefab), chip.transform.position, Quaternion.identity);
            return Put<T>(item, chip);
        }

        /// <summary>Places an enemy of that data on the chip as DungeonManager.SettingEnemy does.</summary>
        public static T SpawnEnemy<T>(string data, MapChip chip) where T : Enemy
        {
            CharacterData cd = Resources.Load<CharacterData>("Scriptables/CharacterData/Enemy/" + data);
            T enemy = ((GameObject)UnityEngine.Object.Instantiate(cd.Prefab, chip.transform.position, Quaternion.identity)).GetComponent<T>();
            enemy.SetParameters(cd);
            enemy.CurrentMapChip = chip;
            enemy.PutInCharacter();
            // The enemy is registered both as a character and as an enemy, as the game's own
            // placement does.
            DungeonManager.Instance.AddAllCharacters(enemy);
            DungeonManager.Instance.AddEnemy(enemy);
            return enemy;
        }

        /// <summary>Moves a character to the chip (leaves the old one, takes the new one).</summary>
        public static void MoveTo(BaseCharacter c, MapChip chip)
        {
            // The old chip has to be left before CurrentMapChip is reassigned, or its OnCharacter
            // would still point at this character.
            c.LeaveCharacter();
            c.CurrentMapChip = chip;
            c.PutInCharacter();
            c.transform.position = chip.transform.position;
        }

        /// <summary>Seeds the random generator with the first seed for which the probe, run on it, holds.</summary>
        public static void SeedWhere(Func<bool> probe)
        {
            // Seeds 1 to 99999 are tried in order. Running the probe advances the generator, so
            // the matching seed is set again before returning.
            for (int seed = 1; seed < 100000; seed++)
            {
                UnityEngine.Random.seed = seed;
                if (!probe()) continue;
                UnityEngine.Random.seed = seed;
                return;
            }
            throw new Xunit.Sdk.XunitException("no seed satisfies the probe");
        }

        /// <summary>Runs the action and returns what the game logged meanwhile (Debug prints to Console.Out).</summary>
        public static string Logged(Action action)
        {
            System.IO.TextWriter old = Console.Out;
            System.IO.StringWriter log = new System.IO.StringWriter();
            Console.SetOut(log);
            // Console.Out is restored in finally, so a failing action does not keep the log
            // redirected for later tests.
            try { action(); }
            finally { Console.SetOut(old); }
            return log.ToString();
        }

        /// <summary>Opens the dungeon's debug menu and clicks its buttons, as a tester does.</summary>
        public static void Debug(params string[] buttons)
        {
            // Clicks the toggle only when the panel is closed, because clicking it on an open
            // panel would close it.
            if (!UnityEngine.Object.FindObjectOfType<OpenCloseButton>()._panel.activeSelf) Click("OpenCloseButton");
            foreach (string b in buttons) Click(b);
        }

        public static Enemy[] Enemies
        {
            // Dead enemies and destroyed ones (null by Unity's ==) are left out.
            get { return DungeonManager.Instance.AllEnemies.OfType<Enemy>().Where(e => e != null && !e.IsDead).ToArray(); }
        }
    }
}
