/*
 * Adds a winner text field to the base menu behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_WinMenu : UI_MenuParent
{

    public Text WinnerText;

}
