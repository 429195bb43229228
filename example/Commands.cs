// Part of the console host that stands in for the Unity player (not the game's code).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Kender.uGUI;
using Tez;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The typed commands: each drives the game as a player's touch or click would, runs frames, and reports.
    /// </summary>
    public static class Commands
    {
        public const string Help = "commands: up | down | left | right | center | burst | click NAME | type PATH TEXT | select NAME INDEX | key NAME... | mouse down|up | wait SECONDS | batch | batch-timing | show | quit";

        /// <summary>Game time after which a turn that never ends is given up.</summary>
        const float TurnTimeout = 30f;

        /// <summary>Game time after which a press that started nothing counts as ignored.</summary>
        const float IgnoredPress = 0.5f;

        /// <summary>Runs one command line; prints what happened and the screen. Returns false on quit.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            string arg = words.Length > 1 ? words[1] : null;
            string message;
            try
            {
                switch (words[0])
                {
                    case "quit": return false;
                    case "up": message = Press(InputDirection.UP); break;
                    case "down": message = Press(InputDirection.DOWN); break;
                    case "left": message = Press(InputDirection.LEFT); break;
                    case "right": message = Press(InputDirection.RIGHT); break;
                    case "center": message = Press(InputDirection.CENTER); break;
                    case "burst": message = Press(InputDirection.BURST_ATTACK); break;
                    case "click" when arg != null:
                        Component before = Dialog();
                        message = Click(arg) ?? (Dialog() != before ? OpenDialog() : null); // a dialog the click opened
                        break;
                    case "type" when arg != null: message = Type(arg, words.Length > 2 ? words[2] : string.Empty); break;
                    case "select" when words.Length > 2: message = Select(arg, words[2]); break;
                    case "key" when arg != null: message = Key(line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray()); break;
                    case "mouse" when arg == "down" || arg == "up":
                        Host.SetMouseButton(0, arg == "down");
                        Host.Step(GameScenes.FrameTime);
                        message = null;
                        break;
                    case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds > 0f:
                        Host.Run(seconds, GameScenes.FrameTime);
                        message = null;
                        break;
                    case "batch": message = Batch(false); break;
                    case "batch-timing": message = Batch(true); break;
                    case "show": message = null; break;
                    default:
                        output.WriteLine(Help);
                        return true;
                }
            }
            catch (Exception e)
            {
                message = "error: " + e;
            }
            if (message != null) output.WriteLine("> " + message);
            output.Write(TextScreen.Render());
            return true;
        }

        /// <summary>Presses and releases the on-screen button of that direction, then runs until the turn is over.</summary>
        public static string Press(InputDirection dir)
        {
            GameObject buttons = GameObject.FindWithTag("InputInterface");
            if (buttons == null) return "no InputInterface (not in the dungeon)";
            OnClickSendDirection button = buttons.GetComponentsInChildren<OnClickSendDirection>().FirstOrDefault(b => b.dir == dir);
            if (button == null) return dir + " button is not active";
            button.Push();
            Host.Step(GameScenes.FrameTime);
            if (button != null) button.Release();
            return RunTurn();
        }

        /// <summary>
        /// Steps frames until the dungeon FSM is back in DungeonInputWait with the event finished and no fade running,
        /// a dialog waits for the player, the scene state changes, or the timeout passes.
        /// </summary>
        static string RunTurn()
        {
            TezFSM scene = TezFSM.FindFSM("GameManager");
            StateBehaviour sceneState = scene != null ? scene.CurrentState : null;
            TezFSM dungeon = TezFSM.FindFSM("DungeonManager");
            bool started = false;
            for (float time = 0f; time < TurnTimeout; time += GameScenes.FrameTime)
            {
                if (scene != null && scene.CurrentState != sceneState) return "scene state is now " + scene.CurrentState.GetType().Name;
                string dialog = OpenDialog();
                if (dialog != null) return dialog;
                if (dungeon == null) dungeon = TezFSM.FindFSM("DungeonManager"); // reloaded, or gone until the scene state changes
                bool waiting = dungeon != null && dungeon.CurrentState is DungeonInputWait && DungeonEventManager.Instance.EventFinished && !FadeManager.Instance.IsFading;
                if (!waiting) started = true;
                else if (started) return "turn over";
                else if (time >= IgnoredPress) return "nothing happened";
                Host.Step(GameScenes.FrameTime);
            }
            return "timed out after " + TurnTimeout + " s";
        }

        /// <summary>The dialog that is open (equipment, story, or the costume dialog with its panel shown), or null.</summary>
        static Component Dialog()
        {
            CostumeDialog costume = UnityEngine.Object.FindObjectOfType<CostumeDialog>();
            return (Component)UnityEngine.Object.FindObjectOfType<EquipDialog>() ?? (Component)UnityEngine.Object.FindObjectOfType<StoryDialog>()
                ?? (costume != null && costume.transform.Find("Panel").gameObject.activeSelf ? costume : null);
        }

        /// <summary>Names the dialog that waits for the player, with its text and buttons, or null.</summary>
        static string OpenDialog()
        {
            Component dialog = Dialog();
            if (dialog == null) return null;
            Host.Step(GameScenes.FrameTime); // the dialog fills its texts in Start
            EquipDialog equip = dialog as EquipDialog;
            CostumeDialog costume = dialog as CostumeDialog;
            if (equip != null) return "equipment dialog: " + equip.ChangeTheText.text + " " + equip.NextEquipmentName.text + " " + equip.AfterEquipmentParam.text + equip.DifferenceValueText.text + " (click Yes or No)";
            if (costume == null) return "story dialog (click Back)";
            return "costume dialog: " + costume.transform.Find("Panel/Background/CostumeName").GetComponent<Text>().text + " (click YesButton or NoButton)";
        }

        /// <summary>Invokes onClick of the active, interactable Button on the object of that name, then runs 1 s.</summary>
        public static string Click(string name)
        {
            Button button = UnityEngine.Object.FindObjectsOfType(typeof(Button)).Cast<Button>().FirstOrDefault(b => b.name == name && b.enabled);
            if (button == null) return "no active button named " + name;
            bool interactable = button.interactable;
            for (Transform t = button.transform; t != null && interactable; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                interactable = group == null || group.interactable;
            }
            if (!interactable) return name + " is not interactable";
            button.onClick.Invoke();
            Host.Run(1f, GameScenes.FrameTime);
            return null;
        }

        /// <summary>Sets SelectedIndex of the ComboBox on the active object of that name, then runs 1 s.</summary>
        public static string Select(string name, string index)
        {
            ComboBox box = UnityEngine.Object.FindObjectsOfType(typeof(ComboBox)).Cast<ComboBox>().FirstOrDefault(b => b.name == name);
            if (box == null) return "no active ComboBox named " + name;
            if (!int.TryParse(index, out int i) || i < 0 || i >= box.Items.Length) return name + " has no entry " + index + " (0 to " + (box.Items.Length - 1) + ")";
            box.SelectedIndex = i;
            Host.Run(1f, GameScenes.FrameTime);
            return null;
        }

        /// <summary>Holds the named KeyCodes down together for one frame, then releases them.</summary>
        static string Key(string[] names)
        {
            string unknown = names.FirstOrDefault(n => !Enum.IsDefined(typeof(KeyCode), n));
            if (unknown != null) return "no KeyCode named " + unknown;
            KeyCode[] keys = names.Select(n => (KeyCode)Enum.Parse(typeof(KeyCode), n)).ToArray();
            foreach (KeyCode key in keys) Host.SetKey(key, true);
            Host.Step(GameScenes.FrameTime);
            foreach (KeyCode key in keys) Host.SetKey(key, false);
            return null;
        }

        /// <summary>Sets the text of the InputField, or else the Text, at GameObject.Find(path).</summary>
        public static string Type(string path, string text)
        {
            GameObject go = GameObject.Find(path);
            InputField field = go != null ? go.GetComponent<InputField>() : null;
            Text label = go != null ? go.GetComponent<Text>() : null;
            if (field != null) field.text = text;
            else if (label != null) label.text = text;
            else return "no InputField or Text at " + path;
            return null;
        }

        /// <summary>Runs the batch simulator (or its timing test) and names the CSV log it wrote.</summary>
        static string Batch(bool timing)
        {
            pt.TestMain.TestMain batch = new pt.TestMain.TestMain();
            batch.DebugLog = timing;
            if (timing)
            {
                batch.DungeonProgressTest();
                return "batch timing done";
            }
            batch.DungeonProgress();
            FileInfo log = new DirectoryInfo(pt.Define.Define.LOG_TEXT_DIRECTRY).GetFiles("*.csv").OrderBy(f => f.LastWriteTimeUtc).LastOrDefault();
            return log != null ? "batch log written to " + log.FullName : "batch done, no log in " + Path.GetFullPath(pt.Define.Define.LOG_TEXT_DIRECTRY);
        }
    }
}
