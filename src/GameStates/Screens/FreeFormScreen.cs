/*
 * Builds the free-form setup screen: a piece-type selector, a shape selector with a rotating 3D
 * preview, and a Start button. All of them read and write the FreeForm entry of the GameSettings
 * held in Parent.Data. A piece-type choice is written straight into the settings. The shape
 * selector's button opens a separate ShapeSelector screen, and its ItemSelected result is stored
 * as the puzzle index. Shown copies the stored values back into the controls each time the screen
 * appears, Update advances the clock that RenderTexture uses to spin the preview camera, and Start
 * raises the "FreeForm" event.
 */
using System;
using TitanUI;
using Microsoft.Xna.Framework;
using TitanUI.Animations;
using Cubism.Helpers;
using Cubism.Logic;
using Microsoft.Xna.Framework.Graphics;
using GameEngine.ContentLoader;

namespace Cubism.GameStates.Screens
{
    /// <summary>
    /// A screen that lets the player set up a free-form game
    /// </summary>
    internal class FreeFormScreen : Screen
    {
        private Cubism.Menus.PieceTypeSelector pieceTypeSelector;
        private Cubism.Menus.ObjectSelector shapeSelector;
        /// <summary>
        /// Sub-screen opened from the shape selector's button; its choice comes back through
        /// puzzleSelector_ItemSelected.
        /// </summary>
        private ShapeSelector puzzleSelector;

        private Button start;

        /// <summary>
        /// Seconds accumulated by Update, used directly as the preview camera's Y rotation in
        /// radians, so the preview turns about one radian per second.
        /// </summary>
        private float time;

        public FreeFormScreen(Screen screen)
            : base(screen)
        {
            // Show slides from an X offset of -0.3 to 0 while the node's last value rises from 0
            // to 1. Hide carries on in the same direction to +0.3 while that value falls back to
            // 0, so the screen enters from one side and leaves by the other.
            Design[EventType.Show] = new Animation(0.3f);
            Design[EventType.Show].AddNode(new AnimationNode(0f, new Vector2(-0.3f, 0), 0f));
            Design[EventType.Show].AddNode(new AnimationNode(1f, new Vector2(0f, 0), 1f));

            Design[EventType.Hide] = new Animation(0.3f);
            Design[EventType.Hide].AddNode(new AnimationNode(0.0f, new Vector2(0.0f, 0f), 1f));
            Design[EventType.Hide].AddNode(new AnimationNode(1.0f, new Vector2(0.3f, 0f), 0f));
        }

        /// <summary>
        /// Run by the constructor
        /// </summary>
        protected override void Initialize()
        {
            GameSettings data = (GameSettings)Parent.Data;
            // Vertical centre of the screen. With MidHandle set, positions are control centres, so
            // the piece selector sits 200 above it, the shape selector 20 below it and Start 250
            // below it.
            int cent = (int)Size.Y / 2;

            pieceTypeSelector = new Menus.PieceTypeSelector("", this, (int)Size.X / 2, cent - 200, 200, 200, 24, data.PieceTypes);
            pieceTypeSelector.MidHandle = true;
            pieceTypeSelector.ShapeChanged += pieceTypeSelector_ShapeChanged;

            // The item count comes from data.Puzzles.Count, and DrawTextureMethod makes the
            // selector draw the preview image returned by RenderTexture.
            shapeSelector = new Menus.ObjectSelector("", this, (int)Size.X / 2, cent + 20, 200, 200, data.Puzzles.Count);
            shapeSelector.MidHandle = true;
            shapeSelector.Button.Click += Button_Click;
            shapeSelector.DrawTextureMethod = RenderTexture;

            puzzleSelector = new ShapeSelector(this);
            puzzleSelector.ItemSelected += puzzleSelector_ItemSelected;

            start = new Button("Button", this, (int)Size.X / 2, cent + 250, 250, 75, "Font", "Start");
            start.MidHandle = true;
            start.Click += new Control.EventButton(start_Click);

            AddLabel(pieceTypeSelector, "Piece type", 25f);
            AddLabel(shapeSelector, "Shape", 25f);

            DefaultActiveControl = start;
        }

        /// <summary>
        /// Creates a label for a control
        /// </summary>
        /// <param name="control"></param>
        /// <param name="text"></param>
        /// <param name="fontSize"></param>
        private void AddLabel(Control control, string text, float fontSize)
        {
            int padding = 5;
            // Puts the label's top at the control's top edge plus 5, spanning the full screen
            // width. The top edge is Position.Y minus half the height, which is valid because the
            // controls are mid-handled. The label is not kept in a field.
            Label label = new Label("Font", this, 0, (int)(control.Position.Y - control.Size.Y * 0.5f) + padding, (int)Size.X, padding, fontSize, text);
            label.HAlign = Label.HorizontalAlign.Middle;
            label.VAlign = Label.VerticalAlign.Bottom;
        }

        /// <summary>
        /// Fired when the shape selector's button is clicked
        /// </summary>
        /// <param name="control"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="mouseButton"></param>
        private void Button_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            this.GotoScreen(puzzleSelector);
        }

        /// <summary>
        /// Fired when an item is selected in the "shape selector" menu
        /// </summary>
        /// <param name="selected"></param>
        private void puzzleSelector_ItemSelected(int selected)
        {
            GameSettings data = (GameSettings)Parent.Data;
            // Only the FreeForm settings entry changes; the preview shows the new puzzle the next
            // time RenderTexture runs, since it reads this index every call.
            data[GameType.FreeForm].Puzzle = selected;
        }

        private void pieceTypeSelector_ShapeChanged(int index)
        {
            GameSettings data = (GameSettings)Parent.Data;
            data.SetPieceType(index, GameType.FreeForm);
        }

        /// <summary>
        /// Starts the game
        /// </summary>
        /// <param name="control"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="mouseButton"></param>
        private void start_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            InvokeEvent("FreeForm");
        }

        protected override void Hidden()
        {
        }

        protected override void Shown()
        {
            GameSettings data = (GameSettings)Parent.Data;
            
            // The shape selector is set first and then copied into puzzleSelector, so the list
            // screen opens with the same puzzle chosen.
            shapeSelector.SelectedIndex = data[GameType.FreeForm].Puzzle;
            puzzleSelector.Selected = shapeSelector.SelectedIndex;

            pieceTypeSelector.SelectedIndex = data[GameType.FreeForm].PieceType;
        }

        public override void UpdateShown()
        {
            Shown();
        }

        protected override void LoadContent(GraphicsDevice device, ContentTracker content)
        {
            pieceTypeSelector.LoadContent(device, content);
        }

        private Texture2D RenderTexture(TitanUI.Control control, GraphicsDevice device)
        {
            GameSettings data = (GameSettings)Parent.Data;
            int puzzleIndex = data[GameType.FreeForm].Puzzle;
            // The stored puzzle index must be a valid position in data.Puzzles, or this lookup
            // fails.
            Puzzle puzz = data.Puzzles[puzzleIndex];

            Vector3 dif = puzz.Max - puzz.Min;
            // Camera distance is 1.2 times the diagonal of the puzzle's bounding box. For a box
            // from (-4,-4,-4) to (4,4,4) the diagonal is about 13.86, giving a distance of about
            // 16.6.
            float dis = dif.Length() * 1.2f;

            Vector3 eye = new Vector3(-dis, dis, -dis);
            // The eye starts at a raised corner view and is rotated about the world Y axis by
            // time, so the preview spins while the camera keeps looking at puzz.Center.
            eye = Vector3.Transform(eye, Matrix.CreateRotationY(time));

            Matrix view = Matrix.CreateLookAt(eye, puzz.Center, Vector3.Up);
            // 30 degree field of view, square aspect ratio of 1, near plane 1 and far plane 1000.
            Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(30.0f), 1f, 1f, 1000.0f);

            // Depth testing is switched on only around this 3D render and switched off again
            // afterwards, so later drawing runs without it.
            device.RenderState.DepthBufferEnable = true;
            device.RenderState.DepthBufferWriteEnable = true;

            Texture2D tex = MainMenu.Shaperenderer.RenderTexture(device, puzz, view, projection);

            device.RenderState.DepthBufferEnable = false;
            device.RenderState.DepthBufferWriteEnable = false;

            return tex;
        }

        protected override void Render(GraphicsDevice device)
        {
        }

        protected override void Update(GameTime gameTime)
        {
            time += (float)gameTime.ElapsedGameTime.TotalSeconds;
        }
    }
}
