using UnityEngine;

/// <summary>
/// A power's button on the pause screen: a tap shows that power through pauseUI.
/// </summary>
public class PowerAdapter : MonoBehaviour
{
    public string key;
    public Mobile_PauseUI pauseUI;

    /// <summary>
    /// Leaves the button's one handler, the one that shows this power.
    /// </summary>
    public void FlushListener()
    {
        ButtonAdapter button = GetComponent<ButtonAdapter>();
        button.onUp.RemoveAllListeners();
        button.onUp.AddListener(ShowPower);
    }

    void ShowPower()
    {
        pauseUI.ViewPower(key);
    }
}
