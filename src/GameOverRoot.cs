/*
 * Runs a two-choice game-over menu (retry or give up) using the title-screen key bindings. Start
 * creates an input manager and an ordered option list. Each Update moves and wraps the highlight,
 * recolors the options and plays a pose for the highlighted choice. Accept then either restarts
 * the game, or resets systems and returns to the title screen. TryAgain sends retry through an ad:
 * ContinueToGame is subscribed to ad completion and unsubscribes itself before restarting.
 * ToTitleScreen repeats the give-up branch for callers outside Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using InControl;

public class GameOverRoot : MonoBehaviour
{
    public tk2dTextMesh retry;
    public tk2dTextMesh giveUp;
    public TitleScreenKeyActions titleScreenKeyActions;
    public SpriteRenderer selector;
    public tk2dSpriteAnimator tk2dAnimator;
    InControlManager inco;

    List<tk2dTextMesh> options;
    int currentOption;

    void Start()
    {
        inco = Instantiate<InControlManager>(Resources.Load<InControlManager>("UI/InControlUI/InControl"));
        // With fixed update off, the instantiated manager updates input on the regular update,
        // where Update reads WasPressed.
        inco.useFixedUpdate = false;
        titleScreenKeyActions = TitleScreenKeyActions.CreateWithDefaultBindings();

        // The list order fixes what each index means: 0 is retry and 1 is give up. The checks
        // below rely on this.
        options = new List<tk2dTextMesh>();
        options.Add(retry);
        options.Add(giveUp);
        currentOption = 0;
    }
	
	void Update ()
    {
        bool hasSelected = false;

        bool up = titleScreenKeyActions.Move.Up.WasPressed;
        bool down = titleScreenKeyActions.Move.Down.WasPressed;
        bool start = titleScreenKeyActions.Accept.WasPressed;

        // hasSelected records that the highlight moved, so colors and poses refresh only on a
        // press.
        if (down || up)
        {
            hasSelected = true;
        }

        if (up)
        {
           currentOption--;
        }
        else if (down)
        {
            currentOption++;
        }

        if (hasSelected)
        {
            for (int i = 0; i < options.Count; i++)
            {
                options[i].color = Color.white;
            }

            // Mathf.Repeat wraps the index. Pressing up from 0 gives -1, which becomes 1. Pressing
            // down from 1 gives 2, which becomes 0.
            currentOption = (int)Mathf.Repeat(currentOption, options.Count);
            selector.transform.position = options[currentOption].transform.position;
            options[currentOption].color = Color.red;

            if (currentOption == 0)
            {
                tk2dAnimator.Play("TryingToGetUp");

            }
            else
            {
                tk2dAnimator.Play("Hurt");
            }
        }

        // Accept uses currentOption even when nothing moved, so pressing it before any move
        // chooses retry.
        if (start)
        {
            if (currentOption == 0)
            {
                tk2dAnimator.Play("Punch");
                tk2dAnimator.Sprite.color = Color.white;
                StateDispatcher.RestartGame();
            }
            else
            {
                tk2dAnimator.Play("Death");
                tk2dAnimator.Sprite.color = Color.black;
                StateDispatcher.ResetSystems();
                StateDispatcher.gameModeProvider.ReturnToTitleScreen();
            }
        }
	}

    public void TryAgain()
    {
        // The handler is attached before ShowAd so it is in place when completion fires.
        StateDispatcher.adManager.onAdComplete += ContinueToGame;
        StateDispatcher.adManager.ShowAd();
    }

    public void ContinueToGame()
    {
        // Detaching first means a later ad completion cannot restart the game a second time.
        StateDispatcher.adManager.onAdComplete -= ContinueToGame;
        tk2dAnimator.Play("Punch");
        tk2dAnimator.Sprite.color = Color.white;
        StateDispatcher.RestartGame();
    }

    public void ToTitleScreen()
    {
        tk2dAnimator.Play("Death");
        tk2dAnimator.Sprite.color = Color.black;
        StateDispatcher.ResetSystems();
        StateDispatcher.gameModeProvider.ReturnToTitleScreen();
    }
}
