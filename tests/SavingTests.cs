/*
 * Checks what the game saves and restores: pause and resume, quitting and starting a new run on
 * the same preferences file, stamina regained while the game was closed, the mute setting, a
 * research reset, the reward for a recharge video, and the carrot count across trips between
 * scenes. Each test writes a starting save with PlayerPrefs before the start, drives the game with
 * Play commands, and reads the results from GameState statics, PlayerPrefs, the audio mixer or the
 * show output. Play.Restart keeps the preferences file but resets the statics, so any value seen
 * after it came from the save.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>Saving and settings: pause, quit, stamina while away, mute, reset, the recharge video, trips.</summary>
public class SavingTests
{
    [Fact]
    public void PauseSavesResumeLoadsAndQuitKeepsTheGameForTheNextRun()
    {
        Play.Start(() => PlayerPrefs.SetInt("JB_Carrots", 30));
        // Thirty carrots pay for one Better Tools purchase, so after the restart the bought
        // upgrade can be seen to have come back.
        Play.Do("tap researchButton", "wait 0.5", "tap Upgrade_PlayerDepthPerTap/upgradeActiveButton", "tap researchPanelQuit", "tap muteButton");
        Play.DigMode();
        // Dynamite takes the depth 5 ft down, and pausing writes that depth to the save.
        Play.Do("tap dynamiteButton", "pause");
        Assert.Equal(-5f, PlayerPrefs.GetFloat("JB_Depth"), 3);
        // Moving the live depth to -1 before resuming shows that resume reads the save instead of
        // keeping the static.
        GameState.Depth = -1f;
        Play.Do("resume");
        Assert.Equal(-5f, GameState.Depth, 3);
        int carrots = GameState.Carrots;

        Play.Do("quit");
        Play.Restart();
        // The display shows depth as a positive number of feet.
        Assert.Equal("5ft", Play.Shown("depthText"));
        Assert.Equal(carrots.ToString(), Play.Shown("carrotText"));
        // One purchase raised the small digger's dig per tap from 0.02 to 0.03, and the new run
        // keeps it.
        Assert.Equal(0.03f, GameState.smallPlayerDigPerTap, 5);
        Assert.Equal(1, GameState.GetUpgradeDigPerTapTimesBought(PlayerCharacter.Small));
        Assert.True(GlobalSettings.Mute_SFX);
    }

    [Fact]
    public void DiggersRecoverForTheTimeTheGameWasAway()
    {
        Play.Start(() =>
        {
            PlayerPrefs.SetFloat("JB_PlayerStamina0", 0.5f);
            PlayerPrefs.SetFloat("JB_PlayerStamina1", 0.95f);
            // The last-seen time is stored as DateTime ticks in a string, here 40 seconds in the
            // past.
            PlayerPrefs.SetString("JB_LastSeenTime", (DateTime.UtcNow - TimeSpan.FromSeconds(40)).Ticks.ToString());
        });
        // 0.5 + 0.0075 a second for 40 s; the other is capped at full.
        Assert.Equal(0.8f, GameState.smallStamina, 2);
        // 0.95 + 0.3 = 1.25, which is cut to 1.
        Assert.Equal(1f, GameState.mediumStamina, 2);

        // The yard's digger rests frame by frame; real time spent there is not time away.
        Play.Do("tap directToYardButton", "wait 0.5");
        float rested = GameState.smallStamina;
        // Backdating the last-seen time by 20 s while in the yard adds nothing on return: stamina
        // stays within 0.001 of the value read in the yard.
        PlayerPrefs.SetString("JB_LastSeenTime", (DateTime.UtcNow - TimeSpan.FromSeconds(20)).Ticks.ToString());
        Play.Do("tap backToMainMenuButton");
        Assert.Equal(rested, GameState.smallStamina, 3);
    }

    [Fact]
    public void MuteSilencesTheMixerAndHoldsInTheNextRun()
    {
        Play.Start();
        AudioMixer mixer = Play.Find<GameManager>().gameAudioMixer;
        Play.Do("tap muteButton");
        // Muting drives both exposed mixer volumes to -80 or lower.
        mixer.GetFloat("SFXVolume", out float sfx);
        mixer.GetFloat("MusicVolume", out float music);
        Assert.True(sfx <= -80f && music <= -80f);
        // Once muted, the mute button leaves the screen, so tapping it again finds it off screen.
        Assert.Contains("not on screen", Play.Do("tap muteButton"));

        Play.Do("tap unmuteButton");
        mixer.GetFloat("SFXVolume", out sfx);
        // Unmuting puts SFX back at 0 and clears the music mute flag.
        Assert.Equal(0f, sfx);
        Assert.False(GlobalSettings.Mute_Music);

        // Muted at quit, the new run starts with music at -80 and the unmute button showing.
        Play.Do("tap muteButton", "quit");
        Play.Restart();
        Play.Find<GameManager>().gameAudioMixer.GetFloat("MusicVolume", out music);
        Assert.Equal(-80f, music);
        Assert.True(Play.Named("unmuteButton").activeSelf);
    }

    [Fact]
    public void ResetStartsANewGame()
    {
        // The starting save holds carrots, a depth and a general upgrade value, giving the reset
        // something to clear.
        Play.Start(() =>
        {
            PlayerPrefs.SetInt("JB_Carrots", 50);
            PlayerPrefs.SetFloat("JB_Depth", -7f);
            PlayerPrefs.SetFloat("JB_GeneralDigPerTap", 0.01f);
        });
        Assert.Contains("not on screen", Play.Do("tap optionsButton"));
        Play.Do("tap researchButton", "wait 0.5", "tap Upgrade_StaminaUse/upgradeActiveButton");
        // Buying Stamina Used once doubles its cost from 10 to 20.
        Assert.Equal(20, GameState.GetUpgradeStaminaUsedCost(PlayerCharacter.Small));

        // Reset closes the panel and puts every checked value back to a new game's: cost 10,
        // nothing bought, the initial stamina loss, no general dig bonus, 0 ft and 0 carrots.
        Play.Do("tap researchPanelReset", "wait 0.1");
        Assert.False(Play.Find<UpgradeMenu>().isShowing);
        Assert.Equal(10, GameState.GetUpgradeStaminaUsedCost(PlayerCharacter.Small));
        Assert.Equal(0, GameState.GetUpgradeStaminaUsedTimesBought(PlayerCharacter.Small));
        Assert.Equal(GameState.init_StaminaLostPerTap, GameState.smallStaminaLostPerTap);
        Assert.Equal(0f, GameState.GeneralDigPerTap);
        Assert.Equal("0ft", Play.Shown("depthText"));
        Assert.Equal("0", Play.Shown("carrotText"));
    }

    [Fact]
    public void RechargeVideoIsNeverOfferedAndAFinishedVideoRefillsEveryDigger()
    {
        // All three diggers start nearly spent.
        Play.Start(() =>
        {
            PlayerPrefs.SetFloat("JB_PlayerStamina0", 0.05f);
            PlayerPrefs.SetFloat("JB_PlayerStamina1", 0.1f);
            PlayerPrefs.SetFloat("JB_PlayerStamina2", 0.2f);
        });
        Play.DigMode();
        Play.Taps(1);
        // One tap at these levels brings out the small digger's sweat drops.
        Assert.True(Play.Named("smallCharacterSweatDrops").activeSelf);
        Play.Do("wait 2");
        // Two seconds later the recharge button still counts as off screen, so a tap by name
        // cannot reach it.
        Assert.Contains("not on screen", Play.Do("tap staminaRechargeButton"));

        // The panel's button, pressed where it waits off screen, asks for a video.
        Camera camera = Play.Find<GameCamera>().attachedCamera;
        // Input.Press at the button's projected screen point reaches it anyway; one frame lets it
        // take the press and set the video callback.
        Input.Press(camera.WorldToScreenPoint(Play.Named("staminaRechargeButton").transform.position));
        PlayerLoop.RunFrame();
        Assert.NotNull(AdHelper.OnRewardedVideoFinish);

        // Calling the callback the way a finished video would fills all three staminas to 1, hides
        // the sweat drops and fills the small bar.
        AdHelper.OnRewardedVideoFinish();
        Assert.Equal(1f, GameState.smallStamina);
        Assert.Equal(1f, GameState.mediumStamina);
        Assert.Equal(1f, GameState.largeStamina);
        Assert.False(Play.Named("smallCharacterSweatDrops").activeSelf);
        Assert.Equal(1f, Play.ShownValue("staminaBarSmall"), 2);
    }

    [Fact]
    public void TripsSaveAndLoadTheOtherScenesAndBack()
    {
        Play.Start(() => PlayerPrefs.SetInt("JB_Carrots", 12));
        // Setting 13 carrots after the start shows that the trip saves the live count, not the
        // saved 12.
        GameState.Carrots = 13;
        Play.Do("tap directToYardButton");
        Assert.Equal("SceneYard", PlayerLoop.sceneName);
        Assert.Equal("Tap to start \\npumping iron!", Play.Shown("yardMessageText"));
        Assert.Equal(13, PlayerPrefs.GetInt("JB_Carrots"));
        Play.Do("wait 0.1", "tap backToMainMenuButton");
        Assert.Equal("SceneMain", PlayerLoop.sceneName);

        Play.Do("tap directToWorkshopButton");
        Assert.Equal("SceneWorkshop", PlayerLoop.sceneName);
        Play.Do("wait 0.2", "tap backToMainMenuButton");
        Assert.Equal("SceneMain", PlayerLoop.sceneName);

        Play.Do("wait 0.1", "tap directToKitchenButton", "wait 0.1");
        Assert.Equal("SceneKitchen", PlayerLoop.sceneName);
        // Entering the kitchen starts its timer.
        Assert.False(Timer.IsTimerDone(TimerType.KitchenTimer));
        GameState.Carrots = 14;
        Play.Do("tap backToMainMenuButton", "wait 0.1");
        Assert.Equal("SceneMain", PlayerLoop.sceneName);
        Assert.Equal("14", Play.Shown("carrotText"));
    }
}
