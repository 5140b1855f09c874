/*
 * Builds the main menu scene: persistent managers first, then one menu object per MenuType under a
 * shared canvas. The menus hold buttons that switch menus, start scenes or change settings. The
 * helpers share static state: Menu sets the current item parent, and Item, Go, Back, Level, Ball
 * and Volume add to the menu created most recently, so call order decides where each item lands.
 * Every root is created inactive, and all of them are activated together at the end, after
 * UI_Mainmenu is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MenuType = UI_Mainmenu.MenuType;

public static class MenuScene
{
    /// <summary>
    /// These fields are used during one Build. canvas is the parent of every menu, items is the
    /// Items child of the latest menu, music goes to each menu, and balls holds one sprite per
    /// BallOption name.
    /// </summary>
    private static Transform canvas;
    private static Transform items;
    private static AudioClipData music;
    private static Sprite[] balls;

    public static void Build()
    {
        var roots = new List<GameObject>();
        // Each root is created inactive and recorded, so no component starts before the whole menu
        // is wired.
        GameObject Root(string name)
        {
            var go = Make.Object(name);
            go.SetActive(false);
            roots.Add(go);
            return go;
        }

        Root("StartupInitializer").AddComponent<StartupInitializer>();
        var audio = Root("AudioManager").AddComponent<AudioManager>();
        audio.AudioMixer = AudioMixer.Create("Master", "Master/Sound", "Master/Music");
        audio.ButtonHighlight = Make.ClipData("ButtonHighlight", 0.05f);
        audio.ButtonClick = Make.ClipData("ButtonClick", 0.05f);
        audio.ButtonBack = Make.ClipData("ButtonBack", 0.05f);
        audio.ButtonFail = Make.ClipData("ButtonFail", 0.05f);
        audio.Cheer = Make.ClipData("Cheer", 2f);
        var player = Root("MusicPlayer");
        player.AddComponent<MusicPlayer>().m_source = player.AddComponent<AudioSource>();
        Root("MatchSettingsCache").AddComponent<MatchSettingsCache>();
        Root("PlayerControllerActivityManager").AddComponent<PlayerControllerActivityManager>();
        Root("EventSystem").AddComponent<EventSystem>();
        var global = Root("UI_Global").AddComponent<UI_Global>();
        global.animator = Make.Animated(global.gameObject, "Active", "OnAnimationFinished");
        global.OverlayImage = Make.Add<Image>("Overlay", global.transform);
        var version = Root("Version").AddComponent<Version>();
        version.VersionText = version.gameObject.AddComponent<Text>();

        // canvas, music and balls must be set before the first Menu or Ball call, because both
        // read them.
        canvas = Root("UI_Mainmenu").transform;
        music = Make.ClipData("MenuMusic", 60f);
        balls = Enum.GetNames(typeof(BallOption)).Select(Sprite.Create).ToArray();

        var title = Menu<UI_TitleScreen>(MenuType.TitleScreenMenu);
        title.Intro = Make.ClipData("MenuIntro", 3f);
        Label(title.transform, "Title", "SquashBall");
        Go<PressAnyKeyButton>("PressAnyKey", "Press any button", MenuType.MainMenu);

        Menu<UI_MenuParent>(MenuType.MainMenu);
        Go<UI_SelectTeamButton>("Play", "Play a match", MenuType.SelectTeamMenu);
        Go<UI_ChangeMenuButton>("Practice", "Target practice", MenuType.SelectArenaMenuTargetPractice);
        Go<UI_ChangeMenuButton>("Story", "Story", MenuType.StoryMenu);
        Go<UI_ChangeMenuButton>("Graphics", "Graphics settings", MenuType.GraphicsSettingsMenu);
        Go<UI_ChangeMenuButton>("Audio", "Audio options", MenuType.AudioOptionsMenu);
        Go<UI_ChangeMenuButton>("HowToPlay", "How to play", MenuType.HowToPlayMenu);
        Go<UI_ChangeMenuButton>("Credits", "Credits", MenuType.CreditsMenu);
        Item<ExitGameButton>("Exit", "Exit the game");
        Back(MenuType.TitleScreenMenu);

        var team = Menu<UI_SelectTeamMenu>(MenuType.SelectTeamMenu);
        Label(team.transform, "Help", "Push left to join red, right to join blue");
        team.ControllerGridLeft = Grid(team.transform, "Red");
        team.ControllerGridMiddle = Grid(team.transform, "Undecided");
        team.ControllerGridRight = Grid(team.transform, "Blue");
        team.KeyboardSprite = Sprite.Create("Keyboard");
        team.GamePadSprite = Sprite.Create("Gamepad");
        team.TeamColorRed = Color.red;
        team.TeamColorBlue = Color.blue;
        team.TeamColorUnknown = Color.white;
        team.ControllerColorDetached = Color.black;
        team.ReadyMessage = Label(team.transform, "Ready", "Ready! Player 0: jump to go on, block to wait").gameObject;
        team.ReadyMessage.AddComponent<ReadyMessage>();
        Make.Animated(team.ReadyMessage, null, "PlaySound");
        team.BackButton = Back(MenuType.MainMenu);
        // Because this button is given an explicit parent, it sits on the team menu itself rather
        // than in its Items child, and it has no label.
        team.HiddenToSelectLevelMenu = Go<UI_ChangeMenuButton>("ToArenaMenu", null, MenuType.SelectArenaMenu, team.transform);

        var arena = Menu<UI_SelectLevelMenu>(MenuType.SelectArenaMenu);
        arena.FirstButton = Level("Arena", "Start the match").gameObject;
        var time = Item<UI_RoundTimeButton>("RoundTime");
        time.RoundTimeOptions = new[] { 30, 60, 90, 120 };
        time.RoundTimeText = Label(time.transform, "RoundTime", "");
        var goals = Item<WinCountButton>("Goals");
        goals.WinCountOptions = new[] { 3, 5, 7, 10 };
        // Index 1 picks the second option, 5 goals.
        goals.DefaultSettingIndex = 1;
        goals.WinCountText = Label(goals.transform, "Goals", "");
        Ball();
        Back(MenuType.SelectTeamMenu);

        var practice = Menu<UI_SelectLevelMenu>(MenuType.SelectArenaMenuTargetPractice);
        practice.FirstButton = Level("Targets", "Start target practice").gameObject;
        Ball();
        Back(MenuType.MainMenu);

        Menu<UI_MenuParent>(MenuType.StoryMenu);
        Level("Cave", "The cave");
        Level("Guns", "The gun range");
        Back(MenuType.MainMenu);

        Menu<UI_MenuParent>(MenuType.GraphicsSettingsMenu);
        var resolution = Item<UI_ResolutionBarConfigButton>("Resolution");
        // Each bar is a component on a text label named after its button. The out parameter
        // returns that label so it can be assigned to the bar.
        resolution.ResolutionBar = Bar<UI_ResolutionSettingsBar>(resolution, out var resolutionText);
        resolution.ResolutionBar.ResolutionText = resolutionText;
        var mode = Item<UI_DisplayModeSettingsButton>("DisplayMode");
        mode.DisplayModeBar = Bar<UI_DisplayModeSettingsBar>(mode, out var modeText);
        mode.DisplayModeBar.DisplayModeText = modeText;
        var vsync = Item<UI_VsyncSettingsButton>("VSync");
        vsync.VsyncBar = Bar<UI_VsyncBar>(vsync, out var vsyncText);
        vsync.VsyncBar.VsyncText = vsyncText;
        var apply = Item<UI_ApplySettingsButton>("Apply", "Apply");
        apply.ResolutionConfigButton = resolution;
        apply.DisplayModeSettingsButton = mode;
        apply.VsyncSettingsButton = vsync;
        Back(MenuType.MainMenu);

        var dialog = Menu<UI_MenuParent>(MenuType.GraphicsSettingsConfirmationDialog);
        Label(dialog.transform, "Question", "Keep these graphics settings?");
        var keep = Item<UI_ApplyAndSaveGraphicsSettingsButton>("Keep", "Keep them");
        // Revert switches back to the graphics menu and also calls DidNotApply on the Keep button.
        Go<UI_ChangeMenuButton>("Revert", "Revert", MenuType.GraphicsSettingsMenu).GetComponent<Button>().onClick.AddListener(keep.DidNotApply);

        Menu<UI_MenuParent>(MenuType.AudioOptionsMenu);
        Volume("Music", "music_volume");
        Volume("Sound", "sound_volume");
        Back(MenuType.MainMenu);

        var how = Menu<UI_MenuParent>(MenuType.HowToPlayMenu);
        var controlsPage = Label(how.transform, "ControlsPage", "Run with the stick, jump, block, hold charge and aim to kick").gameObject;
        var rulesPage = Label(how.transform, "RulesPage", "Kick the ball into the other team's goal; a tie at time's up goes to overtime").gameObject;
        // Only the controls page shows at first. Each tab enables its own page and disables the
        // other.
        rulesPage.SetActive(false);
        var controls = Tab("Controls", controlsPage, rulesPage, MoveDirection.Right);
        var rules = Tab("Rules", rulesPage, controlsPage, MoveDirection.Left);
        // Moving from one tab selects the other tab's button: right from Controls, left from
        // Rules.
        controls.OnMoveUnityEvent.AddListener(rules.GetComponent<Button>().Select);
        rules.OnMoveUnityEvent.AddListener(controls.GetComponent<Button>().Select);
        Back(MenuType.MainMenu);

        var credits = Menu<UI_MenuParent>(MenuType.CreditsMenu);
        Label(credits.transform, "Credits", "SquashBall, a local-multiplayer soccer platformer");
        Item<UI_LinkButton>("Website", "Visit the website").Url = "https://example.com/squashball";
        Back(MenuType.MainMenu);

        // UI_Mainmenu is added only after every menu exists, and it starts on the title screen.
        canvas.gameObject.AddComponent<UI_Mainmenu>().CurrentMenuType = MenuType.TitleScreenMenu;
        foreach (var root in roots)
        {
            root.SetActive(true);
        }
    }

    /// <summary>
    /// Changing the shared items field here redirects every later Item, Go, Back, Level, Ball and
    /// Volume call into this menu.
    /// </summary>
    private static T Menu<T>(MenuType type) where T : UI_MenuParent
    {
        var go = Make.Object(type.ToString(), canvas);
        go.SetActive(false);
        items = Make.Object("Items", go.transform).transform;
        var menu = go.AddComponent<T>();
        menu.MenuType = type;
        menu.MenuItemParents = new[] { items };
        menu.Music = music;
        return menu;
    }

    private static Text Label(Transform parent, string name, string text)
    {
        var label = Make.Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    private static T Item<T>(string name, string label = null, Transform parent = null) where T : UI_MenuItem
    {
        // Without a parent, items go under the current menu's Items child.
        return Make.Item<T>(name, parent ?? items, label);
    }

    private static T Go<T>(string name, string label, MenuType menu, Transform parent = null) where T : UI_ChangeMenuButton
    {
        var button = Item<T>(name, label, parent);
        button.MenuType = menu;
        return button;
    }

    private static UI_ChangeMenuButton Back(MenuType menu)
    {
        var back = Go<UI_ChangeMenuButton>("Back", "Hold submit to go back", menu);
        // The chained assignment sets both BackButton and DelayEnabled to true, with a 0.5 s
        // delay.
        back.BackButton = back.DelayEnabled = true;
        back.DelayLengthSeconds = 0.5f;
        return back;
    }

    /// <summary>
    /// The same string names the button and sets its SceneName, so it must match a scene registered
    /// in Boot.
    /// </summary>
    private static UI_LevelButton Level(string scene, string label)
    {
        var level = Item<UI_LevelButton>(scene, label);
        level.SceneName = scene;
        return level;
    }

    private static void Ball()
    {
        var ball = Item<UI_BallSelectionButton>("Ball");
        ball.BallImage = Make.Add<Image>("BallImage", ball.transform);
        ball.BallText = Label(ball.transform, "Ball", "");
        ball.BallText.enabled = false;
        ball.BallOptionSprites = balls;
    }

    private static GridLayoutGroup Grid(Transform parent, string name)
    {
        var grid = Make.Add<GridLayoutGroup>(name, parent);
        for (var i = 0; i < 4; i++)
        {
            // Four slots per team grid, Slot0 to Slot3, each with its own animator.
            Make.Add<Image>("Slot" + i, grid.transform).gameObject.AddComponent<Animator>();
        }
        return grid;
    }

    private static T Bar<T>(UI_MenuItem button, out Text text) where T : MonoBehaviour
    {
        text = Label(button.transform, button.name, "");
        return text.gameObject.AddComponent<T>();
    }

    private static void Volume(string name, string key)
    {
        var button = Item<UI_SettingsBarConfigButton>(name, name + " volume");
        button.SettingsKey = key;
        button.SettingsBar = Make.Add<SettingsBar>(name + "Volume", button.transform);
        button.SettingsBar.SettingsBarItem = Sprite.Create("#");
        button.SettingsBar.SettingsBarDot = Sprite.Create("-");
        // Ten dot images, Dot0 to Dot9, under each volume bar.
        for (var i = 0; i < 10; i++)
        {
            Make.Add<Image>("Dot" + i, button.SettingsBar.transform);
        }
    }

    private static UIChangeMenuTabOnMove Tab(string name, GameObject page, GameObject otherPage, MoveDirection toOther)
    {
        var tab = Item<UI_EnableItemsButton>(name, name);
        tab.EnabledItems = new[] { page };
        tab.DisabledItems = new[] { otherPage };
        var move = tab.gameObject.AddComponent<UIChangeMenuTabOnMove>();
        move.DirectionsAllowed = new[] { toOther };
        return move;
    }
}
