/*
 * Shows a full-screen list of every puzzle in settings, each entry previewed by a rotating render
 * of its shape. Shown rebuilds the list from GameSettings.Puzzles each time and tags each item
 * with its index. RenderTexture uses that index both to find the puzzle and to offset its
 * rotation. Picking an item raises ItemSelected with the index and returns to the previous screen;
 * the owning screen sets Selected to mark the current choice.
 */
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
    class ShapeSelector : TitanUI.Screen
    {
        /// <summary>
        /// Index pushed in through Selected; picks made in the list are reported through the event
        /// rather than stored here.
        /// </summary>
        private int selected;
        private float time;

        public event ItemSelectedEventHandler ItemSelected;
        public delegate void ItemSelectedEventHandler(int selected);

        private ListSelector<int> puzzleSelector;
        private GraphicsDevice device;

        public ShapeSelector(Screen screen) : base(screen)
        {
            Design[EventType.Show] = new Animation(0.3F);
            Design[EventType.Show].AddNode(new AnimationNode(0, new Vector2(-0.3F, 0F), 0));
            Design[EventType.Show].AddNode(new AnimationNode(1, new Vector2(0F, 0F), 1));

            Design[EventType.Hide] = new Animation(0.3F);
            Design[EventType.Hide].AddNode(new AnimationNode(0, new Vector2(0F, 0F), 1));
            Design[EventType.Hide].AddNode(new AnimationNode(1, new Vector2(0.3F, 0F), 0));
        }

        public int Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                // puzzleSelector is created in Initialize, so it must already exist before this
                // setter runs.
                puzzleSelector.ActivateItem(selected, false);
            }
        }

        protected override void Initialize()
        {
            GameSettings settings = Parent.Data as GameSettings;

            puzzleSelector = new ListSelector<int>("Background", this, (int)Size.X / 2, (int)Size.Y / 2, 600, 600);
            puzzleSelector.MidHandle = true;
            puzzleSelector.ItemSelected += new ListSelector<int>.ItemSelectedEvent(puzzleSelector_ItemSelected);
        }

        void puzzleSelector_ItemSelected(int item)
        {
            // The null check skips raising an event that has no subscribers; GoBack runs either
            // way.
            if (ItemSelected != null)
                ItemSelected(item);
            GoBack();
        }

        private void AddLabel(Control control, string text, float fontSize, float xPos)
        {
            int space = -10;

            TitanUI.Label label = new TitanUI.Label("Font", this, (int)xPos, (int)(control.Position.Y - control.Size.Y * 0.5f) + space, (int)Size.X, space, fontSize, text);

            label.HAlign = TitanUI.Label.HorizontalAlign.Middle;
            label.VAlign = TitanUI.Label.VerticalAlign.Top;
        }



        protected override void Hidden()
        {
        }

        protected override void Shown()
        {
            GameSettings settings = Parent.Data as GameSettings;

            // Clearing first keeps entries from piling up when Shown runs again through
            // UpdateShown.
            puzzleSelector.ClearItems();
            // Each item carries its index i as data, which RenderTexture reads back through
            // control.Data to pick the puzzle.
            for (int i = 0; i < settings.Puzzles.Count; i++)
                puzzleSelector.AddItem("Button", 174, 174, settings.Puzzles[i].Title, 20, settings.Puzzles[i].ShapeInfo, 20, null, RenderTexture, 1f, i);

            puzzleSelector.ActivateLastItem();
        }

        private Texture2D RenderTexture(Control control, GraphicsDevice device)
        {
            GameSettings settings = Parent.Data as GameSettings;
            int puzzle = (int)control.Data;

            Puzzle puz = settings.Puzzles[puzzle];

            Vector3 range = puz.Max - puz.Min;

            float size = range.Length() * 1.2f;

            // Adding the item's index to the angle phase-shifts each preview. For example, item 2
            // stays two radians ahead of item 0, so the tiles do not all face the same way.
            Vector3 position = Vector3.Transform(new Vector3(-size, size, -size), Matrix.CreateRotationY(time + (int)control.Data));

            Matrix view = Matrix.CreateLookAt(position, puz.Center, Vector3.Up);
            Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(30), 1, 1, 1000);

            // Depth testing is enabled only around the shape render and switched off again
            // afterwards.
            device.RenderState.DepthBufferEnable = true;
            device.RenderState.DepthBufferWriteEnable = true;

            Texture2D texture = MainMenu.Shaperenderer.RenderTexture(device, puz, view, projection);

            device.RenderState.DepthBufferEnable = false;
            device.RenderState.DepthBufferWriteEnable = false;

            return texture;
        }

        public override void UpdateShown()
        {
            Shown();
        }

        protected override void LoadContent(GraphicsDevice device, ContentTracker content)
        {
            this.device = device;
        }

        protected override void Render(GraphicsDevice device)
        {
        }

        protected override void Update(GameTime gameTime)
        {
            // The list gets its own Update call here, alongside the clock that drives every
            // preview's rotation.
            time += (float)gameTime.ElapsedGameTime.TotalSeconds;

            puzzleSelector.Update(gameTime);
        }

    }


}
