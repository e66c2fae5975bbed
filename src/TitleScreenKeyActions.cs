/*
 * Builds an InControl action set for menu navigation with default keyboard and controller
 * bindings. The constructor creates six named actions and combines the four directions into the
 * Move two-axis action, whose Up and Down sub-actions the menus read. CreateWithDefaultBindings
 * adds the bindings and sets the deflection Move needs before it counts as pressed. It also
 * configures the listening options used when a player rebinds an action. Each call returns a new,
 * independent set.
 */
using UnityEngine;
using InControl;

public class TitleScreenKeyActions : PlayerActionSet {
    public PlayerAction Accept;
    public PlayerAction Back;
    public PlayerAction Left;
    public PlayerAction Right;
    public PlayerAction Up;
    public PlayerAction Down;

    public PlayerTwoAxisAction Move;

    public TitleScreenKeyActions ()
    {
        Accept = CreatePlayerAction("Accept");

        Back = CreatePlayerAction("Back");

        Left = CreatePlayerAction("Move Left");

        Right = CreatePlayerAction("Move Right");

        Up = CreatePlayerAction("Move Up");

        Down = CreatePlayerAction("Move Down");

        // Argument order is negative x, positive x, negative y, positive y, so Down maps to -y and
        // Up to +y.
        Move = CreateTwoAxisPlayerAction(Left, Right, Down, Up);
    }

    public static TitleScreenKeyActions CreateWithDefaultBindings ()
    {
        var actions = new TitleScreenKeyActions ();

        actions.Accept.AddDefaultBinding (Key.Z);
        actions.Accept.AddDefaultBinding (Key.Return);
        actions.Accept.AddDefaultBinding (InputControlType.Action2); // XBox B / PS Circle
        actions.Accept.AddDefaultBinding (InputControlType.Start);

        actions.Back.AddDefaultBinding (Key.X);
        actions.Back.AddDefaultBinding (Key.Backspace);
        actions.Back.AddDefaultBinding (InputControlType.Action1); // XBox A / PS Cross

        actions.Up.AddDefaultBinding (Key.UpArrow);
        actions.Down.AddDefaultBinding (Key.DownArrow);
        actions.Left.AddDefaultBinding (Key.LeftArrow);
        actions.Right.AddDefaultBinding (Key.RightArrow);

        actions.Up.AddDefaultBinding (Key.W);
        actions.Down.AddDefaultBinding (Key.S);
        actions.Left.AddDefaultBinding (Key.A);
        actions.Right.AddDefaultBinding (Key.D);

        actions.Left.AddDefaultBinding (InputControlType.LeftStickLeft);
        actions.Right.AddDefaultBinding (InputControlType.LeftStickRight);
        actions.Up.AddDefaultBinding (InputControlType.LeftStickUp);
        actions.Down.AddDefaultBinding (InputControlType.LeftStickDown);

        actions.Left.AddDefaultBinding (InputControlType.DPadLeft);
        actions.Right.AddDefaultBinding (InputControlType.DPadRight);
        actions.Up.AddDefaultBinding (InputControlType.DPadUp);
        actions.Down.AddDefaultBinding (InputControlType.DPadDown);

        actions.Move.Raw = true;
        // A stick must be pushed to at least 0.8 before Move.Up or Move.Down reports a press.
        actions.Move.StateThreshold = 0.8f;


        actions.ListenOptions.IncludeUnknownControllers = true;
        // Caps each action at four bindings while rebinding.
        actions.ListenOptions.MaxAllowedBindings = 4;

        // Escape aborts the listen and is refused as a binding; returning true accepts any other
        // input.
        actions.ListenOptions.OnBindingFound = (action, binding) => {
            if (binding == new KeyBindingSource(Key.Escape)) {
                action.StopListeningForBinding();
                return false;
            }

            return true;
        };

        actions.ListenOptions.OnBindingAdded += (action, binding) => {
            Debug.Log("Binding added... " + binding.DeviceName + ": " + binding.Name);
        };

        actions.ListenOptions.OnBindingRejected += (action, binding, reason) => {
            Debug.Log("Binding rejected... " + reason);
        };

        return actions;
    }
}
