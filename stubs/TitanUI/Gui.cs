// Stand-in for the maker's GUI library TitanUI: the root control. Reads its gamepad each Update: D-pad or left stick
// moves the focus to the nearest focusable control that way (or changes a focused slider/numeric with left/right),
// A clicks the focused control, B sends the screen manager's active screen back; runs fades; draws all through SpriteBatch.
using System;
using System.Collections.Generic;
using GameEngine.ContentLoader;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TitanUI
{
    public class Gui : Control
    {
        private const float StickThreshold = 0.5f;
        private const float StickRepeatDelay = 0.3f;

        public delegate void ControlEvent(Control control);

        public event ControlEvent HoverControlChanged;
        public event ControlEvent ControlClicked;

        private Control hoverControl;
        private GamePadState lastState;
        private int stickX;
        private int stickY;
        private float stickDelay;

        public Gui(Skin skin, int width, int height, ControlMethod controlMethod)
            : base("", null, 0, 0, width, height)
        {
            this.Skin = skin;
            this.Fader = new Fader();
            this.DefaultFadeTime = 0.5f;
        }

        internal Skin Skin { get; private set; }

        internal ScreenManager ScreenManager { get; set; }

        public PlayerIndex GamePadIndexControl { get; set; }

        public float DefaultFadeTime { get; set; }

        /// <summary>What draws (a SpriteBatch); made by LoadContent, can be shared with another Gui.</summary>
        public GuiRenderer Renderer { get; set; }

        /// <summary>The fade over everything; can be shared with another Gui so a fade goes on across them.</summary>
        public Fader Fader { get; set; }

        public Control HoverControl
        {
            get { return this.hoverControl; }
        }

        public Control ActiveControl
        {
            get { return this.hoverControl; }
            set { this.Focus(value); }
        }

        public Fade FadeIn()
        {
            return this.FadeIn(FadeType.Fade, Microsoft.Xna.Framework.Graphics.Color.Black, this.DefaultFadeTime);
        }

        public Fade FadeIn(FadeType fadeType, Color color, float time)
        {
            return this.Fader.Start(color, 1, 0, time);
        }

        public Fade FadeOut()
        {
            return this.FadeOut(FadeType.Fade, Microsoft.Xna.Framework.Graphics.Color.Black, this.DefaultFadeTime);
        }

        public Fade FadeOut(FadeType fadeType, Color color, float time)
        {
            return this.Fader.Start(color, this.Fader.Alpha, 1, time);
        }

        public void LoadContent(GraphicsDevice device, ContentTracker content)
        {
            this.Renderer = new GuiRenderer(device);
            this.LoadContentChildren(device, content);
        }

        public void LoadContentChildren(GraphicsDevice device, ContentTracker content)
        {
            this.LoadTree(device, content);
        }

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            this.Fader.Update(elapsed);
            this.HandleInput(elapsed);
            this.UpdateTree(gameTime, elapsed);
        }

        public void Render(GraphicsDevice device)
        {
            this.Renderer.Batch.Begin();
            this.DrawTree(this.Renderer, Vector2.Zero, 1);
            this.Fader.Draw(this.Renderer, this.Size);
            this.Renderer.Batch.End();
        }

        /// <summary>Moves the focus (Exit/Enter, LoseFocus/GainFocus); HoverControlChanged only when the pad moved it.</summary>
        internal void Focus(Control control, bool byGamePad = false)
        {
            if (control == this.hoverControl)
            {
                return;
            }
            Control old = this.hoverControl;
            this.hoverControl = control;
            if (old != null)
            {
                old.Play(EventType.LoseFocus);
                old.RaiseExit();
            }
            if (control != null)
            {
                control.Play(EventType.GainFocus);
                control.RaiseEnter();
            }
            if (byGamePad && this.HoverControlChanged != null)
            {
                this.HoverControlChanged(control);
            }
        }

        internal Control FirstFocusable(Control under)
        {
            List<Control> list = new List<Control>();
            under.CollectFocusable(list);
            return list.Count > 0 ? list[0] : null;
        }

        private void HandleInput(float elapsed)
        {
            GamePadState state = GamePad.GetState(this.GamePadIndexControl);
            GamePadState last = this.lastState;
            this.lastState = state;

            // Left stick: its main axis past the threshold; moves once, then again after a delay while held.
            Vector2 stick = state.ThumbSticks.Left;
            int sx = 0, sy = 0;
            if (Math.Abs(stick.X) >= Math.Abs(stick.Y))
            {
                sx = stick.X > StickThreshold ? 1 : (stick.X < -StickThreshold ? -1 : 0);
            }
            else
            {
                sy = stick.Y > StickThreshold ? -1 : (stick.Y < -StickThreshold ? 1 : 0);
            }
            bool stickMoved = false;
            if (sx != 0 || sy != 0)
            {
                this.stickDelay -= elapsed;
                if (sx != this.stickX || sy != this.stickY || this.stickDelay <= 0)
                {
                    stickMoved = true;
                    this.stickDelay = StickRepeatDelay;
                }
            }
            this.stickX = sx;
            this.stickY = sy;

            int dx = 0, dy = 0;
            bool fromThumbstick = false;
            if (Pressed(state.DPad.Up, last.DPad.Up))
            {
                dy = -1;
            }
            else if (Pressed(state.DPad.Down, last.DPad.Down))
            {
                dy = 1;
            }
            else if (Pressed(state.DPad.Left, last.DPad.Left))
            {
                dx = -1;
            }
            else if (Pressed(state.DPad.Right, last.DPad.Right))
            {
                dx = 1;
            }
            else if (stickMoved)
            {
                dx = sx;
                dy = sy;
                fromThumbstick = true;
            }

            if ((dx != 0 || dy != 0) && (dx == 0 || this.hoverControl == null || !this.hoverControl.Adjust(dx, fromThumbstick)))
            {
                this.MoveFocus(dx, dy);
            }
            if (Pressed(state.Buttons.A, last.Buttons.A) && this.hoverControl != null)
            {
                Control control = this.hoverControl;
                control.Play(EventType.Clicked);
                if (this.ControlClicked != null)
                {
                    this.ControlClicked(control);
                }
                control.OnClick();
            }
            if (Pressed(state.Buttons.B, last.Buttons.B) && this.ScreenManager != null && this.ScreenManager.ActiveScreen != null)
            {
                this.ScreenManager.ActiveScreen.GoBack();
            }
        }

        private static bool Pressed(ButtonState now, ButtonState before)
        {
            return now == ButtonState.Pressed && before == ButtonState.Released;
        }

        /// <summary>Focus goes to the nearest shown focusable control whose middle lies that way (sideways distance counts double).</summary>
        private void MoveFocus(int dx, int dy)
        {
            List<Control> list = new List<Control>();
            this.CollectFocusable(list);
            if (this.hoverControl == null || !list.Contains(this.hoverControl))
            {
                this.Focus(list.Count > 0 ? list[0] : null, true);
                return;
            }
            Vector2 from = this.hoverControl.Center();
            Control best = null;
            float bestScore = float.MaxValue;
            foreach (Control control in list)
            {
                Vector2 d = control.Center() - from;
                float along = d.X * dx + d.Y * dy;
                float across = Math.Abs(d.X * dy - d.Y * dx);
                if (control != this.hoverControl && along > 0 && along + 2 * across < bestScore)
                {
                    best = control;
                    bestScore = along + 2 * across;
                }
            }
            if (best != null)
            {
                this.Focus(best, true);
            }
        }
    }

    /// <summary>Draws the Gui: a SpriteBatch and a blank texture for the fade.</summary>
    public class GuiRenderer
    {
        internal GuiRenderer(GraphicsDevice device)
        {
            this.Device = device;
            this.Batch = new SpriteBatch(device);
            this.Blank = new Texture2D(device, 1, 1);
        }

        internal GraphicsDevice Device { get; private set; }

        internal SpriteBatch Batch { get; private set; }

        internal Texture2D Blank { get; private set; }
    }
}
