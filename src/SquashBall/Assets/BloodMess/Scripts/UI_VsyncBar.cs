/*
 * Toggles a vsync choice between 1 (on) and 0 (off), starting from the saved value and showing it
 * as text; other code reads the choice through GetVsyncCount.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_VsyncBar : MonoBehaviour
{
	public Text VsyncText;
	private int currentVsyncCount;

	void OnEnable()
	{
		var saveVsyncCount = Save.GetInt("vsync_count");

		// A saved value of -1 falls back to 1 (on).
		if (saveVsyncCount == -1)
		{
			saveVsyncCount = 1;
		}

		currentVsyncCount = saveVsyncCount;
		UpdateVsyncText();
	}

	void UpdateVsyncText()
	{
		VsyncText.text = currentVsyncCount > 0 ? "< On >" : "< Off >";
	}

	public void Next()
	{
		SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.ButtonHighlight);
		if (currentVsyncCount <= 0)
		{
			currentVsyncCount = 1;
		}
		else
		{
			currentVsyncCount = 0;
		}

		UpdateVsyncText();
	}

	public void Previous()
	{
		// With only two states, stepping back is the same toggle.
		Next();
	}

	public int GetVsyncCount()
	{
		return currentVsyncCount;
	}
}
