/*
 * Lets the player cycle a full-screen mode choice and shows its label. OnEnable loads the saved
 * mode, and Next and Previous step through the enum while skipping the disabled modes.
 * GetSelectedFullscreenMode hands the choice out; nothing here applies or saves it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_DisplayModeSettingsBar : MonoBehaviour
{
    public Text DisplayModeText;
    private FullScreenMode currentMode;
    private readonly Dictionary<FullScreenMode, string> fullscreenModeTexts = new Dictionary<FullScreenMode, string>
    {
        {FullScreenMode.Windowed, "< Windowed >"},
        {FullScreenMode.MaximizedWindow, "< Windowed (Maximized) >"},
        {FullScreenMode.ExclusiveFullScreen, "< Fullscreen >"},
        {FullScreenMode.FullScreenWindow, "< Fullscreen (Windowed) >"}
    };
    private readonly List<FullScreenMode> disabledFullScreenModes = new List<FullScreenMode>
    {
        FullScreenMode.MaximizedWindow,
        FullScreenMode.FullScreenWindow
    };

    private void OnEnable()
    {
        var savedMode = Save.GetInt("fullscreen_mode");
        // A stored -1 becomes 0, which is ExclusiveFullScreen, labelled "< Fullscreen >".
        if (savedMode == -1)
        {
            savedMode = 0;
        }

        currentMode = (FullScreenMode) savedMode;
        UpdateDisplayModeText();
    }

    private void UpdateDisplayModeText()
    {
        var modeText = currentMode.ToString();
        // Labels come from fullscreenModeTexts, which has an entry for each of the four modes.
        fullscreenModeTexts.TryGetValue(currentMode, out modeText);
        DisplayModeText.text = modeText;
    }

    public void Next()
    {
        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.ButtonHighlight);
        currentMode = currentMode.Next();

        // Keeps stepping past MaximizedWindow and FullScreenWindow, so Next and Previous never
        // stop on them.
        while (disabledFullScreenModes.Contains(currentMode))
        {
            currentMode = currentMode.Next();
        }

        UpdateDisplayModeText();
    }

    public void Previous()
    {
        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.ButtonHighlight);
        currentMode = currentMode.Previous();

        while (disabledFullScreenModes.Contains(currentMode))
        {
            currentMode = currentMode.Previous();
        }

        UpdateDisplayModeText();
    }

    public FullScreenMode GetSelectedFullscreenMode()
    {
        return currentMode;
    }
}
