/*
 * Runs a story screen. After delay seconds it shows a continue prompt, then on Accept or any key
 * it routes by endType. "Game" picks a seed from a fixed list and returns to play; "GameOver"
 * loads the title scene. In GameOver mode, Start also plays a farewell song after clearing the
 * music state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using InControl;

public class StoryRootComponent : MonoBehaviour
{
    public TitleScreenKeyActions titleScreenActionKeys;

    public tk2dTextMesh continueButton;

    public float delay;

    public string endType;

    private float timer;

    private bool skipped;

    void Start()
    {
        skipped = false;
        timer = 0;
        continueButton.gameObject.SetActive(false);

        // A new InControlManager is created from Resources every time this screen starts.
        Instantiate<InControlManager>(Resources.Load<InControlManager>("UI/InControlUI/InControl"));
        titleScreenActionKeys = TitleScreenKeyActions.CreateWithDefaultBindings();

        StateDispatcher.audioManager.ClearMusicState();
        if(endType == "GameOver")
        {
            StateDispatcher.audioManager.ForcePlaySong(AudioManager.SAYBYELULLYBY);
        }
    }

    void Update()
    {
        // The prompt reacts only after timer passes delay and before skipped is set. Once skipped,
        // the else branch runs and only the timer keeps growing.
        if (timer > delay && !skipped)
        {
            continueButton.gameObject.SetActive(true);
            if (titleScreenActionKeys.Accept.WasPressed
                || Input.anyKeyDown)
            {
                ReRoute();
            }
        }
        else
        {
            timer += Time.deltaTime;
        }
    }

    public void ReRoute()
    {
        // Any other endType does nothing, but still sets skipped, so input stops being read.
        if(endType == "Game") { StartGame(); }
        else if(endType == "GameOver"){ SceneManager.LoadScene("TitleScreen"); }
        skipped = true;
    }

    void StartGame()
    {
        List<int> seeds = new List<int>
        {
            465, 456498, 1545, 2, 8984, 4895, 1651, 333, 8748
        };

        // Random.Range with int bounds excludes the upper bound, giving an index from 0 to 8, so
        // any of the nine seeds can be chosen.
        StateDispatcher.randomSeed =
            seeds
                [
                UnityEngine.Random.Range(0, seeds.Count)
                ];

        StateDispatcher.gameModeProvider.ReturnToPlay();
    }
}
