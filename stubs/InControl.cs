// Stand-in for InControl, the input library, not to be had here: player actions bound to keys read
// the UnityEngine stand-in's keyboard. No gamepad is attached, so gamepad bindings never fire, and
// nothing listens for new bindings.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InControl
{
    public enum Key
    {
        None, Backspace, Return, Escape, Space,
        UpArrow, DownArrow, LeftArrow, RightArrow,
        A, C, D, S, V, W, X, Z
    }

    public enum InputControlType
    {
        Action1, Action2, Start,
        LeftStickLeft, LeftStickRight, LeftStickUp, LeftStickDown,
        DPadLeft, DPadRight, DPadUp, DPadDown
    }

    public enum BindingSourceRejectionType { DuplicateBindingOnAction }

    public class InControlManager : MonoBehaviour
    {
        public bool useFixedUpdate;

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    public abstract class BindingSource
    {
        public abstract string DeviceName { get; }
        public abstract string Name { get; }

        public static bool operator ==(BindingSource a, BindingSource b) => Equals(a, b);
        public static bool operator !=(BindingSource a, BindingSource b) => !Equals(a, b);
        public override bool Equals(object other) => other is BindingSource b && b.DeviceName == DeviceName && b.Name == Name;
        public override int GetHashCode() => (DeviceName + Name).GetHashCode();
    }

    public class KeyBindingSource : BindingSource
    {
        internal readonly Key key;

        public KeyBindingSource(Key key)
        {
            this.key = key;
        }

        public override string DeviceName => "Keyboard";
        public override string Name => key.ToString();

        internal KeyCode Code => (KeyCode)Enum.Parse(typeof(KeyCode), key.ToString());
    }

    public class BindingListenOptions
    {
        public bool IncludeUnknownControllers;
        public uint MaxAllowedBindings;
        public Func<PlayerAction, BindingSource, bool> OnBindingFound;
        public Action<PlayerAction, BindingSource> OnBindingAdded;
        public Action<PlayerAction, BindingSource, BindingSourceRejectionType> OnBindingRejected;
    }

    public class PlayerAction
    {
        readonly List<KeyBindingSource> keys = new List<KeyBindingSource>();

        public PlayerAction(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public bool IsPressed => keys.Any(k => Input.GetKey(k.Code));

        public bool WasPressed => keys.Any(k => Input.GetKeyDown(k.Code));

        public void AddDefaultBinding(Key key)
        {
            keys.Add(new KeyBindingSource(key));
        }

        public void AddDefaultBinding(InputControlType control)
        {
        }

        public void StopListeningForBinding()
        {
        }
    }

    public class PlayerTwoAxisAction
    {
        public bool Raw;
        public float StateThreshold;

        internal PlayerTwoAxisAction(PlayerAction down, PlayerAction up)
        {
            Down = down;
            Up = up;
        }

        public PlayerAction Up { get; }
        public PlayerAction Down { get; }
    }

    public class PlayerActionSet
    {
        public BindingListenOptions ListenOptions = new BindingListenOptions();

        protected PlayerAction CreatePlayerAction(string name) => new PlayerAction(name);

        /// <summary>
        /// InControl builds both axes from all four actions; this stub ignores negativeX and
        /// positiveX and keeps only the vertical pair, so the result has Up and Down and no
        /// horizontal axis.
        /// </summary>
        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
            => new PlayerTwoAxisAction(negativeY, positiveY);
    }
}
