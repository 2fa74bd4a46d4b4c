/*
 * Game-mode overlay that adds a strip of controller hints for stepping to the previous and next
 * item. It has no labels of its own, so the control setup and per-frame update hooks are empty and
 * all layout happens in LoadContent, once the viewport and its title-safe area are known.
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
    class FreeFormGameScreen : GameScreen
    {
        private ControllerButtonsStrip controllerButtons;
        private Rectangle titleSafeArea;

        public FreeFormGameScreen(ScreenManager screenManager) :
            base(screenManager)
        {
        }

        public override void InitilizeControls()
        {
        }

        public override void UpdateControls(Level level, FreeLookCamera camera, Control pointer, PuzzleRenderer PuzzleRenderer)        
        {
        }

        protected override void LoadContent(GraphicsDevice device, ContentTracker content)
        {
            titleSafeArea = device.Viewport.TitleSafeArea;

            int yOffset = titleSafeArea.Bottom + 32;
            if (yOffset > device.Viewport.Height - 32)
                yOffset = device.Viewport.Height - 32;

            // The strip is anchored to the title-safe area's bottom-right corner, 425 left of its
            // right edge and 36 above its bottom, at 500 by 32, so it stays within the part of the
            // screen a television is sure to show.
            controllerButtons = new ControllerButtonsStrip(this, titleSafeArea.Right - 425, titleSafeArea.Bottom - 36, 500, 32);
            controllerButtons.AddImage("ButtonX", "Previous", 32, 20f);
            controllerButtons.AddImage("ButtonY", "Next", 32, 22f);
        }
    }
}
