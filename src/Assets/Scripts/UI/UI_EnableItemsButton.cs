/*
 * Toggles sets of menu objects: EnabledItems are activated and DisabledItems deactivated. Clicking
 * does this and then selects InitialSelectedItem after a short wait, while selecting does it
 * without moving the selection.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_EnableItemsButton : UI_MenuItem
{
    public GameObject[] DisabledItems;
    public GameObject[] EnabledItems;
    public Button InitialSelectedItem;

    public override void OnClickButton()
    {
        foreach (var button in EnabledItems)
        {
            // Skips objects already active in the hierarchy and only switches on the others.
            if (button.activeInHierarchy) continue;

            button.SetActive(true);
        }

        foreach (var button in DisabledItems)
        {
            if (!button.activeInHierarchy) continue;

            button.SetActive(false);
        }
        StartCoroutine(SelectInitialItem());
    }

    private IEnumerator SelectInitialItem()
    {
        // Waits 0.05 s so the newly activated items exist before selection moves to one.
        yield return new WaitForSeconds(.05f);
        if (InitialSelectedItem != null)
        {
            InitialSelectedItem.Select();
        }
    }

    public override void OnButtonSelected()
    {
        foreach (var button in EnabledItems)
        {
            if (button.activeInHierarchy) continue;

            button.SetActive(true);
        }

        foreach (var button in DisabledItems)
        {
            if (!button.activeInHierarchy) continue;

            button.SetActive(false);
        }
    }

    /// <summary>
    /// Left empty, so pointer entry does nothing for this button.
    /// </summary>
    public override void OnPointerEnter(PointerEventData eventData)
    {
    }
}
