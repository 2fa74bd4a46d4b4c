// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Input): a pad's state (buttons, D-pad, sticks, triggers).
using System;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// This state has no IsButtonDown, IsButtonUp or PacketNumber, which XNA's GamePadState offers.
    /// </summary>
    public struct GamePadState
    {
        private readonly Buttons down;

        internal GamePadState(Buttons down, Vector2 leftStick, Vector2 rightStick, float leftTrigger, float rightTrigger)
        {
            this.down = down;
            this.IsConnected = true;
            this.ThumbSticks = new GamePadThumbSticks(leftStick, rightStick);
            this.Triggers = new GamePadTriggers(leftTrigger, rightTrigger);
        }

        public bool IsConnected { get; private set; }
        public GamePadThumbSticks ThumbSticks { get; private set; }
        public GamePadTriggers Triggers { get; private set; }

        public GamePadButtons Buttons
        {
            get { return new GamePadButtons(this.down); }
        }

        public GamePadDPad DPad
        {
            get { return new GamePadDPad(this.down); }
        }

        internal static ButtonState Of(Buttons down, Buttons button)
        {
            return (down & button) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }
    }

    public struct GamePadButtons
    {
        private readonly Buttons down;

        internal GamePadButtons(Buttons down)
        {
            this.down = down;
        }

        public ButtonState A { get { return GamePadState.Of(this.down, Buttons.A); } }
        public ButtonState B { get { return GamePadState.Of(this.down, Buttons.B); } }
        public ButtonState X { get { return GamePadState.Of(this.down, Buttons.X); } }
        public ButtonState Y { get { return GamePadState.Of(this.down, Buttons.Y); } }
        public ButtonState Start { get { return GamePadState.Of(this.down, Buttons.Start); } }
        public ButtonState Back { get { return GamePadState.Of(this.down, Buttons.Back); } }
        public ButtonState LeftShoulder { get { return GamePadState.Of(this.down, Buttons.LeftShoulder); } }
        public ButtonState RightShoulder { get { return GamePadState.Of(this.down, Buttons.RightShoulder); } }
    }

    public struct GamePadDPad
    {
        private readonly Buttons down;

        internal GamePadDPad(Buttons down)
        {
            this.down = down;
        }

        public ButtonState Up { get { return GamePadState.Of(this.down, Buttons.DPadUp); } }
        public ButtonState Down { get { return GamePadState.Of(this.down, Buttons.DPadDown); } }
        public ButtonState Left { get { return GamePadState.Of(this.down, Buttons.DPadLeft); } }
        public ButtonState Right { get { return GamePadState.Of(this.down, Buttons.DPadRight); } }
    }

    public struct GamePadThumbSticks
    {
        internal GamePadThumbSticks(Vector2 left, Vector2 right)
        {
            this.Left = left;
            this.Right = right;
        }

        public Vector2 Left { get; private set; }
        public Vector2 Right { get; private set; }
    }

    public struct GamePadTriggers
    {
        internal GamePadTriggers(float left, float right)
        {
            this.Left = left;
            this.Right = right;
        }

        public float Left { get; private set; }
        public float Right { get; private set; }
    }

    public enum ButtonState
    {
        Released,
        Pressed
    }

    /// <summary>
    /// Only the buttons listed exist here; XNA's Buttons also has LeftStick, RightStick, BigButton,
    /// trigger and stick-direction flags, and its GamePadButtons reports LeftStick, RightStick and
    /// BigButton.
    /// </summary>
    [Flags]
    public enum Buttons
    {
        DPadUp = 1,
        DPadDown = 2,
        DPadLeft = 4,
        DPadRight = 8,
        Start = 16,
        Back = 32,
        LeftShoulder = 256,
        RightShoulder = 512,
        A = 4096,
        B = 8192,
        X = 16384,
        Y = 32768
    }
}
