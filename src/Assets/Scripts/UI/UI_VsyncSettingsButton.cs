/*
 * Vsync menu entry. A click or a positive horizontal input steps the bar forward, and a negative
 * input steps it back. UI_ApplySettingsButton reads the count through GetVsyncCount.
 */
using Rewired;

using UnityEngine.EventSystems;

public class UI_VsyncSettingsButton : UI_MenuItem
{
    public UI_VsyncBar VsyncBar;

    private Player player;

    public override void Awake()
    {
        base.Awake();

        player = ReInput.players.GetPlayer(0);
    }

    public override void OnClickButton()
    {
        VsyncBar.Next();
    }

    public int GetVsyncCount()
    {
        return VsyncBar.GetVsyncCount();
    }

    private void Update()
    {
        // The bar changes only while this entry is selected.
        if (EventSystem.current.currentSelectedGameObject != gameObject)
        {
            return;
        }

        if (player.GetButtonDown(RewiredConsts.Action.AnyHorizontal))
        {
            VsyncBar.Next();
            // The return allows only one direction per frame.
            return;
        }

        if (player.GetNegativeButtonDown(RewiredConsts.Action.AnyHorizontal))
        {
            VsyncBar.Previous();
        }
    }
}
