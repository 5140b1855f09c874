/*
 * Runs a team match as a state machine. Start assigns player slots to spawners and creates the
 * round timer, then a three-second warmup enters StartRound. Update ticks the timer only in
 * StartRound and checks any registered end conditions. A goal either ends the match or restarts
 * the warmup. Time running out leads to a win or to overtime. Every state change goes through
 * SetState, which raises OnMatchStateChange. The coroutines re-check the state after each delay,
 * because a win during the wait must not be overridden. The tutorial path skips the spawners, the
 * timer and the countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MatchLogic : SingletonBehaviour<MatchLogic>
{
    public interface MatchEndCondition
    {
        bool IsFulfilled();
    }

    public enum MatchState
    {
        WarmupCountdown,
        StartRound,
        RoundEndTime,
        Overtime,
        MatchEnd
    }

    public static event Action<MatchState> OnMatchStateChange;
    public static event Action<int> OnWarmupTimerChange;
    public static event Action<float> OnTimerChange;
    public static event Action<UI_SelectTeamMenu.PlayerTeam, int, int, bool, bool> OnScoreChange;

    public bool IsTutorialMatch;
    public float TimeUpDelay = 2f;
    public float GoalDelay = 1.5f;

    public bool Paused { get; set; }

    private readonly List<MatchEndCondition> matchEndConditions = new List<MatchEndCondition>();
    /// <summary>
    /// Indexed by the team cast to int; three slots cover every team value used here.
    /// </summary>
    private readonly int[] scores = new int[3];
    private SimpleRoundTimer roundTimer;
    private MatchState state;

    private void Start()
    {
        if (IsTutorialMatch)
        {
            StartCoroutine(StartTutorialRound());
            return;
        }

        var matchSettings = SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings;
        // Spawners are sorted by ascending priority and paired with slots by index. Leftover
        // spawners or slots stay unpaired; with 4 spawners and 2 slots, only the first two spawn
        // players.
        var spawners = FindObjectsOfType<PlayerObjectSpawner>().OrderBy(s => s.SpawnPriorityFromSpawnerTile).ToArray();
        for (var i = 0; i < spawners.Length && i < matchSettings.PlayerSlots.Count; i++)
        {
            spawners[i].PlayerSlot = matchSettings.PlayerSlots[i];
            spawners[i].RespawnObject();
        }

        roundTimer = new SimpleRoundTimer(SimpleRoundTimer.TimerType.Descending, matchSettings.RoundLengthInSeconds);
        OnTimerChange?.Invoke(roundTimer.GetTimer());
        StartCoroutine(Warmup());
    }

    private void Update()
    {
        if (Paused || state == MatchState.MatchEnd)
            return;

        // The Count check is needed because TrueForAll on an empty list returns true, which would
        // end every match on its first frame.
        if (matchEndConditions.Count > 0 && matchEndConditions.TrueForAll(c => c.IsFulfilled()))
        {
            SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.TargetComplete);
            var ball = FindObjectOfType<Baseball>();
            // The win goes to the team of the player who last touched the ball. It falls back to
            // Unknown when there is no ball or no such player.
            Win(ball == null || ball.LastTouchedPlayer is null
                ? UI_SelectTeamMenu.PlayerTeam.Unknown
                : ball.LastTouchedPlayer.PlayerTeam);
            return;
        }

        if (state != MatchState.StartRound || roundTimer == null)
            return;

        roundTimer.Update(Time.deltaTime);
        // The value is clamped for display, so a timer that overshot below zero reports 0.
        OnTimerChange?.Invoke(Mathf.Max(0f, roundTimer.GetTimer()));

        if (roundTimer.IsFinished())
            StartCoroutine(TimeUp());
    }

    public MatchState GetState()
    {
        return state;
    }

    public bool IsControlsEnabled()
    {
        return state == MatchState.StartRound || state == MatchState.Overtime;
    }

    public void AddMatchEndCondition(MatchEndCondition condition)
    {
        matchEndConditions.Add(condition);
    }

    public void Goal(UI_SelectTeamMenu.PlayerTeam team, PlayerLogic lastTouchedPlayer)
    {
        // Goals outside StartRound and Overtime are ignored, for example during warmup or the
        // time-up delay.
        if (!IsControlsEnabled())
            return;

        var score = ++scores[(int) team];
        // Any goal in overtime wins. Otherwise the score must reach the target: with a target of
        // 3, a team going from 2 to 3 wins.
        var winningGoal = state == MatchState.Overtime
            || score >= SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.WinConditionNumOfGoals;
        var playerIndex = lastTouchedPlayer is null ? 0 : lastTouchedPlayer.RewiredPlayerId;
        // A goal counts as an own goal when the last toucher's team differs from the team
        // credited. With no toucher, the player index falls back to 0.
        var ownGoal = lastTouchedPlayer is not null && lastTouchedPlayer.PlayerTeam != team;

        OnScoreChange?.Invoke(team, playerIndex, score, winningGoal, ownGoal);

        if (winningGoal)
        {
            Win(team);
            return;
        }

        StartCoroutine(Warmup(true));
    }

    private IEnumerator Warmup(bool afterGoal = false)
    {
        // Entering WarmupCountdown first turns controls off through IsControlsEnabled for the
        // whole goal delay.
        SetState(MatchState.WarmupCountdown);

        if (afterGoal)
        {
            yield return new WaitForSeconds(GoalDelay);

            // An end condition can win the match during the delay; stopping here keeps objects
            // from respawning and play from restarting.
            if (state == MatchState.MatchEnd)
                yield break;

            foreach (var spawner in FindObjectsOfType<ResetableObjectSpawner>())
                spawner.RespawnObject();

            if (IsTutorialMatch)
            {
                // A tutorial returns before the countdown, which calls roundTimer.Start, and only
                // the non-tutorial Start creates roundTimer.
                yield return StartTutorialRound();
                yield break;
            }
        }

        // Sends 3, 2 and 1 one second apart, then 0, and only then starts the round and the timer.
        for (var timer = 3; timer > 0; timer--)
        {
            OnWarmupTimerChange?.Invoke(timer);
            yield return new WaitForSeconds(1f);
        }

        OnWarmupTimerChange?.Invoke(0);
        SetState(MatchState.StartRound);
        roundTimer.Start();
    }

    private IEnumerator StartTutorialRound()
    {
        SetState(MatchState.StartRound);
        // Balls are dropped one frame after the state becomes StartRound.
        yield return null;

        foreach (var spawner in FindObjectsOfType<BallObjectSpawner>())
            spawner.DropBall();
    }

    private IEnumerator TimeUp()
    {
        SetState(MatchState.RoundEndTime);
        yield return new WaitForSeconds(TimeUpDelay);

        // If the match ended during the delay, the result is not decided a second time.
        if (state != MatchState.RoundEndTime)
            yield break;

        var red = scores[(int) UI_SelectTeamMenu.PlayerTeam.TeamRed];
        var blue = scores[(int) UI_SelectTeamMenu.PlayerTeam.TeamBlue];

        // A tie enters Overtime. The timer does not tick in that state, so only a goal or the end
        // conditions can finish the match. Otherwise the higher score wins; red 2 and blue 1 gives
        // red.
        if (red == blue)
        {
            SetState(MatchState.Overtime);
            foreach (var hud in FindObjectsOfType<UI_HUD>())
                hud.ShowStatusText("OVERTIME!", "NEXT GOAL WINS!");
        }
        else
            Win(red > blue ? UI_SelectTeamMenu.PlayerTeam.TeamRed : UI_SelectTeamMenu.PlayerTeam.TeamBlue);
    }

    private void Win(UI_SelectTeamMenu.PlayerTeam team)
    {
        SetState(MatchState.MatchEnd);
        SingletonBehaviour<UI_Ingame>.Instance.BeginVictorySequence(team);
    }

    private void SetState(MatchState newState)
    {
        state = newState;
        OnMatchStateChange?.Invoke(newState);
    }
}
