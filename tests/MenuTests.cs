/*
 * Tests the main menu scene, which is loaded afresh for each test. Each test drives it through
 * Rewired actions, button clicks and direct ChangeMenu calls. The checks cover UI_Mainmenu's
 * current menu, the EventSystem selection, shown texts, Save values, the audio mixer and console
 * output. UI_Mainmenu's static breadcrumbs list survives scene loads, so it is cleared by
 * reflection before and after every test. Printed captures Console output, which is how analytics,
 * scene errors, screen changes and pool growth are seen.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using MenuType = UI_Mainmenu.MenuType;
using Object = UnityEngine.Object;
using Team = UI_SelectTeamMenu.PlayerTeam;

public class MenuTests : EngineTest, IDisposable
{
    /// <summary>
    /// These are Rewired action ids. Horizontal moves players between teams, and AnyHorizontal
    /// steps the settings bars.
    /// </summary>
    private const int Horizontal = 0, Jump = 2, Block = 3, Submit = 8, AnyHorizontal = 9;

    public MenuTests()
    {
        // xUnit creates a new instance per test and calls Dispose after it. Clearing here too
        // keeps leftover breadcrumbs from deciding which menu "Menu" opens on.
        Dispose();
        Load("Menu");
    }

    public void Dispose()
    {
        // The field is private and static, so it is reached by reflection and emptied through its
        // own Clear method without naming its type.
        var breadcrumbs = typeof(UI_Mainmenu).GetField("breadcrumbs", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        breadcrumbs.GetType().GetMethod("Clear").Invoke(breadcrumbs, null);
    }

    private static MenuType Current => UI_Mainmenu.Instance.CurrentMenuType;
    private static MatchSettings Settings => MatchSettingsCache.Instance.MatchSettings;
    /// <summary>
    /// This is null when nothing is selected.
    /// </summary>
    private static string Selected => EventSystem.current.currentSelectedGameObject?.name;

    private static float Decibels(string key)
    {
        AudioManager.Instance.AudioMixer.GetFloat(key, out var value);
        return value;
    }

    /// <summary>
    /// The 0.1 second run after the release lets the menu see the action return to zero before the
    /// next input.
    /// </summary>
    private static void Tap(int player, int action, float value = 1f, float seconds = 0.1f)
    {
        ReInput.players.GetPlayer(player).SetAction(action, value);
        Host.Run(seconds);
        ReInput.players.GetPlayer(player).SetAction(action, 0f);
        Host.Run(0.1f);
    }

    /// <summary>
    /// The tests show that holding for 0.3 seconds is too short for a delayed button, while 0.6
    /// seconds clicks it.
    /// </summary>
    private static void Hold(float seconds) => Tap(0, Submit, 1f, seconds);

    private static void Click(string name)
    {
        var button = Object.FindObjectsOfType<Button>().First(b => b.name == name);
        // Selecting first makes the clicked button the EventSystem's current selection. The 0.2
        // second run lets the menu react.
        button.Select();
        button.onClick.Invoke();
        Host.Run(0.2f);
    }

    private static void Open(MenuType menu)
    {
        UI_Mainmenu.Instance.ChangeMenu(menu);
        Host.Run(0.2f);
    }

    private static void Reload()
    {
        SceneManager.LoadScene("Menu");
        Host.Run(1f);
    }

    /// <summary>
    /// Only enabled Text components count, so a hidden text with the same name is skipped.
    /// </summary>
    private static string Shown(string name) => Object.FindObjectsOfType<Text>().First(t => t.name == name && t.enabled).text;

    private static string Printed(Action action)
    {
        // The finally block restores Console.Out even if the action throws, so later output
        // reaches the real console again.
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    [Fact]
    public void AKeyOpensTheMainMenuWhoseButtonsOpenMenusTabsGoBackOpenTheLinkAndExit()
    {
        Assert.Equal(MenuType.TitleScreenMenu, Current);
        Tap(0, Jump);
        Assert.Equal(MenuType.MainMenu, Current);
        Assert.Equal("Play", Selected);

        Click("HowToPlay");
        Assert.Equal(MenuType.HowToPlayMenu, Current);
        // A synthetic Right move goes to every IMoveHandler on the selected object, which moves
        // the selection to the "Rules" tab.
        var move = new AxisEventData(EventSystem.current) { moveDir = MoveDirection.Right };
        foreach (var handler in EventSystem.current.currentSelectedGameObject.GetComponents<IMoveHandler>())
        {
            handler.OnMove(move);
        }
        Assert.Equal("Rules", Selected);
        Assert.NotNull(GameObject.Find("RulesPage"));
        Assert.Null(GameObject.Find("ControlsPage"));
        Click("Controls");
        Assert.NotNull(GameObject.Find("ControlsPage"));

        // A 0.3 second hold does not fire the delayed back button, but 0.6 seconds returns to the
        // main menu.
        Hold(0.3f);
        Assert.Equal(MenuType.HowToPlayMenu, Current);
        Hold(0.6f);
        Assert.Equal(MenuType.MainMenu, Current);

        Click("Credits");
        // The website button is observed only through its printed output.
        Assert.Contains("Opening URL: https://example.com/squashball", Printed(() => Click("Website")));
        Hold(0.6f);
        Click("Exit");
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void HoldingSubmitClicksADelayedButtonAndAPressClicksNoUndelayedOne()
    {
        Tap(0, Jump);
        // With BackButton cleared, holding Submit still clicks this delayed button and returns to
        // the title screen.
        var back = Object.FindObjectsOfType<UI_ChangeMenuButton>().First(b => b.name == "Back");
        back.BackButton = false;
        Hold(0.6f);
        Assert.Equal(MenuType.TitleScreenMenu, Current);

        Tap(0, Jump);
        // As a back button without its delay, a single Submit tap must not click it, so the menu
        // stays on MainMenu.
        back.BackButton = true;
        back.DelayEnabled = false;
        Tap(0, Submit);
        Assert.Equal(MenuType.MainMenu, Current);
    }

    [Fact]
    public void MatchOptionButtonsCycleAndChangeTheMatchSettings()
    {
        Open(MenuType.SelectArenaMenu);
        // The defaults are a 30s round and 5 goals. One click on each of the three buttons gives
        // 60 seconds, 7 goals and Basketball.
        Assert.Equal("30s", Shown("RoundTime"));
        Assert.Equal("5", Shown("Goals"));
        Click("RoundTime");
        Click("Goals");
        Click("Ball");
        Assert.Equal(60, Settings.RoundLengthInSeconds);
        Assert.Equal(7, Settings.WinConditionNumOfGoals);
        Assert.Equal(BallOption.Basketball, Settings.BallOption);
        // Four RoundTime clicks in all bring the round back to 30 seconds. Three Goals clicks go
        // from 5 through 7 to 3.
        Click("RoundTime");
        Click("RoundTime");
        Click("RoundTime");
        Click("Goals");
        Click("Goals");
        Assert.Equal(30, Settings.RoundLengthInSeconds);
        Assert.Equal(3, Settings.WinConditionNumOfGoals);

        // Reopening the arena menu must show the stored values, not the defaults.
        Open(MenuType.MainMenu);
        Open(MenuType.SelectArenaMenu);
        Assert.Equal("30s", Shown("RoundTime"));
        Assert.Equal("3", Shown("Goals"));
        Assert.Equal("Basketball", Object.FindObjectOfType<UI_BallSelectionButton>().BallImage.sprite.name);
    }

    [Fact]
    public void TwoPlayersPickOppositeTeamsAndConfirmIntoTheArenaMenu()
    {
        // Player 1 needs a connected joystick to take part in team selection.
        ReInput.players.GetPlayer(1).Connect(ControllerType.Joystick);
        Tap(0, Jump);
        Click("Play");
        Assert.Equal(MenuType.SelectTeamMenu, Current);
        Host.Run(1f);
        // Left puts player 0 on Red and right puts player 1 on Blue. With both teams filled,
        // "Ready" and a playing "Cheer" appear, and player 0's Jump confirms.
        Tap(0, Horizontal, -1f);
        Tap(1, Horizontal, 1f);
        Assert.NotNull(GameObject.Find("Ready"));
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip?.name == "Cheer" && s.isPlaying);
        Tap(0, Jump);
        Assert.Equal(MenuType.SelectArenaMenu, Current);
        Assert.Equal(new[] { (0, Team.TeamRed), (1, Team.TeamBlue) }, Settings.PlayerSlots.Select(s => (s.RewiredPlayerId, s.PlayerTeam)));
    }

    [Fact]
    public void TheLevelButtonFadesOutAndLoadsItsSceneOrLogsTheUnknownScene()
    {
        // "Arena" is registered as a scene whose content is one "ArenaRoot" object, so its load
        // can be seen.
        SceneManager.RegisterScene("Arena", () => new GameObject("ArenaRoot"));
        Open(MenuType.SelectArenaMenu);
        Assert.Contains("Analytics event StartMatch: Scene=Arena, BallOption=Soccer", Printed(() => Click("Arena")));
        // The click starts the fade by clearing the global animator's "Active" flag. The scene
        // changes only during the next one second run.
        Assert.False(UI_Global.Instance.animator.GetBool("Active"));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Host.Run(1f);
        Assert.Equal("Arena", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("ArenaRoot"));
        Assert.Null(Object.FindObjectOfType<UI_Mainmenu>());

        Reload();
        Open(MenuType.StoryMenu);
        // The button is pointed at a scene that was never registered, so the load fails, the error
        // is printed and the menu scene stays active.
        Object.FindObjectsOfType<UI_LevelButton>().First(b => b.name == "Cave").SceneName = "Nowhere";
        Assert.Contains("Error: Scene 'Nowhere' couldn't be loaded", Printed(() => { Click("Cave"); Host.Run(1f); }));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AGraphicsChangeKeptIsAppliedOnTheNextRunAndARevertedOneIsNot()
    {
        Open(MenuType.GraphicsSettingsMenu);
        // As these checks imply, the resolution list begins 1024 x 768, 1280 x 720, 1366 x 768 and
        // ends at 1920 x 1080, which is where it starts. Each click steps forward and wraps, so
        // two clicks reach 1280 x 720.
        Click("Resolution");
        Click("Resolution");
        Click("DisplayMode");
        Click("VSync");
        Assert.Equal("< 1280 x 720 >", Shown("Resolution"));
        Assert.Equal("< Windowed >", Shown("DisplayMode"));
        Assert.Equal("< Off >", Shown("VSync"));
        // Apply sets the screen at once and opens the confirmation dialog. The VSync change is
        // already in effect there.
        Assert.Contains("Screen set to 1280x720 Windowed", Printed(() => Click("Apply")));
        Assert.Equal(MenuType.GraphicsSettingsConfirmationDialog, Current);
        Assert.Equal(0, QualitySettings.vSyncCount);
        // Revert restores the previous screen and returns to the settings menu, which shows the
        // old resolution.
        Assert.Contains("Screen set to 1920x1080 ExclusiveFullScreen", Printed(() => Click("Revert")));
        Assert.Equal(MenuType.GraphicsSettingsMenu, Current);
        Assert.Equal("< 1920 x 1080 >", Shown("Resolution"));

        // From 1920 x 1080, the last entry, one click wraps to the first, 1024 x 768.
        Click("Resolution");
        Click("DisplayMode");
        Click("Apply");
        Click("Keep");
        Assert.Equal(MenuType.GraphicsSettingsMenu, Current);
        // Host.Reset and a new Load start over as the next run would. The kept mode is printed
        // first, and VSync count 1 shows the reverted Off was not kept.
        Assert.StartsWith("Screen set to 1024x768 Windowed\nVSync count set to 1\n", Printed(() =>
        {
            Host.Reset();
            Load("Menu");
        }).Replace("\r", ""));
    }

    [Fact]
    public void AVolumeStepIsSavedAndSetOnTheMixer()
    {
        Open(MenuType.AudioOptionsMenu);
        Assert.Equal("Music", Selected);
        Tap(0, AnyHorizontal, -1f);
        // From the default step 10, one left step saves 9 and puts -8 dB on the mixer.
        Assert.Equal(9, Save.GetInt("music_volume"));
        Assert.Equal(-8f, Decibels("music_volume"));
        var bar = Object.FindObjectsOfType<SettingsBar>().First(b => b.name == "MusicVolume");
        // The sprite names spell the level, nine filled and one empty.
        Assert.Equal("#########-", string.Concat(bar.GetComponentsInChildren<Image>().Select(i => i.sprite.name)));
    }

    [Fact]
    public void TheMenuPlaysItsIntroThenLoopsItsMusicAndSoundsGoThroughThePool()
    {
        // Right after load the intro clip plays. After 2.5 seconds the looping menu track plays,
        // and the "Cheer" source in the "Sound" group has stopped.
        var music = MusicPlayer.Instance.m_source;
        Assert.Equal("MenuIntro", music.clip.name);
        Assert.True(music.isPlaying);
        var cheer = Object.FindObjectsOfType<AudioSource>().Single(s => s.clip?.name == "Cheer");
        Assert.Equal("Sound", cheer.outputAudioMixerGroup.name);
        Host.Run(2.5f);
        Assert.Equal("MenuMusic", music.clip.name);
        Assert.True(music.loop && music.isPlaying);
        Assert.False(cheer.isPlaying);

        // A new clip crossfades in. Half a second in, the volume is between 0.3 and 0.7, and two
        // seconds later the new clip plays at volume 1.
        MusicPlayer.Instance.PlayMusic(Make.ClipData("Other", 10f));
        Host.Run(0.5f);
        Assert.InRange(music.volume, 0.3f, 0.7f);
        Host.Run(2f);
        Assert.Equal("Other", music.clip.name);
        Assert.Equal(1f, music.volume);
        MusicPlayer.Instance.StopMusic(true);
        Host.Run(1.1f);
        Assert.False(music.isPlaying);

        // Temporary muting reaches both the music source and the pooled effect source.
        AudioManager.Instance.SetTemporaryMuted(true);
        Assert.True(music.mute && cheer.mute);
        AudioManager.Instance.SetTemporaryMuted(false);
        Assert.False(music.mute || cheer.mute);
    }

    [Fact]
    public void ReturningToTheMenuSceneReopensTheLastMenuButNotTeamOrArenaSelection()
    {
        // The Story menu survives a reload, and opening the team and arena menus does not replace
        // it as the menu to return to.
        Tap(0, Jump);
        Click("Story");
        Reload();
        Assert.Equal(MenuType.StoryMenu, Current);
        Open(MenuType.SelectTeamMenu);
        Open(MenuType.SelectArenaMenu);
        Reload();
        Assert.Equal(MenuType.StoryMenu, Current);
    }

    [Fact]
    public void TheBallChoiceCyclesPastRandomEachRoundBackToSoccer()
    {
        Open(MenuType.SelectArenaMenu);
        var ball = Object.FindObjectOfType<UI_BallSelectionButton>();
        // i % 7 gives 1 through 6 and then 0, so the seventh click returns to the first option.
        for (var i = 1; i <= 7; i++)
        {
            Click("Ball");
            var option = (BallOption)(i % 7);
            Assert.Equal(option, Settings.BallOption);
            // Options below Random show a sprite named like the option. The two random options
            // hide the image and show text.
            Assert.Equal(option < BallOption.Random, ball.BallImage.enabled);
            Assert.Equal(option >= BallOption.Random, ball.BallText.enabled);
            if (option < BallOption.Random)
            {
                Assert.Equal(option.ToString(), ball.BallImage.sprite.name);
            }
            else
            {
                Assert.Equal(option == BallOption.Random ? "?" : "?/\n round", ball.BallText.text);
            }
        }
    }

    [Fact]
    public void ARandomBallChoiceShowsItsQuestionMarkWhenTheMenuOpens()
    {
        // The option is set before the menu opens, and opening must show its text without
        // resetting it.
        Settings.BallOption = BallOption.RandomEachRound;
        Open(MenuType.SelectArenaMenu);
        Assert.False(Object.FindObjectOfType<UI_BallSelectionButton>().BallImage.enabled);
        Assert.Equal("?/\n round", Shown("Ball"));
        Assert.Equal(BallOption.RandomEachRound, Settings.BallOption);
    }

    [Fact]
    public void ATeamHoldsTwoAndAnyPlayerConfirmsOrWaitsOnceBothTeamsHaveOne()
    {
        // Three connected players let a third move onto a team that already holds two.
        ReInput.players.GetPlayer(1).Connect(ControllerType.Joystick);
        ReInput.players.GetPlayer(2).Connect(ControllerType.Joystick);
        Open(MenuType.SelectTeamMenu);
        var menu = Object.FindObjectOfType<UI_SelectTeamMenu>();
        Tap(0, Horizontal, -1f);
        Tap(1, Horizontal, -1f);
        Tap(2, Horizontal, -1f);
        // The third player gets the "FailSelection" trigger on the middle grid's third icon and
        // stays there, so no ready message appears.
        Assert.True(menu.ControllerGridMiddle.transform.GetChild(2).GetComponent<Animator>().GetTrigger("FailSelection"));
        Assert.True(menu.ControllerGridMiddle.transform.GetChild(2).GetComponent<Image>().enabled);
        Assert.False(menu.ReadyMessage.activeSelf);

        // Player 2 on Blue fills both teams, so the ready message shows and the back button hides.
        // Player 2's Block then clears the ready state.
        Tap(2, Horizontal, 1f);
        Assert.True(menu.ReadyMessage.activeSelf);
        Assert.False(menu.BackButton.gameObject.activeSelf);
        Tap(2, Block);
        Assert.False(menu.ReadyMessage.activeSelf);

        // After player 2 disconnects, player 1 needs two right moves before the ready message
        // shows. Any player can then confirm, and the slots hold only Red and Blue.
        ReInput.players.GetPlayer(2).Disconnect(ControllerType.Joystick);
        Host.Run(0.1f);
        Tap(1, Horizontal, 1f);
        Assert.False(menu.ReadyMessage.activeSelf);
        Tap(1, Horizontal, 1f);
        Assert.True(menu.ReadyMessage.activeSelf);
        Tap(1, Jump);
        Assert.Equal(MenuType.SelectArenaMenu, Current);
        Assert.Equal(new[] { Team.TeamRed, Team.TeamBlue }, Settings.PlayerSlots.Select(s => s.PlayerTeam));
    }

    [Fact]
    public void TheVolumeBarWrapsAroundBothWaysAndSavedVolumesReachTheMixerInDecibels()
    {
        Open(MenuType.AudioOptionsMenu);
        Assert.Equal(0f, Decibels("music_volume"));
        // Clicking the Music bar wraps from step 10 to 0, and a left step from 0 wraps back to 10.
        Click("Music");
        Assert.Equal(0, Save.GetInt("music_volume"));
        // Steps map to decibels at 8 dB per step below step 10: 10 gives 0, 9 gives -8, 5 gives
        // -40, 1 gives -72 and 0 gives -80.
        Assert.Equal(-80f, Decibels("music_volume"));
        Tap(0, AnyHorizontal, -1f);
        Assert.Equal(10, Save.GetInt("music_volume"));

        // These values are written straight to Save, so the reload shows that saved steps reach
        // the mixer at startup.
        Save.SetInt("music_volume", 5);
        Save.SetInt("sound_volume", 1);
        Reload();
        Assert.Equal(-40f, Decibels("music_volume"));
        Assert.Equal(-72f, Decibels("sound_volume"));
    }

    [Fact]
    public void TheResolutionBarStartsAtTheSavedResolutionOrTheFirstWhenTheMonitorLacksIt()
    {
        // A saved resolution that the list contains is shown on open. Three left steps from 1366 x
        // 768 wrap around to 1920 x 1080.
        Save.SetString("resolution", "1366x768");
        Open(MenuType.GraphicsSettingsMenu);
        Assert.Equal("< 1366 x 768 >", Shown("Resolution"));
        Tap(0, AnyHorizontal, -1f);
        Tap(0, AnyHorizontal, -1f);
        Tap(0, AnyHorizontal, -1f);
        Assert.Equal("< 1920 x 1080 >", Shown("Resolution"));

        // 800 x 600 is not in the list, so the bar falls back to its first entry without throwing.
        Save.SetString("resolution", "800x600");
        Open(MenuType.MainMenu);
        Open(MenuType.GraphicsSettingsMenu);
        Assert.Empty(Host.Exceptions);
        Assert.Equal("< 1024 x 768 >", Shown("Resolution"));
    }

    [Fact]
    public void APooledSourceIsReusedOnceFreeAndThePoolGrowsWhenAllAreBusy()
    {
        var audio = AudioManager.Instance;
        // A second sound played while the first still plays gets another source. After 0.1 seconds
        // the first source is free and is reused.
        var first = audio.PlaySFX(audio.ButtonClick);
        Assert.NotSame(first, audio.PlaySFX(audio.ButtonClick));
        Host.Run(0.1f);
        Assert.Same(first, audio.PlaySFX(audio.ButtonClick));
        // Ten Cheer sounds with every source busy make the pool create more, ending at 12
        // PooledAudioSource objects.
        var printed = Printed(() =>
        {
            for (var i = 0; i < 10; i++)
            {
                audio.PlaySFX(audio.Cheer);
            }
        });
        Assert.Contains("Creating new Audio Source", printed);
        Assert.Equal(12, Object.FindObjectsOfType<PooledAudioSource>().Length);
    }
}
