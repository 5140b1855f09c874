/*
 * Holds the singleton's match settings and resets them to soccer, 30-second rounds and five goals
 * to win each time the component is enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MatchSettingsCache : SingletonBehaviour<MatchSettingsCache>
{
    public MatchSettings MatchSettings { get; set; }

    private void OnEnable()
    {
        SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings = new MatchSettings { BallOption = BallOption.Soccer, RoundLengthInSeconds = 30, WinConditionNumOfGoals = 5 };
    }
}
