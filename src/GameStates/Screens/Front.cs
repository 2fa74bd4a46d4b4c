/*
 * Builds the main menu: four stacked buttons that lead to the start, options and credits screens
 * or raise an exit event. The three sub-screens are created once in Initialize with this screen as
 * their parent and are reused on every visit; each click handler only navigates to one of them
 * through GotoScreen. Exit does not navigate but raises the named "Exit" event for whatever
 * listens outside the screens. Unlike the other menu screens it is constructed from the
 * ScreenManager rather than from a parent screen.
 */
#region Using Statements


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using GameEngine.ContentLoader;
using TitanUI;
using TitanUI.Animations;
#endregion

namespace Cubism.GameStates.Screens
{
    class Front : Screen
    {
        Options optionsScreen;
        StartScreen startScreen;
        Credits creditsScreen;
        Button start, options, credits, exit;

        public Front(ScreenManager screenManager)
            : base(screenManager)
        {
            Design[EventType.Show] = new Animation(0.3f, "");
            Design[EventType.Show].AddNode(new AnimationNode(0, new Vector2(-0.3f, 0)));
            Design[EventType.Show].AddNode(new AnimationNode(1, new Vector2(0, 0), 1));

            Design[EventType.Hide] = new Animation(0.3f);
            Design[EventType.Hide].AddNode(new AnimationNode(0, new Vector2(0, 0), 1));
            Design[EventType.Hide].AddNode(new AnimationNode(1, new Vector2(0.3f, 0), 0));
        }

        protected override void Initialize()
        {
            // The stack starts 50 above the GUI's vertical centre and steps by 100: with a
            // 720-tall GUI the buttons are centred at 310, 410, 510 and 610. The vertical start
            // comes from gui.Size while the horizontal centre comes from this screen's Size.
            int startY = (int)(gui.Size.Y / 2 - 150f) + 100;

            start = new Button("Button", this, (int)Size.X / 2, startY, 250, 75, "Font", "Start", 40);
            start.MidHandle = true;
            start.Click += new EventButton(start_Click);

            options = new Button("Button", this, (int)Size.X / 2, startY + 100, 250, 75, "Font", "Options", 35);
            options.MidHandle = true;
            options.Click += new EventButton(options_Click);

            credits = new Button("Button", this, (int)Size.X / 2, startY + 200, 250, 75, "Font", "Credits", 35);
            credits.MidHandle = true;
            credits.Click += new EventButton(credits_Click);

            exit = new Button("Button", this, (int)Size.X / 2, startY+300, 250, 75, "Font", "Exit", 40);
            exit.MidHandle = true;
            exit.Click += new EventButton(exit_Click);

            // The sub-screens are built after the buttons and take this screen as their parent
            // screen.
            optionsScreen = new Options(this);
            startScreen = new StartScreen(this);
            creditsScreen = new Credits(this);

        }

        void exit_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            // Leaving the game is left to the listener of this event; the menu itself stays where
            // it is.
            InvokeEvent("Exit");
        }

        void credits_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            GotoScreen(creditsScreen);
        }

        void start_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            GotoScreen(startScreen);
        }

        void options_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            GotoScreen(optionsScreen);
        }

        protected override void Hidden()
        {
        }

        protected override void Shown()
        {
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
