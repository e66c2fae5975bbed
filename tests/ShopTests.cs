/*
 * Exercises the pause overlay, the power-up shop and the vending machine, on keys and on touch.
 * Touch starts pass true to Start. The checks follow whether the virtual controller hides its
 * controls and whether the game loop blocks updates while a menu is open. Vending stock is read
 * from the machine's request, so tests find items by name or price, not fixed slots. The last test
 * calls VendingProvider directly to check the stock offered at each stage.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    static PlayerController Player => StateDispatcher.gameLoop.playerController;
    static PowerUpProvider Powers => StateDispatcher.playerUpgradeProvider.powerUpsProvider;

    /// <summary>
    /// Starts MidHall and walks the player to the machine at x 200. It then sets cash from the
    /// machine's own stock and opens the machine with up, waiting 0.8 seconds for the menu before
    /// returning it.
    /// </summary>
    static VendingMachine OpenVendingMachine(bool touch, System.Func<VendingMachine, float> cash)
    {
        Start("MidHall", touch);
        Wait(0.3f);
        Player.MovePosition(new Vector3(200, 12));
        Wait(0.1f);
        Attributes.Cash = cash(Find<VendingMachine>());
        Press(KeyCode.UpArrow);
        Wait(0.8f);
        return Find<VendingMachine>();
    }

    /// <summary>
    /// Moves down index times from the first entry, so it relies on the menu opening at entry 0.
    /// </summary>
    static void MoveTo(int index)
    {
        for (int i = 0; i < index; i++)
            Press(KeyCode.DownArrow);
    }

    [Fact]
    public void PauseOverlayHidesControlsListsOwnedPowersAndShowsThemAndTheItem()
    {
        Start("FullAreaGenerator", true);
        Wait(0.3f);
        Powers.GetPowerUp(new PowerUpRequestItem { name = "spiritpunch" });
        Press(KeyCode.Escape);
        Assert.True(StateDispatcher.virtualController.controlsHidden);
        Assert.Equal(new[] { "spiritpunch" }, Find<Mobile_PauseUI>().powerButtons.Where(b => b.gameObject.activeSelf).Select(b => b.key));
        // While paused, holding right for 0.2 seconds leaves the player at x 0; after Resume the
        // same held key moves the player.
        Input.SetKey(KeyCode.RightArrow, true);
        Wait(0.2f);
        Assert.Equal(0f, Player.transform.position.x);

        Tap("spiritpunch");
        Assert.Equal("Spirit Punch", Text("Title").text);
        Assert.Equal("Your punch launches a spirit fist", Text("Description").text);
        Tap("Item");
        Assert.Equal("No Item", Text("Title").text);
        Assert.Equal("Emtpy", Text("Description").text);
        StateDispatcher.usableItemProvider.PickUpItem(UsableItemProvider.CAPE);
        Tap("Item");
        Assert.Equal("cape", Text("Title").text);
        var camera = Find<Mobile_PauseUI>().uiCam.transform;
        // ShowPowers pans the UI camera to x 400, and Back returns it to 0.
        Tap("ShowPowers");
        Assert.Equal(400f, camera.position.x);
        Tap("Back");
        Assert.Equal(0f, camera.position.x);

        Tap("Resume");
        Assert.False(StateDispatcher.virtualController.controlsHidden);
        Assert.Null(Text("Title"));
        Wait(0.2f);
        Assert.True(Player.transform.position.x > 0);
    }

    [Fact]
    public void PowerUpShopOnKeysWaitsWrapsAndBuysOnlyForTwoGems()
    {
        Start("PowerUpScene");
        Attributes.Gems = 1;
        Assert.Equal(new[] { "glidepunch", "spiritpunch", "plumbercape", "greed" },
            Enumerable.Range(1, 4).Select(i => Text("Power" + i).text));
        Press(KeyCode.DownArrow);
        Assert.Equal(Powers.powerups["glidepunch"].description, Text("Description").text);
        Wait(0.8f);
        // After 0.8 seconds a buy with one gem is refused and the scene stays.
        Press(KeyCode.X);
        Assert.False(Powers.HasPowerUp("glidepunch"));
        Assert.Equal("PowerUpScene", Scene);
        Attributes.Gems = 2;
        // Up from the first power wraps to greed, and two downs wrap on through glidepunch to
        // spiritpunch.
        Press(KeyCode.UpArrow);
        Assert.Equal(Powers.powerups["greed"].description, Text("Description").text);
        Press(KeyCode.DownArrow);
        Press(KeyCode.DownArrow);
        Press(KeyCode.X);
        Assert.True(Powers.HasPowerUp("spiritpunch"));
        Assert.False(Powers.HasPowerUp("greed"));
        Assert.Equal(0, Attributes.Gems);
        Assert.Equal("AreaAnnouncer", Scene);
    }

    [Fact]
    public void PowerUpShopOnTouchShowsTheTappedPowerAndBuysIt()
    {
        Start("Mobile_PowerUpScene", true);
        // Three gems leave one after the buy, so the power costs two.
        Attributes.Gems = 3;
        Assert.True(StateDispatcher.virtualController.controlsHidden);
        Tap("Power3");
        Assert.Equal("plumbercape", Text("PowerName").text);
        Assert.Equal(Powers.powerups["plumbercape"].description, Text("PowerDescription").text);
        Tap("Buy");
        Assert.True(Powers.HasPowerUp("plumbercape"));
        Assert.Equal(1, Attributes.Gems);
        Assert.False(StateDispatcher.virtualController.controlsHidden);
        Assert.Equal("AreaAnnouncer", Scene);
    }

    [Fact]
    public void VendingMachineOnKeysSellsAnItemThenMarksItSoldOutAndAcceptLeaves()
    {
        var machine = OpenVendingMachine(false, m => 50000);
        // The open machine blocks game-loop updates, and a sale lifts the block.
        Assert.True(StateDispatcher.gameLoop.blockUpdate);
        Assert.Equal(3, machine.vr.items.Count);
        // An item other than the hp upgrade is bought first and becomes the active item.
        int item = machine.vr.items.FindIndex(i => i.name != VendingProvider.HP_UPGRADE);
        MoveTo(item);
        Press(KeyCode.X);
        Assert.Equal(50000 - machine.vr.items[item].cost, Attributes.Cash);
        Assert.Equal(machine.vr.items[item].name, StateDispatcher.usableItemProvider.ActiveItem());
        Assert.False(StateDispatcher.gameLoop.blockUpdate);

        Press(KeyCode.UpArrow);
        Wait(0.8f);
        // On reopening, the bought entry reads SOLD OUT. The hp upgrade raises both max and
        // current hp to 6.
        Assert.Equal("SOLD OUT", Text("Item" + (item + 1)).text);
        int upgrade = machine.vr.items.FindIndex(i => i.name == VendingProvider.HP_UPGRADE);
        MoveTo(upgrade);
        Press(KeyCode.X);
        Assert.Equal(6, Attributes.GetMaxValue("hp"));
        Assert.Equal(6, Attributes.hp);

        Press(KeyCode.UpArrow);
        Wait(0.8f);
        float cash = Attributes.Cash;
        // Selecting the sold-out entry again takes no cash, and Z closes the menu.
        MoveTo(item);
        Press(KeyCode.X);
        Assert.Equal(cash, Attributes.Cash);
        Press(KeyCode.Z);
        Assert.False(StateDispatcher.gameLoop.blockUpdate);
        Assert.Null(Text("Item1"));
    }

    [Fact]
    public void VendingMachineOnKeysSellsNothingForTooLittleCash()
    {
        // 500 cash buys nothing, and the machine stays open with updates blocked.
        var machine = OpenVendingMachine(false, m => 500);
        Press(KeyCode.X);
        Assert.Equal(500, Attributes.Cash);
        Assert.DoesNotContain(machine.vr.items, i => i.bought);
        Assert.True(StateDispatcher.gameLoop.blockUpdate);
    }

    [Fact]
    public void VendingMachineOnTouchColoursPricesPromptsOnlyWhenAffordableAndSells()
    {
        // Cash equals the cheapest price, so that price is green and the dearest is red; tapping
        // the dearest brings up no prompt.
        var machine = OpenVendingMachine(true, m => m.vr.items.Min(i => i.cost));
        var items = machine.vr.items;
        int cheapest = items.IndexOf(items.OrderBy(i => i.cost).First());
        int dearest = items.IndexOf(items.OrderBy(i => i.cost).Last());
        Assert.True(StateDispatcher.virtualController.controlsHidden);
        Assert.Equal(Color.green, Text("Item" + (cheapest + 1) + "Price").color);
        Assert.Equal(Color.red, Text("Item" + (dearest + 1) + "Price").color);

        Tap("Item" + (dearest + 1));
        Assert.Null(Text("ItemName"));
        Tap("Item" + (cheapest + 1));
        Assert.Equal(machine.vr.items[cheapest].name, Text("ItemName").text);
        // Buying spends all cash and marks the entry sold out, after which it no longer answers
        // taps.
        Tap("Buy");
        Assert.Equal(0, Attributes.Cash);
        Assert.Equal("SOLD OUT", Text("Item" + (cheapest + 1) + "Label").text);
        Assert.False(Engine.Tap("Item" + (cheapest + 1)));

        Tap("Close");
        Assert.False(StateDispatcher.gameLoop.blockUpdate);
        Assert.False(StateDispatcher.virtualController.controlsHidden);
    }

    [Fact]
    public void VendingStockOffersTheHpUpgradeEveryFourthStageAndMedicalOnlyAtLowHpOnOddStagesWithoutReseedingRandom()
    {
        StateDispatcher.Preload();
        var provider = new VendingProvider();
        // At stage 4 the request is of the hp-upgrade kind with three items, one of them the hp
        // upgrade at 7000.
        StateDispatcher.gameModeProvider.currentStage = 4;
        var vr = provider.GetVendingRequest();
        Assert.Equal(VendingProvider.VEN_HPUPGRADE, vr.r_type);
        Assert.Equal(3, vr.items.Count);
        Assert.Contains(vr.items, i => i.name == VendingProvider.HP_UPGRADE && i.cost == 7000);

        // At 2 hp on stage 2 neither hp item is offered, and at 4 hp on stage 1 the recover item
        // is not offered.
        Attributes.SetIn("hp", 2);
        StateDispatcher.gameModeProvider.currentStage = 2;
        Assert.DoesNotContain(provider.GetVendingRequest().items, i => i.name == VendingProvider.HP_RECOVER || i.name == VendingProvider.HP_UPGRADE);
        Attributes.SetIn("hp", 4);
        StateDispatcher.gameModeProvider.currentStage = 1;
        Assert.DoesNotContain(provider.GetVendingRequest().items, i => i.name == VendingProvider.HP_RECOVER);
        // A request must not put Random back to a state it had before, so a draw after the request
        // differs from the draw before it.
        int draw = Random.Range(0, int.MaxValue);
        provider.GetVendingRequest();
        Assert.NotEqual(draw, Random.Range(0, int.MaxValue));

        // MedicalProcessor charges the item's cost, 5000 - 4500 = 500, and restores hp from 4 to
        // 5.
        Attributes.Cash = 5000;
        provider.MedicalProcessor(new VendRequestItem { cost = 4500 });
        Assert.Equal(500, Attributes.Cash);
        Assert.Equal(5, Attributes.hp);
    }
}
