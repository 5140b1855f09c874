/*
 * Lets a menu button cycle through a list of goal targets, showing the choice and writing it into
 * the cached match settings.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WinCountButton : UI_MenuItem
{
    public int[] WinCountOptions;

    public int DefaultSettingIndex;

    public Text WinCountText;

    private int selectedIndex;

    protected override void OnEnable()
    {
        base.OnEnable();

        // A stored value missing from the options falls back to the default index and is written
        // back, so the label and settings agree.
        selectedIndex = Array.IndexOf(WinCountOptions,
            SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.WinConditionNumOfGoals);
        if (selectedIndex == -1)
        {
            selectedIndex = DefaultSettingIndex;
            SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.WinConditionNumOfGoals = WinCountOptions[selectedIndex];
        }

        WinCountText.text = WinCountOptions[selectedIndex].ToString();
    }

    public override void OnClickButton()
    {
        selectedIndex++;
        // Wraps around: with options 3, 5, 7, a click on 7 goes to 3.
        if (selectedIndex >= WinCountOptions.Length)
        {
            selectedIndex = 0;
        }

        var currentValue = WinCountOptions[selectedIndex];
        WinCountText.text = currentValue.ToString();

        SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.WinConditionNumOfGoals = currentValue;
    }
}
