/*
 * Change-menu button that also fires its click when Rewired player 0 presses any button.
 */
using Rewired;

using UnityEngine;

public class PressAnyKeyButton : UI_ChangeMenuButton
{
    protected override void Update()
    {
        base.Update();

        Player player = ReInput.players.GetPlayer(0);

        if (player.GetAnyButtonDown())
        {
            OnClickButton();
        }
    }
}
