/*
 * Drives the tunnel through Play: each test seeds PlayerPrefs, enters dig mode with Play.DigMode,
 * then sends taps, button presses and waits. Results are read from GameState fields and from shown
 * texts and bar values. Expected digs follow one rule: dig per tap × ground hardness × combo,
 * where the combo is 1.02 on a first tap. Tests that read "not on screen" from Play.Do rely on the
 * cell hiding the dig-only buttons.
 */
using UnityEngine;
using Xunit;

/// <summary>The cell and the tunnel: dig, switch digger, dynamite, drill, finish depth.</summary>
public class TunnelTests
{
    [Fact]
    public void EscapeButtonSendsTheDiggerDownAndTapsDig()
    {
        // Three carrots are seeded so that the later check can see the count grow.
        Play.Start(() => PlayerPrefs.SetInt("JB_Carrots", 3));
        Play.DigMode();
        float stamina = GameState.smallStamina;
        Play.Taps(1);
        // One tap on dirt: the digger's 0.02 ft at hardness 1, times the combo risen to 1.02.
        Assert.Equal(-0.0204f, GameState.Depth, 5);
        Assert.Equal(stamina - GameState.init_StaminaLostPerTap, GameState.smallStamina, 5);

        // Sixty taps at 0.02 ft dig at least 1.2 ft even with no combo, so depth passes 1 ft.
        Play.Taps(59);
        Assert.True(Play.ShownValue("depthText") >= 1f);
        Assert.True(Play.ShownValue("carrotText") > 3f);
        Assert.True(Play.ShownValue("staminaBarSmall") < 0.8f);
        Assert.StartsWith("x1.", Play.Shown("depthMultiplierText"));
        // The floating depth particle is a clone, so it is found by its "(Clone)" name.
        Assert.EndsWith("ft", Play.Shown("depthTextParticle(Clone)"));
        Assert.Equal(GameState.Carrots.ToString(), Play.Shown("carrotText"));
    }

    /// <summary>
    /// At 48 ft the expected dig is 0.02 × 0.25 × 1.02 = 0.0051 ft.
    /// </summary>
    [Theory]
    [InlineData(10f, 1f)]     // dirt
    [InlineData(30f, 0.5f)]   // sandstone
    [InlineData(48f, 0.25f)]  // a rock in the stone band
    [InlineData(90f, 0.1f)]   // magma
    [InlineData(99.6f, 0.1f)] // magma at the digger's feet in the last half-foot
    public void GroundHardnessScalesTheDig(float depth, float hardness)
    {
        Play.Start(() => PlayerPrefs.SetFloat("JB_Depth", -depth));
        Play.DigMode();
        float before = GameState.Depth;
        Play.Taps(1);
        Assert.Equal(0.02f * hardness * 1.02f, before - GameState.Depth, 5);
    }

    [Fact]
    public void TiredDiggerDigsATenthAndSweats()
    {
        // Stamina near zero makes a tap dig a tenth as much without lowering stamina further, and
        // it shows the sweat drops.
        Play.Start(() => PlayerPrefs.SetFloat("JB_PlayerStamina0", 0.001f));
        Play.DigMode();
        float stamina = GameState.smallStamina;
        Play.Taps(1);
        Assert.Equal(-0.0204f * 0.1f, GameState.Depth, 5);
        Assert.Equal(stamina, GameState.smallStamina, 5);
        Assert.True(Play.Named("smallCharacterSweatDrops").activeSelf);
    }

    [Fact]
    public void ComboRisesToItsCapAndDecays()
    {
        Play.Start();
        Play.DigMode();
        Play.Taps(40);
        // Substring(1) drops the leading "x", so 40 taps must lift the combo to at least 1.49 and
        // no higher than the cap.
        Assert.InRange(float.Parse(Play.Shown("depthMultiplierText").Substring(1)), 1.49f, GameState.GeneralMaxMultiplier);
        Play.Do("wait 6");
        Assert.Equal("x1.0", Play.Shown("depthMultiplierText"));
    }

    [Fact]
    public void EscapeButtonShowsBelowTheCellAndBringsTheDiggerBack()
    {
        Play.Start(() => PlayerPrefs.SetFloat("JB_Depth", -20f));
        // In the cell the dig button is hidden, so both taps report "not on screen"; in dig mode a
        // tap returns empty output.
        Assert.Contains("not on screen", Play.Do("tap escapeDigButton", "wait 0.5", "tap escapeDigButton"));
        Play.DigMode();
        Assert.Equal("", Play.Do("tap escapeDigButton"));
        // After six seconds the digger is back idle at y 0 with the cover shown again.
        Play.Do("wait 6");
        Player player = Play.Find<Player>();
        Assert.Equal(PlayerMode.IdleMode, player.PlayerMode);
        Assert.Equal(0f, player.smallCharacter.transform.position.y, 3);
        Assert.True(Play.Named("cover").activeSelf);
    }

    [Fact]
    public void SwitchDiggerInTheCellAndInTheTunnel()
    {
        // Medium's dig per tap is seeded to 0.1, so at 0 ft in dirt one tap digs 0.1 × 1.02 =
        // 0.102 ft.
        Play.Start(() => PlayerPrefs.SetFloat("JB_PlayerDigPerTap1", 0.1f));
        Play.Do("tap changeCharacterMedium", "wait 2");
        Player player = Play.Find<Player>();
        Assert.Equal(PlayerCharacter.Medium, player.curCharacter);
        Assert.Equal(0f, player.mediumCharacter.transform.position.x, 3);

        Play.DigMode();
        float small = GameState.smallStamina;
        float medium = GameState.mediumStamina;
        Play.Taps(1);
        Assert.Equal(-0.1f * 1.02f, GameState.Depth, 5);
        // Only the active digger pays for a tap; the idle small digger's stamina may rise but must
        // not fall.
        Assert.True(GameState.smallStamina >= small);
        Assert.Equal(medium - GameState.init_StaminaLostPerTap, GameState.mediumStamina, 5);

        Play.Do("tap changeCharacterLarge", "wait 2");
        float large = GameState.largeStamina;
        Play.Taps(1);
        Assert.Equal(PlayerCharacter.Large, player.curCharacter);
        Assert.Equal(large - GameState.init_StaminaLostPerTap, GameState.largeStamina, 5);
    }

    [Fact]
    public void DynamiteBlastsOnceACooldownAndNotInTheCell()
    {
        Play.Start();
        // Both tools are hidden in the cell.
        Assert.Contains("not on screen", Play.Do("tap dynamiteButton"));
        Assert.Contains("not on screen", Play.Do("tap jackHammerButton"));
        Play.DigMode();
        Play.Do("tap dynamiteButton");
        Assert.Equal(-GameState.GeneralDynamiteMined, GameState.Depth, 3);
        Assert.Equal(1f, Play.ShownValue("dynamiteTimerTrackerBar"), 1);
        // A tap one second after the blast falls inside the cooldown: depth stays put and the bar
        // has drained only part way.
        Play.Do("wait 1", "tap dynamiteButton");
        Assert.Equal(-GameState.GeneralDynamiteMined, GameState.Depth, 3);
        Assert.InRange(Play.ShownValue("dynamiteTimerTrackerBar"), 0.5f, 0.95f);
        // Eleven seconds after the first blast the cooldown is over, so this tap adds a second
        // blast.
        Play.Do("wait 10", "tap dynamiteButton");
        Assert.Equal(-2f * GameState.GeneralDynamiteMined, GameState.Depth, 3);
    }

    [Fact]
    public void DiggerSwitchedOnARockDigsItsGroundAgainOffIt()
    {
        Play.Start(() =>
        {
            PlayerPrefs.SetFloat("JB_Depth", -48f);
            PlayerPrefs.SetFloat("JB_PlayerDigPerTap1", 1f);
        });
        Play.DigMode();
        Play.Do("tap changeCharacterMedium", "wait 2");
        // Five taps at a quarter take it off the rock at 48 ft, into dirt again.
        Play.Taps(5);
        Play.Do("wait 0.5");
        float before = GameState.Depth;
        Play.Taps(1);
        // With a dig per tap of 1 ft, more than 1 ft means hardness 1 again, where a quarter would
        // give about 0.26.
        Assert.True(before - GameState.Depth > 1f);
    }

    [Fact]
    public void DrillRunsForItsTimeWithItsOwnCooldownOnlyWhileDigging()
    {
        Play.Start(() => PlayerPrefs.SetFloat("JB_Depth", -20f));
        Play.DigMode();
        Play.Do("tap drillButton", "wait 4");
        // The drill's whole run fits in the four-second wait, so it adds exactly its time × rate
        // to the 20 ft start.
        float drilled = 20f + GameState.GeneralDrillTime * GameState.GeneralDrillMinePerSecond;
        Assert.Equal(-drilled, GameState.Depth, 3);
        // A second press while the drill cools down digs nothing and leaves the cooldown bar
        // showing.
        Play.Do("tap drillButton", "wait 4");
        Assert.Equal(-drilled, GameState.Depth, 3);
        Assert.True(Play.ShownValue("drillTimerTrackerBar") > 0f);

        // Climbing back stops it after the frame of the press.
        Play.Do("wait 13", "tap drillButton", "tap escapeDigButton", "wait 5");
        // The extra dig is one frame of drilling at 60 frames a second.
        Assert.Equal(-drilled - GameState.GeneralDrillMinePerSecond / 60f, GameState.Depth, 3);
    }

    [Fact]
    public void FinishDepthEndsTheRunAndSetsADeeperGoal()
    {
        Play.Start(() =>
        {
            // A depth of 99.999 ft lets one tap cross 100 ft; the carrots and the raised upgrade
            // cost show what the ending resets.
            PlayerPrefs.SetFloat("JB_Depth", -99.999f);
            PlayerPrefs.SetInt("JB_Carrots", 40);
            GameState.SetUpgradeDigPerTapCost(PlayerCharacter.Small, 80);
        });
        Play.DigMode();
        Play.Taps(1);
        Assert.Equal("You escaped!", Play.Shown("endingText"));
        Assert.Equal("100ft", Play.Shown("depthText"));
        Play.Do("wait 1");
        // A rotation whose z is ±1 is a half turn about z, so the digger lies upside down.
        Assert.Equal(1f, Mathf.Abs(Play.Find<Player>().smallCharacter.transform.rotation.z), 3);

        Play.Do("wait 5");
        Assert.Null(Play.Shown("endingText"));
        Assert.Equal("0ft", Play.Shown("depthText"));
        Assert.Equal("0", Play.Shown("carrotText"));
        // The next goal is 500 ft and is saved as JB_MaxDepth.
        Assert.Equal(500f, GameState.FinishDepth);
        Assert.Equal(500f, PlayerPrefs.GetFloat("JB_MaxDepth"));
        Assert.Equal(GameState.init_UpgradeDigPerTapCost, GameState.GetUpgradeDigPerTapCost(PlayerCharacter.Small));
    }
}
