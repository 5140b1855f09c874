/*
 * Every test gets a reset host, a unique temporary persistent data path and empty PlayerPrefs, and
 * tests run one at a time.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest
{
    protected EngineTest()
    {
        Host.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "squashball-tests", Guid.NewGuid().ToString("N"));
        PlayerPrefs.DeleteAll();
    }

    protected static void Load(string scene)
    {
        // Setup runs before the scene load.
        Boot.Setup();
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Host.Run(1f, Boot.Frame);
    }
}
