/*
 * A full-size button and image shown together that cycle a selected index through 0 to MaxCount-1.
 * Each click increments SelectedIndex, which wraps at the ends and raises ShapeChanged only when
 * the index actually changes.
 */
using TitanUI;
using GameEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Cubism.Menus
{
    class ObjectSelector : Control
    {
        public delegate void ShapeChangedEvent(int index);
        public event ShapeChangedEvent ShapeChanged;

        Image image;
        Button button;

        int maxCount = 0;
        int selectedIndex = 0;

        public Button Button { get { return button; } }


        public ObjectSelector(string design, Control parent, int x, int y, int width, int height, int maxCount)
            : base(design, parent, x, y, width, height)
        {
            button = new Button("Button", this, width / 2, height / 2, width, height);
            button.MidHandle = true;
            button.Click += new EventButton(button_Click);

            image = new Image(this, width / 2, height / 2, width, height);
            image.MidHandle = true;

            this.maxCount = maxCount;
        }

        public Image.DrawTexture DrawTextureMethod { get { return this.image.DrawTextureMethod; } set { this.image.DrawTextureMethod = value; } }

        public Texture2D Texture
        {
            get { return image.Texture; }
            set { image.Texture = value; }
        }

        /// <summary>
        /// How many possible 'shapes'
        /// </summary>
        public int MaxCount { get { return maxCount; } set { maxCount = value; } }
        /// <summary>
        /// Wraps at both ends. With MaxCount 3, going from 2 to 3 gives 0, and going below 0 gives
        /// 2. With MaxCount 1 every value resolves to 0, so the event never fires.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                int before = selectedIndex;
                selectedIndex = value;

                if(selectedIndex < 0)
                    selectedIndex = maxCount - 1;
                else if (selectedIndex > maxCount - 1)
                    selectedIndex = 0;

                if (ShapeChanged != null && selectedIndex != before)
                    ShapeChanged(selectedIndex);
            }
        }

        /// <summary>
        /// Each click steps to the next shape through the wrapping setter.
        /// </summary>
        private void button_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            SelectedIndex++;
        }
    }
}
