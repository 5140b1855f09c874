/*
 * A menu that always starts with FirstButton selected instead of the first active item.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_SelectLevelMenu : UI_MenuParent
{
	public GameObject FirstButton;

    protected override UI_MenuItem GetFirstMenuItem()
    {
        return FirstButton.GetComponent<UI_MenuItem>();
    }
}
