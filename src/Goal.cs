using UnityEngine;

public class Goal : MonoBehaviour
{
    public UI_SelectTeamMenu.PlayerTeam Team;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Baseball")) return;

        var ball = other.transform.parent.GetComponentInChildren<Baseball>();

        SingletonBehaviour<MatchLogic>.Instance.Goal(Team, ball.LastTouchedPlayer);
    }
}
