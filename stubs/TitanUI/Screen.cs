// Stand-in for the maker's GUI library TitanUI: a screen of controls under a ScreenManager; its constructor calls Initialize;
// the manager shows and hides it (Show/Hide animations of its design: position offset and opacity) and calls the rest.
using GameEngine.ContentLoader;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TitanUI.Designs;

namespace TitanUI
{
    public abstract class Screen : Control
    {
        private readonly Screen from;

        protected Gui gui;

        public Screen(ScreenManager screenManager)
            : base("", screenManager, 0, 0, (int)screenManager.Size.X, (int)screenManager.Size.Y)
        {
            this.gui = screenManager.Gui;
            this.Design = new Design();
            this.Visible = false;
            this.Initialize();
        }

        /// <summary>A screen made from another one: GoBack returns to it.</summary>
        public Screen(Screen from)
            : this(from.Manager)
        {
            this.from = from;
        }

        public Control DefaultActiveControl { get; set; }

        internal ScreenManager Manager
        {
            get { return (ScreenManager)this.Parent; }
        }

        internal override bool IsShown
        {
            get { return this.Visible && this.Manager.ActiveScreen == this; }
        }

        protected void GotoScreen(Screen screen)
        {
            this.Manager.GoToScreen(screen);
        }

        protected internal virtual void GoBack()
        {
            if (this.from != null)
            {
                this.GotoScreen(this.from);
            }
        }

        protected void InvokeEvent(string message)
        {
            this.Manager.RaiseEvent(message);
        }

        public virtual void UpdateShown()
        {
        }

        protected internal abstract void Initialize();

        protected internal abstract void Hidden();

        protected internal abstract void Shown();

        protected internal abstract void LoadContent(GraphicsDevice device, ContentTracker content);

        protected internal abstract void Render(GraphicsDevice device);

        protected internal abstract void Update(GameTime gameTime);

        internal override void UpdateTree(GameTime gameTime, float elapsed)
        {
            if (this.Visible)
            {
                this.Update(gameTime);
            }
            base.UpdateTree(gameTime, elapsed);
        }

        internal override void LoadTree(GraphicsDevice device, ContentTracker content)
        {
            this.LoadContent(device, content);
            base.LoadTree(device, content);
        }

        internal override void AnimationEnded(EventType eventType)
        {
            if (eventType == EventType.Hide && this.Manager.ActiveScreen != this)
            {
                this.Visible = false;
                this.ResetAnimation();
            }
        }
    }
}
