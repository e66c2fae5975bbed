/// <summary>
/// The on-screen touch controls, shown or hidden.
/// </summary>
public class VirtualController
{
    public bool controlsHidden;
    public bool useFixedUpdate = true;

    public void ToggleControls(bool show)
    {
        controlsHidden = !show;
    }

    /// <summary>
    /// The controls are read in Update, for screens that block the game loop's fixed steps.
    /// </summary>
    public void UseNormalUpdate()
    {
        useFixedUpdate = false;
    }
}
