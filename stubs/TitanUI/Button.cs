// Stand-in for the maker's GUI library TitanUI: a focusable button: its design's frame with its text in the middle.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TitanUI
{
    public class Button : Control
    {
        private readonly string font;
        private readonly float fontSize;

        public Button(string design, Control parent, int x, int y, int width, int height, string font = "Font", string text = "", float fontSize = 30)
            : base(design, parent, x, y, width, height)
        {
            this.font = font;
            this.fontSize = fontSize;
            this.Text = text;
        }

        public string Text { get; set; }

        public Vector4 Color
        {
            get { return this.Tint; }
            set { this.Tint = value; }
        }

        internal override bool Focusable
        {
            get { return true; }
        }

        internal override void DrawSelf(GuiRenderer renderer, Rectangle rect, Color color)
        {
            base.DrawSelf(renderer, rect, color);
            Label.DrawText(this, renderer, this.font, this.fontSize, this.Text, rect, Label.HorizontalAlign.Middle, Label.VerticalAlign.Middle, false, color);
        }
    }
}
