using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TitanUI;
using GameEngine.ContentLoader;

namespace Cubism.GameStates.Screens
{
    /// <summary>
    /// The pause menu: resume, save or exit the game.
    /// </summary>
    class PauseScreen : Screen
    {
        Button resume, save, exit;

        public PauseScreen(ScreenManager screenManager) : base(screenManager)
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
            // Centred and 115% of the screen size, so it overhangs every edge by 7.5%.
            Image background = new Image("Background", this, (int)Size.X / 2, (int)Size.Y / 2, (int)(Size.X * 1.15f), (int)(Size.Y * 1.15f));
            background.MidHandle = true;
            background.Color = new Vector4(0.0f, 0.0f, 0.0f, 1.0f);

            Label text = new Label("Font", this, 0, (int)Size.Y / 4 - 15, (int)Size.X, 30, 50.0f, "Paused");
            text.HAlign = Label.HorizontalAlign.Middle;
            text.VAlign = Label.VerticalAlign.Middle;

            // Buttons are spaced 100 apart, starting 50 above the centre.
            int y = (int)(Size.Y / 2.0f) - 50;

            resume = new Button("Button", this, (int)Size.X / 2, y, 250, 75, "Font", "Resume", 35.0f);
            resume.MidHandle = true;
            resume.Click += new Control.EventButton(resume_Click);

            save = new Button("Button", this, (int)Size.X / 2, y + 100, 250, 75, "Font", "Save", 35.0f);
            save.MidHandle = true;
            save.Click += new Control.EventButton(save_Click);

            exit = new Button("Button", this, (int)Size.X / 2, y + 200, 250, 75, "Font", "Exit", 35.0f);
            exit.MidHandle = true;
            exit.Click += new Control.EventButton(exit_Click);
        }

        void resume_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            // The owning screen handles the named events "Resume", "Save" and "Exit".
            InvokeEvent("Resume");
        }

        void save_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            InvokeEvent("Save");
        }

        void exit_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            InvokeEvent("Exit");
        }

        protected override void Hidden()
        {
        }

        protected override void Shown()
        {
            // Resume gets focus first, so confirming straight away resumes the game.
            resume.Activate();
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
