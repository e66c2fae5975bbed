/*
 * Checks the upgrade and shop providers as plain objects, without a scene. One test follows
 * attribute changes through SoftReset and Reset. The other steps the shop's progression and reads
 * the price lists each tier offers.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class ProviderTests : GameTest
{
    [Fact]
    public void SoftResetStartsANewRunKeepingSkillPointsAndResetDropsEverything()
    {
        var upgrades = new PlayerUpgradeProvider();
        var changed = new List<string>();
        upgrades.attributeProvider.onAttributeChange += changed.Add;
        // Changes are reported by key: both hp changes are reported, while the power-up is not,
        // nor the cash set after SoftReset.
        upgrades.attributeProvider.IncreaseRValue("skillpoints", 120);
        upgrades.attributeProvider.IncreaseRValue("hp", 3);
        Assert.Equal(5, upgrades.attributeProvider.hp);
        upgrades.attributeProvider.SetIn("hp", 2);
        upgrades.powerUpsProvider.GetPowerUp(new PowerUpRequestItem { name = "greed" });
        Assert.Equal(new[] { "skillpoints", "hp", "hp" }, changed);

        // SoftReset puts hp back to 5 and drops power-ups but keeps the 120 skill points; Reset
        // clears those too.
        upgrades.SoftReset();
        upgrades.attributeProvider.Cash = 1;
        Assert.Equal(3, changed.Count);
        Assert.Equal(5, upgrades.attributeProvider.hp);
        Assert.Equal(120, upgrades.attributeProvider.GetRuntimeValue("skillpoints"));
        Assert.False(upgrades.powerUpsProvider.HasPowerUp("greed"));

        upgrades.Reset();
        Assert.Equal(0, upgrades.attributeProvider.GetRuntimeValue("skillpoints"));
    }

    [Fact]
    public void UpgradeShopTiersListTheirPricesInUnlockOrder()
    {
        var shop = new UpgradeShopProvider();
        Assert.Equal(UpgradeShopProvider.TUTORIAL_UPGRADES, shop.GetGameProgression());
        Assert.Equal(new[] { 0 }, shop.currentShopUpgrades["hp"]);
        shop.IncreaseGameProgression();
        Assert.Equal(new[] { 400 }, shop.currentShopUpgrades["spiritpunch"]);
        shop.IncreaseGameProgression();
        shop.IncreaseGameProgression();
        Assert.Equal(UpgradeShopProvider.REACHEDBIRDROUPGRADES, shop.GetGameProgression());
        Assert.Equal(new[] { 450, 850, 1300 }, shop.currentShopUpgrades["cashmultiplier"]);
        // Past the last tier, reading the upgrades throws IndexOutOfRangeException.
        shop.IncreaseGameProgression();
        Assert.Throws<IndexOutOfRangeException>(() => shop.currentShopUpgrades);
    }
}
