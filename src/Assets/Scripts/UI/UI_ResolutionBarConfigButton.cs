/*
 * Resolution menu entry. A click or a positive horizontal input picks the next resolution, and a
 * negative input picks the previous one.
 */
using Rewired;

using UnityEngine.EventSystems;

public class UI_ResolutionBarConfigButton : UI_MenuItem
{
    private Player player;
    public UI_ResolutionSettingsBar ResolutionBar;

    public override void Awake()
    {
        base.Awake();

        player = ReInput.players.GetPlayer(0);
    }

    public override void OnClickButton()
    {
        ResolutionBar.Next();
    }

    public UnityEngine.Resolution GetSelectedResolution()
    {
        return ResolutionBar.GetSelectedResolution();
    }

    private void Update()
    {
        // The entry responds only while it is the selected UI object.
        if (EventSystem.current.currentSelectedGameObject != gameObject) return;

        if (player.GetButtonDown(RewiredConsts.Action.AnyHorizontal))
        {
            ResolutionBar.Next();
            // The return prevents stepping both ways in one frame.
            return;
        }

        if (player.GetNegativeButtonDown(RewiredConsts.Action.AnyHorizontal))
        {
            ResolutionBar.Previous();
        }
    }
}
