/*
 * Runs one play session of a piece-placing 3D puzzle: it loads a level, renders it, and turns
 * gamepad input into camera moves and picking, rotating and dropping pieces. LoadContent calls
 * Initialize, which builds the GUI, screens and renderers and subscribes to input and screen
 * events, so LoadContent must run before EnteredLoop and any Update or Render. Button handlers
 * only set flags such as shouldCheckComplete and shouldCheckIntersectionPoints, and Update or the
 * button-release handler acts on them later. Menu messages from the screen manager (Resume, Save,
 * Retry, Next, Exit) fade the GUI out and then go on to SetNextLevel or Exit.
 */
namespace Cubism.GameStates
{
    using System;
    using System.Collections.Generic;
    using Cubism.Cameras;
    using Cubism.GameStates.Screens;
    using Cubism.GameStates.Screens.InGame;
    using Cubism.Helpers;
    using Cubism.Logic;
    using Cubism.Rendering;
    using Cubism.Rendering.Bloom;
    using GameEngine.ContentLoader;
    using GameEngine.Core;
    using GameEngine.Input;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using TitanUI;

    internal class Game : GameState
    {
        /// <summary>
        /// Skin handed in by the caller and used to build this state's own Gui in Initialize.
        /// </summary>
        private TitanUI.Skin skin;
        private TitanUI.Gui gui;
        private ScreenManager screenManager;
        private GameScreen gameScreen;
        private PauseScreen pauseScreen;
        private PuzzleComplete puzzleCompleteScreen;
        private NagScreen nagScreen;
        /// <summary>
        /// Set while the trial nag screen stands in for the next level, so that Resume and a later
        /// trial unlock go back to it or continue from it.
        /// </summary>
        private bool nagScreenShown = false;
        private FreeLookCamera camera;
        private PuzzleRenderer puzzleRenderer;
        private BackgroundRenderer backgroundRenderer;
        private GameSettings gameSettings;
        private GameType gameType;
        private bool gameRunningValue;
        /// <summary>
        /// On-screen cursor that is moved by the left stick and used as the picking position for
        /// pieces and patches.
        /// </summary>
        private TitanUI.Image pointer;
        private Puzzle puzzle;
        private Cubism.Logic.Levels.Level level;
        private Label gameSavedLabel;
        /// <summary>
        /// Seconds left before the "Game saved" label starts to fade. Below zero, Update multiplies
        /// the label's opacity by 0.9 each frame.
        /// </summary>
        private float gameSavedTimer;
        private BloomRenderer bloomRenderer;
        private SoundEffectInstance rotateSound;
        private Label trialTimer;
        /// <summary>
        /// GUI passed in by the caller. Its renderer and fader are shared with the new Gui built in
        /// Initialize, and the constructor does not use it in any other way.
        /// </summary>
        private TitanUI.Gui sourceGui;
        private bool puzzleIsComplete;
        /// <summary>
        /// Set when a piece is dropped. The completion check runs on the next button release, not
        /// on the press itself.
        /// </summary>
        private bool shouldCheckComplete;
        /// <summary>
        /// Tells the next Update to recompute intersection points. Setting this flag is the only
        /// way the check runs after pieces move.
        /// </summary>
        private bool shouldCheckIntersectionPoints;
        /// <summary>
        /// Patch under the held piece in the previous frame. It is used to notice the moment the
        /// piece leaves a patch.
        /// </summary>
        private Patch lastPickedPatch;
        /// <summary>
        /// Set when a piece is dropped onto a patch. The correct or incorrect sound then waits
        /// until Update has rechecked the intersections.
        /// </summary>
        private bool shouldPlayPlaceSound = false;
        /// <summary>
        /// Set by right-stick movement and cleared each frame in Update, so the looped rotate sound
        /// is only heard while the stick is moving.
        /// </summary>
        private bool playRotateSound = false;
        private Piece currentPieceValue = null;
        /// <summary>
        /// Piece held after the last assignment, compared against to see whether the held piece
        /// really changed.
        /// </summary>
        private Piece currentPieceLast = null;

        /// <summary>
        /// Is true only if the flag is set, a game screen exists and that screen allows game
        /// control. It therefore reads false during Initialize until gameScreen is assigned, even
        /// right after it is set to true.
        /// </summary>
        private bool GameRunning
        {
            get
            {
                return ((this.gameRunningValue && (this.gameScreen != null)) && this.gameScreen.IsGameControlAllowed);
            }
            set
            {
                this.gameRunningValue = value;
            }
        }

        /// <summary>
        /// Only stores its arguments. All building work is left for Initialize, which LoadContent
        /// runs.
        /// </summary>
        public Game(TitanUI.Skin skin, TitanUI.Gui gui, GameSettings gameSettings, GameType gameType)
        {
            this.skin = skin;
            this.sourceGui = gui;
            this.gameSettings = gameSettings;
            this.gameType = gameType;
        }
        /// <summary>
        /// Needs this.gui, which Initialize creates, so this must follow LoadContent. The
        /// elapsed-time reset comes after the fade-in is started.
        /// </summary>
        public override void EnteredLoop()
        {
            MainMenu.GamersManager.InputManager = base.InputManager;
            this.gui.FadeIn(FadeType.Fade, Color.White, this.gui.DefaultFadeTime);
            base.GameForm.ResetElapsedTime();
        }
        /// <summary>
        /// The menu sounds for clicking and hovering play only while the game does not have
        /// control, for example on the pause or completion screens.
        /// </summary>
        private void gui_ControlClicked(TitanUI.Control control)
        {
            if ((control != null) && !this.GameRunning)
            {
                MainMenu.AudioEngine.PlaySound("menu-select", 0.7f);
            }
        }
        private void gui_HoverControlChanged(TitanUI.Control control)
        {
            if ((control != null) && !this.GameRunning)
            {
                MainMenu.AudioEngine.PlaySound("menu-move", 0.7f);
            }
        }
        /// <summary>
        /// The rotate sound starts looping at volume 0 and keeps playing. Update turns it up only
        /// while the camera is being turned.
        /// </summary>
        public void Initialize()
        {
            this.rotateSound = MainMenu.AudioEngine.PlaySound("cube-rotate-looped", 0f, true);
            MainMenu.GamersManager.ActiveGamePadChanged += new Logic.GamersManager.ActiveGamePadEvent(GamersManager_ActiveGamePadChanged);
            this.bloomRenderer = new BloomRenderer(BloomSettings.PresetSettings[7]);
            // Builds a separate Gui for this state at back-buffer size with gamepad control, but
            // it draws and fades through the source GUI's renderer and fader.
            this.gui = new TitanUI.Gui(this.skin, base.Graphics.PreferredBackBufferWidth, base.Graphics.PreferredBackBufferHeight, ControlMethod.GamePad);
            this.gui.DefaultFadeTime = 0.3f;
            this.gui.HoverControlChanged += new Gui.ControlEvent(this.gui_HoverControlChanged);
            this.gui.ControlClicked += new Gui.ControlEvent(this.gui_ControlClicked);
            this.gui.Renderer = this.sourceGui.Renderer;
            this.gui.Fader = this.sourceGui.Fader;
            this.gui.GamePadIndexControl = (PlayerIndex)MainMenu.GamersManager.ActiveGamePad;
            this.gameSavedLabel = new Label("Font", this.gui, 0, (base.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Bottom - 40), base.Graphics.PreferredBackBufferWidth, 30, 40f, "Game saved....");
            this.gameSavedLabel.HAlign = Label.HorizontalAlign.Middle;
            this.gameSavedLabel.Opacity = 0f;
            // Trial countdown label sits 0x98 pixels to the left of the title-safe right edge, at
            // the safe top. It is visible only in trial mode.
            this.trialTimer = new Label("Font", this.gui, (base.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Right - 0x98), base.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Top, 150, 10, 20f);
            this.trialTimer.Visible = Guide.IsTrialMode;
            this.screenManager = new ScreenManager(this.gui);
            this.screenManager.EventHappened += new ScreenManager.EventHandler(this.screenManager_EventHappened);
            this.screenManager.ScreenChanged += new ScreenManager.EventHandlerChanged(this.screenManager_ScreenChanged);
            MainMenu.GamersManager.TrialModeChanged += new Logic.GamersManager.TrialModeChangedEvent(GamersManager_TrialModeChanged);
            this.pauseScreen = new PauseScreen(this.screenManager);
            this.puzzleCompleteScreen = new PuzzleComplete(this.screenManager);
            this.nagScreen = new NagScreen(this.screenManager);
            base.InputManager.GamePadThumbstickMoved += new InputManager.GamePadThumbstickEvent(this.InputManager_GamePadThumbstickMoved);
            base.InputManager.GamePadDown += new InputManager.GamePadButtonEvent(this.InputManager_GamePadDown);
            base.InputManager.GamePadTriggerPressed += new InputManager.GamePadTriggerEvent(this.InputManager_GamePadTriggerPressed);
            base.InputManager.GamePadUp += new InputManager.GamePadButtonEvent(this.InputManager_GamePadUp);
            this.camera = new FreeLookCamera(base.Graphics.PreferredBackBufferWidth, base.Graphics.PreferredBackBufferHeight);
            this.backgroundRenderer = MainMenu.BackgroundRendererStatic;
            this.pointer = new TitanUI.Image(this.gui, 0, 0, 72, 72);
            this.pointer.MidHandle = true;
            this.pointer.Position = new Vector2(base.Graphics.PreferredBackBufferWidth / 2, base.Graphics.PreferredBackBufferHeight / 2);
            // A new puzzle is only initialised when it was not loaded from a save, so a loaded
            // puzzle keeps its pieces where they were placed.
            this.level = this.gameSettings.GetLevel(this.gameType);
            this.puzzle = this.level.Puzzle;
            this.puzzleRenderer = new PuzzleRenderer(base.Graphics.PreferredBackBufferWidth, base.Graphics.PreferredBackBufferHeight, this.gameSettings.GetTexture(this.level, false), this.gameSettings.GetTexture(this.level, true), this.gameSettings.GetNormalStrength(this.level), this.level.ShowTexture);
            this.puzzleRenderer.CalcMinMaxPositions(base.Graphics.GraphicsDevice, 64);
            if (this.gameType != GameType.LoadPuzzle)
            {
                this.level.InitPuzzle(this.gameType == GameType.FreeForm);
            }
            this.puzzleRenderer.Refresh(this.puzzle);
            // Keeps the type that was asked for, because gameType is replaced below by the type
            // stored in a loaded puzzle.
            GameType requestedGameType = this.gameType;
            if (this.gameType == GameType.LoadPuzzle)
            {
                // Restores the camera that SavePuzzle stored. ResetGame is skipped further down so
                // this view is kept.
                this.puzzleRenderer.Yaw = this.puzzle.Yaw;
                this.puzzleRenderer.Pitch = this.puzzle.Pitch;
                this.puzzleRenderer.Distance = this.puzzle.Distance;
                this.gameType = this.puzzle.GameType;
                // For modes other than Levels, the settings entry takes the loaded puzzle's level
                // and texture index, so a later Retry or Next carries on from the loaded puzzle.
                if (this.gameType != GameType.Levels)
                {
                    this.gameSettings[this.gameType].Level = this.puzzle.Level;
                    this.gameSettings[this.gameType].Texture = this.gameSettings.GetTextureIndex(this.puzzle.Texture);
                }
            }
            // Sets only the backing flag. GameRunning still reads false until gameScreen exists
            // below.
            this.GameRunning = true;
            // Picks the screen that matches the mode in effect. A loaded puzzle has already been
            // switched to its stored type at this point.
            switch (this.gameType)
            {
                case GameType.Levels:
                    this.gameScreen = new LevelsGameScreen(this.screenManager);
                    break;

                case GameType.Puzzle:
                    this.gameScreen = new PuzzleGameScreen(this.screenManager);
                    break;

                case GameType.FreeForm:
                    this.gameScreen = new FreeFormGameScreen(this.screenManager);
                    break;

                default:
                    this.gameScreen = new GameScreen(this.screenManager);
                    break;
            }
            this.gameScreen.InitilizeControls();
            // Free-form play starts with a generated piece set at seed offset 0, with the puzzle
            // scale set to 1.
            if (this.gameType == GameType.FreeForm)
            {
                this.CreateNewFreeFormPieces(0);
                this.puzzle.Scale = 1f;
            }
            // Pushes the first intersection points to the renderer before the first frame.
            this.CheckIntersectionPoints();
            if (requestedGameType != GameType.LoadPuzzle)
            {
                this.ResetGame();
            }
            this.puzzleRenderer.Distance = this.puzzleRenderer.Distance;
            this.GotoFrontScreen(false);
            this.gameScreen.UpdateControls(this.level, this.camera, this.pointer, this.puzzleRenderer);
        }

        /// <summary>
        /// Reads Guide.IsTrialMode, not the argument. When trial mode has just ended, a shown nag
        /// screen moves on as if "Next" were chosen, otherwise it acts as "Resume". In both cases
        /// the timer's visibility follows the current trial state.
        /// </summary>
        private void GamersManager_TrialModeChanged(bool isTrialMode)
        {
            if (!Guide.IsTrialMode)
            {
                if (this.nagScreenShown)
                {
                    this.nagScreenShown = false;
                    screenManager_EventHappened("Next");
                }
                else
                {
                    screenManager_EventHappened("Resume");
                }
            }
            trialTimer.Visible = Guide.IsTrialMode;
        }

        /// <summary>
        /// Plays the slide-out sound when moving to a screen and the slide-in sound when fadedTo is
        /// null, and only if the change is animated.
        /// </summary>
        private void screenManager_ScreenChanged(Control fadedTo, Control fadedFrom, bool animate)
        {
            if (animate)
            {
                if (fadedTo != null)
                {
                    MainMenu.AudioEngine.PlaySound("menu-slide_out", 0.5f);
                }
                else
                {
                    MainMenu.AudioEngine.PlaySound("menu-slide_in", 0.5f);
                }
            }
        }

        /// <summary>
        /// Does nothing outside free-form mode. Otherwise it drops any held piece, moves the stored
        /// seed by direction (for example -1, 0 or +1), regenerates the pieces from that seed and
        /// refreshes the renderer.
        /// </summary>
        private void CreateNewFreeFormPieces(int direction)
        {
            if (gameType == GameType.FreeForm)
            {
                if (this.currentPiece != null)
                {
                    this.currentPiece = null;
                }
                this.puzzle.FreeFormSeed += direction;
                this.puzzle.SetNewFreeFormPieces(new Cube(1, 1, 1), this.puzzle.FreeFormSeed);
                this.puzzleRenderer.Refresh(this.puzzle);
            }
        }

        /// <summary>
        /// In Levels mode, finishing a level whose number is at or above the stored Puzzle value
        /// raises Puzzle to Level + 1. For example, Level 3 with Puzzle 3 gives Puzzle 4, while
        /// Level 2 with Puzzle 4 leaves it unchanged.
        /// </summary>
        private void HandleLevelsGameType()
        {
            if ((this.gameType == GameType.Levels) && (this.gameSettings[GameType.Levels].Level >= this.gameSettings[GameType.Levels].Puzzle))
            {
                this.gameSettings[GameType.Levels].Puzzle = this.gameSettings[GameType.Levels].Level + 1;
            }
        }
        /// <summary>
        /// With moveToNext false this restarts the current level (Retry). With true it advances
        /// (Next). A null level from the settings ends the state through Exit.
        /// </summary>
        private void SetNextLevel(bool moveToNext)
        {
            if (moveToNext)
            {
                if (this.gameSettings.ActiveProfile != null)
                {
                    this.gameSettings.ActiveProfile.ResetLastPuzzle();
                }
                // Modes other than Levels advance by taking a new seed from the settings for the
                // same level object.
                if (this.gameType != GameType.Levels)
                {
                    this.level.Seed = this.gameSettings.MoveToNextLevel(this.gameType);
                }
            }
            if (this.gameType == GameType.Levels)
            {
                if (moveToNext)
                {
                    this.gameSettings[GameType.Levels].Level += 1;
                }
                // Levels mode loads a different level, which may have another texture. So a new
                // renderer is built, and it needs its own LoadContent because the state's
                // LoadContent does not run again.
                this.level = this.gameSettings.GetLevel(GameType.Levels);
                if (this.level != null)
                {
                    this.puzzle = this.level.Puzzle;
                    this.puzzleRenderer = new PuzzleRenderer(base.Graphics.PreferredBackBufferWidth, base.Graphics.PreferredBackBufferHeight, this.gameSettings.GetTexture(this.level, false), this.gameSettings.GetTexture(this.level, true), this.gameSettings.GetNormalStrength(this.level), this.level.ShowTexture);
                    this.puzzleRenderer.LoadContent(base.Graphics.GraphicsDevice, base.Content);
                    this.puzzleRenderer.Refresh(this.puzzle);
                }
            }
            if (this.level != null)
            {
                this.level.InitPuzzle(this.gameType == GameType.FreeForm);
                this.puzzleRenderer.Refresh(this.puzzle);
                if (this.gameType == GameType.FreeForm)
                {
                    // Free-form restarts with a fresh random seed, so each restart gives a new
                    // piece set.
                    Random r = new Random();
                    this.puzzle.FreeFormSeed = r.Next();
                    this.CreateNewFreeFormPieces(0);
                    this.puzzle.Info = this.gameType.ToString();
                }
                if (this.gameType == GameType.Puzzle)
                {
                    this.puzzle.Info = this.gameType.ToString() + "; " + this.puzzle.Texture;
                }
                this.ResetGame();
                this.GotoFrontScreen(false);
                this.gui.FadeIn(FadeType.Fade, Color.White, this.gui.DefaultFadeTime * 1.5f);
            }
            else
            {
                base.Exit();
            }
            // Resets the elapsed-time count after level loading, whether the state continues or
            // exits.
            base.GameForm.ResetElapsedTime();
        }
        /// <summary>
        /// Re-centres the pointer and sets the camera to 45° yaw and pitch. The distance is twice
        /// the puzzle's extent with height ignored. For example, Max - Min = (4, 2, 3) becomes (4,
        /// 0, 3), whose length is 5, so the distance is 10.
        /// </summary>
        private void ResetGame()
        {
            this.GameRunning = true;
            this.puzzleIsComplete = false;
            Vector3 size = this.puzzle.Max - this.puzzle.Min;
            size.Y = 0f;
            this.pointer.Position = (this.gui.Size * 0.5f);

            this.puzzleRenderer.Pitch = MathHelper.ToRadians(45f);
            this.puzzleRenderer.Yaw = MathHelper.ToRadians(45f);
            this.puzzleRenderer.Distance = size.Length() * 2f;
            this.gameScreen.UpdateControls(this.level, this.camera, this.pointer, this.puzzleRenderer);
        }
        /// <summary>
        /// Handles messages from the screen manager. Exit, Retry and Next first fade the GUI out,
        /// and the real work happens in the fade's Finished handler.
        /// </summary>
        private void screenManager_EventHappened(string message)
        {
            switch (message)
            {
                case "Exit":
                    this.gui.FadeOut(FadeType.Fade, Color.White, this.gui.DefaultFadeTime).Finished += new Fade.EventHandler(this.ExitFade_Finished);
                    break;

                case "Resume":
                    // A completed puzzle never resumes play. Resume goes back to the nag screen or
                    // the completion screen, whichever was showing.
                    if (this.puzzleIsComplete)
                    {
                        if (this.nagScreenShown)
                        {
                            this.screenManager.GoToScreen(this.nagScreen);
                        }
                        else
                        {
                            this.screenManager.GoToScreen(this.puzzleCompleteScreen);
                        }
                    }
                    else
                    {
                        this.GameRunning = true;
                        this.GotoFrontScreen(true);
                    }
                    break;

                case "Save":
                    // In trial mode, saving opens the purchase prompt instead.
                    if (!Guide.IsTrialMode)
                    {
                        this.GameRunning = true;
                        this.GotoFrontScreen(true);
                        this.SavePuzzle();
                    }
                    else
                    {
                        MainMenu.InvokeBuyNow();
                    }
                    break;

                case "Retry":
                    this.gui.FadeOut(FadeType.Fade, Color.White, this.gui.DefaultFadeTime).Finished += new Fade.EventHandler(this.RetryFade_Finished);
                    break;

                case "Next":
                    // In trial mode, having no profile or having reached the highest trial level
                    // shows the nag screen instead of the next level. The nag screen's back target
                    // is set to itself.
                    nagScreenShown = false;
                    if (Guide.IsTrialMode)
                    {
                        if ((this.gameSettings.ActiveProfile == null) || (this.gameSettings.ActiveProfile[GameType.Levels].Level >= MainMenu.MaxTrialLevelNumber))
                        {
                            nagScreen.Title = "Please unlock full version to play more.";
                            nagScreen.GoBackScreen = nagScreen;
                            this.screenManager.GoToScreen(this.nagScreen);
                            base.GameForm.ResetElapsedTime();
                            nagScreenShown = true;
                        }
                    }
                    if (!nagScreenShown)
                    {
                        this.gui.FadeOut(FadeType.Fade, Color.White, this.gui.DefaultFadeTime).Finished += new Fade.EventHandler(this.NextFade_Finished);
                    }
                    break;
            }
        }

        /// <summary>
        /// Gives the GUI focus again, clears its active control, then shows the game screen, with
        /// or without the slide animation.
        /// </summary>
        private void GotoFrontScreen(bool animate)
        {
            this.gui.Activate();
            this.gui.ActiveControl = null;
            this.screenManager.GoToScreen(this.gameScreen, animate);
        }
        private void NextFade_Finished()
        {
            this.SetNextLevel(true);
        }
        private void RetryFade_Finished()
        {
            this.SetNextLevel(false);
        }
        private void ExitFade_Finished()
        {
            base.Exit();
        }
        /// <summary>
        /// Left trigger adds the trigger amount to the camera distance and the right trigger
        /// subtracts it, so the left trigger moves the camera away. Both are ignored while play is
        /// paused.
        /// </summary>
        private void InputManager_GamePadTriggerPressed(GamePadTrigger trigger, float amount, int gamePadIndex)
        {
            if (this.GameRunning)
            {
                if (trigger == GamePadTrigger.Left)
                {
                    this.puzzleRenderer.Distance += amount;
                }
                else
                {
                    this.puzzleRenderer.Distance -= amount;
                }
            }
        }
        /// <summary>
        /// On completion, play stops, the sound plays, Levels progress is recorded, and the
        /// completion screen is shown. Update then starts the orbiting camera because
        /// puzzleIsComplete is set.
        /// </summary>
        private void CheckIfPuzzleIsDone()
        {
            if (this.puzzle.IsComplete())
            {
                this.GameRunning = false;
                this.puzzleIsComplete = true;
                MainMenu.AudioEngine.PlaySound("puzzle-complete", 1f);
                this.HandleLevelsGameType();
                this.screenManager.GoToScreen(this.puzzleCompleteScreen);
            }
        }
        /// <summary>
        /// Sends the puzzle's current intersection points to the renderer and returns true when
        /// there are none. The helper list is not used here.
        /// </summary>
        private bool CheckIntersectionPoints()
        {
            List<Vector3> helpers;
            List<Vector3> points = this.puzzle.GetIntersectionPoints(out helpers);
            puzzleRenderer.SetIntersectionPoints(points);
            return (points.Count == 0);
        }
        /// <summary>
        /// Runs the deferred completion check on the first button release after a drop, whatever
        /// button is released.
        /// </summary>
        private void InputManager_GamePadUp(GamePadButton button, int gamePadIndex)
        {
            if (this.shouldCheckComplete)
            {
                this.shouldCheckComplete = false;
                this.CheckIfPuzzleIsDone();
            }
        }
        private void GamersManager_ActiveGamePadChanged(Logic.GamersManager gamersManager, int gamePadIndex)
        {
            this.gui.GamePadIndexControl = (PlayerIndex)gamePadIndex;
        }
        /// <summary>
        /// Start is handled even while paused so it can open the pause screen. Every other button
        /// needs GameRunning.
        /// </summary>
        private void InputManager_GamePadDown(GamePadButton button, int gamePadIndex)
        {
            if (this.GameRunning || (button == GamePadButton.Start))
            {
                switch (button)
                {
                    case GamePadButton.A:
                        // With nothing held, A tries to pick the piece under the pointer. With a
                        // piece held, A drops it.
                        if (this.currentPiece == null)
                        {
                            this.currentPiece = this.puzzle.PickPiece(this.pointer.Position, base.Graphics.GraphicsDevice.Viewport, this.puzzleRenderer.StaticView, this.puzzleRenderer.View, this.puzzleRenderer.Projection);
                            if (this.currentPiece != null)
                            {
                                // Moves the pointer onto the picked piece's projected origin.
                                // Loose pieces use the static view and pieces on patches use the
                                // rotating puzzle view.
                                Vector3 piecePosition = Vector3.Transform(new Vector3(0f, 0f, 0f), this.currentPiece.World);
                                Matrix view;
                                if (currentPiece.Patch == null)
                                {
                                    view = puzzleRenderer.StaticView;
                                }
                                else
                                {
                                    view = puzzleRenderer.View;
                                }
                                Vector3 screenPosition = base.Graphics.GraphicsDevice.Viewport.Project(piecePosition, puzzleRenderer.Projection, view, Matrix.Identity);
                                this.pointer.Position = new Vector2(screenPosition.X, screenPosition.Y);
                                if (currentPiece.Patch != null)
                                {
                                    // Turns the piece's up vector back into view orientation and
                                    // measures its angle from view-up. It then stores that angle
                                    // as a whole number of quarter turns. For example, up = (1, 0,
                                    // 0) gives atan2 = π/2, so angle = -π/2 and Rotation = -1.
                                    Matrix inverseViewRotation = Matrix.Invert(Matrix.CreateFromYawPitchRoll(this.puzzleRenderer.Yaw, this.puzzleRenderer.Pitch, 0f));
                                    Vector3 up = Vector3.Transform(this.currentPiece.World.Up, inverseViewRotation);
                                    float angle = -((float)Math.Atan2(up.X, up.Y));
                                    this.currentPiece.Rotation = (int)Math.Round(angle / MathHelper.PiOver2);
                                    this.currentPiece.ResetDisplayAngle();
                                }
                                MainMenu.AudioEngine.PlaySound("piece-pickup", 1f);
                            }
                            return;
                        }
                        // Dropping a loose piece plays the drop sound at once. Dropping onto a
                        // patch leaves the sound to Update, which chooses correct or incorrect
                        // after rechecking intersections.
                        this.shouldPlayPlaceSound = false;
                        if (this.currentPiece.Patch == null)
                        {
                            MainMenu.AudioEngine.PlaySound("piece-drop", 0.7f);
                        }
                        else
                        {
                            this.shouldPlayPlaceSound = true;
                        }
                        this.shouldCheckComplete = true;
                        this.shouldCheckIntersectionPoints = true;
                        this.currentPiece = null;
                        return;

                    case GamePadButton.B:
                        if (this.currentPiece != null)
                        {
                            MainMenu.AudioEngine.PlaySound("piece-rotate-right", 1f);
                            this.currentPiece.Rotation++;
                        }
                        return;

                    case GamePadButton.Start:
                    case GamePadButton.Back:
                        // Once the puzzle is complete, Start and Back do nothing unless the nag
                        // screen is showing.
                        if (this.puzzleIsComplete && (this.screenManager.ActiveScreen != this.nagScreen))
                        {
                            return;
                        }
                        this.GameRunning = false;
                        this.screenManager.GoToScreen(this.pauseScreen);
                        return;

                    // X and LeftShoulder rotate the held piece a quarter turn back. X also steps
                    // free-form pieces to the previous seed, which releases the held piece. Y and
                    // RightShoulder do the same in the other direction.
                    case GamePadButton.X:
                    case GamePadButton.LeftShoulder:
                        if (this.currentPiece != null)
                        {
                            this.currentPiece.Rotation--;
                            MainMenu.AudioEngine.PlaySound("piece-rotate-left", 1f);
                        }
                        if (button == GamePadButton.X)
                        {
                            this.CreateNewFreeFormPieces(-1);
                        }
                        return;

                    case GamePadButton.Y:
                    case GamePadButton.RightShoulder:
                        if (this.currentPiece != null)
                        {
                            this.currentPiece.Rotation++;
                            MainMenu.AudioEngine.PlaySound("piece-rotate-right", 1f);
                        }
                        if (button == GamePadButton.Y)
                        {
                            this.CreateNewFreeFormPieces(1);
                        }
                        return;
                }
            }
        }
        /// <summary>
        /// Copies the mode and camera into the puzzle so that loading it later restores them (see
        /// Initialize). It then saves the puzzle with a 64×64 snapshot and shows the label for 0.6
        /// s before it fades.
        /// </summary>
        private void SavePuzzle()
        {
            this.puzzle.GameType = this.gameType;
            this.puzzle.Yaw = this.puzzleRenderer.Yaw;
            this.puzzle.Pitch = this.puzzleRenderer.Pitch;
            this.puzzle.Distance = this.puzzleRenderer.Distance;
            Texture2D texture = this.CreateThumbnail(base.Graphics.GraphicsDevice, 64, 64);
            this.gameSettings.SavePuzzle(this.puzzle, texture);
            this.gameSavedLabel.Opacity = 1f;
            this.gameSavedTimer = 0.6f;
            MainMenu.AudioEngine.PlaySound("game-saved", 1f);
        }
        /// <summary>
        /// Draws the puzzle with the current camera into an off-screen target of the given size,
        /// cleared to transparent, then restores the back buffer.
        /// </summary>
        private Texture2D CreateThumbnail(GraphicsDevice device, int width, int height)
        {
            RenderTarget2D renderTarget = new RenderTarget2D(device, width, height, 1, SurfaceFormat.Color);
            device.SetRenderTarget(0, renderTarget);
            device.Clear(Color.TransparentWhite);
            this.puzzleRenderer.Render(this.puzzle, device);
            device.SetRenderTarget(0, null);
            Texture2D thumbnail = renderTarget.GetTexture();
            // The render target's texture is disposed with it: keep a copy of its pixels.
            Color[] pixels = new Color[width * height];
            thumbnail.GetData(pixels);
            thumbnail = new Texture2D(device, width, height);
            thumbnail.SetData(pixels);
            renderTarget.Dispose();
            return thumbnail;
        }
        /// <summary>
        /// The right stick turns the camera by 0.05 per unit of stick travel, with pitch flipped
        /// when the profile inverts the Y axis. This reads ActiveProfile without a null test.
        /// </summary>
        private void InputManager_GamePadThumbstickMoved(GamePadThumbstick thumbstick, Vector2 direction, int gamePadIndex)
        {
            if (this.GameRunning)
            {
                if (thumbstick == GamePadThumbstick.Right)
                {
                    if ((direction.X != 0f) || (direction.Y != 0f))
                    {
                        this.playRotateSound = true;
                    }
                    this.puzzleRenderer.TurnYaw(-direction.X * 0.05f);
                    if (this.gameSettings.ActiveProfile.OptionsSettings.InvertYAxis)
                    {
                        this.puzzleRenderer.TurnPitch(direction.Y * 0.05f);
                    }
                    else
                    {
                        this.puzzleRenderer.TurnPitch(-direction.Y * 0.05f);
                    }
                }
                if (thumbstick == GamePadThumbstick.Left)
                {
                    // Pointer speed grows with the profile's cursor speed. For example, a
                    // CursorSpeed of 0.5 gives 5 + 6 = 11 pixels per event at full deflection.
                    // Stick Y is negated because screen Y grows downward.
                    float speed = 5f + (12f * this.gameSettings.ActiveProfile.OptionsSettings.CursorSpeed);
                    this.pointer.Position += (new Vector2(direction.X, -direction.Y) * speed);
                    // Clamps the pointer to the back buffer, so it can reach each edge but not go
                    // past it.
                    Vector2 position = this.pointer.Position;
                    if (position.X < 0f)
                    {
                        position.X = 0f;
                    }
                    else if (position.X > base.Graphics.PreferredBackBufferWidth)
                    {
                        position.X = base.Graphics.PreferredBackBufferWidth;
                    }
                    if (position.Y < 0f)
                    {
                        position.Y = 0f;
                    }
                    else if (position.Y > base.Graphics.PreferredBackBufferHeight)
                    {
                        position.Y = base.Graphics.PreferredBackBufferHeight;
                    }
                    this.pointer.Position = position;
                }
            }
        }

        /// <summary>
        /// Setting this clears IsActive on the old piece and sets it on the new one. A real change
        /// also requests an intersection recheck. Setting the same piece again sets no flag.
        /// </summary>
        public Piece currentPiece
        {
            get
            {
                return this.currentPieceValue;
            }
            set
            {
                if (this.currentPieceValue != null)
                {
                    this.currentPieceValue.IsActive = false;
                }
                this.currentPieceValue = value;
                if (this.currentPieceValue != null)
                {
                    this.currentPieceValue.IsActive = true;
                }
                if (this.currentPieceValue != this.currentPieceLast)
                {
                    this.shouldCheckIntersectionPoints = true;
                }
                this.currentPieceLast = this.currentPieceValue;
            }
        }

        /// <summary>
        /// Unprojects the pointer at depth 0 and depth 1 under the static view, then intersects
        /// that ray with the z = 0 plane. The origin is returned when there is no hit.
        /// </summary>
        private Vector3 PickPlanePos(Vector2 mousePosition, Viewport viewport, Matrix staticView, Matrix projection)
        {
            Matrix identity = Matrix.Identity;
            Vector3 nearPoint = viewport.Unproject(new Vector3(mousePosition, 0f), projection, staticView, identity);
            Vector3 farPoint = viewport.Unproject(new Vector3(mousePosition, 1f), projection, staticView, identity);
            Ray ray = new Ray(nearPoint, farPoint - nearPoint);
            Plane plane = new Plane(new Vector3(0f, 0f, 1f), 0f);
            float? distance = ray.Intersects(plane);
            if (distance.HasValue)
            {
                return (ray.Position + (ray.Direction * distance.Value));
            }
            return new Vector3(0f, 0f, 0f);
        }
        /// <summary>
        /// Initialize must run first because it creates the renderers, the Gui and the pointer that
        /// the following calls load into.
        /// </summary>
        public override void LoadContent(GraphicsDevice device, ContentTracker content)
        {
            this.Initialize();
            this.bloomRenderer.LoadContent(base.Graphics.GraphicsDevice, base.Content);
            this.gui.LoadContentChildren(device, content);
            this.pointer.Texture = base.Content.Load<Texture2D>(@"Menu\Pointer");
            this.puzzleRenderer.LoadContent(base.Graphics.GraphicsDevice, base.Content);
        }
        /// <summary>
        /// Removes the handlers from the shared GamersManager so it no longer calls into this
        /// state, and stops the looped rotate sound at once.
        /// </summary>
        public override void UnloadContent()
        {
            this.puzzleRenderer.UnloadContent();
            this.bloomRenderer.UnloadContent();
            MainMenu.GamersManager.ActiveGamePadChanged -= new Logic.GamersManager.ActiveGamePadEvent(GamersManager_ActiveGamePadChanged);
            MainMenu.GamersManager.TrialModeChanged -= new Logic.GamersManager.TrialModeChangedEvent(GamersManager_TrialModeChanged);
            if (this.rotateSound != null)
            {
                this.rotateSound.Stop(true);
            }
        }
        /// <summary>
        /// Drawing order: untextured background, then the puzzle with depth testing, then bloom
        /// over the scene, and the GUI last so it stays on top.
        /// </summary>
        public override void Render(GraphicsDevice device, GameTime gameTime)
        {
            base.Graphics.GraphicsDevice.Clear(Color.Black);
            this.backgroundRenderer.TextureEnabled = false;
            this.backgroundRenderer.Render(null, base.Graphics.GraphicsDevice, Matrix.Identity, Matrix.Identity, Matrix.Identity);
            base.Graphics.GraphicsDevice.RenderState.DepthBufferEnable = true;
            base.Graphics.GraphicsDevice.RenderState.DepthBufferFunction = CompareFunction.LessEqual;
            this.puzzleRenderer.Render(this.puzzle, base.Graphics.GraphicsDevice);
            this.bloomRenderer.Render(base.Graphics.GraphicsDevice, gameTime);
            this.gui.Render(base.Graphics.GraphicsDevice);
        }

        public override void Update(GameTime gameTime)
        {
            if (Guide.IsTrialMode && (trialTimer != null))
            {
                trialTimer.Text = MainMenu.CalcTrialTimeLeft(gameTime);
            }
            // Sets the looped sound to full volume for one frame after each right-stick movement,
            // and mutes it on all other frames.
            if (rotateSound != null)
            {
                if (playRotateSound)
                {
                    playRotateSound = false;
                    rotateSound.Volume = 1f;
                }
                else
                {
                    rotateSound.Volume = 0f;
                }
            }
            MainMenu.GamersManager.Update(gameTime);
            this.backgroundRenderer.Update(gameTime);
            MainMenu.AudioEngine.Update(gameTime);
            // After completion the camera orbits on its own: yaw rises 1 rad per second, and pitch
            // and distance ease 2.5% per frame toward 0.95·sin(yaw) and 1.7× the puzzle's
            // diagonal. For example, at distance 10 with a target of 8.5, the distance moves by
            // -0.0375 in one frame.
            if (this.puzzleIsComplete)
            {
                this.puzzleRenderer.Yaw += (float)gameTime.ElapsedGameTime.TotalSeconds;
                this.puzzleRenderer.Pitch += ((float)(Math.Sin(this.puzzleRenderer.Yaw * 1f) * 0.95) - this.puzzleRenderer.Pitch) * 0.025f;
                this.puzzleRenderer.Distance += (((this.puzzle.Max - this.puzzle.Min).Length() * 1.7f) - this.puzzleRenderer.Distance) * 0.025f;
            }
            if (this.gameSavedTimer < 0f)
            {
                this.gameSavedLabel.Opacity *= 0.9f;
            }
            else
            {
                this.gameSavedTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            // Deferred intersection check. It answers a drop onto a patch with the correct sound
            // when no intersection points remain, and with the incorrect sound otherwise.
            if (this.shouldCheckIntersectionPoints)
            {
                this.shouldCheckIntersectionPoints = false;
                bool correctPlace = this.CheckIntersectionPoints();
                if (this.shouldPlayPlaceSound)
                {
                    this.shouldPlayPlaceSound = false;
                    if (correctPlace)
                    {
                        MainMenu.AudioEngine.PlaySound("piece-place-correct", 0.7f);
                    }
                    else
                    {
                        MainMenu.AudioEngine.PlaySound("piece-place-incorrect", 0.7f);
                    }
                }
            }
            this.gui.Update(gameTime);
            this.puzzleRenderer.Update(gameTime);
            this.camera.Update(gameTime);
            this.puzzle.Update(gameTime);

            Vector2 pointerSize = new Vector2(80f, 80f);
            float pointerOpacity = 1f;
            Vector4 pointerColor = new Vector4(1f, 1f, 1f, 1f);
            if (this.currentPiece != null)
            {
                pointerSize = new Vector2(150f, 150f);
                pointerOpacity = 1f;
                pointerColor = new Vector4(1f, 0f, 0f, 1f);
                Patch pickedPatch = this.puzzle.PickPatch(this.pointer.Position, base.Graphics.GraphicsDevice.Viewport, this.puzzleRenderer.View, this.puzzleRenderer.Projection);
                // A held piece snaps onto a patch that is free or already holds this same piece.
                // Any other position leaves it lying on the z = 0 plane under the pointer.
                if ((pickedPatch != null) && ((pickedPatch.Piece == null) || (pickedPatch.Piece == this.currentPiece)))
                {
                    this.currentPiece.Patch = pickedPatch;
                    // Measures the patch's up direction in view orientation, takes its difference
                    // from the piece's rotation, and rounds that to a whole quarter turn. The snap
                    // is then a rotation about the patch's forward axis, so the piece sits on the
                    // patch at one of four orientations.
                    Matrix inverseViewRotation = Matrix.Invert(Matrix.CreateFromYawPitchRoll(this.puzzleRenderer.Yaw, this.puzzleRenderer.Pitch, 0f));
                    Vector3 up = Vector3.Transform(pickedPatch.World.Up, inverseViewRotation);
                    float angle = Convert.ToSingle(Math.Atan2(up.X, up.Y));
                    float angleDiff = AngleHelper.AngleDiff(-angle, MathHelper.PiOver2 * this.currentPiece.Rotation);
                    angleDiff = ((float)Math.Round(angleDiff / MathHelper.PiOver2)) * MathHelper.PiOver2;
                    Matrix snapRotation = Matrix.CreateFromAxisAngle(pickedPatch.World.Forward, -angleDiff);
                    Matrix patchRotation = pickedPatch.World;
                    patchRotation.Translation = new Vector3(0f, 0f, 0f);
                    this.currentPiece.World = (Matrix.CreateRotationY(0f) * patchRotation) * snapRotation * Matrix.CreateTranslation(pickedPatch.World.Translation);
                    this.puzzleRenderer.Refresh(this.puzzle);
                }
                else
                {
                    this.currentPiece.Patch = null;
                    Vector3 position = this.PickPlanePos(this.pointer.Position, base.Graphics.GraphicsDevice.Viewport, this.puzzleRenderer.StaticView, this.puzzleRenderer.Projection);
                    this.currentPiece.Position = new Vector2(position.X, position.Y);
                    this.currentPiece.World = this.puzzle.GetWorldOnPlane(position, this.currentPiece.Rotation);
                    this.puzzleRenderer.Refresh(this.puzzle);
                }

                // Leaving a patch, so that the piece is over empty space now, requests an
                // intersection recheck because the patch it occupied is free again.
                if ((this.lastPickedPatch != pickedPatch) && (pickedPatch == null))
                {
                    this.shouldCheckIntersectionPoints = true;
                }
                this.lastPickedPatch = pickedPatch;
            }
            else
            {
                // With nothing held, the pointer grows to 160 over a pickable piece and is 100
                // elsewhere. A held piece gives 150 and a red tint.
                Piece pickedPiece = this.puzzle.PickPiece(this.pointer.Position, base.Graphics.GraphicsDevice.Viewport, this.puzzleRenderer.StaticView, this.puzzleRenderer.View, this.puzzleRenderer.Projection);
                if (pickedPiece != null)
                {
                    pointerSize = new Vector2(160f, 160f);
                    pointerOpacity = 1f;
                }
                else
                {
                    pointerSize = new Vector2(100f, 100f);
                    pointerOpacity = 1f;
                }
            }
            if (this.pointer.Data == null)
            {
                // Eases the pointer 40% of the way toward its target size per frame, scaled by the
                // puzzle scale, and 20% toward its target colour. For example, a size of 80 with a
                // target of 150 becomes 108. The pointer is hidden while play is paused.
                this.pointer.Size = Vector2.Lerp(this.pointer.Size, pointerSize * this.puzzle.Scale, 0.4f);
                this.pointer.Opacity += (pointerOpacity - this.pointer.Opacity) * 0.4f;
                this.pointer.Color = Vector4.Lerp(this.pointer.Color, pointerColor, 0.2f);
                this.pointer.Visible = this.GameRunning;
            }
        }
    }
}
