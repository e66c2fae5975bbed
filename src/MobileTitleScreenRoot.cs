/*
 * Title screen setup. Awake puts the camera at titleScreen and preloads StateDispatcher, and Start
 * restarts music with the title song. The first key press glides the camera to (0, 0, -10) over
 * 1.2 seconds. StartGame loads the intro scene, and GoToBuyPage opens a fixed web page.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class MobileTitleScreenRoot : MonoBehaviour
{
    public AudioClip titleScreenMusic;

    public tk2dCamera placeCamera;

    public Vector3 titleScreen;

    private bool atTitle;

    void Awake ()
    {
        atTitle = true;
        placeCamera.transform.position = titleScreen;
        // Awake runs before any Start, so Preload comes ahead of the audio calls in Start.
        StateDispatcher.Preload();
    }

    void Start()
    {
        StateDispatcher.audioManager.ClearMusicState();
        StateDispatcher.audioManager.ForcePlaySong(titleScreenMusic);
    }

    public void Update()
    {
        if(Input.anyKeyDown && atTitle)
        {
            // Clearing atTitle first makes the camera move happen once; later presses do nothing
            // here.
            atTitle = false;
            placeCamera.transform.DOMove(Vector3.forward * -10, 1.2f, false).SetEase(Ease.InQuad);
        }
    }

    public void GoToBuyPage()
    {
        OpenTab("https://game-studio.example/ultra-zultra");
    }

    public void StartGame()
    {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        SceneManager.LoadScene("Mobile_IntroScene");
        // The camera is sent far away to (-2000, -2000, 0) right after the scene load is
        // requested.
        placeCamera.transform.position = new Vector3(-2000, -2000);
    }

    public void OpenTab(string url)
    {
        Application.OpenURL(url);
    }
}
