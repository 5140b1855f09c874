/// <summary>
/// Menu item that asks the in-game UI to toggle pause, passing null.
/// </summary>
public class UI_ResumeGameButton : UI_MenuItem
{
    public override void OnClickButton()
    {
        SingletonBehaviour<UI_Ingame>.Instance.TogglePauseGame(null);
    }
}
