// Stand-in for the maker's engine (GameEngine.Core.GameState): one state of the GameForm's stack.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameEngine.ContentLoader;
using GameEngine.Input;

namespace GameEngine.Core
{
    public abstract class GameState
    {
        private readonly InputManager inputManager = new InputManager();

        internal bool Loaded;

        public GameForm GameForm { get; internal set; }

        public GraphicsDeviceManager Graphics
        {
            get { return this.GameForm.Graphics; }
        }

        public ContentTracker Content
        {
            get { return this.GameForm.Content; }
        }

        public InputManager InputManager
        {
            get { return this.inputManager; }
        }

        public void GoToState(GameState state)
        {
            this.GameForm.GoToState(state);
        }

        public void Exit()
        {
            this.GameForm.ExitState(this);
        }

        public virtual void EnteredLoop()
        {
        }

        public abstract void LoadContent(GraphicsDevice device, ContentTracker content);

        public abstract void UnloadContent();

        public abstract void Update(GameTime gameTime);

        public abstract void Render(GraphicsDevice device, GameTime gameTime);
    }
}
