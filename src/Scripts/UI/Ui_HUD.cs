/*
 * Feeds match events to the in-game HUD. It subscribes to MatchLogic's static events while enabled
 * and unsubscribes when disabled. It turns state changes, warmup countdown ticks, the round timer
 * and goals into text on the timer label and the round status widget, and fires their Goal or
 * Count animations.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_HUD : MonoBehaviour
{
    public Color PlayerColorBlue;
    [Header("Player Colors")]
    public Color PlayerColorRed;

    public PlayerScores PlayerScoresBlue;
    [Header("Player Scores")]
    public PlayerScores PlayerScoresRed;

    [Header("Round Status")]
    public RoundStatusWidget RoundStatusWidget;

    [Header("Timer")]
    public Text TimerText;
    public Animator TimerTextAnimator;
    private int prevTimerSeconds = -999;

    private void OnEnable()
    {
        // Resetting to a value no clock second can take makes the first low-time tick after each
        // enable always pulse.
        prevTimerSeconds = -999;
        MatchLogic.OnMatchStateChange += OnMatchStateChange;
        MatchLogic.OnWarmupTimerChange += OnWarmupTimerChange;
        MatchLogic.OnTimerChange += OnTimerChange;
        MatchLogic.OnScoreChange += OnScoreChange;
    }

    private void OnDisable()
    {
        MatchLogic.OnMatchStateChange -= OnMatchStateChange;
        MatchLogic.OnWarmupTimerChange -= OnWarmupTimerChange;
        MatchLogic.OnTimerChange -= OnTimerChange;
        MatchLogic.OnScoreChange -= OnScoreChange;
    }

    private void OnMatchStateChange(MatchLogic.MatchState newState)
    {
        if (newState == MatchLogic.MatchState.RoundEndTime)
        {
            RoundStatusWidget.SetupTexts("TIME'S UP!", null);
            RoundStatusWidget.Animator.SetTrigger("Goal");
            // Evaluating the animator at once with a zero step lets the trigger take effect this
            // frame.
            RoundStatusWidget.Animator.Update(0f);
        }
    }

    private void OnWarmupTimerChange(int timer)
    {
        if (timer > 0)
        {
            RoundStatusWidget.SetupCurrentSound(timer);
            RoundStatusWidget.SetupTexts(string.Format("{0:D1}", timer), null);
            RoundStatusWidget.Animator.SetTrigger("Count");
            RoundStatusWidget.Animator.Update(0f);
        }
        else if (timer <= 0)
        {
            // A timer of zero or below shows GO! with the sound for 0.
            RoundStatusWidget.SetupCurrentSound(0);
            RoundStatusWidget.SetupTexts("GO!", null);
            RoundStatusWidget.Animator.SetTrigger("Count");
            RoundStatusWidget.Animator.Update(0f);
        }
    }

    private void OnTimerChange(float timer)
    {
        // The cast binds before the division, so whole seconds are used: 65.437 gives m 1, s 5 and
        // ms (65437 % 1000) / 10 = 43, shown as 01:05:43.
        var m = (int) timer / 60;
        if (m < 0)
        {
            m = 0;
        }

        var s = (int) timer % 60;
        if (s < 0)
        {
            s = 0;
        }

        var ms = ((int) (timer * 1000) % 1000) / 10;
        // Negative time clamps to zero: -0.5 gives -500 % 1000 = -500, so ms is -50, becomes 0,
        // and the label reads 00:00:00.
        if (ms < 0)
        {
            ms = 0;
        }

        var timerString = string.Format("{0:D2}:{1:D2}:{2:D2}", m, s, ms);

        // With under four seconds left the label turns red, and the timer animation fires once per
        // new second: 3.9 pulses at s 3, and later frames still at s 3 do not.
        if (s <= 3 && m <= 0)
        {
            if (prevTimerSeconds != s)
            {
                prevTimerSeconds = s;
                TimerTextAnimator.SetTrigger("Count");
                TimerTextAnimator.Update(0f);
            }

            timerString = "<color=red>" + timerString + "</color>";
        }

        TimerText.text = timerString;
    }

    private void OnScoreChange(UI_SelectTeamMenu.PlayerTeam scoredTeam, int playerIndex, int currentScore,
        bool winningGoal, bool ownGoal)
    {
        var team = string.Empty;
        var teamColor = string.Empty;
        var oppositeTeamColor = string.Empty;

        switch (scoredTeam)
        {
                case UI_SelectTeamMenu.PlayerTeam.TeamRed: 
                    PlayerScoresRed.UpdateScores(currentScore); 
                    team = "Red";
                    teamColor = "#" + ColorUtility.ToHtmlStringRGB(PlayerColorRed);
                    oppositeTeamColor = "#" + ColorUtility.ToHtmlStringRGB(PlayerColorBlue);
                    break;

                case UI_SelectTeamMenu.PlayerTeam.TeamBlue: 
                    PlayerScoresBlue.UpdateScores(currentScore); 
                    team = "Blue";
                    teamColor = "#" + ColorUtility.ToHtmlStringRGB(PlayerColorBlue);
                    oppositeTeamColor = "#" + ColorUtility.ToHtmlStringRGB(PlayerColorRed);
                    break;
        }

        // Player numbers are shown counting from one, so index 0 reads P1.
        var additionalText = string.Format("<color={0}>P{1}</color> SCORED!", teamColor, playerIndex + 1);

        if (ownGoal)
        {
            // An own goal names the scorer in the opposing team's color, while the headline still
            // credits scoredTeam.
            additionalText = string.Format("<color={0}>P{1}</color> OWN GOAL!", oppositeTeamColor, playerIndex + 1);
        }

        RoundStatusWidget.SetupTexts("<color=" + teamColor + ">" + team + "</color> GOAL!", additionalText);

        RoundStatusWidget.Animator.SetTrigger("Goal");
    }

    public void ShowStatusText(string mainText, string additionalText)
    {
        RoundStatusWidget.SetupTexts(mainText, additionalText);
        RoundStatusWidget.Animator.SetTrigger("Goal");
    }
}
