/*
 * Checks the research shop: opening it, switching between the digger tabs and the general tab,
 * buying each upgrade, refusing a purchase that costs too much, the affordable-upgrade
 * notification, scrolling by drag, and the stamina bars on closing. Tests open the shop by tapping
 * researchButton and waiting half a second, then tap buttons by their path under a panel, such as
 * Upgrade_PlayerDepthPerTap/upgradeActiveButton. Panel finds a panel by object name and reads its
 * UpgradePanel, whose text fields give the cost, the times bought and the description. In these
 * tests prices start at 10 for a digger upgrade and 25 for a general one, and each purchase
 * doubles the price.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The upgrade shop: open, tabs, buy each upgrade, refuse when too dear, close.</summary>
public class ShopTests
{
    /// <summary>
    /// Play.Named takes the first scene object with that name and throws if there is none.
    /// </summary>
    static UpgradePanel Panel(string name) => Play.Named(name).GetComponent<UpgradePanel>();

    static void OpenShop(int carrots)
    {
        Play.Start(() => PlayerPrefs.SetInt("JB_Carrots", carrots));
        // The shop is opened and given 0.5 s before any of its buttons is tapped.
        Play.Do("tap researchButton", "wait 0.5");
    }

    [Fact]
    public void ShopOpensOnTabsAndCloses()
    {
        // A price of 40 set for the medium digger before the start shows only on the medium tab,
        // while the small tab shows 10.
        Play.Start(() => GameState.SetUpgradeDigPerTapCost(PlayerCharacter.Medium, 40));
        // Tabs can't be tapped before the shop opens.
        Assert.Contains("not on screen", Play.Do("tap tabMedium"));
        Play.Do("tap researchButton", "wait 0.5");
        Assert.True(Play.Find<UpgradeMenu>().isShowing);
        Assert.Equal("Better Tools", Panel("Upgrade_PlayerDepthPerTap").upgradeDescription.text);
        Assert.Equal("Stamina Recovery", Panel("Upgrade_StaminaRecovery").upgradeDescription.text);
        Assert.Equal("Stamina Used", Panel("Upgrade_StaminaUse").upgradeDescription.text);
        Assert.Equal("10", Panel("Upgrade_PlayerDepthPerTap").upgradeCostText.text);

        Play.Do("tap tabMedium");
        Assert.Equal(PlayerCharacter.Medium, Play.Find<UpgradeMenu>().curCharacterUpgrading);
        Assert.Equal("40", Panel("Upgrade_PlayerDepthPerTap").upgradeCostText.text);

        Play.Do("tap tabGeneral");
        // The general tab hides the digger panels and shows six General_ panels, listed here in
        // scene order.
        Assert.False(Play.Named("Upgrade_PlayerDepthPerTap").activeSelf);
        string[] general = PlayerLoop.SceneObjects().Where(o => o.activeInHierarchy && o.name.StartsWith("General_"))
            .Select(o => o.GetComponent<UpgradePanel>().upgradeDescription.text).ToArray();
        Assert.Equal(new[] { "Get Stronk", "More Carrots", "Larger Multiplier", "Better Explosives", "Better Drill Bit", "More Battery Life" }, general);

        Play.Do("tap researchPanelQuit", "wait 0.5");
        Assert.False(Play.Find<UpgradeMenu>().isShowing);
        // After closing, the tabs are off screen again.
        Assert.Contains("not on screen", Play.Do("tap tabSmall"));
    }

    [Fact]
    public void DraggingScrollsTheListAndLaterTapsStillDig()
    {
        Play.Start();
        Play.DigMode();
        // Dragging 100 moves the shop's scroll camera to a y just under 100.
        Play.Do("tap researchButton", "wait 0.5", "drag 100");
        Assert.InRange(Play.Find<ScrollMenuCamera>().transform.position.y, 99f, 99.9f);

        Play.Do("tap researchPanelQuit", "wait 0.5");
        // A single tap after closing still makes the depth negative.
        Play.Taps(1);
        Assert.True(GameState.Depth < 0f);
    }

    [Fact]
    public void BuyingDiggerUpgradesChargesDoublesAndChangesOnlyThatDigger()
    {
        OpenShop(100);
        // At price 10, carrots go from 100 to 90, the next price is 20, the count is 1, and the
        // small digger goes from 0.02 to 0.03 while the medium one stays at 0.02.
        Play.Do("tap Upgrade_PlayerDepthPerTap/upgradeActiveButton");
        Assert.Equal(90, GameState.Carrots);
        Assert.Equal("20", Panel("Upgrade_PlayerDepthPerTap").upgradeCostText.text);
        Assert.Equal("1", Panel("Upgrade_PlayerDepthPerTap").upgradeTimesBoughtText.text);
        Assert.Equal(0.03f, GameState.smallPlayerDigPerTap, 5);
        Assert.Equal(0.02f, GameState.mediumPlayerDigPerTap, 5);

        // Two more purchases at 10 each leave 70 carrots; recovery adds the upgrade step to the
        // initial rate, and stamina use multiplies the initial loss, for the small digger only.
        Play.Do("tap Upgrade_StaminaRecovery/upgradeActiveButton", "tap Upgrade_StaminaUse/upgradeActiveButton");
        Assert.Equal(70, GameState.Carrots);
        Assert.Equal(GameState.init_StaminaRecoveryPerSecond + GameState.init_UpgradeStaminaRecharge, GameState.smallStaminaRecoveryPerSecond, 6);
        Assert.Equal(GameState.init_StaminaLostPerTap * GameState.init_UpgradeStaminaUsed, GameState.smallStaminaLostPerTap, 6);
        Assert.Equal(GameState.init_StaminaLostPerTap, GameState.mediumStaminaLostPerTap, 6);

        // On the large tab the same button upgrades only the large digger.
        Play.Do("tap tabLarge", "tap Upgrade_PlayerDepthPerTap/upgradeActiveButton");
        Assert.Equal(0.03f, GameState.largePlayerDigPerTap, 5);
        Assert.Equal(0.03f, GameState.smallPlayerDigPerTap, 5);

        // The bought Better Tools digs deeper per tap.
        Play.Do("tap researchPanelQuit", "wait 0.5");
        Play.DigMode();
        Play.Taps(1);
        Assert.Equal(-0.03f * 1.02f, GameState.Depth, 5);
    }

    [Fact]
    public void BuyingGeneralUpgradesAppliesEachEffect()
    {
        OpenShop(1000);
        Play.Do("tap tabGeneral");
        // Each general upgrade costs 25 and then shows 50 with one purchase; six purchases take
        // 150 of the 1000.
        foreach (string name in new[] { "PlayerDepthPerTap", "CarrotsPerFoot", "DigMultiplier", "DynamiteMined", "DrillMined", "DrillTime" })
        {
            Play.Do("tap General_" + name + "/upgradeActiveButton");
            Assert.Equal("50", Panel("General_" + name).upgradeCostText.text);
            Assert.Equal("1", Panel("General_" + name).upgradeTimesBoughtText.text);
        }
        Assert.Equal(1000 - 6 * 25, GameState.Carrots);
        Assert.Equal(0.01f, GameState.GeneralDigPerTap, 5);
        Assert.Equal(0.05f, GameState.GeneralCarrotsPerFoot, 5);
        Assert.Equal(1.6f, GameState.GeneralMaxMultiplier, 5);
        Assert.Equal(10f, GameState.GeneralDynamiteMined, 5);
        Assert.Equal(4.5f, GameState.GeneralDrillMinePerSecond, 5);
        Assert.Equal(4f, GameState.GeneralDrillTime, 5);

        // Quitting and restarting brings the drill upgrades back from the save.
        Play.Do("quit");
        Play.Restart();
        Assert.Equal(4.5f, GameState.GeneralDrillMinePerSecond, 5);
        Assert.Equal(4f, GameState.GeneralDrillTime, 5);
    }

    [Fact]
    public void TooDearUpgradeShowsTheInactiveButtonAndTakesNothing()
    {
        OpenShop(5);
        // With 5 carrots against a price of 10, only the inactive button is on screen, and tapping
        // it changes nothing.
        Assert.Contains("not on screen", Play.Do("tap Upgrade_PlayerDepthPerTap/upgradeActiveButton"));
        Play.Do("tap Upgrade_PlayerDepthPerTap/upgradeInactiveButton");
        Assert.Equal(5, GameState.Carrots);
        Assert.Equal(0.02f, GameState.smallPlayerDigPerTap, 5);
        Assert.Equal(0, GameState.GetUpgradeDigPerTapTimesBought(PlayerCharacter.Small));
    }

    [Fact]
    public void NotificationShowsWhileADiggerUpgradeIsAffordable()
    {
        OpenShop(10);
        // Exactly 10 carrots against a price of 10 counts as affordable and shows the mark; after
        // buying, carrots are 0, show prints no researchNotification line, and Shown gives null.
        Assert.Equal("!", Play.Shown("researchNotification"));
        Play.Do("tap Upgrade_PlayerDepthPerTap/upgradeActiveButton", "wait 0.1");
        Assert.Null(Play.Shown("researchNotification"));
    }

    [Fact]
    public void MoreCarrotsCountsInTheCarrotsPerFoot()
    {
        // The starting save sets this value under the key JB_GeneralCarrotsPerTap.
        Play.Start(() => PlayerPrefs.SetFloat("JB_GeneralCarrotsPerTap", 1.5f));
        Play.DigMode();
        // The check accepts 14 as well as the exact 15.
        Play.Do("tap dynamiteButton");
        // 5 ft at 1.5 + 1.5 carrots per foot.
        Assert.InRange(GameState.Carrots, 14, 15);
    }

    [Fact]
    public void ClosingTheShopSetsEachDiggersStaminaBar()
    {
        // Only the small and large staminas are saved, and only those two bars are checked.
        Play.Start(() =>
        {
            PlayerPrefs.SetFloat("JB_PlayerStamina0", 0.2f);
            PlayerPrefs.SetFloat("JB_PlayerStamina2", 0.9f);
        });
        Play.DigMode();
        // Opening and closing the shop must leave each bar showing its digger's live stamina,
        // compared to two decimals.
        Play.Do("tap researchButton", "wait 0.5", "tap researchPanelQuit");
        Assert.Equal(GameState.smallStamina, Play.ShownValue("staminaBarSmall"), 2);
        Assert.Equal(GameState.largeStamina, Play.ShownValue("staminaBarLarge"), 2);
    }
}
