/*
 * Covers the screens around play and the moves between scenes. Title, story, announcer, life-loss,
 * game-over and results scenes are started with Start and driven by keys or taps. The checks read
 * text colours, the active scene name, and the recorded URL and quit flag. The remaining tests
 * call GameModeProvider directly after Preload, setting currentStage and gems to choose which
 * scene ClearArea or the other moves load.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuAndFlowTests : GameTest
{
    [Fact]
    public void TitleScreenMovesTheHighlightWithWrapAndStartsTheGame()
    {
        Start("TitleScreen");
        // Red marks the highlighted entry and white the others; Return replaces the press-start
        // text with the menu.
        Assert.Equal(Color.red, Text("Press Start").color);
        Press(KeyCode.Return);
        Assert.Null(Text("Press Start"));
        Assert.Equal(Color.red, Text("Start Game").color);
        // Up from Start Game wraps to Quit, and S moves down and wraps back to Start Game.
        Press(KeyCode.UpArrow);
        Assert.Equal(Color.red, Text("Quit").color);
        Assert.Equal(Color.white, Text("Start Game").color);
        Press(KeyCode.S);
        Assert.Equal(Color.red, Text("Start Game").color);
        Press(KeyCode.Z);
        Assert.Equal("IntroScene", Scene);
    }

    [Fact]
    public void TitleScreenQuitsMutesSwapsTheCursorAndOpensLinks()
    {
        Start("TitleScreen");
        Press(KeyCode.M);
        Assert.True(StateDispatcher.audioManager.muted);
        // Hovering Buy sets the cursor named HappyCursor, and leaving it sets the cursor back to
        // null.
        var buy = Engine.Objects.First(g => g.name == "Buy").GetComponent<tk2dUIHoverItem>();
        buy.SetHover(true);
        Assert.Equal("HappyCursor", Cursor.current.name);
        buy.SetHover(false);
        Assert.Null(Cursor.current);
        Tap("Twitter");
        Assert.Equal("https://social.example/studio-account", Application.lastOpenedURL);
        Tap("Buy");
        Assert.Equal("https://store.example/ultra-zultra", Application.lastOpenedURL);
        // The menu has three entries, so two downs from Start Game reach Quit.
        Press(KeyCode.Z);
        Press(KeyCode.DownArrow);
        Press(KeyCode.DownArrow);
        Press(KeyCode.Z);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void MobileTitlePansTheCameraOnTheFirstKeyAndStarts()
    {
        Start("Mobile_TitleScreen", true);
        var camera = Find<tk2dCamera>().transform;
        // The camera starts 300 units up; the first key starts a pan that is part way down at 0.6
        // seconds and at the origin by 1.3.
        Assert.Equal(new Vector3(0, 300, -10), camera.position);
        Press(KeyCode.X);
        Wait(0.6f);
        Assert.InRange(camera.position.y, 1f, 299f);
        Wait(0.7f);
        Assert.Equal(new Vector3(0, 0, -10), camera.position);
        Tap("Buy");
        Assert.Equal("https://game-studio.example/ultra-zultra", Application.lastOpenedURL);
        Tap("Start");
        Assert.Equal("Mobile_IntroScene", Scene);
    }

    [Fact]
    public void StoryWaitsForItsDelayThenGoesToPlayOrToTheTitle()
    {
        Start("IntroScene");
        // A key before the delay neither leaves the scene nor shows the prompt; after 1.5 seconds
        // the prompt shows and the next key starts play.
        Press(KeyCode.X);
        Assert.Equal("IntroScene", Scene);
        Assert.Null(Text("Continue"));
        Wait(1.5f);
        Assert.Equal("Press any key", Text("Continue").text);
        Press(KeyCode.X);
        Assert.Equal("Mobile_AreaAnnouncer", Scene);
        // Starting play picks the run's seed from this fixed list.
        Assert.Contains(StateDispatcher.randomSeed, new[] { 465, 456498, 1545, 2, 8984, 4895, 1651, 333, 8748 });

        SceneManager.LoadScene("OutroScene");
        Wait(1.6f);
        Assert.Equal(AudioManager.SAYBYELULLYBY, StateDispatcher.audioManager.currentSong);
        Press(KeyCode.Return);
        Assert.Equal("TitleScreen", Scene);
    }

    [Fact]
    public void AnnouncersNameTheStageAndClearTheAreaOnceAfterTheirTime()
    {
        Start("Mobile_AreaAnnouncer");
        // The stage name text ends with a space. The announcer is still up at 1.2 seconds and has
        // loaded the area by 1.4.
        Assert.Equal("Nega Jail Area One ", Text("AreaName").text);
        Wait(1.2f);
        Assert.Equal("Mobile_AreaAnnouncer", Scene);
        Wait(0.2f);
        Assert.Equal("FullAreaGenerator", Scene);

        SceneManager.LoadScene("HallAnnouncer");
        Wait(1.4f);
        Assert.Equal("MidHall", Scene);
        // Clearing the hall announcer raises the stage to 1 and records the 650 stage bonus.
        Assert.Equal(1, StateDispatcher.gameModeProvider.currentStage);
        Assert.Equal(650, StateDispatcher.resultsProvider.scoreCategories[ResultsProvider.STAGE_BONUS]);
    }

    /// <summary>
    /// Each row gives the scene, stage and gem count before ClearArea, and the scene it must load.
    /// Stage 2 leads to the boss scene, and stage 11 to the final area or the outro. In MidHall two
    /// gems lead to the power-up shop, while one gem does not.
    /// </summary>
    [Theory]
    [InlineData("AreaAnnouncer", 0, 0, "FullAreaGenerator")]
    [InlineData("AreaAnnouncer", 2, 0, "JacoBossScene")]
    [InlineData("AreaAnnouncer", 11, 0, "FinalArea")]
    [InlineData("HallAnnouncer", 11, 0, "OutroScene")]
    [InlineData("MidHall", 1, 2, "Mobile_PowerUpScene")]
    [InlineData("MidHall", 1, 1, "AreaAnnouncer")]
    [InlineData("Mobile_PowerUpScene", 1, 0, "AreaAnnouncer")]
    [InlineData("Tutorial", 0, 0, "AreaAnnouncer")]
    [InlineData("JacoBossScene", 2, 0, "HallAnnouncer")]
    public void ClearAreaLoadsTheNextSceneForEachKindOfScene(string from, int stage, int gems, string next)
    {
        StateDispatcher.Preload();
        SceneManager.LoadScene(from);
        StateDispatcher.gameModeProvider.currentStage = stage;
        Attributes.Gems = gems;
        StateDispatcher.gameModeProvider.ClearArea();
        Assert.Equal(next, Scene);
        // Clearing the hall at stage 11 ends the run, so the stage goes back to 0.
        if (from == "HallAnnouncer")
            Assert.Equal(0, StateDispatcher.gameModeProvider.currentStage);
        // Tutorial stores the first area as the next scene.
        if (from == "Tutorial")
            Assert.Equal("NegaJailAreaOne", StateDispatcher.gameModeProvider.nextScene);
    }

    [Fact]
    public void HubMovesLoadTheirScenes()
    {
        StateDispatcher.Preload();
        var modes = StateDispatcher.gameModeProvider;
        modes.currentStage = 3;
        // A death goes to the life-loss scene and records the stage 3 area as nextScene, which
        // ReturnToPlay then reaches through the announcer.
        modes.PlayerDeathRestart();
        Assert.Equal("LifeLossScene", Scene);
        Assert.Equal("AviaryAreaOne", modes.nextScene);
        modes.ReturnToPlay();
        Assert.Equal("Mobile_AreaAnnouncer", Scene);
        int loads = 0;
        // Counting loads from here shows that ToGameOver loads exactly one scene.
        SceneManager.sceneLoaded += (scene, mode) => loads++;
        modes.ToGameOver();
        Assert.Equal("Mobile_GameOverScene", Scene);
        Assert.Equal(1, loads);
        Assert.Equal(0, modes.currentStage);
        modes.ReturnToTitleScreen();
        Assert.Equal("Mobile_TitleScreen", Scene);
        modes.ToUpgradeShop();
        Assert.Equal("UpgradeShop", Scene);
        modes.currentStage = 5;
        modes.RestartNormalMode();
        Assert.Equal("FullAreaGenerator", Scene);
        Assert.Equal(0, modes.currentStage);
    }

    [Fact]
    public void LifeLossCountsDownALifeThenReturnsToPlay()
    {
        Start("LifeLossScene");
        // The count drops from 3 to 2 within half a second, and play resumes by 1.5 seconds.
        Assert.Equal("Lives x 3", Text("LivesLeft").text);
        Wait(0.5f);
        Assert.Equal("Lives x 2", Text("LivesLeft").text);
        Wait(1f);
        Assert.Equal("Mobile_AreaAnnouncer", Scene);
    }

    [Fact]
    public void GameOverPicksWithWrapAndRetriesOrGivesUp()
    {
        Start("Mobile_GameOverScene", true);
        // With two entries, up and down each move between Retry and GiveUp, and the animation clip
        // changes to match.
        Attributes.SetIn("hp", 0);
        Press(KeyCode.UpArrow);
        Assert.Equal(Color.red, Text("GiveUp").color);
        Assert.Equal("Hurt", Find<GameOverRoot>().tk2dAnimator.CurrentClip.name);
        Press(KeyCode.DownArrow);
        Assert.Equal(Color.red, Text("Retry").color);
        Assert.Equal("TryingToGetUp", Find<GameOverRoot>().tk2dAnimator.CurrentClip.name);
        Press(KeyCode.Z);
        Assert.Equal("FullAreaGenerator", Scene);
        // Retry brings hp back from 0 to 5.
        Assert.Equal(5, Attributes.hp);

        SceneManager.LoadScene("Mobile_GameOverScene");
        // The step gives the freshly loaded scene a frame before input.
        Engine.Step();
        Press(KeyCode.DownArrow);
        Press(KeyCode.Return);
        Assert.Equal("Mobile_TitleScreen", Scene);

        SceneManager.LoadScene("Mobile_GameOverScene");
        Engine.Step();
        Tap("TryAgain");
        Assert.Equal("FullAreaGenerator", Scene);
        SceneManager.LoadScene("MidHall");
        // Showing an ad leaves the active scene unchanged.
        StateDispatcher.adManager.ShowAd();
        Assert.Equal("MidHall", Scene);
        SceneManager.LoadScene("Mobile_GameOverScene");
        Engine.Step();
        Tap("ToTitleScreen");
        Assert.Equal("Mobile_TitleScreen", Scene);
    }

    [Fact]
    public void ResultsShowRoundedBonusesCreditSkillPointsAndRestartOnJump()
    {
        StateDispatcher.Preload();
        StateDispatcher.resultsProvider.AddStageBonus("NegaJailAreaOne");
        StateDispatcher.resultsProvider.AddRegularBonus(12.1f);
        StateDispatcher.resultsProvider.AddCashBonus(400);
        Start("Results");
        // The skill total is the sum of the shown bonuses, 650 + 12.1 + 1000 = 1662.1, scaled by a
        // factor between 1.1 and 1.4. The regular bonus of 12.1 shows rounded up to 13, and the
        // cash bonus of 400 shows as 1000.
        float total = StateDispatcher.resultsProvider.scoreCategories[ResultsProvider.SKILL_TOTAL];
        Assert.InRange(total, 1662.1f * 1.1f, 1662.1f * 1.4f);
        Assert.StartsWith("650\n13\n1000\n", Text("ResultsNumbers").text);
        Assert.Equal(Mathf.Ceil(total), Attributes.GetRuntimeValue("skillpoints"));
        // Z right away is ignored. After 2.3 seconds X restarts, and the skill points credited on
        // entry are not credited again.
        Press(KeyCode.Z);
        Assert.Equal("Results", Scene);
        Wait(2.3f);
        Press(KeyCode.X);
        Assert.Equal("FullAreaGenerator", Scene);
        Assert.Equal(Mathf.Ceil(total), Attributes.GetRuntimeValue("skillpoints"));
    }
}
