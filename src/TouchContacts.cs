/// <summary>
/// Which sides of a body touch the level's solid boxes after its last move.
/// </summary>
public struct TouchContacts
{
    public bool up;
    public bool down;
    public bool left;
    public bool right;
    public bool canGrabWall;
}
