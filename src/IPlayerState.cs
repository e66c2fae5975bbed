/// <summary>
/// One state of the player's state machine.
/// </summary>
public interface IPlayerState
{
    bool IsStateLocked();
    void EnterState();
    void ExitState();
    void RunState();
    void GizmosDraw();
    bool CanUseItem();
}
