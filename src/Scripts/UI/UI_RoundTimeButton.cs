/*
 * Cycles the round length through the RoundTimeOptions array with each click, shows it in seconds
 * (e.g. "90s") and stores it in the shared match settings. On enable it looks for the stored
 * length in the array. If the length is absent, it uses DefaultSettingIndex and writes that value
 * back.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_RoundTimeButton : UI_MenuItem
{
    public int[] RoundTimeOptions;
    public int DefaultSettingIndex;
    public Text RoundTimeText;
    private int selectedIndex;

    protected override void OnEnable()
    {
        base.OnEnable();

        // IndexOf returns -1 when the stored length isn't an option, e.g. 45 against {30, 60, 90}.
        selectedIndex = System.Array.IndexOf(RoundTimeOptions, SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.RoundLengthInSeconds);

        if (selectedIndex == -1)
        {
            selectedIndex = DefaultSettingIndex;
            SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.RoundLengthInSeconds = RoundTimeOptions[selectedIndex];
        }

        var time = RoundTimeOptions[selectedIndex];
        RoundTimeText.text = string.Format("{0}s", time);
    }

    public override void OnClickButton()
    {
        selectedIndex++;
        // Wraps to the first option after the last.
        if (selectedIndex >= RoundTimeOptions.Length)
        {
            selectedIndex = 0;
        }

        var time = RoundTimeOptions[selectedIndex];
        RoundTimeText.text = string.Format("{0}s", time);
        SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.RoundLengthInSeconds = time;
    }
}
