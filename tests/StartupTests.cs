/*
 * Checks engine-level startup and utility behaviour against the test host: applying saved or
 * default graphics settings, Save's fallbacks for unset keys, resolution parsing, FairRandom's
 * non-repeating draws and Snake's wiring to sibling components.
 */
using PartaGames.Utils;
using Prime31;
using UnityEngine;
using Utils;
using Xunit;

public class StartupTests : EngineTest
{
    [Fact]
    public void StartupInitializerAppliesSavedGraphicsSettingsOrTheDefaults()
    {
        // With nothing saved, the expected values are 1920 width, exclusive fullscreen and a vSync
        // count of 1.
        new GameObject("Startup").AddComponent<StartupInitializer>();
        Assert.Equal(1920, Screen.currentResolution.width);
        Assert.Equal(FullScreenMode.ExclusiveFullScreen, Screen.fullScreenMode);
        Assert.Equal(1, QualitySettings.vSyncCount);

        Save.SetString("resolution", "1024x768");
        Save.SetInt("fullscreen_mode", (int)FullScreenMode.Windowed);
        Save.SetInt("vsync_count", 0);
        new GameObject("Startup").AddComponent<StartupInitializer>();
        // A saved 1024x768 gives 1024 / 768 = 1.333, matching 4/3 to three decimal places.
        Assert.Equal(4f / 3f, new GameObject("Camera").AddComponent<Camera>().aspect, 3);
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        Assert.Equal(0, QualitySettings.vSyncCount);
    }

    [Fact]
    public void SaveAnswersMinusOneAndEmptyWhenUnset()
    {
        Assert.Equal(-1, Save.GetInt("vsync_count"));
        Assert.Equal(7, Save.GetInt("music_volume", 7));
        Assert.Equal("", Save.GetString("resolution"));
        Save.SetInt("vsync_count", 0);
        PlayerPrefs.DeleteAll();
        Host.Reset();
        // The saved 0 is expected to survive clearing PlayerPrefs and resetting the host.
        Assert.Equal(0, Save.GetInt("vsync_count"));
    }

    [Fact]
    public void ResolutionUtilFallsBackToTheCurrentResolution()
    {
        Screen.SetResolution(1366, 768, FullScreenMode.ExclusiveFullScreen);
        // Each malformed string falls back to the current 1366-wide resolution.
        foreach (var text in new[] { "", "1280", "axb", "1280x" })
        {
            Assert.Equal(1366, ResolutionUtil.ResolutionFromString(text).width);
        }
        var resolution = ResolutionUtil.ResolutionFromString("1600x900");
        Assert.Equal("1600x900", ResolutionUtil.ResolutionToString(resolution));
    }

    [Fact]
    public void FairRandomGivesEachValueOnceBeforeAnyRepeats()
    {
        for (var round = 0; round < 3; round++)
        {
            var seen = new bool[4];
            for (var i = 0; i < 4; i++)
            {
                // Subtracting 4 maps Range(4, 7) to indices 0 to 3, so four unique draws per round
                // need the upper bound to be inclusive.
                var value = FairRandom.Range(4, 7) - 4;
                Assert.False(seen[value]);
                seen[value] = true;
            }
        }
        Assert.Contains(new[] { 1, 2 }.GetRandom(), new[] { 1, 2 });
    }

    [Fact]
    public void InjectFillsTheBaseClassFields()
    {
        var go = new GameObject("Snake");
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<CharacterController2D>();
        var animator = go.AddComponent<Animator>();
        // The collider, rigidbody, controller and animator are added first, so they exist when
        // Snake is added.
        var snake = go.AddComponent<Snake>();
        snake.SetAlive();
        Assert.Equal(Vector2.zero, snake.GetVelocity());
        Assert.True(animator.GetTrigger("Alive"));
    }
}
