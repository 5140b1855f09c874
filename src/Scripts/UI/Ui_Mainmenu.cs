/*
 * Switches between the main menu's screens and remembers where the player was. Menus are found
 * once in Awake, and ChangeMenu activates the one with a matching type and pushes it on a static
 * breadcrumb stack. On enable the top of that stack is reopened, through a matching change-menu
 * button's click routine when one exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class UI_Mainmenu : SingletonBehaviour<UI_Mainmenu>
{
    public enum DialogType
    {
        EnterName
    }

    public enum MenuType
    {
        Unknown = -1,
        MainMenu,
        AudioOptionsMenu,
        TitleScreenMenu,
        LocalMenu,
        HowToPlayMenu,
        CreditsMenu,
        ProfileSelectChoppaMenu,
        ProfileCustomizeMenu,
        GamePadMenu,
        SelectTeamMenu,
        ConnectingMenu,
        SelectArenaMenu,
        StoryMenu,
        SelectArenaMenuTargetPractice,
        GraphicsSettingsMenu,
        GraphicsSettingsConfirmationDialog
    }

    /// <summary>
    /// Static, so the history outlives this object and a later main menu can reopen the last screen
    /// visited; nothing here pops it.
    /// </summary>
    private static readonly Stack<MenuType> breadcrumbs = new Stack<MenuType>();
    public MenuType CurrentMenuType;
    private UI_MenuParent[] menus;

    private new void Awake()
    {
        base.Awake();
        menus = GetComponentsInChildren<UI_MenuParent>(true);
    }

    private void Start()
    {
        SingletonBehaviour<UI_Global>.Instance.BeginOverlaySequence(UI_Global.OverlaySequenceType.IN);
    }

    public void OnEnable()
    {
        StartCoroutine(DoOnEnable());
    }

    private IEnumerator DoOnEnable()
    {
        yield return new WaitForEndOfFrame();

        if (breadcrumbs.Count <= 0)
        {
            ChangeMenu(CurrentMenuType);
        }
        else
        {
            var changeMenuButtons = GetComponentsInChildren<UI_ChangeMenuButton>(true);

            foreach (var b in changeMenuButtons)
            {
                // Runs the same routine a click on that button would, instead of calling
                // ChangeMenu directly.
                if (b.MenuType == breadcrumbs.Peek())
                {
                    StartCoroutine(b.DoOnClickButton());
                    yield break;
                }
            }

            ChangeMenu(breadcrumbs.Peek());
        }
    }

    public void ChangeMenu(MenuType menuType)
    {
        CurrentMenuType = menuType;
        EventSystem.current.SetSelectedGameObject(null);

        var success = false;

        foreach (var m in menus)
        {
            // Every menu is deactivated first, so only menus of the requested type end up active.
            m.gameObject.SetActive(false);

            if (m.MenuType == menuType)
            {
                m.gameObject.SetActive(true);

                // Arena and team selection are left out of the history, so reopening lands on the
                // menu visited before them.
                if (menuType != MenuType.SelectArenaMenu && menuType != MenuType.SelectTeamMenu)
                {
                    breadcrumbs.Push(menuType);
                }

                success = true;
            }
        }

        if (!success)
        {
            throw new Exception("Could not find menu for type: " + menuType);
        }
    }

    public UI_MenuParent GetMenu(MenuType menuType)
    {
        foreach (var m in menus)
        {
            if (m.MenuType == menuType)
            {
                return m;
            }
        }

        throw new Exception("Could not find menu for type: " + menuType);
    }
}
