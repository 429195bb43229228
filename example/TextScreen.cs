// Part of the console host that stands in for the Unity player (not the game's code).
using System.Globalization;
using System.Text;
using Tez;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The renderer's stand-in: the scene state and, in the dungeon, the player's figures and the room as letters.
    /// </summary>
    public static class TextScreen
    {
        /// <summary>
        /// Each letter here is one that Letter returns, so a new case there needs an entry here.
        /// </summary>
        public const string Legend = "P player E enemy B boss K key T treasure W wood box R recovery S boss soul O obstacle H hole ~ river = bridge D door . floor";

        public static string Render()
        {
            StringBuilder s = new StringBuilder();
            TezFSM dungeonFsm = TezFSM.FindFSM("DungeonManager");
            // The first line is always written: the GameManager's state and, while a
            // DungeonManager FSM exists, the dungeon's; StateName prints - for a missing FSM or
            // state.
            s.Append("scene: ").Append(StateName(TezFSM.FindFSM("GameManager")));
            if (dungeonFsm != null) s.Append("  dungeon: ").Append(StateName(dungeonFsm));
            s.AppendLine();

            Player player = Player.Instance;
            DungeonManager dungeon = DungeonManager.Instance;
            MapChipManager chips = MapChipManager.Instance;
            // Outside the dungeon, or before the player stands on a chip, the screen is only that
            // state line, and the map code below never runs against missing instances.
            if (dungeonFsm == null || player == null || chips == null || player.CurrentMapChip == null) return s.ToString();

            s.AppendLine(string.Format(CultureInfo.InvariantCulture,
                "floor {0}-{1}  HP {2}/{3}  ATK {4:0.#} DEF {5:0.#}  coins {6}  key {7}  souls {8}/{9}  rank ATK {10} DEF {11} HP {12}",
                GameData._RoomData.CurrentMapStep + 1, dungeon.CurrentFloor + 1, player.HP, player.MAX_HP, player.ATK, player.DEF,
                GameData._PlayerStatus.Coin, player.PossessionKey ? "yes" : "no", player.BossSoul, dungeon.BossSoulMax,
                Rank("Attack"), Rank("Defense"), Rank("Life")));
            // UP is column - 1 and LEFT is row + 1, so lines run down the columns and letters run down the rows.
            for (int column = 0; column <= chips.MapHeight; column++)
            {
                s.Append("  ");
                // Both bounds are inclusive, so each line has MapWidth + 1 letters and there are
                // MapHeight + 1 lines; rows run from MapWidth down to 0, so with MapWidth 6 a line
                // reads rows 6, 5, down to 0, and the row that LEFT moves toward prints further
                // left.
                for (int row = chips.MapWidth; row >= 0; row--) s.Append(Letter(chips.GetMapChip(row, column), player, dungeon)).Append(' ');
                s.AppendLine();
            }
            return s.AppendLine(Legend).ToString();
        }

        /// <summary>The rank letter that Status writes into the StatusUI's row of that name.</summary>
        static string Rank(string row)
        {
            GameObject status = GameObject.FindWithTag("UIStatus");
            // Outside the dungeon no UIStatus object exists and the rank shows as -; inside, the
            // Row/Rank paths built by GameScenes.BuildDungeon must exist.
            return status != null ? status.transform.Find(row + "/Rank").GetComponent<Text>().text : "-";
        }

        static string StateName(TezFSM fsm)
        {
            return fsm != null && fsm.CurrentState != null ? fsm.CurrentState.GetType().Name : "-";
        }

        static char Letter(MapChip chip, Player player, DungeonManager dungeon)
        {
            // The order decides what shows when a chip holds several things: the player first,
            // then any character, then an item, a monster hole, a door, and last the river or
            // bridge attribute, with . for everything else.
            if (chip == player.CurrentMapChip) return 'P';
            if (chip.OnCharacter != null)
            {
                if (chip.OnCharacter.GetComponent<Player>() != null) return 'P';
                // Any character in a boss room counts as a boss, as does a LastBoss anywhere; a
                // Player found through OnCharacter still prints P.
                bool boss = chip.OnCharacter.GetComponent<LastBoss>() != null || dungeon.BossRoom;
                return boss ? 'B' : 'E';
            }
            GameObject item = chip.OnItem;
            if (item != null)
            {
                if (item.GetComponent<Key>() != null) return 'K';
                // Treasure boxes are told apart only by object name: a name starting with WoodBox
                // prints W, any other T. Items with none of the four components print O.
                if (item.GetComponent<TreasureBox>() != null) return item.name.StartsWith("WoodBox") ? 'W' : 'T';
                if (item.GetComponent<RecoveryObject>() != null) return 'R';
                if (item.GetComponent<BossBall>() != null) return 'S';
                return 'O';
            }
            // A hole matches when its IsOnMapChip is this chip's GameObject; a null list or null
            // entries are passed over.
            if (dungeon.MonsterHoles != null && dungeon.MonsterHoles.Exists(h => h != null && h.IsOnMapChip == chip.gameObject)) return 'H';
            if (chip.IsOnDoor) return 'D';
            if (chip.Attribute == "River") return '~';
            return chip.Attribute == "Bridge" ? '=' : '.';
        }
    }
}
