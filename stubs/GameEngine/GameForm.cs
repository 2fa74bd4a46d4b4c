// Stand-in for the maker's engine (GameEngine.GameForm): an XNA Game that runs a stack of GameStates.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using GameEngine.ContentLoader;
using GameEngine.Core;

namespace GameEngine
{
    public class GameForm : Game
    {
        internal readonly GraphicsDeviceManager Graphics;
        internal readonly ContentTracker Content;
        private readonly List<GameState> states = new List<GameState>();
        private GameState enteredState;

        // What the trailing flags of Program.Main's call most likely were; kept, nothing reads them.
        private readonly bool fixedTimeStep;
        private readonly bool multiSampling;
        private readonly bool mouseVisible;

        public GameForm(int width, int height, bool fullScreen, GameState firstState, bool fixedTimeStep, bool multiSampling, bool mouseVisible)
        {
            this.Graphics = new GraphicsDeviceManager(this);
            this.Graphics.PreferredBackBufferWidth = width;
            this.Graphics.PreferredBackBufferHeight = height;
            this.Graphics.IsFullScreen = fullScreen;
            this.fixedTimeStep = fixedTimeStep;
            this.multiSampling = multiSampling;
            this.mouseVisible = mouseVisible;
            this.Content = new ContentTracker(this.Services, "Content");
            this.GamerServicesComponent = new GamerServicesComponent(this);
            this.Components.Add(this.GamerServicesComponent);
            this.GoToState(firstState);
        }

        public GamerServicesComponent GamerServicesComponent { get; private set; }

        private GameState Top
        {
            get { return this.states.Count == 0 ? null : this.states[this.states.Count - 1]; }
        }

        internal void GoToState(GameState state)
        {
            state.GameForm = this;
            this.states.Add(state);
        }

        internal void ExitState(GameState state)
        {
            this.states.Remove(state);
            this.enteredState = null;
            if (state.Loaded)
            {
                state.UnloadContent();
            }
            if (this.states.Count == 0)
            {
                this.Exit();
            }
        }

        protected override void Update(GameTime gameTime)
        {
            GameState state = this.Top;
            if (state != null && !state.Loaded)
            {
                state.Loaded = true;
                state.LoadContent(this.Graphics.GraphicsDevice, this.Content);
            }
            if (state != null && state == this.Top && state != this.enteredState)
            {
                this.enteredState = state;
                state.InputManager.Reset();
                state.EnteredLoop();
            }
            if (state != null && state == this.Top)
            {
                state.InputManager.Update();
                state.Update(gameTime);
            }
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GameState state = this.Top;
            if (state != null && state.Loaded)
            {
                state.Render(this.Graphics.GraphicsDevice, gameTime);
            }
            base.Draw(gameTime);
        }
    }
}
