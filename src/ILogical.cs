/// <summary>
/// Anything the game loop updates each fixed step.
/// </summary>
public interface ILogical
{
    void LogicalUpdate();
}
