/// <summary>
/// Saves the graphics values cached by UI_ApplySettingsButton under the keys StartupInitializer
/// reads, then goes back to the graphics menu. DidNotApply instead reapplies the saved values.
/// </summary>
public class UI_ApplyAndSaveGraphicsSettingsButton : UI_MenuItem
{
    public override void OnClickButton()
    {
        Save.SetString("resolution", Utils.ResolutionUtil.ResolutionToString(UI_ApplySettingsButton.CachedRes));
        Save.SetInt("fullscreen_mode", (int)UI_ApplySettingsButton.CachedFullscreenMode);
        Save.SetInt("vsync_count", UI_ApplySettingsButton.CachedVsyncCount);

        SingletonBehaviour<UI_Mainmenu>.Instance.ChangeMenu(UI_Mainmenu.MenuType.GraphicsSettingsMenu);
    }
    public void DidNotApply()
    {
        StartupInitializer.ReloadGraphicsSettings();
    }
}
