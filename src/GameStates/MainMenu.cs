/*
 * Runs the title-menu game state. LoadContent calls Initialize, which builds the save device,
 * skin, Gui, gamer tracking, texture list, piece types, puzzle shapes, tutorial and levels into
 * one GameSettings object that the ScreenManager carries as its Data. Menu screens report choices
 * as strings to screenManager_EventHappened, which starts a Game state after a white fade-out or,
 * in trial mode, may send the player to the nag screen instead. Several engine objects are copied
 * into static fields so other code can reach them through static properties once Initialize and
 * LoadContent have run. Update handles a pending save-device selection, eases the logo and drives
 * the gui, and Render draws the background, then the screens, then the gui.
 */
using Cubism.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using System.Collections.Generic;
using GameEngine;
using GameEngine.Core;
using GameEngine.ContentLoader;
using TitanUI;
using TitanUI.Designs;
using Cubism.GameStates.Screens;
using Cubism.Logic;
using GameEngine.Input;
using Cubism.Menus;
using System;
using GameEngine.Storage;
using Cubism.Logic.Levels;
using Cubism.Logic.Puzzles;
using Cubism.Logic.Tutorial;
using Cubism.Audio;
using Cubism.Profiling;
using Animations = TitanUI.Animations;

namespace Cubism.GameStates
{
    class MainMenu : GameState
    {
        /// <summary>
        /// Highest level number a trial player may start from the Levels menu. It is static, so the
        /// value passed to the most recently constructed MainMenu applies everywhere, including the
        /// nag text in screenManager_EventHappened.
        /// </summary>
        public static int MaxTrialLevelNumber;

        private Skin skin;
        private Gui gui;
		private Image logo;
        private GameSettings gameSettings;
        private BackgroundRenderer backgroundRenderer;
        private ScreenManager screenManager;
        private Front frontScreen;
        /// <summary>
        /// Created in LoadContent, not Initialize, so it stays null until content loading reaches
        /// that point; FindProfile checks for this before applying volumes.
        /// </summary>
        private static AudioEngine audioEngine;
        private ShapeRenderer shapeRenderer;
        private ControllerButtonsStrip controllerButtons;
        /// <summary>
        /// This and the other static fields named with STATIC or Static mirror instance fields and
        /// are assigned in Initialize, so the static properties below return null until Initialize
        /// has run.
        /// </summary>
        private static ShapeRenderer shapeRendererSTATIC;
        private TextureCollection textureCollection;
        private static TextureCollection textureCollectionSTATIC;
        private static InputManager inputManagerStatic;
        private static GameForm frameWorkStatic;
        private ISaveDevice storageManager;
        /// <summary>
        /// Set by the save device's DeviceSelected event and consumed by Update, which clears it
        /// and calls FindProfile on the next frame.
        /// </summary>
        private bool deviceSelected;
        private GamersManager gamersManager;
        private Cubism.GameStates.Screens.NagScreen nagScreen;
        /// <summary>
        /// Only created when the game is in trial mode at Initialize, so it may be null and is
        /// null-checked before use.
        /// </summary>
        private ControllerButtonsStrip buyButtonStrip;
        private static ControllerButtonsStrip controllerButtonsStatic;
        private static BackgroundRenderer backgroundRendererStatic;
        private GameType gameType;
        private static ISaveDevice storageManagerStatic;
        private static GamersManager gamersManagerStatic;
        private Label signedInGamerLabel;
        private Image signedInGamerImage;
        private Texture2D normalLogo;
        private Texture2D demoLogo;
        /// <summary>
        /// Created at the end of LoadContent, after gamersManager_TrialModeChanged has already been
        /// called once, which is why that handler checks it for null.
        /// </summary>
        private Label trialTimer;
        /// <summary>
        /// Counts the first frames of Update, up to 8, during which the incoming GameTime is
        /// replaced by an all-zero one.
        /// </summary>
        private int frameCounter;
        /// <summary>
        /// True until the first EnteredLoop, which picks a plain fade-in for the first entry and a
        /// fade from white afterwards.
        /// </summary>
        private bool firstTime = true;
        Profiler drawProfiler = new Profiler("Draw");
        Profiler updateProfiler = new Profiler("Update");

        public static AudioEngine AudioEngine
        {
            get { return MainMenu.audioEngine; }
        }

        public static ShapeRenderer Shaperenderer
        {
            get { return MainMenu.shapeRendererSTATIC; }
        }

        public static TextureCollection TextureCollection
        {
            get { return textureCollectionSTATIC; }
        }

        public static InputManager InputManagerStatic
        {
            get { return inputManagerStatic; }
        }

        public static GameForm FrameWorkStatic
        {
            get { return frameWorkStatic; }
        }

        /// <summary>
        /// Stores the trial limit in the static field, overwriting any earlier value.
        /// </summary>
        public MainMenu(int maxTrialLevelNumber)
        {
            MainMenu.MaxTrialLevelNumber = maxTrialLevelNumber;
        }


        /// <summary>
        /// Only sets a flag; the profile lookup itself is deferred to Update so it runs inside the
        /// normal frame loop.
        /// </summary>
        void sharedDevice_DeviceSelected(object sender, EventArgs e)
        {
            this.deviceSelected = true;
 
        }

        /// <summary>
        /// Builds every menu object in a fixed order. The save device comes first, designs are
        /// added to the skin before the Gui is built on it, and gameSettings must hold its piece
        /// types before CreateLevels indexes them. The ScreenManager is created last, because the
        /// screens need gameSettings as their data.
        /// </summary>
        public void Initialize()
        {
            // Create the shared save device and the game settings.
            SharedSaveDevice sharedDevice = new SharedSaveDevice("Cubism");
            // When the player cancels the selector, the response is set to Force, and on
            // disconnection to Rebind. What these responses do is decided by SharedSaveDevice.
            sharedDevice.DeviceSelected += new EventHandler(sharedDevice_DeviceSelected);
            sharedDevice.DeviceSelectorCanceled += delegate(object s, SaveDeviceEventArgs e) { e.Response = SaveDeviceEventResponse.Force; };
            sharedDevice.DeviceDisconnected += delegate(object s, SaveDeviceEventArgs e) { e.Response = SaveDeviceEventResponse.Rebind; };

            // The prompt is issued before the device is added to the form's components; selection
            // is reported later through DeviceSelected.
            sharedDevice.PromptForDevice();
            storageManager = sharedDevice;
            // Registering it as a game component lets the form update the save device each frame.
            this.GameForm.Components.Add(sharedDevice);
            storageManagerStatic = this.storageManager;

            frameWorkStatic = this.GameForm;
            inputManagerStatic = this.InputManager;

            // The X-button handler is only attached when the game starts in trial mode; a game
            // that starts unlocked never listens for it.
            if (Guide.IsTrialMode)
            {
                inputManagerStatic.GamePadDown += new InputManager.GamePadButtonEvent(inputManagerStatic_GamePadDown);
            }
           
            // Skin textures are read from Content\Gui; the two 1024 values are passed through to
            // the Skin constructor.
            this.skin = new Skin("Content\\Gui", 1024, 1024);
            this.CreateDesigns();

            // The gui is sized to the preferred back buffer and driven by gamepad. Its 0.3 second
            // default fade time is reused by StartGame and EnteredLoop for the white fades.
            this.gui = new Gui(this.skin, this.Graphics.PreferredBackBufferWidth, this.Graphics.PreferredBackBufferHeight, ControlMethod.GamePad);
            this.gui.DefaultFadeTime = 0.3f;
            this.gui.HoverControlChanged += new Gui.ControlEvent(this.gui_HoverControlChanged);
            this.gui.ControlClicked += new Gui.ControlEvent(this.gui_ControlClicked);

            // The manager is mirrored in a static field so InvokeBuyNow, which is static, can read
            // the active pad and current gamer.
            this.gamersManager = new GamersManager();
            gamersManagerStatic = this.gamersManager;
            this.gamersManager.ActiveGamePadChanged += new GamersManager.ActiveGamePadEvent(this.gamersManager_ActiveGamePadChanged);
            this.gamersManager.CurrentGamerChanged += new GamersManager.CurrentGamerEvent(this.gamersManager_CurrentGamerChanged);
            this.gamersManager.TrialModeChanged += new GamersManager.TrialModeChangedEvent(gamersManager_TrialModeChanged);

            this.shapeRenderer = new ShapeRenderer();
            MainMenu.shapeRendererSTATIC = this.shapeRenderer;
            string path = "Textures/";
            // The collection scans Content/Textures with a "_thumb" suffix; the file names it
            // finds drive the texture list built below.
            this.textureCollection = new TextureCollection("Content/"+path, "_thumb");
            textureCollectionSTATIC = this.textureCollection;

            this.gameSettings = new GameSettings();
            this.gameSettings.FileExtension = ".profile";
            this.gameSettings.ProfilePath = @"Content\Profiles\";
            // The "No texture" entry is added first with null paths and a shading of 0, so it sits
            // ahead of every scanned texture.
            this.gameSettings.Addtexture("No texture", null, null,0);

            // Per-texture shading overrides; any texture not listed gets 1.
            Dictionary<string, float> shadingDict = new Dictionary<string, float>();
            shadingDict.Add("Outdoor", 0.5f);
            shadingDict.Add("Room", 0.5f);
            foreach (FileInfo item in this.textureCollection.Infos)
            {
                // Derives the texture key from the thumbnail file name. For example
                // "Outdoor_thumb.xnb" becomes "Outdoor", registered with "Textures/Outdoor",
                // "Textures/Outdoor_normal" and shading 0.5 from the dictionary. Note that Replace
                // removes "_thumb" anywhere in the name, not only at the end.
                string name = item.Name.Replace("_thumb","").Replace(".xnb","");
                float shading = 1;
                if (shadingDict.ContainsKey(name))
                {
                    shading = shadingDict[name];
                }
                this.gameSettings.Addtexture(name, path + name, path + name + "_normal",shading);
            }

            // The three piece types are added in a fixed order, so types[0] is "Irregular",
            // types[1] is "Regular" and types[2] is "Hybrid". CreateLevels and CreateTutorial
            // select them by these indices, so reordering these calls changes every level.
            this.gameSettings.PieceTypes.Add(new PieceType("Irregular", p0:  10, p1:  400, p2:  400, p3:  400, 
                                                             p4: 10, p5: 400, p6:  400, p7:  400, 
                                                             p8: 10, p9: 400, p10:  400, p11:  400, 
                                                             p12: 10, p13: 400, p14:  400, p15:  400, 
                                                             n0: 0,     n1: 0, n2: 0, n3: 0, 
                                                             n4: 0,     n5: 0, n6: 0, n7: 0, 
                                                             noNeighbors: false));
            this.gameSettings.PieceTypes.Add(new PieceType("Regular", p0:    10, p1:    4000, p2:    50000, p3:    4000, 
                                                             p4: 10, p5: 4000, p6:    50000, p7: 4000, 
                                                             p8: 10, p9: 4000, p10:    50000, p11: 4000, 
                                                             p12: 10, p13: 4000, p14:    50000, p15: 4000, 
                                                             n0: 1000,   n1: 500, n2: 20, n3: 10, 
                                                             n4:    5,      n5:       2, n6: 0,  n7: 0, 
                                                             noNeighbors: true));
            this.gameSettings.PieceTypes.Add(new PieceType("Hybrid", p0:    10, p1:    400, p2:     2000, p3:    400, 
                                                             p4: 10, p5: 400, p6:    2000, p7: 400, 
                                                             p8: 10, p9: 400, p10:    2000, p11: 400, 
                                                             p12: 10, p13: 400, p14:    2000, p15: 400, 
                                                             n0: 7000,   n1: 5000, n2: 100, n3: 50, 
                                                             n4:    5,      n5:       2, n6: 0,  n7: 0, 
                                                             noNeighbors: false));
            
            // Shapes offered in the puzzle list, in the order shown to the player. Levels build
            // their own shape instances and do not draw from this list.
            this.gameSettings.Puzzles.Add(new Cube(1, 1, 1));
            this.gameSettings.Puzzles.Add(new Cube(1, 2, 1));
            this.gameSettings.Puzzles.Add(new Cube(1, 3, 1));
            this.gameSettings.Puzzles.Add(new Cube(1, 4, 1));
            this.gameSettings.Puzzles.Add(new Cube(2, 1, 2));
            this.gameSettings.Puzzles.Add(new Cube(2, 1, 3));
            this.gameSettings.Puzzles.Add(new Cube(2, 1, 4));
            this.gameSettings.Puzzles.Add(new Cube(2, 2, 2));
            this.gameSettings.Puzzles.Add(new Cube(2, 3, 2));
            this.gameSettings.Puzzles.Add(new Cube(2, 4, 2));
            this.gameSettings.Puzzles.Add(new Cube(3, 3, 2));
            this.gameSettings.Puzzles.Add(new Cube(3, 3, 3));
            this.gameSettings.Puzzles.Add(new Cube(4, 4, 4));
            this.gameSettings.Puzzles.Add(new Cube(4, 5, 4));
            this.gameSettings.Puzzles.Add(new Cube(5, 5, 5));
            this.gameSettings.Puzzles.Add(new Cube(3, 1, 3));
            this.gameSettings.Puzzles.Add(new Cube(4, 1, 4));
            this.gameSettings.Puzzles.Add(new Cube(5, 1, 5));
            this.gameSettings.Puzzles.Add(new Cube(6, 1, 6));
            this.gameSettings.Puzzles.Add(new Star(1, 1, 0, 0, 0, 0, "L-shape"));
            this.gameSettings.Puzzles.Add(new Star(1, 1, 1, 0, 0, 0, "T-shape"));
            this.gameSettings.Puzzles.Add(new Star(1, 1, 1, 1, 0, 0, "Cross"));
            this.gameSettings.Puzzles.Add(new Star(1, 1, 1, 1, 1, 0, "Pyramid"));
            this.gameSettings.Puzzles.Add(new Star(1, 1, 1, 1, 1, 1, "Star"));
            this.gameSettings.Puzzles.Add(new Pyramid(3));
            this.gameSettings.Puzzles.Add(new Pyramid(5));
            this.gameSettings.Puzzles.Add(new Pyramid(7));
            this.gameSettings.Puzzles.Add(new Diamond(3));
            this.gameSettings.Puzzles.Add(new Diamond(5));
            this.gameSettings.Puzzles.Add(new Ring(3, 1));
            this.gameSettings.Puzzles.Add(new Ring(4, 1));
            this.gameSettings.Puzzles.Add(new Ring(5, 1));
            this.gameSettings.Puzzles.Add(new Ring(6, 1));
            
            // Must run after the piece types are added, since both CreateLevels and CreateTutorial
            // index gameSettings.PieceTypes.
            this.CreateLevels();

            this.screenManager = new ScreenManager(this.gui);
            // Screens read gameSettings through the manager's Data, so this has to be set before
            // any screen is constructed.
            this.screenManager.Data = this.gameSettings;
            this.screenManager.EventHappened += new ScreenManager.EventHandler(this.screenManager_EventHappened);
            this.screenManager.ScreenChanged += new ScreenManager.EventHandlerChanged(screenManager_ScreenChanged);

            this.frontScreen = new Front(this.screenManager);
            // The front screen is shown without animation, so screenManager_ScreenChanged plays no
            // slide sound at startup.
            this.screenManager.GoToScreen(this.frontScreen,false);
            this.nagScreen = new Screens.NagScreen(this.screenManager);

            // The logo starts centred horizontally and 278 pixels above the vertical centre;
            // Update then slides it toward its target each frame.
            this.logo = new Image(this.gui, this.Graphics.PreferredBackBufferWidth / 2, this.Graphics.PreferredBackBufferHeight / 2 - 150 - 128, 1024, 256);
            this.logo.MidHandle = true;
            // The four background colours are CornflowerBlue blended toward black, dark blue, red
            // and yellow.
            this.backgroundRenderer = new BackgroundRenderer(Color.Lerp(Color.CornflowerBlue, Color.Black, 0.5f),
                                                             Color.Lerp(Color.CornflowerBlue, Color.DarkBlue, 0.5f),
                                                             Color.Lerp(Color.CornflowerBlue, Color.Red, 0.3f), 
                                                             Color.Lerp(Color.CornflowerBlue, Color.Yellow, 0.3f), 
 
                                                                this.Graphics.PreferredBackBufferWidth, this.Graphics.PreferredBackBufferHeight);
            MainMenu.backgroundRendererStatic = this.backgroundRenderer;

            // When the title-safe area reaches the full back-buffer width, meaning no side margin,
            // the strip is placed 500 pixels from the right edge instead of 425. For example, with
            // a safe right edge of 1216 on a 1280 buffer the strip starts at x 791.
            int trialScreenWidth = 425; // Updates if screen is wide
            if (this.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Right == this.Graphics.PreferredBackBufferWidth)
            {
                trialScreenWidth = 500;
            }
            // The strip sits 36 pixels above the bottom of the title-safe area and is shared
            // through the static ControllerButtonsStrip property.
            controllerButtons = new ControllerButtonsStrip
                (this.gui, this.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Right - trialScreenWidth, this.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Bottom - 36, 500, 32);
            controllerButtons.AddImage("ButtonA", "Select", 32,22);
            controllerButtons.AddImage("ButtonB", "Back", 32,22);
            MainMenu.controllerButtonsStatic = this.controllerButtons;

            if (Guide.IsTrialMode)
            {
                // The buy strip is shifted 84 pixels further left and placed 90 pixels above the
                // safe bottom, stacking it above the Select/Back strip.
                this.buyButtonStrip = new ControllerButtonsStrip
                    (this.gui, this.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Right - trialScreenWidth-84, this.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Bottom - 36-36-18, 500, 32);
                this.buyButtonStrip.AddImage("ButtonX", "Unlock game", 32, 22);
                
            }

            this.screenManager.ToFront();

        }

        /// <summary>
        /// Registers the tutorial first, then 70 numbered levels. All levels use types[0..2] as set
        /// up in Initialize; the string argument is a texture name or null, and the remaining
        /// values are passed to Level unchanged.
        /// </summary>
        private void CreateLevels()
        {
            this.CreateTutorial();

            var levels = this.gameSettings.LevelManager;
            var types = this.gameSettings.PieceTypes;

            levels.AddLevel("Level 1", new Level(new Cube(1, 1, 1), types[0], "Colored", 8532, 0.6666667f, true, "First one"));
            levels.AddLevel("Level 2", new Level(new Cube(1, 1, 1), types[0], "Colored", 45673433, 0.33333334f, true, "Simple enough"));
            levels.AddLevel("Level 3", new Level(new Cube(1, 1, 1), types[0], "Colored", 34563, 0.16666667f, true, "4 pieces missing"));
            levels.AddLevel("Level 4", new Level(new Cube(1, 1, 1), types[0], "Colored", 57383, 0.083333336f, true, "5 pieces missing"));
            levels.AddLevel("Level 5", new Level(new Cube(1, 1, 1), types[0], "Colored", 57384, 0f, true, "6 colorful pieces"));
            levels.AddLevel("Level 6", new Level(new Cube(1, 1, 1), types[0], null, 856348, 0.5833333f, true, "New colors for pieces & cube sides"));
            // Levels 6 to 8 pass identical arguments except for the float value.
            levels.AddLevel("Level 7", new Level(new Cube(1, 1, 1), types[0], null, 856348, 0.33333334f, true, "Level 6 revisited"));
            levels.AddLevel("Level 8", new Level(new Cube(1, 1, 1), types[0], null, 856348, 0.16666667f, true, "Dejavu, again..."));
            levels.AddLevel("Level 9", new Level(new Cube(1, 1, 1), types[0], null, 856349, 0.083333336f, true, "One piece set"));
            levels.AddLevel("Level 10", new Level(new Cube(1, 1, 1), types[0], null, 856350, 0f, true, "No pieces set"));
            levels.AddLevel("Level 11", new Level(new Cube(1, 1, 1), types[0], "Puppies", 856354, 0.083333336f, true, "New piece type with image"));
            levels.AddLevel("Level 12", new Level(new Cube(1, 1, 1), types[0], "Outdoor", 856370, 0f, true, "Outdoor"));
            levels.AddLevel("Level 13", new Level(new Cube(1, 1, 1), types[0], "Earth", 856358, 0f, true, "The Earth"));
            levels.AddLevel("Level 14", new Level(new Cube(1, 1, 1), types[0], "Room", 856371, 0f, true, "Room"));
            levels.AddLevel("Level 15", new Level(new Cube(1, 1, 1), types[0], "Sky", 856372, 0.083333336f, false, "Sky"));
            levels.AddLevel("Level 16", new Level(new Cube(1, 1, 1), types[0], null, 856351, 0.083333336f, false, "No help from colors"));
            levels.AddLevel("Level 17", new Level(new Cube(1, 1, 1), types[0], null, 856352, 0f, false, "No help from colors again"));
            levels.AddLevel("Level 18", new Level(new Cube(1, 1, 1), types[0], null, 856353, 0f, false, "Same type puzzle"));
            levels.AddLevel("Level 19", new Level(new Cube(1, 1, 1), types[1], null, 856354, 0.25f, true, "New piece type"));
            levels.AddLevel("Level 20", new Level(new Cube(1, 1, 1), types[1], null, 8563400, 0f, true, "Awesome slab"));
            levels.AddLevel("Level 21", new Level(new Cube(1, 1, 1), types[1], null, 8563401, 0f, true, "Marvelous chunk"));
            levels.AddLevel("Level 22", new Level(new Cube(1, 1, 1), types[0], null, 8563402, 0f, true, "Unbelievable solid"));
            levels.AddLevel("Level 23", new Level(new Cube(1, 1, 1), types[2], null, 8563403, 0f, true, "Wonderful hexagon"));
            levels.AddLevel("Level 24", new Level(new Cube(1, 1, 1), types[1], null, 8563404, 0f, true, "Breathtaking brick"));
            levels.AddLevel("Level 25", new Level(new Cube(1, 1, 1), types[2], null, 8563405, 0f, false, "Incredible chunk"));
            levels.AddLevel("Level 26", new Level(new Cube(1, 1, 1), types[1], null, 8563406, 0f, false, "Amazing cube"));
            levels.AddLevel("Level 27", new Level(new Cube(1, 1, 1), types[0], null, 8563407, 0f, false, "Fascinating slab"));
            levels.AddLevel("Level 28", new Level(new Cube(1, 1, 1), types[2], null, 8563408, 0f, false, "Astonishing piece"));
            levels.AddLevel("Level 29", new Level(new Cube(1, 1, 1), types[1], null, 8563409, 0f, false, "Fantastic square"));
            levels.AddLevel("Level 30", new Level(new Cube(1, 1, 1), types[0], "Colored", 8563505, 0f, true, "Colored cube"));
            levels.AddLevel("Level 31", new Level(new Cube(1, 1, 1), types[1], "Dice", 8563506, 0f, true, "Dice texture"));
            levels.AddLevel("Level 32", new Level(new Cube(1, 1, 1), types[2], "Landscape", 8563507, 0f, true, "Mountains"));
            levels.AddLevel("Level 33", new Level(new Cube(1, 1, 1), types[0], "Earth", 8563508, 0f, true, "Square planet"));
            levels.AddLevel("Level 34", new Level(new Cube(1, 1, 1), types[1], "Puppies", 8563509, 0f, true, "Cute solid"));
            levels.AddLevel("Level 35", new Level(new Cube(1, 1, 1), types[0], "Colored", 8563605, 0f, false, "Six colored brick"));
            levels.AddLevel("Level 36", new Level(new Cube(1, 1, 1), types[1], "Dice", 8563606, 0f, false, "Roll the dice"));
            levels.AddLevel("Level 37", new Level(new Cube(1, 1, 1), types[2], "Landscape", 8563607, 0f, false, "The Alps"));
            levels.AddLevel("Level 38", new Level(new Cube(1, 1, 1), types[0], "Earth", 8563608, 0f, false, "Why on earth?"));
            levels.AddLevel("Level 39", new Level(new Cube(1, 1, 1), types[1], "Puppies", 8563609, 0f, false, "Doggie world"));
            levels.AddLevel("Level 40", new Level(new Cube(2, 1, 1), types[0], "Colored", 54323, 0.5f, true, "Longer shape"));
            levels.AddLevel("Level 41", new Level(new Cube(2, 1, 1), types[0], "Colored", 54326, 0.15f, true, "Longer shape again"));
            levels.AddLevel("Level 42", new Level(new Cube(2, 1, 1), types[0], "Colored", 54327, 0f, true, "Longer shape again"));
            levels.AddLevel("Level 43", new Level(new Cube(2, 1, 1), types[0], null, 54329, 0.05f, true, "10 pieces"));
            levels.AddLevel("Level 44", new Level(new Cube(2, 1, 1), types[1], null, 54330, 0.15f, true, "10 regular pieces"));
            levels.AddLevel("Level 45", new Level(new Cube(2, 1, 1), types[2], null, 54332, 0f, true, "10 hybrid pieces"));
            levels.AddLevel("Level 46", new Level(new Cube(2, 1, 1), types[0], "Puppies", 94345, 0.05f, true, "10 puppies"));
            levels.AddLevel("Level 47", new Level(new Cube(2, 1, 2), types[0], "Earth", 94349, 0.28125f, true, "16 pieces earth"));
            levels.AddLevel("Level 48", new Level(new Cube(2, 1, 2), types[0], "Kittens", 4798543, 0.15625f, true, "16 kittens"));
            levels.AddLevel("Level 49", new Level(new Cube(2, 1, 2), types[0], null, 23234, 0.28125f, true, "16 colored pieces"));
            levels.AddLevel("Level 50", new Level(new Cube(2, 1, 2), types[0], null, 18423, 0.15625f, true, "16 colored brick"));
            levels.AddLevel("Level 51", new Level(new Cube(1, 2, 1), types[0], null, 48423, 0.04f, true, "10 Bricks"));
            levels.AddLevel("Level 52", new Level(new Cube(1, 2, 1), types[0], null, 68423, 0f, true, "Deciblock"));
            levels.AddLevel("Level 53", new Level(new Cube(1, 1, 2), types[0], null, 749363, 0f, true, "10-4"));
            levels.AddLevel("Level 54", new Level(new Cube(1, 1, 2), types[1], null, 34523, 0f, true, "Regular 10"));
            levels.AddLevel("Level 55", new Level(new Cube(1, 3, 1), types[0], null, 227433, 0f, true, "Fourteen"));
            levels.AddLevel("Level 56", new Level(new Cube(1, 4, 1), types[0], null, 573462, 0.2f, true, "Eight + 10"));
            levels.AddLevel("Level 57", new Level(new Cube(3, 1, 1), types[1], "Colored", 73542, 0.1f, true, "Colored stick"));
            levels.AddLevel("Level 58", new Level(new Cube(4, 1, 1), types[0], "Colored", 4738923, 0f, true, "Colored 18s"));
            levels.AddLevel("Level 59", new Level(new Cube(4, 1, 1), types[0], "Kittens", 46243, 0f, true, "Cat's world."));
            levels.AddLevel("Level 60", new Level(new Cube(2, 2, 2), types[0], "Colored", 56383, 0.05f, false, "Rubism cube"));
            levels.AddLevel("Level 61", new Level(new Cube(3, 3, 3), types[1], "Colored", 478463, 0.2f, false, "3x3x3 Rubism cube"));
            levels.AddLevel("Level 62", new Level(new Cube(3, 3, 3), types[2], "Colored", 422548, 0.2f, true, "Regular rubism cube"));
            levels.AddLevel("Level 63", new Level(new Cube(3, 3, 3), types[0], "Colored", 3526, 0f, true, "Irregular rubism cube"));
            levels.AddLevel("Level 64", new Level(new Cube(3, 3, 3), types[0], "Puppies", 3521612, 0f, true, "Puppy life"));
            levels.AddLevel("Level 65", new Level(new Cube(3, 3, 3), types[0], "Kittens", 64343, 0f, true, "It's a cats world"));
            levels.AddLevel("Level 66", new Level(new Pyramid(3), types[0], null, 546237, 0.075f, true, "Pyramid"));
            levels.AddLevel("Level 67", new Level(new Pyramid(4), types[0], "Outdoor", 46737, 0.05f, true, "Larger pyramid"));
            levels.AddLevel("Level 68", new Level(new Ring(3, 1), types[0], "Room", 327128, 0f, true, "Room ring"));
            levels.AddLevel("Level 69", new Level(new Ring(3, 1), types[0], null, 93652, 0.1f, true, "Colored ring"));
            levels.AddLevel("Level 70", new Level(new Cube(4, 4, 4), types[0], null, 132743, 0f, true, "Ultimate cube"));
        }

        /// <summary>
        /// Builds a tutorial as an ordered task list and attaches it to a one-by-one-by-one cube
        /// level named "Tutorial". Positions come from the preferred back buffer size with integer
        /// division. For example, at 1280x720 the heading is at (640, 130), textTop is 190, and the
        /// closing line is at y 515.
        /// </summary>
        private void CreateTutorial()
        {
            int width = this.Graphics.PreferredBackBufferWidth;
            int height = this.Graphics.PreferredBackBufferHeight;
            Tutorial tutorial = new Tutorial();

            tutorial.AddTask(new TutorialText(tutorial, "Welcome to Cubism. This tutorial will guide you through the basics of the game.", 30));
            tutorial.AddTask(new TutorialDescription(tutorial, "This is the game screen, where you put the puzzle together. A puzzle consists of the following:", 40, 0, 1, new Vector2(width / 2, height / 4 - 50), TutorialDescription.CoordClass.Vector2, 0));
            tutorial.AddTask(new TutorialDescription(tutorial, "", 20, 10, 2, Vector2.Zero, TutorialDescription.CoordClass.Vector2, 0));

            float textTop = height / 4 + 10;
            tutorial.AddTask(new TutorialDescription(tutorial, "Pieces", 30, 0, 1, new Vector2(width / 2, textTop), TutorialDescription.CoordClass.Vector2, 0));
            // One "Piece" label is added for each piece index from 0 to 5, tied to the piece
            // rather than to a fixed position.
            for (int pieceIndex = 0; pieceIndex < 6; pieceIndex++)
            {
                tutorial.AddTask(new TutorialDescription(tutorial, "Piece", 30, 100, 0.5f, Vector2.Zero, TutorialDescription.CoordClass.Piece, pieceIndex));
            }
            tutorial.AddTask(new TutorialDescription(tutorial, "A cube shape", 30, 0, 1, new Vector2(width / 2, textTop + 30), TutorialDescription.CoordClass.Vector2, 0));
            tutorial.AddTask(new TutorialDescription(tutorial, "Cube shape", 30, 190, 2, new Vector2(width / 2 + 1, height / 2), TutorialDescription.CoordClass.Vector2, 0));
            tutorial.AddTask(new TutorialDescription(tutorial, "The aim of the game is to drag the pieces onto the sides of the cube shape to solve the puzzle", 40, 0, 2, new Vector2(width / 2, height / 4 * 3 - 25), TutorialDescription.CoordClass.Vector2, 0));
            // These three labels are tied to patches 1, 3 and 4 by index, rather than to a screen
            // position.
            tutorial.AddTask(new TutorialDescription(tutorial, "Cube side", 30, 65, 0.125f, Vector2.Zero, TutorialDescription.CoordClass.Patch, 1));
            tutorial.AddTask(new TutorialDescription(tutorial, "Cube side", 30, 65, 0.125f, Vector2.Zero, TutorialDescription.CoordClass.Patch, 3));
            tutorial.AddTask(new TutorialDescription(tutorial, "Cube side", 30, 65, 0.125f, Vector2.Zero, TutorialDescription.CoordClass.Patch, 4));
            tutorial.AddTask(new TutorialOkButton(tutorial));

            tutorial.AddTask(new TutorialText(tutorial, "To navigate around the cube shape, the right thumbstick is used for rotation and the right and left triggers for zooming.", 40));
            tutorial.AddTask(new TutorialView(tutorial, "Rotate and zoom around the cube shape with the right thumbstick and triggers. The y-axis can be flipped in options", 30));
            tutorial.AddTask(new TutorialText(tutorial, "The cursor is used to select pieces. The cursor is controlled with the left thumbstick", 40));
            tutorial.AddTask(new TutorialCursor(tutorial, "Move the cursor with the left thumbstick. Speed can be adjusted in options.", 30));
            // The piece indices used by the task steps are 0, 2 and 3. Only the third step, with
            // piece 3, passes true for the last argument, matching its text about needing
            // rotation.
            tutorial.AddTask(new TutorialPiece(tutorial, "Pieces are selected with the cursor by pressing the A-button. Select the yellow piece.", 30, 0, "This piece", "", 25, true, false));
            tutorial.AddTask(new TutorialPiece(tutorial, "Well done, you have now selected the piece. Pressing the A-button again will deselect it. The Shoulder-, B-, X-, and Y-buttons are used to rotate the selected piece. Now drag the piece onto the cube shape, by moving the cursor over the shown cube side and press the A-button. You might have to rotate the view.", 24, 0, "This piece", "Onto here", 25, false, false));
            tutorial.AddTask(new TutorialText(tutorial, "Well done, you have now put a single piece onto the cube shape.", 40));
            tutorial.AddTask(new TutorialPiece(tutorial, "Now put the next piece onto the shown cube side.", 30, 2, "This piece", "Onto here", 25, false, false));
            tutorial.AddTask(new TutorialText(tutorial, "Well done, you have now put two pieces onto the cube shape.", 40));
            tutorial.AddTask(new TutorialPiece(tutorial, "Now put the third onto there. This piece needs to be rotated to fit.", 30, 3, "This piece", "Onto this", 25, false, true));
            tutorial.AddTask(new TutorialText(tutorial, "Now three pieces fit perfectly onto the cube shape. Now put the last pieces onto the cube until they all fit nicely together.", 40));
            tutorial.AddTask(new TutorialText(tutorial, "You can save or exit a game at any time from the pause menu. Enter the pause menu with the back or start button. Saved games are loaded from the load menu.", 40));

            // Uses PieceTypes[0], the "Irregular" type.
            Level tutorialLevel = new Level(new Cube(1, 1, 1), this.gameSettings.PieceTypes[0], "Colored", 234533, 0, false, "Getting started...");
            tutorialLevel.Tutorial = tutorial;
            this.gameSettings.LevelManager.AddLevel("Tutorial", tutorialLevel);
        }

        /// <summary>
        /// Reacts only to the X button on the gamer manager's active pad, and only while Guide
        /// still reports trial mode, so after a purchase the handler does nothing.
        /// </summary>
        void inputManagerStatic_GamePadDown(GamePadButton button, int gamePadIndex)
        {
            if (gamePadIndex == gamersManager.ActiveGamePad && Guide.IsTrialMode)
            {
                if (button == GamePadButton.X)
                {
                    InvokeBuyNow();
                }
            }
        }

        /// <summary>
        /// Sound depends on fade direction. An animated change with a target screen plays the
        /// slide-out sound; an animated change with a null target plays slide-in. Non-animated
        /// changes are silent.
        /// </summary>
        void screenManager_ScreenChanged(Control fadedTo, Control fadedFrom, bool animate)
        {
            if (animate)
            {
                if (fadedTo != null)
                {
                    AudioEngine.PlaySound("menu-slide_out", 0.5f);
                }
                else
                {
                    AudioEngine.PlaySound("menu-slide_in", 0.5f);
                }
            }
        }

        /// <summary>
        /// Uses the static AudioEngine property, so it depends on LoadContent having created the
        /// engine.
        /// </summary>
        void gui_ControlClicked(Control control)
        {
            if (control != null)
            {
                AudioEngine.PlaySound("menu-select", 0.7f);
            }
        }

        void gui_HoverControlChanged(Control control)
        {
            if (control != null)
            {
                AudioEngine.PlaySound("menu-move", 0.7f);
            }
        }

        void gamersManager_CurrentGamerChanged(GamersManager gamersManager, SignedInGamer currentGamer)
        {
            this.FindProfile();
            
        }

        /// <summary>
        /// Keeps the gui's gamepad control on whichever pad gamersManager reports as active.
        /// </summary>
        void gamersManager_ActiveGamePadChanged(GamersManager gamersManager, int gamePadIndex)
        {
            this.gui.GamePadIndexControl = (PlayerIndex)gamePadIndex;
        }

        public static ControllerButtonsStrip ControllerButtonsStrip
        {
            get { return MainMenu.controllerButtonsStatic; }
        }

        public static BackgroundRenderer BackgroundRendererStatic
        {
            get { return MainMenu.backgroundRendererStatic; }
        }

        /// <summary>
        /// Dispatches string messages from screens. "Exit" quits after a fade in the full game, but
        /// in trial mode it shows the nag screen with an exit button. "ExitDemo" always quits after
        /// a fade. In trial mode Levels may still start, while Puzzle, FreeForm and LoadPuzzle show
        /// the nag screen. Unknown messages fall through with no effect.
        /// </summary>
        void screenManager_EventHappened(string message)
        {
            if (message == "Exit")
            {
                if (!Guide.IsTrialMode)
                {
                    this.gui.FadeOut().Finished += new Fade.EventHandler(this.MainMenu_Finished);
                }
                else
                {
                    // Records the current screen before switching, so the nag screen knows where
                    // to return.
                    nagScreen.GoBackScreen = screenManager.ActiveScreen;
                    // This text counts the 70 levels that CreateLevels adds; both must change
                    // together.
                    this.nagScreen.Title = "Unlock full version to get 70 levels, puzzle and free form playing modes. Cubism is puzzling fun for hours.";
                    nagScreen.ShowExitButton();

                    this.screenManager.GoToScreen(this.nagScreen);
                }
            }
            if (message == "ExitDemo")
            {
                this.gui.FadeOut().Finished += new Fade.EventHandler(this.MainMenu_Finished);
            }
            if (!Guide.IsTrialMode)
            {
                switch (message)
                {
                    case "Levels":
                        this.StartGame(GameType.Levels);
                        break;
                    case "Puzzle":
                        this.StartGame(GameType.Puzzle);
                        break;
                    case "FreeForm":
                        this.StartGame(GameType.FreeForm);
                        break;
                    case "LoadPuzzle":
                        this.StartGame(GameType.LoadPuzzle);
                        break;
                    default:
                         break;
                }
            }
            else
            {
                switch (message)
                {
                    case "Levels":
                        // The selected level in the Levels settings is compared with the trial
                        // limit. For example, with MaxTrialLevelNumber 3, a selected level of 4
                        // shows "The demo only has 3 levels, unlock full version to play more",
                        // while level 3 starts the game. A limit of 1 drops the plural "s".
                        if (this.gameSettings[GameType.Levels].Level>MainMenu.MaxTrialLevelNumber)
                        {
                            string plural = "";
                            if (MainMenu.MaxTrialLevelNumber != 1)
                            {
                                plural = "s";
                            }
                            ShowNagScreen("The demo only has " + MainMenu.MaxTrialLevelNumber + " level"+plural+", unlock full version to play more");
                            break;
                        }
                        this.StartGame(GameType.Levels);
                        break;
                    case "Puzzle":
                        this.ShowNagScreen("Unlock full version to play puzzle mode" );
                        break;
                    case "FreeForm":
                        this.ShowNagScreen("Unlock full version to play free form mode");
                        break;
                    case "LoadPuzzle":
                        this.ShowNagScreen("Unlock full version to load puzzles");
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the message and the return screen before switching; the return screen must be read
        /// before GoToScreen changes ActiveScreen.
        /// </summary>
        private void ShowNagScreen(string title)
        {           
            this.nagScreen.Title = title;
            nagScreen.GoBackScreen = screenManager.ActiveScreen;
            this.screenManager.GoToScreen(this.nagScreen);
        }

        private void MainMenu_Finished()
        {
            this.Exit();
        }

        /// <summary>
        /// The fade's Finished callback takes no arguments, so the requested type is kept in a
        /// field for StartGame_FadeFinished to read.
        /// </summary>
        private void StartGame(GameType gameType)
        {
            this.gameType = gameType;
            this.gui.FadeOut(FadeType.Fade, Color.White, this.gui.DefaultFadeTime).Finished += new Fade.EventHandler(this.StartGame_FadeFinished);
        }

        private void StartGame_FadeFinished()
        {
            // The new Game state shares this menu's skin, gui and settings; when control comes
            // back, EnteredLoop fades in from white.
            this.GoToState(new Game(this.skin, this.gui, this.gameSettings, this.gameType));
        }


        /// <summary>
        /// Replaces the skin's "Button" design animations. At rest a button is bluish on
        /// "Button_0". Gaining focus scales it to 1.05 by 1.025 on "Button_1" and turns it white
        /// over 0.5 seconds, and losing focus reverses this. A click plays once, going from the
        /// enlarged scale to 1 and back to the enlarged scale. Disabled buttons are a static grey.
        /// </summary>
        private void CreateDesigns()
        {
            Design button = this.skin.Designs["Button"];
            Vector4 normal = new Vector4(0.6f, 0.6f, 0.8f, 1);
            Vector4 white = new Vector4(1, 1, 1, 1);
            Vector2 mouseOverScale = new Vector2(1.05f, 1.025f);

            button[EventType.Normal] = new Animations.Animation(0, "Button_0");
            button[EventType.Normal].AddNode(new Animations.AnimationNode(0, normal));
            button[EventType.GainFocus] = new Animations.Animation(0.5f);
            // GainFocus and LoseFocus colours are set per node after creation, so both ends of
            // each transition carry a colour along with the scale and frame.
            button[EventType.GainFocus].AddNode(new Animations.AnimationNode(0, new Vector2(1, 1), "Button_0"));
            button[EventType.GainFocus].AddNode(new Animations.AnimationNode(1, mouseOverScale, "Button_1"));
            button[EventType.GainFocus].Nodes[0].Color = normal;
            button[EventType.GainFocus].Nodes[1].Color = white;

            button[EventType.LoseFocus] = new Animations.Animation(0.5f);
            button[EventType.LoseFocus].AddNode(new Animations.AnimationNode(0, mouseOverScale, "Button_1"));
            button[EventType.LoseFocus].AddNode(new Animations.AnimationNode(1, new Vector2(1, 1), "Button_0"));
            button[EventType.LoseFocus].Nodes[0].Color = white;
            button[EventType.LoseFocus].Nodes[1].Color = normal;


            button[EventType.Clicked] = new Animations.Animation(0.5f, "", Animations.Animation.AnimationPlayType.Once); ;
            button[EventType.Clicked].AddNode(new Animations.AnimationNode(0, mouseOverScale, "Button_1"));
            button[EventType.Clicked].AddNode(new Animations.AnimationNode(0.5f, new Vector2(1, 1), "Button_1"));
            button[EventType.Clicked].AddNode(new Animations.AnimationNode(1, mouseOverScale, "Button_1"));
            button[EventType.Clicked].Nodes[0].Color = white;
            button[EventType.Clicked].Nodes[1].Color = white;
            button[EventType.Clicked].Nodes[2].Color = white;

            button[EventType.Disabled] = new Animations.Animation(0, "Button_0");
            button[EventType.Disabled].AddNode(new Animations.AnimationNode(0, new Vector4(0.5f, 0.5f, 0.5f, 1)));

        }

        /// <summary>
        /// Called whenever this state becomes active. It refreshes the active screen, fades the gui
        /// in (plainly on first entry and from white afterwards, to match StartGame's white
        /// fade-out), points gamersManager at this state's InputManager and resets the form's
        /// elapsed time.
        /// </summary>
        public override void EnteredLoop()
        {
            if (this.screenManager.ActiveScreen != null)
            {
                this.screenManager.ActiveScreen.UpdateShown();
            }
            if (firstTime)
            {
                this.gui.FadeIn();
               
            }
            else
            {
                this.gui.FadeIn(FadeType.Fade, Color.White, this.gui.DefaultFadeTime);
            }
            this.firstTime = false;
            this.gamersManager.InputManager = this.InputManager;
            this.GameForm.ResetElapsedTime();


        }

        public static ISaveDevice StorageManager
        {
            get { return MainMenu.storageManagerStatic; }
        }

        public static GamersManager GamersManager
        {
            get { return MainMenu.gamersManagerStatic; }
        }


        /// <summary>
        /// Swaps the demo or full logo and shows or hides the trial-only controls. The branch reads
        /// Guide.IsTrialMode directly rather than the argument. When the game becomes unlocked
        /// while the nag screen is showing, that screen is told about the purchase.
        /// </summary>
        void gamersManager_TrialModeChanged(bool isTrialMode)
        {
            if (Guide.IsTrialMode)
            {
                this.logo.Texture = this.demoLogo;
            }
            else
            {
                logo.Texture = normalLogo;

               
                if (screenManager.ActiveScreen == this.nagScreen)
                {
                    this.nagScreen.GamePurchased();
                }
            }
            // Null when this runs from LoadContent before the timer label has been created.
            if (trialTimer != null)
            {
                trialTimer.Visible = Guide.IsTrialMode;
            }
            // Null when the game was unlocked at Initialize, since the strip is only built in
            // trial mode.
            if (buyButtonStrip != null)
            {
                buyButtonStrip.Visible = Guide.IsTrialMode;
            }
            

        }





        // General states

        public override void LoadContent(GraphicsDevice device, ContentTracker content)
        {
            // This initialize is put here to get better load times
            this.Initialize();

            // Updates the gamersManager so the signed in gamer in the controller gets updated.
            this.GameForm.GamerServicesComponent.Update(new GameTime(TimeSpan.FromSeconds(1.0), TimeSpan.FromSeconds(1.0), TimeSpan.FromSeconds(1.0), TimeSpan.FromSeconds(1.0)));
            // Runs after Initialize, so the gamersManager and gameSettings lookups that a gamer
            // change triggers have their objects in place; audioEngine does not exist yet at this
            // point.
            this.gamersManager.CheckCurrentGamer();
            // Reloads skin and gui content whenever the graphics device is reset.
            this.Graphics.DeviceReset += new EventHandler(Graphics_DeviceReset);
           
            this.skin.LoadContent(this.Graphics.GraphicsDevice, this.Content);
            this.backgroundRenderer.LoadContent(device, this.Content);
            this.normalLogo = this.Content.Load<Texture2D>(@"Menu\Logo");
            this.demoLogo = this.Content.Load<Texture2D>(@"Menu\LogoDemo");
            // Called directly with the current trial state so the logo texture, just loaded, is
            // assigned once at start.
            this.gamersManager_TrialModeChanged(Guide.IsTrialMode);

            this.shapeRenderer.LoadContent(this.Graphics.GraphicsDevice, this.Content);
            this.textureCollection.LoadContent(this.Graphics.GraphicsDevice, this.Content);

            // The audio engine reads music from Audio\Music and sound effects from
            // Content/Audio/SoundEffects/, and is exposed through the static AudioEngine property.
            audioEngine = new AudioEngine(@"Audio\Music");
            audioEngine.AddDirectory("Content/Audio/SoundEffects/");
            audioEngine.LoadContent(this.Graphics.GraphicsDevice, this.Content);



            this.gui.LoadContent(this.Graphics.GraphicsDevice, this.Content);
            // The trial countdown label sits in the top-right of the title-safe area, 152 pixels
            // in from the safe right edge.
            trialTimer = new Label("Font", gui, Graphics.GraphicsDevice.Viewport.TitleSafeArea.Right - 152, Graphics.GraphicsDevice.Viewport.TitleSafeArea.Top, 150,10, 20);
            trialTimer.Visible = Guide.IsTrialMode;

            // Resets the elapsed-time measure after loading so the load time is not counted as one
            // long frame.
            this.GameForm.ResetElapsedTime();
        }

        /// <summary>
        /// Chooses the active profile from the signed-in gamer, or "Guest" with no Y inversion and
        /// low sensitivity when no gamer is signed in, and copies its music and sound volumes into
        /// the audio engine. It then rebuilds the gamer badge and refreshes the active screen so it
        /// reflects the new profile.
        /// </summary>
        private void FindProfile()
        {


            if (this.gamersManager.CurrentGamer == null)
            {
                this.gameSettings.ActiveProfile = this.gameSettings.FindProfile("Guest", false, ControllerSensitivity.Low);
            }
            else
            {
                this.gameSettings.ActiveProfile = this.gameSettings.FindProfile(this.gamersManager.CurrentGamer.Gamertag, this.gamersManager.CurrentGamer.GameDefaults.InvertYAxis, this.gamersManager.CurrentGamer.GameDefaults.ControllerSensitivity);
            }

            // Set volume according to profile settings.
            if (this.gameSettings.ActiveProfile != null&&audioEngine!=null)
            {
                audioEngine.MusicVolume = this.gameSettings.ActiveProfile.OptionsSettings.MusicVolume;
                audioEngine.SoundVolume = this.gameSettings.ActiveProfile.OptionsSettings.SoundVolume;
                
            }

            this.UpdateSignedInGamerGFX();
            this.screenManager.RefreshActiveScreen();
        }
        
        /// <summary>
        /// Removes the previous badge controls before creating new ones, so repeated gamer changes
        /// do not stack labels. A signed-in gamer gets a 64x64 picture 2 pixels above the safe
        /// bottom-left, with the label starting 16 pixels to its right. For example, with a safe
        /// left of 64 the picture is at x 66 and the label at x 146. A guest gets only a
        /// 22-pixel-high label at the safe left plus 2.
        /// </summary>
        private void UpdateSignedInGamerGFX()
        {
            if (this.signedInGamerLabel != null)
            {
                this.signedInGamerLabel.Remove();
            }

            if (this.signedInGamerImage != null)
            {
                this.signedInGamerImage.Remove();
            }

            string gamerTag = "Guest";
            int buffer = 2;
            Rectangle titleSafe = Graphics.GraphicsDevice.Viewport.TitleSafeArea;
            int labelX = titleSafe.Left + buffer;
            int labelHeight = 22;

            if (this.gamersManager.CurrentGamer != null)
            {
                gamerTag = this.gamersManager.CurrentGamer.Gamertag;
                
                signedInGamerImage = new Image(gui, labelX, titleSafe.Bottom - 64 - buffer, 64,64);
                
                GamerProfile gamerProfile = gamersManager.CurrentGamer.GetProfile();
                // The picture is left without a texture when GetProfile returns null.
                if (gamerProfile != null)
                {
                    this.signedInGamerImage.Texture = gamerProfile.GamerPicture;
                }

                labelX = (int)(this.signedInGamerImage.Position.X + this.signedInGamerImage.Size.X + 16);
                labelHeight = 64;
            }

            signedInGamerLabel = new Label("Font", gui, labelX, titleSafe.Bottom - labelHeight - buffer, 10, labelHeight, 22.0f, gamerTag);
            signedInGamerLabel.HAlign = Label.HorizontalAlign.Left;
            signedInGamerLabel.VAlign = Label.VerticalAlign.Bottom;
        }

        /// <summary>
        /// Reloads both the skin and the gui, since both loaded their content against the graphics
        /// device.
        /// </summary>
        void Graphics_DeviceReset(object sender, EventArgs e)
        {
            this.skin.LoadContent(this.Graphics.GraphicsDevice, this.Content);
            this.gui.LoadContent(this.Graphics.GraphicsDevice, this.Content);
            
        }

        public override void UnloadContent()
        {
        }


        /// <summary>
        /// Formats the remaining trial time from an 8-minute allowance measured against total real
        /// time, clamped at zero. For example, 100.4 seconds gives 379.6 left, which is 6 minutes
        /// and 19 seconds, "Time left : 6:19". 415 seconds gives 65 left, shown as "1:05" with the
        /// zero padding.
        /// </summary>
        public static string CalcTrialTimeLeft(GameTime gameTime)
        {
            double durationInSec = 8 * 60; // 8 minutes
            double timePassed = gameTime.TotalRealTime.TotalSeconds;
            double timeLeft = durationInSec - timePassed;
            if (timeLeft < 0)
                timeLeft = 0;

            int min = (int)(timeLeft / 60);
            int sec = (int)(timeLeft % 60.0f);
            string secStr;
            if (sec < 10)
            {
                secStr = min.ToString() + ":0" + sec.ToString();
            }
            else
            {
                secStr = min.ToString() + ":" + sec.ToString();
            }
            return "Time left : " + secStr;
        }
        public override void Update(GameTime gameTime)
        {
            // Consumes the flag set by sharedDevice_DeviceSelected, so the profile is looked up
            // once per selection.
            if (this.deviceSelected)
            {
                this.deviceSelected = false;
                this.FindProfile();
            }
            // Fix for huge elapsedTime on the first frames.
            if (frameCounter < 8)
            {
                // During the first 8 frames every time value is zero, so animations do not advance
                // and the trial timer reads 8:00.
                gameTime = new GameTime(TimeSpan.FromSeconds(0.0), TimeSpan.FromSeconds(0.0), TimeSpan.FromSeconds(0.0), TimeSpan.FromSeconds(0.0));
                frameCounter++;
            }
            if (Guide.IsTrialMode)
            {
                // Uses the possibly zeroed gameTime, since the substitution above happens first.
                trialTimer.Text=CalcTrialTimeLeft(gameTime);
            }
                gamersManager.Update(gameTime);
                audioEngine.Update(gameTime);
            {
                this.backgroundRenderer.Update(gameTime);

                float logoOpacity;
                Vector2 targetPos;
                // The logo eases toward a point 50 pixels lower than its starting position on the
                // front screen, fully opaque. On any other screen it moves to y -300 and fades
                // out.
                if (this.screenManager.ActiveScreen == this.frontScreen)
                {
                    logoOpacity = 1;
                    targetPos = new Vector2(this.Graphics.PreferredBackBufferWidth / 2, this.Graphics.PreferredBackBufferHeight / 2 - 150+50 - 128);
                }
                else
                {
                    logoOpacity = 0;
                    targetPos = new Vector2(this.Graphics.PreferredBackBufferWidth / 2, -300);
                }
                // Each frame closes 30% of the opacity gap and 20% of the position gap, so
                // movement slows as it nears the target. For example, opacity from 0 toward 1 goes
                // 0.3, 0.51, 0.657. The rate is per frame, not per second.
                this.logo.Opacity += (logoOpacity - this.logo.Opacity) * 0.3f;
                this.logo.Position = Vector2.Lerp(this.logo.Position, targetPos, 0.2f);
                this.gui.Update(gameTime);
            }
        }

        public override void Render(GraphicsDevice device, GameTime gameTime)
        {
            // Drawn in order: the background, then the screen manager, then the gui, so the gui is
            // drawn last.
            this.Graphics.GraphicsDevice.Clear(Color.Black);
            this.backgroundRenderer.Render(null, this.Graphics.GraphicsDevice, Matrix.Identity, Matrix.Identity, Matrix.Identity);

            this.screenManager.Render(this.Graphics.GraphicsDevice);

            this.gui.Render(this.Graphics.GraphicsDevice);

        }

        /// <summary>
        /// Static so screens can trigger a purchase as well as the X-button handler. It does
        /// nothing outside trial mode or while the Guide is already open. Without a gamer allowed
        /// to buy content it opens the sign-in panel with one pane in online mode; otherwise it
        /// opens the marketplace for the active pad, and falls back to sign-in if that call throws.
        /// </summary>
        public static void InvokeBuyNow()
        {
            
                if (Guide.IsTrialMode && !Guide.IsVisible)
                {
                    PlayerIndex gamePad = (PlayerIndex)GamersManager.ActiveGamePad;
                    if (GamersManager.CurrentGamer == null || !GamersManager.CurrentGamer.Privileges.AllowPurchaseContent)
                    {
                        Guide.ShowSignIn(1, true);
                    }
                    else
                    {
                        try
                        {
                            Guide.ShowMarketplace(gamePad);
                        }
                        catch (Exception)
                        {
                            Guide.ShowSignIn(1, true);
                        }
                    }
                }
            
        }
    }
}
