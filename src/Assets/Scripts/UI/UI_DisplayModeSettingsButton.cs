/*
 * Display-mode menu entry. A click or a positive horizontal input steps the bar forward, and a
 * negative horizontal input steps it back.
 */
using Rewired;

using UnityEngine.EventSystems;

public class UI_DisplayModeSettingsButton : UI_MenuItem
{
    public UI_DisplayModeSettingsBar DisplayModeBar;

    private Player player;

    public override void Awake()
    {
        base.Awake();

        player = ReInput.players.GetPlayer(0);
    }

    public override void OnClickButton()
    {
        DisplayModeBar.Next();
    }

    public UnityEngine.FullScreenMode GetSelectedFullscreenMode()
    {
        return DisplayModeBar.GetSelectedFullscreenMode();
    }

    private void Update()
    {
        // Input counts only while this entry is selected, so other selected entries do not move
        // this bar.
        if (EventSystem.current.currentSelectedGameObject != gameObject) return;

        if (player.GetButtonDown(RewiredConsts.Action.AnyHorizontal))
        {
            DisplayModeBar.Next();
            // The return gives at most one step per frame.
            return;
        }

        if (player.GetNegativeButtonDown(RewiredConsts.Action.AnyHorizontal))
        {
            DisplayModeBar.Previous();
        }
    }
}
