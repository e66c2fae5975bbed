using System;
using UnityEngine;

/// <summary>
/// Static hub through which every script reaches the shared services and the game loop's time values.
/// </summary>
public static class StateDispatcher
{
    public static GameLoop gameLoop;
    public static AudioManager audioManager;
    public static GameModeProvider gameModeProvider;
    public static PlayerUpgradeProvider playerUpgradeProvider;
    public static UsableItemProvider usableItemProvider;
    public static ResultsProvider resultsProvider;
    public static AdManager adManager;
    public static VirtualController virtualController;

    public static int randomSeed;

    // Kept by the game loop each fixed step.
    public static float timeStep;
    public static float scaledtimeStep;
    public static float fixedElapsedTime;

    /// <summary>
    /// Makes the services once; later calls keep the existing ones, so progress survives a return
    /// to the title screen.
    /// </summary>
    public static void Preload()
    {
        if (gameModeProvider != null)
            return;

        audioManager = new AudioManager();
        virtualController = new VirtualController();
        adManager = new AdManager();
        playerUpgradeProvider = new PlayerUpgradeProvider();
        usableItemProvider = new UsableItemProvider();
        resultsProvider = new ResultsProvider();
        gameModeProvider = new GameModeProvider();
    }

    /// <summary>
    /// For scenes that can start on their own: makes sure the services exist.
    /// </summary>
    public static void Init()
    {
        Preload();
    }

    public static void RestartGame()
    {
        ResetSystems();
        gameModeProvider.RestartNormalMode();
    }

    public static void ResetSystems()
    {
        playerUpgradeProvider.SoftReset();
        usableItemProvider.SoftReset();
        resultsProvider.SoftReset();
    }

    public static void AddOnPlayerStatListener(Action<string> listener)
    {
        playerUpgradeProvider.attributeProvider.onAttributeChange += listener;
    }

    /// <summary>
    /// Spawns that many loot pickups at the position, cash and gems in turn, side by side, popping up.
    /// </summary>
    public static void DropLoot(Vector3 position, int amount, float depth)
    {
        for (int i = 0; i < amount; i++)
        {
            string key = i % 2 == 0 ? "cash" : "activeGems";
            GameObject go = new GameObject(key == "cash" ? "Cash" : "Gem");
            go.SetActive(false);
            go.transform.position = new Vector3(position.x + 10 * i, position.y, depth);

            ArcadeBody loot = go.AddComponent<ArcadeBody>();
            loot.isConsumable = true;
            loot.gravity = 800f;
            loot.collisionBox = go.AddComponent<BoxCollisionMask>();
            loot.collisionBox.size = new Vector2(8, 8);
            loot.onDead = () =>
            {
                playerUpgradeProvider.attributeProvider.IncreaseRValue(key, key == "cash" ? 100 : 1);
                audioManager.PlayOneShot("Pickup");
                loot.HardKill();
            };
            go.SetActive(true);
            loot.velocity = new Vector3(0, 150f);
        }
    }
}
