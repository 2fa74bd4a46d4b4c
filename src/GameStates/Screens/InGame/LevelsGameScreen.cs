/*
 * In-game overlay for level play that shows the level's name and short info in two labels and
 * drives the level's tutorial, if there is one. UpdateControls writes to labels that
 * InitilizeControls creates, so InitilizeControls must run first or the labels are null.
 * UpdateControls also starts the tutorial, Update advances it every frame, and
 * IsGameControlAllowed lets the tutorial decide whether game input goes through.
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
using Cubism.Logic.Tutorial;
using Cubism.Menus;
using Cubism.Rendering;

namespace Cubism.GameStates.Screens.InGame
{
    class LevelsGameScreen : GameScreen
    {
        Label levelNumber;
        Label levelName;
        /// <summary>
        /// Holds the tutorial of the level last passed to UpdateControls; it is null when that
        /// level has none.
        /// </summary>
        Tutorial tutorial;

        public LevelsGameScreen(ScreenManager screenManager)
            : base(screenManager) {
                
        }

        protected override void Update(GameTime gameTime) {
            if (tutorial != null)
                tutorial.Update(gameTime);
            // This is reassigned on every frame, so the default active control always follows
            // whatever gui reports as hovered.
            DefaultActiveControl = gui.HoverControl;
        }

        protected override void LoadContent(GraphicsDevice device, ContentTracker content) {
        }

        public override void InitilizeControls() {
            // Both labels span the full screen width and are 22 high, at y 27 and y 49. Since 27 +
            // 22 = 49, the level info sits directly under the level name.
            levelNumber = new Label("Font", this, 0, 27, (int) Size.X, 22, 22, "Level");
            levelNumber.HAlign = Label.HorizontalAlign.Middle;
            levelNumber.VAlign = Label.VerticalAlign.Middle;
            levelName = new Label("Font", this, 0, 49, (int) Size.X, 22, 22, "Level");
            levelName.HAlign = Label.HorizontalAlign.Middle;
            levelName.VAlign = Label.VerticalAlign.Middle;
        }

        public override void UpdateControls(Level level, FreeLookCamera camera, TitanUI.Control pointer, PuzzleRenderer puzzleRenderer) {
            levelNumber.Text = level.Name;
            levelName.Text = level.ShortInfo;
            tutorial = level.Tutorial;
            if (tutorial != null) {
                // The tutorial gets the puzzle, pointer, camera, this screen and the renderer,
                // then moves to its first task straight away.
                tutorial.Initialize(level.Puzzle, pointer, camera, this, puzzleRenderer);
                tutorial.GotoNextTask();
                DefaultActiveControl = gui.HoverControl;
            }
        }

        public override bool IsGameControlAllowed {
            // With no tutorial, game input is always allowed; otherwise the tutorial's own answer
            // is returned.
            get { return tutorial == null ? true : tutorial.IsControlAllowed; }
        }
    }
}
