/*
 * Builds a list of distinct screen sizes from the display's supported resolutions and starts on
 * the size saved under the "resolution" key. Next and Previous play a highlight sound and step
 * through the list with wraparound. The bar only displays the choice: GetSelectedResolution
 * exposes it for other code to read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class UI_ResolutionSettingsBar : MonoBehaviour
{
    public Text ResolutionText;
    private List<Resolution> gameResolutions = new List<Resolution>();
    private int currentResolutionIndex;
    private void OnEnable()
    {
        gameResolutions.Clear();

        foreach (var r in Screen.resolutions)
        {
            // Only width and height are copied, so modes that differ just in refresh rate compare
            // equal and Contains skips the repeats.
            var newResolution = new Resolution() { width = r.width, height = r.height };

            if (!gameResolutions.Contains(newResolution))
            {
                gameResolutions.Add(newResolution);
            }
        }

        // Recomputed on every enable, so the bar reopens on the saved size rather than on the last
        // browsed one.
        currentResolutionIndex = GetCurrentResolutionIndexFromGameResolutions();

        UpdateResolutionText();
    }

    private void UpdateResolutionText()
    {
        var selectedResolution = GetSelectedResolution();
        ResolutionText.text = "< " + selectedResolution.width + " x " + selectedResolution.height + " >";
    }

    private int GetCurrentResolutionIndexFromGameResolutions()
    {
        // Matches on width and height only; a saved size missing from the list falls through to
        // index 0.
        var savedResolution = ResolutionUtil.ResolutionFromString(Save.GetString("resolution"));

        var index = 0;

        foreach (var resolution in gameResolutions)
        {
            if (savedResolution.width == resolution.width && savedResolution.height == resolution.height)
            {
                return index;
            }

            index++;
        }

        return 0;
    }

    public void Next()
    {
        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.ButtonHighlight);
        currentResolutionIndex++;

        // Wraps past the last entry to the first, e.g. with 5 sizes, index 4 goes to 0.
        if (currentResolutionIndex > gameResolutions.Count - 1)
        {
            currentResolutionIndex = 0;
        }

        UpdateResolutionText();
    }

    public void Previous()
    {
        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.ButtonHighlight);
        currentResolutionIndex--;

        if (currentResolutionIndex < 0)
        {
            // Wraps below zero to the last entry, e.g. with 5 sizes, index 0 goes to 4.
            currentResolutionIndex = gameResolutions.Count - 1;
        }

        UpdateResolutionText();
    }

    public Resolution GetSelectedResolution()
    {
        return gameResolutions[currentResolutionIndex];
    }
}
