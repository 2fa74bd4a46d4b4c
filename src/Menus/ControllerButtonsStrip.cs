/*
 * Shows a horizontal row of icon-and-caption entries spread evenly across the control's width.
 * Entries are keyed by image name: adding a name already present does nothing, and every add or
 * remove re-spaces all remaining entries. Each entry owns a layer holding a square image the
 * height of the strip and a left-aligned label beside it.
 */
using System.Collections.Generic;
using TitanUI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Cubism.Menus
{
    class ControllerButtonsStrip : Control
    {
        private List<ButtonImage> images;

        public ControllerButtonsStrip(Control parent, int x, int y, int width, int height)
            : base("", parent, x, y, width, height)
        {
            images = new List<ButtonImage>();
        }

        public void AddImage(string image, string buttonText, int width)
        {
            AddImage(image, buttonText, width, 30.0f);
        }

        public void AddImage(string image, string buttonText, int width, float fontSize)
        {
            if (FindImage(image) != null)
                return;

            // Created at (0,0) with the strip's height; AlignImages then sets the real position of
            // every entry.
            images.Add(new ButtonImage(this, 0, 0, width, (int)Size.Y, image, "Font", fontSize, buttonText));
            AlignImages();
        }

        private ButtonImage FindImage(string image)
        {
            ButtonImage result = null;
            foreach (ButtonImage i in images)
            {
                if (i.ImageName == image)
                {
                    result = i;
                    break;
                }
            }
            return result;
        }

        public void RemoveImage(string image)
        {
            // The entries are realigned even when the name is not found.
            ButtonImage buttonImage = FindImage(image);
            if (buttonImage != null)
            {
                buttonImage.Remove();
                images.Remove(buttonImage);
            }
            AlignImages();
        }

        private void AlignImages()
        {
            // The width is divided into Count + 1 equal gaps: width 600 with two entries gives
            // margin 200 and x positions 200 and 400. With no entries the loop does not run.
            float margin = (Size.X / (images.Count + 1));
            for (int i = 0; i < images.Count; i++)
            {
                images[i].Position = new Vector2(margin + i * margin, 0);
            }
        }

        class ButtonImage
        {
            private Layer layer;
            private Label label;
            private Image image;

            public string ImageName
            {
                get
                {
                    return image.DesignName;
                }
            }

            /// <summary>
            /// The image is height by height at the layer's left edge, and the label starts 5
            /// pixels to its right, 4 pixels down, taking the remaining width - height - 5.
            /// </summary>
            public ButtonImage(Control parent, int x, int y, int width, int height, string image, string font, float fontSize, string text)
            {
                layer = new Layer(parent, x, y, width, height);
                layer.MidHandle = true;
                // Image
                this.image = new Image(image, layer, 0, 0, height, height);

                // Text
                label = new Label(font, layer, height + 5, 4, width - height - 5, height, fontSize, text);
                label.HAlign = Label.HorizontalAlign.Left;
                label.VAlign = Label.VerticalAlign.Middle;
            }

            public void Remove()
            {
                layer.Remove();
            }

            public Vector2 Position
            {
                get
                {
                    return layer.Position;
                }
                set
                {
                    layer.Position = value;
                }
            }
        }

    }
}
