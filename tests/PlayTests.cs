/*
 * Plays the area scene through the player controller: running, jumps, punching, wall grabs, hurt
 * and stun, the cape, enemies, pickups and the HUD. Each test starts FullAreaGenerator and lets it
 * settle for 0.3 seconds. It then feeds keys or places bodies with MovePosition and advances time
 * with Wait or Engine.Step. Outcomes are read from the player's state name and position, the enemy
 * in GameLoop's obstacles, the shared attributes and the HUD adapter.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    static PlayerController Player => StateDispatcher.gameLoop.playerController;
    static ArcadeBody Enemy => Find<GameLoop>().obstacles.First(b => b.gameObject.name == "Enemy");

    static void StartArea()
    {
        Start("FullAreaGenerator");
        Wait(0.3f);
    }

    /// <summary>
    /// Steps the engine and returns the highest y reached before the player stands again. At least
    /// five steps are taken so that a jump still on the ground is not taken as landed. At most 150
    /// steps are taken, in case the player never lands.
    /// </summary>
    static float HighestUntilLanded()
    {
        float peak = Player.transform.position.y;
        for (int i = 0; i < 150 && (i < 5 || Player.currentState != "OnGroundState"); i++)
        {
            Engine.Step();
            peak = Mathf.Max(peak, Player.transform.position.y);
        }
        return peak;
    }

    [Fact]
    public void PlayerRunsAndJumpsHigherWhileJumpIsHeld()
    {
        StartArea();
        Assert.Equal("OnGroundState", Player.currentState);
        Hold(KeyCode.LeftArrow, 0.5f);
        // Half a second running left moves the player 40 to 60 units from x 0 and flips the sprite
        // group to face left.
        Assert.InRange(Player.transform.position.x, -60f, -40f);
        Assert.Equal(-1f, Player.spriteGroup.transform.localScale.x);

        Press(KeyCode.Z);
        float tapped = HighestUntilLanded();
        // Holding Z through the second jump must peak more than 20 units above the tapped jump,
        // and both end back at y 12.
        Input.SetKey(KeyCode.Z, true);
        float held = HighestUntilLanded();
        Input.SetKey(KeyCode.Z, false);
        Assert.True(held > tapped + 20, $"held {held}, tapped {tapped}");
        Assert.Equal(12f, Player.transform.position.y, 2);
    }

    [Fact]
    public void AJumpInTheAirSpendsTheChargeThatLandingGivesBack()
    {
        StartArea();
        Press(KeyCode.Z);
        Wait(0.2f);
        // The press in the air spends the only charge, leaving 0, and still lifts the player. A
        // further press only falls, and landing gives one charge back.
        Press(KeyCode.Z);
        Assert.Equal(0, Player.jumpCharges);
        float y = Player.transform.position.y;
        Wait(0.1f);
        Assert.True(Player.transform.position.y > y);
        Wait(0.2f);
        Press(KeyCode.Z);
        Assert.Equal("FallState", Player.currentState);
        HighestUntilLanded();
        Assert.Equal(1, Player.jumpCharges);
    }

    [Fact]
    public void ThePunchHitsOnlyFromItsHitFrameUntilItEnds()
    {
        StartArea();
        Input.SetKey(KeyCode.X, true);
        // The punch state starts within 0.06 seconds but hits only from 0.16. Half a second after
        // release the hit check is off and the player stands again.
        Wait(0.06f);
        Assert.Equal("AttackState", Player.currentState);
        Assert.False(Player.checkHit);
        Wait(0.1f);
        Assert.True(Player.checkHit);
        Input.SetKey(KeyCode.X, false);
        Wait(0.5f);
        Assert.False(Player.checkHit);
        Assert.Equal("OnGroundState", Player.currentState);
    }

    [Fact]
    public void WallIsGrabbedWhenPressedTowardAndLeftWhenPressedAway()
    {
        StartArea();
        // The player starts 22 units right of the wall at x -212; holding left through the jump
        // must reach the grab within 30 steps.
        Player.MovePosition(new Vector3(-190, 12));
        Wait(0.1f);
        Input.SetKey(KeyCode.LeftArrow, true);
        Press(KeyCode.Z);
        for (int i = 0; i < 30 && Player.currentState != "GrabWallState"; i++)
            Engine.Step();
        Input.SetKey(KeyCode.LeftArrow, false);
        Assert.Equal("GrabWallState", Player.currentState);
        Assert.Equal(-212f, Player.transform.position.x, 1);
        Assert.True(Player.transform.position.y > 12);
        Wait(0.15f);
        Assert.Equal("GrabWallState", Player.currentState);
        // Pressing away for 0.1 seconds drops the player off the wall into a fall.
        Hold(KeyCode.RightArrow, 0.1f);
        Assert.Equal("FallState", Player.currentState);
        Assert.True(Player.transform.position.x > -211);
    }

    [Fact]
    public void HurtLocksOtherStatesThenTheStunWearsOff()
    {
        StartArea();
        // At 0.2 seconds the stun refuses a change to falling. By 0.32 the fall is allowed while
        // the stun lasts, and by 0.82 the stun is over and the red tint is back to white.
        Player.ToHurtState();
        Assert.True(Player.stillStunned);
        Assert.Equal(Color.red, Player.tkSprite.color);
        Wait(0.2f);
        Player.ToFallState();
        Assert.Equal("OnGroundState", Player.currentState);
        Wait(0.12f);
        Player.ToFallState();
        Assert.Equal("FallState", Player.currentState);
        Assert.True(Player.stillStunned);
        Wait(0.5f);
        Assert.False(Player.stillStunned);
        Assert.Equal(Color.white, Player.tkSprite.color);
    }

    [Fact]
    public void TheCapeGlidesWhenNoChargeIsLeft()
    {
        StartArea();
        // With the cape and no jump charges, holding jump in the air keeps the fall speed at
        // exactly -35.
        StateDispatcher.playerUpgradeProvider.powerUpsProvider.GetPowerUp(new PowerUpRequestItem { name = "plumbercape" });
        Player.MovePosition(new Vector3(0, 150));
        Wait(0.1f);
        Attributes.SetIn("jumpCharges", 0);
        Input.SetKey(KeyCode.Z, true);
        Wait(0.3f);
        Assert.Equal(-35f, Player.velocity.y);
    }

    [Fact]
    public void PunchingAnEnemyHurtsStunsAndKnocksItBackUntilItRecovers()
    {
        StartArea();
        bool recovered = false;
        // The callback records when the stun ends. A punch from x 130 leaves the enemy 1 life,
        // stuns it and knocks it past x 160. After it recovers, it stays where it is.
        Enemy.onRecoverStun = () => recovered = true;
        Player.MovePosition(new Vector3(130, 12));
        Hold(KeyCode.X, 0.2f);
        Assert.Equal(1, Enemy.life);
        Assert.True(Enemy.isStunned());
        Wait(0.2f);
        Assert.True(Enemy.transform.position.x > 160);
        Wait(1.2f);
        Assert.True(recovered);
        Assert.False(Enemy.isStunned());
        float x = Enemy.transform.position.x;
        Wait(1f);
        Assert.Equal(x, Enemy.transform.position.x);
    }

    [Fact]
    public void AnEnemyFallsToTheGroundDiesWithKnockbackAndLootAndIsCleanedUp()
    {
        StartArea();
        var loop = Find<GameLoop>();
        var enemy = Enemy;
        // Dropped from y 60, the enemy lands at y 8 within a second.
        enemy.MovePosition(new Vector3(300, 60));
        Wait(1f);
        Assert.True(enemy.isGrounded);
        Assert.Equal(8f, enemy.transform.position.y, 1);
        enemy.ChangeFacing(1);
        Assert.Equal(1f, enemy.spriteGroup.transform.localScale.x);

        // Two damage kills the enemy and drops 0 to 4 pickups. By 0.2 seconds it is inactive and
        // out of obstacles, and its kill sound has played.
        int loot = loop.consumables.Count;
        enemy.TakeDamage(2);
        Assert.InRange(loop.consumables.Count - loot, 0, 4);
        Wait(0.2f);
        Assert.True(enemy.isDead);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.DoesNotContain(enemy, loop.obstacles);
        Assert.Contains("EnemyKill", StateDispatcher.audioManager.oneShots);

        var pickup = loop.consumables.Last();
        // HardKill takes a pickup out of consumables at once.
        pickup.HardKill();
        Assert.DoesNotContain(pickup, loop.consumables);
    }

    [Fact]
    public void PickupsAreCollectedByTouchAndStompingBouncesOff()
    {
        StartArea();
        // Running right for a second collects every pickup on the way, bringing cash to 5100 and
        // gems to 1.
        Hold(KeyCode.RightArrow, 1f);
        Assert.Equal(5100, Attributes.Cash);
        Assert.Equal(1, Attributes.Gems);
        Assert.Empty(Find<GameLoop>().consumables);

        // Dropping onto the enemy from above bounces off it, takes one life and costs no hp.
        Player.MovePosition(new Vector3(150, 40));
        Wait(0.2f);
        Assert.Equal("BounceOffState", Player.currentState);
        Assert.Equal(1, Enemy.life);
        Assert.Equal(5, Attributes.hp);
    }

    [Fact]
    public void TouchingAnEnemyHurtsAndTheLastHpCostsALifeOrTheGame()
    {
        StartArea();
        // A touch costs one hp, and the following 0.3 seconds cost none.
        Player.MovePosition(new Vector3(140, 12));
        Wait(0.1f);
        Assert.Equal(4, Attributes.hp);
        Wait(0.3f);
        Assert.Equal(4, Attributes.hp);

        // At 1 hp a touch costs a life. Play resumes through the life-loss and announcer scenes
        // with 2 lives and hp back at 5. With one life left, the same touch ends the game.
        Attributes.SetIn("hp", 1);
        Wait(1f);
        Assert.Equal("LifeLossScene", Scene);
        Wait(2f);
        Assert.Equal("Mobile_AreaAnnouncer", Scene);
        Wait(1.4f);
        Assert.Equal("FullAreaGenerator", Scene);
        Assert.Equal(2, Attributes.GetRuntimeValue("lives"));
        Assert.Equal(5, Attributes.hp);

        Attributes.SetIn("lives", 1);
        Attributes.SetIn("hp", 1);
        Player.MovePosition(new Vector3(140, 12));
        Wait(0.1f);
        Assert.Equal("Mobile_GameOverScene", Scene);
    }

    [Fact]
    public void TheHudRedrawsOnStatChangesAndThePauseTextShowsItemAndStage()
    {
        StartArea();
        var hud = Find<UIAdapter>();
        // After the level-up six chunks show, and 3 hp fills three of them.
        Attributes.LevelUp("hp");
        Attributes.SetIn("hp", 3);
        Assert.Equal("###---", string.Concat(hud.lifeChunksInOrder.Where(c => c.gameObject.activeSelf)
            .Select(c => c.lifeRed.spriteName == "HpPiece" ? "#" : "-")));
        // Cash shows with two digits. Lives show one less than the stored value, and one gem
        // scales the gem sprite to half height.
        Attributes.Cash = 7;
        Assert.Equal("x07", hud.cashCount.text);
        Attributes.SetIn("lives", 3);
        Assert.Equal("Lives x2", hud.livesLeft.text);
        Attributes.Gems = 1;
        Assert.Equal(0.5f, hud.gemCountSprite.transform.localScale.y);
        Attributes.SetIn("jumpCharges", 0);
        Assert.DoesNotContain(hud.jumpChargesObjects, o => o.activeSelf);

        StateDispatcher.usableItemProvider.PickUpItem(UsableItemProvider.JUMP);
        Assert.StartsWith("jump\n", hud.currentItem.text);
        Assert.Equal("ItemAction", hud.itemIcon.spriteName);
        StateDispatcher.playerUpgradeProvider.powerUpsProvider.GetPowerUp(new PowerUpRequestItem { name = "greed" });
        Assert.Equal("Greed", hud.powerUps.text);

        // Pausing shows the held item's name and description and the area name.
        Press(KeyCode.Escape);
        Assert.Equal("jump - Get an additional jump", hud.itemInfo.text);
        Assert.Equal("NegaJailAreaOne", hud.areaName.text);
    }
}
