/*
 * Base for one menu screen. On Awake it gathers the UI_MenuItem children of each listed parent,
 * inactive ones included, and staggers their timing. On each enable it starts the menu's music if
 * none is playing and selects the first menu item. Subclasses can override which item is selected
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_MenuParent : MonoBehaviour
{
    public AudioClipData Intro;
    public Transform[] MenuItemParents;
    private List<UI_MenuItem> menuItems;
    public string MenuTitle;
    public UI_Mainmenu.MenuType MenuType;
    public AudioClipData Music;
    public bool NoButtons;
    private Player player;

    private void Awake()
    {
        menuItems = new List<UI_MenuItem>();

        foreach (var parent in MenuItemParents)
        {
            var menuItemsInParent = parent.GetComponentsInChildren<UI_MenuItem>(true);

            for (var i = 0; i < menuItemsInParent.Length; i++)
            {
                // Offsets restart at zero for each parent; the third item in a parent gets 0.05.
                menuItemsInParent[i].TimeOffset = i * 0.025f;
            }

            menuItems.AddRange(menuItemsInParent);
        }

        player = ReInput.players.GetPlayer(0);
    }

    protected virtual void OnEnable()
    {
        if (Music != null && !SingletonBehaviour<MusicPlayer>.Instance.IsPlaying())
        {
            SingletonBehaviour<MusicPlayer>.Instance.PlayMusic(Music, Intro, true);
        }

        if (menuItems.Count > 0)
        {
            StartCoroutine(SelectFirstElement());
        }
    }

    private IEnumerator SelectFirstElement()
    {
        // A realtime wait, so selection still happens when Time.timeScale is 0, as it is while
        // UI_Ingame shows its pause menu.
        yield return new WaitForSecondsRealtime(0.02f);

        var firstMenuItem = GetFirstMenuItem();
        firstMenuItem.SetFirstTimeSelected(true);
        firstMenuItem.GetComponent<Button>().Select();
    }

    protected virtual UI_MenuItem GetFirstMenuItem()
    {
        // Returns the first active item in gathering order, or null if there is none.
        foreach (var menuItem in menuItems)
        {
            if (menuItem.isActiveAndEnabled)
            {
                return menuItem;
            }
        }

        return null;
    }

    private UI_MenuItem GetLastMenuItem()
    {
        return menuItems[menuItems.Count - 1];
    }

    public void RemoveButtonsSequence()
    {
        for (var i = 0; i < menuItems.Count; i++)
        {
            menuItems[i].InitializePositionSequence(true);
        }
    }
}
