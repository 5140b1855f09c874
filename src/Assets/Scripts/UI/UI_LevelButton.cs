/*
 * Starts a match scene. It logs a StartMatch analytics event with the match settings, plays the
 * outgoing overlay, and waits one second before loading.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class UI_LevelButton : UI_MenuItem
{
    public bool ResumeGameAndResetTimeScale;

    public string SceneName;

    public override void OnClickButton()
    {
        StartCoroutine(LoadSceneSequence());
    }

    private IEnumerator LoadSceneSequence()
    {
        var eventName = "StartMatch";
        var data = new Dictionary<string, object>
        {
            {"Scene", SceneName},
            {"BallOption", SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.BallOption},
            {"NumOfPlayerSlots", SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.PlayerSlots.Count},
            {"RoundLengthInSeconds", SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.RoundLengthInSeconds},
            {"WinConditionNumOfGoals", SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.WinConditionNumOfGoals},
            {"ClientVersion", Version.VersionString}
        };

        Analytics.CustomEvent(eventName, data);
        SingletonBehaviour<UI_Global>.Instance.BeginOverlaySequence(UI_Global.OverlaySequenceType.OUT);
        // Real time is used so the wait still passes when timeScale is 0, for example from a pause
        // menu.
        yield return new WaitForSecondsRealtime(1);
        if (ResumeGameAndResetTimeScale)
        {
            // Time must be resumed before loading, or the new scene starts frozen.
            Time.timeScale = 1f;
        }
        SceneManager.LoadScene(SceneName);
    }
}
