/*
 * Drives whole matches in the "Arena" and "Targets" scenes and asserts on MatchLogic's state, the
 * HUD texts found by object name, and the ball. Play writes a MatchSettingsCache with a Red slot
 * for Rewired id 0 and a Blue slot for id 1 before Load runs, and returns the scene's MatchLogic.
 * The other helpers then move the ball, step the host in Boot.Frame steps or press pause. The
 * tests read back what the match did from the match state and the named UI objects.
 */
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Team = UI_SelectTeamMenu.PlayerTeam;

public class MatchTests : EngineTest
{
    /// <summary>
    /// Placing the ball at RedScores credits Red and at BlueScores credits Blue. OutOfBounds lies
    /// below the field, where the ball is replaced by a respawned one.
    /// </summary>
    private static readonly Vector3 RedScores = new Vector3(15.5f, -7.5f);
    private static readonly Vector3 BlueScores = new Vector3(-15.5f, -7.5f);
    private static readonly Vector3 OutOfBounds = new Vector3(0f, -14f);

    /// <summary>
    /// The settings are filled before Load(scene), so the loaded match uses these goals, round
    /// length and ball option.
    /// </summary>
    private static MatchLogic Play(string scene = "Arena", int goals = 2, int seconds = 30, BallOption ball = BallOption.Soccer)
    {
        var settings = new GameObject("Cache").AddComponent<MatchSettingsCache>().MatchSettings;
        settings.WinConditionNumOfGoals = goals;
        settings.RoundLengthInSeconds = seconds;
        settings.BallOption = ball;
        settings.PlayerSlots.Add(new UI_SelectTeamMenu.PlayerSlot { PlayerTeam = Team.TeamRed, RewiredPlayerId = 0 });
        settings.PlayerSlots.Add(new UI_SelectTeamMenu.PlayerSlot { PlayerTeam = Team.TeamBlue, RewiredPlayerId = 1 });
        Load(scene);
        return MatchLogic.Instance;
    }

    private static PlayerLogic Player(Team team, int id)
    {
        var player = new GameObject("Player");
        // Deactivating the object before AddComponent keeps Unity from calling the component's
        // Awake, so it only carries the team and id set below, as Baseball.IsKicked needs.
        player.SetActive(false);
        var logic = player.AddComponent<PlayerLogic>();
        logic.PlayerTeam = team;
        logic.RewiredPlayerId = id;
        return logic;
    }

    private static Baseball Ball() => Object.FindObjectOfType<Baseball>();

    private static void Put(Vector3 position)
    {
        Ball().transform.position = position;
        // The 0.1 second run after the move lets physics and triggers react before the caller
        // asserts.
        Host.Run(0.1f, Boot.Frame);
    }

    private static void RunUntil(MatchLogic match, MatchLogic.MatchState state)
    {
        // The 1200 frame cap ends the loop if the state never comes, so a broken match fails on
        // the next assertion instead of hanging.
        for (var i = 0; i < 1200 && match.GetState() != state; i++)
            Host.RunFrame(Boot.Frame);
    }

    private static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    private static bool Active(string name) => GameObject.Find(name) != null;

    private static void PressPause()
    {
        // Action 4 is set in one frame and cleared in the next, so two calls in a row make two
        // separate presses.
        ReInput.players.GetPlayer(0).SetAction(4, 1f);
        Host.RunFrame(Boot.Frame);
        ReInput.players.GetPlayer(0).SetAction(4, 0f);
        Host.RunFrame(Boot.Frame);
    }

    [Fact]
    public void AMatchPlayedToItsGoalCountShowsTheGoalsAndOpensTheWinMenuForTheWinner()
    {
        var match = Play();
        // While the warmup runs the ball is kinematic. After 2.5 seconds the round has started,
        // the status reads "GO!" and the 30 second clock is counting down.
        Assert.True(Ball().Body.isKinematic);
        Host.Run(2.5f, Boot.Frame);
        Assert.Equal(MatchLogic.MatchState.StartRound, match.GetState());
        Assert.Equal("GO!", Text("StatusText"));
        Assert.False(Ball().Body.isKinematic);
        Assert.StartsWith("00:29:", Text("TimerText"));

        Put(RedScores);
        Assert.Equal("<color=#FF0000>Red</color> GOAL!", Text("StatusText"));
        Assert.Equal("<color=#FF0000>P1</color> SCORED!", Text("StatusDetailText"));
        // One goal fills the first Red score image, and the match goes back to the warmup
        // countdown.
        Assert.Equal("ScoreFull", GameObject.Find("RedScores").GetComponentsInChildren<Image>()[0].sprite.name);
        Assert.Equal(MatchLogic.MatchState.WarmupCountdown, match.GetState());
        Host.Run(6f, Boot.Frame);
        // Making the Blue player the last toucher lets the next goal at the blue end name P2.
        Ball().IsKicked(Player(Team.TeamBlue, 1), 0f);
        Put(BlueScores);
        Assert.Equal("<color=#0000FF>Blue</color> GOAL!", Text("StatusText"));
        Assert.Equal("<color=#0000FF>P2</color> SCORED!", Text("StatusDetailText"));
        Host.Run(6f, Boot.Frame);
        // With two goals to win, the win menu is still absent at one goal each, and Red's second
        // goal ends the match.
        Assert.False(Active("WinMenu"));
        Put(RedScores);

        Assert.Equal(MatchLogic.MatchState.MatchEnd, match.GetState());
        Assert.Equal("<color=#FF0000>Red</color>\nWINS!", Text("WinnerText"));
        Assert.Equal(new[] { "ScoreFull", "ScoreFull", "ScoreEmpty" },
            GameObject.Find("RedScores").GetComponentsInChildren<Image>(true).Take(3).Select(i => i.sprite.name));
    }

    [Fact]
    public void AGoalsSlowMotionStillStepsThePhysicsEachFrameAndItsShakeLeavesTheCameraAtRest()
    {
        Play();
        Host.Run(2.5f, Boot.Frame);
        // The 40 by 30 dead zone keeps following from moving the camera, so the final position
        // checks that the goal's shake ends exactly at rest.
        var camera = Object.FindObjectOfType<CameraManager>();
        camera.AllowFollow = true;
        camera.Target = GameObject.Find("Floor").transform;
        camera.DeadZoneSize = new Vector2(40f, 30f);
        Put(RedScores);
        Ball().Body.velocity = Vector2.up;
        // More than 20 distinct heights over 30 frames means the ball body kept moving in most
        // frames during the slow motion after the goal.
        var heights = Enumerable.Range(0, 30).Select(_ =>
        {
            Host.RunFrame(Boot.Frame);
            return Ball().transform.position.y;
        }).Distinct().Count();
        Assert.True(heights > 20);
        Host.Run(3f, Boot.Frame);
        Assert.Equal(new Vector3(0f, 0f, -10f), camera.transform.position);
    }

    [Fact]
    public void MusicStartedAfterAFadeOutOrAFadingStopIsHeard()
    {
        Play();
        var music = MusicPlayer.Instance;
        // A new clip started after a finished FadeOut, and one started after a fading StopMusic,
        // must both come back at volume 1.
        music.PlayMusic(Make.ClipData("Theme", 10f));
        music.FadeOut(1f);
        Host.Run(1.1f, Boot.Frame);
        music.PlayMusic(Make.ClipData("Theme", 10f));
        Assert.True(music.IsPlaying());
        Assert.Equal(1f, music.m_source.volume);
        music.StopMusic(true);
        Host.Run(1.1f, Boot.Frame);
        music.PlayMusic(Make.ClipData("Theme", 10f));
        Assert.Equal(1f, music.m_source.volume);
    }

    [Fact]
    public void TargetPracticeEndsOnceWhenEveryTargetIsBroken()
    {
        var match = Play("Targets");
        Assert.True(Active("HudTargets") && !Active("Hud"));
        // Blue becomes the last toucher, which matches the winner text asserted at the end.
        Ball().IsKicked(Player(Team.TeamBlue, 1), 0f);
        var targets = Object.FindObjectsOfType<Target>();
        Assert.Equal(3, targets.Length);
        // The win menu must stay hidden until the last target breaks. The goal scored after the
        // second target must not end the practice.
        foreach (var target in targets)
        {
            Assert.False(Active("WinMenu"));
            Put(target.transform.position);
            Assert.True(target.IsFulfilled() && target.TargetExplosion.isPlaying);
            if (target == targets[1])
                Put(RedScores);
        }
        // MatchEnd comes one frame later, and it still holds after three more seconds.
        Host.RunFrame(Boot.Frame);
        Assert.Equal(MatchLogic.MatchState.MatchEnd, match.GetState());
        Host.Run(3f, Boot.Frame);
        Assert.Equal(MatchLogic.MatchState.MatchEnd, match.GetState());
        Assert.Equal("<color=#0000FF>Blue</color>\nWINS!", Text("WinnerText"));
    }

    [Fact]
    public void AGoalTheOtherTeamTouchedLastIsAnOwnGoal()
    {
        Play();
        Host.Run(2.5f, Boot.Frame);
        // The ball goes in at the Red-scoring end after a Blue touch, so the goal counts for Red
        // while the detail line names P2 with "OWN GOAL!".
        Ball().IsKicked(Player(Team.TeamBlue, 1), 0f);
        Put(RedScores);
        Assert.Equal("<color=#FF0000>Red</color> GOAL!", Text("StatusText"));
        Assert.Equal("<color=#0000FF>P2</color> OWN GOAL!", Text("StatusDetailText"));
    }

    [Fact]
    public void TimeUpGivesTheMatchToTheLeader()
    {
        var match = Play(seconds: 5);
        Host.Run(2.5f, Boot.Frame);
        Put(BlueScores);
        RunUntil(match, MatchLogic.MatchState.RoundEndTime);
        Assert.Equal("TIME'S UP!", Text("StatusText"));
        Assert.Equal("<color=red>00:00:00</color>", Text("TimerText"));
        Host.Run(2.1f, Boot.Frame);
        Assert.Equal("<color=#0000FF>Blue</color>\nWINS!", Text("WinnerText"));
    }

    [Fact]
    public void ATieAtTimeUpGoesToOvertimeWhereTheNextGoalWins()
    {
        // Five goals cannot be reached, so the 2.5 second warmup plus the 5 second round end tied
        // at RoundEndTime. 2.1 seconds later the match is in Overtime.
        var match = Play(goals: 5, seconds: 5);
        Host.Run(7.5f, Boot.Frame);
        Assert.Equal(MatchLogic.MatchState.RoundEndTime, match.GetState());
        Host.Run(2.1f, Boot.Frame);
        Assert.Equal(MatchLogic.MatchState.Overtime, match.GetState());
        Assert.Equal("OVERTIME!", Text("StatusText"));
        Put(BlueScores);
        Assert.Equal(MatchLogic.MatchState.MatchEnd, match.GetState());
        Assert.Equal("<color=#0000FF>Blue</color>\nWINS!", Text("WinnerText"));
    }

    [Fact]
    public void PauseStopsTheClockAndIsAllowedOnlyWhilePlaying()
    {
        var match = Play();
        // A press during the warmup is ignored. After 3 seconds the round is running, and a press
        // opens the pause menu and sets Time.timeScale to 0.
        PressPause();
        Assert.False(match.Paused);
        Host.Run(3f, Boot.Frame);
        PressPause();
        Assert.True(match.Paused && Active("PauseMenu"));
        Assert.Equal(0f, Time.timeScale);
        // The timer text must not change during two paused seconds, and must differ one second
        // after the resume button runs.
        var clock = Text("TimerText");
        Host.Run(2f, Boot.Frame);
        Assert.Equal(clock, Text("TimerText"));
        GameObject.Find("ResumeButton").GetComponent<Button>().onClick.Invoke();
        Host.Run(1f, Boot.Frame);
        Assert.False(match.Paused || Active("PauseMenu"));
        Assert.NotEqual(clock, Text("TimerText"));
    }

    [Fact]
    public void ATutorialMatchStartsAtOnceAndPausesInAnyState()
    {
        // "Targets" is already in StartRound after loading, with a dynamic ball and no warmup
        // wait.
        var match = Play("Targets");
        Assert.Equal(MatchLogic.MatchState.StartRound, match.GetState());
        Assert.False(Ball().Body.isKinematic);
        // A goal still sends it to WarmupCountdown, where pausing also works. Two seconds after
        // unpausing it is back in StartRound.
        Put(RedScores);
        Assert.Equal(MatchLogic.MatchState.WarmupCountdown, match.GetState());
        PressPause();
        Assert.True(match.Paused);
        PressPause();
        Host.Run(2f, Boot.Frame);
        Assert.False(match.Paused);
        Assert.Equal(MatchLogic.MatchState.StartRound, match.GetState());
        Assert.False(Ball().Body.isKinematic);
    }

    [Fact]
    public void ABallOutOfBoundsRespawnsAtItsSpawnerAndDrops()
    {
        Play();
        Host.Run(2.5f, Boot.Frame);
        var ball = Ball();
        Put(OutOfBounds);
        // Unity's overloaded == reports the destroyed old ball as null, which a plain reference
        // check would not.
        Assert.True(ball == null);
        Assert.Equal(new Vector3(0f, -8f), Ball().transform.position);
        Assert.False(Ball().Body.isKinematic);
    }

    [Theory]
    [InlineData(BallOption.Random, 1)]
    [InlineData(BallOption.RandomEachRound, 5)]
    public void TheBallKindIsChosenOnceOrEachRound(BallOption option, int kinds)
    {
        // Each Put(OutOfBounds) respawns the ball. Over seven respawns, Random keeps one ball
        // name, while RandomEachRound is expected to show five.
        Play(ball: option);
        var names = Enumerable.Range(0, 7).Select(_ =>
        {
            var name = Ball().name;
            Put(OutOfBounds);
            return name;
        }).ToArray();
        Assert.Equal(kinds, names.Distinct().Count());
    }
}
