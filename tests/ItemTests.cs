/*
 * Drives the item system in two ways: through the FullAreaGenerator scene, where C uses the held
 * item and V changes slot, or directly on UsableItemProvider after only Preload. Items are handed
 * out with PickUpItem. Assertions read the shared StateDispatcher services, the player, and the
 * enemy found in the GameLoop's obstacles. Wait and Press advance the engine, so each assertion is
 * tied to how much simulated time has passed since the input before it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemTests : GameTest
{
    static PlayerController Player => StateDispatcher.gameLoop.playerController;
    static UsableItemProvider Items => StateDispatcher.usableItemProvider;
    /// <summary>
    /// Looked up afresh on each read; a dead enemy leaves the obstacles list, so a test that needs
    /// the body after the kill keeps its own reference.
    /// </summary>
    static ArcadeBody Enemy => Find<GameLoop>().obstacles.First(b => b.gameObject.name == "Enemy");

    /// <summary>
    /// The 0.3 seconds let the scene settle before input, since the first checks in these tests
    /// expect the player standing on the ground.
    /// </summary>
    static void StartArea()
    {
        Start("FullAreaGenerator");
        Wait(0.3f);
    }

    [Fact]
    public void PotionHealsUnlessFullJumpLiftsAndGiantPunchFliesIntoTheEnemy()
    {
        StartArea();
        Items.PickUpItem(UsableItemProvider.HP_POTION);
        // At full hp the potion is refused and stays held; at 3 hp it restores one point to 4 and
        // is consumed.
        Press(KeyCode.C);
        Assert.True(Items.HasItem());
        Attributes.SetIn("hp", 3);
        Press(KeyCode.C);
        Assert.Equal(4, Attributes.hp);
        Assert.False(Items.HasItem());
        Assert.Equal("UseItem", Player.tkSpriteAnimator.CurrentClip.name);
        Wait(0.3f);
        Assert.Equal("OnGroundState", Player.currentState);

        Items.PickUpItem(UsableItemProvider.JUMP);
        Press(KeyCode.C);
        Wait(0.1f);
        Assert.True(Player.transform.position.y > 20);
        Assert.False(Items.HasItem());
        Wait(1f);

        // Placed close enough that the fist projectile reaches the enemy within half a second; the
        // enemy is captured before the press because it drops out of obstacles once dead.
        Player.MovePosition(new Vector3(60, 12));
        Wait(0.1f);
        Items.PickUpItem(UsableItemProvider.GIANT_PUNCH);
        var enemy = Enemy;
        Press(KeyCode.C);
        Assert.NotNull(Find<LinearProjectile>());
        Wait(0.5f);
        Assert.True(enemy.isDead);
    }

    [Fact]
    public void PickupsFillTheCurrentSlotAndChangeWrapsWithinItemSlotsWhenTheStateAllows()
    {
        StartArea();
        Items.PickUpItem(UsableItemProvider.JUMP);
        // Changing from slot 0 makes slot 1 current.
        Press(KeyCode.V);
        Assert.Equal(1, Items.currentItem);
        Items.PickUpItem(UsableItemProvider.CAPE);
        Items.PickUpItem(UsableItemProvider.ONE_STOMP);
        // A pickup into an occupied current slot replaces it, so ONE_STOMP overwrites CAPE. The
        // string has one line per slot, empty lines for empty slots.
        Assert.Equal("jump\nonestomp\n\n", Items.GetItemsString());
        Press(KeyCode.V);
        Assert.Equal(UsableItemProvider.JUMP, Items.ActiveItem());

        // With X held the player's state refuses item input, so V leaves the slot at 0 and C does
        // not spend the jump.
        Input.SetKey(KeyCode.X, true);
        Engine.Step();
        Press(KeyCode.V);
        Press(KeyCode.C);
        Assert.Equal(0, Items.currentItem);
        Assert.True(Items.HasItem(UsableItemProvider.JUMP));
    }

    [Fact]
    public void AirDashWaitsOutAShortPauseThenDashesAndTheJetpackLifts()
    {
        StartArea();
        Items.PickUpItem(UsableItemProvider.AIR_DASH);
        // Air dash pauses first: x is unchanged at 0.2 seconds, has moved more than 20 units by
        // 0.4, and the item is not used up.
        Press(KeyCode.C);
        float x = Player.transform.position.x;
        Wait(0.2f);
        Assert.Equal(x, Player.transform.position.x);
        Wait(0.2f);
        Assert.True(Player.transform.position.x > x + 20);
        Assert.True(Items.HasItem(UsableItemProvider.AIR_DASH));

        Wait(1f);
        // The jetpack lifts the player on the same step as the key press.
        Items.PickUpItem(UsableItemProvider.JETPACK);
        float y = Player.transform.position.y;
        Press(KeyCode.C);
        Assert.True(Player.transform.position.y > y + 1);
    }

    [Fact]
    public void SwordSwipeHitsWithinReachAndAxesFlyUpAndForward()
    {
        StartArea();
        // Placed within the swipe's reach, so the enemy must lose life within 0.1 seconds.
        Player.MovePosition(new Vector3(120, 12));
        Wait(0.1f);
        Items.PickUpItem(UsableItemProvider.SWORD_SWIPE);
        Press(KeyCode.C);
        Wait(0.1f);
        Assert.True(Enemy.life < 2);

        Wait(1.5f);
        Player.MovePosition(new Vector3(-100, 12));
        Wait(0.1f);
        Items.PickUpItem(UsableItemProvider.THROW_AXES);
        Press(KeyCode.C);
        var axe = Find<LinearProjectile>().transform;
        Vector3 start = axe.position;
        Wait(0.1f);
        // The axe must rise by more than twice its forward travel less one unit; for example, 5
        // units forward needs more than 9 up.
        Assert.True(axe.position.x > start.x && axe.position.y > start.y + 2 * (axe.position.x - start.x) - 1);
    }

    [Fact]
    public void DropChartDrawsFromTheWeightedPoolAndGivesPotionsAtLowHp()
    {
        // No scene is loaded here; the fixed seed makes the draws repeat on every run.
        StateDispatcher.Preload();
        Random.InitState(7);
        // The weighted pool holds 45 entries, five of them sword swipes, and each ordinary draw
        // removes one entry.
        Assert.Equal(45, Items.allotedItemDrops.Count);
        Assert.Equal(5, Items.allotedItemDrops.Count(i => i == UsableItemProvider.SWORD_SWIPE));
        string drop = Items.DropChartItem("negajail");
        Assert.Contains(drop, Items.itemsThatDrop);
        Assert.Equal(44, Items.allotedItemDrops.Count);

        // At 1 hp a draw can give a potion without taking from the pool, so after 30 draws the
        // pool has shrunk only by the non-potion draws.
        Attributes.SetIn("hp", 1);
        var drops = Enumerable.Range(0, 30).Select(i => Items.DropChartItem("negajail")).ToList();
        int potions = drops.Count(d => d == UsableItemProvider.HP_POTION);
        Assert.InRange(potions, 1, 29);
        Assert.Equal(44 - (30 - potions), Items.allotedItemDrops.Count);

        Assert.Contains(Items.DropRandomItem(), Items.usableItems.Keys);
        // Asking for three action items must give three distinct ones.
        Assert.Equal(3, Items.GetMulitpleRandomActionItems(3).Distinct().Count(i => Items.actionItems.Contains(i)));
        Assert.Contains(Items.GetRandomPassiveItem(), Items.passiveItems);
    }

    [Fact]
    public void TimersFireOnceAfterTheirWaitAndGreedLengthensThem()
    {
        StateDispatcher.Preload();
        // A bare component on a new object, with no scene; onDone receives the id passed to
        // StartTimer.
        var behavior = new GameObject("Timers").AddComponent<UsableItemBehavior>();
        var fired = new System.Collections.Generic.List<int>();
        behavior.onDone = fired.Add;
        behavior.StartTimer(0.5f, 7);
        // A 0.5-second timer has not fired at exactly 0.5 seconds, fires by 0.6, and does not fire
        // again.
        Wait(0.5f);
        Assert.Empty(fired);
        Wait(0.1f);
        Assert.Equal(new[] { 7 }, fired);
        Wait(1f);
        Assert.Single(fired);

        // With greed the same 0.5-second timer has not fired at 0.8 but has by 1.0, so greed adds
        // more than 0.3 and at most 0.5 seconds.
        StateDispatcher.playerUpgradeProvider.powerUpsProvider.GetPowerUp(new PowerUpRequestItem { name = "greed" });
        behavior.StartTimer(0.5f, 8);
        Wait(0.8f);
        Assert.Single(fired);
        Wait(0.2f);
        Assert.Equal(8, fired.Last());
    }

    [Fact]
    public void BoostTimeRunsOutWithASound()
    {
        StateDispatcher.Preload();
        // Effects live in runtimeEffectItems by name. One inserted with 0.5 seconds left is active
        // at 0.3 and off by 0.6, with exactly one ItemDurationDone sound.
        Items.runtimeEffectItems["boost"] = new EffectItemContainer("boost") { active = true, timeLeft = 0.5f };
        Wait(0.3f);
        Assert.True(Items.IsEffectActive("boost"));
        Wait(0.3f);
        Assert.False(Items.IsEffectActive("boost"));
        Assert.Single(StateDispatcher.audioManager.oneShots, "ItemDurationDone");
    }
}
