/*
 * Starts the program. Setup names the physics layers, gives player 0 the keyboard and maps each
 * scene name to its build method. Start then loads "Menu" and drives Host with a step of 1/60.
 */
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Boot
{
    public const float Frame = 1f / 60f;

    public static void Start()
    {
        Setup();
        SceneManager.LoadScene("Menu");
        Host.RunFrame(Frame);
        Host.Run(1f, Frame);
    }

    public static void Setup()
    {
        // Layer names sit at fixed indices. Default is 0, indices 1 to 7 stay null, and the list
        // starts at 8, so Player is 8, Ground 15, Baseball 16 and EnemyAttackRadius 21; every
        // lookup by name elsewhere depends on this table.
        var layers = new string[32];
        layers[0] = "Default";
        var names = new[]
        {
            "Player", "Player Immune", "Player_1", "Player_2", "Player_3", "Player_4", "Floor", "Ground", "Baseball",
            "LevelLimits", "EnemyHead", "EnemyDamageArea", "EnemyAwakeRadius", "EnemyAttackRadius"
        };
        names.CopyTo(layers, 8);
        LayerMask.SetLayerNames(layers);
        ReInput.players.GetPlayer(0).Connect(ControllerType.Keyboard);
        SceneManager.RegisterScene("Menu", MenuScene.Build);
        SceneManager.RegisterScene("Arena", ArenaScene.Build);
        SceneManager.RegisterScene("Targets", ArenaScene.BuildTargets);
        SceneManager.RegisterScene("Cave", CaveScene.Build);
        SceneManager.RegisterScene("Guns", GunsScene.Build);
    }
}
