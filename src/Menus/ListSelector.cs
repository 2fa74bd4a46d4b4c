/*
 * Shows a scrolling grid of buttons. Each button is paired with an overlay layer that holds an
 * optional image and top and bottom labels, and it carries an item of type T. Hovering a button
 * brings it and its layer to the front and makes it the active control. Clicking raises
 * ItemSelected with that button's item. Each Update nudges Offset.Y a quarter of the way toward
 * keeping the active control within the visible height, and AlignItems then lays everything out
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TitanUI;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Cubism.Menus
{
    class ListSelector<T> : Control
    {
        public delegate void ItemSelectedEvent(T item);
        public event ItemSelectedEvent ItemSelected;

        /// <summary>
        /// items, layers and sizes are parallel lists: index i in each belongs to the same entry,
        /// so they are added to and cleared together.
        /// </summary>
        private List<Button> items;
        private List<Layer> layers;
        private List<Vector2> sizes;      
        /// <summary>
        /// Holds the layer of the most recently added item, exposed through Layer.
        /// </summary>
        private Layer layer;

        private Control activeControl;

        private Vector2 offset;
        private Vector2 margin = new Vector2(32, 32);

        private int textMove = 10;

        private bool centerItems;

        /// <summary>
        /// Index of the button last entered or activated, which ActivateLastItem reuses.
        /// </summary>
        private int lastActivated;

        /// <summary>
        /// Removes every button and layer, detaches the handlers so removed buttons raise no more
        /// events, then empties all three lists together so they stay parallel.
        /// </summary>
        public void ClearItems()
        {
            foreach (Button item in items)
            {
                item.Remove();

                item.Click -= new EventButton(button_Click);
                item.Enter -= new EventCoords(button_Enter);
            }
            
            foreach (Layer layer in layers)
                layer.Remove();

            System.Console.WriteLine(items.Count);
            System.Console.WriteLine(layers.Count);
            System.Console.WriteLine(sizes.Count);

            items.Clear();
            layers.Clear();
            sizes.Clear();

            activeControl = null;
        }

        public int TextMove { get { return textMove; } set { textMove = value; } }

        public Layer Layer { get { return layer; } }

        public ListSelector(string design, Control parent, int x, int y, int width, int height)
            : base(design, parent, x, y, width, height)
        {
            items = new List<Button>();
            layers = new List<Layer>();
            sizes = new List<Vector2>();
        }

        /// <summary>
        /// The button and its layer have the same size and are both mid-handled. An image is added
        /// when a texture or a draw method is given, with its height scaled by imageAspect: width
        /// 200, height 100 and aspect 0.5 give a centered 200x50 image. All items are laid out
        /// again before the events are hooked.
        /// </summary>
        public Button AddItem(string design, int width, int height, string text, float fontSize,
            string bottomText, float bottomFontSize,
            Texture2D texture, Image.DrawTexture drawTextureMethod, float imageAspect, T itemToSelect)
        {
            sizes.Add(new Vector2(width, height));

            Button button = new Button(design, this, 0, 0, width, height);
            button.MidHandle = true;

            layer = new Layer(this, 0, 0, width, height);
            layer.MidHandle = true;
            layers.Add(layer);

            if (texture != null  || drawTextureMethod != null)
            {
                Image image = new Image(layer, 0, 0, width, height);
                image.DrawTextureMethod = drawTextureMethod;
                image.Texture = texture;
                image.MidHandle = true;
                image.Position = button.Size / 2.0f;
                image.Data = itemToSelect;
                image.Size = new Vector2(width, height * imageAspect);
            }
            
            if (!String.IsNullOrEmpty(text))
            {
                // The top label sits textMove pixels below the top edge. The bottom label sits
                // textMove pixels above the bottom edge and word-wraps.
                Label label = new Label("Font", layer, width / 2, textMove, width, 30, fontSize, text);
                label.HAlign = Label.HorizontalAlign.Middle;
                label.VAlign = Label.VerticalAlign.Top;
                label.MidHandle = true;
            }
            if (!String.IsNullOrEmpty(bottomText))
            {
                Label label = new Label("Font", layer, width / 2, height - textMove, width, 10, bottomFontSize, bottomText);
                label.HAlign = Label.HorizontalAlign.Middle;
                label.VAlign = Label.VerticalAlign.Bottom;
                label.MidHandle = true;
                label.WordWrap = true;
            }

            button.Data = itemToSelect;

            items.Add(button);
            AlignItems();

            button.Click += new EventButton(button_Click);
            button.Enter += new EventCoords(button_Enter);
            
            return button;
        }

        private void button_Enter(Control control, int x, int y)
        {
            // IndexOf returns -1 for a control not in items, hence the range check before indexing
            // layers. The layer is raised after the button so the overlay stays above it.
            lastActivated = items.IndexOf((control as Button));

            control.ToFront();
            if(lastActivated >= 0 && lastActivated < layers.Count)
                layers[lastActivated].ToFront();

            activeControl = control;
        }

        private void button_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            if (ItemSelected != null)
                ItemSelected((T)control.Data);
        }

        public Vector2 Offset { get { return offset; } set { offset = value; } }
        public Vector2 Margin { get { return margin; } set { margin = value; } }


        /// <summary>
        /// Controls are mid-handled, so each stored position is a center: the left edge x plus half
        /// the width. After each item, x advances by its width plus 4. A new row starts when x &gt;
        /// Size.X - margin.X - (width + 4). With width 500, margin 32 and 200-wide items, the first
        /// center is 132 and x becomes 236, which is not over 264. The second item is placed and x
        /// becomes 440, so the third item wraps. rowMax keeps the tallest height seen so far.
        /// CenterItems centers each item and wraps after every one.
        /// </summary>
        private void AlignItems()
        {
            int initngX = (int)margin.X;
            int initngY = (int)margin.Y;
            int marginX = 4;
            int marginY = 4;

            int x = initngX + (int)offset.X, y = initngY + (int)offset.Y;

            int rowMax = 0;
            for (int i = 0; i < items.Count; i++)
            {
                if (centerItems)
                    x = (int)(Size.X * 0.5f - sizes[i].X / 2.0f);

                items[i].Position = new Vector2(x + sizes[i].X / 2.0f, y + sizes[i].Y / 2.0f);

                if (sizes[i].Y > rowMax)
                    rowMax = (int)sizes[i].Y;

                x += (int)(sizes[i].X + marginX);

                if (x > Size.X - initngX - (sizes[i].X + marginX) || centerItems)
                {
                    x = initngX + (int)offset.X;
                    y += rowMax + marginY;
                }

                layers[i].Position = items[i].Position;
            }
        }

        public bool CenterItems { get { return centerItems; } set { centerItems = value; } }

        #region Public Methods

        public void ActivateLastItem()
        {
            ActivateItem(lastActivated);
        }
        public void ActivateItem(int index)
        {
            ActivateItem(index, true);
        }
        /// <summary>
        /// With selectControl, a valid index activates that button and scrolls it into view, while
        /// an invalid index resets lastActivated to 0 and clears the active control. Without
        /// selectControl, only the index is recorded, and -1 clears the active control.
        /// </summary>
        public void ActivateItem(int index, bool selectControl)
        {
            if (selectControl)
            {
                if (index >= 0 && index < items.Count)
                {
                    lastActivated = index;
                    items[index].Activate();
                    activeControl = items[index];

                    // Kind of need to do it twice so it the control moves into the visible area
                    CheckActiveControl(1.0f);
                    CheckActiveControl(1.0f);
                }
                else
                {
                    lastActivated = 0;
                    activeControl = null;
                }
            }
            else
            {
                lastActivated = index;
                if (lastActivated == -1)
                    activeControl = null;
            }
        }

        /// <summary>
        /// Returns the active control's Data unboxed as int, so it works only when the items are
        /// ints; any other T throws InvalidCastException. Returns -1 when nothing is active.
        /// </summary>
        public int SelectedItem
        {
            get
            {
                if (activeControl == null)
                    return -1;

                return (int)activeControl.Data;
            }
        }

        public void Update(GameTime gameTime)
        {
            float checkActiveControlSpeed = 0.25f;
            CheckActiveControl(checkActiveControlSpeed);
        }

        /// <summary>
        /// Moves the active control's center toward the range from half its height plus half
        /// margin.Y to Size.Y minus that amount. With Size.Y 400, height 100 and margin 32 the
        /// bottom limit is 334. A center at 434 overshoots by 100, so at speed 0.25 offset.Y drops
        /// by 25.
        /// </summary>
        private void CheckActiveControl(float speed)
        {
            if (activeControl != null)
            {
                if (activeControl.Position.Y > Size.Y - activeControl.Size.Y / 2.0f - margin.Y / 2.0f)
                {
                    offset.Y -= (activeControl.Position.Y - (Size.Y - activeControl.Size.Y / 2.0f - margin.Y / 2.0f)) * speed;
                    AlignItems();
                }
                else if (activeControl.Position.Y < activeControl.Size.Y / 2.0f + margin.Y / 2.0f)
                {
                    offset.Y += (activeControl.Size.Y / 2.0f + margin.Y / 2.0f - activeControl.Position.Y) * speed;
                    AlignItems();
                }
            }
        }

        #endregion
    }
}
