/*
 * Game-mode overlay that shows the current level number in a centred label near the top of the
 * screen. InitilizeControls must run before UpdateControls, which rewrites the label from the
 * level's puzzle on every call.
 */
#region Using Statements

using Cubism.Cameras;
using Cubism.Logic.Levels;
using Cubism.Logic.Puzzles;
using Cubism.Rendering;
using Cubism.GameStates.Screens;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Cubism.Menus;
using GameEngine.ContentLoader;
using TitanUI;
#endregion

namespace Cubism.GameStates.Screens.InGame
{
    class PuzzleGameScreen : GameScreen
    {
        Label levelNumber;

        public PuzzleGameScreen(ScreenManager screenManager) :
            base(screenManager)
        {
        }

        public override void InitilizeControls()
        {
            // The label spans the full width at y 27 and shows the placeholder "Level" until the
            // first update.
            levelNumber = new Label("Font", this, 0, 27, (int)Size.X, 22, 25f, "Level");
            levelNumber.HAlign = Label.HorizontalAlign.Middle;
            levelNumber.VAlign = Label.VerticalAlign.Middle;
        }

        public override void UpdateControls(Level level, FreeLookCamera camera, Control pointer, PuzzleRenderer PuzzleRenderer)
        {
            // For a puzzle at level 3 the label reads "Level : 3".
            levelNumber.Text = "Level : " + level.Puzzle.Level.ToString();
        }

    }
}
