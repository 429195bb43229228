// Part of the console host that stands in for the Unity player (not the game's code).
using System.Collections.Generic;
using System.Linq;
using Kender.uGUI;
using Tez;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The game's scenes, built in code where Unity loads .unity files: only the objects, tags, components,
    /// inspector values and button wiring that the game's scripts look up.
    /// </summary>
    public static class GameScenes
    {
        /// <summary>The fixed frame step of the host.</summary>
        public const float FrameTime = 1f / 30f;

        /// <summary>Registers every scene builder with the stand-in (again after Host.Reset is fine).</summary>
        public static void Register()
        {
            // The name given with each builder is the one a scene load is matched on, so it has to
            // equal the string passed to SceneManager.LoadScene; Start passes Main and Title, and
            // the comments below mark Dialog and StoryDialog as additive loads.
            Host.RegisterScene("Main", BuildMain);
            Host.RegisterScene("Title", BuildTitle);
            Host.RegisterScene("Dungeon", BuildDungeon);
            Host.RegisterScene("Dialog", BuildDialog);
            Host.RegisterScene("StoryDialog", BuildStoryDialog);
            Host.RegisterScene("Ending", BuildEnding);
        }

        /// <summary>Loads Main and Title, as the game starts, and steps the frame that builds them.</summary>
        public static void Start()
        {
            // Main is loaded as the single scene and Title additively, so Title's canvas is added
            // beside Main's GameManager instead of replacing it; the step after both calls is the
            // frame in which the registered builders run.
            SceneManager.LoadScene("Main");
            SceneManager.LoadScene("Title", LoadSceneMode.Additive);
            Host.Step(FrameTime);
        }

        // Main: the persistent GameManager (FadeManager keeps it across loads) with the scene FSM.
        static void BuildMain()
        {
            // Main's UI tree hangs under GameManager, so it stays with the manager:
            // GameManager/UI/DungeonName carries a Text and GameManager/UI/Fade an Image, each
            // made by Ui with a RectTransform.
            GameObject manager = new GameObject("GameManager");
            GameObject ui = Ui("UI", manager.transform);
            Ui("DungeonName", ui.transform).AddComponent<Text>();
            Ui("Fade", ui.transform).AddComponent<Image>();

            manager.AddComponent<FadeManager>();
            // The FSM and all of its scene states share the GameManager object: SceneLogo through
            // SceneOption are added as components beside it.
            TezFSM fsm = manager.AddComponent<TezFSM>();
            // _startState is a private inspector field, so Inspector.Set writes it; the SceneLogo
            // created inside the call is the state the FSM begins in.
            Inspector.Set(fsm, "_startState", manager.AddComponent<SceneLogo>());
            manager.AddComponent<SceneTitle>();
            manager.AddComponent<SceneDungeon>();
            manager.AddComponent<SceneEnding>();
            manager.AddComponent<SceneShop>();
            manager.AddComponent<SceneOption>();
            manager.AddComponent<SoundManager>();
            manager.AddComponent<Status>();
            // The three ScriptableObjects come from Resources paths, and one that fails to load
            // leaves its field null. The debug menu built with Dungeon reads DungeonData through
            // DungeonManager.Instance, so Main has to be built before Dungeon.
            DungeonManager dungeon = manager.AddComponent<DungeonManager>();
            dungeon.DungeonData = Resources.Load<DungeonData>("Scriptables/DungeonData");
            dungeon.BossPatern = Resources.Load<BossPatern>("Scriptables/BossPattern");
            dungeon.CAData = Resources.Load<CharacterAnimData>("Scriptables/CharacterAnimData");
            dungeon.onDebug = true;
        }

        static void BuildTitle()
        {
            // Title is one canvas of root UI objects. Every graphic on it is made by Faded, so the
            // logo, background, credit and buttons start fully transparent.
            Transform canvas = Ui("TitleCanvas", null).transform;
            Faded<Image>("MakerLogo", canvas);
            Faded<Image>("TitleBG", canvas);
            Faded<Image>("TitleLogo", canvas);
            Faded<Text>("Credit", canvas);
            GameObject buttons = Ui("Buttons", canvas);
            // Commands.Click walks up from a button through its parents and refuses it when any
            // CanvasGroup on the way has interactable off, so this group decides whether NewGame
            // and Continue can be clicked.
            buttons.AddComponent<CanvasGroup>();
            Image newGame = Faded<Image>("NewGame", buttons.transform);
            Image continueGame = Faded<Image>("Continue", buttons.transform);
            Faded<Image>("Option", buttons.transform);
            // Opening holds one faded Image named 1; Spirit is an empty root object with no
            // components.
            Faded<Image>("1", Ui("Opening", canvas).transform);
            new GameObject("Spirit");

            // DeactivateUGUI_Title gets its private fields through Inspector.Set: the Image on
            // each button object as the field ending in G, and a Button added to that same object
            // as the plain field. Option gets no Button here, so a click on Option finds nothing
            // in Title.
            DeactivateUGUI_Title deactivate = canvas.gameObject.AddComponent<DeactivateUGUI_Title>();
            Inspector.Set(deactivate, "newGameButtonG", newGame);
            Inspector.Set(deactivate, "continueButtonG", continueGame);
            Inspector.Set(deactivate, "newGameButton", newGame.gameObject.AddComponent<Button>());
            Inspector.Set(deactivate, "continueButton", continueGame.gameObject.AddComponent<Button>());
        }

        static void BuildDungeon()
        {
            // Tagged with a null parent makes plain root objects, not UI; the cameras carry the
            // MainCamera and UICamera tags, and only Main Camera has SetCamera and
            // CameraBehaviour.
            GameObject mainCamera = Tagged("Main Camera", "MainCamera", null);
            mainCamera.AddComponent<Camera>();
            mainCamera.AddComponent<SetCamera>();
            mainCamera.AddComponent<CameraBehaviour>();
            Tagged("UICamera", "UICamera", null).AddComponent<Camera>();
            GameObject light = new GameObject("DungeonLight");
            light.AddComponent<Light>();
            light.AddComponent<DungeonLightManager>();

            GameObject manager = new GameObject("Manager");
            MapChipManager chips = manager.AddComponent<MapChipManager>();
            chips._mapChipWidth = 7;
            chips._mapChipHeight = 7;
            manager.AddComponent<MapType>();

            GameObject dungeon = new GameObject("DungeonManager");
            TezFSM fsm = dungeon.AddComponent<TezFSM>();
            // As in Main, the states are components beside the TezFSM and _startState is set
            // through Inspector.Set. DungeonInputWait is the state Commands.RunTurn waits for, so
            // a fresh dungeon counts as idle once the event manager is finished and no fade runs.
            Inspector.Set(fsm, "_startState", dungeon.AddComponent<DungeonInputWait>());
            dungeon.AddComponent<DungeonPlayerAction>();
            dungeon.AddComponent<DungeonEnemyAction>();
            dungeon.AddComponent<DungeonGameOver>();
            dungeon.AddComponent<DungeonEventManager>();
            // burstImages gets Burst_1 to Burst_3 in that order; a sprite that fails to load
            // becomes a null entry in the array.
            dungeon.AddComponent<InputManager>().burstImages = new Sprite[]
            {
                Resources.Load<Sprite>("UI/GameScene/Burst_1"),
                Resources.Load<Sprite>("UI/GameScene/Burst_2"),
                Resources.Load<Sprite>("UI/GameScene/Burst_3")
            };
            dungeon.AddComponent<EquipmentChange>();

            Tagged("Background", "Background", null).AddComponent<MeshRenderer>();
            BuildPlayerUI();

            Transform canvas = Ui("DungeonCanvas", null).transform;
            // Commands.Press finds this object by its InputInterface tag and then presses the
            // first OnClickSendDirection among its children whose dir matches.
            Transform input = Tagged("InputInterface", "InputInterface", canvas).transform;
            DirectionButton("Center", InputDirection.CENTER, input);
            DirectionButton("Up", InputDirection.UP, input);
            DirectionButton("Down", InputDirection.DOWN, input);
            DirectionButton("Left", InputDirection.LEFT, input);
            DirectionButton("Right", InputDirection.RIGHT, input);
            // GetComponentsInChildren skips inactive objects by default, so while Burst stays
            // deactivated the burst command answers that the button is not active.
            DirectionButton("Burst", InputDirection.BURST_ATTACK, input).SetActive(false);

            // BossSoulManager gets a SocketBase object, an offset of 90 and ten children Socket1
            // to Socket10, each holding one empty Soul.
            GameObject souls = Ui("BossSouls", canvas);
            BossSoulManager soulManager = souls.AddComponent<BossSoulManager>();
            soulManager._socketBase = Ui("SocketBase", souls.transform);
            soulManager._offSet = 90f;
            for (int i = 1; i <= 10; i++) Ui("Soul", Ui("Socket" + i, souls.transform).transform);

            // TextScreen.Rank reads the text at Attack/Rank, Defense/Rank and Life/Rank under the
            // UIStatus object, so renaming a row or its Rank label here breaks that lookup.
            Transform status = Tagged("StatusUI", "UIStatus", canvas).transform;
            foreach (string name in new[] { "Attack", "Defense", "Life" })
            {
                Transform row = Ui(name, status).transform;
                GameObject gauge = Ui("Gauge", row);
                gauge.AddComponent<Slider>();
                gauge.AddComponent<UGuiGaugeController>();
                Label("Rank", row);
            }
            Tagged("GoldText", "GoldText", canvas).AddComponent<Text>();

            BuildCostumeDialog(canvas);
            BuildDebugMenu(canvas);
        }

        // PlayerUI: drawn with sprites by the UI camera; the fields are the children PlayerUIManager names.
        static void BuildPlayerUI()
        {
            // Every object here comes from Child, so none has a RectTransform; the HP numbers sit
            // under HP as HP, Slash, Max and Current.
            GameObject ui = Tagged("PlayerUI", "PlayerUI", null);
            PlayerUIManager manager = ui.AddComponent<PlayerUIManager>();
            Inspector.Set(manager, "_gauge", Child("HP_gauge_01", Child("Gauge", ui.transform).transform).AddComponent<PanelGauge>());
            Transform hp = Child("HP", ui.transform).transform;
            Inspector.Set(manager, "_hpText", Child("HP", hp).AddComponent<SpriteFont>());
            Inspector.Set(manager, "_slash", Child("Slash", hp).AddComponent<SpriteFont>());
            Inspector.Set(manager, "_hpMax", Child("Max", hp).AddComponent<SpriteNumber>());
            Inspector.Set(manager, "_hpCurrent", Child("Current", hp).AddComponent<SpriteNumber>());
            // Furys holds the FuryGauge plus ten plain children: Burst_icon_001 to Burst_icon_003,
            // then 1 to 7.
            GameObject furys = Child("Furys", ui.transform);
            Inspector.Set(manager, "_angry", furys.AddComponent<FuryGauge>());
            for (int i = 1; i <= 3; i++) Child("Burst_icon_00" + i, furys.transform);
            for (int i = 1; i <= 7; i++) Child(i.ToString(), furys.transform);
        }

        // A direction button: Unity's EventTrigger calls Push on pointer down and Release on pointer up; the host calls them.
        static GameObject DirectionButton(string name, InputDirection dir, Transform parent)
        {
            // The object is returned so the caller can switch a button off, as BuildDungeon does
            // with Burst.
            GameObject go = Ui(name, parent);
            go.AddComponent<Image>();
            go.AddComponent<EventTrigger>();
            go.AddComponent<OnClickSendDirection>().dir = dir;
            return go;
        }

        static void BuildCostumeDialog(Transform canvas)
        {
            // The CostumeDialog component sits on the root, which stays active, while its content
            // lives under Panel; Commands.OpenDialog reads the name from
            // Panel/Background/CostumeName, so this nesting and these names must stay.
            GameObject root = Ui("CostumeDialog", canvas);
            CostumeDialog dialog = root.AddComponent<CostumeDialog>();
            GameObject panel = Ui("Panel", root.transform);
            Transform background = Ui("Background", panel.transform).transform;
            Ui("YesButton", background).AddComponent<Button>();
            Ui("NoButton", background).AddComponent<Button>().onClick.AddListener(dialog.NoButton);
            Label("CostumeName", background);
            Ui("InstanceInfo", background);
            Ui("GetOthers_01", Ui("Base", background).transform).AddComponent<ParticleSystem>();
            // Commands.Dialog counts the costume dialog as open only while Panel is active, so the
            // dialog starts closed.
            panel.SetActive(false);
        }

        // The debug menu: DirectDebugMenu reads the Content tree; OpenCloseButton shows and hides the panel.
        static void BuildDebugMenu(Transform canvas)
        {
            // FPSText hangs off the root, outside Panel, so it stays in place when the panel is
            // hidden; the menu's other controls are nested under Content.
            GameObject root = Ui("DebugMenu", canvas);
            DirectDebugMenu menu = root.AddComponent<DirectDebugMenu>();
            menu.FPSText = Label("FPSText", root.transform);
            GameObject panel = Ui("Panel", root.transform);
            Transform content = Ui("Content", panel.transform).transform;
            menu.Content = content.gameObject;

            GameObject open = Ui("OpenCloseButton", root.transform);
            OpenCloseButton openClose = open.AddComponent<OpenCloseButton>();
            openClose._panel = panel;
            // The button's onClick calls PushButton on the OpenCloseButton beside it, whose _panel
            // is the Panel holding Content; its label is a child Text named Text reading Debug.
            open.AddComponent<Button>().onClick.AddListener(openClose.PushButton);
            Label("Text", open.transform).text = "Debug";

            Transform seed = Ui("SeedTexts", content).transform;
            Label("CurrentSeedText", seed);
            Label("Text", Ui("InputSeed", seed).transform);
            // The inspector's lists: the dungeons' names in order, and one entry per Material/BG_n that loads.
            Ui("MapComboBox", Ui("ChangeStageStates", content).transform).AddComponent<ComboBox>().Items =
                DungeonManager.Instance.DungeonData.mapData.Select(m => m.GetMapName()).ToArray();
            // The probe asks for Material/BG_1, then BG_2 and so on, and stops at the first that
            // fails to load, so a gap ends the list: with BG_1 to BG_3 present and BG_4 missing,
            // Items is BG_1, BG_2, BG_3 even if BG_5 exists. With no BG_1 the list is empty and
            // Commands.Select rejects every index.
            List<string> backgrounds = new List<string>();
            while (Resources.Load<Material>("Material/BG_" + (backgrounds.Count + 1)) != null) backgrounds.Add("BG_" + (backgrounds.Count + 1));
            Ui("BackgroundComboBox", Ui("ChangeBackground", content).transform).AddComponent<ComboBox>().Items = backgrounds.ToArray();
            Transform parameters = Ui("ChangeParametor", content).transform;
            Ui("InvisibilityPlayerToggle", parameters).AddComponent<Toggle>().isOn = false;
            Ui("InvisibilityEnemyToggle", parameters).AddComponent<Toggle>().isOn = false;
            Transform states = Ui("PlayerStates", content).transform;
            // PlayerStates holds five display labels named PlayerAttack to EquDefence, and its
            // Input child holds five objects named PlayerAttack to EquipmentDefence, each with a
            // child Text named Text.
            foreach (string name in new[] { "PlayerAttack", "PlayerDefence", "PlayerLife", "EquAttack", "EquDefence" }) Label(name, states);
            Transform inputs = Ui("Input", states).transform;
            foreach (string name in new[] { "PlayerAttack", "PlayerDefence", "PlayerLife", "EquipmentAttack", "EquipmentDefence" }) Label("Text", Ui(name, inputs).transform);
            Label("Name", Ui("MapName", content).transform);
            // ChangeCostume/Input carries an InputField, so Commands.Type with a path to it sets
            // the field's text rather than a label's.
            Ui("Input", Ui("ChangeCostume", content).transform).AddComponent<InputField>();

            // Each name here is what Commands.Click matches; Click takes the first enabled Button
            // with that name among all loaded objects, so a second Button sharing one of these
            // names leaves which one is clicked unfixed.
            DebugButton("DeleteButton", menu.DeleteButton, content);
            DebugButton("DungeonClear", menu.DungeonClear, content);
            DebugButton("DungeonFaild", menu.DungeonFaild, content);
            DebugButton("LoadSeedText", menu.LoadSeedText, content);
            DebugButton("SpotLight", menu.SpotLight, content);
            DebugButton("KillAllEnemy", menu.KillAllEnemy, content);
            DebugButton("AllBossSoul", menu.AllBossSoul, content);
            DebugButton("ChangeEquipment", menu.ChangeEquipment, content);
            DebugButton("UpdatePlayerStates", menu.UpdatePlayerStates, content);
            DebugButton("DoorWarp", menu.DoorWarp, content);
            DebugButton("GetKey", menu.GetKey, content);
            DebugButton("FullMoney", menu.FullMoney, content);
            DebugButton("ChangeCostumeButton", menu.ChangeCostumeButton, content);
            DebugButton("ChangeCostumeDialogButton", menu.ChangeCostumeDialogButton, content);

            // CheckEnemyParam sits on the root beside the menu, not in Content; its private _panel
            // is set through Inspector.Set, and Panel/Back holds Name, Hp, Attack and Deffence
            // labels.
            GameObject enemyParam = Ui("CheckEnemyParam", root.transform);
            CheckEnemyParam check = enemyParam.AddComponent<CheckEnemyParam>();
            GameObject checkPanel = Ui("Panel", enemyParam.transform);
            Inspector.Set(check, "_panel", checkPanel);
            Transform back = Ui("Back", checkPanel.transform).transform;
            foreach (string name in new[] { "Name", "Hp", "Attack", "Deffence" }) Label(name, back);
        }

        static void DebugButton(string name, UnityAction action, Transform parent)
        {
            // The listener is added in code, so invoking onClick, as Commands.Click does, calls
            // the DirectDebugMenu method passed in.
            Ui(name, parent).AddComponent<Button>().onClick.AddListener(action);
        }

        // Dialog (additive): the equipment found in a treasure box, kept or left.
        static void BuildDialog()
        {
            // EquipDialog is a root object of its own, outside the canvas; Commands.Dialog finds
            // it with FindObjectOfType whatever its parent, and Commands.OpenDialog prints
            // ChangeTheText, NextEquipmentName, AfterEquipmentParam and DifferenceValueText, so
            // those fields must be set here.
            EquipDialog dialog = new GameObject("EquipDialog").AddComponent<EquipDialog>();
            Transform canvas = Ui("DialogCanvas", null).transform;
            dialog.AfterBackground = Ui("AfterBackground", canvas);
            dialog.NextEquipmentName = Label("NextEquipmentName", canvas);
            dialog.AfterEquipmentParam = Label("AfterEquipmentParam", canvas);
            dialog.DifferenceValueText = Label("DifferenceValueText", canvas);
            dialog.DifferenceParamGenreText = Label("DifferenceParamGenreText", canvas);
            dialog.ChangeTheText = Label("ChangeTheText", canvas);
            // Yes and No are the button names Commands.OpenDialog tells the player to click, wired
            // to EquipDialog.Yes and EquipDialog.No.
            Ui("Yes", canvas).AddComponent<Button>().onClick.AddListener(dialog.Yes);
            Ui("No", canvas).AddComponent<Button>().onClick.AddListener(dialog.No);
        }

        // StoryDialog (additive): shown between dungeons; every child of the Panel fades in.
        static void BuildStoryDialog()
        {
            // Only Story under Panel is faded; BossSoulCount and Image go into the dialog's
            // private fields through Inspector.Set, and Back, wired to StoryDialog.BackButton, is
            // the button Commands.OpenDialog names for this dialog.
            StoryDialog dialog = new GameObject("StoryDialog").AddComponent<StoryDialog>();
            Transform canvas = Ui("StoryDialogCanvas", null).transform;
            Faded<Text>("Story", Ui("Panel", canvas).transform);
            Inspector.Set(dialog, "_bossSoulCountText", Label("BossSoulCount", canvas));
            Inspector.Set(dialog, "_image", Ui("Image", canvas).AddComponent<Image>());
            Ui("Back", canvas).AddComponent<Button>().onClick.AddListener(dialog.BackButton);
        }

        static void BuildEnding()
        {
            // The three images start transparent through Faded, and the thanks line is white with
            // zero alpha, so nothing on this canvas shows at first.
            Transform canvas = Ui("EndingCanvas", null).transform;
            Transform images = Ui("EndingImages", canvas).transform;
            for (int i = 1; i <= 3; i++) Faded<Image>("Image" + i, images);
            Text thanks = Label("Text", Ui("ThanksForPlaying", canvas).transform);
            thanks.text = "Thanks for playing!";
            thanks.color = new Color(1f, 1f, 1f, 0f);

            // Enemies holds Enemy1 and Enemy2 and Players holds Player1 to Player3, each with an
            // AnimationController; a separate root named Player carries one more, and
            // CharacterCamera only a Camera.
            Transform enemies = new GameObject("Enemies").transform;
            for (int i = 1; i <= 2; i++) Child("Enemy" + i, enemies).AddComponent<AnimationController>();
            Transform players = new GameObject("Players").transform;
            for (int i = 1; i <= 3; i++) Child("Player" + i, players).AddComponent<AnimationController>();
            new GameObject("Player").AddComponent<AnimationController>();
            new GameObject("CharacterCamera").AddComponent<Camera>();
        }

        static GameObject Child(string name, Transform parent)
        {
            // Child makes a plain object with an ordinary Transform, for things outside a canvas
            // layout; a null parent leaves it at the scene root.
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
            return go;
        }

        static GameObject Ui(string name, Transform parent)
        {
            // Passing typeof(RectTransform) to the constructor gives the object a RectTransform in
            // place of a Transform from the start, which the UI components added later need.
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.parent = parent;
            return go;
        }

        static GameObject Tagged(string name, string tag, Transform parent)
        {
            // With a parent the tagged object is a UI object under it; without one it is a plain
            // root object. The tag is what the GameObject.FindWithTag calls in Commands and
            // TextScreen look for.
            GameObject go = parent != null ? Ui(name, parent) : new GameObject(name);
            go.tag = tag;
            return go;
        }

        static Text Label(string name, Transform parent)
        {
            return Ui(name, parent).AddComponent<Text>();
        }

        // A graphic that UGUIController fades in: transparent at first, its _graphic preset (Fadein may run before its Start).
        static T Faded<T>(string name, Transform parent) where T : Graphic
        {
            GameObject go = Ui(name, parent);
            T graphic = go.AddComponent<T>();
            // White with zero alpha leaves the graphic invisible at first; returning the graphic
            // lets callers also pass it into fields, as BuildTitle does for NewGame and Continue.
            graphic.color = new Color(1f, 1f, 1f, 0f);
            go.AddComponent<UGUIController>()._graphic = graphic;
            return graphic;
        }
    }
}
