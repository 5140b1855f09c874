/*
 * Applies the selected resolution, display mode and vsync at once, then opens the confirmation
 * dialog. The save or revert buttons act on the static cache it fills.
 */
using UnityEngine;

public class UI_ApplySettingsButton : UI_MenuItem
{
    public UI_DisplayModeSettingsButton DisplayModeSettingsButton;
    public UI_ResolutionBarConfigButton ResolutionConfigButton;
    public UI_VsyncSettingsButton VsyncSettingsButton;
    /// <summary>
    /// These statics let the separate confirmation button save exactly what was applied.
    /// </summary>
    public static Resolution CachedRes;
    public static FullScreenMode CachedFullscreenMode;
    public static int CachedVsyncCount;

    public override void OnClickButton()
    {
        CachedRes = ResolutionConfigButton.GetSelectedResolution();
        CachedFullscreenMode = DisplayModeSettingsButton.GetSelectedFullscreenMode();
        Screen.SetResolution(
        CachedRes.width,
        CachedRes.height,
        CachedFullscreenMode);

        CachedVsyncCount = VsyncSettingsButton.GetVsyncCount();
        QualitySettings.vSyncCount = CachedVsyncCount;

        // The change is live but not yet saved at this point.
        SingletonBehaviour<UI_Mainmenu>.Instance.ChangeMenu(UI_Mainmenu.MenuType.GraphicsSettingsConfirmationDialog);
    }
}
