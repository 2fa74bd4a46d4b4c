// Stand-in for the maker's GUI library TitanUI: an image draws its DrawTextureMethod's texture (called as it draws), else its Texture, else its design's frame.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TitanUI
{
    public class Image : Control
    {
        public delegate Texture2D DrawTexture(Control control, GraphicsDevice device);

        public Image(Control parent, int x, int y, int width, int height)
            : this("", parent, x, y, width, height)
        {
        }

        public Image(string design, Control parent, int x, int y, int width, int height)
            : base(design, parent, x, y, width, height)
        {
        }

        public Texture2D Texture { get; set; }

        public Vector4 Color
        {
            get { return this.Tint; }
            set { this.Tint = value; }
        }

        public DrawTexture DrawTextureMethod { get; set; }

        internal override void DrawSelf(GuiRenderer renderer, Rectangle rect, Color color)
        {
            Texture2D texture = this.DrawTextureMethod != null ? this.DrawTextureMethod(this, renderer.Device) : null;
            if (texture == null)
            {
                texture = this.Texture;
            }
            if (texture != null)
            {
                renderer.Batch.Draw(texture, rect, color);
            }
            else
            {
                base.DrawSelf(renderer, rect, color);
            }
        }
    }
}
