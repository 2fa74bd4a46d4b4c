// Stand-in for the maker's GUI library TitanUI: holds the screens (its Data is shared with them) and shows one at a time.
using Microsoft.Xna.Framework.Graphics;

namespace TitanUI
{
    public class ScreenManager : Control
    {
        public delegate void EventHandler(string message);
        public delegate void EventHandlerChanged(Control fadedTo, Control fadedFrom, bool animate);

        public event EventHandler EventHappened;
        public event EventHandlerChanged ScreenChanged;

        public ScreenManager(Gui gui)
            : base("", gui, 0, 0, (int)gui.Size.X, (int)gui.Size.Y)
        {
            gui.ScreenManager = this;
        }

        public Screen ActiveScreen { get; private set; }

        /// <summary>Hides the active screen (Hidden) and shows this one (Shown), focusing its DefaultActiveControl or first focusable control.</summary>
        public void GoToScreen(Screen screen, bool animate = true)
        {
            Screen old = this.ActiveScreen;
            this.ActiveScreen = screen;
            if (old != null && old != screen)
            {
                old.Hidden();
                if (animate && old.Design[EventType.Hide] != null)
                {
                    old.Play(EventType.Hide);
                }
                else
                {
                    old.Visible = false;
                    old.ResetAnimation();
                }
            }
            screen.Visible = true;
            screen.ResetAnimation();
            if (animate)
            {
                screen.Play(EventType.Show);
            }
            this.Gui.Focus(screen.DefaultActiveControl ?? this.Gui.FirstFocusable(screen));
            screen.Shown();
            if (this.ScreenChanged != null)
            {
                this.ScreenChanged(screen, old, animate);
            }
        }

        public void RefreshActiveScreen()
        {
            if (this.ActiveScreen != null)
            {
                this.ActiveScreen.UpdateShown();
            }
        }

        public void Render(GraphicsDevice device)
        {
            if (this.ActiveScreen != null)
            {
                this.ActiveScreen.Render(device);
            }
        }

        internal void RaiseEvent(string message)
        {
            if (this.EventHappened != null)
            {
                this.EventHappened(message);
            }
        }
    }
}
