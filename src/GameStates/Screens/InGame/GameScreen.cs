/*
 * Base screen for in-game overlays. It sets 0.3-second show and hide animations and provides empty
 * hooks for subclasses to override. InitilizeControls builds a subclass's controls and must run
 * before UpdateControls, which receives the current level, camera, pointer and puzzle renderer.
 * IsGameControlAllowed tells the caller whether the game may take input.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using TitanUI;
using TitanUI.Animations;
using TitanUI.Designs;

using GameEngine.ContentLoader;

using Cubism.Logic;
using Cubism.Cameras;
using Cubism.Logic.Levels;
using Cubism.Menus;
using Cubism.Rendering;

namespace Cubism.GameStates.Screens.InGame
{
    class GameScreen : Screen
    {
        public GameScreen(ScreenManager screenManager) : base(screenManager) {
            // The show animation takes its node value from 0 at the start to 1 at the end over 0.3
            // seconds, and the hide animation below mirrors it from 1 back to 0.
            this.Design[EventType.Show] = new Animation(0.3f);
            this.Design[EventType.Show].AddNode(new AnimationNode(0, 0));
            this.Design[EventType.Show].AddNode(new AnimationNode(1, 1));


            this.Design[EventType.Hide] = new Animation(0.3f);
            this.Design[EventType.Hide].AddNode(new AnimationNode(0, 1));
            this.Design[EventType.Hide].AddNode(new AnimationNode(1, 0));
        }

        public virtual void InitilizeControls() {
        }

        public virtual void UpdateControls(Level level, FreeLookCamera camera, TitanUI.Control pointer, PuzzleRenderer PuzzleRenderer) {
        }

        /// <summary>
        /// Defaults to true, so a screen that adds no rules lets the game take input;
        /// LevelsGameScreen overrides it to ask its tutorial.
        /// </summary>
        public virtual bool IsGameControlAllowed { get { return true; } }

        protected override void Hidden() {
            
        }

        protected override void Shown() {
            
        }

        protected override void LoadContent(GraphicsDevice device, ContentTracker content) {
            
            
        }

        protected override void Render(GraphicsDevice device) {
           
            
        }



        protected override void Update(GameTime gameTime) {
            
        }

        protected override void Initialize() {
        }
    }
}
