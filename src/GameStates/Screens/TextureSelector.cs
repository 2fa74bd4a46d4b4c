/*
 * Shows a 600 by 600 list of the textures named in GameSettings.Textures and reports which one the
 * player picks. Shown rebuilds the list every time the screen appears and tags each entry with its
 * position. RenderTexture uses that position to fetch the matching image from
 * MainMenu.TextureCollection. Choosing an entry raises ItemSelected with that position and then
 * returns to the previous screen through GoBack.
 */
using System.Collections.Generic;
using TitanUI;
using Cubism.Helpers;
using GameEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TitanUI.Animations;
using Cubism.Logic;
using GameEngine.ContentLoader;

namespace Cubism.GameStates.Screens
{
    /// <summary>
    /// A screen that lets the player select a texture
    /// </summary>
    internal class TextureSelector : Screen
    {
        private Menus.ListSelector<int> textureSelector;
        private int selected;

        private float time;

        private GraphicsDevice device;

        public TextureSelector(Screen screen)
            : base(screen)
        {
            Design[EventType.Show] = new Animation(0.3f);
            Design[EventType.Show].AddNode(new AnimationNode(0f, new Vector2(-0.3f, 0), 0f));
            Design[EventType.Show].AddNode(new AnimationNode(1f, new Vector2(0f, 0), 1f));

            Design[EventType.Hide] = new Animation(0.3f);
            Design[EventType.Hide].AddNode(new AnimationNode(0.0f, new Vector2(0.0f, 0f), 1f));
            Design[EventType.Hide].AddNode(new AnimationNode(1.0f, new Vector2(0.3f, 0f), 0f));
        }

        /// <summary>
        /// Setting Selected also activates that entry in the list, which holds whatever Shown last
        /// built.
        /// </summary>
        public int Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                textureSelector.ActivateItem(selected, false);
            }
        }

        /// <summary>
        /// Run by the constructor
        /// </summary>
        protected override void Initialize()
        {
            textureSelector = new Menus.ListSelector<int>("Background", this, (int)Size.X / 2, (int)Size.Y / 2, 600, 600);
            textureSelector.MidHandle = true;
            textureSelector.ItemSelected += textureSelector_ItemSelected;
        }

        /// <summary>
        /// Subscribers receive the zero-based position of the chosen texture, in the order
        /// data.Textures was enumerated when the list was built.
        /// </summary>
        public delegate void ItemSelectedEventHandler(int selected);
        ItemSelectedEventHandler itemSelected;
        public event ItemSelectedEventHandler ItemSelected { add { itemSelected += value; } remove { itemSelected -= value; } }

        /// <summary>
        /// Fired when an item is selected in the texture list
        /// </summary>
        /// <param name="item"></param>
        private void textureSelector_ItemSelected(int item)
        {
            // The null check skips the call when nobody has subscribed; GoBack runs either way.
            if (itemSelected != null)
                itemSelected(item);

            GoBack();
        }

        /// <summary>
        /// Creates a label for a control
        /// </summary>
        /// <param name="control"></param>
        /// <param name="text"></param>
        /// <param name="fontSize"></param>
        private void AddLabel(Control control, string text, float fontSize)
        {
            int padding = -10;
            Label label = new Label("Font", this, 0, (int)(control.Position.Y - control.Size.Y * 0.5f) + padding, (int)Size.X, padding, fontSize, text);
            label.HAlign = Label.HorizontalAlign.Middle;
            label.VAlign = Label.VerticalAlign.Bottom;
        }

        protected override void Hidden()
        {
        }

        protected override void Shown()
        {
            GameSettings data = (GameSettings)Parent.Data;

            // Clearing first keeps repeated Shown calls, including those made through UpdateShown,
            // from adding duplicate entries.
            textureSelector.ClearItems();
            int index = 0;
            foreach (KeyValuePair<string, string> pair in data.Textures)
            {
                // Each entry is 174 by 174, labelled with the texture's key, and carries index as
                // its Data, which RenderTexture reads back.
                textureSelector.AddItem("Button", 174, 174, "", 22, pair.Key, 22, null, RenderTexture, 1f, index);
                index++;
            }
            // After the rebuild, the last entry is activated rather than the one stored in
            // selected.
            textureSelector.ActivateLastItem();
        }

        Texture2D RenderTexture(TitanUI.Control control, GraphicsDevice device)
        {
            // The index is the enumeration position in data.Textures, so
            // MainMenu.TextureCollection must hold textures in that same order. The third entry,
            // for example, returns TextureCollection[2].
            int index = (int)control.Data;

            return MainMenu.TextureCollection[index];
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
            time += (float)gameTime.ElapsedGameTime.TotalSeconds;
            textureSelector.Update(gameTime);
        }
    }
}
