/*
 * A menu button that switches the main menu to MenuType when clicked. With DelayEnabled, Update
 * requires Submit to be held for DelayLengthSeconds, drives a fill image, and invokes the button's
 * onClick itself.
 */
using System.Collections;
using System.Collections.Generic;

using Rewired;

using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_ChangeMenuButton : UI_MenuItem
{
    private Button button;

    [Header("Basic settings")]
    [Tooltip("The menu to open when clicked")]
    public UI_Mainmenu.MenuType MenuType;

    [Header("Delayed click settings")]
    public bool DelayEnabled;
    public Image DelayFillImage;
    public float DelayLengthSeconds;

    [Tooltip("Hides the bottom tool tip bar when clicked")]
    public bool HideBottomToolTip;

    private Player player;

    private float timeHeld;

    public override void Awake()
    {
        base.Awake();
        button = GetComponent<Button>();
        // Input is always read from player 0.
        player = ReInput.players.GetPlayer(0);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Clears any hold progress, so reopening the menu starts from an empty fill.
        timeHeld = 0f;
    }

    public override void OnClickButton()
    {
        // Removes the parent's buttons first; the menu change follows one short wait later.
        GetComponentInParent<UI_MenuParent>()?.RemoveButtonsSequence();
        StartCoroutine(DoOnClickButton());
    }

    public IEnumerator DoOnClickButton()
    {
        yield return new WaitForSeconds(.01f);
        SingletonBehaviour<UI_Mainmenu>.Instance.ChangeMenu(MenuType);
    }

    private float GetDelayPercentage()
    {
        // Without a delay, the fill image shows full.
        if (!DelayEnabled)
        {
            return 1;
        }

        if (timeHeld < 0.01f || DelayLengthSeconds < 0.01f)
        {
            return 0f;
        }

        // For example, holding 0.5 s of a 2 s delay gives a fill of 0.25.
        return Mathf.Clamp(timeHeld / DelayLengthSeconds, 0f, 1f);
    }

    protected virtual void Update()
    {
        if (DelayFillImage != null)
        {
            DelayFillImage.fillAmount = GetDelayPercentage();
        }

        var confirmDelayComplete = false;

        // Delayed commit setting - requires holding submit to activate button
        if (DelayEnabled)
        {
            if (player.GetButton(RewiredConsts.Action.Submit))
            {
                timeHeld += Time.deltaTime;

                if (button != null && EventSystem.current.currentSelectedGameObject != button.gameObject)
                {
                    button.Select();
                }
            }
            else
            {
                // Releasing Submit drains progress at the same rate it built up.
                timeHeld -= Time.deltaTime;
            }

            timeHeld = Mathf.Clamp(timeHeld, 0f, float.MaxValue);

            // If we're not holding submit, we should unselect the button
            if (timeHeld <= 0f && EventSystem.current.currentSelectedGameObject == button.gameObject)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }

            // While the delay is enabled, nothing fires until the hold reaches DelayLengthSeconds.
            if (timeHeld < DelayLengthSeconds) return;
        }

        // Exactly equal does not count; the next frame's added time pushes it past.
        confirmDelayComplete = timeHeld > DelayLengthSeconds;

        // When DelayEnabled is false this is false, so Update never invokes the button. Otherwise
        // it fires on every frame that passes the check above.
        if (DelayEnabled && (player.GetButtonDown(RewiredConsts.Action.Submit) | confirmDelayComplete))
        {
            button?.animator?.SetTrigger("Pressed");
            button?.onClick?.Invoke();
        }
    }
}
