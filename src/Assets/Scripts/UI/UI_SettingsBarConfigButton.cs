/*
 * Menu entry for an integer setting shown as a fill bar. The value is loaded from Save under
 * SettingsKey. A click or a positive horizontal input adds one step, and a negative input removes
 * one. After each change the new amount is saved and sent through the static OnChangeSettings
 * event as a key and string pair.
 */
using System;

using Rewired;

using UnityEngine.EventSystems;

public class UI_SettingsBarConfigButton : UI_MenuItem
{
    private Player player;
    public SettingsBar SettingsBar;
    public string SettingsKey;

    /// <summary>
    /// The event is static, so listeners hear changes from every instance and tell them apart by
    /// key.
    /// </summary>
    public static event Action<string, string> OnChangeSettings;
    
    public override void Awake()
	{
        base.Awake();
        player = ReInput.players.GetPlayer(0);
        // 10 is passed as the fallback when nothing is stored yet.
        var value = Save.GetInt(SettingsKey, 10);
        SettingsBar.SetFilledAmount(value);
    }

    public override void OnClickButton()
	{
        SettingsBar.AddFilled();
        // The value is read back from the bar after the change, so any limit the bar applies is
        // what gets saved.
        var value = SettingsBar.GetFilledAmount();
        Save.SetInt(SettingsKey, value);
        OnChangeSettings?.Invoke(SettingsKey, value.ToString());
    }

    private void Update()
    {
        // Horizontal input is handled only while this entry is selected.
        if (EventSystem.current.currentSelectedGameObject != gameObject) return;
        if (player.GetButtonDown(RewiredConsts.Action.AnyHorizontal))
        {
            SettingsBar.AddFilled();
            var value = SettingsBar.GetFilledAmount();
            Save.SetInt(SettingsKey, value);
            OnChangeSettings?.Invoke(SettingsKey, value.ToString());
            // The return stops a negative input from also applying in the same frame.
            return;
        }

        if (player.GetNegativeButtonDown(RewiredConsts.Action.AnyHorizontal))
        {
            SettingsBar.RemoveFilled();
            var value = SettingsBar.GetFilledAmount();
            Save.SetInt(SettingsKey, value);
            OnChangeSettings?.Invoke(SettingsKey, value.ToString());
        }
    }
}
