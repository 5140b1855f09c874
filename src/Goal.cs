/*
 * When a Baseball-tagged collider enters this trigger while match controls are enabled, plays the
 * goal effects, slows time and reports the goal to MatchLogic.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{
    public UI_SelectTeamMenu.PlayerTeam Team;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Baseball")) return;

        if (!SingletonBehaviour<MatchLogic>.Instance.IsControlsEnabled()) return;

        // Searched from the collider's parent downward, so the Baseball script may sit on that
        // parent or any object under it.
        var ball = other.transform.parent.GetComponentInChildren<Baseball>();

        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.Goal);
        SingletonBehaviour<Screenshake>.Instance.ScreenShake(0.3f, 0.15f);
        SingletonBehaviour<TimeManager>.Instance.DoSlowMotion();

        SingletonBehaviour<MatchLogic>.Instance.Goal(Team, ball.LastTouchedPlayer);
    }
}
