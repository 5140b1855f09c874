/*
 * Menu item that opens the configured Url when clicked.
 */
using UnityEngine;

public class UI_LinkButton : UI_MenuItem
{
    public string Url;

    public override void OnClickButton()
    {
        Application.OpenURL(Url);
    }
}
