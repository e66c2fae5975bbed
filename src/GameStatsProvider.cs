using System.Collections.Generic;

/// <summary>
/// Fixed tables: the score of each stage and the item drop rates.
/// </summary>
public static class GameStatsProvider
{
    // One entry for every stage in GameModeProvider.stagesLayout.
    public static Dictionary<string, float> stagesScores = new Dictionary<string, float>
    {
        { "NegaJailAreaOne", 10 },
        { "NegaJailAreaTwo", 12 },
        { "JacoBossScene", 20 },
        { "AviaryAreaOne", 14 },
        { "AviaryAreaTwo", 16 },
        { "AviaryAreaThree", 18 },
        { "BirdroBossScene", 30 },
        { "UltraLightAreaOne", 20 },
        { "UltraLightAreaTwo", 22 },
        { "UltraLightAreaThree", 24 },
        { "PeakMasterBossScene", 40 },
        { "FinalArea", 50 }
    };

    // Drop rates in UsableItemProvider.itemsThatDrop order: swordswipe, giantpunch, throwaxes, jump,
    // airdash, jetpack, escapedoll, cashcharm, onestomp, cape, fastmove, punchslide.
    public static float[] negaJailItemDrop = new float[]
    {
        0.1f, 0.08f, 0.04f, 0.12f, 0.06f, 0.06f, 0.02f, 0.08f, 0.08f, 0.1f, 0.06f, 0.1f
    };
}
