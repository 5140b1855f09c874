/*
 * Change-menu button whose click only runs the base behaviour.
 */
using UnityEngine;

public class UI_SelectTeamButton : UI_ChangeMenuButton
{
    public override void OnClickButton()
    {
        base.OnClickButton();
    }
}
