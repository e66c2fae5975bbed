/*
 * Runs a mobile pause menu that persists across scene loads. Open hides the pause button, shows
 * the blocker and menu root, disables the virtual controls and rebuilds the power list. Close
 * reverses this, and shows the pause button only if the controls are not hidden. The main and
 * powers screens share one UI camera: switching copies the target's x and y into the camera
 * position and keeps its z. One prompt, filled by ViewItem or ViewPower, shows a title and a
 * description.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Mobile_PauseUI : MonoBehaviour
{
    public GameObject mainScreen;
    public GameObject powerScreen;
    public GameObject baseRoot;

    public GameObject prompter;
    public tk2dTextMesh titleLabel;
    public tk2dTextMesh descriptionLabel;

    public GameObject powersCollection;
    public List<PowerAdapter> powerButtons;

    public GameObject borderlessPauseButton;
    public Camera uiCam;

    public GameObject screenBlocker;


    void Start()
    {
        // Because the object survives scene loads, the closing steps below run once per instance,
        // not once per scene.
        DontDestroyOnLoad(gameObject);

        ClosePrompt();
        Close();

        // Close may have just shown the pause button, so it is hidden again at launch.
        borderlessPauseButton.gameObject.SetActive(false);
    }

	public void SetUpPowers()
    {
        // Passing true also finds inactive buttons, which is needed because every call hides them
        // all first.
        powerButtons = new List<PowerAdapter>(
            powersCollection.GetComponentsInChildren<PowerAdapter>(true));

        for(int i = 0; i < powerButtons.Count; i++)
        {
            powerButtons[i].gameObject.SetActive(false);
            powerButtons[i].pauseUI = this;
            // Each button is hidden, linked back to this menu and cleared of listeners before the
            // matching pass below.
            powerButtons[i].FlushListener();
		}

        List<string> keys = StateDispatcher.playerUpgradeProvider
            .powerUpsProvider.GetPowersList();

        // A button is shown only if its key appears in the powers list and HasPowerUp is true for
        // it. A duplicate key just reactivates the same button.
        for(int i = 0; i < keys.Count; i++)
        {
            for(int j = 0; j < powerButtons.Count; j++)
            {
                if(keys[i].Equals(powerButtons[j].key)
                   && StateDispatcher.playerUpgradeProvider.powerUpsProvider.HasPowerUp(keys[i]))
                {
                    powerButtons[j].gameObject.SetActive(true);
                }

            }
        }

	}

    public void CloseWindow()
    {   
        Debug.Log("Press close");
        // Where no game loop exists, the close press does nothing.
        if(StateDispatcher.gameLoop != null)
        {
            StateDispatcher.gameLoop.PromptPause();
        }
    }

    public void Close()
    {
        screenBlocker.gameObject.SetActive(false);
        baseRoot.gameObject.SetActive(false);
        StateDispatcher.virtualController.ToggleControls(true);

        // controlsHidden is read after ToggleControls(true), so the button shows only if the
        // controls are still not hidden at that point.
        if(!StateDispatcher.virtualController.controlsHidden)
        {
            borderlessPauseButton.gameObject.SetActive(true);
        }

    }

    public void Open()
    {
        borderlessPauseButton.gameObject.SetActive(false);
        screenBlocker.gameObject.SetActive(true);
        baseRoot.gameObject.SetActive(true);
        StateDispatcher.virtualController.ToggleControls(false);

        SetUpPowers();

    }

    public void ToMainScreen()
    {
        // Only x and y are copied; the camera keeps its z depth. ToPowersScreen does the same with
        // the powers screen.
        Vector3 placeCameraPosition = uiCam.transform.position;
        placeCameraPosition.x = mainScreen.transform.position.x;
        placeCameraPosition.y = mainScreen.transform.position.y;
        uiCam.transform.position = placeCameraPosition;
    }

    public void ToPowersScreen()
    {
        Vector3 placeCameraPosition = uiCam.transform.position;
        placeCameraPosition.x = powerScreen.transform.position.x;
        placeCameraPosition.y = powerScreen.transform.position.y;
        uiCam.transform.position = placeCameraPosition;
    }


    public void OpenPrompt()
    {
        prompter.gameObject.SetActive(true);
    }
    public void ClosePrompt()
    {
        prompter.gameObject.SetActive(false);
    }

    public void ViewItem()
    {
        // Both branches fill the labels and open the same prompt. With no item, fixed placeholder
        // text is shown.
        if(StateDispatcher.usableItemProvider.HasItem())
        {
            string key = StateDispatcher.usableItemProvider.ActiveItem();
            string description = StateDispatcher.usableItemProvider.usableItems[key].description;
            titleLabel.text = key;
            descriptionLabel.text = description;
            OpenPrompt();
        }else{
            titleLabel.text = "No Item";
            descriptionLabel.text = "Emtpy";
            OpenPrompt();
        }
    }

    public void ViewPower(string key)
    {
        // The key goes straight into the powerups indexer with no check, so it must be present.
        string name = StateDispatcher.playerUpgradeProvider.
            powerUpsProvider.powerups[key].name;

        string description = StateDispatcher.playerUpgradeProvider.
            powerUpsProvider.powerups[key].description;

        titleLabel.text = name;
        descriptionLabel.text = description;
        OpenPrompt();

    }
}
