/*
 * Level button that reloads the active scene whenever it is enabled.
 */
using UnityEngine.SceneManagement;

public class UI_RematchButton : UI_LevelButton
{
    protected override void OnEnable()
    {
        base.OnEnable();
        SceneName = SceneManager.GetActiveScene().name;
    }
}
