/*
 * Shows the puzzle-mode setup page: piece type, shape and texture pickers in a row, a texture-help
 * toggle, a level number and a start button. All of them read and write the GameSettings found in
 * Parent.Data. Shown copies the stored choices into the controls, and each control's handler
 * writes a change straight back, so settings holds the state between visits. The shape and texture
 * buttons open the ShapeSelector and TextureSelector screens, whose ItemSelected events store the
 * pick. The shape preview is drawn on demand by RenderTexture, which orbits the chosen puzzle by
 * the angle that Update accumulates in time.
 */
using System;
using System.Linq;
using TitanUI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TitanUI.Animations;
using GameEngine.ContentLoader;
using GameEngine.Input;
using Cubism.Logic;
using Cubism.Menus;

namespace Cubism.GameStates.Screens
{
    class PuzzleScreen : TitanUI.Screen
    {
        private ObjectSelector shapeSelector;
        private ObjectSelector textureSelector;
        private ShapeSelector puzzleSelectorScreen;
        private TextureSelector textureSelectorScreen;
        private PieceTypeSelector pieceTypeSelector;
        private Button background;
        private SimpleNumeric level;
        private Button start;
        /// <summary>
        /// Seconds accumulated by Update. RenderTexture uses it directly as the camera's Y rotation
        /// in radians, so the preview turns one radian per second.
        /// </summary>
        private float time;

        public PuzzleScreen(Screen screen) : base(screen)
        {
            // Showing moves the offset from (-0.3, 0) to (0, 0) while the third node value goes
            // from 0 to 1. Hiding continues from (0, 0) to (0.3, 0) with that value back to 0, so
            // the screen enters from one side and leaves by the other.
            Design[EventType.Show] = new Animation(0.3F);
            Design[EventType.Show].AddNode(new AnimationNode(0, new Vector2(-0.3F, 0F), 0));
            Design[EventType.Show].AddNode(new AnimationNode(1, new Vector2(0F, 0F), 1));

            Design[EventType.Hide] = new Animation(0.3F);
            Design[EventType.Hide].AddNode(new AnimationNode(0, new Vector2(0F, 0F), 1));
            Design[EventType.Hide].AddNode(new AnimationNode(1, new Vector2(0.3F, 0F), 0));
        }

        protected override void Initialize()
        {
            GameSettings settings = Parent.Data as GameSettings;
            float width = 200;
            float height = 200;
            float xGap = 220;
            float yPos = Size.Y / 2f;
            // The three selectors are centred one xGap apart around the middle, because xPos is
            // the centre minus one gap. For example, a 1280-wide screen gives xPos 420 and
            // selectors at 420, 640 and 860, all at half height minus 200.
            float xPos = Size.X / 2 - xGap * 2 * 0.5F;

            pieceTypeSelector = new PieceTypeSelector("", this,
                                   (int)(xPos + xGap * 0),
                                   (int)(yPos - height),
                                   (int)width,
                                   (int)height,
                                   24,
                                   settings.PieceTypes);
            pieceTypeSelector.MidHandle = true;
            pieceTypeSelector.ShapeChanged += pieceTypeSelector_ShapeChanged;

            shapeSelector = new ObjectSelector("", this,
              (int)(xPos + xGap * 1), (int)(yPos - height),
              (int)width, (int)height, settings.Puzzles.Count);
            shapeSelector.MidHandle = true;

            shapeSelector.Button.Click += ShapeSelectorButton_Click;

            // The shape selector has no fixed image; RenderTexture draws it, so it shows whichever
            // puzzle settings currently holds.
            shapeSelector.DrawTextureMethod = RenderTexture;

            // This selector's image is assigned from MainMenu.TextureCollection in Shown and again
            // after a pick on the texture screen.
            textureSelector = new ObjectSelector("", this,
                (int)(xPos + xGap * 2), (int)(yPos - height),
                (int)width, (int)height, settings.Textures.Count);
            textureSelector.MidHandle = true;
            textureSelector.Button.Click += TextureSelectorButton_Click;

            background = new Button("Button", this, (int)Size.X / 2, (int)(yPos + 25), 250, 50, "Font", "On", 35);
            background.MidHandle = true;
            background.Click += background_Click;

            level = new SimpleNumeric(this, (int)Size.X / 2, (int)(yPos + 125), 250, 50, "Button", "Font", 35, "ArrowLeft", "ArrowRight", 30);
            level.MidHandle = true;
            // Min 1 keeps the level positive, and Max int.MaxValue keeps the decimal-to-int cast
            // in level_ValueChanged within range.
            level.Min = 1;
            level.Max = int.MaxValue;
            level.ValueChanged += level_ValueChanged;
            level.ThumbstickAllowed = false;


            start = new Button("Button", this, (int)Size.X / 2, (int)(yPos + 250), 250, 75, "Font", "Start");
            start.MidHandle = true;
            start.Click += start_Click;

            AddLabel(pieceTypeSelector, "Piece type", 25);
            AddLabel(shapeSelector, "Shape", 25);
            AddLabel(textureSelector, "Texture", 25);

            AddLabel(background, "Texture help", 25);
            AddLabel(level, "Level", 25);

            puzzleSelectorScreen = new ShapeSelector(this);
            puzzleSelectorScreen.ItemSelected += puzzleSelector_ItemSelected;

            textureSelectorScreen = new TextureSelector(this);
            textureSelectorScreen.ItemSelected += textureSelectorScreen_ItemSelected;

            DefaultActiveControl = start;
       }

        void background_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            GameSettings settings = Parent.Data as GameSettings;

            // The flag lives on the active profile's puzzle entry, not on
            // settings[GameType.Puzzle] as the other handlers use; the button text is refreshed
            // afterwards to match.
            settings.ActiveProfile[GameType.Puzzle].ShowTexture = !settings.ActiveProfile[GameType.Puzzle].ShowTexture;
            SetShowTextureText();
        }

        private void SetShowTextureText()
        {
            GameSettings settings = Parent.Data as GameSettings;

            if (settings.ActiveProfile[GameType.Puzzle].ShowTexture)
                background.Text = "On";
            else
                background.Text = "Off";
        }

        void TextureSelectorButton_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            GotoScreen(textureSelectorScreen);
        }

        void puzzleSelector_ItemSelected(int selected)
        {
            GameSettings settings = Parent.Data as GameSettings;
            settings[GameType.Puzzle].Puzzle = selected;
        }

        void ShapeSelectorButton_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            GotoScreen(puzzleSelectorScreen);
        }


        private void AddLabel(Control control, string text, float fontSize)
        {
            int space = 5;

            // With MidHandle set, a control's Position is its centre, so subtracting half its size
            // gives the top-left corner. The label spans the control's width and starts 5 pixels
            // below its top edge.
            TitanUI.Label label = new TitanUI.Label("Font", this, (int)(control.Position.X - control.Size.X * 0.5f), (int)(control.Position.Y - control.Size.Y * 0.5f) + space, (int)control.Size.X, space, fontSize, text);

            label.HAlign = TitanUI.Label.HorizontalAlign.Middle;
            label.VAlign = TitanUI.Label.VerticalAlign.Top;
        }

        void level_ValueChanged(SimpleNumeric numeric, decimal value)
        {
            GameSettings settings = Parent.Data as GameSettings;
            settings[GameType.Puzzle].Level = (int)value;
        }

        void textureSelectorScreen_ItemSelected(int selected)
        {
            GameSettings settings = Parent.Data as GameSettings;
            settings[GameType.Puzzle].Texture = selected;
            // Besides storing the index, the selector's preview texture is replaced at once so the
            // new choice shows on return.
            textureSelector.Texture = MainMenu.TextureCollection[selected];
        }

        void start_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            // Only raises the "Puzzle" event; every choice was already written to settings when it
            // was made, so nothing is copied here.
            InvokeEvent("Puzzle");
        }

        void pieceTypeSelector_ShapeChanged(int index)
        {
            GameSettings settings = Parent.Data as GameSettings;
            settings.SetPieceType(index, GameType.Puzzle);
        }

        protected override void Hidden()
        {
        }

        /// <summary>
        /// Pushes the stored puzzle settings into every control, including the two sub-screens'
        /// Selected values, so they open on the current choice.
        /// </summary>
        protected override void Shown()
        {
            GameSettings settings = Parent.Data as GameSettings;
            level.Value = settings[GameType.Puzzle].Level;

            textureSelector.SelectedIndex = settings[GameType.Puzzle].Texture;
            textureSelectorScreen.Selected = settings[GameType.Puzzle].Texture;
            shapeSelector.SelectedIndex = settings[GameType.Puzzle].Puzzle;
            puzzleSelectorScreen.Selected = settings[GameType.Puzzle].Puzzle;
            // Indexing the collection is skipped while it holds no textures, which leaves the
            // selector's previous image in place.
            if (MainMenu.TextureCollection.Textures.Count > 0)
                textureSelector.Texture = MainMenu.TextureCollection[settings[GameType.Puzzle].Texture];

            pieceTypeSelector.SelectedIndex = settings[GameType.Puzzle].PieceType;

            SetShowTextureText();

        }

        /// <summary>
        /// A refresh simply repeats Shown, re-reading every value from settings.
        /// </summary>
        public override void UpdateShown()
        {
            Shown();
        }


        protected override void LoadContent(GraphicsDevice device, ContentTracker content)
        {
            // Of this screen's controls, only the piece type selector has its content loaded here.
            pieceTypeSelector.LoadContent(device, content);
        }

        private Texture2D RenderTexture(Control control, GraphicsDevice device)
        {
            GameSettings settings = Parent.Data as GameSettings;
            int puzzle = settings[GameType.Puzzle].Puzzle;

            Puzzle puz = settings.Puzzles[puzzle];

            // The camera distance scales with the puzzle's bounding box. For Min (0,0,0) and Max
            // (3,3,3), the diagonal is about 5.20, so size is about 6.24 and the camera starts at
            // (-6.24, 6.24, -6.24) before turning about Y by time radians.
            Vector3 range = puz.Max - puz.Min;

            float size = range.Length() * 1.2f;

            Vector3 position = Vector3.Transform(new Vector3(-size, size, -size), Matrix.CreateRotationY(time));

            Matrix view = Matrix.CreateLookAt(position, puz.Center, Vector3.Up);
            // A 30 degree field of view with aspect ratio 1 suits a square preview; the near and
            // far planes of 1 and 1000 bound the depth range.
            Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(30), 1, 1, 1000);

            // Depth testing and writing are on only while the shape renders and are switched off
            // afterwards, so drawing that follows runs without depth tests.
            device.RenderState.DepthBufferEnable = true;
            device.RenderState.DepthBufferWriteEnable = true;

            Texture2D texture = MainMenu.Shaperenderer.RenderTexture(device, puz, view, projection);

            device.RenderState.DepthBufferEnable = false;
            device.RenderState.DepthBufferWriteEnable = false;

            return texture;
        }

        protected override void Render(GraphicsDevice device)
        {
        }

        protected override void Update(GameTime gameTime)
        {
            // The value is never wrapped; it only feeds a rotation matrix, so its growth just
            // turns the preview further.
            time += (float)gameTime.ElapsedGameTime.TotalSeconds;
        }
    }
}
