/*
 * Main menu screen with a centered column of four buttons, each opening a child screen. The
 * constructor sets the show and hide animations. Initialize builds the buttons and the four child
 * screens, with this screen as their parent. Each click handler passes one of those screens to
 * GotoScreen. The Load button checks trial mode first, and in trial mode it raises a named event
 * instead of navigating.
 */
using GameEngine;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using TitanUI;

namespace Cubism.GameStates.Screens
{
    class StartScreen : Screen
    {
        /// <summary>
        /// Child screens are created in Initialize, so they stay null until it runs, and the click
        /// handlers depend on that order.
        /// </summary>
        LevelsScreen levelsScreen;
        PuzzleScreen puzzleScreen;
        FreeFormScreen freeFormScreen;
        LoadPuzzleScreen loadPuzzleScreen;

        public StartScreen(Screen screen) : base(screen)
        {
            // Show has two nodes: at 0 it starts at offset (-0.3, 0) with last argument 0, and at
            // 1 it reaches (0, 0) with last argument 1. Hide runs the same pattern in reverse,
            // moving from (0, 0) toward (0.3, 0).
            Design[EventType.Show] = new TitanUI.Animations.Animation(0.3f);
            Design[EventType.Show].AddNode(new TitanUI.Animations.AnimationNode(0, new Vector2(-0.3f, 0), 0));
            Design[EventType.Show].AddNode(new TitanUI.Animations.AnimationNode(1, new Vector2(0, 0), 1));
            Design[EventType.Hide] = new TitanUI.Animations.Animation(0.3f);
            Design[EventType.Hide].AddNode(new TitanUI.Animations.AnimationNode(0, new Vector2(0, 0), 1));
            Design[EventType.Hide].AddNode(new TitanUI.Animations.AnimationNode(1, new Vector2(0.3f, 0), 0));
        }

        TitanUI.Button levels;
        TitanUI.Button puzzle;
        TitanUI.Button freeForm;
        TitanUI.Button loadPuzzle;

        protected override void Initialize()
        {
            // The column starts 150 above the vertical middle of gui, and the buttons follow 100
            // apart; for a height of 720 that gives 210, 310, 410 and 510. The horizontal position
            // uses this screen's own width, and MidHandle centers each button on that point.
            int y = (int)(gui.Size.Y / 2 - 150);

            levels = new TitanUI.Button("Button", this, (int)Size.X / 2, y, 250, 75, "Font", "Levels", 40);
            levels.MidHandle = true;
            levels.Click += new TitanUI.Control.EventButton(levels_Click);

            puzzle = new TitanUI.Button("Button", this, (int)Size.X / 2, y + 100, 250, 75, "Font", "Puzzle", 40);
            puzzle.MidHandle = true;
            puzzle.Click += new TitanUI.Control.EventButton(puzzle_Click);

            freeForm = new TitanUI.Button("Button", this, (int)Size.X / 2, y + 200, 250, 75, "Font", "Free form", 38);
            freeForm.MidHandle = true;
            freeForm.Click += new TitanUI.Control.EventButton(freeForm_Click);

            loadPuzzle = new TitanUI.Button("Button", this, (int)Size.X / 2, y + 300, 250, 75, "Font", "Load", 40);
            loadPuzzle.MidHandle = true;
            loadPuzzle.Click += new TitanUI.Control.EventButton(loadPuzzle_Click);

            levelsScreen = new LevelsScreen(this);
            puzzleScreen = new PuzzleScreen(this);
            freeFormScreen = new FreeFormScreen(this);
            loadPuzzleScreen = new LoadPuzzleScreen(this);
        }

        void loadPuzzle_Click(TitanUI.Control control, int x, int y, MouseButton mouseButton)
        {
            // Guide.IsTrialMode comes from XNA GamerServices. In trial mode the load screen is not
            // opened, and the "LoadPuzzle" event is raised by name for whatever listens to it.
            if (!Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
                GotoScreen(loadPuzzleScreen);
            else
                InvokeEvent("LoadPuzzle");
        }

        void freeForm_Click(TitanUI.Control control, int x, int y, MouseButton mouseButton)
        {
            GotoScreen(freeFormScreen);
        }

        void puzzle_Click(TitanUI.Control control, int x, int y, MouseButton mouseButton)
        {
            GotoScreen(puzzleScreen);
        }

        void levels_Click(TitanUI.Control control, int x, int y, MouseButton mouseButton)
        {
            GotoScreen(levelsScreen);
        }

        /// <summary>
        /// Hidden, Shown, LoadContent, Render and Update do nothing for this screen.
        /// </summary>
        protected override void Hidden()
        {
        }

        protected override void Shown()
        {
        }

        protected override void LoadContent(GraphicsDevice device, GameEngine.ContentLoader.ContentTracker content)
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
