/*
 * Defines the six in-play actions of an InControl action set and one factory that makes a set with
 * keyboard defaults. The constructor creates each named action inside the set. The factory then
 * adds bindings to those actions, so the actions must exist before any binding is added. Jump,
 * Left and Right get two keys each, and the other three actions get one.
 */
using InControl;

/// <summary>
/// The player's input set in play, built through CreateWithDefaultBindings.
/// </summary>
public class PlayerActions : PlayerActionSet
{
    public PlayerAction Jump;
    public PlayerAction Fire;
    public PlayerAction Left;
    public PlayerAction Right;
    public PlayerAction UseItem;
    public PlayerAction ChangeItem;

    public PlayerActions()
    {
        Jump = CreatePlayerAction("Jump");
        Fire = CreatePlayerAction("Fire");
        Left = CreatePlayerAction("Move Left");
        Right = CreatePlayerAction("Move Right");
        UseItem = CreatePlayerAction("Use Item");
        ChangeItem = CreatePlayerAction("Change Item");
    }

    public static PlayerActions CreateWithDefaultBindings()
    {
        var actions = new PlayerActions();

        // Either Z or Space makes Jump.WasPressed true for that step, which is what
        // PlayerController.AttemptJump reads.
        actions.Jump.AddDefaultBinding(Key.Z);
        actions.Jump.AddDefaultBinding(Key.Space);
        actions.Fire.AddDefaultBinding(Key.X);
        actions.Left.AddDefaultBinding(Key.LeftArrow);
        actions.Left.AddDefaultBinding(Key.A);
        actions.Right.AddDefaultBinding(Key.RightArrow);
        actions.Right.AddDefaultBinding(Key.D);
        actions.UseItem.AddDefaultBinding(Key.C);
        actions.ChangeItem.AddDefaultBinding(Key.V);

        return actions;
    }
}
