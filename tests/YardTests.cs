/*
 * Runs weightlifting rounds in the yard: ToTheYard seeds carrots, enters the yard and starts a
 * round, and the tests then tap to fill the weights bar. A full bar counts a rep and grunts, the
 * bar falls off between taps, and the round ends on time or on enough reps. The carrots return to
 * SceneMain with the player.
 */
using UnityEngine;
using Xunit;

/// <summary>The yard: the weights round.</summary>
public class YardTests
{
    static void ToTheYard(int carrots)
    {
        Play.Start(() => PlayerPrefs.SetInt("JB_Carrots", carrots));
        Play.Do("tap directToYardButton", "wait 0.5");
        // The expected texts contain a literal backslash and n, not a line break.
        Assert.Equal("Tap to start \\npumping iron!", Play.Shown("yardMessageText"));
        Assert.Equal(carrots.ToString(), Play.Shown("carrotText"));
        // The weights bar is hidden until the round is started with a tap.
        Assert.Null(Play.Shown("weightsProgressBar"));
        Play.Do("tap");
        Assert.Equal("Ready", Play.Shown("yardMessageText"));
        // After 1.6 s "Ready" has turned to "LIFT" and the 30 s timer shows 00:29.
        Play.Do("wait 1.6");
        Assert.Equal("LIFT", Play.Shown("yardMessageText"));
        Assert.Equal("00:29", Play.Shown("yardTimer"));
    }

    [Fact]
    public void QuickTapsLiftTenRepsForAnUpgradeAndTheCarrotsGoHome()
    {
        ToTheYard(5);
        Play.Taps(15);
        // 15 taps of 0.05, less the falloff over their quarter second.
        Assert.Equal(0.75f - 0.25f * GameState.WeightsFalloff, Play.ShownValue("weightsProgressBar"), 2);
        // 22 quick taps fill the bar once: the first rep, one carrot (5 to 6) and one grunt.
        Play.Taps(7);
        Assert.Equal("1", Play.Shown("yardMessageText"));
        Assert.Equal("6", Play.Shown("carrotText"));
        Assert.Equal(1, Play.Find<YardManager>().gruntSFX.timesPlayed);

        // Batches of 40 taps continue until carrots reach 60, stopping after 20 batches at most.
        for (int i = 0; i < 20 && GameState.Carrots < 5 + 55; i++)
        {
            Play.Taps(40);
        }
        Assert.Equal("10", Play.Shown("yardMessageText"));
        while (Play.Shown("yardTimer") != null)
        {
            Play.Do("wait 0.5");
        }
        Assert.Equal("UPGRADED!\\n10", Play.Shown("yardMessageText"));
        // Ten reps upgraded the weights and raised the threshold to 15.
        Assert.Equal(15, GameState.WeightUpgradeThreshold);

        // A tap during the cooloff stays; one after it goes home.
        Play.Do("tap");
        Assert.Equal("SceneYard", PlayerLoop.sceneName);
        Play.Do("wait 0.6", "tap", "wait 0.1");
        Assert.Equal("SceneMain", PlayerLoop.sceneName);
        Assert.Equal("60", Play.Shown("carrotText"));
    }

    [Fact]
    public void FewRepsAreTimesUpAndTheRoundLeavesByItself()
    {
        ToTheYard(0);
        Play.Taps(22);
        Play.Do("wait 30");
        // 22 taps give a single rep, well short of an upgrade, so the round times out and the
        // threshold is unchanged.
        Assert.Equal("Times up \\n1", Play.Shown("yardMessageText"));
        Assert.Equal(GameState.init_WeightUpgradeThreshold, GameState.WeightUpgradeThreshold);
        Play.Do("wait 3.1");
        Assert.Equal("SceneMain", PlayerLoop.sceneName);
        Assert.Equal("1", Play.Shown("carrotText"));
    }

    [Fact]
    public void StrengthFallsOffBetweenTapsAndTheBackButtonLeavesSaving()
    {
        ToTheYard(2);
        Play.Taps(10);
        Play.Do("wait 2");
        // Ten taps fill half the bar, and two idle seconds remove twice the falloff, checked to
        // one decimal.
        Assert.Equal(0.5f - 2f * GameState.WeightsFalloff, Play.ShownValue("weightsProgressBar"), 1);
        Play.Taps(20);
        Play.Do("tap backToMainMenuButton", "wait 0.1");
        Assert.Equal("SceneMain", PlayerLoop.sceneName);
        // The back button saves the one carrot earned on top of the seeded two.
        Assert.Equal(3, PlayerPrefs.GetInt("JB_Carrots"));
    }
}
