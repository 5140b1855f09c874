/*
 * Menu item whose click quits the application.
 */
using UnityEngine;

public class ExitGameButton : UI_MenuItem
{
    public override void OnClickButton()
    {
        Application.Quit();
    }
}
