/*
 * Runs the title screen. Awake preloads StateDispatcher, shows only the first menu with its
 * selector, spawns the InControl manager, and creates the key actions the menus read in their
 * Update. Menus call back into ChangeState with their items' command strings, which open another
 * menu, load the intro scene or quit. The root also plays the title music, toggles mute on M and
 * swaps the cursor on hover.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;
using InControl;

public class TitleScreenRoot : MonoBehaviour
{
    public List<TitleScreenMenu> menus;

    public AudioClip titleScreenMusic;
    public SpriteRenderer selector;
    public TitleScreenKeyActions titleScreenKeyActions;

    public Texture2D happyCursor;

    [DllImport ("__Internal", EntryPoint = "openTab")]
    private static extern void openTab (string url);

    InControlManager inco;

    void Awake ()
    {
        StateDispatcher.Preload ();

        for (int i = 0; i < menus.Count; i++) {
            menus [i].gameObject.SetActive (false);
        }

        // Requires at least one menu here; openMainMenu later needs a second one at index 1.
        menus [0].gameObject.SetActive (true);
        menus [0].HighlightCurrent ();
        AutoUpdateSelector ();

        inco = Instantiate(Resources.Load<InControlManager> ("UI/InControlUI/InControl"));
        // Turning off fixed update makes InControl refresh per frame, matching the WasPressed
        // reads done in Update; Start sets it again.
        inco.useFixedUpdate = false;

        titleScreenKeyActions = TitleScreenKeyActions.CreateWithDefaultBindings ();
    }

    void Start ()
    {
        inco.useFixedUpdate = false;

        StateDispatcher.audioManager.ClearMusicState ();
        StateDispatcher.audioManager.ForcePlaySong (titleScreenMusic);
    }

    void Update ()
    {
        // Uses Unity's legacy Input directly, not the InControl action set.
        if (Input.GetKeyDown (KeyCode.M)) {
            StateDispatcher.audioManager.Mute ();
        }

    }

    public void ChangeState (string newState)
    {
        // Unknown commands are ignored; "startGame" and "easy" do the same thing.
        switch (newState) {

            case "openMainMenu":
                OpenMenu (1);
                break;

            case "startGame":
                StartGame ();
                break;

            case "easy":
                StartGame ();
                break;

            case "quit":
                Application.Quit ();
                break;
        }
    }

    void StartGame ()
    {
        // Restores the default cursor, which OnHoverSimple may have replaced, before loading the
        // scene by name.
        Cursor.SetCursor (null, Vector2.zero, CursorMode.Auto);
        SceneManager.LoadScene ("IntroScene");
    }

    void OpenMenu (int number)
    {
        // CloseAllMenus also whitens every label, so only the newly opened menu's current option
        // ends up red.
        CloseAllMenus ();
        menus [number].gameObject.SetActive (true);
        menus [number].HighlightCurrent ();
        AutoUpdateSelector (number);
    }

    void CloseAllMenus ()
    {
        for (int i = 0; i < menus.Count; i++) {
            menus [i].gameObject.SetActive (false);
            menus [i].ClearColor ();
        }
    }

    public void UpdateSelector (Vector3 newPos)
    {
        selector.transform.position = newPos;
    }

    public void AutoUpdateSelector (int forcePos = 0)
    {
        // Places the selector on option 0 of the given menu.
        selector.transform.position = menus [forcePos].menuOptions [0].transform.position;
    }

    public void GoToTwitter ()
    {
        OpenTab ("https://social.example/studio-account");
    }

    public void GoToBuyPage ()
    {
        OpenTab ("https://store.example/ultra-zultra");
    }

    public void OpenTab (string url)
    {
        Application.OpenURL (url);
    }

    public void OnHoverSimple (tk2dUIHoverItem hoverItem)
    {
        if (!hoverItem.IsOver) {
            Cursor.SetCursor (null, Vector2.zero, CursorMode.Auto);
        } else {
            // The (32, 32) hotspot sets the cursor's click point inside the texture.
            Cursor.SetCursor (happyCursor, new Vector2 (32, 32), CursorMode.Auto);
        }
    }
}
