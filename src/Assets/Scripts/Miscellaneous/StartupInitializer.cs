/*
 * Applies the saved resolution, fullscreen mode and vsync count on Awake. The static method lets
 * menus put the saved values back.
 */
using UnityEngine;
using Utils;

public class StartupInitializer : MonoBehaviour
{
	private void Awake()
	{
		ReloadGraphicsSettings();
	}

	public static void ReloadGraphicsSettings()
	{
		var resolution = ResolutionUtil.ResolutionFromString(Save.GetString("resolution"));

		// A stored -1 is replaced, so mode 0 casts to ExclusiveFullScreen.
		var fullscreenMode = Save.GetInt("fullscreen_mode");

		// Default value
		if (fullscreenMode == -1)
			fullscreenMode = 0;

		Screen.SetResolution(resolution.width, resolution.height, (FullScreenMode) fullscreenMode);

		var vsyncMode = Save.GetInt("vsync_count");
		// Default value
		if (vsyncMode == -1)
			vsyncMode = 1;

		// A value of 1 syncs every vertical blank.
		QualitySettings.vSyncCount = vsyncMode;
	}
}
