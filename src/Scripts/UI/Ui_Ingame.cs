/*
 * Runs the in-game UI around the match. It fades the global overlay in when warmup starts, and
 * when a team wins it shows the win menu, plays sounds and sends an EndMatch analytics event. It
 * also handles pausing: Update polls button 4 on the active players to pause, and only the pausing
 * player can unpause.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.Analytics;

public class UI_Ingame : SingletonBehaviour<UI_Ingame>
{
    public UI_HUD Hud;
    public UI_HUD HudTargets;
    public UI_MenuParent PauseMenu;
    private Player playerWhoToggledPause;
    public UI_WinMenu WinMenu;

    private void OnEnable()
    {
        MatchLogic.OnMatchStateChange += OnMatchStateChange;
    }

    private void OnDisable()
    {
        MatchLogic.OnMatchStateChange -= OnMatchStateChange;
    }

    private void OnMatchStateChange(MatchLogic.MatchState newState)
    {
        if (newState == MatchLogic.MatchState.WarmupCountdown)
        {
            SingletonBehaviour<UI_Global>.Instance.BeginOverlaySequence(UI_Global.OverlaySequenceType.IN);
        }
    }

    public void BeginVictorySequence(UI_SelectTeamMenu.PlayerTeam winningTeam)
    {
        var winningColorString = string.Empty;
        var winningName = string.Empty;

        switch (winningTeam)
        {
                case UI_SelectTeamMenu.PlayerTeam.TeamRed: 
                    winningName = "Red"; 
                    // Colors come from the Hud's player colors, so they match the score display.
                    winningColorString = "#" + ColorUtility.ToHtmlStringRGB(Hud.PlayerColorRed);
                    break;

                case UI_SelectTeamMenu.PlayerTeam.TeamBlue: 
                    winningName = "Blue"; 
                    winningColorString = "#" + ColorUtility.ToHtmlStringRGB(Hud.PlayerColorBlue);
                    break;
        }

        WinMenu.gameObject.SetActive(true);
        WinMenu.WinnerText.text = "<color=" + winningColorString + ">" + winningName + "</color>\nWINS!";
        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.WinHorn);
        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.Cheer);

        string eventName = "EndMatch";
        var eventParams = new Dictionary<string, object>();
        eventParams.Add("Winner", winningName);
        eventParams.Add("BallOption", SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.BallOption);
        eventParams.Add("NumOfPlayerSlots", SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.PlayerSlots.Count);
        eventParams.Add("RoundLengthInSeconds", SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.RoundLengthInSeconds);
        eventParams.Add("WinConditionNumOfGoals", SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.WinConditionNumOfGoals);
        eventParams.Add("ClientVersion", Version.VersionString);
        Analytics.CustomEvent(eventName, eventParams);    
    }

    public void TogglePauseGame(Player p)
    {
        // Ignored while an overlay sequence runs, so a pause cannot start during a fade.
        if (!SingletonBehaviour<UI_Global>.Instance.IsReady())
        {
            return;
        }

        var state = SingletonBehaviour<MatchLogic>.Instance.GetState();

        // Outside a tutorial match, pausing is allowed only in StartRound or Overtime; this check
        // also applies when unpausing.
        if (!SingletonBehaviour<MatchLogic>.Instance.IsTutorialMatch 
            && state != MatchLogic.MatchState.StartRound 
            && state != MatchLogic.MatchState.Overtime)
        {
            return;
        }

        playerWhoToggledPause = p;
        // MatchLogic's Paused is the shared flag: Update reads it to route input, and the pause
        // menu's active state mirrors it.
        SingletonBehaviour<MatchLogic>.Instance.Paused = !SingletonBehaviour<MatchLogic>.Instance.Paused;
        PauseMenu.gameObject.SetActive(SingletonBehaviour<MatchLogic>.Instance.Paused);

        if (SingletonBehaviour<MatchLogic>.Instance.Paused)
        {
            // Time scale 0 freezes scaled time; the pause menu's first-item selection uses a
            // realtime wait, so it still runs.
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    private void Update()
    {
        // While paused, only the player stored in playerWhoToggledPause can unpause; other
        // players' presses are not read.
        if (SingletonBehaviour<MatchLogic>.Instance.Paused && playerWhoToggledPause != null 
            && playerWhoToggledPause.GetButtonDown(4))
        {
            TogglePauseGame(playerWhoToggledPause);
            // Returning here keeps the active-player loop below from reading the same press in the
            // same frame and pausing again.
            return;
        }

        if (SingletonBehaviour<MatchLogic>.Instance.Paused)
        {
            return;
        }

        // Once the win menu is shown, no one can pause.
        if (WinMenu.isActiveAndEnabled)
        {
            return;
        }

        foreach (var player in SingletonBehaviour<PlayerControllerActivityManager>.Instance.ActivePlayers)
        {
            if (player.GetButtonDown(4))
            {
                playerWhoToggledPause = player;
                TogglePauseGame(player);
            }
        }
    }
}
