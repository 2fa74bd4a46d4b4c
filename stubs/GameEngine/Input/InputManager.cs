// Stand-in for the maker's engine (GameEngine.Input.InputManager): polls the four pads and raises events on what changed.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Input
{
    public enum GamePadButton
    {
        A,
        B,
        X,
        Y,
        Start,
        Back,
        LeftShoulder,
        RightShoulder
    }

    public enum GamePadThumbstick
    {
        Left,
        Right
    }

    public enum GamePadTrigger
    {
        Left,
        Right
    }

    public class InputManager
    {
        private const float DeadZone = 0.1f;

        private readonly GamePadState[] lastStates = new GamePadState[4];

        public delegate void GamePadButtonEvent(GamePadButton button, int gamePadIndex);
        public delegate void GamePadThumbstickEvent(GamePadThumbstick thumbstick, Vector2 direction, int gamePadIndex);
        public delegate void GamePadTriggerEvent(GamePadTrigger trigger, float amount, int gamePadIndex);
        public delegate void GamePadConnectionChangedEvent(int gamePadIndex, bool connected);

        public event GamePadButtonEvent GamePadDown;
        public event GamePadButtonEvent GamePadUp;
        public event GamePadThumbstickEvent GamePadThumbstickMoved;
        public event GamePadThumbstickEvent GamePadThumbstickChanged;
        public event GamePadTriggerEvent GamePadTriggerPressed;
        public event GamePadConnectionChangedEvent GamePadConnectionChanged;

        // Takes the pads as they are now without raising anything (edges made under another state are not this one's).
        internal void Reset()
        {
            for (int i = 0; i < 4; i++)
            {
                this.lastStates[i] = GamePad.GetState((PlayerIndex)i);
            }
        }

        internal void Update()
        {
            for (int i = 0; i < 4; i++)
            {
                GamePadState state = GamePad.GetState((PlayerIndex)i);
                GamePadState last = this.lastStates[i];
                this.lastStates[i] = state;

                if (state.IsConnected != last.IsConnected && this.GamePadConnectionChanged != null)
                {
                    this.GamePadConnectionChanged(i, state.IsConnected);
                }

                bool[] down = ButtonsDown(state);
                bool[] wasDown = ButtonsDown(last);
                for (int b = 0; b < down.Length; b++)
                {
                    if (down[b] && !wasDown[b] && this.GamePadDown != null)
                    {
                        this.GamePadDown((GamePadButton)b, i);
                    }
                    else if (!down[b] && wasDown[b] && this.GamePadUp != null)
                    {
                        this.GamePadUp((GamePadButton)b, i);
                    }
                }

                this.Thumbstick(GamePadThumbstick.Left, state.ThumbSticks.Left, last.ThumbSticks.Left, i);
                this.Thumbstick(GamePadThumbstick.Right, state.ThumbSticks.Right, last.ThumbSticks.Right, i);

                if (state.Triggers.Left > 0 && this.GamePadTriggerPressed != null)
                {
                    this.GamePadTriggerPressed(GamePadTrigger.Left, state.Triggers.Left, i);
                }
                if (state.Triggers.Right > 0 && this.GamePadTriggerPressed != null)
                {
                    this.GamePadTriggerPressed(GamePadTrigger.Right, state.Triggers.Right, i);
                }
            }
        }

        private void Thumbstick(GamePadThumbstick thumbstick, Vector2 direction, Vector2 lastDirection, int gamePadIndex)
        {
            if (direction.X * direction.X + direction.Y * direction.Y > DeadZone * DeadZone && this.GamePadThumbstickMoved != null)
            {
                this.GamePadThumbstickMoved(thumbstick, direction, gamePadIndex);
            }
            if ((direction.X != lastDirection.X || direction.Y != lastDirection.Y) && this.GamePadThumbstickChanged != null)
            {
                this.GamePadThumbstickChanged(thumbstick, direction, gamePadIndex);
            }
        }

        // In the order of GamePadButton.
        private static bool[] ButtonsDown(GamePadState state)
        {
            GamePadButtons buttons = state.Buttons;
            return new bool[]
            {
                buttons.A == ButtonState.Pressed,
                buttons.B == ButtonState.Pressed,
                buttons.X == ButtonState.Pressed,
                buttons.Y == ButtonState.Pressed,
                buttons.Start == ButtonState.Pressed,
                buttons.Back == ButtonState.Pressed,
                buttons.LeftShoulder == ButtonState.Pressed,
                buttons.RightShoulder == ButtonState.Pressed
            };
        }
    }
}
