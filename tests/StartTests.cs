/*
 * Seeds saved PlayerPrefs values in the callback given to Play.Start, then checks that SceneMain
 * loads and that its texts and bars reflect them.
 */
using UnityEngine;
using Xunit;

/// <summary>The start: SceneMain built by the example shows the saved game.</summary>
public class StartTests
{
    [Fact]
    public void SceneMainShowsTheSavedGame()
    {
        Play.Start(() =>
        {
            PlayerPrefs.SetFloat("JB_Depth", -25f);
            PlayerPrefs.SetInt("JB_Carrots", 42);
            PlayerPrefs.SetInt("JB_Cabbages", 3);
            PlayerPrefs.SetFloat("JB_PlayerStamina0", 0.5f);
            PlayerPrefs.SetFloat("JB_PlayerStamina1", 0.25f);
        });
        Play.Do("wait 0.5");
        // The first line of the "show" output starts with "scene: ", so cutting that prefix leaves
        // the scene name.
        Assert.Equal("SceneMain", Play.Do("show").Split('\n')[0].Trim().Substring("scene: ".Length));
        Assert.Equal("25ft", Play.Shown("depthText"));
        Assert.Equal("42", Play.Shown("carrotText"));
        Assert.Equal("3", Play.Shown("cabbageText"));
        // 25 ft against the 100 ft finish depth that the tunnel tests reach gives a quarter-full
        // bar.
        Assert.Equal(0.25f, Play.ShownValue("progressBar"), 3);
        Assert.Equal(0.5f, Play.ShownValue("staminaBarSmall"), 2);
        Assert.Equal(0.25f, Play.ShownValue("staminaBarMedium"), 2);
        // No large stamina is seeded, so the bar is expected to be full.
        Assert.Equal(1f, Play.ShownValue("staminaBarLarge"), 2);
    }
}
