/*
 * Shows a "Puzzle complete" overlay with Menu, Retry and Next buttons on a black background,
 * sliding in and out with the same 0.3 animations as the options screen. Each button only raises a
 * named event ("Exit", "Retry" or "Next") through InvokeEvent, leaving the response to whatever
 * listens for those names. The screen keeps no state beyond its controls and activates Next each
 * time it is shown.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TitanUI;
using Microsoft.Xna.Framework.Input;
using GameEngine.ContentLoader;

namespace Cubism.GameStates.Screens
{
    class PuzzleComplete : Screen
    {
        Label text;
        Button exit, retry, next;

        public PuzzleComplete(ScreenManager screenManager) : base(screenManager) 
        {
            Design[EventType.Show] = new TitanUI.Animations.Animation(0.3f);
            Design[EventType.Show].AddNode(new TitanUI.Animations.AnimationNode(0.0f, new Vector2(-0.3f, 0.0f), 0.0f));
            Design[EventType.Show].AddNode(new TitanUI.Animations.AnimationNode(1.0f, new Vector2(0.0f, 0.0f), 1.0f));

            Design[EventType.Hide] = new TitanUI.Animations.Animation(0.3f);
            Design[EventType.Hide].AddNode(new TitanUI.Animations.AnimationNode(0.0f, new Vector2(0.0f, 0.0f), 1.0f));
            Design[EventType.Hide].AddNode(new TitanUI.Animations.AnimationNode(1.0f, new Vector2(0.3f, 0.0f), 0.0f));
        }

        protected override void Initialize()
        {
            // The background is centred and 15% larger than the screen in each dimension, so it
            // covers past the edges. Its Color tints it to opaque black.
            Image background = new Image("Background", this, (int)Size.X / 2, (int)Size.Y / 2, (int)(Size.X * 1.15f), (int)(Size.Y * 1.15f));
            background.MidHandle = true;
            background.Color = new Vector4(0.0f, 0.0f, 0.0f, 1.0f);

            // The title spans the full width, is 30 tall and is centred on a quarter of the screen
            // height.
            text = new Label("Font", this, 0, (int)Size.Y / 4 - 15, (int)Size.X, 30, 50.0f, "Puzzle complete");
            text.HAlign = Label.HorizontalAlign.Middle;
            text.VAlign = Label.VerticalAlign.Middle;

            // x is a quarter of the width, and the buttons sit at x, 2x and 3x, so they are evenly
            // spaced. Because y is truncated before multiplying by 3, a width of 1280 and height
            // of 722 give x positions 320, 640, 960 and y = 180*3 = 540.
            int x = (int)(Size.X / 4.0f);
            int y = (int)(Size.Y / 4.0f) * 3;

            exit = new Button("Button", this, x, y, 230, 75, "Font", "Menu", 35.0f);
            exit.MidHandle = true;
            exit.Click += new Control.EventButton(exit_Click);

            retry = new Button("Button", this, x * 2, y, 230, 75, "Font", "Retry", 35.0f);
            retry.MidHandle = true;
            retry.Click += new Control.EventButton(retry_Click);

            next = new Button("Button", this, x * 3, y, 230, 75, "Font", "Next", 35.0f);
            next.MidHandle = true;
            next.Click += new Control.EventButton(next_Click);
        }

        void exit_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            // These event names must match the names the screen's owner handles; the handlers pass
            // no other data.
            InvokeEvent("Exit");
        }

        void next_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            InvokeEvent("Next");
        }

        void retry_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            InvokeEvent("Retry");
        }

        protected override void Hidden()
        {
        }

        protected override void Shown()
        {
            // Called on every show, so Next rather than Menu or Retry is the activated button
            // whenever the screen appears.
            next.Activate();
        }

        protected override void LoadContent(GraphicsDevice device, ContentTracker content)
        {
        }

        protected override void Render(GraphicsDevice device)
        {
        }

        protected override void Update(GameTime gameTime)
        {
        }
    }
}
