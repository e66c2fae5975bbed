/*
 * Drives the run's scene progression: the constructor spawns a persistent SceneLoader and points
 * at the first stage, and ClearArea is called whenever a scene ends to pick the next one from the
 * active scene's name and the stage index. currentStage indexes stagesLayout and is the shared
 * state that ClearArea, RunningRealisticMode and GetCurrentStage read or advance, while ToGameOver
 * and RestartNormalMode rewind it to 0. The remaining methods jump straight to fixed hub scenes.
 * Several transitions call StateDispatcher's audio manager, so it must exist before they run.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using DG.Tweening;
public class GameModeProvider
{

    //Controller of the different game scenes and loading them
    public string currentScene;
    public string midScene;
    public string nextScene;
    //API for scene loading
    public SceneLoader sceneLoader;
    //Current stage in game
    public int currentStage;
    //List of the stages to run through
    public string[] stagesLayout = {"NegaJailAreaOne", "NegaJailAreaTwo", "JacoBossScene", 
    "AviaryAreaOne", "AviaryAreaTwo", "AviaryAreaThree", "BirdroBossScene", "UltraLightAreaOne",
    "UltraLightAreaTwo", "UltraLightAreaThree", "PeakMasterBossScene", "FinalArea"};
    public GameModeProvider()
    {
        // The loader lives on its own GameObject, and DontDestroyOnLoad on the component keeps
        // that object alive when LoadScene replaces the scene, so later calls still have a target.
        GameObject sceneGo = new GameObject("SceneLoader");
        sceneLoader = sceneGo.AddComponent<SceneLoader>();
        //Keep it through scene changes
        GameObject.DontDestroyOnLoad(sceneLoader);
        //Reset stage currently
        currentStage = 0;
        nextScene = GetCurrentStage();
    }      
    public void ClearArea()
    {
        string sceneToLoad = "FullAreaGenerator";
        // Every DOTween tween is cleared before the switch so none keep running into the next
        // scene.
        DOTween.Clear(true);
        currentScene = SceneManager.GetActiveScene().name;
        nextScene = GetCurrentStage();

        // gameLoop can be null here, so consumables are only reset when one exists.
        if(StateDispatcher.gameLoop != null)
        {
            StateDispatcher.gameLoop.ResetConsumables();
        }

        // Branch order matters because these are substring tests: "HallAnnouncer" and "MidHall"
        // both contain "Hall", so the announcer test must come first, and prefixed names such as
        // "Mobile_PowerUpScene" still match "PowerUpScene".
        if(currentScene.Contains("HallAnnouncer"))
        {
            StateDispatcher.audioManager.PlayMidHall();
            // stagesLayout has 12 entries, so index 11 ("FinalArea") is the last; clearing it
            // loads the outro and rewinds to stage 0 instead of advancing past the end of the
            // array.
            if(currentStage == 11)
            {
                sceneToLoad = "OutroScene";
                currentStage = 0;
                nextScene = GetCurrentStage();
                Debug.Log("Finish game");
            }
            else
            {
                Debug.Log(stagesLayout[currentStage]);
                // The bonus is for the stage just cleared, before RunningRealisticMode moves on;
                // e.g. at stage 2 it is for "JacoBossScene" and the next stage becomes
                // "AviaryAreaOne".
                StateDispatcher.resultsProvider.AddStageBonus(stagesLayout[currentStage]);
                RunningRealisticMode();
                sceneToLoad = "MidHall";
            }
            
        }
        else if(currentScene.Contains("AreaAnnouncer"))
        {
            StateDispatcher.audioManager.PauseMusic();
            // Boss stages load their own scene by name, the last stage loads "FinalArea", and
            // ordinary stages share the generator scene.
            if(stagesLayout[currentStage].Contains("Boss"))
            {
                sceneToLoad = stagesLayout[currentStage];
            }
            else if(stagesLayout[currentStage] == "FinalArea")
            {
                sceneToLoad = "FinalArea";
            }
            else
            {
                sceneToLoad = "FullAreaGenerator";
            }
            StateDispatcher.audioManager.UpdateMusic(sceneToLoad);
        }
        else if(currentScene.Contains("PowerUpScene"))
        {
            StateDispatcher.audioManager.PauseMusic();
            sceneToLoad = "AreaAnnouncer";
        }
        else if(currentScene.Contains("Hall"))
        {
            // The power-up scene is offered only with at least 2 gems; otherwise the hall goes
            // straight to the area announcer.
            if(StateDispatcher.playerUpgradeProvider.attributeProvider.Gems >= 2f)
            {
                StateDispatcher.audioManager.PauseMusic();
                sceneToLoad = "Mobile_PowerUpScene";
            }
            else
            {
                StateDispatcher.audioManager.PauseMusic();
                sceneToLoad = "AreaAnnouncer";
            }
        }
        else if(currentScene.Contains("Tutorial"))
        {
            // The tutorial leads into the first stage by name without touching currentStage.
            nextScene = "NegaJailAreaOne";
            sceneToLoad = "AreaAnnouncer";
        }
        else
        {
            // Any other scene, such as a generated area, a boss scene or "FinalArea", counts as a
            // finished stage and goes to the hall announcer.
            StateDispatcher.audioManager.PauseMusic();
            sceneToLoad = "HallAnnouncer";
        }
        
        sceneLoader.LoadScene(sceneToLoad);
    }
    public string GetCurrentStage()
    {
        return stagesLayout[currentStage];
    }

    /// <summary>
    /// Rewinds to the first stage and loads the generator directly, skipping the announcer and hall
    /// scenes.
    /// </summary>
    public void RestartNormalMode()
    {
        currentStage = 0;
        sceneLoader.LoadScene("FullAreaGenerator");
    }

    //Hub Scenes

    public void ToGameOver()
    {
        currentStage = 0;
        sceneLoader.LoadScene("Mobile_GameOverScene");
    }
    public void ToUpgradeShop()
    {
        sceneLoader.LoadScene("UpgradeShop");
    }
    /// <summary>
    /// currentStage must be below 11 before this call so the index stays inside stagesLayout;
    /// ClearArea keeps this by handling stage 11 separately.
    /// </summary>
    public void RunningRealisticMode()
    {
        currentStage ++;
        nextScene = stagesLayout[currentStage];
    }

    /// <summary>
    /// currentStage is left unchanged, so nextScene still names the stage being played.
    /// </summary>
    public void PlayerDeathRestart()
    {
        nextScene = GetCurrentStage();
        string sceneToLoad = "LifeLossScene";
        DOTween.Clear(true);
        sceneLoader.LoadScene(sceneToLoad);
        StateDispatcher.audioManager.UpdateMusic(sceneToLoad);
    }
    public void ReturnToPlay()
    {
       StateDispatcher.audioManager.PauseMusic();
       sceneLoader.LoadScene("Mobile_AreaAnnouncer");
    }
    public void ReturnToTitleScreen()
    {
        sceneLoader.LoadScene("Mobile_TitleScreen");
    }


}
